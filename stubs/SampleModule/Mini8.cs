// Stand-in for an external emulator module (the native module DLLs the debugger loaded through
// EmulatorModuleAPI): the machine of "Mini8", a plain 8-bit console made up for it.
// Bus of 64 KiB: ROM $0000-$7FFF (the cartridge file), RAM $8000-$EFFF (the stack is its page
// $E000-$E0FF), VRAM $F000-$F0FF (32 tiles of 8x8 pixels, 1 bit per pixel, shown as a screen of
// 8x4 tiles), IO $FF00 (joypad bits) and $FF01 (beeper timer, counted down once a frame). The CPU
// has PC, A and S and six opcodes (LDA #, STA, JMP, JSR, RTS, NOP); any other byte is data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Mini8
{
	/// <summary>
	/// One memory of the machine: a window of a byte array, with the code/data map, labels,
	/// comments and break map the debugger stores on it.
	/// </summary>
	unsafe class Mini8Memory
	{
		public const byte BREAK_EXEC = 1, BREAK_READ = 2, BREAK_WRITE = 4;

		public string sName;
		public byte[] aData;
		public int iOffset, iSize;
		public bool bHasMap;
		public uint[] aTypes, aFlags;
		public byte[] aBreak;
		public SortedDictionary<uint, IntPtr> rLabels = new SortedDictionary<uint, IntPtr>();
		public SortedDictionary<uint, IntPtr> rComments = new SortedDictionary<uint, IntPtr>();

		public Mini8Memory(string _sName, byte[] _aData, int _iOffset, int _iSize, bool _bHasMap)
		{
			sName = _sName;
			aData = _aData;
			iOffset = _iOffset;
			iSize = _iSize;
			bHasMap = _bHasMap;
			aBreak = new byte[_iSize];
			if (_bHasMap)
			{
				aTypes = new uint[_iSize];
				aFlags = new uint[_iSize];
			}
		}

		/// <summary>
		/// Positions wrap around the memory, as a 16-bit address does on the bus.
		/// </summary>
		public byte Read(uint _uiPos)
		{
			return aData[iOffset + (int)(_uiPos % (uint)iSize)];
		}

		public void Write(uint _uiPos, byte _Value)
		{
			aData[iOffset + (int)(_uiPos % (uint)iSize)] = _Value;
		}

		/// <summary>
		/// Labels and comments are kept as ANSI strings; a null text removes the entry.
		/// </summary>
		public static void SetText(SortedDictionary<uint, IntPtr> _rTexts, uint _uiPos, string _sText)
		{
			IntPtr pOld;
			if (_rTexts.TryGetValue(_uiPos, out pOld))
			{
				Marshal.FreeHGlobal(pOld);
				_rTexts.Remove(_uiPos);
			}
			if (_sText != null)
				_rTexts[_uiPos] = Marshal.StringToHGlobalAnsi(_sText);
		}

		public void ClearMap()
		{
			if (!bHasMap)
				return;
			Array.Clear(aTypes, 0, iSize);
			Array.Clear(aFlags, 0, iSize);
			foreach (uint uiPos in new List<uint>(rLabels.Keys))
				SetText(rLabels, uiPos, null);
			foreach (uint uiPos in new List<uint>(rComments.Keys))
				SetText(rComments, uiPos, null);
		}

		/// <summary>
		/// Map file: the positions with a type or flags, then the labels, then the comments.
		/// </summary>
		public bool SaveMap(string _sFile)
		{
			try
			{
				using (BinaryWriter rWriter = new BinaryWriter(File.Create(_sFile)))
				{
					rWriter.Write("Mini8 map");
					List<uint> rUsed = new List<uint>();
					for (uint ui = 0; ui < (uint)iSize; ++ui)
						if (aTypes[ui] != 0 || aFlags[ui] != 0)
							rUsed.Add(ui);
					rWriter.Write(rUsed.Count);
					foreach (uint ui in rUsed)
					{
						rWriter.Write(ui);
						rWriter.Write(aTypes[ui]);
						rWriter.Write(aFlags[ui]);
					}
					foreach (SortedDictionary<uint, IntPtr> rTexts in new[] { rLabels, rComments })
					{
						rWriter.Write(rTexts.Count);
						foreach (KeyValuePair<uint, IntPtr> rText in rTexts)
						{
							rWriter.Write(rText.Key);
							rWriter.Write(Marshal.PtrToStringAnsi(rText.Value));
						}
					}
				}
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		/// <summary>
		/// The map is cleared first, so it holds only what the file holds; a file that is not a
		/// Mini8 map gives false and leaves the map as it was.
		/// </summary>
		public bool LoadMap(string _sFile)
		{
			try
			{
				using (BinaryReader rReader = new BinaryReader(File.OpenRead(_sFile)))
				{
					if (rReader.ReadString() != "Mini8 map")
						return false;
					ClearMap();
					for (int i = rReader.ReadInt32(); i > 0; --i)
					{
						uint ui = rReader.ReadUInt32() % (uint)iSize;
						aTypes[ui] = rReader.ReadUInt32();
						aFlags[ui] = rReader.ReadUInt32();
					}
					foreach (SortedDictionary<uint, IntPtr> rTexts in new[] { rLabels, rComments })
					{
						for (int i = rReader.ReadInt32(); i > 0; --i)
						{
							uint uiPos = rReader.ReadUInt32();
							SetText(rTexts, uiPos, rReader.ReadString());
						}
					}
				}
				return true;
			}
			catch (IOException)
			{
				return false;
			}
		}

		public void Release()
		{
			ClearMap();
		}
	}

	/// <summary>
	/// The machine: its memories, the CPU registers and call stack, and how it runs.
	/// </summary>
	unsafe class Mini8Machine
	{
		public const uint ROM_SIZE = 0x8000, VRAM_START = 0xF000, VRAM_SIZE = 0x100, IO_JOYPAD = 0xFF00, IO_BEEPER = 0xFF01, STACK_PAGE = 0xE000;
		public const int INSTRUCTIONS_PER_FRAME = 1000;

		public EmulatorModuleAPI* pAPI;
		public byte[] aBus = new byte[0x10000];
		public Mini8Memory rBus, rVRAM;
		public ushort PC;
		public byte A, S = 0xFF;
		/// <summary>
		/// One entry per JSR not yet returned from: called address, address of the JSR, S after
		/// the push.
		/// </summary>
		public List<uint[]> rCalls = new List<uint[]>();
		public bool bRunning;
		/// <summary>
		/// A pause asked for while running, which the next frame turns into a break.
		/// </summary>
		public bool bPauseRequest;
		/// <summary>
		/// A step request (null when none), carried out by the next frame, which then breaks.
		/// </summary>
		public Action rStep;
		public void* hWnd;
		/// <summary>
		/// Counts the changes of the machine, so the properties know when to refresh.
		/// </summary>
		public uint uiChanges, uiTreeChanges = uint.MaxValue;
		public void* hBus, hVRAM;
		/// <summary>
		/// Strings handed to the core: the last computed text, the blocks of the last property
		/// tree.
		/// </summary>
		public IntPtr pText;
		public List<IntPtr> rTreeBlocks = new List<IntPtr>();

		public Mini8Machine(EmulatorModuleAPI* _pAPI)
		{
			pAPI = _pAPI;
			rBus = new Mini8Memory("Bus", aBus, 0, aBus.Length, true);
			rVRAM = new Mini8Memory("VRAM", aBus, (int)VRAM_START, (int)VRAM_SIZE, false);
		}

		public bool OpenROM(string _sFile)
		{
			if (!File.Exists(_sFile))
				return false;
			byte[] aROM = File.ReadAllBytes(_sFile);
			if (aROM.Length > ROM_SIZE)
				return false;
			Array.Clear(aBus, 0, aBus.Length);
			Array.Copy(aROM, aBus, aROM.Length);
			PC = 0;
			A = 0;
			S = 0xFF;
			rCalls.Clear();
			bRunning = bPauseRequest = false;
			rStep = null;
			++uiChanges;
			return true;
		}

		#region CPU

		public static uint OpcodeSize(byte _Opcode)
		{
			switch (_Opcode)
			{
				case 0xA9: return 2;
				case 0x8D: case 0x4C: case 0x20: return 3;
				default: return 1;
			}
		}

		/// <summary>
		/// The text of the instruction at a position of a memory; immediates show in decimal when
		/// the position carries flag 1. Addresses show with six digits, as the disassembler reads
		/// labels from them.
		/// </summary>
		public static string OpcodeText(Mini8Memory _rMem, uint _uiPos, uint _uiFlags)
		{
			byte Opcode = _rMem.Read(_uiPos);
			uint uiAddr = (uint)(_rMem.Read(_uiPos + 1) | (_rMem.Read(_uiPos + 2) << 8));
			switch (Opcode)
			{
				case 0xA9: return (_uiFlags & 1) != 0 ? "LDA #" + _rMem.Read(_uiPos + 1) : string.Format("LDA #${0:X2}", _rMem.Read(_uiPos + 1));
				case 0x8D: return string.Format("STA ${0:X6}", uiAddr);
				case 0x4C: return string.Format("JMP ${0:X6}", uiAddr);
				case 0x20: return string.Format("JSR ${0:X6}", uiAddr);
				case 0x60: return "RTS";
				case 0xEA: return "NOP";
				default: return string.Format(".db ${0:X2}", Opcode);
			}
		}

		/// <summary>
		/// Runs the instruction at PC; false when it wrote where a write breakpoint is.
		/// </summary>
		public bool Execute()
		{
			byte Opcode = aBus[PC];
			ushort uiAddr = (ushort)(aBus[(ushort)(PC + 1)] | (aBus[(ushort)(PC + 2)] << 8));
			bool bNoBreak = true;
			switch (Opcode)
			{
				case 0xA9:
					A = aBus[(ushort)(PC + 1)];
					PC += 2;
					break;
				case 0x8D:
					aBus[uiAddr] = A;
					bNoBreak = (rBus.aBreak[uiAddr] & Mini8Memory.BREAK_WRITE) == 0;
					PC += 3;
					break;
				case 0x4C:
					PC = uiAddr;
					break;
				case 0x20:
					ushort uiReturn = (ushort)(PC + 3);
					aBus[STACK_PAGE + S--] = (byte)(uiReturn >> 8);
					aBus[STACK_PAGE + S--] = (byte)uiReturn;
					rCalls.Add(new uint[] { uiAddr, PC, STACK_PAGE + S });
					PC = uiAddr;
					break;
				case 0x60:
					PC = (ushort)(aBus[STACK_PAGE + ++S] | (aBus[STACK_PAGE + ++S] << 8));
					if (rCalls.Count > 0)
						rCalls.RemoveAt(rCalls.Count - 1);
					break;
				default:
					PC += 1;
					break;
			}
			++uiChanges;
			return bNoBreak;
		}

		/// <summary>
		/// Runs until the call depth drops below _iDepth, an exec or write breakpoint is reached,
		/// or a frame's worth of instructions has run.
		/// </summary>
		public void RunWhileDeeper(int _iDepth)
		{
			for (int i = 0; i < INSTRUCTIONS_PER_FRAME && rCalls.Count >= _iDepth; ++i)
			{
				if (!Execute() || (rBus.aBreak[PC] & Mini8Memory.BREAK_EXEC) != 0)
					break;
			}
		}

		public void ReportBreak()
		{
			bRunning = bPauseRequest = false;
			((delegate*<uint, void>)pAPI->vCallback_Break)(0);
		}

		/// <summary>
		/// The machine runs on (it does not need a break) until its next frame carries the step
		/// out and reports the break.
		/// </summary>
		public void RequestStep(Action _rStep)
		{
			rStep = _rStep;
			bRunning = true;
		}

		#endregion

		#region Frame

		/// <summary>
		/// Serves a pause request, or carries out a step request and breaks, or runs a frame's
		/// worth of instructions, stopping on an exec or write breakpoint; then reads the joypad
		/// of port 0 into $FF00 and counts the beeper timer down.
		/// </summary>
		public void DoFrame()
		{
			if (bPauseRequest)
				ReportBreak();
			else if (rStep != null)
			{
				Action rRun = rStep;
				rStep = null;
				rRun();
				ReportBreak();
			}
			else if (bRunning)
			{
				for (int i = 0; i < INSTRUCTIONS_PER_FRAME; ++i)
				{
					if (!Execute() || (rBus.aBreak[PC] & Mini8Memory.BREAK_EXEC) != 0)
					{
						ReportBreak();
						break;
					}
				}
			}

			uint uiCount = 0;
			float* pValues = stackalloc float[64];
			((delegate*<uint, uint*, float*, uint>)pAPI->vCallback_Input)(0, &uiCount, pValues);
			byte Joypad = 0;
			for (int i = 0; i < uiCount && i < 8; ++i)
				if (pValues[i] >= 0.5f)
					Joypad |= (byte)(1 << i);
			aBus[IO_JOYPAD] = Joypad;
			if (aBus[IO_BEEPER] > 0)
				--aBus[IO_BEEPER];
			++uiChanges;
		}

		/// <summary>
		/// The colour of a screen pixel: tile (x / 8, y / 8) of the 8x4 screen, bit 7 leftmost.
		/// </summary>
		public uint Pixel(int _iX, int _iY)
		{
			int iTile = (_iY / 8) * 8 + _iX / 8;
			byte Row = aBus[VRAM_START + iTile * 8 + _iY % 8];
			return ((Row >> (7 - _iX % 8)) & 1) != 0 ? 0xFF40FF40u : 0xFF000000u;
		}

		/// <summary>
		/// Draws the 64x32 screen, scaled, on the window it was given.
		/// </summary>
		public void Draw()
		{
			System.Windows.Forms.Control rWindow = System.Windows.Forms.Control.FromHandle((IntPtr)hWnd);
			if (rWindow == null || rWindow.Width <= 0 || rWindow.Height <= 0)
				return;
			using (System.Drawing.Bitmap rScreen = new System.Drawing.Bitmap(64, 32))
			using (System.Drawing.Graphics rGraphics = rWindow.CreateGraphics())
			{
				for (int iY = 0; iY < 32; ++iY)
					for (int iX = 0; iX < 64; ++iX)
						rScreen.SetPixel(iX, iY, System.Drawing.Color.FromArgb((int)Pixel(iX, iY)));
				rGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
				rGraphics.DrawImage(rScreen, 0, 0, rWindow.Width, rWindow.Height);
			}
		}

		#endregion

		#region Save state

		/// <summary>
		/// A state: PC, A, S, the call count, the calls, then the bus.
		/// </summary>
		public uint StateSize()
		{
			return (uint)(2 + 1 + 1 + 4 + rCalls.Count * 12 + aBus.Length);
		}

		public bool SaveState(byte* _pData, uint _uiSize)
		{
			if (_uiSize != StateSize())
				return false;
			using (BinaryWriter rWriter = new BinaryWriter(new UnmanagedMemoryStream(_pData, _uiSize, _uiSize, FileAccess.Write)))
			{
				rWriter.Write(PC);
				rWriter.Write(A);
				rWriter.Write(S);
				rWriter.Write(rCalls.Count);
				foreach (uint[] aCall in rCalls)
					foreach (uint uiValue in aCall)
						rWriter.Write(uiValue);
				rWriter.Write(aBus);
			}
			return true;
		}

		/// <summary>
		/// A buffer whose size does not match the call count it holds is refused untouched.
		/// </summary>
		public bool LoadState(byte* _pData, uint _uiSize)
		{
			if (_uiSize < 8)
				return false;
			using (BinaryReader rReader = new BinaryReader(new UnmanagedMemoryStream(_pData, _uiSize)))
			{
				ushort uiPC = rReader.ReadUInt16();
				byte uiA = rReader.ReadByte(), uiS = rReader.ReadByte();
				int iCalls = rReader.ReadInt32();
				if (iCalls < 0 || _uiSize != (uint)(8 + iCalls * 12 + aBus.Length))
					return false;
				PC = uiPC;
				A = uiA;
				S = uiS;
				rCalls.Clear();
				for (int i = 0; i < iCalls; ++i)
					rCalls.Add(new uint[] { rReader.ReadUInt32(), rReader.ReadUInt32(), rReader.ReadUInt32() });
				rReader.Read(aBus, 0, aBus.Length);
			}
			++uiChanges;
			return true;
		}

		#endregion
	}
}
