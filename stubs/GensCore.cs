// Stand-in for the native Megadrive core "Gens KMod" (68000 + Z80 + VDP + source map) that the core
// library called as Gens.* (its save state included) and as the Megadrive entry points on
// NativeBindings (md_*, m68k_*, z80_*). It is a plain managed core: real-size memories (ROM up to
// 4 MiB from the file, 68000 RAM 64 KiB at FF0000 mirrored from E00000, Z80 RAM 8 KiB, VRAM, CRAM,
// VSRAM, 24 VDP registers, the two pad ports), CPU registers kept as values, the code/data maps,
// labels, comments, break maps, BIOS paths, pad devices and a source map kept as the calls store
// them. Running walks each CPU's PC one instruction at a time: on the 68000 every word is an
// instruction except JSR abs.l, BSR and RTS, which push and pop the stack and the call stack; on
// the Z80 every byte is one except CALL nn and RET. A frame stops where the exec break map marks
// the PC (or a stack access hits a read/write break) and reports it through
// NativeBindings.MD68KBreak / NativeBindings.MDZ80Break as the native core did. A step or a pause
// is a request that the next frame carries out, then it breaks the same way.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

internal static unsafe partial class Gens
{
	#region Types

	/// <summary>
	/// One 68000 call-stack entry: uiRootAddr is the entry address of the routine, uiCallAddr the
	/// address of the call it made to the next entry, and uiStackAddr the stack pointer then.
	/// </summary>
	internal struct CallInformation
	{
		public uint uiCallAddr;
		public uint uiRootAddr;
		public uint uiStackAddr;
	}

	internal struct VDPProperties
	{
		public fixed byte Reg[24];
	}

	/// <summary>
	/// Same numbering as Marmelade.Core.MapTypes.
	/// </summary>
	internal enum MapTypes_e
	{
		MAP_UNKNOWN = 0,
		MAP_CODE = 1,
		MAP_SUBCODE = 2,
		MAP_DATA8 = 3,
		MAP_DATA16 = 4,
		MAP_DATA24 = 5,
		MAP_DATA32 = 6,
		MAP_DATA_ASCII = 7,
	}

	internal enum PathTypes_e
	{
		PATH_MD_BIOS = 0,
		PATH_US_BIOS = 1,
		PATH_EU_BIOS = 2,
		PATH_JP_BIOS = 3,
		PATH_32X_68K_MD = 4,
		PATH_32X_68K_MASTER = 5,
		PATH_32X_68K_SLAVE = 6,
	}

	/// <summary>
	/// A source file of the source map: its lines and, per line, the address it lists
	/// (uint.MaxValue for none).
	/// </summary>
	internal struct SourceFile
	{
		public string sPath;
		public string[] sLines;
		public uint[] uiLineAddr;
	}

	internal struct Registers68K
	{
		public uint PC;
		public fixed uint A[8];
		public fixed uint D[8];
		public uint SR;
	}

	internal struct RegistersZ80
	{
		public ushort PC, AF, BC, DE, HL, SP, IX, IY, AF2, BC2, DE2, HL2;
	}

	#endregion

	#region State

	// Instructions walked per CPU and frame, and at most by a step over or out.
	internal const uint FRAME_INSTRUCTIONS = 400;
	const uint STEP_LIMIT = 0x10000;
	const uint CALLSTACK_SIZE = 256;
	// Kinds of instruction m68k_exec / z80_exec report.
	const int EXEC_CALL = 1;
	const int EXEC_RETURN = 2;
	// Bits of a break map byte.
	const byte BREAK_EXEC = 1;
	const byte BREAK_READ = 2;
	const byte BREAK_WRITE = 4;

	internal static byte* smpROM;
	internal static uint smuiROMSize;
	internal static readonly byte[] smRAM = new byte[0x10000];
	internal static readonly byte[] smZ80RAM = new byte[0x2000];
	internal static readonly byte[] smVRAM = new byte[0x10000];
	internal static readonly byte[] smCRAM = new byte[0x80];
	internal static readonly byte[] smVSRAM = new byte[0x50];
	internal static readonly byte[] smVDPRegs = new byte[24];
	// I/O area A10000-A1001F; A10003 and A10005 are the data ports of the two pads.
	internal static readonly byte[] smIO = new byte[0x20];
	internal static Registers68K sm68K;
	internal static RegistersZ80 smZ80;

	static byte smVDPLatch;
	static readonly uint[] smPadButtons = new uint[2];
	static readonly uint[] smPortDevice = new uint[2];

	internal static bool smb68KBreak, smbZ80Break;
	static bool smb68KResumed, smbZ80Resumed, smbAccessBreak;
	internal static HWND__* smhRender;
	// A step request (null when none): the core does not need a break while it is pending and
	// the next frame (NativeBindings.md_do_frame) carries it out, which breaks.
	internal static Action smPendingStep;

	static readonly byte[] sm68KTypes = new byte[0x1000000];
	static readonly byte[] smZ80Types = new byte[0x10000];
	static readonly SortedDictionary<uint, IntPtr> sm68KLabels = new SortedDictionary<uint, IntPtr>();
	static readonly SortedDictionary<uint, IntPtr> sm68KComments = new SortedDictionary<uint, IntPtr>();
	// One map per memory of MDEmulatorMgr: 68000 bus, Z80 bus, VRAM, CRAM, VSRAM.
	static readonly byte[][] smBreakMaps = { new byte[0x1000000], new byte[0x10000], new byte[0x10000], new byte[0x80], new byte[0x50] };

	internal static readonly CallInformation* smpCallStack = (CallInformation*)Marshal.AllocHGlobal((int)(CALLSTACK_SIZE * sizeof(CallInformation)));
	internal static uint smuiCallDepth;

	static readonly IntPtr[] smPaths = new IntPtr[7];
	static readonly IntPtr smNameROM = Marshal.StringToHGlobalAnsi("ROM");
	static readonly IntPtr smNameZ80 = Marshal.StringToHGlobalAnsi("Z80");
	static readonly IntPtr smNameIO = Marshal.StringToHGlobalAnsi("IO");
	static readonly IntPtr smNameVDP = Marshal.StringToHGlobalAnsi("VDP");
	static readonly IntPtr smNameRAM = Marshal.StringToHGlobalAnsi("RAM");

	static readonly List<SourceFile> smSrcFiles = new List<SourceFile>();
	// Counts the changes of the source map (files added, map cleared).
	static uint smuiSrcMapChanges;
	// Address -> { file index, first line, line after the last } of its source block.
	static readonly Dictionary<uint, uint[]> smSrcRegions = new Dictionary<uint, uint[]>();

	#endregion

	#region ROM and reset

	/// <summary>
	/// Takes the ROM image and resets the machine: memories, VDP, registers from the reset
	/// vectors (SP at offset 0, PC at offset 4), call stack, maps and source map.
	/// </summary>
	internal static void rom_load(byte[] _Data)
	{
		if (smpROM != null)
			Marshal.FreeHGlobal((IntPtr)smpROM);
		smpROM = (byte*)Marshal.AllocHGlobal(_Data.Length);
		Marshal.Copy(_Data, 0, (IntPtr)smpROM, _Data.Length);
		smuiROMSize = (uint)_Data.Length;

		Array.Clear(smRAM, 0, smRAM.Length);
		Array.Clear(smZ80RAM, 0, smZ80RAM.Length);
		Array.Clear(smVRAM, 0, smVRAM.Length);
		Array.Clear(smCRAM, 0, smCRAM.Length);
		Array.Clear(smVSRAM, 0, smVSRAM.Length);
		Array.Clear(smVDPRegs, 0, smVDPRegs.Length);
		Array.Clear(smIO, 0, smIO.Length);
		Array.Clear(sm68KTypes, 0, sm68KTypes.Length);
		Array.Clear(smZ80Types, 0, smZ80Types.Length);
		map_clear_texts(sm68KLabels);
		map_clear_texts(sm68KComments);
		ClearSourceMap();

		sm68K = new Registers68K();
		sm68K.A[7] = m68k_read_long(0);
		sm68K.PC = m68k_read_long(4) & 0xFFFFFF;
		sm68K.SR = 0x2700;
		smZ80 = new RegistersZ80();

		smpCallStack[0] = new CallInformation();
		smpCallStack[0].uiRootAddr = sm68K.PC;
		smuiCallDepth = 1;

		smb68KBreak = smbZ80Break = smbAccessBreak = false;
		smb68KResumed = smbZ80Resumed = true;
		smPendingStep = null;
	}

	/// <summary>
	/// Frees the ROM; the buses then read 0xFF where it was.
	/// </summary>
	internal static void rom_unload()
	{
		if (smpROM != null)
			Marshal.FreeHGlobal((IntPtr)smpROM);
		smpROM = null;
		smuiROMSize = 0;
		smuiCallDepth = 0;
	}

	internal static uint rom_get_size()
	{
		return smuiROMSize;
	}

	internal static byte* rom_get_data()
	{
		return smpROM;
	}

	#endregion

	#region Buses and video memories

	internal static byte cpu_readmap_68K_Ptr(uint _uiAddr)
	{
		_uiAddr &= 0xFFFFFF;
		if (_uiAddr < 0x400000)
			return _uiAddr < smuiROMSize ? smpROM[_uiAddr] : (byte)0xFF;
		if (_uiAddr >= 0xE00000)
			return smRAM[_uiAddr & 0xFFFF];
		if (_uiAddr >= 0xA00000 && _uiAddr < 0xA04000)
			return smZ80RAM[_uiAddr & 0x1FFF];
		if (_uiAddr >= 0xA10000 && _uiAddr < 0xA10020)
			return io_read(_uiAddr & 0x1F);
		return 0xFF;
	}

	/// <summary>
	/// ROM and unmapped addresses ignore writes. Writing the byte pair 0x80|reg, value to the VDP
	/// control port (C00004/C00006) sets a VDP register.
	/// </summary>
	internal static void writebyte_M68K(uint _uiAddr, byte _Value)
	{
		_uiAddr &= 0xFFFFFF;
		if (_uiAddr >= 0xE00000)
			smRAM[_uiAddr & 0xFFFF] = _Value;
		else if (_uiAddr >= 0xA00000 && _uiAddr < 0xA04000)
			smZ80RAM[_uiAddr & 0x1FFF] = _Value;
		else if (_uiAddr >= 0xA10000 && _uiAddr < 0xA10020)
			smIO[_uiAddr & 0x1F] = _Value;
		else if (_uiAddr >= 0xC00004 && _uiAddr < 0xC00008)
		{
			if ((_uiAddr & 1) == 0)
				smVDPLatch = _Value;
			else if ((smVDPLatch & 0xE0) == 0x80 && (smVDPLatch & 0x1F) < smVDPRegs.Length)
				smVDPRegs[smVDPLatch & 0x1F] = _Value;
		}
	}

	/// <summary>
	/// Pad data ports read active low. With TH (bit 6 written by the game) high: Up, Down, Left,
	/// Right, B, C; with TH low: Up, Down, two low bits, A, Start.
	/// </summary>
	static byte io_read(uint _uiOffset)
	{
		if (_uiOffset != 3 && _uiOffset != 5)
			return smIO[_uiOffset];

		uint uiButtons = smPadButtons[(_uiOffset - 3) / 2];
		byte uiWritten = smIO[_uiOffset];
		uint uiPressed;
		// Button bits follow MDInputMgr's input order: Up, Down, Left, Right, Mode, Start, A, B, C.
		if ((uiWritten & 0x40) != 0)
			uiPressed = (uiButtons & 0x0F) | (((uiButtons >> 7) & 1) << 4) | (((uiButtons >> 8) & 1) << 5);
		else
			uiPressed = (uiButtons & 0x03) | 0x0C | (((uiButtons >> 6) & 1) << 4) | (((uiButtons >> 5) & 1) << 5);
		return (byte)((~uiPressed & 0x3F) | (uiWritten & 0xC0u));
	}

	internal static byte readbyte_Z80(uint _uiAddr)
	{
		_uiAddr &= 0xFFFF;
		if (_uiAddr < 0x4000)
			return smZ80RAM[_uiAddr & 0x1FFF];
		return 0xFF;
	}

	internal static void writebyte_Z80(uint _uiAddr, byte _Value)
	{
		_uiAddr &= 0xFFFF;
		if (_uiAddr < 0x4000)
			smZ80RAM[_uiAddr & 0x1FFF] = _Value;
	}

	internal static byte VDP_Ram_8_Get(uint _uiAddr)
	{
		return smVRAM[_uiAddr & 0xFFFF];
	}

	internal static void VDP_Ram_8_Set(uint _uiAddr, byte _Value)
	{
		smVRAM[_uiAddr & 0xFFFF] = _Value;
	}

	internal static byte VDP_Ram_R_Get(uint _uiAddr)
	{
		return smCRAM[_uiAddr & 0x7F];
	}

	internal static void VDP_Ram_R_Set(uint _uiAddr, byte _Value)
	{
		smCRAM[_uiAddr & 0x7F] = _Value;
	}

	internal static byte VDP_Ram_C_Get(uint _uiAddr)
	{
		return _uiAddr < smVSRAM.Length ? smVSRAM[_uiAddr] : (byte)0xFF;
	}

	internal static void VDP_Ram_C_Set(uint _uiAddr, byte _Value)
	{
		if (_uiAddr < smVSRAM.Length)
			smVSRAM[_uiAddr] = _Value;
	}

	internal static void vdp_get_registers(VDPProperties* _pRegs)
	{
		for (int i = 0; i < smVDPRegs.Length; i++)
			_pRegs->Reg[i] = smVDPRegs[i];
	}

	/// <summary>
	/// The backdrop colour: the CRAM entry VDP register 7 selects.
	/// </summary>
	internal static Color vdp_get_backdrop()
	{
		uint uiOffset = (uint)(smVDPRegs[7] & 0x3F) * 2;
		return Color.FromArgb((smCRAM[uiOffset] & 0x0F) << 4, smCRAM[uiOffset] & 0xF0, (smCRAM[uiOffset + 1] << 4) & 0xFF);
	}

	#endregion

	#region 68000

	static uint m68k_read_word(uint _uiAddr)
	{
		return (uint)(cpu_readmap_68K_Ptr(_uiAddr) << 8 | cpu_readmap_68K_Ptr(_uiAddr + 1));
	}

	static uint m68k_read_long(uint _uiAddr)
	{
		return m68k_read_word(_uiAddr) << 16 | m68k_read_word(_uiAddr + 2);
	}

	/// <summary>
	/// Stack accesses of JSR/BSR/RTS; they hit the read/write break map of the 68000 bus.
	/// </summary>
	static void m68k_push_long(uint _uiValue)
	{
		sm68K.A[7] -= 4;
		for (uint i = 0; i < 4; i++)
		{
			uint uiAddr = (sm68K.A[7] + i) & 0xFFFFFF;
			writebyte_M68K(uiAddr, (byte)(_uiValue >> (int)(24 - i * 8)));
			if ((smBreakMaps[0][uiAddr] & BREAK_WRITE) != 0)
				smbAccessBreak = true;
		}
	}

	static uint m68k_pop_long()
	{
		uint uiValue = m68k_read_long(sm68K.A[7]);
		for (uint i = 0; i < 4; i++)
			if ((smBreakMaps[0][(sm68K.A[7] + i) & 0xFFFFFF] & BREAK_READ) != 0)
				smbAccessBreak = true;
		sm68K.A[7] += 4;
		return uiValue;
	}

	/// <summary>
	/// Runs the instruction at PC. JSR abs.l and BSR push the return address, note the call in
	/// the current call-stack entry and open an entry for the target; RTS pops both.
	/// </summary>
	static int m68k_exec()
	{
		uint uiPC = sm68K.PC & 0xFFFFFF;
		uint uiOp = m68k_read_word(uiPC);
		uint uiLength = m68k_debug_cpu_diasm_opcode_length(uiPC);
		uint uiTarget;

		if (uiOp == 0x4EB9)
			uiTarget = m68k_read_long(uiPC + 2);
		else if ((uiOp & 0xFF00) == 0x6100)
			uiTarget = uiPC + 2 + (uiLength == 4 ? (uint)(short)m68k_read_word(uiPC + 2) : (uint)(sbyte)uiOp);
		else if (uiOp == 0x4E75)
		{
			sm68K.PC = m68k_pop_long() & 0xFFFFFF;
			if (smuiCallDepth > 1)
				smuiCallDepth--;
			return EXEC_RETURN;
		}
		else
		{
			sm68K.PC = (uiPC + uiLength) & 0xFFFFFF;
			return 0;
		}

		m68k_push_long(uiPC + uiLength);
		if (smuiCallDepth > 0 && smuiCallDepth < CALLSTACK_SIZE)
		{
			smpCallStack[smuiCallDepth - 1].uiCallAddr = uiPC;
			smpCallStack[smuiCallDepth - 1].uiStackAddr = sm68K.A[7];
			smpCallStack[smuiCallDepth] = new CallInformation();
			smpCallStack[smuiCallDepth].uiRootAddr = uiTarget & 0xFFFFFF;
			smuiCallDepth++;
		}
		sm68K.PC = uiTarget & 0xFFFFFF;
		return EXEC_CALL;
	}

	static bool m68k_at_exec_break()
	{
		return (smBreakMaps[0][sm68K.PC & 0xFFFFFF] & BREAK_EXEC) != 0;
	}

	/// <summary>
	/// Pauses on the 68000 (a pending step is dropped) and reports the break
	/// (NativeBindings.MD68KBreak raises OnBreak for CPU 0).
	/// </summary>
	static void m68k_stop()
	{
		smb68KBreak = true;
		smbAccessBreak = false;
		smPendingStep = null;
		NativeBindings.MD68KBreak();
	}

	/// <summary>
	/// Walks up to _uiCount instructions; true when it stopped on a break. The instruction the
	/// CPU resumes on does not break again.
	/// </summary>
	internal static bool m68k_run(uint _uiCount)
	{
		for (uint n = 0; n < _uiCount; n++)
		{
			if (!smb68KResumed && m68k_at_exec_break())
			{
				m68k_stop();
				return true;
			}
			smb68KResumed = false;
			m68k_exec();
			if (smbAccessBreak)
			{
				m68k_stop();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Runs until the routine the PC is in returns (RTS at this nesting level), an exec break,
	/// or STEP_LIMIT instructions.
	/// </summary>
	static void m68k_run_to_return()
	{
		int iNest = 0;
		for (uint n = 0; n < STEP_LIMIT; n++)
		{
			int iKind = m68k_exec();
			if (iKind == EXEC_CALL)
				iNest++;
			else if (iKind == EXEC_RETURN && iNest-- == 0)
				return;
			if (m68k_at_exec_break())
				return;
		}
	}

	internal static void m68k_cpu_step_in()
	{
		smPendingStep = () =>
		{
			m68k_exec();
			m68k_stop();
		};
	}

	internal static void m68k_cpu_step_over()
	{
		smPendingStep = () =>
		{
			if (m68k_exec() == EXEC_CALL)
				m68k_run_to_return();
			m68k_stop();
		};
	}

	internal static void m68k_cpu_step_out()
	{
		smPendingStep = () =>
		{
			m68k_run_to_return();
			m68k_stop();
		};
	}

	/// <summary>
	/// 6 bytes for JSR abs.l, 4 for BSR.w, 2 for every other word.
	/// </summary>
	internal static uint m68k_debug_cpu_diasm_opcode_length(uint _uiAddr)
	{
		uint uiOp = m68k_read_word(_uiAddr);
		if (uiOp == 0x4EB9)
			return 6;
		if (uiOp == 0x6100)
			return 4;
		return 2;
	}

	/// <summary>
	/// A data directive with the words of the instruction, e.g. "dc.w $4EB9,$0000,$0300".
	/// </summary>
	internal static string m68k_debug_cpu_diasm_opcode_text(uint _uiAddr)
	{
		uint uiLength = m68k_debug_cpu_diasm_opcode_length(_uiAddr);
		StringBuilder sText = new StringBuilder("dc.w ");
		for (uint i = 0; i < uiLength; i += 2)
			sText.AppendFormat(i == 0 ? "${0:X4}" : ",${0:X4}", m68k_read_word(_uiAddr + i));
		return sText.ToString();
	}

	internal static void m68k_get_registers(Registers68K* _pRegs)
	{
		*_pRegs = sm68K;
	}

	internal static void m68k_set_registers(Registers68K* _pRegs)
	{
		sm68K = *_pRegs;
		sm68K.PC &= 0xFFFFFF;
	}

	#endregion

	#region Z80

	static void z80_push_word(uint _uiValue)
	{
		smZ80.SP -= 2;
		for (uint i = 0; i < 2; i++)
		{
			uint uiAddr = (uint)(smZ80.SP + i) & 0xFFFF;
			writebyte_Z80(uiAddr, (byte)(_uiValue >> (int)(i * 8)));
			if ((smBreakMaps[1][uiAddr] & BREAK_WRITE) != 0)
				smbAccessBreak = true;
		}
	}

	static uint z80_pop_word()
	{
		uint uiValue = (uint)(readbyte_Z80(smZ80.SP) | readbyte_Z80((uint)(smZ80.SP + 1) & 0xFFFF) << 8);
		for (uint i = 0; i < 2; i++)
			if ((smBreakMaps[1][(smZ80.SP + i) & 0xFFFF] & BREAK_READ) != 0)
				smbAccessBreak = true;
		smZ80.SP += 2;
		return uiValue;
	}

	/// <summary>
	/// Runs the instruction at PC: CALL nn (CD) pushes the return address and jumps, RET (C9)
	/// pops it, every other byte moves on by one.
	/// </summary>
	static int z80_exec()
	{
		uint uiPC = smZ80.PC;
		byte uiOp = readbyte_Z80(uiPC);
		if (uiOp == 0xCD)
		{
			z80_push_word(uiPC + 3);
			smZ80.PC = (ushort)(readbyte_Z80((uiPC + 1) & 0xFFFF) | readbyte_Z80((uiPC + 2) & 0xFFFF) << 8);
			return EXEC_CALL;
		}
		if (uiOp == 0xC9)
		{
			smZ80.PC = (ushort)z80_pop_word();
			return EXEC_RETURN;
		}
		smZ80.PC++;
		return 0;
	}

	static bool z80_at_exec_break()
	{
		return (smBreakMaps[1][smZ80.PC] & BREAK_EXEC) != 0;
	}

	/// <summary>
	/// Pauses on the Z80 (a pending step is dropped) and reports the break
	/// (NativeBindings.MDZ80Break raises OnBreak for CPU 1).
	/// </summary>
	static void z80_stop()
	{
		smbZ80Break = true;
		smbAccessBreak = false;
		smPendingStep = null;
		NativeBindings.MDZ80Break();
	}

	internal static bool z80_run(uint _uiCount)
	{
		for (uint n = 0; n < _uiCount; n++)
		{
			if (!smbZ80Resumed && z80_at_exec_break())
			{
				z80_stop();
				return true;
			}
			smbZ80Resumed = false;
			z80_exec();
			if (smbAccessBreak)
			{
				z80_stop();
				return true;
			}
		}
		return false;
	}

	static void z80_run_to_return()
	{
		int iNest = 0;
		for (uint n = 0; n < STEP_LIMIT; n++)
		{
			int iKind = z80_exec();
			if (iKind == EXEC_CALL)
				iNest++;
			else if (iKind == EXEC_RETURN && iNest-- == 0)
				return;
			if (z80_at_exec_break())
				return;
		}
	}

	internal static void z80_cpu_step_in()
	{
		smPendingStep = () =>
		{
			z80_exec();
			z80_stop();
		};
	}

	internal static void z80_cpu_step_over()
	{
		smPendingStep = () =>
		{
			if (z80_exec() == EXEC_CALL)
				z80_run_to_return();
			z80_stop();
		};
	}

	internal static void z80_cpu_step_out()
	{
		smPendingStep = () =>
		{
			z80_run_to_return();
			z80_stop();
		};
	}

	/// <summary>
	/// 3 bytes for CALL nn, 1 for every other byte.
	/// </summary>
	internal static uint z80_debug_cpu_diasm_opcode_length(ushort _uiAddr)
	{
		return readbyte_Z80(_uiAddr) == 0xCD ? 3u : 1u;
	}

	/// <summary>
	/// A data directive with the bytes of the instruction, e.g. "db $CD,$34,$12".
	/// </summary>
	internal static string z80_debug_cpu_diasm_opcode_text(ushort _uiAddr)
	{
		uint uiLength = z80_debug_cpu_diasm_opcode_length(_uiAddr);
		StringBuilder sText = new StringBuilder("db ");
		for (uint i = 0; i < uiLength; i++)
			sText.AppendFormat(i == 0 ? "${0:X2}" : ",${0:X2}", readbyte_Z80((_uiAddr + i) & 0xFFFF));
		return sText.ToString();
	}

	internal static void z80_get_registers(RegistersZ80* _pRegs)
	{
		*_pRegs = smZ80;
	}

	internal static void z80_set_registers(RegistersZ80* _pRegs)
	{
		smZ80 = *_pRegs;
	}

	#endregion

	#region Maps, labels, comments, break maps

	internal static MapTypes_e m68k_map_get_type(uint _uiPos)
	{
		return (MapTypes_e)sm68KTypes[_uiPos & 0xFFFFFF];
	}

	internal static void m68k_map_set_type(uint _uiPos, MapTypes_e _Type)
	{
		sm68KTypes[_uiPos & 0xFFFFFF] = (byte)_Type;
		map_set_subcode(sm68KTypes, _uiPos & 0xFFFFFF, _Type);
	}

	internal static MapTypes_e z80_map_get_type(ushort _uiPos)
	{
		return (MapTypes_e)smZ80Types[_uiPos];
	}

	internal static void z80_map_set_type(ushort _uiPos, MapTypes_e _Type)
	{
		smZ80Types[_uiPos] = (byte)_Type;
		map_set_subcode(smZ80Types, _uiPos, _Type);
	}

	/// <summary>
	/// Marks the bytes after an item as its continuation (SubCode), once the continuation of the
	/// item that was there is cleared: the instruction's length for code, 2/3/4 bytes for
	/// Data16/24/32, an ASCII string up to and with its 0 terminator.
	/// </summary>
	static void map_set_subcode(byte[] _Types, uint _uiPos, MapTypes_e _Type)
	{
		bool bZ80 = _Types == smZ80Types;
		uint ui, uiLength = _Type == MapTypes_e.MAP_CODE ? (bZ80 ? z80_debug_cpu_diasm_opcode_length((ushort)_uiPos) : m68k_debug_cpu_diasm_opcode_length(_uiPos))
			: (_Type >= MapTypes_e.MAP_DATA16 && _Type <= MapTypes_e.MAP_DATA32) ? (uint)_Type - 2 : 1;
		for (ui = _uiPos + 1; ui < _Types.Length && _Types[ui] == (byte)MapTypes_e.MAP_SUBCODE; ui++)
			_Types[ui] = (byte)MapTypes_e.MAP_UNKNOWN;
		for (ui = _uiPos + 1; ui < _Types.Length && (ui < _uiPos + uiLength || (_Type == MapTypes_e.MAP_DATA_ASCII && (bZ80 ? readbyte_Z80(ui - 1) : cpu_readmap_68K_Ptr(ui - 1)) != 0)); ui++)
			_Types[ui] = (byte)MapTypes_e.MAP_SUBCODE;
	}

	/// <summary>
	/// The region name of a 68000 address; null where nothing is mapped.
	/// </summary>
	internal static sbyte* m68k_map_get_name(uint _uiPos)
	{
		_uiPos &= 0xFFFFFF;
		if (_uiPos < 0x400000)
			return (sbyte*)smNameROM;
		if (_uiPos >= 0xE00000)
			return (sbyte*)smNameRAM;
		if (_uiPos >= 0xA00000 && _uiPos < 0xA04000)
			return (sbyte*)smNameZ80;
		if (_uiPos >= 0xA10000 && _uiPos < 0xA10020)
			return (sbyte*)smNameIO;
		if (_uiPos >= 0xC00000 && _uiPos < 0xC00020)
			return (sbyte*)smNameVDP;
		return null;
	}

	/// <summary>
	/// Stores a copy of the text (the caller frees its buffer); null removes the entry.
	/// </summary>
	static void map_set_text(SortedDictionary<uint, IntPtr> _Table, uint _uiPos, sbyte* _sText)
	{
		IntPtr pOld;
		if (_Table.TryGetValue(_uiPos, out pOld))
		{
			Marshal.FreeHGlobal(pOld);
			_Table.Remove(_uiPos);
		}
		if (_sText != null)
			_Table[_uiPos] = Marshal.StringToHGlobalAnsi(new string(_sText));
	}

	static sbyte* map_get_text(SortedDictionary<uint, IntPtr> _Table, uint _uiPos)
	{
		IntPtr pText;
		return _Table.TryGetValue(_uiPos, out pText) ? (sbyte*)pText : null;
	}

	static void map_clear_texts(SortedDictionary<uint, IntPtr> _Table)
	{
		foreach (IntPtr pText in _Table.Values)
			Marshal.FreeHGlobal(pText);
		_Table.Clear();
	}

	/// <summary>
	/// Writes up to _uiCount positions, in ascending order.
	/// </summary>
	static void map_fill_positions(SortedDictionary<uint, IntPtr> _Table, uint* _pPos, uint _uiCount)
	{
		uint uiIndex = 0;
		foreach (uint uiPos in _Table.Keys)
		{
			if (uiIndex >= _uiCount)
				break;
			_pPos[uiIndex++] = uiPos;
		}
	}

	internal static sbyte* m68k_map_get_comment(uint _uiPos)
	{
		return map_get_text(sm68KComments, _uiPos);
	}

	internal static void m68k_map_set_comment(uint _uiPos, sbyte* _sComment)
	{
		map_set_text(sm68KComments, _uiPos, _sComment);
	}

	internal static uint m68k_map_get_comment_count()
	{
		return (uint)sm68KComments.Count;
	}

	internal static void m68k_map_fill_comment_position(uint* _pPos, uint _uiCount)
	{
		map_fill_positions(sm68KComments, _pPos, _uiCount);
	}

	internal static sbyte* m68k_map_get_label(uint _uiPos)
	{
		return map_get_text(sm68KLabels, _uiPos);
	}

	internal static void m68k_map_set_label(uint _uiPos, sbyte* _sLabel)
	{
		map_set_text(sm68KLabels, _uiPos, _sLabel);
	}

	internal static uint m68k_map_get_label_count()
	{
		return (uint)sm68KLabels.Count;
	}

	internal static void m68k_map_fill_label_position(uint* _pPos, uint _uiCount)
	{
		map_fill_positions(sm68KLabels, _pPos, _uiCount);
	}

	/// <summary>
	/// The position of the label with that name, or uint.MaxValue.
	/// </summary>
	internal static uint m68k_map_find_label(sbyte* _sLabel)
	{
		string sLabel = new string(_sLabel);
		foreach (KeyValuePair<uint, IntPtr> pEntry in sm68KLabels)
			if (new string((sbyte*)pEntry.Value) == sLabel)
				return pEntry.Key;
		return uint.MaxValue;
	}

	/// <summary>
	/// Copies the break map (one byte per position: 1 exec, 2 read, 4 write) of memory
	/// _uiMemIndex of MDEmulatorMgr.GetMem().
	/// </summary>
	internal static void debug_set_breakmap(uint _uiMemIndex, byte* _pMap)
	{
		byte[] pMap = smBreakMaps[_uiMemIndex];
		Marshal.Copy((IntPtr)_pMap, pMap, 0, pMap.Length);
	}

	#endregion

	#region Settings and input

	/// <summary>
	/// The path of a BIOS, or null when none is set.
	/// </summary>
	internal static sbyte* GetPath(PathTypes_e _Type)
	{
		return (sbyte*)smPaths[(int)_Type];
	}

	internal static void SetPath(PathTypes_e _Type, sbyte* _sPath)
	{
		if (smPaths[(int)_Type] != IntPtr.Zero)
			Marshal.FreeHGlobal(smPaths[(int)_Type]);
		smPaths[(int)_Type] = _sPath != null ? Marshal.StringToHGlobalAnsi(new string(_sPath)) : IntPtr.Zero;
	}

	/// <summary>
	/// The device type (MDInputMgr's device index) plugged into a port.
	/// </summary>
	internal static void PutDevice_C(uint _uiPort, uint _uiDevice)
	{
		smPortDevice[_uiPort & 1] = _uiDevice;
	}

	/// <summary>
	/// Reads the buttons of both pads (first pad of a multitap) through
	/// NativeBindings.MDInputState.
	/// </summary>
	internal static void md_poll_input()
	{
		for (uint uiPort = 0; uiPort < 2; uiPort++)
		{
			uint uiButtons = 0;
			for (uint uiId = 0; uiId < 12; uiId++)
				uiButtons |= NativeBindings.MDInputState(uiPort, smPortDevice[uiPort], 0, uiId) << (int)uiId;
			smPadButtons[uiPort] = uiButtons;
		}
	}

	#endregion

	#region Source map

	internal static void ClearSourceMap()
	{
		smSrcFiles.Clear();
		smSrcRegions.Clear();
		smuiSrcMapChanges++;
	}

	/// <summary>
	/// The index of the file in the source map, or uint.MaxValue.
	/// </summary>
	internal static uint FindSourceFile(sbyte* _sPath)
	{
		string sPath = new string(_sPath);
		for (int i = 0; i < smSrcFiles.Count; i++)
			if (smSrcFiles[i].sPath == sPath)
				return (uint)i;
		return uint.MaxValue;
	}

	/// <summary>
	/// Reads a source file into the map (a file already in it keeps its index). A line that
	/// starts with a hex address of 6 to 8 digits, as in an assembler listing
	/// ("00000200  4E71  nop"), maps that address to the lines from the previous such line on.
	/// Returns the file's index, or uint.MaxValue when it cannot be read.
	/// </summary>
	internal static uint AddSourceFile(sbyte* _sPath)
	{
		uint uiIndex = FindSourceFile(_sPath);
		if (uiIndex != uint.MaxValue)
			return uiIndex;

		SourceFile pFile;
		pFile.sPath = new string(_sPath);
		try
		{
			pFile.sLines = File.ReadAllLines(pFile.sPath);
		}
		catch (Exception)
		{
			return uint.MaxValue;
		}
		pFile.uiLineAddr = new uint[pFile.sLines.Length];
		uiIndex = (uint)smSrcFiles.Count;

		uint uiBlockStart = 0;
		for (uint uiLine = 0; uiLine < pFile.sLines.Length; uiLine++)
		{
			string sWord = pFile.sLines[uiLine].Split(' ', '\t')[0];
			uint uiAddr;
			pFile.uiLineAddr[uiLine] = uint.MaxValue;
			if (sWord.Length < 6 || sWord.Length > 8 || !uint.TryParse(sWord, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uiAddr))
				continue;

			uint[] pRegion;
			pFile.uiLineAddr[uiLine] = uiAddr;
			if (!smSrcRegions.TryGetValue(uiAddr, out pRegion))
				smSrcRegions[uiAddr] = new uint[] { uiIndex, uiBlockStart, uiLine + 1 };
			else if (pRegion[0] == uiIndex)
				pRegion[2] = uiLine + 1;
			uiBlockStart = uiLine + 1;
		}

		smSrcFiles.Add(pFile);
		smuiSrcMapChanges++;
		return uiIndex;
	}

	/// <summary>
	/// The number of changes made to the source map so far, so a reader can tell it changed.
	/// </summary>
	internal static uint GetSourceMapCount()
	{
		return smuiSrcMapChanges;
	}

	internal static uint GetSourceFileCount()
	{
		return (uint)smSrcFiles.Count;
	}

	internal static SourceFile GetSourceFile(uint _uiIndex)
	{
		return smSrcFiles[(int)_uiIndex];
	}

	/// <summary>
	/// The file and line range [start, end) that lists the address; false when none does.
	/// </summary>
	internal static bool GetSourceRegion(uint _uiAddr, uint* _uiFile, uint* _uiStart, uint* _uiEnd)
	{
		uint[] pRegion;
		if (!smSrcRegions.TryGetValue(_uiAddr, out pRegion))
			return false;
		*_uiFile = pRegion[0];
		*_uiStart = pRegion[1];
		*_uiEnd = pRegion[2];
		return true;
	}

	/// <summary>
	/// Walks the 68000 on until the PC is at an address the source map lists (bounded; nothing
	/// to do without a source map). With _bOverCalls, calls met on the way run to their return.
	/// </summary>
	static void m68k_run_to_source(bool _bOverCalls)
	{
		for (uint n = 0; n < STEP_LIMIT && smSrcFiles.Count != 0 && !smSrcRegions.ContainsKey(sm68K.PC); n++)
		{
			if (m68k_exec() == EXEC_CALL && _bOverCalls)
				m68k_run_to_return();
			if (m68k_at_exec_break())
				break;
		}
	}

	internal static void MainStepIn()
	{
		smPendingStep = () =>
		{
			m68k_exec();
			m68k_run_to_source(false);
			m68k_stop();
		};
	}

	internal static void MainStepOver()
	{
		smPendingStep = () =>
		{
			if (m68k_exec() == EXEC_CALL)
				m68k_run_to_return();
			m68k_run_to_source(true);
			m68k_stop();
		};
	}

	internal static void MainStepOut()
	{
		smPendingStep = () =>
		{
			m68k_run_to_return();
			m68k_run_to_source(true);
			m68k_stop();
		};
	}

	#endregion

	#region Run state

	/// <summary>
	/// Resumes the 68000; a pause request not yet served is dropped.
	/// </summary>
	internal static void md_resume_68k()
	{
		smb68KBreak = false;
		smb68KResumed = true;
		if (smPendingStep == (Action)m68k_stop)
			smPendingStep = null;
	}

	internal static void md_resume_z80()
	{
		smbZ80Break = false;
		smbZ80Resumed = true;
	}

	/// <summary>
	/// A pause request is a pending stop: the next frame stops the running core on the 68000 and
	/// reports it.
	/// </summary>
	internal static void md_pause()
	{
		if (!smb68KBreak && !smbZ80Break)
			smPendingStep = m68k_stop;
	}

	#endregion
}

internal partial class NativeBindings
{
	// Init the core on the render window (the main window is not needed by the stand-in).
	internal static unsafe bool md_init(HWND__* _hRender, HWND__* _hMain)
	{
		Gens.smhRender = _hRender;
		return _hRender != null;
	}

	// Change the render window.
	internal static unsafe void md_set_window(HWND__* _hRender)
	{
		Gens.smhRender = _hRender;
	}

	// Emulate one frame: poll the pads, carry out a pending step (it breaks) or walk the
	// 68000 then the Z80 unless paused, draw.
	internal static void md_do_frame()
	{
		Gens.md_poll_input();
		if (Gens.smPendingStep != null)
			Gens.smPendingStep();
		else if (!m68k_is_need_break() && !z80_is_need_break() && !Gens.m68k_run(Gens.FRAME_INSTRUCTIONS))
			Gens.z80_run(Gens.FRAME_INSTRUCTIONS);
		md_do_break_frame();
	}

	// Redraw the screen (also while paused): the render window shows the VDP backdrop colour.
	internal static unsafe void md_do_break_frame()
	{
		Control pRender = Control.FromHandle((IntPtr)Gens.smhRender);
		if (pRender != null)
			pRender.BackColor = Gens.vdp_get_backdrop();
	}

	// Clear the sound buffer; the stand-in makes no sound, so there is nothing queued.
	internal static void md_clear_sound()
	{
	}

	// Shut the core down: free the ROM and forget the render window.
	internal static unsafe void md_close()
	{
		Gens.rom_unload();
		Gens.smhRender = null;
	}

	// Load a ROM file (up to 4 MiB) and reset the machine.
	internal static unsafe bool md_open_rom(sbyte* _sPath)
	{
		byte[] pData;
		try
		{
			pData = File.ReadAllBytes(new string(_sPath));
		}
		catch (Exception)
		{
			return false;
		}
		if (pData.Length == 0 || pData.Length > 0x400000)
			return false;
		Gens.rom_load(pData);
		return true;
	}

	// The 68000 needs a break (it is paused and no step is pending).
	internal static bool m68k_is_need_break()
	{
		return Gens.smb68KBreak && Gens.smPendingStep == null;
	}

	// The Z80 needs a break (it is paused and no step is pending).
	internal static bool z80_is_need_break()
	{
		return Gens.smbZ80Break && Gens.smPendingStep == null;
	}

	// Resume the 68000.
	internal static void m68k_resume()
	{
		Gens.md_resume_68k();
	}

	// Resume the Z80.
	internal static void z80_resume()
	{
		Gens.md_resume_z80();
	}

	// Pause request.
	internal static void md_break()
	{
		Gens.md_pause();
	}

	// Number of entries on the 68000 call stack.
	internal static uint m68k_cpu_callstack_size()
	{
		return Gens.smuiCallDepth;
	}

	// Entry _uiIndex of the 68000 call stack (0 = the oldest).
	internal static unsafe Gens.CallInformation* m68k_cpu_callstack_get(uint _uiIndex)
	{
		return Gens.smpCallStack + _uiIndex;
	}
}

/// <summary>
/// The core's save state: a copy of 68000 RAM, Z80 RAM, VRAM, CRAM, VSRAM, the VDP registers,
/// the I/O ports and both CPUs' registers (not the ROM, not the maps).
/// </summary>
internal static unsafe partial class Gens
{
	static byte[][] StateBlocks()
	{
		return new byte[][] { Gens.smRAM, Gens.smZ80RAM, Gens.smVRAM, Gens.smCRAM, Gens.smVSRAM, Gens.smVDPRegs, Gens.smIO };
	}

	internal static uint GetStateSize()
	{
		uint uiSize = (uint)(sizeof(Gens.Registers68K) + sizeof(Gens.RegistersZ80));
		foreach (byte[] pBlock in StateBlocks())
			uiSize += (uint)pBlock.Length;
		return uiSize;
	}

	internal static bool SaveStateToBuffer(byte* _pBuffer, uint _uiSize)
	{
		if (_pBuffer == null || _uiSize < GetStateSize())
			return false;
		foreach (byte[] pBlock in StateBlocks())
		{
			Marshal.Copy(pBlock, 0, (IntPtr)_pBuffer, pBlock.Length);
			_pBuffer += pBlock.Length;
		}
		*(Gens.Registers68K*)_pBuffer = Gens.sm68K;
		*(Gens.RegistersZ80*)(_pBuffer + sizeof(Gens.Registers68K)) = Gens.smZ80;
		return true;
	}

	internal static bool LoadStateFromBuffer(byte* _pBuffer, uint _uiSize)
	{
		if (_pBuffer == null || _uiSize != GetStateSize())
			return false;
		foreach (byte[] pBlock in StateBlocks())
		{
			Marshal.Copy((IntPtr)_pBuffer, pBlock, 0, pBlock.Length);
			_pBuffer += pBlock.Length;
		}
		Gens.sm68K = *(Gens.Registers68K*)_pBuffer;
		Gens.smZ80 = *(Gens.RegistersZ80*)(_pBuffer + sizeof(Gens.Registers68K));
		return true;
	}
}
