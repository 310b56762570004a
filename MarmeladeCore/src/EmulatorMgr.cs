/*
 * Defines the contract that each console backend fulfils, so the host can drive it without knowing
 * the console. Init binds the backend to a render panel and a main window, OpenROM loads a game,
 * and DoFrame runs frames, with DoBreakFrame as its paused counterpart. Play, Break and
 * IsNeedBreak steer the debugger. The Get methods hand out per-console helpers for memory, CPUs,
 * breakpoints, tiles, sprites and save states. OnBreak and OnRun subscribers receive the CPUMgr
 * passed to RaiseOnBreak or RaiseOnRun.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Marmelade.Core
{
	public abstract class EmulatorMgr
	{
		#region Variables

		/// <summary>
		/// These fields hold the combined handler lists behind the OnBreak and OnRun events; null
		/// means no subscriber, because Delegate.Remove returns null once the last handler is
		/// removed.
		/// </summary>
		private OnBreakDelegate mOnBreak;
		private OnRunDelegate mOnRun;

		#endregion

		#region Interface Generic

		public abstract string GetConsoleName();
		public abstract string GetEmulatorName();
		public abstract string GetEmulatorVersion();

		public abstract bool Init(Control _pRenderPanel, Control _pMainWindow);
		public abstract bool ChangeRenderPanel(Control _pRenderPanel);

		public abstract void DoFrame();
		public abstract void DoBreakFrame();
		public abstract void ClearSound();
		public abstract void Close();

		public abstract string GetROMFilters();
		public abstract bool OpenROM(string _sPathFile);
		public abstract void CloseROM();

		public abstract Settings GetSettings();
		public abstract InputMgr GetInputMgr();
		public abstract BreakpointMgr GetBreakpointMgr();
		public abstract CPUMgr[] GetCPU();
		public abstract Memory[] GetMem();
		public abstract GroupProperties[] GetGroupProperties();
		public abstract TileInfo GetTileInfo();
		public abstract TilesMapMgr GetTileMapMgr();
		public abstract SpriteMgr GetSpriteMgr();
		public abstract SourceMgr GetSourceMgr();

		public abstract SaveStateModes GetSaveStateMode();
		public abstract void GetSaveState(SaveState _OverWrite);
		public abstract SaveState GetSaveState();
		public abstract bool SetSaveState(SaveState _Save);
		public abstract string GetSaveStateExt();

		public abstract bool IsNeedBreak();
		public abstract void Play();
		public abstract void Break();

		#endregion

		#region Events

		public event OnBreakDelegate OnBreak
		{
			add { mOnBreak = (OnBreakDelegate)Delegate.Combine(mOnBreak, value); }
			remove { mOnBreak = (OnBreakDelegate)Delegate.Remove(mOnBreak, value); }
		}

		public void RaiseOnBreak(CPUMgr _CPU)
		{
			// The field is read once into a local, so the null check and the call see the same
			// handler list even if a handler is added or removed in between.
			OnBreakDelegate pHandler = mOnBreak;
			if (pHandler != null)
				pHandler(_CPU);
		}

		public event OnRunDelegate OnRun
		{
			add { mOnRun = (OnRunDelegate)Delegate.Combine(mOnRun, value); }
			remove { mOnRun = (OnRunDelegate)Delegate.Remove(mOnRun, value); }
		}

		internal void RaiseOnRun(CPUMgr _CPU)
		{
			OnRunDelegate pHandler = mOnRun;
			if (pHandler != null)
				pHandler(_CPU);
		}

		#endregion

		#region Utilities

		public delegate void OnBreakDelegate(CPUMgr _CPU);
		public delegate void OnRunDelegate(CPUMgr _CPU);


		#endregion
	};
};
