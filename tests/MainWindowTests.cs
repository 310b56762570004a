using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Marmelade.Core;
using Marmelade.Settings;
using Marmelade.Tools;
using Marmelade.Tools.Console;
using Marmelade.Tools.Disassembler;
using Marmelade.Tools.Disassembler.UserCtrl;
using Marmelade.Tools.RemoteDebug;
using Marmelade.Tools.Rewinder;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The main window: opening a game, the frame loop, states, the rewinder, recent files,
	/// hotkeys and the GDB server.
	/// </summary>
	public class MainWindowTests
	{
		/// <summary>
		/// A Megadrive ROM whose reset vectors give SP FFFE00 and PC 000200.
		/// </summary>
		static string WriteMDRom()
		{
			return TestSupport.WriteRom(".bin", 0x1000, 0, 0x00, 0xFF, 0xFE, 0x00, 0x00, 0x00, 0x02, 0x00);
		}

		static EmulatorMgr GetConsole(string _sName)
		{
			return Array.Find(ConsoleMgr.Consoles, c => c.GetConsoleName() == _sName);
		}

		/// <summary>
		/// A key-down as Mono's DoEvents hands it on: through the message filters only.
		/// </summary>
		static void PressKey(Keys _Key)
		{
			Message msg = Message.Create(IntPtr.Zero, 0x100, (IntPtr)(int)_Key, IntPtr.Zero);
			Application.FilterMessage(ref msg);
		}

		[Fact]
		public void OpeningARomSetsTheEmulatorAndMakesTheTools()
		{
			string sRom = WriteMDRom();
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, sRom);
			try
			{
				Assert.Same(ConsoleMgr.Consoles[TestSupport.MEGADRIVE], Emulator.Console);
				Assert.Same(Emulator.Console, ConsoleMgr.RunningEmulator);
				Assert.Equal("game", Emulator.ROMName);
				Assert.Equal(Path.GetDirectoryName(sRom), Emulator.ROMFolder);
				// Port 1 is on the keyboard: Up on the arrow key.
				Assert.Equal((int)HWKey.ARROW_UP, Emulator.InputMaps[0][1][0].inputIndex);
				List<ToolForm> tools = TestSupport.Field<List<ToolForm>>(form, "mGameTools");
				Assert.NotEmpty(tools);
				Assert.Equal(Emulator.Console.GetMem().Length > 0, tools.Exists(t => t.Text.StartsWith("Memory")));

				form.CloseGame();
				Assert.Null(Emulator.Console);
				Assert.Empty(tools);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void TheRenderViewsKeysDriveThePads()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, TestSupport.WriteRom(".sfc", 0x8000, 0x7FFC, 0x00, 0x80));
			try
			{
				GameRender render = TestSupport.Field<GameRender>(form, "mGameRender");
				InputMgr input = Emulator.Console.GetInputMgr();
				int iDevice = input.GetDeviceOnPort(0);
				int iStart = Enumerable.Range(0, input.GetDeviceInputCount(iDevice)).First(i => input.GetDeviceInputName(iDevice, i) == "Start");

				Message msg = Message.Create(render.GetRenderPanel().Handle, 0x100, (IntPtr)(int)HWKey.ENTER, IntPtr.Zero);
				render.Input.Process(ref msg);
				Assert.Equal(1f, input.GetInputOnPort(0, iStart));
				msg = Message.Create(render.GetRenderPanel().Handle, 0x101, (IntPtr)(int)HWKey.ENTER, IntPtr.Zero);
				render.Input.Process(ref msg);
				Assert.Equal(0f, input.GetInputOnPort(0, iStart));
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void AFailedOpenSaysSoAndLeavesNoGame()
		{
			MainForm form = new MainForm();
			form.Show();
			try
			{
				bool bOpened = true;
				int iMessages = TestSupport.WhileModal(() => bOpened = form.OpenGame(ConsoleMgr.Consoles[TestSupport.SNES], "/nonexistent/none.sfc"), f => f.Close());
				Assert.False(bOpened);
				Assert.Equal(1, iMessages);
				Assert.Null(Emulator.Console);
				Assert.Null(ConsoleMgr.RunningEmulator);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void TheFrameLoopPausesOnABreakAndStepsWithHotkeys()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, WriteMDRom());
			try
			{
				EmulatorMgr console = Emulator.Console;
				Core.Memory bus = console.GetMem()[0];
				bool? bLastBreak = null;
				form.OnPostUpdate += b => bLastBreak = b;

				// The window's own loop already ran the game: start again from 200.
				console.Break();
				console.GetCPU()[0].GetRegisters().SetRegisterValue(0, "00000200");
				console.GetBreakpointMgr().SetBreakpoint(new Breakpoint[] { new Breakpoint(bus, 0x208, 0x208, true, false, false) });
				console.Play();
				form.RunFrame();
				Assert.True(console.IsNeedBreak());
				Assert.Equal(true, bLastBreak);
				Assert.Equal(0x208u, console.GetCPU()[0].GetRegisters().GetRunningAddr());

				// Paused, the loop only redraws; F11 asks for a step of one instruction, which the
				// next frame carries out; F5 runs again.
				form.RunFrame();
				Assert.Equal(0x208u, console.GetCPU()[0].GetRegisters().GetRunningAddr());
				Assert.True(form.GetGlobalCmd().ExecuteCommandByKey(Keys.F11));
				form.RunFrame();
				Assert.Equal(0x20Au, console.GetCPU()[0].GetRegisters().GetRunningAddr());
				console.GetBreakpointMgr().SetBreakpoint(new Breakpoint[0]);
				Assert.True(form.GetGlobalCmd().ExecuteCommandByKey(Keys.F5));
				Assert.False(console.IsNeedBreak());
				Assert.False(form.GetGlobalCmd().ExecuteCommandByKey(Keys.F8));
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void ABreakHoldsTheProgramUntilTheGameResumes()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, WriteMDRom());
			try
			{
				EmulatorMgr console = Emulator.Console;
				int iBreaks = 0, iRuns = 0, iRunsWhilePaused = -1;
				bool bResumedByKey = false;
				EmulatorMgr.OnBreakDelegate onBreak = c => iBreaks++;
				EmulatorMgr.OnRunDelegate onRun = c => iRuns++;
				console.OnBreak += onBreak;
				console.OnRun += onRun;
				form.HoldOnBreak = true;

				Timer resume = new Timer();
				resume.Interval = 200;
				resume.Tick += delegate
				{
					resume.Stop();
					iRunsWhilePaused = iRuns;
					PressKey(Keys.F5);
					bResumedByKey = !console.IsNeedBreak();
					console.Play();
				};
				resume.Start();
				// The Megadrive core's next frame stops and reports the break: it returns only once
				// F5, handed on as Mono's DoEvents does, resumed the game, and OnRun comes after that.
				console.Break();
				form.RunFrame();
				resume.Dispose();

				Assert.True(bResumedByKey);
				Assert.Equal(1, iBreaks);
				Assert.Equal(0, iRunsWhilePaused);
				Assert.Equal(1, iRuns);
				Assert.False(console.IsNeedBreak());
				console.OnBreak -= onBreak;
				console.OnRun -= onRun;
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		/// <summary>
		/// Mini8's pause is a break that the next frame reports; the break holds that frame, so
		/// closing the game, or the window, waits until the frame has returned.
		/// </summary>
		[Fact]
		public void ClosingDuringABreakWaitsUntilTheGamesFrameHasReturned()
		{
			EmulatorMgr mini8 = GetConsole("Mini8");
			string sRom = TestSupport.WriteRom(".m8", 0x20, 0, 0x4C, 0x00, 0x00);
			MainForm form = TestSupport.OpenGame(Array.IndexOf(ConsoleMgr.Consoles, mini8), sRom);
			int iBreaks = 0;
			EmulatorMgr.OnBreakDelegate onBreak = c => iBreaks++;
			mini8.OnBreak += onBreak;
			try
			{
				form.HoldOnBreak = true;
				bool bOpenWhenAsked = false;
				Timer close = new Timer();
				close.Interval = 200;
				close.Tick += delegate
				{
					close.Stop();
					TestSupport.Call(form, "closeMenuItem_Click", null, EventArgs.Empty);
					bOpenWhenAsked = Emulator.Console == mini8;
				};
				close.Start();
				mini8.Break();
				Assert.False(mini8.IsNeedBreak());
				form.RunFrame();
				close.Dispose();
				Assert.Equal(1, iBreaks);
				Assert.True(bOpenWhenAsked);
				Assert.Null(Emulator.Console);

				Assert.True(form.OpenGame(mini8, sRom));
				Timer exit = new Timer();
				exit.Interval = 200;
				exit.Tick += delegate
				{
					exit.Stop();
					form.Close();
				};
				exit.Start();
				mini8.Break();
				form.RunFrame();
				exit.Dispose();
				Assert.Equal(2, iBreaks);
				Assert.True(form.IsDisposed);
				Assert.Null(Emulator.Console);
			}
			finally
			{
				mini8.OnBreak -= onBreak;
				if (!form.IsDisposed)
					TestSupport.Close(form);
			}
		}

		/// <summary>
		/// The game's tools leave the dock panel before they are freed, and the layout saved at
		/// the close brings every one back with the game.
		/// </summary>
		[Theory]
		[InlineData("SNES")]
		public void EveryToolShownWhenTheGameClosesComesBackWithIt(string _sConsole)
		{
			EmulatorMgr console = GetConsole(_sConsole);
			string sRom = TestSupport.WriteRom(".rom", 0x8000);
			MainForm form = TestSupport.OpenGame(Array.IndexOf(ConsoleMgr.Consoles, console), sRom);
			try
			{
				List<ToolForm> tools = TestSupport.Field<List<ToolForm>>(form, "mGameTools");
				foreach (ToolForm tool in tools)
					tool.Show(form.GetDockPanel(), DockState.DockBottom);
				Application.DoEvents();
				form.CloseGame();
				Assert.True(form.OpenGame(console, sRom));
				Assert.All(tools, t => Assert.Equal(DockState.DockBottom, t.DockState));
			}
			finally
			{
				TestSupport.Close(form);
				// The other tests start from the default layout.
				File.Delete(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Settings", "Layout." + _sConsole + ".txt"));
			}
		}

		[Fact]
		public void AStateSavedThenLoadedRestoresMemory()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, WriteMDRom());
			try
			{
				Core.Memory bus = Emulator.Console.GetMem()[0];
				bus.SetByte(0xFF0010, 0x12);
				TestSupport.Call(form, "saveStateMenuItem_Click", null, EventArgs.Empty);
				bus.SetByte(0xFF0010, 0x34);
				TestSupport.Call(form, "loadStateMenuItem_Click", null, EventArgs.Empty);
				Assert.Equal(0x12, bus.GetByte(0xFF0010));
				// The console window, loaded with the game's layout, shows each line at once.
				Assert.EndsWith("State loaded." + Environment.NewLine, TestSupport.Field<TextBox>(TestSupport.Field<ConsoleOutputForm>(form, "mConsoleOutput"), "txtConsole").Text);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void TheRewinderGivesTheNewestStateAtOrBeforeAFrame()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, WriteMDRom());
			try
			{
				EmulatorMgr console = Emulator.Console;
				Core.Memory bus = console.GetMem()[0];
				RewinderManager rewinder = new RewinderManager(3, 10);
				for (ulong ulFrame = 0; ulFrame <= 30; ulFrame += 10)
				{
					bus.SetByte(0xFF0000, (byte)ulFrame);
					rewinder.Record(ulFrame, console);
				}

				// Three are kept, so frame 0 is gone and the oldest stands in for it.
				Assert.Equal(30ul, rewinder.TopFrame);
				Assert.Equal(10ul, rewinder.GetBefore(19).mFrameIndex);
				Assert.Equal(10ul, rewinder.GetBefore(5).mFrameIndex);

				form.LoadState(20, rewinder.GetBefore(25).mSaveState);
				Assert.Equal(20, bus.GetByte(0xFF0000));
				// Recording after a rewind drops what came after it.
				rewinder.Record(20, console);
				Assert.Equal(20ul, rewinder.TopFrame);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		/// <summary>
		/// Before the buffer is full each position of the bar is a snapshot, the oldest at the
		/// left; a rewind while paused shows at once in the registers window.
		/// </summary>
		[Fact]
		public void TheRewinderBarRewindsToEachSnapshotAndTheToolsShowIt()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, WriteMDRom());
			try
			{
				EmulatorMgr console = Emulator.Console;
				Core.Memory bus = console.GetMem()[0];
				Registers registers = console.GetCPU()[0].GetRegisters();
				RewinderManager rewinder = TestSupport.Field<RewinderManager>(form, "mRewinder");
				RewinderBar bar = TestSupport.Field<RewinderBar>(form, "mRewinderBar");
				TrackBar track = TestSupport.Field<TrackBar>(bar, "trackRewinder");
				console.Break();
				form.RunFrame();
				rewinder.Clear();
				for (int iFrame = 0; iFrame <= 20; iFrame += 10)
				{
					bus.SetByte(0xFF0000, (byte)iFrame);
					registers.SetRegisterValue(0, (0x200 + iFrame).ToString("X8"));
					rewinder.Record((ulong)iFrame, console);
				}
				console.Break();

				TextRegister pc = TestSupport.Field<TextRegister[]>(TestSupport.Field<List<ToolForm>>(form, "mGameTools").OfType<CPURegistersForm>().First(), "mRegEdit")[0];
				Assert.Equal(2, track.Maximum);
				for (int iValue = 0; iValue <= 2; iValue++)
				{
					track.Value = iValue;
					TestSupport.Call(bar, "trackRewinder_Scroll", null, EventArgs.Empty);
					Assert.Equal(iValue * 10, bus.GetByte(0xFF0000));
					Assert.Equal((0x200 + iValue * 10).ToString("X8"), pc.Value);
				}
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		[Fact]
		public void RecentFilesPutTheLastOpenedFirstAndDropMissingFiles()
		{
			string sA = WriteMDRom(), sB = WriteMDRom(), sC = WriteMDRom();
			RecentFileMgr.Add("Megadrive", "Gens KMod", sA);
			RecentFileMgr.Add("Megadrive", "Gens KMod", sB);
			RecentFileMgr.Add("Megadrive", "Gens KMod", sC);
			RecentFileMgr.Add("Megadrive", "Gens KMod", sA);
			Assert.Equal(new[] { sA, sC, sB }, RecentFileMgr.LastFiles.Select(f => f.File).Take(3));

			File.Delete(sC);
			RecentFileMgr.Add("Megadrive", "Gens KMod", sB);
			Assert.Equal(new[] { sB, sA }, RecentFileMgr.LastFiles.Select(f => f.File).Take(2));
		}

		/// <summary>
		/// Sends one packet and reads the reply.
		/// </summary>
		static string Exchange(NetworkStream _Stream, string _sMessage, int _iSplitAt = 0)
		{
			int iSum = 0;
			foreach (byte b in Encoding.ASCII.GetBytes(_sMessage))
				iSum = (iSum + b) & 0xFF;
			byte[] packet = Encoding.ASCII.GetBytes("+$" + _sMessage + "#" + iSum.ToString("x2"));
			// A packet split at _iSplitAt reaches the server in two pieces.
			_Stream.Write(packet, 0, _iSplitAt);
			if (_iSplitAt > 0)
				System.Threading.Thread.Sleep(200);
			_Stream.Write(packet, _iSplitAt, packet.Length - _iSplitAt);
			byte[] reply = new byte[256];
			int iRead = _Stream.Read(reply, 0, reply.Length);
			return Encoding.ASCII.GetString(reply, 0, iRead);
		}

		/// <summary>
		/// A server made as MainForm makes its own (on a port of its own) serves a client on this
		/// machine from the open game: m gives the bytes of the 68000 bus, g its registers in
		/// GDB's m68k order, p of a register the 68000 does not have 'x' digits, and the server
		/// goes on. The client talks on another thread while this one pumps the window's messages,
		/// through which the server reaches the game.
		/// </summary>
		[Fact]
		public void TheGDBServerReadsTheOpenGamesMemoryAndRegisters()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.MEGADRIVE, WriteMDRom());
			GDBDebug gdb = new GDBDebug(form);
			int iPort = 20000 + new Random().Next(20000);
			gdb.Start(iPort);
			try
			{
				Emulator.Console.Break();
				CPUMgr cpu = Emulator.Console.GetCPU()[0];
				Registers regs = cpu.GetRegisters();
				string sMemory = string.Concat(Enumerable.Range(0x200, 0x10).Select(i => (cpu.GetBusMem().GetByte((uint)i) & 0xFF).ToString("X2")));
				string sRegisters = string.Concat("D0 D1 D2 D3 D4 D5 D6 D7 A0 A1 A2 A3 A4 A5 A6 A7 SR PC".Split(' ').Select(sName =>
					regs.GetRegisterValue(Enumerable.Range(0, regs.GetRegisterCount()).First(i => regs.GetRegisterName(i) == sName)).PadLeft(8, '0')));

				System.Threading.Tasks.Task<string[]> client = System.Threading.Tasks.Task.Run(() =>
				{
					using (TcpClient tcp = new TcpClient())
					{
						for (int iTry = 0; !tcp.Connected; iTry++)
						{
							try { tcp.Connect("127.0.0.1", iPort); }
							catch (SocketException) { if (iTry > 50) throw; System.Threading.Thread.Sleep(50); }
						}
						NetworkStream stream = tcp.GetStream();
						stream.ReadTimeout = 5000;
						return new[] { Exchange(stream, "m200,10"), Exchange(stream, "p1a"), Exchange(stream, "g"), Exchange(stream, "g", 5) };
					}
				});
				while (!client.Wait(10))
					Application.DoEvents();

				Assert.StartsWith("+$" + sMemory + "#", client.Result[0]);
				Assert.StartsWith("+$xxxxxxxx#", client.Result[1]);
				Assert.StartsWith("+$" + sRegisters + "#", client.Result[2]);
				// A packet whose checksum digits come after its '#' is still answered.
				Assert.StartsWith("+$" + sRegisters + "#", client.Result[3]);
			}
			finally
			{
				gdb.Stop();
				TestSupport.Close(form);
			}
		}
	}
}
