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

        private const UInt32 SNES_MEMORY_VRAM = 3;

        // Bits per pixel of BG1-BG4 in each background mode (0: the background is not shown).
        // Mode 7 uses its own VRAM layout and is not drawn.
        private static readonly UInt32[,] smBPP = { { 2, 2, 2, 2 }, { 4, 4, 2, 0 }, { 4, 4, 0, 0 }, { 8, 4, 0, 0 },
                                                    { 8, 2, 0, 0 }, { 4, 2, 0, 0 }, { 4, 0, 0, 0 }, { 0, 0, 0, 0 } };

        public PPUTilesMap()
        {
            mNames = new string[] { "BG1", "BG2", "BG3", "BG4" };
        }

        #region Accesseur
        public override Int32 GetMapCount()
        {
            return mNames.Length;
        }
        public override String GetTileMapName(Int32 _iIndex)
        {
            return mNames[_iIndex];
        }
        public override String GetMapInfo(Int32 _iIndex)
        {
            return null;
        }
        #endregion

        #region Abstract
        /// <summary>
        /// 32 or 64 tiles of 8 pixels each way, from the background's BGnSC size bits.
        /// </summary>
        public override unsafe Size GetMapSize(Int32 _iIndex)
        {
            PPURegs sRegs;

            NativeBindings.snes_debug_ppu_get_regs(&sRegs);
            return new Size(((sRegs.BGSC[_iIndex] & 1) != 0) ? 512 : 256, ((sRegs.BGSC[_iIndex] & 2) != 0) ? 512 : 256);
        }

        /// <summary>
        /// The background's tile map drawn with its 8x8 tiles, indexed [row, column]. Each map
        /// entry is vhopppcc cccccccc (flips, priority, palette, tile); the map is made of 32x32
        /// screens of 0x800 bytes, left to right then top to bottom. A background the mode does not
        /// show is filled with CGRAM colour 0.
        /// </summary>
        public override unsafe UInt32[,] GetVisualMap(Int32 _iIndex)
        {
            PPURegs sRegs;
            Size sSize = GetMapSize(_iIndex);
            UInt32[,] aMap = new UInt32[sSize.Height, sSize.Width];

            NativeBindings.snes_debug_ppu_get_regs(&sRegs);
            UInt32 uiMode = (UInt32)(sRegs.BGMODE & 7);
            UInt32 uiBPP = smBPP[uiMode, _iIndex];
            UInt32 uiMapBase = (UInt32)((sRegs.BGSC[_iIndex] & 0xFC) << 9);
            UInt32 uiCharBase = (UInt32)(((sRegs.BGNBA[_iIndex >> 1] >> ((_iIndex & 1) * 4)) & 0x0F) << 13);
            Int32 iScreensWide = ((sRegs.BGSC[_iIndex] & 1) != 0) ? 2 : 1;

            for (Int32 iTileY = 0; iTileY < sSize.Height / 8; ++iTileY)
            {
                for (Int32 iTileX = 0; iTileX < sSize.Width / 8; ++iTileX)
                {
                    UInt32 uiEntryPos = (UInt32)(uiMapBase + ((iTileY / 32) * iScreensWide + iTileX / 32) * 0x800 + ((iTileY % 32) * 32 + iTileX % 32) * 2);
                    Int32 iEntry = NativeBindings.snes_debug_read(SNES_MEMORY_VRAM, uiEntryPos) | (NativeBindings.snes_debug_read(SNES_MEMORY_VRAM, uiEntryPos + 1) << 8);
                    // In mode 0 each background has its own eight 4-colour palettes.
                    UInt32 uiPal = (UInt32)((iEntry >> 10) & 7) + ((uiMode == 0) ? (UInt32)_iIndex * 8 : 0);
                    UInt32 uiChar = uiCharBase + (UInt32)(iEntry & 0x3FF) * uiBPP * 8;

                    for (Int32 y = 0; y < 8; ++y)
                    {
                        for (Int32 x = 0; x < 8; ++x)
                        {
                            UInt32 uiColor = 0;
                            Int32 iRow = ((iEntry & 0x8000) != 0) ? 7 - y : y;
                            Int32 iBit = ((iEntry & 0x4000) != 0) ? x : 7 - x;

                            // Planes are stored in pairs: row bytes of planes 0/1, then 2/3 16
                            // bytes later, and so on.
                            for (UInt32 uiPlane = 0; uiPlane < uiBPP; ++uiPlane)
                            {
                                Int32 iPlane = NativeBindings.snes_debug_read(SNES_MEMORY_VRAM, uiChar + (uiPlane >> 1) * 16 + (UInt32)iRow * 2 + (uiPlane & 1));
                                uiColor |= (UInt32)((iPlane >> iBit) & 1) << (Int32)uiPlane;
                            }
                            aMap[iTileY * 8 + y, iTileX * 8 + x] = GetPalette((uiBPP == 8 || uiBPP == 0) ? 0 : uiPal, uiColor, (uiBPP != 0) ? uiBPP : 2) | 0xFF000000;
                        }
                    }
                }
            }
            return aMap;
        }

        public override Size GetTileSize(Int32 _iIndex)
        {
            return new Size(8, 8);
        }
        #endregion

        #region Internal
        private UInt32 GetPalette(UInt32 _uiPalIndex, UInt32 _uiIndex, UInt32 _uiBPP)
        {
            UInt32 uiPos;
            Int32 iHighByte;
            Int32 iColor;

            // Each palette has 2^bpp entries of two bytes each. For example palette 1 at 4 bpp
            // with index 3 starts at byte (16*1+3)*2 = 38.
            uiPos = ((1U << (Int32)_uiBPP) * _uiPalIndex + _uiIndex) * 2;

            // CGRAM stores each colour low byte first, so the byte at uiPos+1 becomes the high 8
            // bits.
            iHighByte = NativeBindings.snes_debug_read(SNES_MEMORY_CGRAM, uiPos + 1) << 8;
            iColor = NativeBindings.snes_debug_read(SNES_MEMORY_CGRAM, uiPos) | iHighByte;

            // Unpacks a 15-bit BGR colour into 0xRRGGBB with each 5-bit field shifted left by 3.
            // For example 0x001F (red field full) gives 0xF80000, and 0x7C00 (blue field full)
            // gives 0x0000F8.
            return (UInt32)(((((iColor & 31) << 13) | ((iColor & 992))) << 6) | ((iColor >> 7) & 248));
        }
        #endregion
    }
    #endregion
}
