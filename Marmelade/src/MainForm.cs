using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Marmelade.Core;
using Marmelade.Settings;
using Marmelade.Tools;
using Marmelade.Tools.Breakpoints;
using Marmelade.Tools.Console;
using Marmelade.Tools.Disassembler;
using Marmelade.Tools.Memory;
using Marmelade.Tools.Properties;
using Marmelade.Tools.RemoteDebug;
using Marmelade.Tools.Rewinder;
using Marmelade.Tools.Tiles;
using Marmelade.Util;

namespace Marmelade
{
	/// <summary>
	/// Main window: the menu bar, the dock panel that holds the game view and every tool window,
	/// and the frame loop that runs the open game.
	/// </summary>
	public partial class MainForm : Form
	{
		#region Variables

		/// <summary>
		/// Memory viewers made for each game, each with its own menu item.
		/// </summary>
		const int MEMORY_VIEWER_COUNT = 4;
		const int REWINDER_BUFFER_SIZE = 100;
		const int REWINDER_FREQUENCY = 10;
		const int GDB_DEFAULT_PORT = 11000;

		public delegate void EmulatorQuit();
		/// <summary>
		/// Raised before the game is closed, while Emulator still names it.
		/// </summary>
		public event EmulatorQuit OnBeforeQuit;

		public delegate void PostFrameUpdate(bool _bIsBreak);
		/// <summary>
		/// Raised after each emulated frame, or each redraw while paused.
		/// </summary>
		public event PostFrameUpdate OnPostUpdate;

		private GameRender mGameRender;
		private ConsoleOutputForm mConsoleOutput;
		private BreakpointsForm mBreakpoints;
		private WaitMessage mWaitMessage;
		private CommandManager mGlobalCmd;
		private GDBDebug mGDB;
		private RewinderManager mRewinder;
		private RewinderBar mRewinderBar;

		/// <summary>
		/// The tools made for the open game, freed when it closes.
		/// </summary>
		private List<ToolForm> mGameTools = new List<ToolForm>();
		private List<MemoryViewer> mMemoryViewers = new List<MemoryViewer>();

		private ToolForm mReturnFocus;
		/// <summary>
		/// Set when ToolPause paused a running game, so only that pause is undone.
		/// </summary>
		private bool mbToolPause;
		/// <summary>
		/// Set while OnGlobalBreak holds the program during a pause.
		/// </summary>
		private bool mbInBreak;
		private ulong mulFrame;
		private SaveState mSaveState;
		/// <summary>
		/// What the user asked for during a break (closing the game, opening another, exiting):
		/// it waits until the break loop and the game's frame have returned.
		/// </summary>
		private MethodInvoker mAfterFrame;
		private BreakKeyFilter mBreakKeys;

		#endregion

		public MainForm()
		{
			InitializeComponent();

			// Long tasks and console output are wired before anything can load a map.
			mWaitMessage = new WaitMessage(this);
			mConsoleOutput = new ConsoleOutputForm(this, consoleMenuItem);
			IDEFrameworkCallback callbacks = new IDEFrameworkCallback();
			callbacks.OpenBigTask = mWaitMessage.ShowWithTitle;
			callbacks.SetInfoBigTask = mWaitMessage.SetInfo;
			callbacks.CloseBigTask = mWaitMessage.CloseAndEnable;
			callbacks.ConsolePrint = mConsoleOutput.Print;
			IDEFramework.Init(callbacks);

			mGlobalCmd = new CommandManager();
			AddCommand("Play/Pause", PlayPause, Keys.F5);
			AddCommand("Step In", StepIn, Keys.F11);
			AddCommand("Step Over", StepOver, Keys.F10);
			AddCommand("Step Out", StepOut, Keys.Shift | Keys.F11);

			mBreakKeys = new BreakKeyFilter(mGlobalCmd);
			mGameRender = new GameRender(this);
			// Made once, before any disassembler: they bind to it only when it exists.
			mBreakpoints = new BreakpointsForm(this, breakpointsMenuItem);
			ReleaseToolOwner(mConsoleOutput);
			ReleaseToolOwner(mBreakpoints);

			mRewinder = new RewinderManager(REWINDER_BUFFER_SIZE, REWINDER_FREQUENCY);
			mRewinderBar = new RewinderBar(mRewinder, this);
			mRewinderBar.Dock = DockStyle.Bottom;
			mRewinderBar.Visible = false;
			Controls.Add(mRewinderBar);

			ConsoleMgr.SetGlobalBreakFnc(OnGlobalBreak);

			foreach (EmulatorMgr console in ConsoleMgr.Consoles)
			{
				ToolStripMenuItem item = new ToolStripMenuItem("Open " + console.GetConsoleName() + " ROM (" + console.GetEmulatorName() + ")...");
				item.Tag = console;
				item.Click += new EventHandler(openROMMenuItem_Click);
				fileMenu.DropDownItems.Insert(fileMenu.DropDownItems.IndexOf(recentMenuItem), item);
			}
			RefreshRecentFiles();
			RefreshGameMenus();

			mGDB = new GDBDebug(this);
			mGDB.Start(GetGDBPort());
		}

		/// <summary>
		/// Set by the program when this window runs its message loop: a break then holds the
		/// program in the break until the game resumes. Left unset, a break returns at once.
		/// </summary>
		public bool HoldOnBreak { get; set; }

		#region Interface for the tools

		public EmulatorMgr CurrentEmulator
		{
			get { return Emulator.Console; }
		}

		public DockPanel GetDockPanel()
		{
			return dockPanel;
		}

		public CommandManager GetGlobalCmd()
		{
			return mGlobalCmd;
		}

		public BreakpointsForm GetBreakpoints()
		{
			return mBreakpoints;
		}

		/// <summary>
		/// Pauses a running game while a tool has the focus, and resumes it afterwards; a pause
		/// the user made stays.
		/// </summary>
		public void ToolPause(bool _bPause)
		{
			if (Emulator.Console == null)
				return;

			if (_bPause)
			{
				if (!Emulator.Console.IsNeedBreak())
				{
					mbToolPause = true;
					Emulator.Console.Break();
				}
			}
			else if (mbToolPause)
			{
				mbToolPause = false;
				Emulator.Console.Play();
			}
		}

		/// <summary>
		/// The tool that gets the focus back after a break.
		/// </summary>
		public void SetReturnFocus(ToolForm _Tool)
		{
			mReturnFocus = _Tool;
		}

		/// <summary>
		/// Shows the memory in a memory viewer with the range from _uiStart to _uiEnd (exclusive)
		/// selected.
		/// </summary>
		public void SetFocusHex(Core.Memory _Memory, uint _uiStart, uint _uiEnd)
		{
			if (mMemoryViewers.Count == 0)
				return;

			MemoryViewer viewer = mMemoryViewers.Find(v => v.Visible) ?? mMemoryViewers[0];
			viewer.SetFocusTo(_Memory, _uiEnd > _uiStart ? _uiEnd - 1 : _uiStart, _uiStart);
		}

		/// <summary>
		/// Restores a rewinder snapshot; the frame count goes back to its frame.
		/// </summary>
		public void LoadState(ulong _ulFrame, SaveState _State)
		{
			if (Emulator.Console != null && _State != null && SetState(_State))
			{
				mulFrame = _ulFrame;
			}
		}

		/// <summary>
		/// While the game is paused the tools are told as at a break, so that they show a state
		/// changed from outside them (a state loaded, a register set by the GDB server).
		/// </summary>
		public void RefreshPausedTools()
		{
			EmulatorMgr console = Emulator.Console;
			if (console != null && console.IsNeedBreak())
				console.RaiseOnBreak(GetStepCPU());
		}

		/// <summary>
		/// Restores a state, and the paused tools show it.
		/// </summary>
		private bool SetState(SaveState _State)
		{
			if (!Emulator.Console.SetSaveState(_State))
				return false;
			RefreshPausedTools();
			return true;
		}

		#endregion

		#region Game

		/// <summary>
		/// Closes the open game, then opens a ROM on a console and makes the game's tools. Says so
		/// and leaves no game open when the console cannot take it.
		/// </summary>
		public bool OpenGame(EmulatorMgr _Console, string _sFile)
		{
			CloseGame();

			Emulator.Console = _Console;
			Emulator.ROMFolder = Path.GetDirectoryName(Path.GetFullPath(_sFile));
			Emulator.ROMName = Path.GetFileNameWithoutExtension(_sFile);
			Emulator.InputMaps = Emulator.GetDefaultInputMaps(_Console.GetInputMgr());
			ConsoleMgr.RunningEmulator = _Console;

			if (!_Console.Init(mGameRender.GetRenderPanel(), this) || !_Console.OpenROM(_sFile))
			{
				_Console.Close();
				Emulator.Console = null;
				ConsoleMgr.RunningEmulator = null;
				IDEFramework.ConsolePrint("Cannot open " + _sFile + " on " + _Console.GetConsoleName());
				RefreshGameMenus();
				MessageBox.Show(this, "Cannot open " + _sFile + " on " + _Console.GetConsoleName() + ".", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			ConnectDefaultDevices(_Console.GetInputMgr());
			RecentFileMgr.Add(_Console.GetConsoleName(), _Console.GetEmulatorName(), Path.GetFullPath(_sFile));
			RefreshRecentFiles();
			IDEFramework.ConsolePrint("Opened " + _sFile + " on " + _Console.GetConsoleName());

			mulFrame = 0;
			mSaveState = null;
			mRewinder.Clear();
			mRewinderBar.Visible = (_Console.GetSaveStateMode() & SaveStateModes.Rewinder_Support) != 0;

			CreateTools();
			LoadLayout();
			RefreshGameMenus();

			_Console.Play();
			return true;
		}

		/// <summary>
		/// Leaves the open game: the tools save what they keep and are freed, then the console
		/// closes.
		/// </summary>
		public void CloseGame()
		{
			EmulatorMgr console = Emulator.Console;
			if (console == null)
				return;

			SaveLayout();
			if (OnBeforeQuit != null)
				OnBeforeQuit();

			// The tools leave the dock panel while they are still bound and their controls live: the
			// dock and visibility handlers run then, and not from Dispose on freed controls.
			foreach (ToolForm tool in mGameTools)
			{
				tool.DockPanel = null;
			}
			foreach (ToolForm tool in mGameTools)
			{
				tool.RemoveBind();
				tool.Dispose();
			}
			mGameTools.Clear();
			mMemoryViewers.Clear();
			while (toolsMenu.DropDownItems.IndexOf(toolsSeparator) + 1 < toolsMenu.DropDownItems.Count)
			{
				toolsMenu.DropDownItems.RemoveAt(toolsMenu.DropDownItems.Count - 1);
			}
			mReturnFocus = null;
			mbToolPause = false;

			console.CloseROM();
			console.Close();
			ConsoleMgr.RunningEmulator = null;
			Emulator.Console = null;
			mSaveState = null;
			mRewinder.Clear();
			mRewinderBar.Visible = false;
			RefreshGameMenus();
		}

		/// <summary>
		/// A port with no device (device type 0 and it has no inputs) gets the first device type,
		/// the pad, so that the keys mapped to it drive the game.
		/// </summary>
		private static void ConnectDefaultDevices(InputMgr _Input)
		{
			if (_Input == null || _Input.GetDeviceTypeCount() < 2 || _Input.GetDeviceInputCount(0) != 0)
				return;

			for (int iPort = 0; iPort < _Input.GetPortCount(); iPort++)
			{
				if (_Input.GetDeviceOnPort(iPort) == 0)
					_Input.SetDeviceOnPort(iPort, 1);
			}
		}

		/// <summary>
		/// One turn of the frame loop: a frame while the game runs, a redraw while it is paused.
		/// </summary>
		public void RunFrame()
		{
			EmulatorMgr console = Emulator.Console;
			// The break loop runs inside a frame and serves the timer too: the frames wait.
			if (console == null || mbInBreak)
				return;

			bool bIsBreak = console.IsNeedBreak();
			if (!bIsBreak)
			{
				console.DoFrame();
				if ((console.GetSaveStateMode() & SaveStateModes.Rewinder_Support) != 0 && (mulFrame % (ulong)mRewinder.Frequency) == 0)
				{
					mRewinder.Record(mulFrame, console);
				}
				mulFrame++;
				bIsBreak = console.IsNeedBreak();
			}
			else
			{
				console.DoBreakFrame();
			}

			playPauseMenuItem.Checked = !bIsBreak;
			if (OnPostUpdate != null)
				OnPostUpdate(bIsBreak);

			MethodInvoker afterFrame = mAfterFrame;
			mAfterFrame = null;
			if (afterFrame != null)
				afterFrame();
		}

		/// <summary>
		/// Runs _Action now, or, while a break holds the program inside the game's frame, once the
		/// break loop and the frame have returned: a game is never closed under its own frame.
		/// </summary>
		private void RunOutsideFrame(MethodInvoker _Action)
		{
			if (mbInBreak)
				mAfterFrame = _Action;
			else
				_Action();
		}

		/// <summary>
		/// Every break of any CPU comes here, between the console's OnBreak and OnRun: the last
		/// active tool gets the focus back, and while the game stays paused the program runs here,
		/// redrawing and answering the user, until Play, a step or closing the game resumes it
		/// (only with HoldOnBreak: the program's own message loop must be running). Mono's DoEvents
		/// skips ProcessCmdKey, so the hotkeys reach the commands through a message filter here.
		/// </summary>
		private void OnGlobalBreak(CPUMgr _CPU)
		{
			playPauseMenuItem.Checked = false;
			if (mReturnFocus != null && mReturnFocus.Visible && !mReturnFocus.ContainsFocus)
			{
				mReturnFocus.Activate();
			}

			if (mbInBreak || !HoldOnBreak)
				return;

			EmulatorMgr console = Emulator.Console;
			mbInBreak = true;
			Application.AddMessageFilter(mBreakKeys);
			try
			{
				while (console != null && console == Emulator.Console && console.IsNeedBreak() && !IsDisposed && mAfterFrame == null)
				{
					console.DoBreakFrame();
					if (OnPostUpdate != null)
						OnPostUpdate(true);
					Application.DoEvents();
					Thread.Sleep(timerFrame.Interval);
				}
			}
			finally
			{
				Application.RemoveMessageFilter(mBreakKeys);
				mbInBreak = false;
			}
		}

		private void CreateTools()
		{
			EmulatorMgr console = Emulator.Console;

			foreach (CPUMgr cpu in console.GetCPU())
			{
				CPUDisassemblerForm disasm = new CPUDisassemblerForm(this, AddToolMenu("Disassembler " + cpu.GetName()), cpu);
				AddGameTool(disasm);
				AddGameTool(new CPURegistersForm(this, AddToolMenu("Registers " + cpu.GetName()), cpu));
				if (cpu.GetCallstack() != null)
				{
					AddGameTool(new CPUCallstackForm(this, AddToolMenu("Call stack " + cpu.GetName()), cpu, disasm));
				}
				AddGameTool(new CPUFindResultForm(this, AddToolMenu("Find results " + cpu.GetName()), disasm));
			}

			for (int iIndex = 0; iIndex < MEMORY_VIEWER_COUNT; iIndex++)
			{
				MemoryViewer viewer = new MemoryViewer(this, AddToolMenu("Memory " + (iIndex + 1)), iIndex);
				mMemoryViewers.Add(viewer);
				AddGameTool(viewer);
			}

			if (console.GetGroupProperties() != null)
			{
				foreach (GroupProperties group in console.GetGroupProperties())
				{
					AddGameTool(new PropertiesForm(this, AddToolMenu("Properties " + group.GetTitles()), group));
				}
			}

			AddGameTool(new TilesViewer(this, AddToolMenu("Tiles"), console.GetTileInfo()));
			if (console.GetTileMapMgr() != null && console.GetTileMapMgr().GetMapCount() > 0)
			{
				AddGameTool(new TilesMapViewer(this, AddToolMenu("Tile map"), console.GetTileMapMgr()));
			}
		}

		private ToolStripMenuItem AddToolMenu(string _sText)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(_sText);
			toolsMenu.DropDownItems.Add(item);
			return item;
		}

		private void AddGameTool(ToolForm _Tool)
		{
			mGameTools.Add(_Tool);
			ReleaseToolOwner(_Tool);
		}

		/// <summary>
		/// The dock panel hosts the tool windows (a floating one lives in a float window owned by
		/// this window), so a tool needs no owner; under Mono a form that had one when it was
		/// docked cannot be taken out of the dock panel again.
		/// </summary>
		private void ReleaseToolOwner(ToolForm _Tool)
		{
			RemoveOwnedForm(_Tool);
		}

		private void RefreshGameMenus()
		{
			bool bOpen = Emulator.Console != null;
			closeMenuItem.Enabled = bOpen;
			saveStateMenuItem.Enabled = bOpen && (Emulator.Console.GetSaveStateMode() & SaveStateModes.Save_Support) != 0;
			loadStateMenuItem.Enabled = bOpen && (Emulator.Console.GetSaveStateMode() & SaveStateModes.Load_Support) != 0 && mSaveState != null;
			settingsMenuItem.Enabled = bOpen && Emulator.Console.GetSettings() != null;
			emulationMenu.Enabled = bOpen;
		}

		private void RefreshRecentFiles()
		{
			recentMenuItem.DropDownItems.Clear();
			foreach (RecentFileMgr.ConsoleFile file in RecentFileMgr.LastFiles)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(file.File + " (" + file.Console + ")");
				item.Tag = file;
				item.Click += new EventHandler(recentFileMenuItem_Click);
				recentMenuItem.DropDownItems.Add(item);
			}
			recentMenuItem.Enabled = recentMenuItem.DropDownItems.Count > 0;
		}

		#endregion

		#region Commands

		private void AddCommand(string _sName, CommandManager.Command _Command, Keys _DefaultKey)
		{
			CommandManager.CommandData cData = mGlobalCmd.Add(_sName, _Command, _DefaultKey);
			mGlobalCmd.SetKey(cData.DefaultKey, cData);
		}

		private void PlayPause()
		{
			if (Emulator.Console == null)
				return;

			mbToolPause = false;
			if (Emulator.Console.IsNeedBreak())
				Emulator.Console.Play();
			else
				Emulator.Console.Break();
		}

		/// <summary>
		/// Steps run on the CPU of the last active disassembler, else on the console's first CPU.
		/// </summary>
		private CPUMgr GetStepCPU()
		{
			CPUDisassemblerForm disasm = mReturnFocus as CPUDisassemblerForm;
			if (disasm != null)
				return disasm.GetCPU();
			return Emulator.Console.GetCPU()[0];
		}

		private void StepIn()
		{
			if (Emulator.Console == null)
				return;
			Emulator.Console.Play();
			GetStepCPU().StepIn();
		}

		private void StepOver()
		{
			if (Emulator.Console == null)
				return;
			Emulator.Console.Play();
			GetStepCPU().StepOver();
		}

		private void StepOut()
		{
			if (Emulator.Console == null)
				return;
			Emulator.Console.Play();
			GetStepCPU().StepOut();
		}

		/// <summary>
		/// The GDB server's port, from the GDBPort setting of the program's configuration.
		/// </summary>
		private static int GetGDBPort()
		{
			int iPort;
			if (int.TryParse(ConfigurationManager.AppSettings["GDBPort"], out iPort))
				return iPort;
			return GDB_DEFAULT_PORT;
		}

		#endregion

		#region Layout

		private static string GetLayoutFile(EmulatorMgr _Console)
		{
			return Path.Combine(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Settings"), "Layout." + _Console.GetConsoleName() + ".txt");
		}

		/// <summary>
		/// The key of a window in the layout: its persist string, but a memory viewer is known by
		/// its index only ("Mem.0"), since the memory it shows is chosen again.
		/// </summary>
		private static string GetLayoutKey(DockContent _Content)
		{
			if (_Content.DockHandler.GetPersistStringCallback == null)
				return null;
			string sPersist = _Content.DockHandler.GetPersistStringCallback();
			int iMemoryEnd = sPersist.StartsWith("Mem.") ? sPersist.IndexOf('.', 4) : -1;
			return iMemoryEnd < 0 ? sPersist : sPersist.Substring(0, iMemoryEnd);
		}

		/// <summary>
		/// Writes one line per shown window: its dock state and its layout key.
		/// </summary>
		private void SaveLayout()
		{
			try
			{
				string sFile = GetLayoutFile(Emulator.Console);
				List<string> lines = new List<string>();
				foreach (IDockContent content in dockPanel.Contents)
				{
					DockContent dockContent = content as DockContent;
					string sKey = dockContent != null ? GetLayoutKey(dockContent) : null;
					if (sKey != null && dockContent.DockState != DockState.Hidden && dockContent.DockState != DockState.Unknown)
						lines.Add(dockContent.DockState + "|" + sKey);
				}
				Directory.CreateDirectory(Path.GetDirectoryName(sFile));
				File.WriteAllLines(sFile, lines.ToArray());
			}
			catch (Exception e)
			{
				IDEFramework.ConsolePrint("Cannot save the layout: " + e.Message);
			}
		}

		/// <summary>
		/// Docks the windows as the console's last layout had them, found by their persist
		/// strings; without one the disassembler, registers, console and first memory viewer are
		/// docked around the game.
		/// </summary>
		private void LoadLayout()
		{
			List<DockContent> contents = new List<DockContent>(mGameTools);
			contents.Add(mConsoleOutput);
			contents.Add(mBreakpoints);

			string sFile = GetLayoutFile(Emulator.Console);
			if (File.Exists(sFile))
			{
				foreach (string sLine in File.ReadAllLines(sFile))
				{
					int iSeparator = sLine.IndexOf('|');
					DockState state;
					if (iSeparator < 0 || !Enum.TryParse(sLine.Substring(0, iSeparator), out state) || state == DockState.Hidden || state == DockState.Unknown)
						continue;
					DockContent content = contents.Find(c => GetLayoutKey(c) == sLine.Substring(iSeparator + 1));
					if (content != null)
						content.Show(dockPanel, state);
				}
				return;
			}

			CPUDisassemblerForm disasm = (CPUDisassemblerForm)mGameTools.Find(t => t is CPUDisassemblerForm);
			if (disasm != null)
				disasm.Show(dockPanel, DockState.DockRight);
			ToolForm registers = mGameTools.Find(t => t is CPURegistersForm);
			if (registers != null)
				registers.Show(dockPanel, DockState.DockRight);
			if (mMemoryViewers.Count > 0)
				mMemoryViewers[0].Show(dockPanel, DockState.DockBottom);
			mConsoleOutput.Show(dockPanel, DockState.DockBottom);
		}

		#endregion

		#region Events

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			mGameRender.Show(dockPanel, DockState.Document);
			timerFrame.Start();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (mbInBreak)
			{
				e.Cancel = true;
				mAfterFrame = Close;
				return;
			}
			timerFrame.Stop();
			CloseGame();
			mBreakpoints.RemoveBind();
			mConsoleOutput.RemoveBind();
			// Nothing prints to this window's console once it is gone, the GDB server's last
			// words included.
			IDEFramework.Init(new IDEFrameworkCallback());
			mGDB.Stop();
			base.OnFormClosing(e);
		}

		private void timerFrame_Tick(object sender, EventArgs e)
		{
			RunFrame();
		}

		private void openROMMenuItem_Click(object sender, EventArgs e)
		{
			EmulatorMgr console = (EmulatorMgr)((ToolStripMenuItem)sender).Tag;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = console.GetROMFilters();
				dialog.Title = "Open " + console.GetConsoleName() + " ROM";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					string sFile = dialog.FileName;
					RunOutsideFrame(delegate { OpenGame(console, sFile); });
				}
			}
		}

		private void recentFileMenuItem_Click(object sender, EventArgs e)
		{
			RecentFileMgr.ConsoleFile file = (RecentFileMgr.ConsoleFile)((ToolStripMenuItem)sender).Tag;
			EmulatorMgr console = ConsoleMgr.GetEmulator(file.Console, file.Emulator);
			if (console != null)
			{
				RunOutsideFrame(delegate { OpenGame(console, file.File); });
			}
		}

		private void closeMenuItem_Click(object sender, EventArgs e)
		{
			RunOutsideFrame(CloseGame);
		}

		private void saveStateMenuItem_Click(object sender, EventArgs e)
		{
			if (mSaveState != null)
				Emulator.Console.GetSaveState(mSaveState);
			else
				mSaveState = Emulator.Console.GetSaveState();
			IDEFramework.ConsolePrint(mSaveState != null ? "State saved." : "The state could not be saved.");
			RefreshGameMenus();
		}

		private void loadStateMenuItem_Click(object sender, EventArgs e)
		{
			IDEFramework.ConsolePrint(SetState(mSaveState) ? "State loaded." : "The state could not be loaded.");
		}

		private void settingsMenuItem_Click(object sender, EventArgs e)
		{
			using (SettingsForm form = new SettingsForm(Emulator.Console.GetSettings()))
			{
				form.ShowDialog(this);
			}
		}

		private void exitMenuItem_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void playPauseMenuItem_Click(object sender, EventArgs e)
		{
			PlayPause();
		}

		private void stepInMenuItem_Click(object sender, EventArgs e)
		{
			StepIn();
		}

		private void stepOverMenuItem_Click(object sender, EventArgs e)
		{
			StepOver();
		}

		private void stepOutMenuItem_Click(object sender, EventArgs e)
		{
			StepOut();
		}

		#endregion

		/// <summary>
		/// Hands the key-downs to the global commands while a break loop runs.
		/// </summary>
		private class BreakKeyFilter : IMessageFilter
		{
			const int WM_KEYDOWN = 0x100;
			const int WM_SYSKEYDOWN = 0x104;

			private CommandManager mCmd;

			public BreakKeyFilter(CommandManager _Cmd)
			{
				mCmd = _Cmd;
			}

			public bool PreFilterMessage(ref Message m)
			{
				return (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN) && mCmd.ExecuteCommandByKey((Keys)(int)m.WParam | Control.ModifierKeys);
			}
		}
	}
}
