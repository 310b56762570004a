using System;

using System.IO;
using System.Windows.Forms;


namespace Marmelade.Core
{
	public class SNESEmulatorMgr : EmulatorMgr
	{

		#region Variables

		bool mbROMLoaded;
		bool mbInit;
		string mName;
		string mLastRom;

		CPUMgr[] mCPU;
		Memory[] mMem;
		GroupProperties[] mProperties;
		BreakpointMgr mBreakpointMgr;
		InputMgr mInputMgr;

		TileInfo mTileInfo;
		TilesMapMgr mTileMap;

		#endregion

		/// <summary>
		/// Builds the parts only; the core is first touched by Init. Memories are in core id
		/// order (bus, APU bus, APU RAM, VRAM, OAM, CGRAM), which the breakpoints rely on.
		/// </summary>
		public SNESEmulatorMgr()
		{
			mName = "SNES";
			mMem = new Memory[] { new Bus658c16(), new BusSPC700(), new APU_RAM(), new PPU_VRAM(), new PPU_OAM(), new PPU_CGRAM() };
			mCPU = new CPUMgr[] { new CPU65c816(mMem[0]) };
			mProperties = new GroupProperties[] { new PPUProperties() };
			mBreakpointMgr = new SNESBreakpointMgr(mMem);
			mInputMgr = new SNESInputMgr();
			mTileInfo = new PPUTileInfo();
			mTileMap = new PPUTilesMap();
		}

		#region Interface Generic

		public override string GetConsoleName()
		{
			return mName;
		}
		public override string GetEmulatorName()
		{
			return "bSNES";
		}
		public override string GetEmulatorVersion()
		{
			return "0.85";
		}


		/// <summary>
		/// A second call leaves the core as it is and reports success.
		/// </summary>
		public override unsafe bool Init(Control _pRenderPanel, Control _pMainWindow)
		{
			if (!mbInit)
			{
				NativeBindings.snes_set_window((HWND__*)_pRenderPanel.Handle.ToPointer());
				NativeBindings.snes_init();
				mbInit = true;
			}
			return true;
		}

		public override unsafe bool ChangeRenderPanel(Control _pRenderPanel)
		{
			NativeBindings.snes_set_window((HWND__*)_pRenderPanel.Handle.ToPointer());
			return true;
		}

		public override void DoFrame()
		{
			if ((mbInit) && (mbROMLoaded))
			{
				NativeBindings.snes_run();
			}
		}

		/// <summary>
		/// Redraws the last frame while paused.
		/// </summary>
		public override void DoBreakFrame()
		{
			if (mbInit)
			{
				NativeBindings.snes_video_refresh();
			}
		}

		/// <summary>
		/// The stand-in core makes no sound (no audio device is opened), so there is nothing to
		/// clear.
		/// </summary>
		public override void ClearSound()
		{
		}

		/// <summary>
		/// Writes the battery save of the game being left, then shuts the core down.
		/// </summary>
		public override void Close()
		{
			if (mbInit)
			{
				SaveSRAM();
				NativeBindings.snes_term();
				mbInit = false;
				mbROMLoaded = false;
			}
		}

		public override string GetROMFilters()
		{
			return "SNES files (*.sfc)|*.sfc|All Files (*.*)|*.*";
		}

		/// <summary>
		/// Leaves the current game (its battery save is written) and starts the new one: the
		/// cartridge is loaded, its battery save read, then the console powered on.
		/// </summary>
		public override unsafe bool OpenROM(string _sPathFile)
		{
			if (!mbInit || !File.Exists(_sPathFile))
				return false;

			SaveSRAM();
			byte[] raw = File.ReadAllBytes(_sPathFile);
			fixed (byte* pData = raw)
				mbROMLoaded = NativeBindings.snes_load_cartridge_normal(null, pData, (uint)raw.Length);

			if (mbROMLoaded)
			{
				mLastRom = _sPathFile;
				LoadSRAM();
				NativeBindings.snes_power();
			}
			return mbROMLoaded;
		}

		public override void CloseROM()
		{
			SaveSRAM();
			mbROMLoaded = false;
		}

		public override Settings GetSettings()
		{
			return null;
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
			return (null);
		}

		public override SourceMgr GetSourceMgr()
		{
			return null;
		}

		public override SaveStateModes GetSaveStateMode()
		{
			return SaveStateModes.Load_Support | SaveStateModes.Save_Support;
		}

		/// <summary>
		/// No Init or ROM check here, unlike the module core; the cast throws on a state of another
		/// type.
		/// </summary>
		public override void GetSaveState(SaveState _OverWrite)
		{
			SNESSaveState pSave = (SNESSaveState)_OverWrite;

			pSave.StoreCurrentState();
		}

		public override SaveState GetSaveState()
		{
			SNESSaveState pSave = new SNESSaveState();
			if (pSave.IsValid())
				return pSave;
			return null;
		}

		public override bool SetSaveState(SaveState _Save)
		{
			if (_Save != null && _Save.GetType() == typeof(SNESSaveState))
			{
				SNESSaveState pSave = (SNESSaveState)_Save;

				return pSave.RestoreState();
			}
			return false;
		}

		public override string GetSaveStateExt()
		{
			return "save";
		}

		public override bool IsNeedBreak()
		{
			return NativeBindings.snes_cpu_is_need_break();
		}

		public override void Play()
		{
			NativeBindings.snes_cpu_play();
		}

		public override void Break()
		{
			NativeBindings.snes_cpu_pause();
		}

		#endregion

		#region Specific tools

		unsafe void SaveSRAM()
		{
			// mLastRom is cleared right after the path is built, so a second call does nothing
			// until another ROM sets it.
			if (mLastRom != null)
			{
				uint ui, uiSRAMSize;

				// The battery save sits next to the ROM with a .srm extension; for example
				// game.sfc gives game.srm in the same folder.
				string sPathSRAM = System.IO.Path.GetDirectoryName(mLastRom) + "\\" + System.IO.Path.GetFileNameWithoutExtension(mLastRom) + ".srm";
				mLastRom = null;

				uiSRAMSize = NativeBindings.snes_get_memory_size(0);
				byte* pData = NativeBindings.snes_get_memory_data(0);
				// Cartridges without battery memory report size 0, and then no file is written.
				if (uiSRAMSize > 0)
				{
					byte[] raw = new byte[uiSRAMSize];
					for (ui = 0; ui < uiSRAMSize; ++ui)
						raw[ui] = *(pData + ui);

					File.WriteAllBytes(sPathSRAM, raw);
				}
			}
		}

		unsafe void LoadSRAM()
		{
			uint ui, uiSRAMSize;

			// mLastRom must be set before this is called; a null path would make the path helpers
			// return null.
			string sPathSRAM = System.IO.Path.GetDirectoryName(mLastRom) + "\\" + System.IO.Path.GetFileNameWithoutExtension(mLastRom) + ".srm";
			if (File.Exists(sPathSRAM))
			{
				byte[] raw = File.ReadAllBytes(sPathSRAM);
				uiSRAMSize = NativeBindings.snes_get_memory_size(0);
				// A file whose size differs from the cartridge memory is ignored, so a save from
				// another game or a damaged file never overruns the buffer.
				if (raw.Length == uiSRAMSize)
				{
					byte* pData = NativeBindings.snes_get_memory_data(0);
					for (ui = 0; ui < uiSRAMSize; ++ui)
						*(pData+ui) = raw[ui];
				}
			}
		}

		#endregion
	};
};
