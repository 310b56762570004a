using System;


using System.Drawing;


namespace Marmelade.Core
{
	#region Memory
	public unsafe class ModuleMemory : Memory
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;
		uint muiMemoryIndex;
		MemoryMap mMap;

		#endregion

		#region Generic Interface

		public override MemoryMap GetMap()
		{
			return mMap;
		}

		public void* GetHandle()
		{
			return mHandle;
		}

		#endregion
	};
	#endregion


	#region Properties
	public unsafe class ModuleProperties : GroupProperties
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;
		uint muiPropertyIndex;

		#endregion

		#region Interface Generic
		/// <summary>
		/// Walks a native linked list of properties; each node's siblings come through pNext and
		/// its children through a recursive call on pSubTree, so the managed tree mirrors the
		/// native nesting depth.
		/// </summary>
		private void Update(global::TextProperty *_pTreeNode, TextProperty _Property)
		{
			global::TextProperty *pTP = _pTreeNode;
			while (pTP != null)
			{
				// Both strings are copied out of native memory here, so the managed tree does not
				// depend on the native nodes afterwards.
				TextProperty pSub = _Property.Add(new string(pTP->sName), new string(pTP->sValue));
				Update(pTP->pSubTree, pSub);
				pTP = pTP->pNext;
			}
		}

		#endregion
	};
	#endregion

	#region Diasm
	public unsafe class ModuleDiasm : Diassembler
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;

		#endregion

		#region Generic Interface

		public override bool IsSupportFormatedText()
		{
			 // A module is free to leave this entry point out; a null function pointer means
			 // formatted dumps are not offered.
			 return mEmu.GetAPI()->vDiasm_DumpFormat != null;
		}

		public override void DumpFormat(uint _uiIndex, Memory _pMem, uint _uiStartPosition, uint _uiEndPosition ,string _sFile)
		{
		}

		#endregion


	};
	#endregion


	#region CPUMgr
	public unsafe class ModuleCPUMgr : CPUMgr
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;
		uint muiCPUIndex;
		Memory mBus;
		ModuleRegister mRegisters;
		ModuleDiasm mDisasm;
		ModuleCallstack mCallstack;

		#endregion


		#region Generic interface

		#region Info

		public override Memory GetBusMem()
		{
			return mBus;
		}
		public override Registers GetRegisters()
		{
			return mRegisters;
		}

		public override Diassembler GetDiasm()
		{
			return mDisasm;
		}

		public override Callstack GetCallstack()
		{
			return mCallstack;
		}

		/// <summary>
		/// Returning null means no patcher is available for module CPUs; callers must check for
		/// null before using the result.
		/// </summary>
		public override AssemblerPatcher[] GetAsmPatcher()
		{
			return null;
		}

		#endregion

		#region Break Control

		#endregion

		#region Breakpoints
		#endregion

		#endregion
	};
	#endregion


	#region BreakpointMgr
	public unsafe class ModuleBreakpointMgr : BreakpointMgr
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;
		Breakpoint[] mBreakpoints;

		#endregion

		#region Interface Generic

		public override Breakpoint[] GetBreakpoint()
		{
			return mBreakpoints;
		}


		#endregion
	};
	#endregion

	#region Tiles
	public unsafe class ModuleTileMap : TilesMapMgr
	{
		#region Variables

		ModuleEmulatorMgr mEmuMgr;
		void* mHandle;

		#endregion

		#region PUBLIC

		/// <summary>
		/// The map comes back sized from GetMapSize but holds only zeros.
		/// </summary>
		public override uint[,] GetVisualMap(int _iIndex)
		{
			Size pSize = GetMapSize(_iIndex);
			return new uint[pSize.Width, pSize.Height];
		}
		#endregion

	}
	#endregion

	#region Emulator
	public unsafe class ModuleEmulatorMgr : EmulatorMgr
	{
		#region Variables

		bool mbInit;
		bool mbROMLoaded;
		int mConsoleIndex;
		EmulatorModule mInfo;
		HINSTANCE__* mModuleDLL;
		EmulatorModuleAPI* mpAPI;
		void* mhEmu;
		ModuleInputMgr mInputMgr;
		ModuleMemory[] mMemory;
		ModuleSettings mSettings;
		ModuleTileInfo mTileInfo;
		ModuleProperties[] mGroupProperties;
		ModuleCPUMgr[] mCPUs;
		ModuleBreakpointMgr mBreakMgr;
		ModuleTileMap mTileMapMgr;

		#endregion

		#region Interface Generic

		public override string GetConsoleName()
		{
			return mInfo.sConsole;
		}
		public override string GetEmulatorName()
		{
			return mInfo.sEmulator;
		}
		public override string GetEmulatorVersion()
		{
			return mInfo.sVersion;
		}

		public override string GetROMFilters()
		{
			return mInfo.sFilters;
		}

		public override void CloseROM()
		{
			mbROMLoaded = false;
		}

		public override Settings GetSettings()
		{
			return mSettings;
		}

		public override InputMgr GetInputMgr()
		{
			return mInputMgr;
		}

		public override CPUMgr[] GetCPU()
		{
			return mCPUs;
		}
		public override Memory[] GetMem()
		{
			return mMemory;
		}
		public override BreakpointMgr GetBreakpointMgr()
		{
			return mBreakMgr;
		}

		public override GroupProperties[] GetGroupProperties()
		{
			return mGroupProperties;
		}

		public override TileInfo GetTileInfo()
		{
			return mTileInfo;
		}

		public override TilesMapMgr GetTileMapMgr()
		{
			return mTileMapMgr;
		}

		public override SpriteMgr GetSpriteMgr()
		{
			return null;
		}

		public override SourceMgr GetSourceMgr()
		{
			return null;
		}

		/// <summary>
		/// Does nothing before Init or before a ROM is loaded; the cast throws if the state came
		/// from another core.
		/// </summary>
		public override void GetSaveState(SaveState _OverWrite)
		{
			if (mbInit && mbROMLoaded)
			{
				ModuleSaveState pSave = (ModuleSaveState)_OverWrite;
				pSave.StoreCurrentState();
			}
		}

		public override SaveState GetSaveState()
		{
			if (mbInit && mbROMLoaded)
			{
				// With no save-state init entry point in the module, save states are unsupported
				// and null is returned.
				if (mpAPI->vSaveState_Init == null)
					return null;

				ModuleSaveState pSave = new ModuleSaveState(this, mhEmu);
				if (pSave.IsValid())
					return pSave;
			}
			return null;
		}

		public override bool SetSaveState(SaveState _Save)
		{
			// The exact type check rejects states made by another core, so a state from the Super
			// Nintendo core cannot be restored into a module.
			if (mbInit && mbROMLoaded && _Save != null && _Save.GetType() == typeof(ModuleSaveState))
			{
				ModuleSaveState pSave = (ModuleSaveState)_Save;

				return pSave.RestoreState();
			}
			return false;
		}

		#endregion

		#region Access

		public EmulatorModuleAPI* GetAPI()
		{
			return mpAPI;
		}

		#endregion
	};
	#endregion

};
