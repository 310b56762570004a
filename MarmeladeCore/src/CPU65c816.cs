using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Marmelade.Core
{
    /// <summary>
    /// Disassembler for the 65c816; instruction lengths come from the native debug core and depend
    /// on the two low bits of the position's map flags.
    /// </summary>
    public class Diasm65c816 : Diassembler
    {
        public override bool IsSupportFormatedText()
        {
            return false;
        }

        /// <summary>
        /// Get a opcode instruction text with formated text.
        /// </summary>     
        public override string GetOpcodeFormatedText(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            // Formatted text is not supported, so the plain opcode text is returned unchanged.
            return this.GetOpcodeText(_pMem, _uiPosition, _uiFlag);
        }

        /// <summary>
        /// Get a opcode instruction text: mnemonic, a space, then the operand. The flag bits are
        /// passed as in GetOpcodeSize.
        /// </summary>
        public override unsafe string GetOpcodeText(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            sbyte* sText = stackalloc sbyte[32];

            NativeBindings.snes_debug_cpu_diasm_opcode(sText, _uiPosition, ((_uiFlag >> 1) & 1) != 0, (_uiFlag & 1) != 0,
                                                (byte)_pMem.GetByte(_uiPosition), (byte)_pMem.GetByte(_uiPosition + 1),
                                                (byte)_pMem.GetByte(_uiPosition + 2), (byte)_pMem.GetByte(_uiPosition + 3));
            return new string(sText);
        }

        /// <summary>
        /// Get a opcode size in byte.
        /// </summary>    
        public override uint GetOpcodeSize(Memory _pMem, uint _uiPosition, uint _uiFlag)
        {
            byte sIndex, sIndex1;

            // Bit 0 of the flag is passed as the last argument and bit 1 as the second; swapping
            // them changes the computed length of immediate operands. Example: flag 2 gives sIndex
            // 0 and sIndex1 1.
            sIndex = (byte)(_uiFlag & 1);
            sIndex1 = (byte)((_uiFlag >> 1) & 1);
            return (uint)NativeBindings.snes_debug_cpu_diasm_opcode_length((byte)_pMem.GetByte(_uiPosition),
                                                          sIndex1 != 0, sIndex != 0);
        }


        /// <summary>
        /// Operand results are not evaluated for this processor; the value is always 0 and the call
        /// always reports failure.
        /// </summary>
        public override bool GetResultOperand(Memory _pMem, uint _uiPosition, uint _uiFlag, uint _iOperandIndex, out uint _uiValue)
        {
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
            // Must match the number of names GetDumpFormatName returns for indexes 0 and 1.
            return 2;
        }

        /// <summary>
        /// Get a dump format name.
        /// </summary>    
        public override string GetDumpFormatName(uint _uiIndex)
        {
            switch (_uiIndex)
            {
                case 0:
                    return "Bass";
                case 1:
                    return "xkas 0.06";
            }
            // Any index past the supported formats yields null.
            return null;
        }

        /// <summary>
        /// Dump a Disassembly .asm file to specified mapping region.
        /// </summary>    
        public override void DumpFormat(uint _uiIndex, Memory _pMem, uint _uiStartPosition, uint _uiEndPosition, string _sFile)
        {
            // Index 1, xkas 0.06, goes through the Bass writer with its own header and comments.
            switch (_uiIndex)
            {
                case 0:
                    this.DumpBass(_pMem, _uiStartPosition, _uiEndPosition, _sFile);
                    break;
                case 1:
                    this.DumpBass(_pMem, _uiStartPosition, _uiEndPosition, _sFile, true);
                    break;
            }
        }

        /// <summary>
        /// Writes the range as Bass assembly: comment lines, label, then one directive or
        /// instruction per map entry, with the last comment line appended at the end of the line.
        /// With _bXkas it is xkas 0.06 source: an "org $008000" header and ';' comments.
        /// </summary>
        private void DumpBass(Memory _pMem, uint _uiStartPos, uint _uiEndPos, string _sFile, bool _bXkas = false)
        {
            System.Text.StringBuilder sBuild = new StringBuilder(8192);
            string sInst;
            string[] asWords;
            MemoryMap mMap = _pMem.GetMap();
            uint sMinStrPos, sMaxStrPos, sCurStrPos, sValue;
            int sIndex;
            string sLabel;
            String sCommentMain, sCommentSub;
            char[] sChar = new char[] { '\n' };

            // The bounds may be given in either order; the range is inclusive at both ends.
            sMinStrPos = Math.Min(_uiStartPos, _uiEndPos);
            sMaxStrPos = Math.Max(_uiStartPos, _uiEndPos);

            // The patch header uses the lower bound as a six-digit hex address, e.g. 0x8000
            // becomes "$008000".
            sBuild.Append(_bXkas ? "\norg $" : "\n{util::patch $");
            sBuild.AppendFormat("{0,6:X6}", sMinStrPos);
            sBuild.Append(_bXkas ? "\n" : "}\n");

            sCurStrPos = sMinStrPos;
            // With sMaxStrPos equal to 0xFFFFFFFF this condition never fails, since the position
            // wraps to zero.
            while (sCurStrPos <= sMaxStrPos)
            {
                sLabel = mMap.GetLabel(sCurStrPos);

                string sCommentEnd;
                sCommentMain = mMap.GetComment(sCurStrPos);
                sCommentSub = null;
                sCommentEnd = null;

                if (sCommentMain != null)
                {
                    // Text before the last newline becomes comment lines above the entry; text
                    // after it becomes a trailing comment on the same line. A comment without
                    // newline is all placed above, with an empty tail.
                    sIndex = sCommentMain.LastIndexOf('\n');
                    if (sIndex == -1)
                    {
                        sCommentSub = sCommentMain;
                        sCommentEnd = "";
                    }
                    else
                    {
                        sCommentSub = sCommentMain.Substring(0, sIndex);
                        sCommentEnd = sCommentMain.Substring(sIndex+1);
                    }
                }
                

                if ((sCommentSub != null) && sCommentSub.Length > 0)
                {
                    string[] sSubs = sCommentSub.Split(sChar);

                    for (int i = 0; i < sSubs.Length; i++)
                    {
                        // Empty lines still emit a newline so blank lines inside a comment are
                        // kept.
                        if (sSubs[i].Length > 0)
                        {
                            sBuild.Append(_bXkas ? ";" : "//");
                            sBuild.Append(sSubs[i]);
                        }
                        sBuild.Append("\n");
                    }

                }
                
                if (sLabel != null)
                {
                    sBuild.Append(mMap.GetLabel(sCurStrPos));
                    sBuild.Append(":\n");
                }

                switch (mMap.GetMapType(sCurStrPos))
                {
                    case MapTypes.Code:
                        {
                            sInst = this.GetOpcodeText(_pMem, sCurStrPos, mMap.GetFlags(sCurStrPos));
                            // The opcode text is split on single spaces: word 0 is the mnemonic,
                            // word 1 the first operand, later words are copied after a space.
                            asWords = sInst.Split(' ');
                            sBuild.Append("\t");
                            // The mnemonic "tdc" is written out as "tda" for the Bass output.
                            if (asWords[0] == "tdc")
                            {
                                asWords[0] = "tda";
                            }
                            sBuild.Append(asWords[0]);
                            sBuild.Append(" ");


                            if (asWords.Length > 1)
                            {
                                if (asWords[1].Length > 0 && asWords[1][0] == '$')
                                {
                                    // Only operands with at least six hex digits after '$' are
                                    // treated as full addresses that may be replaced by a label;
                                    // shorter ones are printed as they are.
                                    sIndex = this.CountHexDigit(asWords[1], 1);
                                    if (sIndex >= 6)
                                    {
                                        // Example: "$808000,x" gives 6 digits, value 0x808000; if
                                        // it has a label, the label is written followed by ",x".
                                        sValue = Convert.ToUInt32(asWords[1].Substring(1, sIndex), 16);
                                        string label;
                                        label = mMap.GetLabel(sValue);

                                        if (label != null)
                                        {
                                            string  others;
                                            others = asWords[1].Substring(sIndex + 1, asWords[1].Length - (sIndex + 1));
                                            sBuild.Append(label);
                                            sBuild.Append(others);
                                        }
                                        else
                                            this.PrintSpecialWord(asWords[1], sBuild);
                                    }
                                    else
                                        this.PrintSpecialWord(asWords[1], sBuild);
                                }
                                else
                                    this.PrintSpecialWord(asWords[1], sBuild);
                            }

                            for (sIndex = 2; sIndex < asWords.Length; sIndex++)
                            {

                                sBuild.Append(" ");
                                this.PrintSpecialWord(asWords[sIndex], sBuild);
                            }

                            // Moves to the last byte of the instruction; the increment at the end
                            // of the loop then lands on the next opcode. Example: a 3-byte opcode
                            // at 0x8000 leaves the position at 0x8002.
                            sCurStrPos = (this.GetOpcodeSize(_pMem, sCurStrPos, mMap.GetFlags(sCurStrPos))
                                          + sCurStrPos) - 1;

                        }
                        break;
                    case MapTypes.Data8:
                        sBuild.Append("\tdb ");
                        sBuild.AppendFormat("${0,2:X2}", _pMem.GetByte(sCurStrPos));
                        break;

                    case MapTypes.Data16:
                        {
                            sBuild.Append("\tdw ");
                            sIndex = ((int)sCurStrPos + 1);
                            // The word is little-endian, so the high byte at position+1 is printed
                            // first. Example: bytes 34 12 print as "$1234".
                            sBuild.AppendFormat("${0,2:X2}{1,2:X2}", _pMem.GetByte((uint)sIndex), _pMem.GetByte(sCurStrPos));
                            sCurStrPos = (uint)sIndex;
                        }
                        break;
                    case MapTypes.Data24:
                        {
                            sBuild.Append("\tdl ");
                            // Assembles a little-endian 24-bit value from three bytes, highest
                            // first; the result is looked up as a label before falling back to
                            // hex.
                            sValue = (uint)((_pMem.GetByte(sCurStrPos + 2)) << 8);
                            sValue = (uint)((sValue | _pMem.GetByte(sCurStrPos + 1)) << 8);
                            sValue = (uint)(sValue | _pMem.GetByte(sCurStrPos));

                            sLabel = mMap.GetLabel(sValue);
                            if (sLabel != null)
                            {
                                sBuild.Append(sLabel);
                            }
                            else
                            {
                                sBuild.AppendFormat("${0,6:X6}", sValue);
                            }


                            // Skips the two extra bytes consumed; the loop increment covers the
                            // third.
                            sCurStrPos = (uint)sCurStrPos + 2;
                        }
                        break;
                    case MapTypes.Data32:
                        {
                            sBuild.Append("\tdd ");
                            // Same as the 24-bit case with four bytes; the value is printed with
                            // eight hex digits when no label matches.
                            sValue = (uint)((_pMem.GetByte(sCurStrPos + 3)) << 8);
                            sValue = (uint)((sValue | _pMem.GetByte(sCurStrPos + 2)) << 8);
                            sValue = (uint)((sValue | _pMem.GetByte(sCurStrPos + 1)) << 8);
                            sValue = (uint)(sValue | _pMem.GetByte(sCurStrPos));

                            sLabel = mMap.GetLabel(sValue);
                            if (sLabel != null)
                            {
                                sBuild.Append(sLabel);
                            }
                            else
                            {
                                sBuild.AppendFormat("${0,8:X8}", sValue);
                            }


                            sCurStrPos = (uint)sCurStrPos + 3;
                        }
                        break;
                    // Unknown or unmapped types are written one byte at a time as "db".
                    default:
                        sBuild.Append("\tdb ");
                        sBuild.AppendFormat("${0,2:X2}", _pMem.GetByte(sCurStrPos));
                        break;

                }

                if (sCommentEnd != null && sCommentEnd.Length > 0)
                {
                    sBuild.Append(_bXkas ? "\t\t;" : "\t\t//");
                    sBuild.Append(sCommentEnd);
                }

                sBuild.Append("\n");
                sCurStrPos++;
            }

            // An existing file is appended to rather than replaced, so several ranges can be
            // dumped into one file. Output is written as ASCII, so characters outside that range
            // are not kept.
            if (System.IO.File.Exists(_sFile))
                System.IO.File.AppendAllText(_sFile, sBuild.ToString(), Encoding.ASCII);
            else
                System.IO.File.WriteAllText(_sFile, sBuild.ToString(), Encoding.ASCII);
        }
        private void PrintSpecialWord(string _sWord, StringBuilder _sBuild)
        {
            int sIndex2, sIndex3;
            int sCurIndex;
            sCurIndex = 0;

            if (_sWord.Length > 0)
                for (int i = 0; i < _sWord.Length; i++)
                {
                    if (_sWord[i] == '@')
                        if ((i + 4) < _sWord.Length)
                        {
                            if (_sWord[i + 1] == '@')
                            {
                                int startlabel, endlabel;
                                startlabel = i;
                                sIndex2 = i + 2;
                                endlabel = sIndex2;
                                i = (i + 2);
                                if (i < _sWord.Length)
                                {
                                    while (_sWord[i] != '@')
                                    {
                                        i = (i + 1);
                                        if (i >= _sWord.Length)
                                            break;
                                    }

                                    if ((i + 1) < _sWord.Length && _sWord[i] == '@' && _sWord[i + 1] == '@')
                                    {
                                        string labelName;
                                        string[] all;
                                        sIndex3 = (i + 2);
                                        // Copies the plain text between the previous marker and
                                        // this one before the label.
                                        sIndex2 = (startlabel - sCurIndex);
                                        
                                        if (sIndex2 > 0)
                                            _sBuild.Append(_sWord.Substring(sCurIndex, sIndex2));

                                        // Takes the content between the opening and closing "@@"
                                        // pairs. Example: "@@L1,a,b,c@@" gives "L1,a,b,c" and
                                        // emits "L1".
                                        all = _sWord.Substring(endlabel, sIndex3 - startlabel - 4).Split(',');
                                        if (all.Length == 4)
                                        {
                                            labelName = all[0];
                                            _sBuild.Append(labelName);
                                            
                                        }
                                        
                                        // Text after the closing "@@" is written later from this
                                        // index.
                                        sCurIndex = sIndex3;
                                    }
                                }
                            }

                        }
                }
            // Writes whatever follows the last marker, or the whole word when there was none.
            if ((_sWord.Length - sCurIndex) > 0)
                _sBuild.Append(_sWord.Substring(sCurIndex, (_sWord.Length - sCurIndex)));
        }
        /// <summary>
        /// Counts consecutive hex digits from the start index and stops at the first other
        /// character; returns 0 when the start is past the end.
        /// </summary>
        private int CountHexDigit(string _Str, int _iStartIndex)
        {
            int sCount, sIndex;
            Char c;
            sCount = 0;

            for (sIndex = _iStartIndex; sIndex < _Str.Length; sIndex++)
            {
                c = _Str[sIndex];

                if ((!(Char.IsDigit(c)) && (Char.ToUpper(c) < 'A' || Char.ToUpper(c) > 'F')))
                    break;

                sCount++;
            }

            return sCount;
        }
        private bool IsHexDigit([MarshalAs(UnmanagedType.U2)] Char _Digit)
        {
            return Char.IsDigit(_Digit) || Char.ToUpper(_Digit) >= 'A' && Char.ToUpper(_Digit) <= 'F';
        }
       
        #endregion
    }

    /// <summary>
    /// Binds the 65c816 registers, disassembler, call stack, bus memory and assembler patchers;
    /// stepping is forwarded to the native core.
    /// </summary>
    public class CPU65c816 : CPUMgr
    {
        private String mName;
        private Registers65816 mRegs;
        private Diasm65c816 mDiasm;
        private Callstack65816 mCallstack;
        private Memory mBus;
        private AssemblerPatcher[] mAsmPatcher;

        /// <summary>
        /// The CPU works on the given bus, which holds the code/data map. No assembler patcher
        /// exists for this processor.
        /// </summary>
        public CPU65c816(Memory _Bus)
        {
            mName = "65c816";
            mRegs = new Registers65816();
            mDiasm = new Diasm65c816();
            mCallstack = new Callstack65816();
            mBus = _Bus;
            mAsmPatcher = new AssemblerPatcher[0];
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
            return mCallstack;
        }

        public override AssemblerPatcher[] GetAsmPatcher()
        {
            return mAsmPatcher;
        }

        /// <summary>
        /// Get the number of valid step (1,2,4,8)
        /// </summary>    
        public override uint GetValidStep()
        {
            // Bit mask of the allowed step sizes: 7 enables 1, 2 and 4.
            return 7;
        }

        /// <summary>
        /// Step into.
        /// </summary>      
        public override void StepIn()
        {
            NativeBindings.snes_cpu_step_in();
        }

        /// <summary>
        /// Step out.
        /// </summary>      
        public override void StepOut()
        {
            NativeBindings.snes_cpu_step_out();
        }

        /// <summary>
        /// Step over.
        /// </summary>      
        public override void StepOver()
        {
            NativeBindings.snes_cpu_step_over();
        }
    }
}
