/*
 * Reads one entry of the VDP sprite attribute table on demand and draws it. Every call re-reads
 * register 5 and VRAM, so nothing but the entry index is kept. GetAttribute fetches a 16-bit word
 * of the entry, and GetSize and GetPropertyValue decode words 1 and 2. RenderSprite walks the
 * sprite's cells, and DrawTile expands each 32-byte tile of 4-bit pixels into 8x8 ARGB pixels,
 * using GetPalette to turn CRAM entries into colours.
 */
namespace Marmelade.Core
{
	using System;
	using System.Runtime.InteropServices;

	public class VDPSprite : Sprite
	{
		UInt32 muiIndex;

		/// <summary>
		/// Entry _uiIndex of the sprite attribute table.
		/// </summary>
		public VDPSprite(UInt32 _uiIndex)
		{
			muiIndex = _uiIndex;
		}

		/// <summary>
		/// Word _uiWord (0 Y, 1 size and link, 2 tile, 3 X) of this sprite's 8-byte entry in the
		/// attribute table (register 5), in the core's byte-swapped word order.
		/// </summary>
		unsafe private UInt32 GetAttribute(UInt32 _uiWord)
		{
			Gens.VDPProperties sRegs;
			Gens.vdp_get_registers(&sRegs);

			// Register 5 bits 0-6 times 512 give the table base. Register 5 = 0x78 puts it at
			// 0xF000, so sprite 3's word 2 is at 0xF000 + 24 + 4 = 0xF01C.
			UInt32 uiPos = ((UInt32)(sRegs.Reg[5] & 0x7F) << 9) + muiIndex * 8 + _uiWord * 2;
			return Gens.VDP_Ram_8_Get(uiPos) | (UInt32)Gens.VDP_Ram_8_Get(uiPos + 1) << 8;
		}

		/// <summary>
		/// 1 to 4 cells each way, from bits 10-11 (width) and 8-9 (height) of word 1.
		/// </summary>
		public override System.Drawing.Size GetSize()
		{
			UInt32 uiSize = GetAttribute(1);
			// Word 1 = 0x0F00 has both fields at 3, giving 32 by 32 pixels.
			return new System.Drawing.Size((int)(((uiSize >> 10) & 3) + 1) * 8, (int)(((uiSize >> 8) & 3) + 1) * 8);
		}

		/// <summary>
		/// Draws the sprite at the top left of the frame buffer; its tiles run column by column
		/// from the tile of word 2. Nothing is drawn into a buffer smaller than the sprite.
		/// </summary>
		public override unsafe void RenderSprite(HWFrameBuffer _Buffer)
		{
			System.Drawing.Size sSize = GetSize();
			UInt32 uiTile = GetAttribute(2);
			UInt32 uiWidth = (UInt32)sSize.Width / 8, uiHeight = (UInt32)sSize.Height / 8;
			// Bits 13-14 of the same word pick one of four palettes and are passed to DrawTile
			// below.
			Boolean bFlipX = (uiTile & 0x800) != 0, bFlipY = (uiTile & 0x1000) != 0;

			UInt32[,] pBuffer = _Buffer.StartPixelUpdate();
			if(pBuffer == null)
			{
				return;
			}

			// The [row, column] frame buffer must hold the whole sprite, because DrawTile writes
			// through a raw pointer with no bounds checks.
			if(pBuffer.GetLength(0) >= sSize.Height && pBuffer.GetLength(1) >= sSize.Width)
			{
				// Pinning gives DrawTile a flat pointer. With pitch GetLength(1), pixel (x, y)
				// sits at y * pitch + x.
				fixed(UInt32* pPixels = &pBuffer[0, 0])
				{
					for(UInt32 x = 0; x < uiWidth; x++)
					{
						for(UInt32 y = 0; y < uiHeight; y++)
						{
							UInt32 uiCol = bFlipX ? uiWidth - 1 - x : x;
							UInt32 uiRow = bFlipY ? uiHeight - 1 - y : y;
							// Cells are stored column first. In a 2 by 3 sprite, cell (x = 1, y =
							// 2) uses tile base + 1 * 3 + 2 = base + 5. Flipping mirrors which
							// source cell is used, while DrawTile mirrors the pixels inside it. &
							// 0x7FF wraps the tile number to 11 bits.
							DrawTile(pPixels, (UInt32)pBuffer.GetLength(1), x * 8, y * 8, ((uiTile & 0x7FF) + uiCol * uiHeight + uiRow) & 0x7FF, (uiTile >> 13) & 3, bFlipX, bFlipY);
						}
					}
				}
			}

			// Reached even when the buffer is too small, so every started update is ended.
			_Buffer.EndPixelUpdate();
		}

		/// <summary>
		/// The values of VDPSpriteMgr's columns: index, tiles address (hex), link.
		/// </summary>
		public override String GetPropertyValue(int _iIndex)
		{
			switch(_iIndex)
			{
				case 0:
					return muiIndex.ToString();
				case 1:
					// The tile number times 32 bytes per tile gives a VRAM byte address: tile
					// 0x100 gives 0x2000.
					return String.Format("0x{0:X4}", (GetAttribute(2) & 0x7FF) * 32);
				case 2:
					// Bits 0-6 of word 1.
					return (GetAttribute(1) & 0x7F).ToString();
			}

			return null;
		}

		private UInt32 GetPalette(UInt32 _uiPalIndex, UInt32 _uiIndex)
		{
			UInt32 uiRes;
			UInt32 uiOffset;

			// Each CRAM entry is 2 bytes, 16 per palette, so palette 2, colour 5 is at (32 + 5) *
			// 2 = 74.
			uiOffset = (_uiPalIndex * 16 + _uiIndex) * 2;
			// Each 4-bit field goes into the high nibble of one byte of the 24-bit result. Byte
			// offset + 1 supplies bits 4-7 (its upper nibble lands in bits 8-11). The high nibble
			// of byte offset goes to bits 12-15 and its low nibble to bits 20-23.
			uiRes = (UInt32)Gens.VDP_Ram_R_Get( uiOffset + 1 ) << 4;
			uiRes |= ((UInt32)Gens.VDP_Ram_R_Get( uiOffset ) & 0x0f0) << 8;
			uiRes |= ((UInt32)Gens.VDP_Ram_R_Get( uiOffset ) & 0x00f) << 20;

			if(uiRes == 0xE0E0E0)
			{
				uiRes = 0xffffff;
			}

			// The 0xFF top byte makes the pixel opaque.
			return uiRes | 0xff000000;
		}

		unsafe private void DrawTile(UInt32 *buffer, UInt32 _uiPitch, UInt32 _uiPosX, UInt32 _uiPosY, UInt32 _uiTileIndex, UInt32 _uiPalIndex, [MarshalAs(UnmanagedType.U1)]Boolean _bFlipX, [MarshalAs(UnmanagedType.U1)]Boolean _bFlipY)
		{
			UInt32 uiOffset, uiX, uiY;
			UInt32 y = 0;

			// A tile row is 4 bytes and a tile 32 bytes. Starting at byte 3 lets offsets -3 to 0
			// cover one row, read in the core's byte-swapped order -2, -3, 0, -1.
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
					// Tile row uiY goes to buffer line _uiPosY + uiY, so flipping Y only changes
					// which line each tile row lands on.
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
					// The same eight pixels as the branch above, stored from column 7 down to 0.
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
