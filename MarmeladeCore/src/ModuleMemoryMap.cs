/*
 * Connects the IDE's memory map view to an emulator module through the function table that
 * mEmu.GetAPI returns. The native handle given at construction is the first argument of every
 * module call. Names, types, flags, comments and labels go straight to the table's vMap functions,
 * with strings turned into ANSI buffers that are freed as soon as each call returns. Clear, Save
 * and Load first check that the module provides the function. They then run as a long task through
 * IDEFramework.DoBigTask, whose task methods read their arguments from TaskParams and store the
 * module's result in its Return.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	public partial class ModuleMemoryMap : MemoryMap
	{
		/// <summary>
		/// Memory map backed by an emulator module; each action first checks that the module's API
		/// provides the matching function.
		/// </summary>
		ModuleEmulatorMgr mEmu;
		/// <summary>
		/// Opaque native handle of the module's map; it is never dereferenced here, only handed
		/// back to the module on each call.
		/// </summary>
		unsafe void *mHandle;

		override public void Clear()
		{
			unsafe
			{
				// Clearing is skipped silently when the module has no clear_map function.
				if(mEmu.GetAPI()->clear_map != 0)
				{
					// TaskClearMap takes no arguments, so null is passed instead of a parameter
					// array.
					IDEFramework.DoBigTask( "Clear...", TaskClearMap, null);
				}
			}
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		override public Boolean Save(String _sMapFile)
		{
			unsafe
			{
				// Returns false without starting a task when the module cannot save maps.
				if(mEmu.GetAPI()->save_map == 0)
				{
					return false;
				}
			}
			
			object []p = { _sMapFile };
			
			// The task result is unboxed to Boolean, so TaskSaveMap must return a bool.
			return (Boolean)IDEFramework.DoBigTask( "Save...", TaskSaveMap, p );
		}
		
		[return:MarshalAs(UnmanagedType.U1)]
		override public bool Load(String _sMapFile, [MarshalAs(UnmanagedType.U1)]bool _bIgnoreSrcFile)
		{
			unsafe
			{
				if(mEmu.GetAPI()->load_map == 0)
				{
					return false;
				}
			}
			
			// Arguments are packed in the order TaskLoadMap reads them: file first, then the
			// ignore flag.
			object []p = { _sMapFile, _bIgnoreSrcFile };
			
			return (Boolean)IDEFramework.DoBigTask( "Load...", TaskLoadMap, p );
		}

		/// <summary>
		/// Both arguments are stored as given; the handle must stay valid for as long as this map
		/// is used, since every later call passes it to the module.
		/// </summary>
		unsafe public ModuleMemoryMap(ModuleEmulatorMgr _Emu, void *_hMem)
		{
			mEmu = _Emu;
			mHandle = _hMem;
		}

		unsafe override public String GetMapName(UInt32 _uiPosition)
		{
			// The returned pointer is read as a null-terminated string and copied into a managed
			// String; the module's buffer is not freed here.
			return new String(((delegate*<void*, uint, sbyte*>)mEmu.GetAPI()->vMap_GetName)(mHandle, _uiPosition));
		}

		unsafe override public MapTypes GetMapType(UInt32 _uiPosition)
		{
			// The module's uint is cast to MapTypes without a check, so the module's type numbers
			// must match the enum's values.
			return (MapTypes)((delegate*<void*, uint, uint>)mEmu.GetAPI()->vMap_GetType)(mHandle, _uiPosition);
		}

		unsafe override public void SetMapType(UInt32 _uiPosition, MapTypes _uiDataType)
		{
			((delegate*<void*, uint, uint, void>)mEmu.GetAPI()->vMap_SetType)(mHandle, _uiPosition, (uint)_uiDataType);
		}

		unsafe override public UInt32 GetFlagCount()
		{
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vMap_GetFlagCount)(mHandle);
		}

		unsafe override public String GetFlagName(UInt32 _uiFlagIndex)
		{
			return new String(((delegate*<void*, uint, sbyte*>)mEmu.GetAPI()->vMap_GetFlagName)(mHandle, _uiFlagIndex));
		}

		unsafe override public UInt32 GetFlags(UInt32 _uiPosition)
		{
			return ((delegate*<void*, uint, uint>)mEmu.GetAPI()->vMap_GetFlags)(mHandle, _uiPosition);
		}

		unsafe override public void SetFlags(UInt32 _uiPosition, UInt32 _uiFlags)
		{
			((delegate*<void*, uint, uint, void>)mEmu.GetAPI()->vMap_SetFlags)(mHandle, _uiPosition, _uiFlags);
		}

		unsafe override public UInt32 GetCommentCount()
		{
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vMap_GetCommentCount)(mHandle);
		}

		unsafe override public void FillCommentPosition(UInt32[] _CommentsPos)
		{
			// fixed pins the array while the module writes into it, and the array's length goes
			// along with the pointer; an empty array gives a null pointer.
			fixed (uint *pPos = _CommentsPos)
				((delegate*<void*, uint*, uint, void>)mEmu.GetAPI()->vMap_FillCommentPosition)(mHandle, pPos, (uint)_CommentsPos.Length);
		}

		/// <summary>
		/// A position without a comment gives null, as GetLineCountByPos expects.
		/// </summary>
		unsafe override public String GetComment(UInt32 _uiPosition)
		{
			sbyte *sComment = ((delegate*<void*, uint, sbyte*>)mEmu.GetAPI()->vMap_GetComment)(mHandle, _uiPosition);
			return sComment != null ? new String(sComment) : null;
		}

		/// <summary>
		/// A null comment reaches the module as a null pointer, which removes the comment.
		/// </summary>
		unsafe override public void SetComment(UInt32 _uiPosition, String _sComment)
		{
			// The ANSI copy lives only for this call, so the module must copy the text if it keeps
			// it.
			IntPtr pComment = Marshal.StringToHGlobalAnsi(_sComment);
			((delegate*<void*, uint, sbyte*, void>)mEmu.GetAPI()->vMap_SetComment)(mHandle, _uiPosition, (sbyte*)pComment.ToPointer());
			Marshal.FreeHGlobal(pComment);
		}

		unsafe override public UInt32 GetLabelCount()
		{
			return ((delegate*<void*, uint>)mEmu.GetAPI()->vMap_GetLabelCount)(mHandle);
		}

		unsafe override public void FillLabelPosition(UInt32[] _LabelsPos)
		{
			// Pinned the same way as in FillCommentPosition, here for label positions.
			fixed (uint *pPos = _LabelsPos)
				((delegate*<void*, uint*, uint, void>)mEmu.GetAPI()->vMap_FillLabelPosition)(mHandle, pPos, (uint)_LabelsPos.Length);
		}

		/// <summary>
		/// Gives 0xFFFFFFFF when no position carries that label.
		/// </summary>
		unsafe override public UInt32 FindLabel(String _sLabelName)
		{
			IntPtr pLabel = Marshal.StringToHGlobalAnsi(_sLabelName);
			uint uiPos = ((delegate*<void*, sbyte*, uint>)mEmu.GetAPI()->vMap_FindLabel)(mHandle, (sbyte*)pLabel.ToPointer());
			Marshal.FreeHGlobal(pLabel);
			return uiPos;
		}

		unsafe override public String GetLabel(UInt32 _uiPosition)
		{
			sbyte *sLabel = ((delegate*<void*, uint, sbyte*>)mEmu.GetAPI()->vMap_GetLabel)(mHandle, _uiPosition);
			return sLabel != null ? new String(sLabel) : null;
		}

		unsafe override public void SetLabel(UInt32 _uiPosition, String _sLabelName)
		{
			// A null name is passed on as a null pointer, as in SetComment.
			IntPtr pLabel = Marshal.StringToHGlobalAnsi(_sLabelName);
			((delegate*<void*, uint, sbyte*, void>)mEmu.GetAPI()->vMap_SetLabel)(mHandle, _uiPosition, (sbyte*)pLabel.ToPointer());
			Marshal.FreeHGlobal(pLabel);
		}

		#region Task

		/// <summary>
		/// Runs inside DoBigTask; the cast requires _Object to be the TaskParams that carries the
		/// progress text.
		/// </summary>
		unsafe private void TaskClearMap(Object _Object)
		{
			((TaskParams)_Object).SetInfo("Clear mapping");
			((delegate*<void*, void>)mEmu.GetAPI()->clear_map)(mHandle);
		}

		unsafe private void TaskSaveMap(Object _Object)
		{
			TaskParams sParams = (TaskParams)_Object;
			sParams.SetInfo("Save mapping");

			IntPtr pFile = Marshal.StringToHGlobalAnsi((String)sParams.Params[0]);
			// Stores the module's bool in Return as a boxed value, matching the Boolean cast in
			// Save.
			sParams.Return = ((delegate*<void*, sbyte*, bool>)mEmu.GetAPI()->save_map)(mHandle, (sbyte*)pFile.ToPointer());
			Marshal.FreeHGlobal(pFile);
		}

		unsafe private void TaskLoadMap(Object _Object)
		{
			TaskParams sParams = (TaskParams)_Object;
			sParams.SetInfo("Load mapping");

			IntPtr pFile = Marshal.StringToHGlobalAnsi((String)sParams.Params[0]);
			// Params[1] is the ignore-source-file flag that Load packed after the file name; it is
			// unboxed and passed as the third argument.
			sParams.Return = ((delegate*<void*, sbyte*, bool, bool>)mEmu.GetAPI()->load_map)(mHandle, (sbyte*)pFile.ToPointer(), (Boolean)sParams.Params[1]);
			Marshal.FreeHGlobal(pFile);
		}

		#endregion
	}

}
