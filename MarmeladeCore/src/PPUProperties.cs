/*
 * Shows the PPU registers as a property tree and tells the caller when that tree is out of date.
 * GetProperties reads the registers from the native core, stores a copy in mShownRegs, sets
 * mbShown and builds the entries between StartUpdate and EndUpdate. IsNeedRefresh reads the
 * registers again and compares them with that copy, so it keeps returning true until GetProperties
 * is called after a change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Marmelade.Core
{
    #region Class PPUProperties
    /// <summary>
    /// Exposes only the group title "PPU".
    /// </summary>
    public class PPUProperties : GroupProperties
    {
        /// <summary>
        /// Copy of the registers the last tree was built from; IsNeedRefresh compares against it.
        /// </summary>
        private PPURegs mShownRegs;
        /// <summary>
        /// False until GetProperties has run once, which makes the first refresh check report a
        /// change.
        /// </summary>
        private Boolean mbShown;

        public override String GetTitles()
        {
            return "PPU";
        }

        /// <summary>
        /// True until the registers are first shown, then whenever they differ from those shown.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe Boolean IsNeedRefresh()
        {
            PPURegs sRegs;

            NativeBindings.snes_debug_ppu_get_regs(&sRegs);
            if (!mbShown)
                return true;
            fixed (PPURegs* pShown = &mShownRegs)
            {
                // Compares the raw bytes of the whole struct, so a change in any field counts.
                for (Int32 i = 0; i < sizeof(PPURegs); ++i)
                {
                    if (((Byte*)&sRegs)[i] != ((Byte*)pShown)[i])
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One entry per register, its fields as children; each background shows its tile map,
        /// character data and tile size.
        /// </summary>
        public override unsafe List<TextProperty> GetProperties()
        {
            PPURegs sRegs;

            NativeBindings.snes_debug_ppu_get_regs(&sRegs);
            // Stored before the tree is built, so the next IsNeedRefresh compares against exactly
            // these values.
            mShownRegs = sRegs;
            mbShown = true;

            StartUpdate();
            TextProperty pDisplay = Add("INIDISP", sRegs.INIDISP.ToString("X2"));
            pDisplay.Add("Forced blank", ((sRegs.INIDISP & 0x80) != 0).ToString());
            pDisplay.Add("Brightness", (sRegs.INIDISP & 0x0F).ToString());

            TextProperty pSprites = Add("OBSEL", sRegs.OBSEL.ToString("X2"));
            // Bits 0-2 select a 0x4000-byte step; for example OBSEL 3 gives 3 << 14 = $C000.
            pSprites.Add("Name base", "$" + ((sRegs.OBSEL & 7) << 14).ToString("X4"));
            pSprites.Add("Size select", (sRegs.OBSEL >> 5).ToString());

            TextProperty pMode = Add("BGMODE", sRegs.BGMODE.ToString("X2"));
            pMode.Add("Mode", (sRegs.BGMODE & 7).ToString());
            pMode.Add("BG3 priority", ((sRegs.BGMODE & 8) != 0).ToString());

            for (Int32 i = 0; i < 4; ++i)
            {
                TextProperty pBG = Add("BG" + (i + 1), sRegs.BGSC[i].ToString("X2"));
                // The top six bits select a 0x800-byte step; for example BGSC 0x7C gives 0x7C << 9
                // = $F800.
                pBG.Add("Tile map", "$" + ((sRegs.BGSC[i] & 0xFC) << 9).ToString("X4"));
                pBG.Add("Map size", (((sRegs.BGSC[i] & 1) != 0) ? "64" : "32") + "x" + (((sRegs.BGSC[i] & 2) != 0) ? "64" : "32"));
                // BGNBA[0] holds BG1 in its low nibble and BG2 in its high nibble, and BGNBA[1]
                // does the same for BG3 and BG4; for example BG2 with BGNBA[0] 0x21 gives 2 << 13
                // = $4000.
                pBG.Add("Characters", "$" + (((sRegs.BGNBA[i >> 1] >> ((i & 1) * 4)) & 0x0F) << 13).ToString("X4"));
                // BGMODE bits 4 to 7 hold the tile size of BG1 to BG4.
                pBG.Add("Tile size", ((sRegs.BGMODE & (0x10 << i)) != 0) ? "16x16" : "8x8");
            }

            Add("MOSAIC", sRegs.MOSAIC.ToString("X2"));
            Add("TM", sRegs.TM.ToString("X2"));
            Add("TS", sRegs.TS.ToString("X2"));
            return EndUpdate();
        }
    }
    #endregion
}
