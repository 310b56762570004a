[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Mini8Module")]

/// <summary>
/// The table of entry points an external emulator module hands to the core: one entry per call
/// the Module* wrappers make. The module fills it from its GetAPI entry point; the core fills the
/// two callbacks before the module creates its emulator.
/// Every entry holds a function pointer stored as void* (or nint for the map tasks): Mono cannot
/// lay out a struct whose fields are function pointer types, so callers cast to the signature
/// written beside each entry. A null entry marks a feature the module does not offer.
/// Handles: hEmu from vEmu_Create, hMem from vEmu_GetMemory, hCPU from vEmu_GetCPU.
/// Strings are ANSI; a returned sbyte* stays owned by the module.
/// </summary>
public unsafe struct EmulatorModuleAPI
{
	#region Callbacks (filled by the core)

	public void* vCallback_Break;				// delegate*<uint cpuIndex, void>
	public void* vCallback_Input;				// delegate*<uint port, uint* count, float* values, uint device>

	#endregion

	#region Settings

	public void* vSetting_Set;					// delegate*<EmulatorModuleAPI*, sbyte* name, sbyte* value, void>

	#endregion

	#region Emulator

	public void* vEmu_Create;					// delegate*<EmulatorModuleAPI*, void* hEmu>
	public void* vEmu_Release;					// delegate*<void* hEmu, void>
	public void* vEmu_SetWindow;				// delegate*<void* hEmu, void* hWnd, bool>
	public void* vEmu_DoFrame;					// delegate*<void* hEmu, void>
	public void* vEmu_DoBreakFrame;				// delegate*<void* hEmu, void>
	public void* vEmu_ClearSound;				// delegate*<void* hEmu, void>
	public void* vEmu_OpenROM;					// delegate*<void* hEmu, sbyte* file, bool>
	public void* vEmu_IsNeedBreak;				// delegate*<void* hEmu, bool>
	public void* vEmu_Play;						// delegate*<void* hEmu, void>
	public void* vEmu_Break;					// delegate*<void* hEmu, void>
	public void* vEmu_GetMemoryCount;			// delegate*<void* hEmu, uint>
	public void* vEmu_GetMemory;				// delegate*<void* hEmu, uint index, void* hMem>
	public void* vEmu_GetCPUCount;				// delegate*<void* hEmu, uint>
	public void* vEmu_GetCPU;					// delegate*<void* hEmu, uint index, void* hCPU>
	public void* vEmu_GetPropertiesCount;		// delegate*<void* hEmu, uint>

	#endregion

	#region Memory

	public void* vMemory_GetName;				// delegate*<void* hMem, sbyte*>
	public void* vMemory_GetSize;				// delegate*<void* hMem, uint>
	public void* vMemory_GetByte;				// delegate*<void* hMem, uint pos, int>
	public void* vMemory_SetByte;				// delegate*<void* hMem, uint pos, byte value, bool>
	public void* vMemory_HasMap;				// delegate*<void* hMem, bool>

	#endregion

	#region Memory map

	public void* vMap_GetName;					// delegate*<void* hMem, uint pos, sbyte*>
	public void* vMap_GetType;					// delegate*<void* hMem, uint pos, uint>
	public void* vMap_SetType;					// delegate*<void* hMem, uint pos, uint type, void>
	public void* vMap_GetFlagCount;				// delegate*<void* hMem, uint>
	public void* vMap_GetFlagName;				// delegate*<void* hMem, uint flag, sbyte*>
	public void* vMap_GetFlags;					// delegate*<void* hMem, uint pos, uint>
	public void* vMap_SetFlags;					// delegate*<void* hMem, uint pos, uint flags, void>
	public void* vMap_GetCommentCount;			// delegate*<void* hMem, uint>
	public void* vMap_FillCommentPosition;		// delegate*<void* hMem, uint* pos, uint count, void>
	public void* vMap_GetComment;				// delegate*<void* hMem, uint pos, sbyte*>
	public void* vMap_SetComment;				// delegate*<void* hMem, uint pos, sbyte* text, void>
	public void* vMap_GetLabelCount;			// delegate*<void* hMem, uint>
	public void* vMap_FillLabelPosition;		// delegate*<void* hMem, uint* pos, uint count, void>
	public void* vMap_FindLabel;				// delegate*<void* hMem, sbyte* name, uint> (0xFFFFFFFF: none)
	public void* vMap_GetLabel;					// delegate*<void* hMem, uint pos, sbyte*>
	public void* vMap_SetLabel;					// delegate*<void* hMem, uint pos, sbyte* name, void>
	public nint clear_map;						// delegate*<void* hMem, void>
	public nint save_map;						// delegate*<void* hMem, sbyte* file, bool>
	public nint load_map;						// delegate*<void* hMem, sbyte* file, bool ignoreSrc, bool>

	#endregion

	#region CPU

	public void* vCPU_GetName;					// delegate*<void* hCPU, sbyte*>
	public void* vCPU_GetBusIndex;				// delegate*<void* hCPU, uint memoryIndex>
	public void* vCPU_GetValidStep;				// delegate*<void* hCPU, uint>
	public void* vCPU_StepIn;					// delegate*<void* hCPU, void>
	public void* vCPU_StepOut;					// delegate*<void* hCPU, void>
	public void* vCPU_StepOver;					// delegate*<void* hCPU, void>

	public void* vRegister_GetCount;			// delegate*<void* hCPU, int>
	public void* vRegister_GetName;				// delegate*<void* hCPU, int index, sbyte*>
	public void* vRegister_GetValue;			// delegate*<void* hCPU, int index, sbyte*>
	public void* vRegister_SetValue;			// delegate*<void* hCPU, int index, sbyte* value, void>
	public void* vRegister_GetRunningAddr;		// delegate*<void* hCPU, uint>
	public void* vRegister_GetStackAddr;		// delegate*<void* hCPU, uint>

	public void* vCallstack_GetCount;			// delegate*<void* hCPU, uint>
	public void* vCallstack_GetInfo;			// delegate*<void* hCPU, uint index, uint* root, uint* call, uint* stackPos, bool>

	#endregion

	#region Diasm

	public void* vDiasm_GetOpcodeText;			// delegate*<void* hCPU, void* hMem, uint pos, uint flags, sbyte*>
	public void* vDiasm_GetOpcodeSize;			// delegate*<void* hCPU, void* hMem, uint pos, uint flags, uint>
	public void* vDiasm_GetResultOperand;		// delegate*<void* hCPU, void* hMem, uint pos, uint flags, uint operand, uint* value, bool>
	public void* vDiasm_GetEndiannessType;		// delegate*<void* hCPU, uint>
	public void* vDiasm_GetWordSize;			// delegate*<void* hCPU, uint>
	public void* vDiasm_GetLongSize;			// delegate*<void* hCPU, uint>
	public void* vDiasm_GetOpcodeFormatedText;	// delegate*<void* hCPU, void* hMem, uint pos, uint flags, sbyte*>
	public void* vDiasm_GetDumpFormatCount;		// delegate*<void* hCPU, uint>
	public void* vDiasm_GetDumpFormatName;		// delegate*<void* hCPU, uint index, sbyte*>
	public void* vDiasm_DumpFormat;				// delegate*<void* hCPU, uint index, void* hMem, uint start, uint end, sbyte* file, void>

	#endregion

	#region Breakpoints

	public void* vBreakpoint_Clear;				// delegate*<void* hEmu, void>
	public void* vBreakpoint_Add;				// delegate*<void* hEmu, void* hMem, uint start, uint end, bool exec, bool read, bool write, void>

	#endregion

	#region Properties

	public void* vProperties_GetTitle;			// delegate*<void* hEmu, uint index, sbyte*>
	public void* vProperties_IsNeedRefresh;		// delegate*<void* hEmu, uint index, bool>
	public void* vProperties_GetTree;			// delegate*<void* hEmu, uint index, TextProperty*>

	#endregion

	#region Tiles

	public void* vTileInfo_GetContextCount;		// delegate*<void* hEmu, int>
	public void* vTileInfo_GetContext;			// delegate*<void* hEmu, int index, sbyte*>
	public void* vTileInfo_GetContextName;		// delegate*<void* hEmu, int index, sbyte*>
	public void* vTileInfo_GetPaletteGridSize;	// delegate*<void* hEmu, int* width, int* height, void>
	public void* vTileInfo_GetPaletteColor;		// delegate*<void* hEmu, int palette, int color, uint argb>

	public void* vTileMap_GetCount;				// delegate*<void* hEmu, int>
	public void* vTileMap_GetName;				// delegate*<void* hEmu, int index, sbyte*>
	public void* vTileMap_GetSize;				// delegate*<void* hEmu, int index, int* width, int* height, void>
	public void* vTileMap_GetInfo;				// delegate*<void* hEmu, int index, sbyte*>
	public void* vTileMap_GetTileSize;			// delegate*<void* hEmu, int index, int* width, int* height, void>
	public void* vTileMap_GetVisualMap;			// delegate*<void* hEmu, int index, uint* argb (row after row), void>

	#endregion

	#region Save state

	public void* vSaveState_Init;				// delegate*<void* hEmu, uint size>
	public void* vSaveState_Save;				// delegate*<void* hEmu, byte* data, uint size, bool>
	public void* vSaveState_Load;				// delegate*<void* hEmu, byte* data, uint size, bool>
	public void* vSaveState_GetExt;				// delegate*<sbyte*>

	#endregion
}

/// <summary>
/// One node of a module's property tree: siblings through pNext, children through pSubTree.
/// Internal, as the native type was: public, it would hide Marmelade.Core.TextProperty from
/// every file that imports Marmelade.Core. The stand-in module (Mini8Module) sees it.
/// </summary>
internal unsafe struct TextProperty
{
	public sbyte* sName;
	public sbyte* sValue;
	public TextProperty* pSubTree;
	public TextProperty* pNext;
}
