/*
 * Supplies the tile viewer with a fixed list of named register addresses and with palette colours
 * read from the CGRAM region through NativeBindings.snes_debug_read. mNames and mContext are
 * parallel arrays read by the same index, so both must keep the same length and order.
 */
namespace Marmelade.Core
{
	using System;
	using System.Drawing;

	public class PPUTileInfo : TileInfo
	{
		private const UInt32 SNES_MEMORY_CGRAM = 5;

		String []mNames =
		{
			"Control 1",
			"Control 2",
			"Sprite Attribute",
			"OAM address",
			"Bit 5",
			"Bit 6",
			"Bit 7",
			"Bit 8",
			"Tile Size",
			"Brightness",
			"Read OR Write",
			"Sprite Address 10",
			"Scanline count",
			"BackgroundPatternAddr"
		};

		String []mContext =
		{
			"0x2000",
			"0x2001",
			"0x2003",
			"0x2100",
			"0x2101",
			"0x2102",
			"0x2103",
			"0x2104",
			"0x2105",
			"0x2106",
			"0x2107",
			"0x2108",
			"0x2109",
			"0x210a"
		};

		override public int GetContextCount()
		{
			return mNames.Length;
		}
		
		override public String GetContextName(int _uiIndex)
		{
			if(_uiIndex < mNames.Length)
			{
				return mNames[_uiIndex];
			}

			return null;
		}
		
		override public String GetContext(int _uiIndex)
		{
			if(_uiIndex < mContext.Length)
			{
				return mContext[_uiIndex];
			}

			return null;
		}
		
		override public Size GetPaletteGridSize()
		{
			// 16 colours by 17 rows. With 16 two-byte colours per palette, row r reads CGRAM bytes
			// r * 32 to r * 32 + 31.
			return new Size(16, 17);
		}

		/// <summary>
		/// Colour _iColorIndex of palette _iPalette (16 colours each) from CGRAM, a 15-bit BGR
		/// word stored low byte first; each 5-bit field is scaled to 8 bits.
		/// </summary>
		override public Color GetPaletteColor(int _iPalette, int _iColorIndex)
		{
			// For example, palette 2, colour 3 gives (32 + 3) * 2 = 70, then byte 71 is read as
			// the high byte.
			UInt32 uiPos = (UInt32)((_iPalette * 16 + _iColorIndex) * 2);
			Int32 iColor = NativeBindings.snes_debug_read(SNES_MEMORY_CGRAM, uiPos) | (NativeBindings.snes_debug_read(SNES_MEMORY_CGRAM, uiPos + 1) << 8);

			// Red comes from the low five bits. For 0x7FFF each field is 31, giving 248 on every
			// channel.
			return Color.FromArgb((iColor & 31) << 3, ((iColor >> 5) & 31) << 3, ((iColor >> 10) & 31) << 3);
		}
	}
}
