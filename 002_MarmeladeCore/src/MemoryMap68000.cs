using System;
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
        /// Get the number of memory position flagged as label.
        /// </summary>
        public override uint GetLabelCount()
        {
            return Gens.m68k_map_get_label_count();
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
    }
}
