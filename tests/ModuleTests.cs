/*
 * Loads external emulator modules from XML descriptors in the Modules folder and checks them
 * through the same EmulatorMgr calls that the built-in consoles use: discovery, memory,
 * disassembly, maps, save states, stepping, breakpoints and settings. Open builds a
 * ModuleEmulatorMgr from the Mini8 descriptor, passes the save-state setting through rSettings,
 * and initialises it on a shared panel. It then opens a small ROM written to a per-test temporary
 * folder. Tests close the emulator in finally, and Dispose deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Marmelade.Core;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// External modules, through the stand-in module Mini8 whose descriptor the build puts in the
	/// Modules folder beside the test assembly.
	/// </summary>
	public class ModuleTests : IDisposable
	{
		/// <summary>
		/// Shared by every test and passed as both arguments of Init.
		/// </summary>
		static Panel smPanel = new Panel();

		string msFolder = Path.Combine(Path.GetTempPath(), "module-" + Guid.NewGuid().ToString("N"));

		public ModuleTests()
		{
			Directory.CreateDirectory(msFolder);
			// The long-task callbacks get empty handlers, so calls that report a long task have
			// something to call.
			IDEFramework.Init(new IDEFrameworkCallback { OpenBigTask = _s => { }, SetInfoBigTask = _s => { }, CloseBigTask = () => { } });
		}

		public void Dispose()
		{
			Directory.Delete(msFolder, true);
		}

		static string ModulesFolder
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules"); }
		}

		/// <summary>
		/// 00 LDA #$42 / 02 STA $F000 / 05 JSR $0010 / 08 JMP $0008; 10 NOP / 11 RTS.
		/// </summary>
		ModuleEmulatorMgr Open(string _sSaveState)
		{
			EmulatorModule rInfo = Array.Find(ConsoleMgr.RefreshEmulatorList(), _m => _m.sConsole == "Mini8");
			// The first setting reaches the module; "1" or "0" decides whether it offers save
			// states, as the last test shows.
			rInfo.rSettings = new object[] { _sSaveState };
			ModuleEmulatorMgr oEmu = new ModuleEmulatorMgr(rInfo, 2);
			Assert.True(oEmu.Init(smPanel, smPanel));

			byte[] aRom = new byte[0x20];
			new byte[] { 0xA9, 0x42, 0x8D, 0x00, 0xF0, 0x20, 0x10, 0x00, 0x4C, 0x08, 0x00 }.CopyTo(aRom, 0);
			aRom[0x10] = 0xEA;
			aRom[0x11] = 0x60;
			string sFile = Path.Combine(msFolder, "game.m8");
			File.WriteAllBytes(sFile, aRom);
			Assert.True(oEmu.OpenROM(sFile));
			return oEmu;
		}

		static string PC(EmulatorMgr _Emu)
		{
			return _Emu.GetCPU()[0].GetRegisters().GetRegisterValue(0);
		}

		[Fact]
		public void DiscoveryFindsModuleAndSkipsBrokenDescriptors()
		{
			List<string> rPrinted = new List<string>();
			IDEFramework.Init(new IDEFrameworkCallback { ConsolePrint = _s => rPrinted.Add(_s) });
			// Written into the real Modules folder so that discovery sees them next to the Mini8
			// descriptor; finally deletes them so later scans do not find them.
			string sBroken = Path.Combine(ModulesFolder, "Broken.xml"), sNoDll = Path.Combine(ModulesFolder, "NoDll.xml");
			File.WriteAllText(sBroken, "<EmulatorModule><sDll>");
			File.WriteAllText(sNoDll, "<EmulatorModule><sConsole>Other</sConsole></EmulatorModule>");
			try
			{
				// Broken.xml is not well-formed and NoDll.xml names no DLL. Both are skipped, each
				// with a printed line naming the file, which leaves Mini8 as the only module.
				EmulatorModule rMini8 = Assert.Single(ConsoleMgr.RefreshEmulatorList());
				Assert.Equal("Mini8", rMini8.sConsole);
				Assert.True(File.Exists(rMini8.sDll));
				Assert.Equal(new[] { "Joypad" }, rMini8.sDeviceName);
				Assert.Equal(8, rMini8.sDeviceInputName[0].Length);
				Assert.Contains(rPrinted, _s => _s.Contains("Broken.xml"));
				Assert.Contains(rPrinted, _s => _s.Contains("NoDll.xml"));
			}
			finally
			{
				File.Delete(sBroken);
				File.Delete(sNoDll);
			}

			// The consoles list the module after the two built-in ones.
			EmulatorMgr oConsole = Array.Find(ConsoleMgr.Consoles, _c => _c.GetConsoleName() == "Mini8");
			Assert.IsType<ModuleEmulatorMgr>(oConsole);
			// Index 2 or more, after the built-in consoles.
			Assert.True(Array.IndexOf(ConsoleMgr.Consoles, oConsole) >= 2);
		}

		[Fact]
		public void RomMemoryLabelsAndSaveStateRoundTripThroughTable()
		{
			ModuleEmulatorMgr oEmu = Open("1");
			try
			{
				Memory oBus = oEmu.GetMem()[0];
				Assert.Equal("Bus", oBus.GetName());
				// Byte 1 is the operand of LDA #$42.
				Assert.Equal(0x42, oBus.GetByte(1));
				Assert.Equal("LDA #$42", oEmu.GetCPU()[0].GetDiasm().GetOpcodeText(oBus, 0, 0));
				// JSR $0010 at 5 takes three bytes: the opcode and a two-byte address.
				Assert.Equal(3u, oEmu.GetCPU()[0].GetDiasm().GetOpcodeSize(oBus, 5, 0));
				Assert.True(oBus.SetByte(0x8000, 0x55));
				Assert.Equal(0x55, oBus.GetByte(0x8000));

				MemoryMap oMap = oBus.GetMap();
				string sMapFile = Path.Combine(msFolder, "game.map");
				oMap.SetLabel(0x10, "Sub");
				oMap.SetMapType(0x10, MapTypes.Code);
				oMap.SetComment(0x10, "two\nlines");
				Assert.True(oMap.Save(sMapFile));
				oMap.Clear();
				Assert.Null(oMap.GetLabel(0x10));
				Assert.True(oMap.Load(sMapFile, false));
				Assert.Equal("Sub", oMap.GetLabel(0x10));
				Assert.Equal(0x10u, oMap.FindLabel("Sub"));
				Assert.Equal(MapTypes.Code, oMap.GetMapType(0x10));
				Assert.Equal("two\nlines", oMap.GetComment(0x10));
				Assert.False(oMap.Load(Path.Combine(msFolder, "missing.map"), false));
				// Only the bus memory has a map; the second memory returns null.
				Assert.Null(oEmu.GetMem()[1].GetMap());

				SaveState oState = oEmu.GetSaveState();
				Assert.NotNull(oState);
				oBus.SetByte(0x8000, 0xAA);
				oEmu.GetCPU()[0].StepIn();
				oEmu.DoFrame();
				// Restoring undoes both the write at 0x8000 and the step, so PC is back at 0000.
				Assert.True(oEmu.SetSaveState(oState));
				Assert.Equal(0x55, oBus.GetByte(0x8000));
				Assert.Equal("0000", PC(oEmu));
			}
			finally
			{
				oEmu.Close();
			}
		}

		[Fact]
		public void ModuleStepAndRunReportOnBreak()
		{
			ModuleEmulatorMgr oEmu = Open("1");
			CPUMgr oCPU = oEmu.GetCPU()[0];
			List<string> rBreakPCs = new List<string>();
			EmulatorMgr.OnBreakDelegate OnBreak = _CPU => rBreakPCs.Add(PC(oEmu));
			oEmu.OnBreak += OnBreak;
			ConsoleMgr.RunningEmulator = oEmu;
			try
			{
				oCPU.StepIn();
				oEmu.DoFrame();
				oCPU.StepIn();
				oEmu.DoFrame();
				// LDA #$42 is two bytes and STA $F000 is three, so the breaks come at 0002 and
				// 0005.
				Assert.Equal(new[] { "0002", "0005" }, rBreakPCs);
				// STA $F000 drew the top row of the first tile; the map is [row, column].
				uint[,] aScreen = oEmu.GetTileMapMgr().GetVisualMap(0);
				Assert.Equal(32, aScreen.GetLength(0));
				Assert.Equal(0xFF40FF40u, aScreen[0, 1]);
				Assert.Equal(0xFF000000u, aScreen[0, 2]);

				oCPU.StepIn();
				oEmu.DoFrame();
				Assert.Equal("0010", rBreakPCs[2]);
				// Here the open call sits at index 0 of the call stack, called from the JSR at 5;
				// index 1 is empty.
				Assert.Equal(5u, oCPU.GetCallstack().GetCallInfo(0).uiCallAddress);
				Assert.Null(oCPU.GetCallstack().GetCallInfo(1));
				oCPU.StepOut();
				oEmu.DoFrame();
				// StepOut runs through RTS and stops at 0008, just after the three-byte JSR, with
				// no call left open.
				Assert.Equal("0008", rBreakPCs[3]);
				Assert.Equal(0u, oCPU.GetCallstack().GetCallCount());

				// Running loops on JMP $0008 until the exec breakpoint there stops it.
				oEmu.Play();
				oEmu.DoFrame();
				// JMP $0008 jumps to itself, so a frame of play ends without a break.
				Assert.False(oEmu.IsNeedBreak());
				// Arguments are the memory, start and end address 8, and three flags. With the
				// first flag set, execution at 8 stops the run as the fifth break.
				oEmu.GetBreakpointMgr().SetBreakpoint(new[] { new Breakpoint(oEmu.GetMem()[0], 8, 8, true, false, false) });
				oEmu.DoFrame();
				Assert.True(oEmu.IsNeedBreak());
				Assert.Equal(5, rBreakPCs.Count);
			}
			finally
			{
				ConsoleMgr.RunningEmulator = null;
				oEmu.OnBreak -= OnBreak;
				oEmu.Close();
			}
		}

		[Fact]
		public void ModuleWithoutSaveStateEntriesReportsNoSaveState()
		{
			ModuleEmulatorMgr oEmu = Open("0");
			try
			{
				Assert.Equal(SaveStateModes.No_Support, oEmu.GetSaveStateMode());
				Assert.Null(oEmu.GetSaveState());

				// The settings page gives a changed setting to the loaded module.
				SettingPage oPage = oEmu.GetSettings().GetCategoryPage(0);
				// The settings page shows each module setting as a property. Setting one passes
				// the new value to the loaded module, which then offers save states.
				PropertyDescriptor oSetting = TypeDescriptor.GetProperties(oPage)["SaveState"];
				Assert.Equal("0", oSetting.GetValue(oPage));
				oSetting.SetValue(oPage, "1");
				Assert.NotEqual(SaveStateModes.No_Support, oEmu.GetSaveStateMode());
				Assert.NotNull(oEmu.GetSaveState());
			}
			finally
			{
				oEmu.Close();
			}

			// A descriptor naming a file that is not a module gives no emulator.
			EmulatorModule rMissing = new EmulatorModule { sDll = Path.Combine(msFolder, "missing.dll") };
			// Init returns false when the descriptor's DLL does not exist.
			Assert.False(new ModuleEmulatorMgr(rMissing, 2).Init(smPanel, smPanel));
		}
	}
}
