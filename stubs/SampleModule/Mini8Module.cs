// Stand-in for an external emulator module (the native module DLLs the debugger loaded through
// EmulatorModuleAPI): the entry point GetAPI, which fills the table, and the table's calls over
// the Mini8 machine (Mini8.cs). Handles are GCHandles of the machine (which is also its single
// CPU's handle) and of its memories. Returned strings stay owned by the module: names are kept
// once, computed texts in one buffer per machine that the next such call replaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Mini8
{
	public static unsafe class Mini8Module
	{
		#region Entry point

		public static void GetAPI(EmulatorModuleAPI* _pAPI)
		{
			_pAPI->vSetting_Set = (delegate*<EmulatorModuleAPI*, sbyte*, sbyte*, void>)&SetSetting;

			_pAPI->vEmu_Create = (delegate*<EmulatorModuleAPI*, void*>)&Create;
			_pAPI->vEmu_Release = (delegate*<void*, void>)&Release;
			_pAPI->vEmu_SetWindow = (delegate*<void*, void*, bool>)&SetWindow;
			_pAPI->vEmu_DoFrame = (delegate*<void*, void>)&DoFrame;
			_pAPI->vEmu_DoBreakFrame = (delegate*<void*, void>)&DoBreakFrame;
			_pAPI->vEmu_ClearSound = (delegate*<void*, void>)&ClearSound;
			_pAPI->vEmu_OpenROM = (delegate*<void*, sbyte*, bool>)&OpenROM;
			_pAPI->vEmu_IsNeedBreak = (delegate*<void*, bool>)&IsNeedBreak;
			_pAPI->vEmu_Play = (delegate*<void*, void>)&Play;
			_pAPI->vEmu_Break = (delegate*<void*, void>)&Break;
			_pAPI->vEmu_GetMemoryCount = (delegate*<void*, uint>)&GetMemoryCount;
			_pAPI->vEmu_GetMemory = (delegate*<void*, uint, void*>)&GetMemory;
			_pAPI->vEmu_GetCPUCount = (delegate*<void*, uint>)&GetCount1;
			_pAPI->vEmu_GetCPU = (delegate*<void*, uint, void*>)&GetCPU;
			_pAPI->vEmu_GetPropertiesCount = (delegate*<void*, uint>)&GetCount1;

			_pAPI->vMemory_GetName = (delegate*<void*, sbyte*>)&MemoryGetName;
			_pAPI->vMemory_GetSize = (delegate*<void*, uint>)&MemoryGetSize;
			_pAPI->vMemory_GetByte = (delegate*<void*, uint, int>)&MemoryGetByte;
			_pAPI->vMemory_SetByte = (delegate*<void*, uint, byte, bool>)&MemorySetByte;
			_pAPI->vMemory_HasMap = (delegate*<void*, bool>)&MemoryHasMap;

			_pAPI->vMap_GetName = (delegate*<void*, uint, sbyte*>)&MapGetName;
			_pAPI->vMap_GetType = (delegate*<void*, uint, uint>)&MapGetType;
			_pAPI->vMap_SetType = (delegate*<void*, uint, uint, void>)&MapSetType;
			_pAPI->vMap_GetFlagCount = (delegate*<void*, uint>)&MapGetFlagCount;
			_pAPI->vMap_GetFlagName = (delegate*<void*, uint, sbyte*>)&MapGetFlagName;
			_pAPI->vMap_GetFlags = (delegate*<void*, uint, uint>)&MapGetFlags;
			_pAPI->vMap_SetFlags = (delegate*<void*, uint, uint, void>)&MapSetFlags;
			_pAPI->vMap_GetCommentCount = (delegate*<void*, uint>)&MapGetCommentCount;
			_pAPI->vMap_FillCommentPosition = (delegate*<void*, uint*, uint, void>)&MapFillCommentPosition;
			_pAPI->vMap_GetComment = (delegate*<void*, uint, sbyte*>)&MapGetComment;
			_pAPI->vMap_SetComment = (delegate*<void*, uint, sbyte*, void>)&MapSetComment;
			_pAPI->vMap_GetLabelCount = (delegate*<void*, uint>)&MapGetLabelCount;
			_pAPI->vMap_FillLabelPosition = (delegate*<void*, uint*, uint, void>)&MapFillLabelPosition;
			_pAPI->vMap_FindLabel = (delegate*<void*, sbyte*, uint>)&MapFindLabel;
			_pAPI->vMap_GetLabel = (delegate*<void*, uint, sbyte*>)&MapGetLabel;
			_pAPI->vMap_SetLabel = (delegate*<void*, uint, sbyte*, void>)&MapSetLabel;
			_pAPI->clear_map = (nint)(delegate*<void*, void>)&MapClear;
			_pAPI->save_map = (nint)(delegate*<void*, sbyte*, bool>)&MapSave;
			_pAPI->load_map = (nint)(delegate*<void*, sbyte*, bool, bool>)&MapLoad;

			_pAPI->vCPU_GetName = (delegate*<void*, sbyte*>)&CPUGetName;
			_pAPI->vCPU_GetBusIndex = (delegate*<void*, uint>)&CPUGetBusIndex;
			_pAPI->vCPU_GetValidStep = (delegate*<void*, uint>)&CPUGetValidStep;
			_pAPI->vCPU_StepIn = (delegate*<void*, void>)&CPUStepIn;
			_pAPI->vCPU_StepOut = (delegate*<void*, void>)&CPUStepOut;
			_pAPI->vCPU_StepOver = (delegate*<void*, void>)&CPUStepOver;

			_pAPI->vRegister_GetCount = (delegate*<void*, int>)&RegisterGetCount;
			_pAPI->vRegister_GetName = (delegate*<void*, int, sbyte*>)&RegisterGetName;
			_pAPI->vRegister_GetValue = (delegate*<void*, int, sbyte*>)&RegisterGetValue;
			_pAPI->vRegister_SetValue = (delegate*<void*, int, sbyte*, void>)&RegisterSetValue;
			_pAPI->vRegister_GetRunningAddr = (delegate*<void*, uint>)&RegisterGetRunningAddr;
			_pAPI->vRegister_GetStackAddr = (delegate*<void*, uint>)&RegisterGetStackAddr;

			_pAPI->vCallstack_GetCount = (delegate*<void*, uint>)&CallstackGetCount;
			_pAPI->vCallstack_GetInfo = (delegate*<void*, uint, uint*, uint*, uint*, bool>)&CallstackGetInfo;

			_pAPI->vDiasm_GetOpcodeText = (delegate*<void*, void*, uint, uint, sbyte*>)&DiasmGetOpcodeText;
			_pAPI->vDiasm_GetOpcodeSize = (delegate*<void*, void*, uint, uint, uint>)&DiasmGetOpcodeSize;
			_pAPI->vDiasm_GetResultOperand = (delegate*<void*, void*, uint, uint, uint, uint*, bool>)&DiasmGetResultOperand;
			_pAPI->vDiasm_GetEndiannessType = (delegate*<void*, uint>)&DiasmGetEndiannessType;
			_pAPI->vDiasm_GetWordSize = (delegate*<void*, uint>)&DiasmGetWordSize;
			_pAPI->vDiasm_GetLongSize = (delegate*<void*, uint>)&DiasmGetLongSize;
			_pAPI->vDiasm_GetOpcodeFormatedText = (delegate*<void*, void*, uint, uint, sbyte*>)&DiasmGetOpcodeText;
			_pAPI->vDiasm_GetDumpFormatCount = (delegate*<void*, uint>)&GetCount1;
			_pAPI->vDiasm_GetDumpFormatName = (delegate*<void*, uint, sbyte*>)&DiasmGetDumpFormatName;
			_pAPI->vDiasm_DumpFormat = (delegate*<void*, uint, void*, uint, uint, sbyte*, void>)&DiasmDumpFormat;

			_pAPI->vBreakpoint_Clear = (delegate*<void*, void>)&BreakpointClear;
			_pAPI->vBreakpoint_Add = (delegate*<void*, void*, uint, uint, bool, bool, bool, void>)&BreakpointAdd;

			_pAPI->vProperties_GetTitle = (delegate*<void*, uint, sbyte*>)&PropertiesGetTitle;
			_pAPI->vProperties_IsNeedRefresh = (delegate*<void*, uint, bool>)&PropertiesIsNeedRefresh;
			_pAPI->vProperties_GetTree = (delegate*<void*, uint, TextProperty*>)&PropertiesGetTree;

			_pAPI->vTileInfo_GetContextCount = (delegate*<void*, int>)&GetCountInt1;
			_pAPI->vTileInfo_GetContext = (delegate*<void*, int, sbyte*>)&TileInfoGetContext;
			_pAPI->vTileInfo_GetContextName = (delegate*<void*, int, sbyte*>)&TileInfoGetContextName;
			_pAPI->vTileInfo_GetPaletteGridSize = (delegate*<void*, int*, int*, void>)&TileInfoGetPaletteGridSize;
			_pAPI->vTileInfo_GetPaletteColor = (delegate*<void*, int, int, uint>)&TileInfoGetPaletteColor;

			_pAPI->vTileMap_GetCount = (delegate*<void*, int>)&GetCountInt1;
			_pAPI->vTileMap_GetName = (delegate*<void*, int, sbyte*>)&TileMapGetName;
			_pAPI->vTileMap_GetSize = (delegate*<void*, int, int*, int*, void>)&TileMapGetSize;
			_pAPI->vTileMap_GetInfo = (delegate*<void*, int, sbyte*>)&TileMapGetInfo;
			_pAPI->vTileMap_GetTileSize = (delegate*<void*, int, int*, int*, void>)&TileMapGetTileSize;
			_pAPI->vTileMap_GetVisualMap = (delegate*<void*, int, uint*, void>)&TileMapGetVisualMap;

			SetSaveStateEntries(_pAPI, true);
		}

		/// <summary>
		/// Setting "SaveState": "0" leaves the save-state entry points out of the table.
		/// </summary>
		static void SetSetting(EmulatorModuleAPI* _pAPI, sbyte* _sName, sbyte* _sValue)
		{
			if (new string(_sName) == "SaveState")
				SetSaveStateEntries(_pAPI, new string(_sValue) != "0");
		}

		static void SetSaveStateEntries(EmulatorModuleAPI* _pAPI, bool _bOn)
		{
			_pAPI->vSaveState_Init = _bOn ? (delegate*<void*, uint>)&SaveStateInit : null;
			_pAPI->vSaveState_Save = _bOn ? (delegate*<void*, byte*, uint, bool>)&SaveStateSave : null;
			_pAPI->vSaveState_Load = _bOn ? (delegate*<void*, byte*, uint, bool>)&SaveStateLoad : null;
			_pAPI->vSaveState_GetExt = _bOn ? (delegate*<sbyte*>)&SaveStateGetExt : null;
		}

		#endregion

		#region Handles and strings

		static Dictionary<string, IntPtr> gNames = new Dictionary<string, IntPtr>();

		static void* Handle(object _Object)
		{
			return GCHandle.ToIntPtr(GCHandle.Alloc(_Object)).ToPointer();
		}

		static Mini8Machine Emu(void* _hEmu)
		{
			return (Mini8Machine)GCHandle.FromIntPtr((IntPtr)_hEmu).Target;
		}

		static Mini8Memory Mem(void* _hMem)
		{
			return (Mini8Memory)GCHandle.FromIntPtr((IntPtr)_hMem).Target;
		}

		static sbyte* Name(string _sName)
		{
			IntPtr pName;
			if (!gNames.TryGetValue(_sName, out pName))
				gNames[_sName] = pName = Marshal.StringToHGlobalAnsi(_sName);
			return (sbyte*)pName;
		}

		static sbyte* Text(Mini8Machine _rEmu, string _sText)
		{
			Marshal.FreeHGlobal(_rEmu.pText);
			_rEmu.pText = Marshal.StringToHGlobalAnsi(_sText);
			return (sbyte*)_rEmu.pText;
		}

		static sbyte* TextOf(SortedDictionary<uint, IntPtr> _rTexts, uint _uiPos)
		{
			IntPtr pText;
			return _rTexts.TryGetValue(_uiPos, out pText) ? (sbyte*)pText : null;
		}

		static void FillPositions(SortedDictionary<uint, IntPtr> _rTexts, uint* _pPos, uint _uiCount)
		{
			uint ui = 0;
			foreach (uint uiPos in _rTexts.Keys)
				if (ui < _uiCount)
					_pPos[ui++] = uiPos;
		}

		static uint GetCount1(void* _h) { return 1; }
		static int GetCountInt1(void* _h) { return 1; }

		#endregion

		#region Emulator

		/// <summary>
		/// The memory handles are made once here: the bus (index 0) and the VRAM (index 1).
		/// </summary>
		static void* Create(EmulatorModuleAPI* _pAPI)
		{
			Mini8Machine rEmu = new Mini8Machine(_pAPI);
			rEmu.hBus = Handle(rEmu.rBus);
			rEmu.hVRAM = Handle(rEmu.rVRAM);
			return Handle(rEmu);
		}

		static void Release(void* _hEmu)
		{
			Mini8Machine rEmu = Emu(_hEmu);
			rEmu.rBus.Release();
			GCHandle.FromIntPtr((IntPtr)rEmu.hBus).Free();
			GCHandle.FromIntPtr((IntPtr)rEmu.hVRAM).Free();
			Marshal.FreeHGlobal(rEmu.pText);
			FreeTree(rEmu);
			GCHandle.FromIntPtr((IntPtr)_hEmu).Free();
		}

		static bool SetWindow(void* _hEmu, void* _hWnd)
		{
			Emu(_hEmu).hWnd = _hWnd;
			return _hWnd != null;
		}

		static void DoFrame(void* _hEmu)
		{
			Emu(_hEmu).DoFrame();
			Emu(_hEmu).Draw();
		}

		static void DoBreakFrame(void* _hEmu)
		{
			Emu(_hEmu).Draw();
		}

		static void ClearSound(void* _hEmu)
		{
			Emu(_hEmu).aBus[Mini8Machine.IO_BEEPER] = 0;
		}

		static bool OpenROM(void* _hEmu, sbyte* _sFile)
		{
			return Emu(_hEmu).OpenROM(new string(_sFile));
		}

		static bool IsNeedBreak(void* _hEmu)
		{
			return !Emu(_hEmu).bRunning;
		}

		static void Play(void* _hEmu)
		{
			Emu(_hEmu).bRunning = true;
			Emu(_hEmu).bPauseRequest = false;
		}

		static void Break(void* _hEmu)
		{
			Emu(_hEmu).bPauseRequest = Emu(_hEmu).bRunning;
			Emu(_hEmu).rStep = null;
		}

		static uint GetMemoryCount(void* _hEmu)
		{
			return 2;
		}

		static void* GetMemory(void* _hEmu, uint _uiIndex)
		{
			return _uiIndex == 0 ? Emu(_hEmu).hBus : Emu(_hEmu).hVRAM;
		}

		static void* GetCPU(void* _hEmu, uint _uiIndex)
		{
			return _hEmu;
		}

		#endregion

		#region Memory and map

		static sbyte* MemoryGetName(void* _hMem) { return Name(Mem(_hMem).sName); }
		static uint MemoryGetSize(void* _hMem) { return (uint)Mem(_hMem).iSize; }
		static bool MemoryHasMap(void* _hMem) { return Mem(_hMem).bHasMap; }

		/// <summary>
		/// -1 past the end of the memory.
		/// </summary>
		static int MemoryGetByte(void* _hMem, uint _uiPos)
		{
			Mini8Memory rMem = Mem(_hMem);
			return _uiPos < rMem.iSize ? rMem.Read(_uiPos) : -1;
		}

		static bool MemorySetByte(void* _hMem, uint _uiPos, byte _Value)
		{
			Mini8Memory rMem = Mem(_hMem);
			if (_uiPos >= rMem.iSize)
				return false;
			rMem.Write(_uiPos, _Value);
			return true;
		}

		static sbyte* MapGetName(void* _hMem, uint _uiPos)
		{
			if (_uiPos < Mini8Machine.ROM_SIZE) return Name("ROM");
			if (_uiPos < Mini8Machine.VRAM_START) return Name("RAM");
			if (_uiPos < Mini8Machine.VRAM_START + Mini8Machine.VRAM_SIZE) return Name("VRAM");
			return Name("IO");
		}

		static uint MapGetType(void* _hMem, uint _uiPos) { return Mem(_hMem).aTypes[_uiPos & 0xFFFF]; }
		static void MapSetType(void* _hMem, uint _uiPos, uint _uiType) { Mem(_hMem).aTypes[_uiPos & 0xFFFF] = _uiType; }
		static uint MapGetFlagCount(void* _hMem) { return 1; }
		static sbyte* MapGetFlagName(void* _hMem, uint _uiFlag) { return Name("Decimal"); }
		static uint MapGetFlags(void* _hMem, uint _uiPos) { return Mem(_hMem).aFlags[_uiPos & 0xFFFF]; }
		static void MapSetFlags(void* _hMem, uint _uiPos, uint _uiFlags) { Mem(_hMem).aFlags[_uiPos & 0xFFFF] = _uiFlags; }

		static uint MapGetCommentCount(void* _hMem) { return (uint)Mem(_hMem).rComments.Count; }
		static void MapFillCommentPosition(void* _hMem, uint* _pPos, uint _uiCount) { FillPositions(Mem(_hMem).rComments, _pPos, _uiCount); }
		static sbyte* MapGetComment(void* _hMem, uint _uiPos) { return TextOf(Mem(_hMem).rComments, _uiPos); }
		static void MapSetComment(void* _hMem, uint _uiPos, sbyte* _sText) { Mini8Memory.SetText(Mem(_hMem).rComments, _uiPos, _sText != null ? new string(_sText) : null); }

		static uint MapGetLabelCount(void* _hMem) { return (uint)Mem(_hMem).rLabels.Count; }
		static void MapFillLabelPosition(void* _hMem, uint* _pPos, uint _uiCount) { FillPositions(Mem(_hMem).rLabels, _pPos, _uiCount); }
		static sbyte* MapGetLabel(void* _hMem, uint _uiPos) { return TextOf(Mem(_hMem).rLabels, _uiPos); }
		static void MapSetLabel(void* _hMem, uint _uiPos, sbyte* _sText) { Mini8Memory.SetText(Mem(_hMem).rLabels, _uiPos, _sText != null ? new string(_sText) : null); }

		static uint MapFindLabel(void* _hMem, sbyte* _sName)
		{
			string sName = new string(_sName);
			foreach (KeyValuePair<uint, IntPtr> rLabel in Mem(_hMem).rLabels)
				if (Marshal.PtrToStringAnsi(rLabel.Value) == sName)
					return rLabel.Key;
			return 0xFFFFFFFF;
		}

		static void MapClear(void* _hMem) { Mem(_hMem).ClearMap(); }
		static bool MapSave(void* _hMem, sbyte* _sFile) { return Mem(_hMem).SaveMap(new string(_sFile)); }
		static bool MapLoad(void* _hMem, sbyte* _sFile, bool _bIgnoreSrc) { return Mem(_hMem).LoadMap(new string(_sFile)); }

		#endregion

		#region CPU

		static sbyte* CPUGetName(void* _hCPU) { return Name("Mini8 CPU"); }
		static uint CPUGetBusIndex(void* _hCPU) { return 0; }
		static uint CPUGetValidStep(void* _hCPU) { return 1; }

		/// <summary>
		/// Steps are requests that the machine's next frame carries out (Mini8Machine.RequestStep).
		/// </summary>
		static void CPUStepIn(void* _hCPU)
		{
			Mini8Machine rEmu = Emu(_hCPU);
			rEmu.RequestStep(() => rEmu.Execute());
		}

		/// <summary>
		/// A JSR runs until it has returned; any other instruction is a step in.
		/// </summary>
		static void CPUStepOver(void* _hCPU)
		{
			Mini8Machine rEmu = Emu(_hCPU);
			rEmu.RequestStep(() =>
			{
				int iDepth = rEmu.rCalls.Count;
				if (rEmu.Execute() && rEmu.rCalls.Count > iDepth)
					rEmu.RunWhileDeeper(iDepth + 1);
			});
		}

		static void CPUStepOut(void* _hCPU)
		{
			Mini8Machine rEmu = Emu(_hCPU);
			rEmu.RequestStep(() => rEmu.RunWhileDeeper(rEmu.rCalls.Count));
		}

		static string[] gRegisterNames = { "PC", "A", "S" };

		static int RegisterGetCount(void* _hCPU) { return gRegisterNames.Length; }
		static sbyte* RegisterGetName(void* _hCPU, int _iIndex) { return Name(gRegisterNames[_iIndex]); }

		static sbyte* RegisterGetValue(void* _hCPU, int _iIndex)
		{
			Mini8Machine rEmu = Emu(_hCPU);
			return Text(rEmu, _iIndex == 0 ? rEmu.PC.ToString("X4") : (_iIndex == 1 ? rEmu.A : rEmu.S).ToString("X2"));
		}

		/// <summary>
		/// Values are hexadecimal; a value that does not parse leaves the register as it was.
		/// </summary>
		static void RegisterSetValue(void* _hCPU, int _iIndex, sbyte* _sValue)
		{
			Mini8Machine rEmu = Emu(_hCPU);
			uint uiValue;
			if (!uint.TryParse(new string(_sValue), System.Globalization.NumberStyles.HexNumber, null, out uiValue))
				return;
			if (_iIndex == 0) rEmu.PC = (ushort)uiValue;
			else if (_iIndex == 1) rEmu.A = (byte)uiValue;
			else rEmu.S = (byte)uiValue;
			++rEmu.uiChanges;
		}

		static uint RegisterGetRunningAddr(void* _hCPU) { return Emu(_hCPU).PC; }
		static uint RegisterGetStackAddr(void* _hCPU) { return Mini8Machine.STACK_PAGE + Emu(_hCPU).S; }

		static uint CallstackGetCount(void* _hCPU) { return (uint)Emu(_hCPU).rCalls.Count; }

		/// <summary>
		/// Index 0 is the innermost call.
		/// </summary>
		static bool CallstackGetInfo(void* _hCPU, uint _uiIndex, uint* _pRoot, uint* _pCall, uint* _pStackPos)
		{
			List<uint[]> rCalls = Emu(_hCPU).rCalls;
			if (_uiIndex >= rCalls.Count)
				return false;
			uint[] aCall = rCalls[rCalls.Count - 1 - (int)_uiIndex];
			*_pRoot = aCall[0];
			*_pCall = aCall[1];
			*_pStackPos = aCall[2];
			return true;
		}

		#endregion

		#region Diasm

		static sbyte* DiasmGetOpcodeText(void* _hCPU, void* _hMem, uint _uiPos, uint _uiFlags)
		{
			return Text(Emu(_hCPU), Mini8Machine.OpcodeText(Mem(_hMem), _uiPos, _uiFlags));
		}

		static uint DiasmGetOpcodeSize(void* _hCPU, void* _hMem, uint _uiPos, uint _uiFlags)
		{
			return Mini8Machine.OpcodeSize(Mem(_hMem).Read(_uiPos));
		}

		/// <summary>
		/// Operand 0: the immediate of LDA, the address of STA, JMP and JSR.
		/// </summary>
		static bool DiasmGetResultOperand(void* _hCPU, void* _hMem, uint _uiPos, uint _uiFlags, uint _uiOperand, uint* _pValue)
		{
			Mini8Memory rMem = Mem(_hMem);
			uint uiSize = Mini8Machine.OpcodeSize(rMem.Read(_uiPos));
			if (_uiOperand != 0 || uiSize == 1)
				return false;
			*_pValue = uiSize == 2 ? rMem.Read(_uiPos + 1) : (uint)(rMem.Read(_uiPos + 1) | (rMem.Read(_uiPos + 2) << 8));
			return true;
		}

		static uint DiasmGetEndiannessType(void* _hCPU) { return 0; }
		static uint DiasmGetWordSize(void* _hCPU) { return 2; }
		static uint DiasmGetLongSize(void* _hCPU) { return 4; }
		static sbyte* DiasmGetDumpFormatName(void* _hCPU, uint _uiIndex) { return Name("Mini8 assembler"); }

		/// <summary>
		/// Writes the range as assembler source: comments, labels, then the instruction.
		/// </summary>
		static void DiasmDumpFormat(void* _hCPU, uint _uiIndex, void* _hMem, uint _uiStart, uint _uiEnd, sbyte* _sFile)
		{
			Mini8Memory rMem = Mem(_hMem);
			using (StreamWriter rWriter = new StreamWriter(new string(_sFile)))
			{
				for (uint uiPos = _uiStart; uiPos < _uiEnd; uiPos += Mini8Machine.OpcodeSize(rMem.Read(uiPos)))
				{
					sbyte* sComment = TextOf(rMem.rComments, uiPos), sLabel = TextOf(rMem.rLabels, uiPos);
					if (sComment != null)
						rWriter.WriteLine("; " + new string(sComment).Replace("\n", "\n; "));
					if (sLabel != null)
						rWriter.WriteLine(new string(sLabel) + ":");
					rWriter.WriteLine("\t" + Mini8Machine.OpcodeText(rMem, uiPos, rMem.bHasMap ? rMem.aFlags[uiPos & 0xFFFF] : 0));
				}
			}
		}

		#endregion

		#region Breakpoints

		static void BreakpointClear(void* _hEmu)
		{
			Mini8Machine rEmu = Emu(_hEmu);
			Array.Clear(rEmu.rBus.aBreak, 0, rEmu.rBus.aBreak.Length);
			Array.Clear(rEmu.rVRAM.aBreak, 0, rEmu.rVRAM.aBreak.Length);
		}

		static void BreakpointAdd(void* _hEmu, void* _hMem, uint _uiStart, uint _uiEnd, bool _bExec, bool _bRead, bool _bWrite)
		{
			Mini8Memory rMem = Mem(_hMem);
			byte Flags = (byte)((_bExec ? Mini8Memory.BREAK_EXEC : 0) | (_bRead ? Mini8Memory.BREAK_READ : 0) | (_bWrite ? Mini8Memory.BREAK_WRITE : 0));
			for (uint uiPos = _uiStart; uiPos <= _uiEnd && uiPos < rMem.iSize; ++uiPos)
				rMem.aBreak[uiPos] |= Flags;
		}

		#endregion

		#region Properties

		static sbyte* PropertiesGetTitle(void* _hEmu, uint _uiIndex) { return Name("Mini8"); }

		/// <summary>
		/// True when the machine changed since its tree was last built.
		/// </summary>
		static bool PropertiesIsNeedRefresh(void* _hEmu, uint _uiIndex)
		{
			return Emu(_hEmu).uiTreeChanges != Emu(_hEmu).uiChanges;
		}

		static void FreeTree(Mini8Machine _rEmu)
		{
			foreach (IntPtr pBlock in _rEmu.rTreeBlocks)
				Marshal.FreeHGlobal(pBlock);
			_rEmu.rTreeBlocks.Clear();
		}

		static TextProperty* Node(List<IntPtr> _rBlocks, string _sName, string _sValue, TextProperty* _pSubTree, TextProperty* _pNext)
		{
			IntPtr pNode = Marshal.AllocHGlobal(sizeof(TextProperty));
			IntPtr pName = Marshal.StringToHGlobalAnsi(_sName), pValue = Marshal.StringToHGlobalAnsi(_sValue);
			_rBlocks.Add(pNode);
			_rBlocks.Add(pName);
			_rBlocks.Add(pValue);
			TextProperty* pTP = (TextProperty*)pNode;
			pTP->sName = (sbyte*)pName;
			pTP->sValue = (sbyte*)pValue;
			pTP->pSubTree = _pSubTree;
			pTP->pNext = _pNext;
			return pTP;
		}

		/// <summary>
		/// CPU (PC, A, S, call depth), IO (joypad, beeper) and Video (lit pixels); the tree of the
		/// previous call is freed.
		/// </summary>
		static TextProperty* PropertiesGetTree(void* _hEmu, uint _uiIndex)
		{
			Mini8Machine rEmu = Emu(_hEmu);
			FreeTree(rEmu);
			List<IntPtr> rBlocks = rEmu.rTreeBlocks;
			rEmu.uiTreeChanges = rEmu.uiChanges;

			int iLit = 0;
			for (int iY = 0; iY < 32; ++iY)
				for (int iX = 0; iX < 64; ++iX)
					if (rEmu.Pixel(iX, iY) != 0xFF000000u)
						++iLit;

			TextProperty* pVideo = Node(rBlocks, "Video", "$F000-$F0FF", Node(rBlocks, "Lit pixels", iLit.ToString(), null, null), null);
			TextProperty* pIO = Node(rBlocks, "IO", "", Node(rBlocks, "Joypad ($FF00)", rEmu.aBus[Mini8Machine.IO_JOYPAD].ToString("X2"),
				null, Node(rBlocks, "Beeper ($FF01)", rEmu.aBus[Mini8Machine.IO_BEEPER].ToString(), null, null)), pVideo);
			TextProperty* pCPU = Node(rBlocks, "CPU", "",
				Node(rBlocks, "PC", rEmu.PC.ToString("X4"), null, Node(rBlocks, "A", rEmu.A.ToString("X2"), null,
				Node(rBlocks, "S", rEmu.S.ToString("X2"), null, Node(rBlocks, "Call depth", rEmu.rCalls.Count.ToString(), null, null)))), pIO);
			return pCPU;
		}

		#endregion

		#region Tiles

		/// <summary>
		/// VRAM tiles: 8 bytes each, one byte a row, bit 7 leftmost (the tiles viewer's format text).
		/// </summary>
		static sbyte* TileInfoGetContext(void* _hEmu, int _iIndex)
		{
			return Name("width: 8\nheight: 4\n\ndepth: 1\n\nblock: f(8,0,1)   0 + n\nblockWidth: 8\nblockHeight: 1\nblockStride: 8\n\ntileWidth: 1\ntileHeight: 8\n");
		}

		static sbyte* TileInfoGetContextName(void* _hEmu, int _iIndex) { return Name("1BPP 8x8 Mini8"); }

		static void TileInfoGetPaletteGridSize(void* _hEmu, int* _pWidth, int* _pHeight)
		{
			*_pWidth = 2;
			*_pHeight = 1;
		}

		static uint TileInfoGetPaletteColor(void* _hEmu, int _iPalette, int _iColor)
		{
			return _iColor == 0 ? 0xFF000000u : 0xFF40FF40u;
		}

		static sbyte* TileMapGetName(void* _hEmu, int _iIndex) { return Name("Screen"); }
		static sbyte* TileMapGetInfo(void* _hEmu, int _iIndex) { return Name("8x4 tiles from VRAM $F000"); }

		static void TileMapGetSize(void* _hEmu, int _iIndex, int* _pWidth, int* _pHeight)
		{
			*_pWidth = 64;
			*_pHeight = 32;
		}

		static void TileMapGetTileSize(void* _hEmu, int _iIndex, int* _pWidth, int* _pHeight)
		{
			*_pWidth = 8;
			*_pHeight = 8;
		}

		static void TileMapGetVisualMap(void* _hEmu, int _iIndex, uint* _pPixels)
		{
			Mini8Machine rEmu = Emu(_hEmu);
			for (int iY = 0; iY < 32; ++iY)
				for (int iX = 0; iX < 64; ++iX)
					_pPixels[iY * 64 + iX] = rEmu.Pixel(iX, iY);
		}

		#endregion

		#region Save state

		static uint SaveStateInit(void* _hEmu) { return Emu(_hEmu).StateSize(); }
		static bool SaveStateSave(void* _hEmu, byte* _pData, uint _uiSize) { return Emu(_hEmu).SaveState(_pData, _uiSize); }
		static bool SaveStateLoad(void* _hEmu, byte* _pData, uint _uiSize) { return Emu(_hEmu).LoadState(_pData, _uiSize); }
		static sbyte* SaveStateGetExt() { return Name("m8s"); }

		#endregion
	}
}
