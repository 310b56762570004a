/*
 * Runs the bSNES core on small LoROM images built here and checks the bus, disassembly, stepping
 * with the call stack, map files, save states and battery RAM files. Open gets the emulator,
 * initialises it on the first call only, makes it the running emulator and clears breakpoints. It
 * then opens the ROM written into this test's temporary folder, so each test starts on a fresh ROM
 * with no breakpoints left over from another test.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Marmelade.Core;
using Xunit;

namespace Marmelade.Tests
{
	public class SnesCoreTests : IDisposable
	{
		/// <summary>
		/// Set on the first Open, so Init runs only once per test process.
		/// </summary>
		static Panel smPanel;

		string msFolder = Path.Combine(Path.GetTempPath(), "snes-" + Guid.NewGuid().ToString("N"));

		public SnesCoreTests()
		{
			Directory.CreateDirectory(msFolder);
		}

		public void Dispose()
		{
			Directory.Delete(msFolder, true);
		}

		/// <summary>
		/// A 32 KiB LoROM (bank 00 8000-FFFF), reset vector 8000:
		/// 8000 clc / xce / rep #$30 / lda #$1234 / jsr $9000 / nop at 800A; 9000 nop / rts.
		/// </summary>
		static byte[] MakeRom(byte _uiSramSize)
		{
			byte[] aRom = new byte[0x8000];
			byte[] aCode = { 0x18, 0xFB, 0xC2, 0x30, 0xA9, 0x34, 0x12, 0x20, 0x00, 0x90, 0xEA, 0xEA };
			aCode.CopyTo(aRom, 0);
			// Offset 0x1000 is 00:9000, the target of the jsr.
			aRom[0x1000] = 0xEA;
			aRom[0x1001] = 0x60;
			// SRAM size byte of the header: 0 means no battery RAM, and 1 means 2 KiB, as the last
			// test shows.
			aRom[0x7FD8] = _uiSramSize;
			// High byte of the reset vector at 7FFC-7FFD; with a zero low byte it points to 8000.
			aRom[0x7FFD] = 0x80;
			return aRom;
		}

		EmulatorMgr Open(string _sName, byte[] _aRom)
		{
			EmulatorMgr oEmu = ConsoleMgr.GetEmulator("SNES", "bSNES");
			if (smPanel == null)
			{
				smPanel = new Panel();
				Assert.True(oEmu.Init(smPanel, smPanel));
			}
			ConsoleMgr.RunningEmulator = oEmu;
			oEmu.GetBreakpointMgr().SetBreakpoint(new Breakpoint[0]);

			string sFile = Path.Combine(msFolder, _sName);
			File.WriteAllBytes(sFile, _aRom);
			Assert.True(oEmu.OpenROM(sFile));
			return oEmu;
		}

		static string PC(EmulatorMgr _Emu)
		{
			return _Emu.GetCPU()[0].GetRegisters().GetRegisterValue(0);
		}

		[Fact]
		public void OpenRomShowsItsBytesOnTheBus()
		{
			EmulatorMgr oEmu = Open("game.sfc", MakeRom(0));
			Memory oBus = oEmu.GetMem()[0];

			Assert.Equal(0x18, oBus.GetByte(0x008000));
			Assert.Equal(0xA9, oBus.GetByte(0x808004));	// banks 80-FF mirror 00-7F
			Assert.Equal("008000", PC(oEmu));
			// The text is computed from the bytes; flags 0 mean native mode, 16-bit immediates.
			Assert.Equal("lda #$1234", oEmu.GetCPU()[0].GetDiasm().GetOpcodeText(oBus, 0x8004, 0));
			// With flags 2 the same bytes read as an 8-bit immediate, so only $34 belongs to the
			// instruction.
			Assert.Equal("lda #$34", oEmu.GetCPU()[0].GetDiasm().GetOpcodeText(oBus, 0x8004, 2));
			Assert.Equal("jsr $009000", oEmu.GetCPU()[0].GetDiasm().GetOpcodeText(oBus, 0x8007, 0));
		}

		[Fact]
		public void StepReportsOnBreakWithPcMoved()
		{
			EmulatorMgr oEmu = Open("game.sfc", MakeRom(0));
			CPUMgr oCPU = oEmu.GetCPU()[0];
			string sBreakPC = null;
			EmulatorMgr.OnBreakDelegate OnBreak = _CPU => sBreakPC = PC(oEmu);

			oEmu.OnBreak += OnBreak;
			try
			{
				oCPU.StepIn();
				oEmu.DoFrame();
				// clc takes one byte, so the first break is at 008001.
				Assert.Equal("008001", sBreakPC);
				Assert.True(oEmu.IsNeedBreak());

				// xce leaves emulation mode and rep #$30 widens the registers, so lda #$1234
				// takes three bytes.
				oCPU.StepIn();
				oEmu.DoFrame();
				oCPU.StepIn();
				oEmu.DoFrame();
				oCPU.StepIn();
				oEmu.DoFrame();
				// 8001 + 1 for xce + 2 for rep gives 8004, and lda adds 3 to give 8007.
				Assert.Equal("008007", sBreakPC);

				// A step into jsr enters the call with a frame; a step out returns past it.
				oCPU.StepIn();
				oEmu.DoFrame();
				Assert.Equal("009000", sBreakPC);
				// Entry 0 is the reset code, and entry 1 is the call made from 8007.
				Assert.Equal(2u, oCPU.GetCallstack().GetCallCount());
				Assert.Equal(0x8007u, oCPU.GetCallstack().GetCallInfo(1).uiCallAddress);
				Assert.Null(oCPU.GetCallstack().GetCallInfo(2));
				oCPU.StepOut();
				oEmu.DoFrame();
				// The jsr at 8007 takes three bytes, so the return lands at 800A.
				Assert.Equal("00800A", sBreakPC);
				Assert.Equal(1u, oCPU.GetCallstack().GetCallCount());
			}
			finally
			{
				oEmu.OnBreak -= OnBreak;
			}
		}

		[Fact]
		public void LabelsAndMapTypesSurviveMapSaveAndLoad()
		{
			IDEFramework.Init(new IDEFrameworkCallback { OpenBigTask = _s => { }, SetInfoBigTask = _s => { }, CloseBigTask = () => { } });
			EmulatorMgr oEmu = Open("game.sfc", MakeRom(0));
			MemoryMap oMap = oEmu.GetMem()[0].GetMap();
			string sMapFile = Path.Combine(msFolder, "game.map");

			oMap.SetLabel(0x8000, "Start");
			oMap.SetMapType(0x8004, MapTypes.Code);
			oMap.SetFlags(0x8004, 2);
			oMap.SetComment(0x8000, "two\nlines");
			Assert.True(oMap.Save(sMapFile));

			oMap.SetLabel(0x8000, null);
			oMap.SetMapType(0x8004, MapTypes.Unknow);
			oMap.SetLabel(0x9000, "Other");
			// Load replaces the map: the changes made after Save are gone, including the Other
			// label.
			Assert.True(oMap.Load(sMapFile, false));

			Assert.Equal("Start", oMap.GetLabel(0x8000));
			Assert.Equal(0x8000u, oMap.FindLabel("Start"));
			// FindLabel returns uint.MaxValue for a name that has no label.
			Assert.Equal(uint.MaxValue, oMap.FindLabel("Other"));
			Assert.Equal(MapTypes.Code, oMap.GetMapType(0x8004));
			Assert.Equal(2u, oMap.GetFlags(0x8004));
			// Marking 8004 as code also marks 8005 as SubCode, the rest of the instruction, and
			// both come back from the file.
			Assert.Equal(MapTypes.SubCode, oMap.GetMapType(0x8005));
			Assert.Equal("two\nlines", oMap.GetComment(0x8000));

			// A map of another ROM, or a file that cannot be read, is refused and the map kept.
			byte[] aOther = MakeRom(0);
			aOther[0] = 0x38;
			// Changing the first byte is enough for the map file to refuse this ROM.
			Open("other.sfc", aOther);
			Assert.False(oMap.Load(sMapFile, false));
			Assert.False(oMap.Load(Path.Combine(msFolder, "missing.map"), false));
			Assert.Equal("Start", oMap.GetLabel(0x8000));
		}

		[Fact]
		public void SaveStateRestoresChangedMemory()
		{
			EmulatorMgr oEmu = Open("game.sfc", MakeRom(0));
			Memory oBus = oEmu.GetMem()[0];

			oBus.SetByte(0x7E0010, 0x55);
			SaveState oState = oEmu.GetSaveState();
			Assert.NotNull(oState);

			oBus.SetByte(0x7E0010, 0xAA);
			oEmu.GetCPU()[0].StepIn();
			oEmu.DoFrame();
			Assert.True(oEmu.SetSaveState(oState));
			Assert.Equal(0x55, oBus.GetByte(0x7E0010));
			Assert.Equal(0x55, oBus.GetByte(0x000010));	// WRAM is mirrored in bank 00
			// Restoring also puts the CPU back at the reset address.
			Assert.Equal("008000", PC(oEmu));
		}

		[Fact]
		public void SramIsWrittenWhenTheGameIsLeftAndReadOnOpen()
		{
			// Header byte 1: 2 KiB of battery RAM at 70:0000.
			EmulatorMgr oEmu = Open("game.sfc", MakeRom(1));
			// The battery file uses the ROM's name with .srm, in the ROM's folder.
			string sSram = Path.Combine(msFolder, "game.srm");

			oEmu.GetMem()[0].SetByte(0x700001, 0x42);
			// CloseROM writes the battery RAM; 70:0001 becomes offset 1 of the file.
			oEmu.CloseROM();
			byte[] aSram = File.ReadAllBytes(sSram);
			Assert.Equal(2048, aSram.Length);
			Assert.Equal(0x42, aSram[1]);

			oEmu = Open("game.sfc", MakeRom(1));
			Assert.Equal(0x42, oEmu.GetMem()[0].GetByte(0x700001));

			// A cartridge without battery RAM writes no file.
			Open("plain.sfc", MakeRom(0));
			oEmu.CloseROM();
			Assert.False(File.Exists(Path.Combine(msFolder, "plain.srm")));
		}
	}
}
