/*
 * Wraps a native emulator module, reached through a table of function pointers, in the debugger's
 * interfaces for memory, property groups, disassembly, CPUs, breakpoints and tile maps.
 * ModuleEmulatorMgr.Init loads the library, has its entry point fill the table, hooks the break
 * and input callbacks and creates the native emulator. It then builds the wrappers, memories
 * before CPUs because each CPU looks up its bus in GetMem. Each wrapper class here keeps the
 * ModuleEmulatorMgr and a native handle, and calls through GetAPI on every use, so all of them
 * depend on the table that Close deletes. Strings coming back from the module are copied into
 * managed strings; strings going in are copied to unmanaged ANSI buffers that are freed right
 * after the call.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Drawing;


namespace Marmelade.Core
{
	#region Memory
	/// <summary>
	/// One of the emulator's memories, chosen by index. Its native handle is fetched once, and
	/// every read, write and size query goes to the module without any caching on this side.
	/// </summary>
	public unsafe class ModuleMemory : Memory
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		/// <summary>
		/// Holds the native memory handle, not the emulator handle; disassembler and breakpoint
		/// calls receive it through GetHandle.
		/// </summary>
		void* mHandle;
		uint muiMemoryIndex;
		MemoryMap mMap;

		#endregion

		#region Constructor

		public ModuleMemory(ModuleEmulatorMgr _Emu, void* _hEmu, uint _uiMemoryIndex)
		{
			mEmu = _Emu;
			muiMemoryIndex = _uiMemoryIndex;
			// The memory handle is resolved once here and reused by every call below; the emulator
			// handle itself is not kept.
			mHandle = ((delegate*<void*, uint, void*>)mEmu.GetAPI()->vEmu_GetMemory)(_hEmu, muiMemoryIndex);
			// Only the memories the module keeps a code/data map for get one.
			if (((delegate*<void*, bool>)mEmu.GetAPI()->vMemory_HasMap)(mHandle))
				mMap = new ModuleMemoryMap(mEmu, mHandle);
		}

		#endregion

		#region Generic Interface

		public override string GetName()
		{
			// Copies the module's zero-terminated name into a new managed string on every call.
			return new string(((delegate*<void*, sbyte*>)mEmu.GetAPI()->vMemory_GetName)(mHandle));
		}

		public override int GetByte(uint _uiPosition)
		{
			// The module's value is returned unchanged, and _uiPosition is not checked here, so
			// any bounds handling is left to the module.
			return ((delegate*<void*, uint, int>)mEmu.GetAPI()->vMemory_GetByte)(mHandle, _uiPosition);
		}

		public override bool SetByte(uint _uiPosition, byte _Value)
		{
			return ((delegate*<void*, uint, byte, bool>)mEmu.GetAPI()->vMemory_SetByte)(mHandle, _uiPosition, _Value);
		}

		public override uint GetSize()
		{
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vMemory_GetSize)(mHandle);
		}

		/// <summary>
		/// Null for memories whose module reports no map, so callers must check before using the
		/// result.
		/// </summary>
		public override MemoryMap GetMap()
		{
			return mMap;
		}

		/// <summary>
		/// ModuleDiasm and ModuleBreakpointMgr cast their Memory arguments to ModuleMemory to reach
		/// this, so a memory from another core fails that cast.
		/// </summary>
		public void* GetHandle()
		{
			return mHandle;
		}

		#endregion
	};
	#endregion


	#region Properties
	/// <summary>
	/// One of the emulator's property groups, chosen by index; the native tree is read again on
	/// every GetProperties call.
	/// </summary>
	public unsafe class ModuleProperties : GroupProperties
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;
		/// <summary>
		/// Passed with every native call, so one emulator handle serves all groups.
		/// </summary>
		uint muiPropertyIndex;

		#endregion

		#region Constructor

		public ModuleProperties(ModuleEmulatorMgr _Emu, void* _hEmu, uint _uiPropertyIndex)
		{
			mEmu = _Emu;
			mHandle = _hEmu;
			muiPropertyIndex = _uiPropertyIndex;
		}

		#endregion

		#region Interface Generic

		public override string GetTitles()
		{
			return new string(((delegate*<void*, uint, sbyte*>)mEmu.GetAPI()->vProperties_GetTitle)(mHandle, muiPropertyIndex));
		}

		public override bool IsNeedRefresh()
		{
			return ((delegate*<void*, uint, bool>)mEmu.GetAPI()->vProperties_IsNeedRefresh)(mHandle, muiPropertyIndex);
		}

		/// <summary>
		/// The top nodes of the module's tree become the group's entries, their subtrees the
		/// children.
		/// </summary>
		public override System.Collections.Generic.List<TextProperty> GetProperties()
		{
			// The entries are rebuilt between StartUpdate and EndUpdate, whose result is returned.
			// For example, a native list A (with children B and C) followed by D gives top entries
			// A and D, with B and C beneath A.
			StartUpdate();
			global::TextProperty *pTP = ((delegate*<void*, uint, global::TextProperty*>)mEmu.GetAPI()->vProperties_GetTree)(mHandle, muiPropertyIndex);
			while (pTP != null)
			{
				// The entry returned by Add becomes the parent for that node's subtree.
				Update(pTP->pSubTree, Add(new string(pTP->sName), new string(pTP->sValue)));
				pTP = pTP->pNext;
			}
			return EndUpdate();
		}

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
	/// <summary>
	/// Disassembler for one CPU handle. Every Memory argument must be a ModuleMemory, because its
	/// native handle is what gets passed.
	/// </summary>
	public unsafe class ModuleDiasm : Diassembler
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;

		#endregion

		#region Constructor

		public ModuleDiasm(ModuleEmulatorMgr _Emu, void* _hCPU)
		{
			mEmu = _Emu;
			mHandle = _hCPU;
		}

		#endregion

		#region Generic Interface

		/// <summary>
		/// _uiFlag goes to the module unchanged; its meaning is defined there.
		/// </summary>
		public override string GetOpcodeText(Memory _pMem, uint _uiPosition, uint _uiFlag)
		{
			return new string(((delegate*<void*, void*, uint, uint, sbyte*>)mEmu.GetAPI()->vDiasm_GetOpcodeText)(mHandle, ((ModuleMemory)_pMem).GetHandle(), _uiPosition, _uiFlag));
		}

		public override uint GetOpcodeSize(Memory _pMem, uint _uiPosition, uint _uiFlag)
		{
			return ((delegate*<void*, void*, uint, uint, uint>)mEmu.GetAPI()->vDiasm_GetOpcodeSize)(mHandle, ((ModuleMemory)_pMem).GetHandle(), _uiPosition, _uiFlag);
		}

		public override bool GetResultOperand(Memory _pMem, uint _uiPosition, uint _uiFlag, uint _iOperandIndex, out uint _uiValue)
		{
			// An out parameter cannot have its address taken without pinning, so the module writes
			// into this local, which is copied out afterwards and stays 0 if the module never
			// writes it.
			uint uiValue = 0;
			bool bRes = ((delegate*<void*, void*, uint, uint, uint, uint*, bool>)mEmu.GetAPI()->vDiasm_GetResultOperand)(mHandle, ((ModuleMemory)_pMem).GetHandle(), _uiPosition, _uiFlag, _iOperandIndex, &uiValue);
			_uiValue = uiValue;
			return bRes;
		}

		public override EndiannessTypes GetEndiannessType()
		{
			// The module's number is cast straight to EndiannessTypes, so both sides must use the
			// same values.
			return (EndiannessTypes)((delegate*<void*, uint>)mEmu.GetAPI()->vDiasm_GetEndiannessType)(mHandle);
		}

		public override uint GetWordSize()
		{
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vDiasm_GetWordSize)(mHandle);
		}

		public override uint GetLongSize()
		{
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vDiasm_GetLongSize)(mHandle);
		}

		public override string GetOpcodeFormatedText(Memory _pMem, uint _uiPosition, uint _uiFlag)
		{
			return new string(((delegate*<void*, void*, uint, uint, sbyte*>)mEmu.GetAPI()->vDiasm_GetOpcodeFormatedText)(mHandle, ((ModuleMemory)_pMem).GetHandle(), _uiPosition, _uiFlag));
		}

		public override uint GetDumpFormatCount()
		{
			// Without the dump entry point the module offers no dump format.
			if (mEmu.GetAPI()->vDiasm_DumpFormat == null)
				return 0;
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vDiasm_GetDumpFormatCount)(mHandle);
		}

		public override string GetDumpFormatName(uint _uiIndex)
		{
			return new string(((delegate*<void*, uint, sbyte*>)mEmu.GetAPI()->vDiasm_GetDumpFormatName)(mHandle, _uiIndex));
		}

		public override bool IsSupportFormatedText()
		{
			 // A module is free to leave this entry point out; a null function pointer means
			 // formatted dumps are not offered.
			 return mEmu.GetAPI()->vDiasm_DumpFormat != null;
		}

		public override void DumpFormat(uint _uiIndex, Memory _pMem, uint _uiStartPosition, uint _uiEndPosition ,string _sFile)
		{
			// The path exists only for the duration of the call: it is freed right after, so the
			// module must not keep the pointer.
			IntPtr pFile = Marshal.StringToHGlobalAnsi(_sFile);
			((delegate*<void*, uint, void*, uint, uint, sbyte*, void>)mEmu.GetAPI()->vDiasm_DumpFormat)(mHandle, _uiIndex, ((ModuleMemory)_pMem).GetHandle(), _uiStartPosition, _uiEndPosition, (sbyte*)pFile.ToPointer());
			Marshal.FreeHGlobal(pFile);
		}

		#endregion


	};
	#endregion


	#region CPUMgr
	/// <summary>
	/// One CPU of the emulator. Its handle, bus memory, registers, disassembler and callstack are
	/// all set up in the constructor and then returned unchanged.
	/// </summary>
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

		#region Constructor

		/// <summary>
		/// The emulator's memories must exist first: the CPU's bus is one of them.
		/// </summary>
		public ModuleCPUMgr(ModuleEmulatorMgr _Emu, void* _hEmu, uint _uiCPUIndex)
		{
			mEmu = _Emu;
			muiCPUIndex = _uiCPUIndex;
			mHandle = ((delegate*<void*, uint, void*>)mEmu.GetAPI()->vEmu_GetCPU)(_hEmu, muiCPUIndex);
			// The module gives a bus index that is used directly on GetMem(); an index at or
			// beyond the memory count throws IndexOutOfRangeException.
			mBus = mEmu.GetMem()[((delegate*<void*, uint>)mEmu.GetAPI()->vCPU_GetBusIndex)(mHandle)];
			// Registers, disassembler and callstack all share the CPU handle.
			mRegisters = new ModuleRegister(mEmu, mHandle, muiCPUIndex);
			mDisasm = new ModuleDiasm(mEmu, mHandle);
			mCallstack = new ModuleCallstack(mEmu, mHandle);
		}

		#endregion


		#region Generic interface

		#region Info

		public override string GetName()
		{
			return new string(((delegate*<void*, sbyte*>)mEmu.GetAPI()->vCPU_GetName)(mHandle));
		}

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

		public override uint GetValidStep()
		{
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vCPU_GetValidStep)(mHandle);
		}

		/// <summary>
		/// Stepping goes straight to the module with the CPU handle; unlike the emulator's frame
		/// calls, no Init or ROM check is made here.
		/// </summary>
		public override void StepIn()
		{
			((delegate*<void*, void>)mEmu.GetAPI()->vCPU_StepIn)(mHandle);
		}

		public override void StepOut()
		{
			((delegate*<void*, void>)mEmu.GetAPI()->vCPU_StepOut)(mHandle);
		}

		public override void StepOver()
		{
			((delegate*<void*, void>)mEmu.GetAPI()->vCPU_StepOver)(mHandle);
		}

		#endregion

		#region Breakpoints
		#endregion

		#endregion
	};
	#endregion


	#region BreakpointMgr
	/// <summary>
	/// Keeps the last breakpoint array it was given and mirrors its enabled entries into the
	/// module.
	/// </summary>
	public unsafe class ModuleBreakpointMgr : BreakpointMgr
	{
		#region Variables

		ModuleEmulatorMgr mEmu;
		void* mHandle;
		Breakpoint[] mBreakpoints;

		#endregion

		#region Constructor

		public ModuleBreakpointMgr(ModuleEmulatorMgr _Emu, void* _hEmu)
		{
			mEmu = _Emu;
			mHandle = _hEmu;
		}

		#endregion

		#region Interface Generic

		/// <summary>
		/// The module's break map is rebuilt from the enabled breakpoints of the whole set.
		/// </summary>
		public override void SetBreakpoint(Breakpoint[] _Breakpoints)
		{
			// The caller's array is kept as is and returned by GetBreakpoint, so disabled entries
			// stay listed here even though the module never receives them.
			mBreakpoints = _Breakpoints;
			((delegate*<void*, void>)mEmu.GetAPI()->vBreakpoint_Clear)(mHandle);
			// Passing null just clears the module's breakpoints, and GetBreakpoint then returns
			// null.
			if (mBreakpoints == null)
				return;
			foreach (Breakpoint pBreak in mBreakpoints)
			{
				// Each enabled entry's Zone must be a ModuleMemory; its Start to End range goes to
				// the module together with the execute, read and write flags.
				if (pBreak.Enabled)
					((delegate*<void*, void*, uint, uint, bool, bool, bool, void>)mEmu.GetAPI()->vBreakpoint_Add)(mHandle, ((ModuleMemory)pBreak.Zone).GetHandle(), pBreak.Start, pBreak.End, pBreak.Exec, pBreak.Read, pBreak.Write);
			}
		}

		public override Breakpoint[] GetBreakpoint()
		{
			return mBreakpoints;
		}


		#endregion
	};
	#endregion

	#region Tiles
	/// <summary>
	/// Created by Init only when the module provides vTileMap_GetCount.
	/// </summary>
	public unsafe class ModuleTileMap : TilesMapMgr
	{
		#region Variables

		ModuleEmulatorMgr mEmuMgr;
		void* mHandle;

		#endregion

		#region Constructor

		public ModuleTileMap(ModuleEmulatorMgr _Emu, void* _hEmu)
		{
			mEmuMgr = _Emu;
			mHandle = _hEmu;
		}

		#endregion

		#region PUBLIC

		public override int GetMapCount()
		{
			return ((delegate*<void*, int>)mEmuMgr.GetAPI()->vTileMap_GetCount)(mHandle);
		}

		public override string GetTileMapName(int _iIndex)
		{
			return new string(((delegate*<void*, int, sbyte*>)mEmuMgr.GetAPI()->vTileMap_GetName)(mHandle, _iIndex));
		}

		public override Size GetMapSize(int _iIndex)
		{
			// The module writes the width and height through the two pointers.
			int iWidth, iHeight;
			((delegate*<void*, int, int*, int*, void>)mEmuMgr.GetAPI()->vTileMap_GetSize)(mHandle, _iIndex, &iWidth, &iHeight);
			return new Size(iWidth, iHeight);
		}

		public override string GetMapInfo(int _iIndex)
		{
			sbyte* sInfo = ((delegate*<void*, int, sbyte*>)mEmuMgr.GetAPI()->vTileMap_GetInfo)(mHandle, _iIndex);
			// A null info pointer becomes null rather than an empty string, unlike the name
			// getters.
			return sInfo != null ? new string(sInfo) : null;
		}

		public override Size GetTileSize(int _iIndex)
		{
			int iWidth, iHeight;
			((delegate*<void*, int, int*, int*, void>)mEmuMgr.GetAPI()->vTileMap_GetTileSize)(mHandle, _iIndex, &iWidth, &iHeight);
			return new Size(iWidth, iHeight);
		}

		/// <summary>
		/// The map comes back sized from GetMapSize and indexed [row, column], as the module
		/// draws it row after row.
		/// </summary>
		public override uint[,] GetVisualMap(int _iIndex)
		{
			Size pSize = GetMapSize(_iIndex);
			// The array is pinned and filled by the module as one row-major block. For a map 32
			// wide and 28 high this gives uint[28,32], which is 896 entries, and entry [r,c] is
			// pMap[r*32+c].
			uint[,] aMap = new uint[pSize.Height, pSize.Width];
			fixed (uint* pMap = aMap)
				((delegate*<void*, int, uint*, void>)mEmuMgr.GetAPI()->vTileMap_GetVisualMap)(mHandle, _iIndex, pMap);
			return aMap;
		}
		#endregion

	}
	#endregion

	#region Emulator
	/// <summary>
	/// The emulator for one module descriptor. Constructing it only stores the descriptor; the
	/// library, native emulator and tool wrappers exist only between Init and Close.
	/// </summary>
	public unsafe class ModuleEmulatorMgr : EmulatorMgr
	{
		#region Variables

		bool mbInit;
		bool mbROMLoaded;
		/// <summary>
		/// Holds this emulator's slot in ConsoleMgr's list; it is written to
		/// NativeBindings.guiModuleIndex before each frame and passed on with the settings.
		/// </summary>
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

		#region Constructor

		/// <summary>
		/// The input manager reads only the descriptor, so port and device names are available
		/// before Init.
		/// </summary>
		public ModuleEmulatorMgr(EmulatorModule _Info, uint _uiConsoleIndex)
		{
			mInfo = _Info;
			mConsoleIndex = (int)_uiConsoleIndex;
			mInputMgr = new ModuleInputMgr(_Info, this);
			mSettings = new ModuleSettings(_Info, this);
		}

		#endregion

		#region Interface Generic

		/// <summary>
		/// Loads the module the descriptor names, gets its table, gives it the descriptor's
		/// settings and creates its emulator with the tools over it; Close undoes all of it.
		/// </summary>
		public override bool Init(Control _pRenderPanel, Control _pMainWindow)
		{
			// On a second Init everything is already built, and only the render panel is rebound.
			if (!mbInit)
			{
				// LoadLibraryA needs an ANSI path, so the buffer is freed as soon as the call
				// returns.
				IntPtr pDll = Marshal.StringToHGlobalAnsi(mInfo.sDll);
				mModuleDLL = NativeBindings.LoadLibraryA((sbyte*)pDll.ToPointer());
				Marshal.FreeHGlobal(pDll);
				void* pEntry = NativeBindings.GetModuleEntry(mModuleDLL);
				if (pEntry == null)
				{
					IDEFramework.ConsolePrint("Cannot load the module " + mInfo.sDll);
					// A failed load leaves mbInit false and the library released, so Init can be
					// tried again.
					if (mModuleDLL != null)
						NativeBindings.FreeLibrary(mModuleDLL);
					mModuleDLL = null;
					return false;
				}

				// The table is allocated natively at the size of EmulatorModuleAPI, filled by the
				// module's entry point and released by NativeBindings.delete in Close.
				mpAPI = (EmulatorModuleAPI*)NativeBindings.@new((uint)sizeof(EmulatorModuleAPI));
				((delegate*<EmulatorModuleAPI*, void>)pEntry)(mpAPI);
				// These are set after the entry point runs, so these two entries hold the host's
				// callbacks whatever the module wrote there.
				mpAPI->vCallback_Break = (delegate*<uint, void>)&NativeBindings.CPUBreak;
				mpAPI->vCallback_Input = (delegate*<uint, uint*, float*, uint>)&NativeBindings.ModuleInputState;
				// Settings are passed before vEmu_Create, so the emulator is created with the
				// descriptor's values.
				RefreshSettings();
				mhEmu = ((delegate*<EmulatorModuleAPI*, void*>)mpAPI->vEmu_Create)(mpAPI);

				uint ui, uiCount;
				// Each array is sized from the module's count; a count of zero gives an empty
				// array.
				uiCount = ((delegate*<void*, uint>)mpAPI->vEmu_GetMemoryCount)(mhEmu);
				mMemory = new ModuleMemory[uiCount];
				for (ui = 0; ui < uiCount; ++ui)
					mMemory[ui] = new ModuleMemory(this, mhEmu, ui);

				// CPUs are built after memories because each CPU constructor indexes GetMem for
				// its bus.
				uiCount = ((delegate*<void*, uint>)mpAPI->vEmu_GetCPUCount)(mhEmu);
				mCPUs = new ModuleCPUMgr[uiCount];
				for (ui = 0; ui < uiCount; ++ui)
					mCPUs[ui] = new ModuleCPUMgr(this, mhEmu, ui);

				uiCount = ((delegate*<void*, uint>)mpAPI->vEmu_GetPropertiesCount)(mhEmu);
				mGroupProperties = new ModuleProperties[uiCount];
				for (ui = 0; ui < uiCount; ++ui)
					mGroupProperties[ui] = new ModuleProperties(this, mhEmu, ui);

				// Tiles are optional: a module without their entry points has no tile tools.
				mTileInfo = (mpAPI->vTileInfo_GetContextCount != null) ? new ModuleTileInfo(this, mhEmu) : null;
				mTileMapMgr = (mpAPI->vTileMap_GetCount != null) ? new ModuleTileMap(this, mhEmu) : null;
				// Unlike the tile tools, the breakpoint manager is created for every module.
				mBreakMgr = new ModuleBreakpointMgr(this, mhEmu);
				mbInit = true;
			}
			// Init returns the result of attaching the window, so it can report false after the
			// module has loaded and mbInit is already true.
			return ChangeRenderPanel(_pRenderPanel);
		}

		public override bool ChangeRenderPanel(Control _pRenderPanel)
		{
			if (!mbInit)
				return false;
			// Reading Handle makes WinForms create the control's window if it does not exist yet;
			// the raw HWND goes to the module.
			return ((delegate*<void*, void*, bool>)mpAPI->vEmu_SetWindow)(mhEmu, _pRenderPanel.Handle.ToPointer());
		}

		/// <summary>
		/// The module reads its input through NativeBindings.ModuleInputState during the frame,
		/// which takes the console from NativeBindings.guiModuleIndex.
		/// </summary>
		public override void DoFrame()
		{
			if (mbInit && mbROMLoaded)
			{
				// Set right before each frame so that input callbacks made during it are
				// attributed to this console.
				NativeBindings.guiModuleIndex = (uint)mConsoleIndex;
				((delegate*<void*, void>)mpAPI->vEmu_DoFrame)(mhEmu);
			}
		}

		public override void DoBreakFrame()
		{
			if (mbInit && mbROMLoaded)
				((delegate*<void*, void>)mpAPI->vEmu_DoBreakFrame)(mhEmu);
		}

		public override void ClearSound()
		{
			if (mbInit)
				((delegate*<void*, void>)mpAPI->vEmu_ClearSound)(mhEmu);
		}

		public override void Close()
		{
			if (mbInit)
			{
				((delegate*<void*, void>)mpAPI->vEmu_Release)(mhEmu);
				mhEmu = null;
				NativeBindings.delete(mpAPI);
				mpAPI = null;
				NativeBindings.FreeLibrary(mModuleDLL);
				mModuleDLL = null;
				mbROMLoaded = false;
				mbInit = false;
			}
		}

		public override bool OpenROM(string _sPathFile)
		{
			if (!mbInit)
				return false;

			IntPtr pPath = Marshal.StringToHGlobalAnsi(_sPathFile);
			// The loaded flag follows the module's result, so a failed open also stops frames and
			// save states for any ROM loaded before.
			mbROMLoaded = ((delegate*<void*, sbyte*, bool>)mpAPI->vEmu_OpenROM)(mhEmu, (sbyte*)pPath.ToPointer());
			Marshal.FreeHGlobal(pPath);
			return mbROMLoaded;
		}

		public override SaveStateModes GetSaveStateMode()
		{
			// Save states exist only while a loaded module offers them.
			if (mpAPI == null || mpAPI->vSaveState_Init == null)
				return SaveStateModes.No_Support;
			// A module with a save-state init entry point gets rewind, load and save support all
			// together.
			return SaveStateModes.Rewinder_Support | SaveStateModes.Load_Support | SaveStateModes.Save_Support;
		}

		public override string GetSaveStateExt()
		{
			if (mpAPI == null || mpAPI->vSaveState_Init == null)
				return null;
			return new string(((delegate*<sbyte*>)mpAPI->vSaveState_GetExt)());
		}

		public override bool IsNeedBreak()
		{
			// Before Init this reports true, so callers treat an uninitialised module as stopped.
			return !mbInit || ((delegate*<void*, bool>)mpAPI->vEmu_IsNeedBreak)(mhEmu);
		}

		public override void Play()
		{
			if (mbInit)
				((delegate*<void*, void>)mpAPI->vEmu_Play)(mhEmu);
		}

		public override void Break()
		{
			if (mbInit)
				((delegate*<void*, void>)mpAPI->vEmu_Break)(mhEmu);
		}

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
			// Only the flag is cleared and no module call is made; frames and save states stay off
			// until OpenROM succeeds.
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

		/// <summary>
		/// Sprites and source views are not offered for modules.
		/// </summary>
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
				// A state that reports itself invalid is dropped, and null is returned.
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

		/// <summary>
		/// Gives the loaded module the settings its descriptor holds now.
		/// </summary>
		internal void RefreshSettings()
		{
			// Before Init there is no table, so nothing is passed; Init calls this again before
			// creating the emulator, which picks up any descriptor changes made in between.
			if (mpAPI != null)
				ConsoleMgr.RefreshEmulatorSetting(mInfo, mpAPI, mConsoleIndex);
		}

		#endregion
	};
	#endregion

};
