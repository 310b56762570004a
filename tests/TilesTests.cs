using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Marmelade.Core;
using Marmelade.Tools;
using Marmelade.Tools.Tiles;
using Marmelade.Util;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The tiles viewer and the tile map viewer of an open game, drawn through their own code
	/// from VRAM bytes laid out as each machine lays them out.
	/// </summary>
	public class TilesTests
	{
		/// <summary>Colour index of pixel (x, y) of tile t in the pattern.</summary>
		static int Pattern(int _iTile, int _iX, int _iY, int _iDepth) { return (_iTile * 3 + _iX + 2 * _iY) & ((1 << _iDepth) - 1); }

		/// <summary>Writes the pattern of tiles _iFirst .. _iFirst + _iCount - 1 to a memory, as each machine stores it.</summary>
		static void Encode(Core.Memory _Mem, string _sLayout, int _iDepth, int _iTileBytes, int _iFirst, int _iCount)
		{
			byte[] aMem = new byte[(_iFirst + _iCount) * _iTileBytes];
			for (int t = _iFirst; t < _iFirst + _iCount; t++)
				for (int y = 0; y < 8; y++)
					for (int x = 0; x < 8; x++)
					{
						int v = Pattern(t, x, y, _iDepth), iBase = t * _iTileBytes;
						if (_sLayout == "planar")   // SNES/GB: bitplanes in pairs, one byte per row and plane, pixel 0 = bit 7
						{
							for (int k = 0; k < _iDepth; k++)
								if ((v >> k & 1) != 0) aMem[iBase + (k / 2) * 16 + y * 2 + (k & 1)] |= (byte)(0x80 >> x);
						}
						else if (_sLayout == "1bpp")
						{
							if (v != 0) aMem[iBase + y] |= (byte)(0x80 >> x);
						}
						else if (_sLayout == "md")  // pixel 0 = high nibble of byte 0, VRAM kept as byte-swapped 16-bit words
						{
							aMem[(iBase + y * 4 + x / 2) ^ 1] |= (byte)(v << ((x & 1) == 0 ? 4 : 0));
						}
						else                        // GBA: pixel 0 = low nibble of byte 0
						{
							aMem[iBase + y * 4 + x / 2] |= (byte)(v << ((x & 1) == 0 ? 0 : 4));
						}
					}
			for (int i = _iFirst * _iTileBytes; i < aMem.Length; i++)
				_Mem.SetByte((uint)i, aMem[i]);
		}

		static T Tool<T>(MainForm _Form) where T : ToolForm
		{
			return TestSupport.Field<List<ToolForm>>(_Form, "mGameTools").OfType<T>().Single();
		}

		/// <summary>
		/// Checks the first two rows of 16 tiles of the viewer's picture against the pattern.
		/// </summary>
		static void AssertTiles(uint[,] _aBuffer, int _iDepth, int _iFirstTile, Func<int, uint> _Color)
		{
			Assert.True(_aBuffer.GetLength(0) >= 16);
			Assert.Equal(128, _aBuffer.GetLength(1));
			for (int y = 0; y < 16; y++)
				for (int x = 0; x < 128; x++)
					Assert.Equal(_Color(Pattern(_iFirstTile + (y / 8) * 16 + x / 8, x % 8, y % 8, _iDepth)), _aBuffer[y, x]);
		}

		[Fact]
		public void TilesViewerDrawsEachPresetACustomFormatAndThePickedPalette()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, TestSupport.WriteRom(".sfc", 0x8000, 0x7FFC, 0x00, 0x80));
			try
			{
				Core.Memory[] aMem = Emulator.Console.GetMem();
				TileInfo info = Emulator.Console.GetTileInfo();
				// CGRAM colours all differ: colour i is the 15-bit value 0x1C00 + i.
				for (uint i = 0; i < 48; i++)
				{
					aMem[5].SetByte(i * 2, (byte)i);
					aMem[5].SetByte(i * 2 + 1, 0x1C);
				}
				TilesViewer viewer = Tool<TilesViewer>(form);
				viewer.ShowToolForm();
				Application.DoEvents();
				HWFrameBuffer buffer = TestSupport.Field<HWFrameBuffer>(viewer, "mFrameBuffer");
				ComboBox comboModes = TestSupport.Field<ComboBox>(viewer, "comboModes");

				// The presets come first, then the console's contexts, then "Custom...".
				Assert.Equal("4BPP 8x8 SNES", comboModes.Items[0]);
				Assert.Equal(info.GetContextName(0), comboModes.Items[5]);
				Assert.Equal("Custom...", comboModes.Items[comboModes.Items.Count - 1]);

				// The first preset is drawn when VRAM is chosen, each other one when it is chosen.
				string[] aLayouts = { "planar", "md", "gba", "planar", "1bpp" };
				int[] aDepths = { 4, 4, 4, 2, 1 };
				for (int iMode = 0; iMode < 5; iMode++)
				{
					Encode(aMem[3], aLayouts[iMode], aDepths[iMode], aDepths[iMode] * 8, 0, 34);
					if (iMode == 0)
						TestSupport.Field<ComboBox>(viewer, "comboMemTypes").SelectedIndex = 3;   // VRAM
					else
						comboModes.SelectedIndex = iMode;
					AssertTiles(buffer.StartPixelUpdate(), aDepths[iMode], 0, v => (uint)info.GetPaletteColor(0, v).ToArgb());
				}

				// A click on the palette grid's second row draws with palette 1.
				comboModes.SelectedIndex = 0;
				Encode(aMem[3], "planar", 4, 32, 0, 34);
				Control palette = TestSupport.Field<Control>(viewer, "paletteViewer");
				TestSupport.Call(viewer, "paletteViewer_MouseDown", palette, new MouseEventArgs(MouseButtons.Left, 1, 2, palette.ClientSize.Height * 3 / 34, 0));
				AssertTiles(buffer.StartPixelUpdate(), 4, 0, v => (uint)info.GetPaletteColor(1, v).ToArgb());

				// A custom 8 bpp text, with no palette lines, draws with the grey ramp; the bit
				// offset of one 64-byte tile makes tile 1 the first one drawn.
				Encode(aMem[3], "planar", 8, 64, 0, 34);
				TextBox txtCustom = TestSupport.Field<TextBox>(viewer, "txtCustom");
				txtCustom.Text = "width: 16\r\ndepth: 8\r\nblock: f(8,0,8) 0 + n\r\nblock: f(8,1,8) 8 + n\r\nblock: f(8,2,8) 128 + n\r\nblock: f(8,3,8) 136 + n\r\nblock: f(8,4,8) 256 + n\r\nblock: f(8,5,8) 264 + n\r\nblock: f(8,6,8) 384 + n\r\nblock: f(8,7,8) 392 + n\r\nblockStride: 16\r\ntileStride: 384\r\n";
				Assert.Equal(comboModes.Items.Count - 1, comboModes.SelectedIndex);
				TestSupport.Field<TrackBarEx>(viewer, "trkOffset").Value = 64 * 8;
				AssertTiles(buffer.StartPixelUpdate(), 8, 1, v => 0xFF000000 | (uint)v * 0x010101);

				// A text the decoder refuses leaves a blank picture.
				txtCustom.Text = "depth: 9";
				Assert.Equal(0u, buffer.StartPixelUpdate()[0, 0]);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		/// <summary>
		/// Each memory keeps its position when another is shown; a typed position past the end is
		/// refused, one inside the row shown is drawn at once.
		/// </summary>
		[Fact]
		public void TilesViewerKeepsEachMemorysPositionAndRefusesOnePastTheEnd()
		{
			MainForm form = TestSupport.OpenGame(TestSupport.SNES, TestSupport.WriteRom(".sfc", 0x8000, 0x7FFC, 0x00, 0x80));
			try
			{
				TilesViewer viewer = Tool<TilesViewer>(form);
				viewer.ShowToolForm();
				Application.DoEvents();
				ComboBox comboMemTypes = TestSupport.Field<ComboBox>(viewer, "comboMemTypes");
				TextBox txtPosition = TestSupport.Field<TextBox>(viewer, "txtPosition");
				uint[] aViewPos = TestSupport.Field<uint[]>(viewer, "mViewPos");
				Action<string> Type = sText =>
				{
					txtPosition.Text = sText;
					TestSupport.Call(viewer, "txtPosition_KeyDown", txtPosition, new KeyEventArgs(Keys.Return));
				};

				comboMemTypes.SelectedIndex = 0;   // Bus
				Type("1a200");
				comboMemTypes.SelectedIndex = 3;   // VRAM
				Assert.Equal(0u, aViewPos[3]);
				comboMemTypes.SelectedIndex = 0;
				Assert.Equal(0x1A200u, aViewPos[0]);

				comboMemTypes.SelectedIndex = 3;
				Type("fffff");
				Assert.Equal(0u, aViewPos[3]);
				TestSupport.Field<HWFrameBuffer>(viewer, "mFrameBuffer").StartPixelUpdate()[0, 0] = 0x12345678;
				Type("20");
				Assert.Equal(0x20u, aViewPos[3]);
				Assert.NotEqual(0x12345678u, TestSupport.Field<HWFrameBuffer>(viewer, "mFrameBuffer").StartPixelUpdate()[0, 0]);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}

		/// <summary>
		/// A map 64 tiles wide and 32 high: the entry at tile (33, 1) shows tile 1 with palette 2,
		/// every other entry tile 0 (blank) with palette 0. After a break the viewer holds it, and
		/// the frame after draws it onto its panel.
		/// </summary>
		[Theory]
		[InlineData(TestSupport.SNES)]
		[InlineData(TestSupport.MEGADRIVE)]
		public void TileMapViewerDrawsTheMapFromVRAM(int _iConsole)
		{
			bool bSnes = _iConsole == TestSupport.SNES;
			MainForm form = TestSupport.OpenGame(_iConsole, bSnes ? TestSupport.WriteRom(".sfc", 0x8000, 0x7FFC, 0x00, 0x80)
				: TestSupport.WriteRom(".bin", 0x1000, 0, 0x00, 0xFF, 0xFE, 0x00, 0x00, 0x00, 0x02, 0x00));
			try
			{
				Core.Memory[] aMem = Emulator.Console.GetMem();
				Core.Memory vram = aMem[bSnes ? 3 : 2], colors = aMem[bSnes ? 5 : 3];
				for (uint i = 0; i < 96; i += 2)
				{
					colors.SetByte(i, (byte)(i / 2));
					colors.SetByte(i + 1, (byte)(bSnes ? 0x1C : 0x0E));
				}
				if (bSnes)
				{
					// Mode 1 (BG1 4 bpp), BG1 map at 0x4000 two screens wide, tiles at 0.
					aMem[0].SetByte(0x2105, 0x01);
					aMem[0].SetByte(0x2107, 0x21);
					Encode(vram, "planar", 4, 32, 1, 1);
					vram.SetByte(0x4000 + 0x800 + (1 * 32 + 1) * 2, 0x01);
					vram.SetByte(0x4000 + 0x800 + (1 * 32 + 1) * 2 + 1, 2 << 2);
				}
				else
				{
					// Scroll A at 0xC000 (register 2), 64 x 32 cells (register 16), through the
					// VDP control port; each entry a byte-swapped word.
					aMem[0].SetByte(0xC00004, 0x82);
					aMem[0].SetByte(0xC00005, 0x30);
					aMem[0].SetByte(0xC00004, 0x90);
					aMem[0].SetByte(0xC00005, 0x01);
					Encode(vram, "md", 4, 32, 1, 1);
					vram.SetByte(0xC000 + (1 * 64 + 33) * 2, 0x01);
					vram.SetByte(0xC000 + (1 * 64 + 33) * 2 + 1, 2 << 5);
				}

				uint[,] aMap = Emulator.Console.GetTileMapMgr().GetVisualMap(0);
				Assert.Equal(256, aMap.GetLength(0));
				Assert.Equal(512, aMap.GetLength(1));

				TilesMapViewer viewer = Tool<TilesMapViewer>(form);
				viewer.ShowToolForm();
				Application.DoEvents();
				Emulator.Console.GetCPU()[0].StepIn();
				form.RunFrame();
				TileInfo info = Emulator.Console.GetTileInfo();
				uint[,] aBuffer = TestSupport.Field<HWFrameBuffer>(viewer, "mFrameBuffer").StartPixelUpdate();
				Assert.Equal(256, aBuffer.GetLength(0));
				Assert.Equal(512, aBuffer.GetLength(1));
				for (int y = 0; y < 8; y++)
					for (int x = 0; x < 8; x++)
						Assert.Equal((uint)info.GetPaletteColor(2, Pattern(1, x, y, 4)).ToArgb(), aBuffer[8 + y, 33 * 8 + x]);
				Assert.Equal((uint)info.GetPaletteColor(0, 0).ToArgb(), aBuffer[8, 32 * 8 + 7]);
				Assert.NotNull(TestSupport.Field<Control>(viewer, "renderPanel").BackgroundImage);
			}
			finally
			{
				TestSupport.Close(form);
			}
		}
	}
}
