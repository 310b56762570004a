// Stand-in for the native SNES core (bsnes 0.85 with the debugger's extensions) that
// NativeBindings.snes_* bound to. It keeps real-size memories (ROM, WRAM, SRAM, I/O registers
// behind a LoROM bus, APU RAM, VRAM, OAM, CGRAM), the 65816 registers as values, the code/data map,
// labels, break maps, a call stack and the controller ports. It does not emulate the machine:
// running walks the PC from instruction to instruction (following JSR/JSL/RTS/RTL and the width
// flags) and stops where the exec break map marks the PC; breaks reach the program through
// NativeBindings.CPUBreak. A step is a request that the next frame carries out before it breaks.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// The 65816 registers as the debugger reads and writes them; PC holds the program bank.
/// </summary>
internal struct CPURegister
{
	public uint PC;
	public ushort A, X, Y, D, S;
	public byte DB, P;
}

/// <summary>
/// One call stack frame: the called address, the address of the call and the stack pointer then.
/// </summary>
internal struct StackInfo
{
	public uint uiRootAddress;
	public uint uiCallAddress;
	public uint uiStackPos;
}

/// <summary>
/// The PPU registers shown by the properties and read by the tile maps, as last written at
/// 2100-213F.
/// </summary>
internal unsafe struct PPURegs
{
	public byte INIDISP, OBSEL, BGMODE, MOSAIC;
	public fixed byte BGSC[4];
	public fixed byte BGNBA[2];
	public byte TM, TS;
}

internal partial class NativeBindings
{
	private const uint SNES_BUS_SIZE = 0x1000000;
	private const uint SNES_WRAM_SIZE = 0x20000;
	private const uint SNES_IO_SIZE = 0x6000;
	private const uint SNES_STATE_ID = 0x53454E53;
	private const byte SNES_BREAK_EXEC = 1;
	private const int SNES_INSTRUCTIONS_PER_FRAME = 500;
	private const int SNES_STEP_LIMIT = 0x10000;
	private const int SNES_CALLSTACK_MAX = 256;

	// Memory ids: 0 CPU bus, 1 APU bus (the APU RAM seen by the SPC700), 2 APU RAM, 3 VRAM, 4 OAM, 5 CGRAM.
	private static readonly uint[] muiSnesMemSize = { SNES_BUS_SIZE, 0x10000, 0x10000, 0x10000, 544, 512 };

	private static unsafe byte* mpSnesWram = SnesAlloc(SNES_WRAM_SIZE);
	private static unsafe byte* mpSnesIO = SnesAlloc(SNES_IO_SIZE);
	private static unsafe byte* mpSnesApuRam = SnesAlloc(0x10000);
	private static unsafe byte* mpSnesVram = SnesAlloc(0x10000);
	private static unsafe byte* mpSnesOam = SnesAlloc(544);
	private static unsafe byte* mpSnesCgram = SnesAlloc(512);
	private static unsafe byte* mpSnesRom;
	private static uint muiSnesRomSize;
	private static unsafe byte* mpSnesSram;
	private static uint muiSnesSramSize;

	private static CPURegister mSnesRegs;
	private static bool mbSnesE;
	private static List<StackInfo> mSnesCallstack = new List<StackInfo>();

	private static bool mbSnesInit;
	private static bool mbSnesRunning;
	private static bool mbSnesPaused;
	private static bool mbSnesPauseRequest;
	// A step request, carried out by the next frame: run until the call stack holds fewer than
	// miSnesStepDepth frames, or one instruction when it is 0.
	private static bool mbSnesStep;
	private static int miSnesStepDepth;
	private static unsafe HWND__* mpSnesWindow;
	private static uint[] muiSnesPortDevice = { 1, 1 };

	private static byte[] mSnesMap;
	private static Dictionary<uint, IntPtr> mSnesLabels = new Dictionary<uint, IntPtr>();
	private static byte[][] mSnesBreakMap = new byte[6][];

	private static readonly IntPtr[] mSnesRegionNames = { IntPtr.Zero, Marshal.StringToHGlobalAnsi("ROM"), Marshal.StringToHGlobalAnsi("WRAM"), Marshal.StringToHGlobalAnsi("SRAM"), Marshal.StringToHGlobalAnsi("I/O") };

	// 65816 opcode table, 16 opcodes per line: mnemonic, and addressing mode as one character:
	// . none, # 8-bit immediate, m/x immediate sized by M/X, d dp, e dp,x, f dp,y, ( (dp), X (dp,x),
	// ) (dp),y, [ [dp], ] [dp],y, s sr,s, S (sr,s),y, a abs, b abs,x, c abs,y, j (abs), J (abs,x),
	// K [abs], l long, L long,x, r rel8, R rel16, v block move.
	private static readonly string[] msSnesMnemonics = (
		"brk ora cop ora tsb ora asl ora php ora asl phd tsb ora asl ora " +
		"bpl ora ora ora trb ora asl ora clc ora inc tcs trb ora asl ora " +
		"jsr and jsl and bit and rol and plp and rol pld bit and rol and " +
		"bmi and and and bit and rol and sec and dec tsc bit and rol and " +
		"rti eor wdm eor mvp eor lsr eor pha eor lsr phk jmp eor lsr eor " +
		"bvc eor eor eor mvn eor lsr eor cli eor phy tcd jml eor lsr eor " +
		"rts adc per adc stz adc ror adc pla adc ror rtl jmp adc ror adc " +
		"bvs adc adc adc stz adc ror adc sei adc ply tdc jmp adc ror adc " +
		"bra sta brl sta sty sta stx sta dey bit txa phb sty sta stx sta " +
		"bcc sta sta sta sty sta stx sta tya sta txs txy stz sta stz sta " +
		"ldy lda ldx lda ldy lda ldx lda tay lda tax plb ldy lda ldx lda " +
		"bcs lda lda lda ldy lda ldx lda clv lda tsx tyx ldy lda ldx lda " +
		"cpy cmp rep cmp cpy cmp dec cmp iny cmp dex wai cpy cmp dec cmp " +
		"bne cmp cmp cmp pei cmp dec cmp cld cmp phx stp jml cmp dec cmp " +
		"cpx sbc sep sbc cpx sbc inc sbc inx sbc nop xba cpx sbc inc sbc " +
		"beq sbc sbc sbc pea sbc inc sbc sed sbc plx xce jsr sbc inc sbc").Split(' ');

	private static readonly string msSnesModes =
		"#X#sddd[.m..aaal" + "r)(Sdee].c..abbL" + "aXlsddd[.m..aaal" + "r)(Seee].c..bbbL" +
		".X#svdd[.m..aaal" + "r)(Svee].c..lbbL" + ".XRsddd[.m..jaal" + "r)(Seee].c..JbbL" +
		"rXRsddd[.m..aaal" + "r)(Seef].c..abbL" + "xXxsddd[.m..aaal" + "r)(Seef].c..bbcL" +
		"xX#sddd[.m..aaal" + "r)(S(ee].c..KbbL" + "xX#sddd[.m..aaal" + "r)(Saee].c..JbbL";

	#region Memories

	private static unsafe byte* SnesAlloc(uint _uiSize)
	{
		byte* pData = (byte*)Marshal.AllocHGlobal((int)_uiSize).ToPointer();
		SnesClear(pData, _uiSize);
		return pData;
	}

	private static unsafe void SnesClear(byte* _pData, uint _uiSize)
	{
		for (uint ui = 0; ui < _uiSize; ++ui)
			_pData[ui] = 0;
	}

	/// <summary>
	/// LoROM bus: WRAM at 7E-7F and mirrored at 0000-1FFF of banks 00-3F/80-BF, I/O registers at
	/// 2000-7FFF of those banks, ROM at 8000-FFFF of every other bank, SRAM at 0000-7FFF of banks
	/// 70-7D/F0-FF. Returns 0 (unmapped), 1 ROM, 2 WRAM, 3 SRAM or 4 I/O, with the offset in it.
	/// </summary>
	private static int SnesBusRegion(uint _uiAddr, out uint _uiOffset)
	{
		uint uiBank = (_uiAddr >> 16) & 0xFF;
		uint uiPos = _uiAddr & 0xFFFF;

		_uiOffset = 0;
		if (uiBank == 0x7E || uiBank == 0x7F)
		{
			_uiOffset = _uiAddr & (SNES_WRAM_SIZE - 1);
			return 2;
		}
		uiBank &= 0x7F;
		if (uiBank < 0x40 && uiPos < 0x2000)
		{
			_uiOffset = uiPos;
			return 2;
		}
		if (uiBank < 0x40 && uiPos < 0x8000)
		{
			_uiOffset = uiPos - 0x2000;
			return 4;
		}
		if (uiPos >= 0x8000 && muiSnesRomSize > 0)
		{
			_uiOffset = ((uiBank << 15) | (uiPos & 0x7FFF)) % muiSnesRomSize;
			return 1;
		}
		if (uiBank >= 0x70 && uiPos < 0x8000 && muiSnesSramSize > 0)
		{
			_uiOffset = (((uiBank - 0x70) << 15) | uiPos) % muiSnesSramSize;
			return 3;
		}
		return 0;
	}

	private static unsafe byte* SnesBusByte(uint _uiAddr)
	{
		uint uiOffset;
		switch (SnesBusRegion(_uiAddr, out uiOffset))
		{
			case 1:
				return mpSnesRom + uiOffset;
			case 2:
				return mpSnesWram + uiOffset;
			case 3:
				return mpSnesSram + uiOffset;
			case 4:
				return mpSnesIO + uiOffset;
		}
		return null;
	}

	private static unsafe byte* SnesMemByte(uint _uiMemId, uint _uiAddr)
	{
		switch (_uiMemId)
		{
			case 0:
				return SnesBusByte(_uiAddr & (SNES_BUS_SIZE - 1));
			case 1:
			case 2:
				return mpSnesApuRam + (_uiAddr & 0xFFFF);
			case 3:
				return mpSnesVram + (_uiAddr & 0xFFFF);
			case 4:
				return mpSnesOam + (_uiAddr % 544);
			case 5:
				return mpSnesCgram + (_uiAddr & 0x1FF);
		}
		return null;
	}

	internal static unsafe int snes_debug_read(uint _uiMemId, uint _uiAddr)
	{
		byte* pByte = SnesMemByte(_uiMemId, _uiAddr);
		return (pByte != null) ? *pByte : 0;
	}

	internal static unsafe bool snes_debug_write(uint _uiMemId, uint _uiAddr, uint _uiValue)
	{
		byte* pByte = SnesMemByte(_uiMemId, _uiAddr);
		if (pByte == null)
			return false;
		*pByte = (byte)_uiValue;
		return true;
	}

	internal static unsafe sbyte* snes_debug_cpu_get_bus_map_name(uint _uiAddr)
	{
		uint uiOffset;
		return (sbyte*)mSnesRegionNames[SnesBusRegion(_uiAddr & (SNES_BUS_SIZE - 1), out uiOffset)].ToPointer();
	}

	/// <summary>
	/// Id 0 is the cartridge battery RAM; its size is 0 when the cartridge has none.
	/// </summary>
	internal static uint snes_get_memory_size(uint _uiId)
	{
		return (_uiId == 0) ? muiSnesSramSize : 0;
	}

	internal static unsafe byte* snes_get_memory_data(uint _uiId)
	{
		return (_uiId == 0) ? mpSnesSram : null;
	}

	internal static unsafe byte* snes_debug_get_rom(uint* _puiSize)
	{
		*_puiSize = muiSnesRomSize;
		return mpSnesRom;
	}

	internal static unsafe void snes_debug_ppu_get_regs(PPURegs* _pRegs)
	{
		byte* pPPU = mpSnesIO + 0x100;
		_pRegs->INIDISP = pPPU[0x00];
		_pRegs->OBSEL = pPPU[0x01];
		_pRegs->BGMODE = pPPU[0x05];
		_pRegs->MOSAIC = pPPU[0x06];
		for (int i = 0; i < 4; ++i)
			_pRegs->BGSC[i] = pPPU[0x07 + i];
		_pRegs->BGNBA[0] = pPPU[0x0B];
		_pRegs->BGNBA[1] = pPPU[0x0C];
		_pRegs->TM = pPPU[0x2C];
		_pRegs->TS = pPPU[0x2D];
	}

	#endregion

	#region Cartridge and power

	internal static unsafe void snes_set_window(HWND__* _hWnd)
	{
		mpSnesWindow = _hWnd;
		// Input is read from the window the core draws to, so it follows the window.
		if (mbSnesInit)
		{
			SNESInputUnInit();
			SNESInputInit(mpSnesWindow);
		}
	}

	/// <summary>
	/// Draws the frame: the stand-in has no PPU, so the window shows the backdrop colour, CGRAM
	/// entry 0 (BGR555).
	/// </summary>
	internal static unsafe void snes_video_refresh()
	{
		Control pWindow = Control.FromHandle((IntPtr)mpSnesWindow);
		if (pWindow != null)
		{
			uint uiColor = (uint)(mpSnesCgram[0] | mpSnesCgram[1] << 8);
			pWindow.BackColor = Color.FromArgb((int)(uiColor & 0x1F) << 3, (int)(uiColor >> 5 & 0x1F) << 3, (int)(uiColor >> 10 & 0x1F) << 3);
		}
	}

	internal static unsafe void snes_init()
	{
		mbSnesInit = true;
		mbSnesRunning = mbSnesPaused = mbSnesPauseRequest = false;
		SNESInputInit(mpSnesWindow);
	}

	internal static unsafe void snes_term()
	{
		SNESInputUnInit();
		SnesFreeCartridge();
		mbSnesInit = false;
		mbSnesRunning = mbSnesPaused = mbSnesPauseRequest = false;
	}

	private static unsafe void SnesFreeCartridge()
	{
		Marshal.FreeHGlobal((IntPtr)mpSnesRom);
		Marshal.FreeHGlobal((IntPtr)mpSnesSram);
		mpSnesRom = mpSnesSram = null;
		muiSnesRomSize = muiSnesSramSize = 0;
	}

	/// <summary>
	/// Copies the ROM image; the battery RAM size comes from the header byte at 00:FFD8 (2^n KiB).
	/// </summary>
	internal static unsafe bool snes_load_cartridge_normal(sbyte* _sXml, byte* _pData, uint _uiSize)
	{
		if (_pData == null || _uiSize == 0)
			return false;

		SnesFreeCartridge();
		mpSnesRom = SnesAlloc(_uiSize);
		Buffer.MemoryCopy(_pData, mpSnesRom, _uiSize, _uiSize);
		muiSnesRomSize = _uiSize;

		byte uiSramSize = *SnesBusByte(0xFFD8);
		if (uiSramSize > 0 && uiSramSize <= 7)
		{
			muiSnesSramSize = 1024u << uiSramSize;
			mpSnesSram = SnesAlloc(muiSnesSramSize);
		}
		return true;
	}

	/// <summary>
	/// Clears the RAMs and resets the CPU (emulation mode, PC at the reset vector 00:FFFC); the
	/// core then runs.
	/// </summary>
	internal static unsafe void snes_power()
	{
		SnesClear(mpSnesWram, SNES_WRAM_SIZE);
		SnesClear(mpSnesIO, SNES_IO_SIZE);
		SnesClear(mpSnesApuRam, 0x10000);
		SnesClear(mpSnesVram, 0x10000);
		SnesClear(mpSnesOam, 544);
		SnesClear(mpSnesCgram, 512);

		mSnesRegs = new CPURegister();
		mSnesRegs.PC = SnesRead16(0xFFFC);
		mSnesRegs.S = 0x01FF;
		mSnesRegs.P = 0x34;
		mbSnesE = true;

		mSnesCallstack.Clear();
		mSnesCallstack.Add(new StackInfo { uiRootAddress = mSnesRegs.PC, uiCallAddress = mSnesRegs.PC, uiStackPos = mSnesRegs.S });

		mbSnesRunning = true;
		mbSnesPaused = mbSnesPauseRequest = false;
		mbSnesStep = false;
	}

	internal static void snes_set_controller_port_device(bool _bPort, uint _uiDevice)
	{
		muiSnesPortDevice[_bPort ? 1 : 0] = _uiDevice;
	}

	#endregion

	#region Registers and call stack

	internal static unsafe void snes_debug_get_cpu_register(CPURegister* _pRegs)
	{
		*_pRegs = mSnesRegs;
	}

	internal static unsafe void snes_debug_set_cpu_register(CPURegister* _pRegs)
	{
		mSnesRegs = *_pRegs;
		mSnesRegs.PC &= SNES_BUS_SIZE - 1;
	}

	internal static uint snes_cpu_callstack_size()
	{
		return (uint)mSnesCallstack.Count;
	}

	internal static unsafe void snes_cpu_callstack_get(uint _uiIndex, StackInfo* _pInfo)
	{
		if (_uiIndex < mSnesCallstack.Count)
			*_pInfo = mSnesCallstack[(int)_uiIndex];
	}

	#endregion

	#region Map, labels, break maps

	internal static byte snes_debug_cpu_get_map(uint _uiPos)
	{
		return (mSnesMap != null && _uiPos < SNES_BUS_SIZE) ? mSnesMap[_uiPos] : (byte)0;
	}

	internal static void snes_debug_cpu_set_map(uint _uiPos, byte _uiValue)
	{
		if (_uiPos >= SNES_BUS_SIZE || (mSnesMap == null && _uiValue == 0))
			return;
		if (mSnesMap == null)
			mSnesMap = new byte[SNES_BUS_SIZE];
		mSnesMap[_uiPos] = _uiValue;
	}

	/// <summary>
	/// The name is copied; a null name removes the label.
	/// </summary>
	internal static unsafe void snes_debug_cpu_set_label(uint _uiPos, sbyte* _sName)
	{
		IntPtr pOld;
		if (mSnesLabels.TryGetValue(_uiPos, out pOld))
		{
			Marshal.FreeHGlobal(pOld);
			mSnesLabels.Remove(_uiPos);
		}
		if (_sName != null)
			mSnesLabels[_uiPos] = Marshal.StringToHGlobalAnsi(new string(_sName));
	}

	internal static unsafe sbyte* snes_debug_cpu_get_label(uint _uiPos)
	{
		IntPtr pName;
		return mSnesLabels.TryGetValue(_uiPos, out pName) ? (sbyte*)pName.ToPointer() : null;
	}

	/// <summary>
	/// Returns the position of the label, or 0xFFFFFFFF when no label has that name.
	/// </summary>
	internal static unsafe uint snes_debug_cpu_find_label(sbyte* _sName)
	{
		string sName = new string(_sName);
		foreach (KeyValuePair<uint, IntPtr> pLabel in mSnesLabels)
		{
			if (new string((sbyte*)pLabel.Value.ToPointer()) == sName)
				return pLabel.Key;
		}
		return uint.MaxValue;
	}

	internal static uint snes_debug_cpu_get_label_count()
	{
		return (uint)mSnesLabels.Count;
	}

	/// <summary>
	/// Writes up to _uiCount label positions, in ascending order.
	/// </summary>
	internal static unsafe void snes_debug_cpu_get_label_position(uint* _puiPos, uint _uiCount)
	{
		List<uint> aPos = new List<uint>(mSnesLabels.Keys);
		aPos.Sort();
		for (int i = 0; i < aPos.Count && i < _uiCount; ++i)
			_puiPos[i] = aPos[i];
	}

	/// <summary>
	/// Keeps a copy of the break map of one memory (one byte per address, bit 0 exec, bit 1 read,
	/// bit 2 write); a null map clears it.
	/// </summary>
	internal static unsafe void snes_debug_set_breakmap(uint _uiMemId, byte* _pMap)
	{
		if (_uiMemId >= mSnesBreakMap.Length)
			return;
		if (_pMap == null)
		{
			mSnesBreakMap[_uiMemId] = null;
			return;
		}
		mSnesBreakMap[_uiMemId] = new byte[muiSnesMemSize[_uiMemId]];
		Marshal.Copy((IntPtr)_pMap, mSnesBreakMap[_uiMemId], 0, (int)muiSnesMemSize[_uiMemId]);
	}

	#endregion

	#region Disassembly

	private static uint SnesOpLength(byte _uiOp, bool _bM8, bool _bX8, bool _bE)
	{
		switch (msSnesModes[_uiOp])
		{
			case '.':
				return 1;
			case 'm':
				return (_bM8 || _bE) ? 2u : 3u;
			case 'x':
				return (_bX8 || _bE) ? 2u : 3u;
			case 'a': case 'b': case 'c': case 'j': case 'J': case 'K': case 'R': case 'v':
				return 3;
			case 'l': case 'L':
				return 4;
		}
		return 2;
	}

	/// <summary>
	/// _bX set means 8-bit accumulator and index immediates; _bE is the emulation mode.
	/// </summary>
	internal static uint snes_debug_cpu_diasm_opcode_length(byte _uiOp, bool _bX, bool _bE)
	{
		return SnesOpLength(_uiOp, _bX, _bX, _bE);
	}

	/// <summary>
	/// Writes "mnemonic operand" (lower case, $hex operands; branch, jump and long targets as
	/// 24-bit addresses) into _sBuffer, which must hold 32 bytes, and returns it.
	/// </summary>
	internal static unsafe sbyte* snes_debug_cpu_diasm_opcode(sbyte* _sBuffer, uint _uiPos, bool _bX, bool _bE, byte _uiOp, byte _ui1, byte _ui2, byte _ui3)
	{
		uint uiWord = (uint)(_ui1 | (_ui2 << 8));
		uint uiLong = uiWord | ((uint)_ui3 << 16);
		uint uiBank = _uiPos & 0xFF0000;
		string sOperand;

		switch (msSnesModes[_uiOp])
		{
			case '.': sOperand = null; break;
			case 'm':
			case 'x': sOperand = (_bX || _bE) ? string.Format("#${0:X2}", _ui1) : string.Format("#${0:X4}", uiWord); break;
			case '#': sOperand = string.Format("#${0:X2}", _ui1); break;
			case 'd': sOperand = string.Format("${0:X2}", _ui1); break;
			case 'e': sOperand = string.Format("${0:X2},x", _ui1); break;
			case 'f': sOperand = string.Format("${0:X2},y", _ui1); break;
			case '(': sOperand = string.Format("(${0:X2})", _ui1); break;
			case 'X': sOperand = string.Format("(${0:X2},x)", _ui1); break;
			case ')': sOperand = string.Format("(${0:X2}),y", _ui1); break;
			case '[': sOperand = string.Format("[${0:X2}]", _ui1); break;
			case ']': sOperand = string.Format("[${0:X2}],y", _ui1); break;
			case 's': sOperand = string.Format("${0:X2},s", _ui1); break;
			case 'S': sOperand = string.Format("(${0:X2},s),y", _ui1); break;
			case 'a': sOperand = (_uiOp == 0x20 || _uiOp == 0x4C) ? string.Format("${0:X6}", uiBank | uiWord) : string.Format("${0:X4}", uiWord); break;
			case 'b': sOperand = string.Format("${0:X4},x", uiWord); break;
			case 'c': sOperand = string.Format("${0:X4},y", uiWord); break;
			case 'j': sOperand = string.Format("(${0:X4})", uiWord); break;
			case 'J': sOperand = string.Format("(${0:X4},x)", uiWord); break;
			case 'K': sOperand = string.Format("[${0:X4}]", uiWord); break;
			case 'l': sOperand = string.Format("${0:X6}", uiLong); break;
			case 'L': sOperand = string.Format("${0:X6},x", uiLong); break;
			case 'r': sOperand = string.Format("${0:X6}", uiBank | ((_uiPos + 2 + (uint)(sbyte)_ui1) & 0xFFFF)); break;
			case 'R': sOperand = string.Format("${0:X6}", uiBank | ((_uiPos + 3 + (uint)(short)uiWord) & 0xFFFF)); break;
			default: sOperand = string.Format("${0:X2},${1:X2}", _ui2, _ui1); break;
		}

		byte[] aText = Encoding.ASCII.GetBytes((sOperand != null) ? msSnesMnemonics[_uiOp] + " " + sOperand : msSnesMnemonics[_uiOp]);
		for (int i = 0; i < aText.Length; ++i)
			_sBuffer[i] = (sbyte)aText[i];
		_sBuffer[aText.Length] = 0;
		return _sBuffer;
	}

	#endregion

	#region Running

	private static unsafe int SnesRead8(uint _uiAddr)
	{
		byte* pByte = SnesBusByte(_uiAddr & (SNES_BUS_SIZE - 1));
		return (pByte != null) ? *pByte : 0;
	}

	private static uint SnesRead16(uint _uiAddr)
	{
		return (uint)(SnesRead8(_uiAddr) | (SnesRead8(_uiAddr + 1) << 8));
	}

	private static unsafe void SnesPush(uint _uiValue)
	{
		byte* pByte = SnesBusByte(mSnesRegs.S);
		if (pByte != null)
			*pByte = (byte)_uiValue;
		mSnesRegs.S--;
	}

	private static uint SnesPull()
	{
		mSnesRegs.S++;
		return (uint)SnesRead8(mSnesRegs.S);
	}

	/// <summary>
	/// Moves the PC over one instruction. Calls and returns go through the stack and the call
	/// stack; REP, SEP, CLC, SEC and XCE update the flags that size the next instructions.
	/// </summary>
	private static void SnesExecute()
	{
		uint uiPC = mSnesRegs.PC;
		uint uiBank = uiPC & 0xFF0000;
		byte uiOp = (byte)SnesRead8(uiPC);
		uint uiOperand = (uint)(SnesRead8(uiPC + 1) | (SnesRead8(uiPC + 2) << 8) | (SnesRead8(uiPC + 3) << 16));
		uint uiNext = uiBank | ((uiPC + SnesOpLength(uiOp, (mSnesRegs.P & 0x20) != 0, (mSnesRegs.P & 0x10) != 0, mbSnesE)) & 0xFFFF);
		uint uiStack = mSnesRegs.S;
		bool bCarry;

		switch (uiOp)
		{
			case 0x20:
			case 0x22:
				if (uiOp == 0x22)
					SnesPush(uiPC >> 16);
				SnesPush((uiNext - 1) >> 8);
				SnesPush(uiNext - 1);
				uiNext = (uiOp == 0x22) ? (uiOperand & 0xFFFFFF) : (uiBank | (uiOperand & 0xFFFF));
				if (mSnesCallstack.Count < SNES_CALLSTACK_MAX)
					mSnesCallstack.Add(new StackInfo { uiRootAddress = uiNext, uiCallAddress = uiPC, uiStackPos = uiStack });
				break;
			case 0x60:
			case 0x6B:
				uiNext = SnesPull();
				uiNext |= SnesPull() << 8;
				uiNext = ((uiOp == 0x6B) ? (SnesPull() << 16) : uiBank) | ((uiNext + 1) & 0xFFFF);
				if (mSnesCallstack.Count > 1)
					mSnesCallstack.RemoveAt(mSnesCallstack.Count - 1);
				break;
			case 0xC2:
				mSnesRegs.P &= (byte)~uiOperand;
				break;
			case 0xE2:
				mSnesRegs.P |= (byte)uiOperand;
				break;
			case 0x18:
				mSnesRegs.P &= 0xFE;
				break;
			case 0x38:
				mSnesRegs.P |= 0x01;
				break;
			case 0xFB:
				bCarry = (mSnesRegs.P & 1) != 0;
				mSnesRegs.P = (byte)((mSnesRegs.P & 0xFE) | (mbSnesE ? 1 : 0));
				mbSnesE = bCarry;
				break;
		}

		// In emulation mode the accumulator and index registers stay 8-bit.
		if (mbSnesE)
			mSnesRegs.P |= 0x30;
		mSnesRegs.PC = uiNext;
	}

	private static bool SnesIsExecBreak()
	{
		byte[] aMap = mSnesBreakMap[0];
		return aMap != null && (aMap[mSnesRegs.PC] & SNES_BREAK_EXEC) != 0;
	}

	/// <summary>
	/// Executes until the call stack holds fewer than _iDepth frames or the PC reaches an exec
	/// break, at most SNES_STEP_LIMIT instructions, then breaks.
	/// </summary>
	private static void SnesRunToDepth(int _iDepth)
	{
		for (int i = 0; i < SNES_STEP_LIMIT; ++i)
		{
			SnesExecute();
			if (mSnesCallstack.Count < _iDepth || SnesIsExecBreak())
				break;
		}
		SnesBreak();
	}

	/// <summary>
	/// The core stops (a pending step is dropped) and reports the break to the running emulator.
	/// </summary>
	private static void SnesBreak()
	{
		mbSnesRunning = mbSnesPauseRequest = mbSnesStep = false;
		mbSnesPaused = true;
		CPUBreak(0);
	}

	/// <summary>
	/// Reads the pads into the auto-joypad registers 4218-421F (12 inputs per pad, in the order
	/// SNESInputMgr names them; a multitap's second pad goes to 421C/421E).
	/// </summary>
	private static unsafe void SnesPollPads()
	{
		int[] aBits = { 11, 10, 9, 8, 13, 12, 7, 15, 6, 14, 5, 4 };

		SNESInputPoll();
		for (uint uiPort = 0; uiPort < 2; ++uiPort)
		{
			uint uiDevice = muiSnesPortDevice[uiPort];
			uint uiPads = (uiDevice == 1) ? 1u : (uiDevice == 2) ? 2u : 0u;
			for (uint uiPad = 0; uiPad < uiPads; ++uiPad)
			{
				uint uiValue = 0;
				for (uint uiId = 0; uiId < aBits.Length; ++uiId)
				{
					if (SNESInputState(uiPort != 0, uiDevice, uiPad, uiId) != 0)
						uiValue |= 1u << aBits[uiId];
				}
				byte* pReg = mpSnesIO + (0x4218 - 0x2000) + uiPad * 4 + uiPort * 2;
				pReg[0] = (byte)uiValue;
				pReg[1] = (byte)(uiValue >> 8);
			}
		}
	}

	/// <summary>
	/// One frame: serves a pause request, or carries out a step request and breaks, or reads the
	/// pads and walks up to SNES_INSTRUCTIONS_PER_FRAME instructions, stopping on an exec break.
	/// </summary>
	internal static void snes_run()
	{
		if (!mbSnesRunning)
			return;
		if (mbSnesPauseRequest)
		{
			SnesBreak();
			return;
		}
		if (mbSnesStep)
		{
			if (miSnesStepDepth == 0)
			{
				SnesExecute();
				SnesBreak();
			}
			else
				SnesRunToDepth(miSnesStepDepth);
			return;
		}

		SnesPollPads();
		for (int i = 0; i < SNES_INSTRUCTIONS_PER_FRAME; ++i)
		{
			SnesExecute();
			if (SnesIsExecBreak())
			{
				SnesBreak();
				return;
			}
		}
		snes_video_refresh();
	}

	internal static void snes_cpu_play()
	{
		mbSnesRunning = true;
		mbSnesPaused = mbSnesPauseRequest = false;
	}

	internal static void snes_cpu_pause()
	{
		if (mbSnesRunning)
			mbSnesPauseRequest = true;
	}

	internal static bool snes_cpu_is_need_break()
	{
		return mbSnesPaused;
	}

	/// <summary>
	/// A step is a request: the core runs on (it does not need a break) and the next frame
	/// carries the step out, then breaks; it takes the place of a pause request.
	/// </summary>
	private static void SnesRequestStep(int _iDepth)
	{
		mbSnesStep = true;
		miSnesStepDepth = _iDepth;
		mbSnesRunning = true;
		mbSnesPaused = mbSnesPauseRequest = false;
	}

	internal static void snes_cpu_step_in()
	{
		SnesRequestStep(0);
	}

	/// <summary>
	/// Runs a JSR/JSL to its return; any other instruction is a step in.
	/// </summary>
	internal static void snes_cpu_step_over()
	{
		byte uiOp = (byte)SnesRead8(mSnesRegs.PC);
		if (uiOp == 0x20 || uiOp == 0x22)
			SnesRequestStep(mSnesCallstack.Count + 1);
		else
			snes_cpu_step_in();
	}

	internal static void snes_cpu_step_out()
	{
		SnesRequestStep(mSnesCallstack.Count);
	}

	#endregion

	#region State

	private static unsafe uint SnesStateSize(int _iFrames)
	{
		return (uint)(8 + sizeof(CPURegister) + 1 + 4 + _iFrames * sizeof(StackInfo)) + SNES_WRAM_SIZE + SNES_IO_SIZE + 0x10000 * 2 + 544 + 512 + muiSnesSramSize;
	}

	private static unsafe byte* SnesCopy(byte* _pDst, byte* _pSrc, uint _uiSize)
	{
		Buffer.MemoryCopy(_pSrc, _pDst, _uiSize, _uiSize);
		return _pDst + _uiSize;
	}

	internal static uint snes_serialize_size()
	{
		return SnesStateSize(mSnesCallstack.Count);
	}

	/// <summary>
	/// Layout: id, SRAM size, registers, emulation flag, call stack, then WRAM, I/O registers,
	/// APU RAM, VRAM, OAM, CGRAM and SRAM.
	/// </summary>
	internal static unsafe bool snes_serialize(byte* _pData, uint _uiSize)
	{
		if (_pData == null || _uiSize < snes_serialize_size())
			return false;

		*(uint*)_pData = SNES_STATE_ID;
		*(uint*)(_pData + 4) = muiSnesSramSize;
		*(CPURegister*)(_pData + 8) = mSnesRegs;
		byte* pCur = _pData + 8 + sizeof(CPURegister);
		*pCur++ = (byte)(mbSnesE ? 1 : 0);
		*(int*)pCur = mSnesCallstack.Count;
		pCur += 4;
		foreach (StackInfo sInfo in mSnesCallstack)
		{
			*(StackInfo*)pCur = sInfo;
			pCur += sizeof(StackInfo);
		}
		pCur = SnesCopy(pCur, mpSnesWram, SNES_WRAM_SIZE);
		pCur = SnesCopy(pCur, mpSnesIO, SNES_IO_SIZE);
		pCur = SnesCopy(pCur, mpSnesApuRam, 0x10000);
		pCur = SnesCopy(pCur, mpSnesVram, 0x10000);
		pCur = SnesCopy(pCur, mpSnesOam, 544);
		pCur = SnesCopy(pCur, mpSnesCgram, 512);
		SnesCopy(pCur, mpSnesSram, muiSnesSramSize);
		return true;
	}

	/// <summary>
	/// Refuses a state of another kind, of another SRAM size, or shorter than its content.
	/// </summary>
	internal static unsafe bool snes_unserialize(byte* _pData, uint _uiSize)
	{
		if (_pData == null || _uiSize < 8 + sizeof(CPURegister) + 5 || *(uint*)_pData != SNES_STATE_ID || *(uint*)(_pData + 4) != muiSnesSramSize)
			return false;

		byte* pCur = _pData + 8 + sizeof(CPURegister) + 1;
		int iFrames = *(int*)pCur;
		if (iFrames < 0 || iFrames > SNES_CALLSTACK_MAX || _uiSize < SnesStateSize(iFrames))
			return false;

		mSnesRegs = *(CPURegister*)(_pData + 8);
		mbSnesE = pCur[-1] != 0;
		pCur += 4;
		mSnesCallstack.Clear();
		for (int i = 0; i < iFrames; ++i)
		{
			mSnesCallstack.Add(*(StackInfo*)pCur);
			pCur += sizeof(StackInfo);
		}
		SnesCopy(mpSnesWram, pCur, SNES_WRAM_SIZE);
		pCur += SNES_WRAM_SIZE;
		SnesCopy(mpSnesIO, pCur, SNES_IO_SIZE);
		pCur += SNES_IO_SIZE;
		SnesCopy(mpSnesApuRam, pCur, 0x10000);
		pCur += 0x10000;
		SnesCopy(mpSnesVram, pCur, 0x10000);
		pCur += 0x10000;
		SnesCopy(mpSnesOam, pCur, 544);
		pCur += 544;
		SnesCopy(mpSnesCgram, pCur, 512);
		pCur += 512;
		SnesCopy(mpSnesSram, pCur, muiSnesSramSize);
		return true;
	}

	#endregion
}
