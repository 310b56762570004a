using System;
using System.IO;
using System.Windows.Forms;
using Marmelade.Core;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The Megadrive emulator ("Gens KMod") through the core's public classes, on ROMs made here.
	/// </summary>
	public class MegadriveCoreTests : IDisposable
	{
		EmulatorMgr mMD;
		Form mForm;
		Panel mPanel;
		string mDir;

		public MegadriveCoreTests()
		{
			mMD = ConsoleMgr.GetEmulator("Megadrive", "Gens KMod");
			mForm = new Form();
			mPanel = new Panel();
			mForm.Controls.Add(mPanel);
			mForm.Show();
			Assert.True(mMD.Init(mPanel, mForm));
			mMD.ChangeRenderPanel(mPanel);
			mDir = Path.Combine(Path.GetTempPath(), "MegadriveCoreTests" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(mDir);
		}

		public void Dispose()
		{
			mMD.GetBreakpointMgr().SetBreakpoint(new Breakpoint[0]);
			mForm.Dispose();
			Directory.Delete(mDir, true);
		}

		/// <summary>
		/// A 1 KiB ROM: SP FFFE00, PC 000200, RTS at 100, then at 200: NOP, JSR $100, JSR $100 and
		/// NOPs up to 3FE; _bTag at 3FF.
		/// </summary>
		string WriteROM(string _sName, byte _bTag)
		{
			byte[] pROM = new byte[0x400];
			for (int i = 0x200; i < 0x3FE; i += 2)
			{
				pROM[i] = 0x4E;
				pROM[i + 1] = 0x71;
			}
			byte[] pHeader = { 0x00, 0xFF, 0xFE, 0x00, 0x00, 0x00, 0x02, 0x00 };
			byte[] pCode = { 0x4E, 0x71, 0x4E, 0xB9, 0x00, 0x00, 0x01, 0x00, 0x4E, 0xB9, 0x00, 0x00, 0x01, 0x00 };
			pHeader.CopyTo(pROM, 0);
			pCode.CopyTo(pROM, 0x200);
			pROM[0x100] = 0x4E;
			pROM[0x101] = 0x75;
			pROM[0x3FF] = _bTag;
			string sPath = Path.Combine(mDir, _sName);
			File.WriteAllBytes(sPath, pROM);
			return sPath;
		}

		[Fact]
		public void OpenedRomShowsOnThe68000Bus()
		{
			Assert.True(mMD.OpenROM(WriteROM("a.bin", 0x5A)));
			CPUMgr pCPU = mMD.GetCPU()[0];
			Memory pBus = pCPU.GetBusMem();

			Assert.Same(mMD.GetMem()[0], pBus);
			Assert.Equal(0x4E, pBus.GetByte(0x202));
			Assert.Equal(0xB9, pBus.GetByte(0x203));
			Assert.Equal(0x5A, pBus.GetByte(0x3FF));
			// Past the ROM and where nothing is mapped the bus reads 0xFF; RAM is mirrored from E00000.
			Assert.Equal(0xFF, pBus.GetByte(0x400));
			Assert.True(pBus.SetByte(0xFF1234, 0x42));
			Assert.Equal(0x42, pBus.GetByte(0xE01234));
			Assert.Equal(-1, pBus.GetByte(0x1000000));
			// The reset vectors set PC and A7; the disassembler shows the words of an instruction.
			Assert.Equal(0x200u, pCPU.GetRegisters().GetRunningAddr());
			Assert.Equal(0xFFFE00u, pCPU.GetRegisters().GetStackAddr());
			Assert.Equal("dc.w $4EB9,$0000,$0100", pCPU.GetDiasm().GetOpcodeText(pBus, 0x202, 0));
			Assert.Equal(6u, pCPU.GetDiasm().GetOpcodeSize(pBus, 0x202, 0));

			Assert.False(mMD.OpenROM(Path.Combine(mDir, "missing.bin")));
		}

		[Fact]
		public void MapSurvivesSaveAndLoadButNotForAnotherRom()
		{
			IDEFrameworkCallback pCallbacks = new IDEFrameworkCallback();
			pCallbacks.OpenBigTask = s => { };
			pCallbacks.SetInfoBigTask = s => { };
			pCallbacks.CloseBigTask = () => { };
			IDEFramework.Init(pCallbacks);
			Assert.True(mMD.OpenROM(WriteROM("a.bin", 1)));
			MemoryMap pMap = mMD.GetMem()[0].GetMap();
			string sMapFile = Path.Combine(mDir, "a.map");

			pMap.SetLabel(0x100, "Sub");
			pMap.SetComment(0x202, "call\nit");
			pMap.SetMapType(0x202, MapTypes.Code);
			Assert.Equal(MapTypes.SubCode, pMap.GetMapType(0x203));	// the rest of the 6-byte JSR
			string sListing = Path.Combine(mDir, "a.lst");
			File.WriteAllText(sListing, "00000200  4E71  nop\n");
			mMD.GetSourceMgr().AddFile(sListing);
			Assert.True(pMap.Save(sMapFile));

			pMap.Clear();
			Assert.Null(pMap.GetLabel(0x100));
			Assert.Equal(MapTypes.Unknow, pMap.GetMapType(0x202));

			Assert.True(pMap.Load(sMapFile, true));
			Assert.Equal("Sub", pMap.GetLabel(0x100));
			Assert.Equal(0x100u, pMap.FindLabel("Sub"));
			Assert.Equal("call\nit", pMap.GetComment(0x202));
			Assert.Equal(MapTypes.Code, pMap.GetMapType(0x202));
			Assert.Equal(MapTypes.SubCode, pMap.GetMapType(0x207));
			Assert.Equal(MapTypes.Unknow, pMap.GetMapType(0x208));
			uint[] pLabels = new uint[pMap.GetLabelCount()];
			pMap.FillLabelPosition(pLabels);
			Assert.Equal(new uint[] { 0x100 }, pLabels);
			// The Z80 map keeps its comments too.
			MemoryMap pZ80Map = mMD.GetCPU()[1].GetBusMem().GetMap();
			pZ80Map.SetComment(0x40, "z80");
			Assert.Equal(1u, pZ80Map.GetCommentCount());
			Assert.Equal("z80", pZ80Map.GetComment(0x40));
			pZ80Map.SetComment(0x40, null);
			// The map's source files come back unless they are ignored.
			mMD.GetSourceMgr().Clear();
			Assert.True(pMap.Load(sMapFile, true));
			Assert.Equal(0u, mMD.GetSourceMgr().GetFileCount());
			Assert.True(pMap.Load(sMapFile, false));
			Assert.Equal(sListing, mMD.GetSourceMgr().GetFile(0).FileName);

			// Another ROM (one byte differs) and an unreadable file are refused.
			Assert.True(mMD.OpenROM(WriteROM("b.bin", 2)));
			Assert.False(pMap.Load(sMapFile, true));
			File.WriteAllText(Path.Combine(mDir, "bad.map"), "not a map");
			Assert.False(pMap.Load(Path.Combine(mDir, "bad.map"), true));
		}

		[Fact]
		public void StepsReportOnBreakAndFollowCalls()
		{
			Assert.True(mMD.OpenROM(WriteROM("a.bin", 1)));
			CPUMgr pCPU = mMD.GetCPU()[0];
			Callstack pStack = pCPU.GetCallstack();
			int iBreaks = 0;
			uint uiBreakPC = 0;
			EmulatorMgr.OnBreakDelegate pOnBreak = c => { Assert.Same(pCPU, c); iBreaks++; uiBreakPC = c.GetRegisters().GetRunningAddr(); };
			mMD.OnBreak += pOnBreak;
			try
			{
				mMD.Play();
				pCPU.StepIn();
				mMD.DoFrame();
				Assert.Equal(1, iBreaks);
				Assert.Equal(0x202u, uiBreakPC);
				Assert.True(mMD.IsNeedBreak());

				// JSR $100 at 202 opens a call-stack entry for 100, called from 202.
				pCPU.StepIn();
				mMD.DoFrame();
				Assert.Equal(0x100u, uiBreakPC);
				Assert.Equal(2u, pStack.GetCallCount());
				Assert.Equal(0x100u, pStack.GetCallInfo(1).uiRootAddress);
				Assert.Equal(0x202u, pStack.GetCallInfo(1).uiCallAddress);
				Assert.Equal(0xFFFDFCu, pStack.GetCallInfo(1).uiStackPos);
				Assert.Null(pStack.GetCallInfo(2));

				// RTS returns after the JSR; a step over runs the second call to its return.
				pCPU.StepIn();
				mMD.DoFrame();
				Assert.Equal(0x208u, uiBreakPC);
				Assert.Equal(1u, pStack.GetCallCount());
				pCPU.StepOver();
				mMD.DoFrame();
				Assert.Equal(0x20Eu, uiBreakPC);
				Assert.Equal(1u, pStack.GetCallCount());
				Assert.Equal(0xFFFE00u, pCPU.GetRegisters().GetStackAddr());
				Assert.Equal(4, iBreaks);
			}
			finally
			{
				mMD.OnBreak -= pOnBreak;
			}
		}
	}
}
