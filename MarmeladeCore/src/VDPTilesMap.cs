/*
 * Renders the VDP's Scroll A, Scroll B and Window planes as ARGB bitmaps for the tile map viewer.
 * GetMapSize reads each plane's size from the registers, and GetTileBasePos finds where its name
 * table starts in VRAM. GetVisualMap walks every table entry and lets DrawTile expand the
 * referenced 8x8 tile with colours from GetPalette. Registers and VRAM are read again on each
 * call, so the picture matches the core's state at that moment.
 */
namespace Marmelade.Core
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;

	public class VDPTilesMap : TilesMapMgr
	{
		String []mNames =
		{
			"Scroll A",
			"Scroll B",
			"Window"
		};

		UInt32 muiCurrentTilePos;

		public override int GetMapCount()
		{
			return mNames.Length;
		}
		
		public override string GetTileMapName(int _iIndex)
		{
			return mNames[_iIndex];
		}

		public override string GetMapInfo(int _iIndex)
		{
			return null;
		}
		
		public override Size GetTileSize(int _iIndex)
		{
			return new Size(8, 8);
		}

		/// <summary>
		/// Scroll A and B take the plane size of register 16 (32, 64 or 128 cells each way); the
		/// window is 64 cells wide in H40 mode (register 12 bit 0), else 32, and 32 high.
		/// </summary>
		public override unsafe Size GetMapSize(int _iIndex)
		{
			Gens.VDPProperties sRegs;
			// Indexed by a 2-bit field: 0 gives 32, 1 gives 64 and 3 gives 128, and 2 also maps to
			// 32.
			Int32[] iCells = { 32, 64, 32, 128 };

			Gens.vdp_get_registers(&sRegs);
			if(_iIndex == 2)
			{
				return new Size(((sRegs.Reg[12] & 1) != 0 ? 64 : 32) * 8, 32 * 8);
			}

			// Register 16 bits 0-1 give the width and bits 4-5 the height. 0x11 gives 64 by 64
			// cells, 512 by 512 pixels.
			return new Size(iCells[sRegs.Reg[16] & 3] * 8, iCells[(sRegs.Reg[16] >> 4) & 3] * 8);
		}

		/// <summary>
		/// Draws the whole plane from its name table in VRAM, indexed [row, column] as the other
		/// consoles' maps and the frame buffer are (DrawTile draws it [x, y]). Each 2-byte entry
		/// (read in the core's byte-swapped word order) gives the tile (bits 0-10), flip X (11),
		/// flip Y (12) and palette (13-14).
		/// </summary>
		public override unsafe UInt32[,] GetVisualMap(int _iIndex)
		{
			Gens.VDPProperties sRegs;
			Size sSize = GetMapSize(_iIndex);
			UInt32 uiWidth = (UInt32)sSize.Width / 8, uiHeight = (UInt32)sSize.Height / 8;
			// Filled [x, y] because DrawTile indexes that way, then transposed below.
			UInt32[,] pMap = new UInt32[sSize.Width, sSize.Height];

			Gens.vdp_get_registers(&sRegs);
			UInt32 uiBase = GetTileBasePos(&sRegs, _iIndex);
			for(UInt32 y = 0; y < uiHeight; y++)
			{
				for(UInt32 x = 0; x < uiWidth; x++)
				{
					// Entries are 2 bytes each, row by row across uiWidth cells, and & 0xFFFF
					// keeps the address inside 64 KiB. With base 0xC000 and 64 cells across, cell
					// (3, 2) is at 0xC000 + (128 + 3) * 2 = 0xC106.
					muiCurrentTilePos = (uiBase + (y * uiWidth + x) * 2) & 0xFFFF;
					UInt32 uiEntry = Gens.VDP_Ram_8_Get(muiCurrentTilePos) | (UInt32)Gens.VDP_Ram_8_Get(muiCurrentTilePos + 1) << 8;
					DrawTile(pMap, x * 8, y * 8, uiEntry & 0x7FF, (uiEntry >> 13) & 3, (uiEntry & 0x800) != 0, (uiEntry & 0x1000) != 0);
				}
			}

			// Copies into [row, column] order, so a 512 by 256 plane becomes pRows[256, 512].
			UInt32[,] pRows = new UInt32[sSize.Height, sSize.Width];
			for(Int32 y = 0; y < sSize.Height; y++)
				for(Int32 x = 0; x < sSize.Width; x++)
					pRows[y, x] = pMap[x, y];
			return pRows;
		}

		unsafe private uint GetTileBasePos(Gens.VDPProperties *_Info, int _iIndex)
		{
			switch(_iIndex)
			{
				case 0:
					// Register 2 bits 3-5 times 1024 give an 8 KiB-aligned base: 0x30 gives
					// 0xC000.
					return (uint)((_Info->Reg[2] & 0x38) << 10);
				case 1:
					// Register 4 bits 0-2 times 8192: 0x07 gives 0xE000.
					return (uint)((_Info->Reg[4] & 0x07) << 13);
				case 2:
					// Register 3 bits 1-5 times 1024 give a 2 KiB-aligned base: 0x2C gives 0xB000.
					return (uint)((_Info->Reg[3] & 0x3E) << 10);
			}

			// Any other plane index reads its table from address 0.
			return 0;
		}
		
		private UInt32 GetPalette(UInt32 _uiPalIndex, UInt32 _uiIndex)
		{
			UInt32 uiRes;
			UInt32 uiOffset;

			// Same conversion as VDPSprite.GetPalette and VDPTileInfo.GetPaletteColor; a change
			// must be made in all three to keep the viewers' colours the same.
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

		private void DrawTile(UInt32[,] buffer, UInt32 _uiPosX, UInt32 _uiPosY, UInt32 _uiTileIndex, UInt32 _uiPalIndex, [MarshalAs(UnmanagedType.U1)]Boolean _bFlipX, [MarshalAs(UnmanagedType.U1)]Boolean _bFlipY)
		{
			UInt32 uiOffset, uiY;
			UInt32 y = 0;

			// Starting at byte 3 of the tile, each pass reads one 4-byte row at offsets -2, -3, 0,
			// -1 to undo the core's byte-swapped word order. Eight passes cover the tile's 32
			// bytes.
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
					// Each byte yields two pixels, high nibble first. Colour index 0 is looked up
					// like any other, so nothing is left transparent.
					buffer[ _uiPosX + 0, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) >> 4);
					buffer[ _uiPosX + 1, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) & 0x0f);
					buffer[ _uiPosX + 2, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) >> 4);
					buffer[ _uiPosX + 3, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) & 0x0f);
					buffer[ _uiPosX + 4, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) >> 4);
					buffer[ _uiPosX + 5, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) & 0x0f);
					buffer[ _uiPosX + 6, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) >> 4);
					buffer[ _uiPosX + 7, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) & 0x0f);
				}
				else
				{
					// Flip X writes the same eight pixels from column 7 down to 0.
					buffer[ _uiPosX + 7, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) >> 4);
					buffer[ _uiPosX + 6, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 2 ) & 0x0f);
					buffer[ _uiPosX + 5, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) >> 4);
					buffer[ _uiPosX + 4, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 3 ) & 0x0f);
					buffer[ _uiPosX + 3, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) >> 4);
					buffer[ _uiPosX + 2, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset + 0 ) & 0x0f);
					buffer[ _uiPosX + 1, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) >> 4);
					buffer[ _uiPosX + 0, _uiPosY + uiY ] = GetPalette(_uiPalIndex, (uint)Gens.VDP_Ram_8_Get( uiOffset - 1 ) & 0x0f);
				}

				y++;
				uiOffset += 4;
			}
			while(y < 8);
		}
	}
}
