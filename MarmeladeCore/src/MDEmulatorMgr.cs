/*
 * Drives the Mega Drive backend by forwarding each EmulatorMgr call to native core functions in
 * NativeBindings. The constructor builds the memory, CPU and viewer objects once, and the getters
 * return those same instances every time. Two flags gate the core: mbInit is set by a successful
 * Init and cleared by Close, and mbROMLoaded follows the result of the last OpenROM. DoFrame runs
 * the core only when both flags are set. Save states go through MDSaveState, and debugger control
 * addresses the 68000 and the Z80 separately.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;




namespace Marmelade.Core
{
	public unsafe class MDEmulatorMgr : EmulatorMgr
	{

		#region Variables

		bool mbROMLoaded;
		bool mbInit;
		Memory[] mMem;
		CPUMgr[] mCPU;
		GroupProperties[] mProperties;
		BreakpointMgr mBreakpointMgr;
		InputMgr mInputMgr;
		TileInfo mTileInfo;
		TilesMapMgr mTileMap;
		SpriteMgr mSpriteMgr;
		SourceMgr mSrcMgr;
		Settings mSettings;

		#endregion

		/// <summary>
		/// Builds the 68000 (CPU 0) and the Z80 (CPU 1) over the first two memories, and the
		/// satellites; the native core is not touched until Init.
		/// </summary>
		public MDEmulatorMgr()
		{
			mMem = new Memory[] { new Bus68000(), new BusZ80(), new VDP_VRAM(), new VDP_CRAM(), new VDP_VSRAM() };
			mCPU = new CPUMgr[] { new CPU68000(mMem[0]), new CPUZ80(mMem[1]) };
			mProperties = new GroupProperties[] { new VDPProperties() };
			mBreakpointMgr = new MDBreakpointMgr(mMem);
			mInputMgr = new MDInputMgr();
			mTileInfo = new VDPTileInfo();
			mTileMap = new VDPTilesMap();
			mSpriteMgr = new VDPSpriteMgr();
			mSrcMgr = new MDSourceMgr(mCPU);
			mSettings = new MDSettings();
		}

		#region Interface Generic

		public override string GetConsoleName()
		{
			return "Megadrive";
		}
		public override string GetEmulatorName()
		{
			return "Gens KMod";
		}
		public override string GetEmulatorVersion()
		{
			return "2.12a 0.7";
		}

		public override bool Init(Control _pRenderPanel, Control _pMainWindow)
		{
			// A failed md_init leaves mbInit false, so the next call retries; after a success,
			// further calls skip the core and report true.
			if (!mbInit)
			{
				// Reading Handle creates the window handle of a control that does not have one
				// yet, so both controls have a native window before the core sees them.
				IntPtr hWindow = _pMainWindow.Handle;
				IntPtr hEmu = _pRenderPanel.Handle;
				mbInit = NativeBindings.md_init((HWND__*)hEmu.ToPointer(), (HWND__*)hWindow.ToPointer());
				return mbInit;
			}
			return true;
		}

		public override bool ChangeRenderPanel(Control _pRenderPanel)
		{
			IntPtr hEmu = _pRenderPanel.Handle;
			NativeBindings.md_set_window((HWND__*)hEmu.ToPointer());

			return true;
		}

		public override void DoFrame()
		{
			// Without an initialized core and a loaded game, a frame request is ignored rather
			// than reaching the core.
			if ((mbInit) && (mbROMLoaded))
			{
				NativeBindings.md_do_frame();
			}
		}
		public override void DoBreakFrame()
		{
			NativeBindings.md_do_break_frame();
		}

		public override void ClearSound()
		{
			NativeBindings.md_clear_sound();
		}

		public override void Close()
		{
			if (mbInit)
			{
				NativeBindings.md_close();
				// Clearing the flag lets a later Init start the core again.
				mbInit = false;
			}
		}

		public override string GetROMFilters()
		{
			return "Genesis roms (*.smd *.bin *.md *.gen *.zip *.zsg)|*.smd;*.bin;*.md;*.gen;*.zip;*.zsg|All Files|*.*";
		}

		public override bool OpenROM(string _sPathFile)
		{
			if (!mbInit)
				return false;

			// The core gets a temporary ANSI copy of the path, which is freed as soon as
			// md_open_rom returns.
			IntPtr hPathPtr = Marshal.StringToHGlobalAnsi(_sPathFile);
			sbyte* sPath = (sbyte*)hPathPtr.ToPointer();
			// A failed open also clears mbROMLoaded, so a previously loaded game no longer counts
			// as loaded.
			mbROMLoaded = NativeBindings.md_open_rom(sPath);
			Marshal.FreeHGlobal((IntPtr)sPath);

			return mbROMLoaded;
		}

		public override void CloseROM()
		{
			// Only the flag is cleared and the core is not called, so DoFrame simply stops running
			// frames.
			mbROMLoaded = false;
		}

		public override Settings GetSettings()
		{
			return (mSettings);
		}

		public override InputMgr GetInputMgr()
		{
			return mInputMgr;
		}

		public override CPUMgr[] GetCPU()
		{
			return mCPU;
		}
		public override Memory[] GetMem()
		{
			return mMem;
		}
		public override BreakpointMgr GetBreakpointMgr()
		{
			return mBreakpointMgr;
		}

		public override GroupProperties[] GetGroupProperties()
		{
			return mProperties;
		}

		public override TileInfo GetTileInfo()
		{
			return mTileInfo;
		}

		public override TilesMapMgr GetTileMapMgr()
		{
			return mTileMap;
		}

		public override SpriteMgr GetSpriteMgr()
		{
			return mSpriteMgr;
		}

		public override SourceMgr GetSourceMgr()
		{
			return mSrcMgr;
		}
		public override SaveStateModes GetSaveStateMode()
		{
			return SaveStateModes.Rewinder_Support | SaveStateModes.Load_Support | SaveStateModes.Save_Support;
		}

		public override void GetSaveState(SaveState _OverWrite)
		{
			// The exact-type test rejects null, other consoles' states and subclasses; in those
			// cases nothing is written.
			if (_OverWrite != null && _OverWrite.GetType() == typeof(MDSaveState))
			{
				MDSaveState st = (MDSaveState)_OverWrite;

				st.StoreCurrentState();
			}
		}

		public override SaveState GetSaveState()
		{
			MDSaveState pst = new MDSaveState();
			// A state that reports itself invalid is dropped, and the caller gets null.
			if (pst.IsValid())
				return pst;
			return null;
		}

		public override bool SetSaveState(SaveState _Save)
		{
			// Null or foreign states return false without touching the core.
			if (_Save != null && _Save.GetType() == typeof(MDSaveState))
			{
				MDSaveState pst = (MDSaveState)_Save;

				return pst.RestoreState();
			}
			return false;
		}

		public override string GetSaveStateExt()
		{
			return "gsx";
		}

		public override bool IsNeedBreak()
		{
			// A break is due when either CPU asks for one.
			return NativeBindings.m68k_is_need_break() || NativeBindings.z80_is_need_break();
		}

		public override void Play()
		{
			// Both CPUs are resumed, the 68000 first.
			NativeBindings.m68k_resume();
			NativeBindings.z80_resume();
		}

		public override void Break()
		{
			NativeBindings.md_break();
		}

		#endregion
	};

};
