using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    public partial class MemoryMap68000 : MemoryMap
    {
        /// <summary>
        /// The name comes from a native string for the position; a null pointer from the core is
        /// not checked here.
        /// </summary>
        public override unsafe string GetMapName(uint _uiPosition)
        {

            return new String(Gens.m68k_map_get_name(_uiPosition));

        }

        /// <summary>
        /// Reset and clear the memory mapping all data will be lose.
        /// </summary>    
        public override void Clear()
        {
            // Runs through the background task runner, which returns null if it is not set up.
            IDEFramework.DoBigTask("Clear...", this.TaskClearMap, null);
        }

        /// <summary>
        /// Save an external file that contain a memory map.
        /// </summary>     
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Save(string _sMapFile)
        {
            Object[] sParams = new Object[1];
            sParams[0] = _sMapFile;
            // Unboxing the result throws when the task runner returns null or the task leaves
            // Return unset.
            return (bool)IDEFramework.DoBigTask("Save...", this.TaskSaveMap, sParams);
        }

        /// <summary>
        /// Load a memory map from an external file.
        /// </summary>     
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Load(string _sMapFile, [MarshalAs(UnmanagedType.U1)] bool _bIgnoreSrcFile)
        {
            Object[] sParams = new Object[2];
            sParams[0] = _sMapFile;
            sParams[1] = _bIgnoreSrcFile;
            return (bool)IDEFramework.DoBigTask("Load..", this.TaskLoadMap, sParams);
        }

        /// <summary>
        /// Get the memory data type.A
        /// </summary>
        public override MapTypes GetMapType(uint _uiPosition)
        {
            // Native and managed map type values are cast directly, so both enums must keep the
            // same numbering.
            return (MapTypes)(Gens.m68k_map_get_type(_uiPosition));
        }

        /// <summary>
        /// Set the a memory position data type.
        /// </summary>
        public override void SetMapType(uint _uiPosition, MapTypes _uiDataType)
        {
            Gens.m68k_map_set_type(_uiPosition, (Gens.MapTypes_e)_uiDataType);
        }

        /// <summary>
        /// Get the number of hard flags who define other aspects of the memory position used by MarmeladeIDE.
        /// </summary>
        public override uint GetFlagCount()
        {
            return 0;
        }

        /// <summary>
        /// Get the flag name.
        /// </summary>
        public override string GetFlagName(uint _uiFlagIndex)
        {
            return null;
        }

        /// <summary>
        /// Get the hard flag value who defines other aspects of the memory position used by MarmeladeIDE.
        /// </summary>
        public override uint GetFlags(uint _uiPosition)
        {
            return 0;
        }

        /// <summary>
        /// Set the hard flag value who defines other aspects of the memory position used by MarmeladeIDE.
        /// </summary>
        public override void SetFlags(uint _uiPosition, uint _uiFlags)
        {

        }

        /// <summary>
        /// Get the number of memory position flagged as comment.
        /// </summary>
        public override uint GetCommentCount()
        {
            return Gens.m68k_map_get_comment_count();
        }

        /// <summary>
        /// Get the comment associated to the memory position.
        /// </summary>
        public override String GetComment(uint _uiPosition)
        {
            unsafe
            {
                sbyte* sCStr = Gens.m68k_map_get_comment(_uiPosition);
                if (sCStr != null)
                {
                    return new String(sCStr);
                }
            }

            return null;
        }

        /// <summary>
        /// Set the comment associated to the memory position.
        /// </summary>
        public override void SetComment(uint _uiPosition, String _sComment)
        {
            unsafe
            {
                sbyte* sCStr;
                // The comment is copied to an ANSI buffer for the native call and freed right
                // after, so the native side must copy it.
                IntPtr sConv = Marshal.StringToHGlobalAnsi(_sComment);
                sCStr = (sbyte*)sConv.ToPointer();
                Gens.m68k_map_set_comment(_uiPosition, sCStr);
                Marshal.FreeHGlobal((IntPtr)sCStr);
            }

        }

        /// <summary>
        /// Fill the array with the positions that hold a comment, in ascending order.
        /// </summary>
        public override unsafe void FillCommentPosition(uint[] _CommentsPos)
        {
            fixed (uint* pPos = _CommentsPos)
            {
                Gens.m68k_map_fill_comment_position(pPos, (uint)_CommentsPos.Length);
            }
        }

        /// <summary>
        /// Get the number of memory position flagged as label.
        /// </summary>
        public override uint GetLabelCount()
        {
            return Gens.m68k_map_get_label_count();
        }

        /// <summary>
        /// Fill the array with the positions that hold a label, in ascending order.
        /// </summary>
        public override unsafe void FillLabelPosition(uint[] _LabelsPos)
        {
            fixed (uint* pPos = _LabelsPos)
            {
                Gens.m68k_map_fill_label_position(pPos, (uint)_LabelsPos.Length);
            }
        }

        /// <summary>
        /// Get the index of the role index by name.
        /// </summary>
        public override uint FindLabel(String _sLabelName)
        {
            unsafe
            {
                sbyte* sCStr;
                IntPtr sConv = Marshal.StringToHGlobalAnsi(_sLabelName);
                sCStr = (sbyte*)sConv.ToPointer();
                uint uiPos = Gens.m68k_map_find_label(sCStr);
                Marshal.FreeHGlobal((IntPtr)sCStr);
                return uiPos;
            }
        }

        /// <summary>
        /// Get the label associated to the memory position.
        /// </summary>
        public override string GetLabel(uint _uiPosition)
        {
            unsafe
            {
                sbyte* pCStr = Gens.m68k_map_get_label(_uiPosition);
                if (pCStr == null)
                    return null;
                return new String(pCStr);
            }
        }

        /// <summary>
        /// Set the label associated to the memory position.
        /// </summary>
        public override void SetLabel(uint _uiPosition, String _sLabelName)
        {
            unsafe
            {
                sbyte* sCStr;
                IntPtr sConv = Marshal.StringToHGlobalAnsi(_sLabelName);
                sCStr = (sbyte*)sConv.ToPointer();
                Gens.m68k_map_set_label(_uiPosition, sCStr);
                Marshal.FreeHGlobal((IntPtr)sCStr);
            }

        }

        /// <summary>
        /// Writes the 32-byte SHA-256 of the whole loaded ROM into the caller's buffer, which must
        /// hold at least 32 bytes.
        /// </summary>
        private unsafe void GetROMSHA256(byte* uiKey)
        {
            uint index;
            uint sSize = Gens.rom_get_size();
            byte[] sData = new byte[sSize];
            byte* pROM = Gens.rom_get_data();

            // Copies the ROM into a managed array so it can be hashed; a size of 0 hashes an empty
            // array.
            for (index = 0; index < sSize; index++)
                sData[index] = pROM[index];

            SHA256Managed crypt = new SHA256Managed();
            byte[] sKey = crypt.ComputeHash(sData);

            for (index = 0; index < 32; index++)
            {
                uiKey[index] = sKey[index];
            }
        }

        /// <summary>
        /// Resets type, label and comment for every position of a 24-bit (16 MB) space on the
        /// worker thread.
        /// </summary>
        private unsafe void TaskClearMap(Object _Object)
        {
            int sPos;
            TaskParams sParams = (TaskParams)_Object;

            // Initial status indication.
            sParams.SetInfo("Clear mapping");

            // Clearing each  byte.
            for (sPos = 0; sPos < 0x1000000; sPos++)
            {
                // Type 0 is the cleared type; null label and comment remove them.
                Gens.m68k_map_set_type((uint)sPos, 0);
                Gens.m68k_map_set_label((uint)sPos, null);
                Gens.m68k_map_set_comment((uint)sPos, null);
            }
            return;
        }

        /// <summary>
        /// Writes the map file: a tag, the ROM's SHA-256, the runs of positions of one type
        /// (type 0 is left out), the labels, the comments and the source files. Return is true
        /// once the file is written.
        /// </summary>
        private unsafe void TaskSaveMap(Object _Object)
        {
            TaskParams sParams = (TaskParams)_Object;
            byte* uiKey = stackalloc byte[32];
            uint sPos, sStart;

            sParams.SetInfo("Save mapping");
            sParams.Return = false;
            GetROMSHA256(uiKey);

            System.Collections.Generic.List<uint> sRuns = new System.Collections.Generic.List<uint>();
            for (sPos = 0; sPos < 0x1000000; sPos = sStart)
            {
                MapTypes sType = GetMapType(sPos);
                sStart = sPos + 1;
                while (sStart < 0x1000000 && GetMapType(sStart) == sType)
                    sStart++;
                if (sType != MapTypes.Unknow)
                {
                    sRuns.Add(sPos);
                    sRuns.Add(sStart - sPos);
                    sRuns.Add((uint)sType);
                }
            }
            uint[] sLabels = new uint[GetLabelCount()];
            FillLabelPosition(sLabels);
            uint[] sComments = new uint[GetCommentCount()];
            FillCommentPosition(sComments);

            try
            {
                using (BinaryWriter sFile = new BinaryWriter(File.Create((string)sParams.Params[0])))
                {
                    sFile.Write("MarmeladeMap68000");
                    for (sPos = 0; sPos < 32; sPos++)
                        sFile.Write(uiKey[sPos]);
                    sFile.Write(sRuns.Count);
                    foreach (uint sValue in sRuns)
                        sFile.Write(sValue);
                    sFile.Write(sLabels.Length);
                    foreach (uint sLabelPos in sLabels)
                    {
                        sFile.Write(sLabelPos);
                        sFile.Write(GetLabel(sLabelPos));
                    }
                    sFile.Write(sComments.Length);
                    foreach (uint sCommentPos in sComments)
                    {
                        sFile.Write(sCommentPos);
                        sFile.Write(GetComment(sCommentPos));
                    }
                    sFile.Write(Gens.GetSourceFileCount());
                    for (sPos = 0; sPos < Gens.GetSourceFileCount(); sPos++)
                        sFile.Write(Gens.GetSourceFile(sPos).sPath);
                }
                sParams.Return = true;
            }
            catch (Exception)
            {
                // An unwritable file leaves Return false.
            }
        }

        /// <summary>
        /// Reads a map file written by TaskSaveMap. A file of another ROM (other SHA-256), of
        /// another kind or unreadable is refused (Return false) before the map is touched;
        /// otherwise the map is cleared and refilled, and unless _bIgnoreSrcFile the source
        /// files replace the core's source map.
        /// </summary>
        private unsafe void TaskLoadMap(Object _Object)
        {
            TaskParams sParams = (TaskParams)_Object;
            byte* uiKey = stackalloc byte[32];
            int sIndex, sCount;

            sParams.SetInfo("Load mapping");
            sParams.Return = false;
            GetROMSHA256(uiKey);

            try
            {
                using (BinaryReader sFile = new BinaryReader(File.OpenRead((string)sParams.Params[0])))
                {
                    if (sFile.ReadString() != "MarmeladeMap68000")
                        return;
                    for (sIndex = 0; sIndex < 32; sIndex++)
                        if (sFile.ReadByte() != uiKey[sIndex])
                            return;

                    TaskClearMap(_Object);
                    sParams.SetInfo("Load mapping");
                    sCount = sFile.ReadInt32();
                    for (sIndex = 0; sIndex < sCount; sIndex += 3)
                    {
                        uint sStart = sFile.ReadUInt32(), sLength = sFile.ReadUInt32();
                        Gens.MapTypes_e sType = (Gens.MapTypes_e)sFile.ReadUInt32();
                        for (uint sPos = sStart; sPos < sStart + sLength; sPos++)
                            Gens.m68k_map_set_type(sPos, sType);
                    }
                    sCount = sFile.ReadInt32();
                    for (sIndex = 0; sIndex < sCount; sIndex++)
                        SetLabel(sFile.ReadUInt32(), sFile.ReadString());
                    sCount = sFile.ReadInt32();
                    for (sIndex = 0; sIndex < sCount; sIndex++)
                        SetComment(sFile.ReadUInt32(), sFile.ReadString());
                    sCount = (int)sFile.ReadUInt32();
                    if (!(bool)sParams.Params[1])
                        Gens.ClearSourceMap();
                    for (sIndex = 0; sIndex < sCount; sIndex++)
                    {
                        string sSrcFile = sFile.ReadString();
                        if (!(bool)sParams.Params[1])
                        {
                            IntPtr sConv = Marshal.StringToHGlobalAnsi(sSrcFile);
                            Gens.AddSourceFile((sbyte*)sConv.ToPointer());
                            Marshal.FreeHGlobal(sConv);
                        }
                    }
                }
                sParams.Return = true;
            }
            catch (Exception)
            {
                // An unreadable or cut file leaves Return false.
            }
        }
    }
}
