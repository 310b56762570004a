/*
 * Holds the Z80 memory map for its 64 KB address space. Data types are stored by the native core,
 * comments are kept in a managed array with one slot per address, and every address has a bus
 * region name. Labels, flags, clearing, saving and loading hold nothing here: the setters do
 * nothing and the getters return empty values.
 */
using System;
using System.Runtime.InteropServices;


namespace Marmelade.Core
{
    /// <summary>
    /// Represent a Memory virtual mapping.
    /// </summary>
    public class MemoryMapZ80 : MemoryMap
    {
        /// <summary>
        /// Indexed by address; a null slot means there is no comment there.
        /// </summary>
        private String[] mComments;

        public MemoryMapZ80()
        {
            mComments = new String[0x10000];
        }

        public override string GetMapName(uint _uiPosition)
        {
            // Only the 4 KB block number decides the name. Example: 0x4123 masks to 0x4000, which
            // gives "YM2612". Higher bits are dropped, so 0x14123 gives the same name.
            uint sPartitionIndex = _uiPosition & 0xF000;


            if (sPartitionIndex == 0x8000)
                return "68K";

            switch (sPartitionIndex)
            {
                case 0x0000:
                case 0x1000:
                case 0x2000:
                case 0x3000:
                    return "RAM";
                case 0x4000:
                case 0x5000:
                    return "YM2612";
                case 0x6000:
                    return "BANK";
                case 0x7000:
                    return "PSG";
                case 0x9000:
                case 0xA000:
                case 0xB000:
                case 0xC000:
                case 0xD000:
                case 0xE000:
                case 0xF000:
                    return "68K";
            }
            return null;
        }

        public override void Clear()
        {
        }

        [return:MarshalAs(UnmanagedType.U1)]
        public override bool Save(string _sMapFile)
        {
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Load(string _sMapFile, [MarshalAs(UnmanagedType.U1)] bool _bIgnoreSrcFile)
        {
            return false;
        }

        public override MapTypes GetMapType(uint _uiPosition)
        {
            // The cast to ushort wraps positions above 0xFFFF. Example: 0x18000 reads the type at
            // 0x8000.
            return (MapTypes)Gens.z80_map_get_type((ushort)_uiPosition);
        }

        public override void SetMapType(uint _uiPosition, MapTypes _uiDataType)
        {
            Gens.z80_map_set_type((ushort)_uiPosition, (Gens.MapTypes_e)_uiDataType);
        }

        public override uint GetFlagCount()
        {
            return 0;
        }

        public override string GetFlagName(uint _uiFlagIndex)
        {
            return null;
        }

        public override uint GetFlags(uint _uiPosition)
        {
            return 0;
        }

        public override void SetFlags(uint _uiPosition, uint _uiFlags)
        {

        }

        public override uint GetCommentCount()
        {
            uint iIndex, iCount = 0;

            // The count comes from scanning all 65536 slots on every call.
            for (iIndex = 0; iIndex < 0x10000; iIndex++)
                if (mComments[iIndex] != null)
                    iCount++;

            return iCount;
        }

        public override void FillCommentPosition(uint[] _CommentsPos)
        {
            uint iIndex, iCommentsPosIndex = 0;

            // Positions come out in ascending order. The array must have at least GetCommentCount
            // entries or an index exception is thrown, and entries past the count are left
            // untouched.
            for (iIndex = 0; iIndex < 0x10000; iIndex++)
                if (mComments[iIndex] != null)
                {
                    _CommentsPos[iCommentsPosIndex] = iIndex;
                    iCommentsPosIndex++;
                }
        }

        public override String GetComment(uint _uiPosition)
        {
            // Unlike the map types, positions of 0x10000 and above do not wrap: reads give null
            // and writes are ignored.
            if (_uiPosition < 0x10000)
                return mComments[_uiPosition];

            return null;
        }

        public override void SetComment(uint _uiPosition, String _sComment)
        {
            if (_uiPosition < 0x10000)
                mComments[_uiPosition] = _sComment;
        }

        public override uint GetLabelCount()
        {
            return 0;
        }

        public override void FillLabelPosition(uint[] _LabelsPos)
        {

        }

        public override uint FindLabel(String _sLabelName)
        {
            return 0xFFFFFFFF;
        }

        public override String GetLabel(uint _uiPosition)
        {
            return null;
        }

        public override void SetLabel(uint _uiPosition, String _sLabelName)
        {

        }
    }
}
