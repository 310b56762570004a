/*
 * Declares the contracts a debugger front end uses to inspect an emulated machine: memory and its
 * per-position map of types, flags, labels and comments, CPU control, registers, disassembly,
 * breakpoints, input ports, tiles, sprites, source files and save states. Most members are
 * abstract; the concrete logic sits in a few places. The two callstack classes copy frames out of
 * NativeBindings. InputMgr lazily caches a device type and zeroed input values per port.
 * GroupProperties rebuilds a TextProperty tree in place between StartUpdate and EndUpdate.
 * SourceMgr refreshes its file cache before lookups, and HWFrameBuffer owns a native Render2D that
 * Dispose releases.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Per-position metadata for a Memory. The two concrete helpers derive display line counts only
	/// from GetMapType, GetLabel and GetComment, so they work for any subclass.
	/// </summary>
	public abstract class MemoryMap
	{
		public abstract string GetMapName(uint _uiPosition);
		public abstract void Clear();
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool Save(string _sMapFile);
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool Load(string _sMapFile, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _bIgnoreSrcFile);
		public abstract MapTypes GetMapType(uint _uiPosition);
		public abstract void SetMapType(uint _uiPosition, MapTypes _uiDataType);
		public abstract uint GetFlagCount();
		public abstract string GetFlagName(uint _uiFlagIndex);
		public abstract uint GetFlags(uint _uiPosition);
		public abstract void SetFlags(uint _uiPosition, uint _uiFlags);
		public abstract uint GetCommentCount();
		public abstract void FillCommentPosition(uint[] _CommentsPos);
		public abstract string GetComment(uint _uiPosition);
		public abstract void SetComment(uint _uiPosition, string _sComment);
		public abstract uint GetLabelCount();
		public abstract void FillLabelPosition(uint[] _LabelsPos);
		public abstract uint FindLabel(string _sLabelName);
		public abstract string GetLabel(uint _uiPosition);
		public abstract void SetLabel(uint _uiPosition, string _sLabelName);
		/// <summary>
		/// Lines a position takes in a listing: one for the item, one per comment line, and one
		/// more when a label exists. For example, a position with a label and the comment "a\nb"
		/// gives 1 + 1 + 1 = 3.
		/// </summary>
		public uint GetLineCountByPos(uint _uiPosition)
		{
			uint _uiLineCount;

			// SubCode positions add no lines of their own, even if a label or comment is stored
			// there.
			if (this.GetMapType(_uiPosition) == MapTypes.SubCode)
			{
				return 0;
			}

			_uiLineCount = 1 + this.GetCommentLineCount(_uiPosition);
			if (this.GetLabel(_uiPosition) != null)
			{
				_uiLineCount++;
			}

			return _uiLineCount;
		}
		/// <summary>
		/// Returns 0 for a null comment. Otherwise the result equals the number of '\n' characters:
		/// "a" and "" give 0, "a\nb" gives 1, and "\n" gives 1 through the special case below.
		/// </summary>
		public uint GetCommentLineCount(uint _uiPosition)
		{
			uint _uiLineCount;
			string _sComment;

			_sComment = this.GetComment(_uiPosition);
			if (_sComment == null)
			{
				return 0;
			}

			// Starts at 1 and adds one per newline, so a comment with n newlines reaches 1 + n
			// here.
			_uiLineCount = 1;
			for (uint _uiPos = 0; _uiPos < _sComment.Length; _uiPos++)
			{
				if (_sComment[(int)_uiPos] == '\n')
				{
					_uiLineCount++;
				}
			}

			// _sComment[0] is read only when the count is 2, so the comment has at least one
			// character and an empty string never reaches this index.
			if (_uiLineCount == 2 && _sComment[0] == '\n')
			{
				_uiLineCount = 1;
			}
			else if (_uiLineCount > 0)
			{
				_uiLineCount--;
			}

			return _uiLineCount;
		}
	}

	/// <summary>
	/// A byte-addressable area with a name, a size and an attached MemoryMap. GetByte returns an
	/// int, while SetByte takes a byte and reports success.
	/// </summary>
	public abstract class Memory
	{
		public abstract string GetName();
		public abstract int GetByte(uint _uiPosition);
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool SetByte(uint _uiPosition, byte _Value);
		public abstract uint GetSize();
		public abstract MemoryMap GetMap();
	}

	/// <summary>
	/// Plain data holder for one callstack frame. Neither callstack class in this file sets
	/// sAddInfo, so it stays null for their frames.
	/// </summary>
	public class CallInfo
	{
		private uint mdwRootAddress;
		private uint mdwCallAddress;
		private uint mdwStackPos;
		private string msDbgInfo;


		public uint uiRootAddress
		{
			get
			{
				return this.mdwRootAddress;
			}
			set
			{
				this.mdwRootAddress = value;
			}
		}

		public uint uiCallAddress
		{
			get
			{
				return this.mdwCallAddress;
			}
			set
			{
				this.mdwCallAddress = value;
			}
		}

		public uint uiStackPos
		{
			get
			{
				return this.mdwStackPos;
			}
			set
			{
				this.mdwStackPos = value;
			}
		}

		public string sAddInfo
		{
			get
			{
				return this.msDbgInfo;
			}
			set
			{
				this.msDbgInfo = value;
			}
		}
	}

	public abstract class Callstack
	{
		public abstract uint GetCallCount();
		public abstract CallInfo GetCallInfo(uint _uiIndex);
	}

	/// <summary>
	/// Reads frames from the native 65816 CPU callstack and copies each one into a new CallInfo on
	/// every request.
	/// </summary>
	public class Callstack65816 : Callstack
	{
		// Methods
		public override uint GetCallCount()
		{
			return NativeBindings.snes_cpu_callstack_size();
		}

		/// <summary>
		/// Entry 0 is the outermost frame; an index at or past the call count yields null.
		/// </summary>
		public unsafe override CallInfo GetCallInfo(uint _uiIndex)
		{
			if (_uiIndex < this.GetCallCount())
			{
				// The native call fills this stack-allocated struct through its address; the
				// unsafe modifier on the method permits the & operator.
				StackInfo info;
				NativeBindings.snes_cpu_callstack_get(_uiIndex, &info);
				return new CallInfo
				{
					uiRootAddress = info.uiRootAddress,
					uiCallAddress = info.uiCallAddress,
					uiStackPos = info.uiStackPos
				};
			}
			return null;
		}
	}

	/// <summary>
	/// Reads frames from the native 68000 callstack. A frame's call address and stack position are
	/// taken from the previous entry.
	/// </summary>
	public class Callstack68000 : Callstack
	{
		// Methods
		public override uint GetCallCount()
		{
			return NativeBindings.m68k_cpu_callstack_size();
		}

		public unsafe override CallInfo GetCallInfo(uint _uiIndex)
		{
			if (_uiIndex < this.GetCallCount())
			{
				CallInfo info;
				// The native side returns a pointer into its own table, so fields are copied out
				// right away rather than keeping the pointer.
				Gens.CallInformation* pInfo = NativeBindings.m68k_cpu_callstack_get(_uiIndex);
				info = new CallInfo
				{
					uiRootAddress = pInfo->uiRootAddr
				};
				// For index i > 0, the call address and stack position come from entry i - 1,
				// while the root address comes from entry i.
				if (_uiIndex > 0)
				{
					Gens.CallInformation* pCallerInfo = NativeBindings.m68k_cpu_callstack_get(_uiIndex - 1);
					info.uiCallAddress = pCallerInfo->uiCallAddr;
					// Masking keeps only the low 24 bits, e.g. 0xFFFF1234 becomes 0x00FF1234.
					info.uiStackPos = pCallerInfo->uiStackAddr & 0xffffff;
					return info;
				}
				// Entry 0 has no earlier entry, so it reports its own root address as the call
				// address and a stack position of 0.
				info.uiCallAddress = info.uiRootAddress;
				info.uiStackPos = 0;
				return info;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Named settings page; Settings exposes a list of these by index.
	/// </summary>
	public abstract class SettingPage
	{
		public String Name = "";
		public SettingPage(String _Name)
		{
			this.Name = _Name;
		}
	}
	
	/// <summary>
	/// Subclasses fill mPages; the two accessors read it directly and never allocate it.
	/// </summary>
	public abstract class Settings
	{
		protected SettingPage[] mPages;
		
		public uint GetCategoryCount()
		{
			return (uint)this.mPages.Length;
		}

		public SettingPage GetCategoryPage(int _iIndex)
		{
			// An index at or past the page count returns null instead of throwing.
			if (_iIndex < this.mPages.Length)
			{
				return this.mPages[_iIndex];
			}
			
			return null;
		}
	}
	
	/// <summary>
	/// Keeps, per port, the connected device type and an array of float input values sized for that
	/// device. Every public method builds both caches on first use, so call order does not matter.
	/// </summary>
	public abstract class InputMgr
	{
		/// <summary>
		/// Device type index for each port, built lazily from GetDeviceOnPort.
		/// </summary>
		private int[]     miPortConnected;
		/// <summary>
		/// Current input values per port; each inner array has GetDeviceInputCount(device) entries
		/// and starts at zero.
		/// </summary>
		private float[][] mPortInput;

		public abstract int GetPortCount();
		public abstract String GetPortName(int _iPortIndex);
		
		public abstract int GetDeviceTypeCount();
		public abstract String GetDeviceTypeName(int _iDeviceTypeIndex);
		
		public abstract int GetDeviceInputCount(int _iDeviceTypeIndex);
		
		public abstract String GetDeviceInputName(int _iDeviceTypeIndex, int _iPortInputIndex);
		
		public virtual int GetDeviceOnPort(int _iPortIndex)
		{
			int iPortCount = this.GetPortCount(), iIndex;

			if (this.miPortConnected == null)
			{
				// The array is stored before the loop, so the nested GetDeviceOnPort call skips
				// this block. In the base class that nested call returns the 0 already stored, so
				// every port starts on device type 0 unless an override answers differently.
				this.miPortConnected = new int[iPortCount];
				iIndex = 0;
				if (0 < iPortCount)
				{
					do
					{
						this.miPortConnected[iIndex] = GetDeviceOnPort(iIndex);
						iIndex++;
					} while (iIndex < iPortCount);
				}
			}
			
			// In the base class the nested call above already allocates these arrays, sized for
			// device type 0 on every port. This block then only runs when that has not happened.
			if(this.mPortInput == null)
			{
				this.mPortInput = new float[iPortCount][];
				
				for(iIndex = 0; iIndex < iPortCount; iIndex++)
				{
					this.mPortInput[iIndex] = new float[this.GetDeviceInputCount(this.miPortConnected[iIndex])];
				}
			}
			
			// A port index at or past the port count returns device type 0.
			if (_iPortIndex < miPortConnected.Length)
			{
				return miPortConnected[_iPortIndex];
			}

			return 0;
		}

		/// <summary>
		/// Changes the device on a port and discards that port's input values. Out-of-range ports
		/// are ignored.
		/// </summary>
		public virtual void SetDeviceOnPort(int _iPortIndex, int _iDeviceTypeIndex)
		{
			int iPortCount = this.GetPortCount(), iIndex;

			if (this.miPortConnected == null)
			{
				this.miPortConnected = new int[iPortCount];
				iIndex = 0;
				if (0 < iPortCount)
				{
					do
					{
						miPortConnected[iIndex] = GetDeviceOnPort(iIndex);
						iIndex++;
					} while (iIndex < iPortCount);
				}
			}

			if (this.mPortInput == null)
			{
				this.mPortInput = new float[iPortCount][];

				for (iIndex = 0; iIndex < iPortCount; iIndex++)
				{
					mPortInput[iIndex] = new float[this.GetDeviceInputCount(miPortConnected[iIndex])];
				}
			}

			if (_iPortIndex < miPortConnected.Length)
			{
				miPortConnected[_iPortIndex] = _iDeviceTypeIndex;

				// Reset value.
				mPortInput[_iPortIndex] = new float[this.GetDeviceInputCount(_iDeviceTypeIndex)];
			}
		}

		/// <summary>
		/// Returns the stored value, or 0f when the port or input index is past the cached arrays.
		/// </summary>
		public virtual float GetInputOnPort(int _iPortIndex, int iInputIndex)
		{
			int iPortCount = this.GetPortCount(), iIndex;

			if (this.miPortConnected == null)
			{
				this.miPortConnected = new int[iPortCount];
				iIndex = 0;
				if (0 < iPortCount)
				{
					do
					{
						miPortConnected[iIndex] = GetDeviceOnPort(iIndex);
						iIndex++;
					} while (iIndex < iPortCount);
				}
			}

			if (this.mPortInput == null)
			{
				this.mPortInput = new float[iPortCount][];

				for (iIndex = 0; iIndex < iPortCount; iIndex++)
				{
					this.mPortInput[iIndex] = new float[this.GetDeviceInputCount(this.miPortConnected[iIndex])];
				}
			}

			if (_iPortIndex < miPortConnected.Length)
			{
				if (iInputIndex < mPortInput[_iPortIndex].Length)
				{
					return mPortInput[_iPortIndex][iInputIndex];
				}
			}

			return 0f;
		}
		   
		/// <summary>
		/// Stores a value only when both indexes fall inside the cached arrays; other writes are
		/// dropped without error.
		/// </summary>
		public virtual void SetInputOnPort(int _iPortIndex, int _iInputIndex, float _fValue)
		{
			int iPortCount = this.GetPortCount(), iIndex;

			if (this.miPortConnected == null)
			{
				this.miPortConnected = new int[iPortCount];
				iIndex = 0;
				if (0 < iPortCount)
				{
					do
					{
						miPortConnected[iIndex] = GetDeviceOnPort(iIndex);
						iIndex++;
					} while (iIndex < iPortCount);
				}
			}

			if (this.mPortInput == null)
			{
				this.mPortInput = new float[iPortCount][];

				for (iIndex = 0; iIndex < iPortCount; iIndex++)
				{
					this.mPortInput[iIndex] = new float[this.GetDeviceInputCount(this.miPortConnected[iIndex])];
				}
			}

			if (_iPortIndex < miPortConnected.Length)
			{
				if (_iInputIndex < mPortInput[_iPortIndex].Length)
				{
					mPortInput[_iPortIndex][_iInputIndex] = _fValue;
				}
			}
		}
	}

	/// <summary>
	/// Registers are named, indexed and read or written as strings, so parsing and formatting are
	/// left to each implementation.
	/// </summary>
	public abstract class Registers
	{
		public abstract int GetRegisterCount();
		public abstract String GetRegisterName(int _iRegisterIndex);
		public abstract String GetRegisterValue(int _iRegisterIndex);
		public abstract void SetRegisterValue(int _iIndex, String _Value);
		public abstract uint GetRunningAddr();
		public abstract uint GetStackAddr();
	}

	/// <summary>
	/// _uiFlag is passed through unchanged to text, size and operand queries at a position.
	/// GetResultOperand reports success and returns the operand through _uiValue.
	/// </summary>
	public abstract class Diassembler
	{
		public abstract String GetOpcodeText(Memory _pMem, uint _uiPosition, uint _uiFlag);
		public abstract uint GetOpcodeSize(Memory _pMem, uint _uiPosition, uint _uiFlag);
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool GetResultOperand(Memory _pMem, uint _uiPosition, uint _uiFlag, uint _iOperandIndex, out uint _uiValue);
		
		public abstract EndiannessTypes GetEndiannessType();
		public abstract uint GetWordSize();
		public abstract uint GetLongSize();

		// FormatedText functions.
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool IsSupportFormatedText();
		public abstract String GetOpcodeFormatedText(Memory _pMem, uint _uiPosition, uint _uiFlag);

		// Dump functions.
		public abstract uint GetDumpFormatCount();
		public abstract String GetDumpFormatName(uint _uiIndex);
		public abstract void DumpFormat(uint _uiIndex, Memory _pMem, uint _uiStartPosition, uint _uiEndPosition, String _sFile);
	}

	/// <summary>
	/// Writes a memory range to a file and compiles a file back into memory, each reporting success
	/// as a bool.
	/// </summary>
	public abstract class AssemblerPatcher
	{
		public abstract String GetName();
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool DumpToFile(Memory _Memory, uint _uiStartPosition, uint _uiEndPosition, String _sFile);
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool CompileFileAndPatch(String _sFile, Memory _Memory);
	}

	/// <summary>
	/// Entry point for one CPU: gives access to its bus memory, registers, disassembler, callstack
	/// and patchers, and performs stepping.
	/// </summary>
	public abstract class CPUMgr
	{
		public abstract String GetName();
		public abstract Memory GetBusMem();
		public abstract Registers GetRegisters();
		public abstract Diassembler GetDiasm();
		public abstract Callstack GetCallstack();
		public abstract AssemblerPatcher[] GetAsmPatcher();
		public abstract uint GetValidStep(); // returns: uint32_t
		public abstract void StepIn();
		public abstract void StepOut();
		public abstract void StepOver();
		
	}
	
	/// <summary>
	/// A range Start..End in one Memory, with independent execute, read and write triggers.
	/// </summary>
	public class Breakpoint
	{
		public bool Enabled;
		public Memory Zone;
		
		public uint Start;
		public uint End;

		public bool Exec;
		public bool Read;
		public bool Write;
		
		public Breakpoint(Memory _Zone, uint _uiStart, uint _uiEnd, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _bExec, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _bRead, [MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool _bWrite)
		{
			// New breakpoints start enabled.
			this.Enabled = true;
			this.Zone = _Zone;
			this.Start = _uiStart;
			this.End = _uiEnd;
			this.Exec = _bExec;
			this.Read = _bRead;
			this.Write = _bWrite;
		}
	}

	/// <summary>
	/// Breakpoints are set and returned as a whole array.
	/// </summary>
	public abstract class BreakpointMgr
	{
		public abstract void SetBreakpoint(Breakpoint[] _Breakpoints);
		public abstract Breakpoint[] GetBreakpoint();
	}

    /// <summary>
    /// Node in a name/value tree. UpdateCount is the number of children already reused in the
    /// current rebuild pass.
    /// </summary>
    public class TextProperty
    {
        // Fields
        private string msName;
        private string msValue;
        public int UpdateCount;

        // Methods
        public TextProperty(string _Name, string _Value, TextProperty _Parent)
        {
            this.Parent = _Parent;
            this.Childs = new System.Collections.Generic.List<TextProperty>();
            this.msName = _Name;
            this.msValue = _Value;
        }

        // Properties
        public string Name
        {
            get
            {
                return this.msName;
            }
            set
            {
                this.msName = value;
            }
        }

        public string Value
        {
            get
            {
                return this.msValue;
            }
            set
            {
                this.msValue = value;
            }
        }

        /// <summary>
        /// Reuses the child at position UpdateCount by overwriting its name and value, or appends a
        /// new child when that position does not exist yet. A reused child keeps its own Childs
        /// list, so deeper nodes can be reused too. For example, with 3 existing children and 2 Add
        /// calls, UpdateCount ends at 2 and the third child waits to be trimmed.
        /// </summary>
        public TextProperty Add(string _sName, string _sValue)
        {
            TextProperty child;
            int iIndex = this.UpdateCount;

            if (iIndex < this.Childs.Count)
            {
                child = this.Childs[iIndex];
                child.msName = _sName;
                child.msValue = _sValue;
            }
            else
            {
                child = new TextProperty(_sName, _sValue, this);
                this.Childs.Add(child);
            }
            this.UpdateCount++;
            return child;
        }

        // Fields
        public System.Collections.Generic.List<TextProperty> Childs;
        public TextProperty Parent;
    }

    /// <summary>
    /// Rebuilds a property tree without reallocating unchanged nodes. The required order is
    /// StartUpdate, then Add calls (top-level and on returned nodes), then EndUpdate.
    /// </summary>
    public abstract class GroupProperties
    {
        // Fields
        private int miUpdateCount;
        private System.Collections.Generic.List<TextProperty> mCurrentList;

        // Methods
        public abstract string GetTitles();
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public abstract bool IsNeedRefresh();
        public abstract System.Collections.Generic.List<TextProperty> GetProperties();
        /// <summary>
        /// Resets every cursor in the tree to zero so the next Add calls overwrite existing nodes
        /// from the start. The list is created on the first call, and EndUpdate and Add need it to
        /// exist.
        /// </summary>
        protected void StartUpdate()
        {
            this.miUpdateCount = 0;
            if (this.mCurrentList == null)
            {
                this.mCurrentList = new System.Collections.Generic.List<TextProperty>();
            }
            foreach (TextProperty property in this.mCurrentList)
            {
                property.UpdateCount = 0;
                foreach (TextProperty pChild in property.Childs)
                {
                    this.ClearUpdateCount(pChild);
                }
            }
        }
        /// <summary>
        /// Trims nodes that were not re-added in this pass, first at the top level and then
        /// recursively in each child list. The same list instance is returned on every pass, so
        /// anyone holding it sees later rebuilds.
        /// </summary>
        protected System.Collections.Generic.List<TextProperty> EndUpdate()
        {
            int iUpdated;
            if (this.miUpdateCount < this.mCurrentList.Count)
            {
                iUpdated = this.miUpdateCount;
                this.mCurrentList.RemoveRange(iUpdated, this.mCurrentList.Count - iUpdated);
            }
            foreach (TextProperty pProperty in this.mCurrentList)
            {
                if (pProperty.UpdateCount < pProperty.Childs.Count)
                {
                    iUpdated = pProperty.UpdateCount;
                    pProperty.Childs.RemoveRange(iUpdated, pProperty.Childs.Count - iUpdated);
                }
                foreach (TextProperty pChild in pProperty.Childs)
                {
                    this.ResizeChild(pChild);
                }
            }
            return this.mCurrentList;
        }
        /// <summary>
        /// Top-level counterpart of TextProperty.Add. New nodes get a null Parent.
        /// </summary>
        protected TextProperty Add(string _sName, string _sValue)
        {
            TextProperty property;
            int iIndex = this.miUpdateCount;
            if (iIndex < this.mCurrentList.Count)
            {
                property = this.mCurrentList[iIndex];
                property.Name = _sName;
                property.Value = _sValue;
            }
            else
            {
                property = new TextProperty(_sName, _sValue, null);
                this.mCurrentList.Add(property);
            }
            this.miUpdateCount++;
            return property;
        }
        /// <summary>
        /// Recursively zeroes the cursor of a node and all of its descendants.
        /// </summary>
        private void ClearUpdateCount(TextProperty _Property)
        {
            _Property.UpdateCount = 0;
            foreach (TextProperty current in _Property.Childs)
            {
                this.ClearUpdateCount(current);
            }
        }
        /// <summary>
        /// Removes children past the node's UpdateCount, then recurses into those that remain.
        /// </summary>
        private void ResizeChild(TextProperty _Property)
        {
            int iUpdated;
            if (_Property.UpdateCount < _Property.Childs.Count)
            {
                iUpdated = _Property.UpdateCount;
                _Property.Childs.RemoveRange(iUpdated, _Property.Childs.Count - iUpdated);
            }
            foreach (TextProperty current in _Property.Childs)
            {
                this.ResizeChild(current);
            }
        }
    }

	/// <summary>
	/// Palette and context information for tile views; colors are addressed by palette and color
	/// index within GetPaletteGridSize.
	/// </summary>
	public abstract class TileInfo
	{
		public abstract int GetContextCount();
		public abstract String GetContext(int _uiIndex);
		public abstract String GetContextName(int _uiIndex);
		public abstract System.Drawing.Size GetPaletteGridSize();
		public abstract System.Drawing.Color GetPaletteColor(int _iPalette, int _iColorIndex);
	}

	/// <summary>
	/// Each tile map is addressed by index and has its own size, tile size, info text and a 2D uint
	/// visual map.
	/// </summary>
	public abstract class TilesMapMgr
	{
		public abstract int GetMapCount();
		public abstract String GetTileMapName(int _iIndex);
		public abstract System.Drawing.Size GetMapSize(int _iIndex);
		public abstract uint[,] GetVisualMap(int _iIndex);
		public abstract String GetMapInfo(int _iIndex);
		
		public abstract System.Drawing.Size GetTileSize(int _iIndex);
	}

	public unsafe partial class HWFrameBuffer : IDisposable
	{
		/// <summary>
		/// Native renderer owned by this object. It is created in the constructor and destroyed and
		/// deleted only by Close.
		/// </summary>
		private Render2D* mpRender;
		/// <summary>
		/// When set, Render calls EndPixelUpdate before drawing.
		/// </summary>
		private bool mbValidBuffer;
		private UInt32[,] mBuffer;
		private UInt32* mpRawBuffer;
		private UInt32 muiPitch;

		public HWFrameBuffer()
		{
			bool bNotContructed = true;
			// The native renderer is allocated with raw new and then constructed by the NativeBindings
			// call; the finally block frees the memory only if that construction throws.
			Render2D* pNewRender = (Render2D*)NativeBindings.@new(61452);
			try
			{
				// If the raw allocation returns null, mpRender stays null, and Close later does
				// nothing.
				if (pNewRender != null)
				{
					mpRender = NativeBindings.render2d_construct(pNewRender, Render2D.RenderTypes.x00_d3D9);
					bNotContructed = false;
				}
				else
				{
					mpRender = null;
					bNotContructed = false;
				}
			}
			finally
			{
				if (bNotContructed)
				{
					NativeBindings.delete((void*)pNewRender);
				}
			}

			this.mbValidBuffer = false;
			this.mBuffer = null;
		}

		/// <summary>
		/// Destroys the native object before freeing its memory, then nulls the pointer so a second
		/// call does nothing.
		/// </summary>
		private void Close()
		{
			if (mpRender != null)
			{
				NativeBindings.render2d_destruct(mpRender);
				NativeBindings.delete((void*)mpRender);
				mpRender = null;
			}
		}

		/// <summary>
		/// Each managed enum is cast to its Render2D counterpart, so the two must match by
		/// underlying value.
		/// </summary>
		public void SetRenderQuadMode(QuadRenderModes _QuadMode)
		{
			NativeBindings.render2d_set_quad_mode(this.mpRender, (Render2D.QuadRenderModes)_QuadMode);
		}

		public void SetAspectRatio(AspectRatio _KeepAspectRatio, ResizeTypes _iMaxType)
		{
			NativeBindings.render2d_set_aspect_ratio(this.mpRender, (Render2D.AspectRatio)_KeepAspectRatio, (Render2D.ResizeTypes)_iMaxType);
		}

		public void SetAlign(HAlign _iHAlign, VAlign _iVAlign)
		{
			NativeBindings.render2d_set_align(this.mpRender, (Render2D.HAlign)_iHAlign, (Render2D.VAlign)_iVAlign);
		}

		public void SetSize(int _iWidth, int _iHeight)
		{
			NativeBindings.render2d_set_size(this.mpRender, _iWidth, _iHeight);
		}

		/// <summary>
		/// The ANSI copy lives in unmanaged memory only for the duration of the native call, so the
		/// native side cannot keep the pointer.
		/// </summary>
		public void SetFont(string _sFontFile, UInt32 _uiSize)
		{
			IntPtr _pFontFile = Marshal.StringToHGlobalAnsi(_sFontFile);
			sbyte* pFontFile = (sbyte*)_pFontFile.ToPointer();
			NativeBindings.render2d_set_font(this.mpRender, pFontFile, _uiSize);
			Marshal.FreeHGlobal(_pFontFile);
		}

		/// <summary>
		/// Reading Control.Handle creates the window handle if it does not exist yet, so the
		/// control need not be shown first.
		/// </summary>
		public void Init(System.Windows.Forms.Control _pHwnd, int _iWidth, int _iHeight, AspectRatio _KeepAspectRatio, ResizeTypes _iMaxType, HAlign _iHAlign, VAlign _iVAlign)
		{
			HWND__* pHwnd = (HWND__*)_pHwnd.Handle.ToPointer();
			NativeBindings.render2d_init(this.mpRender, pHwnd, _iWidth, _iHeight, (Render2D.AspectRatio)_KeepAspectRatio, (Render2D.ResizeTypes)_iMaxType, (Render2D.HAlign)_iHAlign, (Render2D.VAlign)_iVAlign);
		}

		public void Init(System.Windows.Forms.Control _pHwnd)
		{
			NativeBindings.render2d_init(mpRender, (HWND__*)_pHwnd.Handle.ToPointer());
		}

		public void Terminate()
		{
			NativeBindings.render2d_terminate(this.mpRender);
		}

		/// <summary>
		/// Pending pixel changes are flushed first, so the native render sees the latest buffer.
		/// </summary>
		public void Render()
		{
			if (mbValidBuffer)
			{
				EndPixelUpdate();
			}
			
			NativeBindings.render2d_render(this.mpRender);
		}

		public void Clear(UInt32 _ClearColor)
		{
			NativeBindings.render2d_clear(this.mpRender, _ClearColor);
		}

		public void ClearText()
		{
			NativeBindings.render2d_clear_text(this.mpRender);
		}
		
		/// <summary>
		/// Draws text at a pixel position with a packed color, using the same temporary ANSI copy
		/// as SetFont.
		/// </summary>
		public void Print(UInt32 _uiX, UInt32 _uiY, UInt32 _uiColor, String _sText)
		{
			IntPtr _pText = Marshal.StringToHGlobalAnsi(_sText);
			sbyte* pText = (sbyte*)_pText.ToPointer();
			NativeBindings.render2d_print(this.mpRender, _uiX, _uiY, _uiColor, pText);
			Marshal.FreeHGlobal(_pText);
		}

		public System.Drawing.Size Size
		{
			get
			{
				// Width and height are read from the native renderer on each access; nothing is
				// cached here.
				System.Drawing.Size Size = new System.Drawing.Size(NativeBindings.render2d_get_width(this.mpRender), NativeBindings.render2d_get_height(this.mpRender));
				return Size;
			}
			set
			{
				NativeBindings.render2d_set_size(this.mpRender, value.Width, value.Height);
			}
		}

		public float OffsetX
		{
			get
			{
				return NativeBindings.render2d_get_offset_x(this.mpRender);
			}
			set
			{
				NativeBindings.render2d_set_offset_x(this.mpRender, value);
			}
		}
		
		public float OffsetY
		{
			get
			{
				return NativeBindings.render2d_get_offset_y(this.mpRender);
			}
			set
			{
				NativeBindings.render2d_set_offset_y(this.mpRender, value);
			}
		}
		
		public float OffsetZ
		{
			get
			{
				return NativeBindings.render2d_get_offset_z(this.mpRender);
			}
			set
			{
				NativeBindings.render2d_set_offset_z(this.mpRender, value);
			}
		}

		/// <summary>
		/// Exposed as ValueType: the getter boxes a System.Drawing.Color, and the setter casts
		/// back, so any other value type throws InvalidCastException. The color is stored as packed
		/// ARGB, e.g. opaque red is 0xFFFF0000.
		/// </summary>
		public System.ValueType ClearColor
		{
			get
			{
				return System.Drawing.Color.FromArgb((int)NativeBindings.render2d_get_clear_color(mpRender));
			}
			set
			{
				NativeBindings.render2d_set_clear_color(mpRender, (uint)((System.Drawing.Color)value).ToArgb());
			}
		}
		
		/// <summary>
		/// Get and set both go straight to the native renderer.
		/// </summary>
		public bool IsNeedClamp
		{
			[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get
			{
				return NativeBindings.render2d_is_need_clamp(mpRender);
			}
			[param: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set
			{
				NativeBindings.render2d_set_need_clamp(mpRender, value);
			}
		}

		#region Destructor
		
		/// <summary>
		/// Only the disposing path releases the native renderer.
		/// </summary>
		protected virtual void Dispose([MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.Close();
			}
		}
		
		public void Dispose()
		{
			// Call the overloaded Dispose method with
			// disposing set to true.
			Dispose(true);

			// Keep the CLI from finalizing the object, thus
			// avoiding any potential exceptions.
			GC.SuppressFinalize(this);
		}
		
		#endregion
	}

	public abstract class Sprite
	{
		public abstract System.Drawing.Size GetSize();
		public abstract void RenderSprite(HWFrameBuffer _Buffer);
		public abstract String GetPropertyValue(int _iIndex);
	}

	/// <summary>
	/// Property names and visibility are defined once per manager, while each Sprite supplies its
	/// own value for a property index.
	/// </summary>
	public abstract class SpriteMgr
	{
		public abstract int GetSpriteCount();
		public abstract Sprite GetSprite(int _iIndex);
		
		public abstract int GetPropertiesCount();
		public abstract String GetPropertyName(int _iIndex);
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool IsPropertyVisibleOnList(int _iIndex);
	}

	/// <summary>
	/// LinesIndex holds the character offset in Code where each line starts, as GetCodeLine and
	/// GetCodeBlock read it.
	/// </summary>
	public class CodeFile
	{
		public String FileName;
		public String Code;
		public uint[] LinesIndex;
		public CPUMgr CPU;
		public uint[] MemAddrLine;
	}

	/// <summary>
	/// A line range in one code file. GetCodeBlock treats StartLine as inclusive and EndLine as
	/// exclusive.
	/// </summary>
	public class SourceRegion
	{
		public uint FileIndex;
		public uint StartLine;
		public uint EndLine;
	}
	
	/// <summary>
	/// Tree of displayed variables; Childs holds nested members.
	/// </summary>
	public class Var
	{
		public String Name;
		public String Type;
		public String Value;
		public String Address;

		public Var[] Childs;
	}

	public class VarType
	{
	}

	/// <summary>
	/// Caches code files in mCodeFiles and refreshes them when the cache is null or IsNeedRefresh
	/// returns true. GetCodeBlock and GetCodeLine read the cache without refreshing, so they rely
	/// on an earlier FindFile, GetFileCount or GetFile call having filled it.
	/// </summary>
	public abstract class SourceMgr
	{
		protected CodeFile[] mCodeFiles;
		
		public abstract void Clear();
		public abstract uint FindFile(String _sFile);
		public abstract uint AddFile(String _sFile);
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool GetSrcRegion(CPUMgr _CPU, uint _uiAddr, out SourceRegion _SrcInfo);
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected abstract bool IsNeedRefresh();
		protected abstract void RefreshCode();
	
		/// <summary>
		/// Matches by reference, since CodeFile does not overload ==. Returns 0xffffffff when no
		/// file matches. Each GetFile call in the loop checks IsNeedRefresh again.
		/// </summary>
		public uint FindFile(CodeFile _File)
		{
			uint uiNbFile;
			uint uiIndex;
			
			if (this.mCodeFiles == null || this.IsNeedRefresh())
			{
				this.RefreshCode();
			}
			
			uiNbFile = (uint)this.mCodeFiles.Length;
			for (uiIndex = 0; uiIndex < uiNbFile; uiIndex++)
			{
				if(this.GetFile(uiIndex) == _File)
				{
					return uiIndex;
				}
			}
			
			return 0xffffffff;
		}

		public uint GetFileCount()
		{
			if (this.mCodeFiles == null || this.IsNeedRefresh())
			{
				this.RefreshCode();
			}

			return (uint)this.mCodeFiles.Length;
		}
		
		public CodeFile GetFile(uint _uiFileIndex)
		{
			if (this.mCodeFiles == null || this.IsNeedRefresh())
			{
				this.RefreshCode();
			}

			// RefreshCode may leave the cache null, in which case no file is returned.
			if(this.mCodeFiles == null)
			{
				return null;
			}
			
			if (_uiFileIndex < this.mCodeFiles.Length)
			{
				return this.mCodeFiles[_uiFileIndex];
			}

			return null;
		}

		/// <summary>
		/// For example, with LinesIndex {0,10,25}, Code of length 40, StartLine 1 and EndLine 3,
		/// the start is 10 and the end falls back to 40, giving Substring(10, 30). It returns null
		/// when StartLine &gt;= EndLine or the file index is out of range.
		/// </summary>
		public String GetCodeBlock(SourceRegion _Src)
		{
			uint uiEndPos, uiStartPos, uiLineIndex;
			uint[] LinesIndex;

			CodeFile[] pCodeFiles = this.mCodeFiles;
			CodeFile File;
			CodeFile LineFile;
			uint[] LineIndex;
			uint EndLine;

			// File exist ?
			if (_Src.FileIndex < pCodeFiles.Length)
			{
				uiLineIndex = _Src.StartLine;
				if (uiLineIndex < _Src.EndLine)
				{
					File = pCodeFiles[_Src.FileIndex];
					
					LinesIndex = File.LinesIndex;
					if (uiLineIndex < LinesIndex.Length)
					{
						uiStartPos = LinesIndex[uiLineIndex];
					}
					else
					{
						// A start line past the table starts at the end of the code.
						uiStartPos = (uint)File.Code.Length;
					}
					
					LineFile = this.mCodeFiles[_Src.FileIndex];
					LineIndex = LineFile.LinesIndex;

					EndLine = _Src.EndLine;
					if (EndLine < LineIndex.Length)
					{
						uiEndPos = LineIndex[EndLine];
					}
					else
					{
						uiEndPos = (uint)LineFile.Code.Length;
					}
					
					return mCodeFiles[_Src.FileIndex].Code.Substring((int)uiStartPos, (int)(uiEndPos - uiStartPos));
				}
			}

			return null;
		}

		public String GetCodeLine(uint _uiFileIndex, uint _uiLineIndex)
		{
			uint uiEndPos, uiStartPos;
			CodeFile[] pCodeFiles = this.mCodeFiles;
			CodeFile pCurrentCodeFile = null;

			// File exist ?
			if (_uiFileIndex < pCodeFiles.Length)
			{
				CodeFile pCodeFile = pCodeFiles[_uiFileIndex];
				uint[] LinesIndex = pCodeFile.LinesIndex;
				int iLineLength = LinesIndex.Length;

				// End pos
				if (_uiLineIndex < iLineLength)
				{
					if (_uiLineIndex + 1 < iLineLength)
					{
						// Stops one character before the next line's start, dropping the character
						// just before it.
						uiEndPos = LinesIndex[_uiLineIndex + 1] - 1;
					}
					else
					{
						uiEndPos = (uint)pCodeFile.Code.Length;
					}

					pCurrentCodeFile = mCodeFiles[_uiFileIndex];
					uiStartPos = pCurrentCodeFile.LinesIndex[_uiLineIndex];
					
					return pCurrentCodeFile.Code.Substring((int)uiStartPos, (int)(uiEndPos - uiStartPos));
				}
			}

			return null;
		}

		/// <summary>
		/// Source-level stepping and variables are off by default; subclasses opt in by overriding
		/// these queries together with the matching actions.
		/// </summary>
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool IsSupportStepIn(CPUMgr _CPU)
		{
			return false;
		}
		
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool IsSupportStepOver(CPUMgr _CPU)
		{
			return false;
		}
		
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool IsSupportStepOut(CPUMgr _CPU)
		{
			return false;
		}
		
		public virtual void StepIn(CPUMgr _CPU)
		{
		}
		
		public virtual void StepOver(CPUMgr _CPU)
		{
		}
		
		public virtual void StepOut(CPUMgr _CPU)
		{
		}

		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool IsSupportVar(CPUMgr _CPU)
		{
			return false;
		}

		/// <summary>
		/// Defaults return 0 or null, so callers must handle a missing id or value when the source
		/// manager does not support variables.
		/// </summary>
		public virtual uint GetVarIdByName(CPUMgr _CPU, String _sName)
		{
			return 0;
		}

		public virtual uint[] GetLocalVars(CPUMgr _CPU, uint _uiAddr)
		{
			return null;
		}
		
		public virtual uint[] GetGlobalVars(CPUMgr _CPU)
		{
			return null;
		}

		public virtual String GetVarValue(uint _uiVarId)
		{
			return null;
		}

		public virtual String GetVarAddress(uint _uiVarId)
		{
			return null;
		}

		public virtual uint GetVarTypeID(uint _uiVarId)
		{
			return 0;
		}

		public virtual String GetVarType(uint _uiVarTypeId)
		{
			return null;
		}
	}

	/// <summary>
	/// Stores and restores a CPU state snapshot. GetData returns the raw bytes and writes their
	/// length through _uiSize.
	/// </summary>
	public abstract class SaveState
	{
		public abstract String GetSaveInfo();
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool RestoreState();
		[return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public abstract bool StoreCurrentState();
		
		protected abstract unsafe Byte * GetData(uint* _uiSize);
	}
}
