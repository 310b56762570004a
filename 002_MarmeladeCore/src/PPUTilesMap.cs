using System;
using System.Drawing;

namespace Marmelade.Core
{
    #region Class PPUTilesMap
    public class PPUTilesMap : TilesMapMgr
    {
        private const UInt32 SNES_MEMORY_CGRAM = 5;

        private string[] mNames;
        private UInt32 muiCurrentTilePos;

        #region Accesseur
        public override Int32 GetMapCount()
        {
            return mNames.Length;
        }
        public override String GeMaptName(Int32 _iIndex)
        {
            return mNames[_iIndex];
        }
        public override String GetMapInfo(Int32 _iIndex)
        {
            return null;
        }
        #endregion

        #region Abstract
        public override Size GetTileSize(Int32 _iIndex)
        {
            return new Size(8, 8);
        }
        #endregion

        #region Internal
        private UInt32 GetPalette(UInt32 _uiPalIndex, UInt32 _uiIndex, UInt32 _uiBPP)
        {
            UInt32 uiPos;
            Int32 iFirstByte;
            Int32 iSecondByte;

            // Each palette has 2^bpp entries of two bytes each. For example palette 1 at 4 bpp
            // with index 3 starts at byte (16*1+3)*2 = 38.
            uiPos = ((1U << (Int32)_uiBPP) * _uiPalIndex + _uiIndex) * 2;

            // CGRAM stores each colour low byte first, so the byte at uiPos+1 becomes the high 8
            // bits.
            iFirstByte = Module1.snes_debug_read((UInt32)SNES_MEMORY_CGRAM, uiPos + 1) << 8;
            iSecondByte = Module1.snes_debug_read((UInt32)SNES_MEMORY_CGRAM, uiPos) | iFirstByte;

            // Unpacks a 15-bit BGR colour into 0xRRGGBB with each 5-bit field shifted left by 3.
            // For example 0x001F (red field full) gives 0xF80000, and 0x7C00 (blue field full)
            // gives 0x0000F8.
            return (UInt32)(((((iSecondByte & 31) << 13) | ((iSecondByte & 992))) << 6) | ((iSecondByte >> 7) & 248));
        }
        #endregion
    }
    #endregion
}
