/*
 * Keeps the disassembly map of the 65c816 bus. Map bytes and labels live in the native core, while
 * comments live in a managed array with one slot for each of the 16,777,216 addresses. GetMapType
 * decodes an address's kind from its own map byte and the three before it, asking the core for
 * opcode lengths, and SetMapType writes map bytes back. Clear, Save and Load run as big tasks
 * through IDEFramework.DoBigTask, whose TaskParams carry the arguments and the result. Save writes
 * a text file headed by a ROM key, and Load checks that key and every line before it clears and
 * replaces the map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Marmelade.Core
{
    #region Class MemoryMap65c816
    public partial class MemoryMap65c816 : MemoryMap
    {
        private const UInt32 SNES_MEMORY_BUS = 0;
        private const UInt32 SNES_CPU_MAP_SIZE = 16777216;
        /// <summary>
        /// Map byte layout: bit 0 is E and bit 1 the register-size flag (GetFlags masks both with
        /// 3), bit 2 signed, bit 3 24-bit data, bit 4 16-bit data, bit 5 start of an opcode, bit 6
        /// binary and bit 7 8-bit data.
        /// </summary>
        private const Byte SNES_CPU_MAP_FLAG_E = 1;
        private const Byte SNES_CPU_MAP_SIGNED = 4;
        private const Byte SNES_CPU_MAP_DATA24 = 8;
        private const Byte SNES_CPU_MAP_DATA16 = 16;
        private const Byte SNES_CPU_MAP_OPCODE_START = 32;
        private const Byte SNES_CPU_MAP_BINARY = 64;
        private const Byte SNES_CPU_MAP_DATA8 = 128;

        /// <summary>
        /// A null slot means no comment. The array holds 16,777,216 references, which is 128 MiB on
        /// a 64-bit runtime.
        /// </summary>
        private String[] mComments;
        private String[] mFlagNames;

        /// <summary>
        /// First words of the key line; Load rejects a file whose first line differs in any
        /// character.
        /// </summary>
        private const String SNES_MAP_FILE_ID = "Marmelade 65c816 map";

        /// <summary>
        /// Comments are kept here, one slot per bus address; the two flags are the map bits 0 and
        /// 1 that size the operands (see Diasm65c816.GetOpcodeSize).
        /// </summary>
        public MemoryMap65c816()
        {
            mComments = new String[SNES_CPU_MAP_SIZE];
            mFlagNames = new String[] { "Emulation mode (E)", "8-bit registers (M/X)" };
        }

        #region Override Acccesseur
        public override unsafe String GetMapName(UInt32 _uiPosition)
        {
            sbyte* cString;

            // A null name from the core is shown as "???".
            cString = NativeBindings.snes_debug_cpu_get_bus_map_name(_uiPosition);
            if (cString != null)
                return new String(cString);
            else
                return "???";
        }
        #endregion

        #region Override Map
        public override void Clear()
        {
            // Passes no parameters; TaskClearMap wipes the map byte, label and comment of every
            // address.
            IDEFramework.DoBigTask("Clear...", TaskClearMap, null);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean Save(String _sMapFile)
        {
            Object[] Params;

            Params = new Object[1];
            // TaskSaveMap reads the file name from Params[0], and the Object returned by DoBigTask
            // is unboxed to Boolean.
            Params[0] = _sMapFile;

            return (Boolean)IDEFramework.DoBigTask("Save...", TaskSaveMap, Params);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean Load(String _sMapFile, [MarshalAs(UnmanagedType.U1)] Boolean _bIgnoreSrcFile)
        {
            Object[] Params;

            Params = new Object[2];
            Params[0] = _sMapFile;
            // Params[0] is the file name and Params[1] the flag, in the order TaskLoadMap indexes
            // them.
            Params[1] = _bIgnoreSrcFile;

            return (Boolean)IDEFramework.DoBigTask("Load..", TaskLoadMap, Params);
        }

        public override MapTypes GetMapType(UInt32 _uiPosition)
        {
            UInt32 uiMap;
            UInt32 uiPreviousMap;
            UInt32 uiPreviousMap2;
            UInt32 uiPreviousMap3;

            // Get mapping
            uiMap = NativeBindings.snes_debug_cpu_get_map(_uiPosition);
            // Unsigned subtraction wraps below position 0, so at address 0 the earlier reads ask
            // for 0xFFFFFFFF and below.
            uiPreviousMap = NativeBindings.snes_debug_cpu_get_map(_uiPosition - 1);
            uiPreviousMap2 = NativeBindings.snes_debug_cpu_get_map(_uiPosition - 2);
            uiPreviousMap3 = NativeBindings.snes_debug_cpu_get_map(_uiPosition - 3);

            // Define a code from current position
            if ((uiMap & SNES_CPU_MAP_OPCODE_START) != 0)
                return MapTypes.Code;

            Byte uiEmulationFlag;
            Byte uiXFlagTmp;
            Byte uiMFlagTmp;

            // Define subcode
            if ((uiPreviousMap & SNES_CPU_MAP_OPCODE_START) != 0)
            {

                // Bit 1 and bit 0 (E) of the opcode's own map byte are passed to the length
                // lookup, so operand sizes follow the mode recorded for that opcode.
                uiEmulationFlag = (Byte)((Byte)uiPreviousMap & SNES_CPU_MAP_FLAG_E);

                uiXFlagTmp = (Byte)((uiPreviousMap >> 1) & 1);
                if (NativeBindings.snes_debug_cpu_diasm_opcode_length(
                    (Byte)NativeBindings.snes_debug_read(SNES_MEMORY_BUS, _uiPosition - 1),
                    (uiXFlagTmp) != 0,
                    (uiEmulationFlag) != 0) > 1)
                    return MapTypes.SubCode;

            }
            else if ((uiPreviousMap2 & SNES_CPU_MAP_OPCODE_START) != 0)
            {

                uiEmulationFlag = (Byte)((Byte)uiPreviousMap2 & SNES_CPU_MAP_FLAG_E);

                uiMFlagTmp = (Byte)((uiPreviousMap2 >> 1) & 1);
                if ((NativeBindings.snes_debug_cpu_diasm_opcode_length(
                    (Byte)NativeBindings.snes_debug_read(SNES_MEMORY_BUS, _uiPosition - 2),
                    (uiMFlagTmp) != 0,
                    (uiEmulationFlag) != 0)) > 2)
                    return MapTypes.SubCode;

            }
            else if ((uiPreviousMap3 & SNES_CPU_MAP_OPCODE_START) != 0)
            {
                // Define subcode
                uiEmulationFlag = (Byte)((Byte)uiPreviousMap3 & SNES_CPU_MAP_FLAG_E);

                uiMFlagTmp = (Byte)((uiPreviousMap3 >> 1) & 1);
                if (NativeBindings.snes_debug_cpu_diasm_opcode_length(
                    (Byte)NativeBindings.snes_debug_read(SNES_MEMORY_BUS, _uiPosition - 3),
                    (uiMFlagTmp) != 0,
                    (uiEmulationFlag) != 0) > 3)
                    return MapTypes.SubCode;
            }

            // Data bits are checked only when no opcode covers the address. A 24-bit value marks
            // its own address Data24 and the next two addresses SubCode.
            if ((uiMap & SNES_CPU_MAP_DATA24) != 0)
                return MapTypes.Data24;
            else if ((uiPreviousMap & SNES_CPU_MAP_DATA24) != 0)
                return MapTypes.SubCode;
            else if ((uiPreviousMap2 & SNES_CPU_MAP_DATA24) != 0)
                return MapTypes.SubCode;

            // The signed bit counts as 16-bit data here, so a signed value also spans two bytes
            // and its second byte reads as SubCode. Binary bytes read as Data8.
            if ((uiMap & (SNES_CPU_MAP_DATA16 | SNES_CPU_MAP_SIGNED)) != 0)
                return MapTypes.Data16;
            else if ((uiPreviousMap & (SNES_CPU_MAP_DATA16 | SNES_CPU_MAP_SIGNED)) != 0)
                return MapTypes.SubCode;
            else if ((uiMap & (SNES_CPU_MAP_DATA8 | SNES_CPU_MAP_BINARY)) != 0)
                return MapTypes.Data8;
            else
                return MapTypes.Unknow;
        }
        public override void SetMapType(UInt32 _uiPosition, MapTypes _uiDataType)
        {
            switch (_uiDataType)
            {
                // Writing 0 drops the flag bits as well as every type bit.
                case MapTypes.Unknow:
                    // Clear all
                    NativeBindings.snes_debug_cpu_set_map(_uiPosition, 0);
                    break;
                case MapTypes.Code:
                    {
                        UInt32 uiFlags = 0;
                        UInt32 uiCurrentCodePos;
                        UInt32 uiPosOffset;

                        // Searches up to four addresses back for the nearest Code entry and copies
                        // its flags, so a new opcode inherits the recorded mode; with none found
                        // the flags stay 0. The signed test stops the search at address 0: there
                        // uiCurrentCodePos becomes 0xFFFFFFFF, which is -1.
                        for (uiPosOffset = 1, uiCurrentCodePos = _uiPosition - 1; uiPosOffset <= 4 && (Int32)uiCurrentCodePos >= 0; ++uiPosOffset, --uiCurrentCodePos)
                        {
                            // If opocde, copy flag substate
                            if (GetMapType(_uiPosition - uiPosOffset) == MapTypes.Code)
                            {
                                uiFlags = GetFlags(_uiPosition - uiPosOffset);
                                break;
                            }
                        }

                        // Set as code
                        NativeBindings.snes_debug_cpu_set_map(_uiPosition, (Byte)(uiFlags | SNES_CPU_MAP_OPCODE_START));
                    }
                    break;
                // Nothing is written, because GetMapType derives SubCode from the bytes before an
                // address.
                case MapTypes.SubCode:
                    break;
                case MapTypes.Data8:
                    // Data types overwrite the whole byte, clearing the flags and the opcode bit.
                    NativeBindings.snes_debug_cpu_set_map(_uiPosition, SNES_CPU_MAP_DATA8);
                    break;
                case MapTypes.Data16:
                    NativeBindings.snes_debug_cpu_set_map(_uiPosition, SNES_CPU_MAP_DATA16);
                    break;
                case MapTypes.Data24:
                    NativeBindings.snes_debug_cpu_set_map(_uiPosition, SNES_CPU_MAP_DATA24);
                    break;
            }
        }

        // Flag
        public override UInt32 GetFlagCount()
        {
            // Matches the two entries of mFlagNames and the two bits GetFlags returns.
            return 2;
        }
        public override String GetFlagName(UInt32 _uiFlagIndex)
        {
            if (_uiFlagIndex < mFlagNames.Length)
                return mFlagNames[_uiFlagIndex];
            else
                return null;
        }

        public override UInt32 GetFlags(UInt32 _uiPosition)
        {
            // Only bits 0 and 1 are returned, so the value is 0 to 3.
            return (UInt32)(NativeBindings.snes_debug_cpu_get_map(_uiPosition) & 3);
        }
        public override void SetFlags(UInt32 _uiPosition, UInt32 _uiFlags)
        {
            UInt32 uiMap;

            uiMap = NativeBindings.snes_debug_cpu_get_map(_uiPosition);

            // The XOR merge replaces bits 0 and 1 with those of _uiFlags and keeps the rest. For
            // example, map 0x21 with flags 2 gives (0x23 & 3) ^ 0x21 = 0x22, so the opcode bit
            // survives. Higher bits of _uiFlags are ignored.
            NativeBindings.snes_debug_cpu_set_map(_uiPosition, (Byte)(((uiMap ^ _uiFlags) & 3) ^ uiMap));
        }

        // Comment
        public override UInt32 GetCommentCount()
        {
            UInt32 i;
            UInt32 uiCount = 0;

            // Scans all 16,777,216 slots on every call.
            for (i = 0; i < SNES_CPU_MAP_SIZE; ++i)
            {
                if (mComments[i] != null)
                    ++uiCount;
            }

            return uiCount;
        }
        /// <summary>
        /// _CommentsPos must hold at least GetCommentCount() entries or an IndexOutOfRangeException
        /// is thrown. Positions come out in ascending order.
        /// </summary>
        public override void FillCommentPosition(UInt32[] _CommentsPos)
        {
            UInt32 i;
            UInt32 uiIndex = 0;

            for (i = 0; i < SNES_CPU_MAP_SIZE; ++i)
            {
                if (mComments[i] != null)
                {
                    _CommentsPos[uiIndex] = i;
                    ++uiIndex;
                }
            }
        }
        public override String GetComment(UInt32 _uiPosition)
        {
            // Only GetComment checks the range; SetComment indexes directly, so a position of
            // 16,777,216 or more throws there. Setting null removes a comment.
            if (_uiPosition >= SNES_CPU_MAP_SIZE)
                return null;

            return mComments[_uiPosition];
        }
        public override void SetComment(UInt32 _uiPosition, String _sComment)
        {
            mComments[_uiPosition] = _sComment;
        }

        // Label
        public override UInt32 GetLabelCount()
        {
            return NativeBindings.snes_debug_cpu_get_label_count();
        }
        public override unsafe UInt32 FindLabel(String _sLabelName)
        {
            IntPtr LabelPtr;
            sbyte* cString;
            UInt32 uiPosition;

            // The name is copied into an unmanaged ANSI buffer that lives only for the native
            // call.
            LabelPtr = Marshal.StringToHGlobalAnsi(_sLabelName);
            cString = (sbyte*)LabelPtr.ToPointer();

            uiPosition = NativeBindings.snes_debug_cpu_find_label(cString);

            Marshal.FreeHGlobal((IntPtr)cString);

            return uiPosition;
        }
        /// <summary>
        /// _LabelsPos must hold at least GetLabelCount() entries, and positions are written in
        /// ascending order.
        /// </summary>
        public override unsafe void FillLabelPosition(UInt32[] _LabelsPos)
        {
            fixed (UInt32* pPos = _LabelsPos)
                NativeBindings.snes_debug_cpu_get_label_position(pPos, (UInt32)_LabelsPos.Length);
        }
        public override unsafe String GetLabel(UInt32 _uiPosition)
        {
            sbyte* cString;

            // A null pointer from the core means the address has no label.
            cString = NativeBindings.snes_debug_cpu_get_label(_uiPosition);
            if (cString != null)
                return new String(cString);
            else
                return null;
        }
        public override unsafe void SetLabel(UInt32 _uiPosition, String _sLabelName)
        {
            IntPtr LabelPtr;
            sbyte* cString;

            // The same ANSI copy as in FindLabel, freed once the core call returns.
            LabelPtr = Marshal.StringToHGlobalAnsi(_sLabelName);
            cString = (sbyte*)LabelPtr.ToPointer();

            NativeBindings.snes_debug_cpu_set_label(_uiPosition, cString);

            Marshal.FreeHGlobal((IntPtr)cString);
        }
        #endregion

        #region Task
        /// <summary>
        /// Shared by Clear and by TaskLoadMap, which calls it directly after its checks pass.
        /// </summary>
        private unsafe void TaskClearMap(Object _Object)
        {
            ((TaskParams)_Object).SetInfo("Clear mapping");

            for (Int32 i = 0; i < SNES_CPU_MAP_SIZE; ++i)
            {
                NativeBindings.snes_debug_cpu_set_map((UInt32)i, 0);
                NativeBindings.snes_debug_cpu_set_label((UInt32)i, null);
                mComments[i] = null;
            }
        }

        /// <summary>
        /// The ROM a map belongs to: its size and SHA-256, as the map file's first line holds them.
        /// </summary>
        private unsafe String GetROMKey()
        {
            UInt32 uiSize;
            // The core reports the ROM size through uiSize. An empty ROM hashes an empty array, so
            // the key still has a hash.
            Byte* pRom = NativeBindings.snes_debug_get_rom(&uiSize);
            Byte[] aRom = new Byte[uiSize];

            if (uiSize > 0)
                Marshal.Copy((IntPtr)pRom, aRom, 0, (Int32)uiSize);
            using (SHA256 pHash = SHA256.Create())
                return SNES_MAP_FILE_ID + " " + uiSize.ToString("X") + " " + BitConverter.ToString(pHash.ComputeHash(aRom)).Replace("-", "");
        }

        /// <summary>
        /// Runs through DoBigTask; Params[0] is the file. A text file: the ROM key line, then one
        /// line per entry, "T pos map", "L pos label" or "C pos comment" (positions and map bytes in
        /// hex, comment line breaks written as \n). Return is true once written.
        /// </summary>
        private unsafe void TaskSaveMap(Object _Object)
        {
            TaskParams pParams = (TaskParams)_Object;
            // Label positions are taken before the file is opened and are written after all map
            // and comment lines.
            UInt32[] aLabels = new UInt32[GetLabelCount()];

            // Return stays false on an IOException or UnauthorizedAccessException, possibly
            // leaving a partly written file. Other exception types are not caught here.
            pParams.Return = false;
            pParams.SetInfo("Save mapping");
            FillLabelPosition(aLabels);
            try
            {
                using (StreamWriter pFile = new StreamWriter((String)pParams.Params[0]))
                {
                    pFile.WriteLine(GetROMKey());
                    // Entries are grouped by address: the T line for an address comes before its C
                    // line, and addresses with a zero map byte and no comment write nothing. X6
                    // fits every position up to 0xFFFFFF.
                    for (UInt32 i = 0; i < SNES_CPU_MAP_SIZE; ++i)
                    {
                        Byte uiMap = NativeBindings.snes_debug_cpu_get_map(i);
                        if (uiMap != 0)
                            pFile.WriteLine("T " + i.ToString("X6") + " " + uiMap.ToString("X2"));
                        if (mComments[i] != null)
                            pFile.WriteLine("C " + i.ToString("X6") + " " + mComments[i].Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n"));
                    }
                    foreach (UInt32 uiPos in aLabels)
                        pFile.WriteLine("L " + uiPos.ToString("X6") + " " + GetLabel(uiPos));
                }
                pParams.Return = true;
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Runs through DoBigTask; Params[0] is the file (Params[1], ignore source files, has no
        /// use here). Return is false for an unreadable file, a map of another ROM or a damaged
        /// line, and the current map is then kept; otherwise the map is replaced by the file's.
        /// </summary>
        private unsafe void TaskLoadMap(Object _Object)
        {
            TaskParams pParams = (TaskParams)_Object;
            // Lines are checked into this list first, and the map is cleared only after every line
            // passes, so a bad file leaves the current map as it was.
            List<String[]> aEntries = new List<String[]>();
            String[] aLines;
            UInt32 uiPos;
            Byte uiMap;

            pParams.Return = false;
            pParams.SetInfo("Load mapping");
            try
            {
                aLines = File.ReadAllLines((String)pParams.Params[0]);
            }
            catch (IOException)
            {
                return;
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }

            // An empty file, or one made for another ROM size or content, is rejected.
            if (aLines.Length == 0 || aLines[0] != GetROMKey())
                return;
            for (Int32 i = 1; i < aLines.Length; ++i)
            {
                // Splitting into at most three parts keeps the spaces inside a label or comment.
                // For example, "C 00800A two words" gives "C", "00800A" and "two words". A blank
                // line gives one part and fails the check.
                String[] aEntry = aLines[i].Split(new Char[] { ' ' }, 3);
                if (aEntry.Length != 3 || !UInt32.TryParse(aEntry[1], System.Globalization.NumberStyles.HexNumber, null, out uiPos) || uiPos >= SNES_CPU_MAP_SIZE)
                    return;
                // A T value must fit in one hex byte, so "1FF" rejects the whole file.
                if (aEntry[0] == "T" && !Byte.TryParse(aEntry[2], System.Globalization.NumberStyles.HexNumber, null, out uiMap))
                    return;
                if (aEntry[0] != "T" && aEntry[0] != "L" && aEntry[0] != "C")
                    return;
                aEntries.Add(aEntry);
            }

            // TaskClearMap sets its own info text, so the load text is set again afterwards.
            TaskClearMap(_Object);
            pParams.SetInfo("Load mapping");
            foreach (String[] aEntry in aEntries)
            {
                // Parse cannot fail here, because the first pass already checked every position
                // and map byte.
                uiPos = UInt32.Parse(aEntry[1], System.Globalization.NumberStyles.HexNumber);
                if (aEntry[0] == "T")
                    NativeBindings.snes_debug_cpu_set_map(uiPos, Byte.Parse(aEntry[2], System.Globalization.NumberStyles.HexNumber));
                else if (aEntry[0] == "L")
                    SetLabel(uiPos, aEntry[2]);
                else
                    mComments[uiPos] = Regex.Replace(aEntry[2], @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
            }
            // Reached only after every entry is applied.
            pParams.Return = true;
        }
        #endregion
    }
    #endregion
}
