/*
 * Gives the tile viewer a list of named VDP settings paired with hex strings, and a 16 by 5
 * palette grid. mNames and mContext are parallel arrays read by the same index, so entries must be
 * added or removed in both. Palette colours are read fresh from the core's CRAM on each call.
 */
namespace Marmelade.Core
{
	using System;
	using System.Drawing;

	public class VDPTileInfo : TileInfo
	{
		String []mNames = 
		{
			"IntControl",
			"BgColor",
			"ScrollPatternBase A",
			"ScrollPatternBase B",
			"Window PatternBase",
			"Sprite PatternBase",
			"Sprite AttributeBase",
			"Scroll size",
			"H Scroll Tab Base",
			"Window HP",
			"Window VP",
			"AutoInc",
			"H-Int counter",
			"Backgroung color pal",
			"Background color index",
			"H Interrupt",
			"Vscroll Mode",
			"Hscroll Mode",
			"interlace count",
			"Left Window",
			"Right Window",
			"H40 Mode",
			"Display"
		};

		String []mContext =
		{
			"0x0720",
			"0x0700",
			"0x2000",
			"0x4000",
			"0x8000",
			"0xa000",
			"0xb800",
			"0x9000",
			"0xbc00",
			"0x9000",
			"0x9400",
			"0x0f00",
			"0x0a00",
			"0x0020",
			"0x000f",
			"0x000f",
			"0x0002",
			"0x0004",
			"0x0006",
			"0x0180",
			"0x0080",
			"0x0001",
			"0x0040"
		};

		override public int GetContextCount()
		{
			return mNames.Length;
		}
		
		override public String GetContextName(int _uiIndex)
		{
			// Only the upper end is checked, and GetContext applies the same bound to mContext.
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
			return new Size(16, 5);
		}

		/// <summary>
		/// Rows 0-3 are the four CRAM palettes, converted as VDPTilesMap.GetPalette does; row 4
		/// is a grey ramp for viewing tiles without a palette.
		/// </summary>
		override public Color GetPaletteColor(int _iPalette, int _iColorIndex)
		{
			if (_iPalette >= 4)
			{
				// Index 0-15 times 17 spans 0 to 255, so colour 15 gives 255 on each channel.
				return Color.FromArgb(_iColorIndex * 17, _iColorIndex * 17, _iColorIndex * 17);
			}

			// Two bytes per entry and 16 per palette, so palette 1, colour 3 starts at byte 38.
			UInt32 uiOffset = (UInt32)(_iPalette * 16 + _iColorIndex) * 2;
			UInt32 uiRes = (UInt32)Gens.VDP_Ram_R_Get( uiOffset + 1 ) << 4;
			uiRes |= ((UInt32)Gens.VDP_Ram_R_Get( uiOffset ) & 0x0f0) << 8;
			uiRes |= ((UInt32)Gens.VDP_Ram_R_Get( uiOffset ) & 0x00f) << 20;

			if(uiRes == 0xE0E0E0)
			{
				uiRes = 0xffffff;
			}

			// The cast to int keeps the bit pattern, so FromArgb sees alpha 0xFF in the top byte.
			return Color.FromArgb((int)(uiRes | 0xff000000));
		}
	}
}
