namespace Marmelade.Core
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Register labels for the tile viewer; mNames and mContext are paired by index and must stay
	/// the same length.
	/// </summary>
	public class PPUTileInfo : TileInfo
	{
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
		
		/// <summary>
		/// Only the upper bound is checked; a negative index throws.
		/// </summary>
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
		
		/// <summary>
		/// The palette grid is 16 columns by 17 rows.
		/// </summary>
		override public Size GetPaletteGridSize()
		{
			return new Size(16, 17);
		}
	}
}
