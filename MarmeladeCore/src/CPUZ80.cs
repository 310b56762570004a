using System;

namespace Marmelade.Core
{
    /// <summary>
    /// Register names for the Z80 view, including the four shadow pairs marked with a quote.
    /// </summary>
    public class RegistersZ80 : Registers
    {
        private string[] mNames;

        public RegistersZ80()
        {
            InitName();
        }


        ///<summary>
        /// Get the number of registers in this CPU.
        /// </summary>   
        public override int GetRegisterCount()
        {
            return mNames.Length;
        }

        /// <summary>
        /// Get the specified register name.
        /// </summary>  
        public override string GetRegisterName(int _iIndex)
        {
            // A negative index is not rejected and will throw from the array access.
            if (_iIndex < mNames.Length)
                return mNames[_iIndex];

            return null;
        }

        private void InitName()
        {
            mNames = new string[12];
            mNames[0] = "PC";
            mNames[1] = "AF";
            mNames[2] = "BC";
            mNames[3] = "DE";
            mNames[4] = "HL";
            mNames[5] = "SP";
            mNames[6] = "IX";
            mNames[7] = "IY";
            mNames[8] = "AF'";
            mNames[9] = "BC'";
            mNames[10] = "DE'";
            mNames[11] = "HL'";
        }

        /// <summary>
        /// Get the register value as 4 hex digits, in the order of the names.
        /// </summary>
        public override unsafe string GetRegisterValue(int _iIndex)
        {
            Gens.RegistersZ80 sRegs;
            if ((uint)_iIndex >= mNames.Length)
                return null;
            Gens.z80_get_registers(&sRegs);

            // Gens.RegistersZ80 declares its fields in the order of the names.
            return (&sRegs.PC)[_iIndex].ToString("X4");
        }

        /// <summary>
        /// Set a register from hex text; text that is not hex is ignored.
        /// </summary>
        public override unsafe void SetRegisterValue(int _iIndex, string _Value)
        {
            Gens.RegistersZ80 sRegs;
            ushort uiValue;

            if ((uint)_iIndex >= mNames.Length || !ushort.TryParse(_Value, System.Globalization.NumberStyles.HexNumber, null, out uiValue))
                return;

            Gens.z80_get_registers(&sRegs);
            (&sRegs.PC)[_iIndex] = uiValue;
            Gens.z80_set_registers(&sRegs);
        }

        public override unsafe uint GetRunningAddr()
        {
            Gens.RegistersZ80 sRegs;
            Gens.z80_get_registers(&sRegs);
            return sRegs.PC;
        }

        public override unsafe uint GetStackAddr()
        {
            Gens.RegistersZ80 sRegs;
            Gens.z80_get_registers(&sRegs);
            return sRegs.SP;
        }
    }
    /// <summary>
    /// Z80 disassembler; little-endian with a 2-byte word and 3-byte long, and no dump formats.
    /// </summary>
    public class DiasmZ80 : Diassembler
    {
        /// <summary>
        /// Indicate if GetOpcodeFormatedText function is supported.
        /// </summary>    
        public override bool IsSupportFormatedText()
        {
            return false;
        }

        /// <summary>
        /// Get a opcode instruction text with formated text.
        /// </summary>    
        public override string GetOpcodeFormatedText(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            return GetOpcodeText(_pMem, _uiPosition, _uiFlag);
        }

        /// <summary>
        /// Get a opcode instruction text, read from the core's Z80 bus at the position.
        /// </summary>
        public override string GetOpcodeText(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            return Gens.z80_debug_cpu_diasm_opcode_text((ushort)_uiPosition);
        }

        /// <summary>
        /// Get a opcode size in byte.
        /// </summary>    
        public override uint GetOpcodeSize(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            // The position is cut to 16 bits, matching the Z80's 64 KB address space; the memory
            // and flag arguments are not used.
            return Gens.z80_debug_cpu_diasm_opcode_length((ushort)_uiPosition);
        }

        /// <summary>
        /// Get the value used by an operand for a read or write.
        /// </summary>    
        public override bool GetResultOperand(Memory _pMem, uint _uiPosition, uint _uiFlag, uint _iOperandIndex, out uint _uiValue)
        {
            // Operand results are not evaluated; the value is always 0 and the call always fails.
            _uiValue = 0;
            return false;
        }

        /// <summary>
        /// Get the endianness used by the processor.
        /// </summary> 
        public override EndiannessTypes GetEndiannessType()
        {
            return EndiannessTypes.LittleEndian;
        }

        #region Diag

        /// <summary>
        /// Get the 2 byte datatype size.
        /// </summary>
        public override uint GetWordSize()
        {
            return 2;
        }

        /// <summary>
        /// Get the size of the 3 byte datatype.
        /// </summary>  
        public override uint GetLongSize()
        {
            return 3;
        }
        #endregion

        #region MarmeladeAsm

        /// <summary>
        /// Get  the number of dump formats by that MarmeladeAsm support.
        /// </summary>   
        public override uint GetDumpFormatCount()
        {
            return 0;
        }

        /// <summary>
        /// Get a dump format name.
        /// </summary>    
        public override string GetDumpFormatName(uint _uiIndex)
        {
            return null;
        }

        /// <summary>
        /// Dump a Disassembly .asm file to specified mapping region.
        /// </summary>    
        public override void DumpFormat(uint _uiIndex, Memory _pMem, uint _uiStartPosition, uint _uiEndPosition, string _sFile)
        {

        }
        #endregion
    }
    /// <summary>
    /// Binds the Z80 registers, disassembler and bus; there is no call stack or assembler patcher.
    /// </summary>
    public class CPUZ80 : CPUMgr
    {
        private String mName;
        private RegistersZ80 mRegs;
        private DiasmZ80 mDiasm;
        private Memory mBus;
        private AssemblerPatcher[] mAsmPatcher;

        public CPUZ80(Memory _Bus)
        {
            mName = "Z80";
            mRegs = new RegistersZ80();
            mDiasm = new DiasmZ80();
            mBus = _Bus;
        }

        /// <summary>
        /// Get CPU name.
        /// </summary>    
        public override string GetName()
        {
            return mName;
        }

        /// <summary>
        /// Get the memory space of the main BUS.
        /// </summary>      
        public override Memory GetBusMem()
        {
            return mBus;
        }

        /// <summary>
        /// Get the CPU registers.
        /// </summary>      
        public override Registers GetRegisters()
        {
            return mRegs;
        }

        /// <summary>
        /// Get the CPU disaseembler.
        /// </summary>      
        public override Diassembler GetDiasm()
        {
            return mDiasm;
        }

        /// <summary>
        /// Get the CPU calls stack.
        /// </summary>      
        public override Callstack GetCallstack()
        {
            // Callers must handle a null call stack for this processor.
            return null;
        }

        public override AssemblerPatcher[] GetAsmPatcher()
        {
            return null;
        }

        /// <summary>
        /// Get the number of valid step (1,2,4,8)
        /// </summary>    
        public override uint GetValidStep()
        {
            // Step-size mask 1 allows single steps only.
            return 1;
        }

        /// <summary>
        /// Step into.
        /// </summary>      
        public override void StepIn()
        {
            Gens.z80_cpu_step_in();
        }

        /// <summary>
        /// Step out.
        /// </summary>      
        public override void StepOut()
        {
            Gens.z80_cpu_step_out();
        }

        /// <summary>
        /// Step over.
        /// </summary>      
        public override void StepOver()
        {
            Gens.z80_cpu_step_over();
        }
    }
}
