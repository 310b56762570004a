namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A sprite entry that decodes its tiles from VRAM into a linear ARGB buffer.
	/// </summary>
	public class VDPSprite : Sprite
	{
		UInt32 muiIndex;

		/// <summary>
		/// Uses the same CRAM to ARGB conversion as VDPTilesMap.GetPalette, with the same white
		/// adjustment; changes must be made in both places.
		/// </summary>
		private UInt32 GetPalette(UInt32 _uiPalIndex, UInt32 _uiIndex)
		{
			UInt32 uiRes;
			UInt32 uiOffset;

			uiOffset = (_uiPalIndex * 16 + _uiIndex) * 2;
			uiRes = (UInt32)Gens.VDP_Ram_R_Get( uiOffset + 1 ) << 4;
			uiRes |= ((UInt32)Gens.VDP_Ram_R_Get( uiOffset ) & 0x0f0) << 8;
			uiRes |= ((UInt32)Gens.VDP_Ram_R_Get( uiOffset ) & 0x00f) << 20;

			if(uiRes == 0xE0E0E0)
			{
				uiRes = 0xffffff;
			}

			return uiRes | 0xff000000;
		}

		/// <summary>
		/// Writes through a raw pointer with row stride _uiPitch, in pixels, without any bounds
		/// check; the caller must size the buffer for an 8x8 block at that position.
		/// </summary>
		unsafe private void DrawTile(UInt32 *buffer, UInt32 _uiPitch, UInt32 _uiPosX, UInt32 _uiPosY, UInt32 _uiTileIndex, UInt32 _uiPalIndex, [MarshalAs(UnmanagedType.U1)]Boolean _bFlipX, [MarshalAs(UnmanagedType.U1)]Boolean _bFlipY)
		{
			UInt32 uiOffset, uiX, uiY;
			UInt32 y = 0;

			// Uses the same byte-swapped row order as VDPTilesMap.DrawTile: pixel pairs come from
			// bytes +1, +0, +3, +2 of each row.
			uiOffset = _uiTileIndex * 32 + 3;
			do
			{
				if(_bFlipY)
				{
					uiY = 7 - y;
				}
				else
				{
					uiY = y;
				}

				if(!_bFlipX)
				{
					// Index of the row start: x + (row + y) * pitch. With pitch 64, at (8, 16),
					// row 0 starts at 1032.
					uiX = _uiPosX + (uiY + _uiPosY) * _uiPitch;
					buffer[ uiX + 0] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) >> 4);
					buffer[ uiX + 1] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) & 0x0f);
					buffer[ uiX + 2] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) >> 4);
					buffer[ uiX + 3] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) & 0x0f);
					buffer[ uiX + 4] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) >> 4);
					buffer[ uiX + 5] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) & 0x0f);
					buffer[ uiX + 6] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) >> 4);
					buffer[ uiX + 7] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) & 0x0f);
				}
				else
				{
					uiX = _uiPosX + (uiY + _uiPosY) * _uiPitch;
					buffer[ uiX + 7] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) >> 4);
					buffer[ uiX + 6] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) & 0x0f);
					buffer[ uiX + 5] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) >> 4);
					buffer[ uiX + 4] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) & 0x0f);
					buffer[ uiX + 3] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) >> 4);
					buffer[ uiX + 2] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) & 0x0f);
					buffer[ uiX + 1] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) >> 4);
					buffer[ uiX + 0] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) & 0x0f);
				}

				y++;
				uiOffset += 4;
			}
			while(y < 8);
		}
	}
}
