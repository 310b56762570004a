/*
 * Provides source-level debugging for the main CPU using the core's source map. Files are added or
 * looked up by path in the core, the managed file list is rebuilt from that map, and addresses are
 * mapped to source lines. Only mCPUs[0] is served: step and variable-support queries for any other
 * CPU answer false or do nothing. Variable lookups return 0 or null for every CPU. uiLastCount
 * holds the map count seen at the last rebuild, so GetSrcRegion rebuilds only when the core's
 * count has changed.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class MDSourceMgr : SourceMgr
	{
		protected UInt32 uiLastCount;

		protected CPUMgr[] mCPUs;

		public MDSourceMgr(CPUMgr[] _CPUs)
			: base()
		{
			// MaxValue rather than 0, so IsNeedRefresh reports a change even when the core's first
			// count is 0.
			uiLastCount = UInt32.MaxValue;
			mCPUs = _CPUs;
		}

		override public void Clear()
		{
			Gens.ClearSourceMap();
			RefreshCode();
		}

		override public UInt32 FindFile(String _sFile)
		{
			unsafe
			{
				IntPtr t;
				UInt32 uiResult;

				// The path is copied into unmanaged ANSI memory for the call and freed right
				// after, so the core must not keep the pointer.
				t = Marshal.StringToHGlobalAnsi(_sFile);
				uiResult = Gens.FindSourceFile((sbyte*)t.ToPointer());

				Marshal.FreeHGlobal(t);

				return uiResult;
			}
		}

		override public UInt32 AddFile(String _sFile)
		{
			unsafe
			{
				IntPtr t;
				UInt32 uiResult;

				t = Marshal.StringToHGlobalAnsi(_sFile);
				uiResult = Gens.AddSourceFile((sbyte*)t.ToPointer());

				Marshal.FreeHGlobal(t);

				// Rebuilt at once, so mCodeFiles includes the new file without waiting for a
				// GetSrcRegion call.
				RefreshCode();

				return uiResult;
			}
		}

		[return:MarshalAs(UnmanagedType.U1)]
		override public bool IsSupportStepIn(CPUMgr _CPU)
		{
			return _CPU == mCPUs[0];
		}

		[return:MarshalAs(UnmanagedType.U1)]
		override public bool IsSupportStepOver(CPUMgr _CPU)
		{
			return _CPU == mCPUs[0];
		}

		[return:MarshalAs(UnmanagedType.U1)]
		override public bool IsSupportStepOut(CPUMgr _CPU)
		{
			return _CPU == mCPUs[0];
		}
		
		override public void StepIn(CPUMgr _CPU)
		{
			if(_CPU == mCPUs[0])
			{
				Gens.MainStepIn();
			}
		}
		
		override public void StepOver(CPUMgr _CPU)
		{
			if(_CPU == mCPUs[0])
			{
				Gens.MainStepOver();
			}
		}
		
		override public void StepOut(CPUMgr _CPU)
		{
			if(_CPU == mCPUs[0])
			{
				Gens.MainStepOut();
			}
		}

		[return:MarshalAs(UnmanagedType.U1)]
		override public bool IsSupportVar(CPUMgr _CPU)
		{
			return _CPU == mCPUs[0];
		}

		override public UInt32 GetVarIdByName(CPUMgr _CPU, String _sName)
		{
			return 0;
		}

		override public UInt32 GetVarTypeID(UInt32 _uiVarId)
		{
			return 0;
		}

		override public UInt32 []GetLocalVars(CPUMgr _CPU, UInt32 _uiAddr)
		{
			return null;
		}

		override public UInt32 []GetGlobalVars(CPUMgr _CPU)
		{
			return null;
		}

		override public String GetVarValue(UInt32 _uiVarId)
		{
			return null;
		}

		override public String GetVarType(UInt32 _uiVarId)
		{
			return null;
		}

		override public String GetVarAddress(UInt32 _uiVarId)
		{
			return null;
		}

		[return:MarshalAs(UnmanagedType.U1)]
		override protected bool IsNeedRefresh()
		{
			// Any change in the core's map count since the last RefreshCode triggers a rebuild.
			return uiLastCount != Gens.GetSourceMapCount();
		}

		/// <summary>
		/// Rebuilds the file list from the core's source map: each file's lines joined by '\n',
		/// the start of each line, and the address each line lists (0xffffffff for none).
		/// </summary>
		override protected void RefreshCode()
		{
			UInt32 uiCount = Gens.GetSourceFileCount();
			CodeFile[] pFiles = new CodeFile[uiCount];

			for (UInt32 uiFile = 0; uiFile < uiCount; uiFile++)
			{
				Gens.SourceFile pSrc = Gens.GetSourceFile(uiFile);
				CodeFile pFile = new CodeFile();
				UInt32 uiPos = 0;

				pFile.FileName = pSrc.sPath;
				pFile.Code = String.Join("\n", pSrc.sLines);
				pFile.LinesIndex = new UInt32[pSrc.sLines.Length];
				// Each LinesIndex entry is the line's start offset in Code, and the +1 counts the
				// '\n' joiner. For example, lines "ab" and "c" give offsets 0 and 3.
				for (int iLine = 0; iLine < pSrc.sLines.Length; iLine++)
				{
					pFile.LinesIndex[iLine] = uiPos;
					uiPos += (UInt32)pSrc.sLines[iLine].Length + 1;
				}
				pFile.CPU = mCPUs[0];
				pFile.MemAddrLine = pSrc.uiLineAddr;
				pFiles[uiFile] = pFile;
			}

			mCodeFiles = pFiles;
			// Read after the rebuild, so later IsNeedRefresh calls compare against this one.
			uiLastCount = Gens.GetSourceMapCount();
		}

		/// <summary>
		/// The source lines listed for an address of the main CPU: file index and lines
		/// [StartLine, EndLine) of the file list, which is brought up to date first.
		/// </summary>
		[return:MarshalAs(UnmanagedType.U1)]
		override public bool GetSrcRegion(CPUMgr _CPU, UInt32 _uiAddr, out SourceRegion _SrcInfo)
		{
			unsafe
			{
				UInt32 uiFile, uiStart, uiEnd;

				_SrcInfo = null;
				if (_CPU != mCPUs[0])
					return false;

				// Builds the list on first use, so the returned FileIndex refers into a current
				// mCodeFiles.
				if (mCodeFiles == null || IsNeedRefresh())
					RefreshCode();

				// The core fills the three locals through their addresses; on failure _SrcInfo
				// stays null.
				if (!Gens.GetSourceRegion(_uiAddr, &uiFile, &uiStart, &uiEnd))
					return false;

				_SrcInfo = new SourceRegion();
				_SrcInfo.FileIndex = uiFile;
				_SrcInfo.StartLine = uiStart;
				_SrcInfo.EndLine = uiEnd;
				return true;
			}
		}
	}
}
