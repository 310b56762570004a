using System;

namespace Marmelade.Core
{
    /// <summary>
    /// Register names for the 68000 view: PC, A0-A7, D0-D7 and SR, 18 in all.
    /// </summary>
    public class Registers68000 : Registers
    {
        private string[] mNames;

        public Registers68000()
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
            int index, sNameIndex;

            mNames = new string[18];
            mNames[0] = "PC";

            for (index = 0; index < 8; index++)
            {
                // For index n, A n is stored at n+1 and D n at n+9, giving PC at 0, A0-A7 at 1-8,
                // D0-D7 at 9-16 and SR at 17.
                sNameIndex = index + 9;
                mNames[sNameIndex - 8] = "A" + index;
                mNames[sNameIndex] = "D" + index;
            }

            mNames[17] = "SR";

        }

        /// <summary>
        /// Get the register value as hex text, in the order of the names.
        /// </summary>
        public override unsafe string GetRegisterValue(int _iIndex)
        {
            Gens.Registers68K sRegs;
            Gens.m68k_get_registers(&sRegs);

            if (_iIndex == 0)
                return sRegs.PC.ToString("X8");
            if (_iIndex < 9)
                return sRegs.A[_iIndex - 1].ToString("X8");
            if (_iIndex < 17)
                return sRegs.D[_iIndex - 9].ToString("X8");
            return sRegs.SR.ToString("X4");
        }

        /// <summary>
        /// Set a register from hex text; text that is not hex is ignored.
        /// </summary>
        public override unsafe void SetRegisterValue(int _iIndex, string _Value)
        {
            Gens.Registers68K sRegs;
            uint uiValue;

            if (!uint.TryParse(_Value, System.Globalization.NumberStyles.HexNumber, null, out uiValue))
                return;

            Gens.m68k_get_registers(&sRegs);
            if (_iIndex == 0)
                sRegs.PC = uiValue;
            else if (_iIndex < 9)
                sRegs.A[_iIndex - 1] = uiValue;
            else if (_iIndex < 17)
                sRegs.D[_iIndex - 9] = uiValue;
            else
                sRegs.SR = uiValue & 0xFFFF;
            Gens.m68k_set_registers(&sRegs);
        }

        public override unsafe uint GetRunningAddr()
        {
            Gens.Registers68K sRegs;
            Gens.m68k_get_registers(&sRegs);
            return sRegs.PC;
        }

        /// <summary>
        /// The stack pointer, A7.
        /// </summary>
        public override unsafe uint GetStackAddr()
        {
            Gens.Registers68K sRegs;
            Gens.m68k_get_registers(&sRegs);
            return sRegs.A[7];
        }
    }

    /// <summary>
    /// 68000 disassembler; big-endian, with a 4-byte long. No dump formats are offered.
    /// </summary>
    public class Diasm68000 : Diassembler
    {
        /// <summary>
        /// Indicate if GetOpcodeFormatedText function is supported.
        /// </summary>    
        public override bool IsSupportFormatedText()
        {
            return true;
        }

        /// <summary>
        /// Get a opcode instruction text, read from the core's 68000 bus at the position.
        /// </summary>
        public override string GetOpcodeText(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            return Gens.m68k_debug_cpu_diasm_opcode_text(_uiPosition);
        }

        /// <summary>
        /// Get a opcode instruction text with formated text.
        /// </summary>
        public override string GetOpcodeFormatedText(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            return GetOpcodeText(_pMem, _uiPosition, _uiFlag);
        }

        /// <summary>
        /// Get a opcode size in byte.
        /// </summary>    
        public override uint GetOpcodeSize(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            // The length is taken from the native core at the position; the memory and flag
            // arguments are not used.
            return Gens.m68k_debug_cpu_diasm_opcode_length(_uiPosition);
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
            return EndiannessTypes.BigEndian;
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
        /// Get the 4 byte datatype size.
        /// </summary> 
        public override uint GetLongSize()
        {
            return 4;
        }
        #endregion

        #region MDAsm

        /// <summary>
        /// Get  the number of dump formats by that MarmeladeAsm support.
        /// </summary>   
        public override uint GetDumpFormatCount()
        {
            // Must stay 0 while GetDumpFormatName returns null and DumpFormat writes nothing.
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
    /// Binds the 68000 registers, disassembler, call stack and bus; no assembler patchers are
    /// offered.
    /// </summary>
    public class CPU68000 : CPUMgr
    {
        private String mName;
        private Registers68000 mRegs;
        private Diasm68000 mDisasm;
        private Callstack68000 mCallstack;
        private Memory mBus;
        private AssemblerPatcher[] mAsmPatcher;

        public CPU68000(Memory _Bus)
        {
            mName = "68000";
            mRegs = new Registers68000();
            mDisasm = new Diasm68000();
            mCallstack = new Callstack68000();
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
            return mDisasm;
        }

        /// <summary>
        /// Get the CPU calls stack.
        /// </summary>      
        public override Callstack GetCallstack()
        {
            return mCallstack;
        }

        public override AssemblerPatcher[] GetAsmPatcher()
        {
            // Always null here, even though a patcher field exists.
            return null;
        }

        /// <summary>
        /// Get the number of valid step (1,2,4,8)
        /// </summary>    
        public override uint GetValidStep()
        {
            // Step-size mask 7 allows steps of 1, 2 and 4.
            return 7;
        }

        /// <summary>
        /// Step into.
        /// </summary>      
        public override void StepIn()
        {
            Gens.m68k_cpu_step_in();
        }

        /// <summary>
        /// Step out.
        /// </summary>      
        public override void StepOut()
        {
            Gens.m68k_cpu_step_out();
        }

        /// <summary>
        /// Step over.
        /// </summary>      
        public override void StepOver()
        {
            Gens.m68k_cpu_step_over();
        }

    }
}
