// Stand-in for the native Mosaic tile decoder library (MosaicAPI) that the tiles viewer calls. The
// library is not served, so this managed version keeps the members the viewer uses: it parses the
// viewer's context text and decodes tiles, read through the stream's callback, into ARGB pixels.
//
// Context text: one "key: value" per line, blank lines skipped, numbers in decimal or 0x hex.
//   width        tiles per row (default 16).
//   height       tile rows of a page (default 24); accepted only, Convert fills as many rows as
//                the output height holds, since the viewer sizes its buffer to the window.
//   depth        bits per pixel, 1 to 8 (default 1).
//   blockWidth, blockHeight   pixels of a block (default 8, 1).
//   blockStride  bits from one block to the next (default blockWidth * blockHeight * depth).
//   tileWidth, tileHeight     blocks of a tile, laid row by row (default 1, 8).
//   tileStride   bits added after a tile's blocks (default 0). Tile t starts at bit
//                offset + t * (max(tileWidth * tileHeight, 1) * blockStride + tileStride), the
//                tile size the viewer scrolls by.
//   paddingWidth blank pixels right of each tile (default 0).
//   endian       bit order inside a byte: 1 (default) counts bit positions from the most
//                significant bit, 0 from the least. Stream bit p is bit p % 8 of byte p / 8 in
//                that order.
//   block: f(count[, first[, step]]) offset + n
//                for n = 0 .. count - 1, stream bit (block start + offset + n) is bit
//                (first + n * step) of the block's pixel string, where pixel i of the block (row
//                by row) holds bit k of its colour index at i * depth + k. first defaults to one
//                past the previous block line's last bit, step to 1. Without block lines the
//                block's bits are read in order, as "f(blockWidth * blockHeight * depth) 0 + n".
//                SNES planar "f(8,1,4) 8 + n": bit 7 - n of byte 1 is bit 1 of pixel n.
//                Megadrive "f(4) 12 + n" with endian 0: the high nibble of byte 1 is pixel 0, as
//                the Megadrive VRAM keeps its 16-bit words byte-swapped (see VDPTilesMap).
//   palette: 0xAARRGGBB, ...
//                colours of indices 0, 1, ... in the order given, over any number of lines. An
//                index without one gets the grey ramp over the depth (index * 255 / (2^depth - 1)).
// ContextInfo.offset (bits) is where tile 0 starts; it has no key and starts at 0.
// Refused (CreateContext returns IntPtr.Zero, nothing thrown): an unknown key, a line without
// ':', a bad number, depth outside 1..8, endian other than 0/1, a zero width or block/tile size,
// a block line reaching past the block's pixel string, or a row of tiles under one byte (the
// viewer scrolls by whole bytes). The viewer does not test the handle, so a zero or deleted
// handle reads in GetContextInfo as the empty text's context (all defaults, which keeps the
// viewer's size arithmetic from dividing by zero) and Convert on it clears the pixels.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Marmelade.Util
{
	public static class MosaicAPI
	{
		public delegate byte ReadCallBack(uint pos);
		public delegate void WriteCallBack(uint pos, byte data);

		public struct ContextInfo
		{
			public uint width;
			public uint depth;
			public uint offset;
			public uint tileWidth;
			public uint tileHeight;
			public uint tileStride;
			public uint blockWidth;
			public uint blockHeight;
			public uint blockStride;
			public uint paddingWidth;
		}

		private class BlockLine
		{
			public uint uiCount;
			public uint uiFirst;
			public uint uiStep;
			public uint uiOffset;
		}

		private class Context
		{
			public ContextInfo mInfo;
			public bool bMsbFirst = true;
			public List<BlockLine> mLines = new List<BlockLine>();
			public List<uint> mPalette = new List<uint>();
			// Stream bit (from the block start) of each bit of the block's pixel string, -1 for none.
			public long[] mMap;
		}

		private class Stream
		{
			public ReadCallBack mRead;
			public WriteCallBack mWrite;
		}

		private static Dictionary<int, Context> smContexts = new Dictionary<int, Context>();
		private static Dictionary<int, Stream> smStreams = new Dictionary<int, Stream>();
		private static int smiNextHandle = 1;

		private static readonly Regex smBlockLine = new Regex(@"^f\(\s*(\w+)\s*(?:,\s*(\w+)\s*(?:,\s*(\w+)\s*)?)?\)\s*(\w+)\s*\+\s*n$");

		public static IntPtr CreateContext(string format)
		{
			Context ctx = Parse(format ?? "");
			if (ctx == null)
			{
				return IntPtr.Zero;
			}
			smContexts[smiNextHandle] = ctx;
			return new IntPtr(smiNextHandle++);
		}

		public static void DeleteContext(IntPtr context)
		{
			smContexts.Remove(context.ToInt32());
		}

		public static IntPtr CreateCallbackStream(ReadCallBack read, WriteCallBack write)
		{
			smStreams[smiNextHandle] = new Stream { mRead = read, mWrite = write };
			return new IntPtr(smiNextHandle++);
		}

		public static void DeleteStream(IntPtr stream)
		{
			smStreams.Remove(stream.ToInt32());
		}

		/// <summary>
		/// Returns false for a zero or unknown handle, whose info is the empty text's context.
		/// </summary>
		public static bool GetContextInfo(IntPtr context, ref ContextInfo info)
		{
			Context ctx;
			if (smContexts.TryGetValue(context.ToInt32(), out ctx))
			{
				info = ctx.mInfo;
				return true;
			}
			info = Parse("").mInfo;
			return false;
		}

		/// <summary>
		/// Takes every field; refused (false, context unchanged) when the sizes would be refused
		/// in a text.
		/// </summary>
		public static bool SetContextInfo(IntPtr context, ref ContextInfo info)
		{
			Context ctx;
			if (!smContexts.TryGetValue(context.ToInt32(), out ctx))
			{
				return false;
			}
			long[] aMap = BuildMap(info, ctx.mLines);
			if (aMap == null)
			{
				return false;
			}
			ctx.mInfo = info;
			ctx.mMap = aMap;
			return true;
		}

		/// <summary>
		/// With _bRead, decodes the tiles from the stream into the width x height pixels (rows of
		/// strideBytes). The viewer only reads; the other direction is not served and returns
		/// false. An unknown stream or context clears the pixels and returns false.
		/// </summary>
		public static unsafe bool Convert(bool _bRead, IntPtr stream, IntPtr context, uint* pixels, uint width, uint height, uint strideBytes)
		{
			if (!_bRead)
			{
				return false;
			}
			Stream strm;
			Context ctx;
			bool bKnown = smStreams.TryGetValue(stream.ToInt32(), out strm) & smContexts.TryGetValue(context.ToInt32(), out ctx);

			ContextInfo ci = bKnown ? ctx.mInfo : new ContextInfo();
			uint uiTilePixW = ci.tileWidth * ci.blockWidth;
			uint uiTilePixH = ci.tileHeight * ci.blockHeight;
			ulong ulTileBits = Math.Max(ci.tileWidth * ci.tileHeight, 1) * (ulong)ci.blockStride + ci.tileStride;
			uint[] aColors = bKnown ? Colors(ctx) : null;

			for (uint uiY = 0; uiY < height; uiY++)
			{
				uint* pRow = (uint*)((byte*)pixels + (ulong)uiY * strideBytes);
				for (uint uiX = 0; uiX < width; uiX++)
				{
					uint uiTileX = bKnown ? uiX / (uiTilePixW + ci.paddingWidth) : 0;
					uint uiPixX = bKnown ? uiX % (uiTilePixW + ci.paddingWidth) : 0;
					if (!bKnown || uiTileX >= ci.width || uiPixX >= uiTilePixW)
					{
						pRow[uiX] = 0;
						continue;
					}
					uint uiPixY = uiY % uiTilePixH;
					ulong ulTile = (ulong)(uiY / uiTilePixH) * ci.width + uiTileX;
					uint uiBlock = (uiPixY / ci.blockHeight) * ci.tileWidth + uiPixX / ci.blockWidth;
					uint uiPixel = (uiPixY % ci.blockHeight) * ci.blockWidth + uiPixX % ci.blockWidth;
					ulong ulBlockStart = ci.offset + ulTile * ulTileBits + (ulong)uiBlock * ci.blockStride;

					uint uiIndex = 0;
					for (int iBit = 0; iBit < ci.depth; iBit++)
					{
						long lSource = ctx.mMap[uiPixel * ci.depth + iBit];
						if (lSource >= 0)
						{
							ulong ulPos = ulBlockStart + (ulong)lSource;
							byte bData = strm.mRead((uint)(ulPos >> 3));
							int iShift = ctx.bMsbFirst ? 7 - (int)(ulPos & 7) : (int)(ulPos & 7);
							uiIndex |= (uint)((bData >> iShift) & 1) << iBit;
						}
					}
					pRow[uiX] = aColors[uiIndex];
				}
			}
			return bKnown;
		}

		private static uint[] Colors(Context _Ctx)
		{
			uint[] aColors = new uint[1 << (int)_Ctx.mInfo.depth];
			for (int i = 0; i < aColors.Length; i++)
			{
				uint uiGrey = (uint)(aColors.Length > 1 ? i * 255 / (aColors.Length - 1) : 255);
				aColors[i] = i < _Ctx.mPalette.Count ? _Ctx.mPalette[i] : 0xFF000000 | uiGrey * 0x010101;
			}
			return aColors;
		}

		private static Context Parse(string _sFormat)
		{
			Context ctx = new Context();
			ctx.mInfo = new ContextInfo { width = 16, depth = 1, blockWidth = 8, blockHeight = 1, tileWidth = 1, tileHeight = 8 };
			bool bStrideGiven = false;
			uint uiCursor = 0;

			foreach (string sRawLine in _sFormat.Split('\n'))
			{
				string sLine = sRawLine.Trim();
				if (sLine.Length == 0)
				{
					continue;
				}
				int iColon = sLine.IndexOf(':');
				if (iColon < 0)
				{
					return null;
				}
				string sKey = sLine.Substring(0, iColon).Trim();
				string sValue = sLine.Substring(iColon + 1).Trim();
				uint uiValue = 0;
				bool bNumber = ParseNumber(sValue, out uiValue);

				switch (sKey)
				{
					case "width": ctx.mInfo.width = uiValue; break;
					case "height": break;
					case "depth": ctx.mInfo.depth = uiValue; break;
					case "blockWidth": ctx.mInfo.blockWidth = uiValue; break;
					case "blockHeight": ctx.mInfo.blockHeight = uiValue; break;
					case "blockStride": ctx.mInfo.blockStride = uiValue; bStrideGiven = true; break;
					case "tileWidth": ctx.mInfo.tileWidth = uiValue; break;
					case "tileHeight": ctx.mInfo.tileHeight = uiValue; break;
					case "tileStride": ctx.mInfo.tileStride = uiValue; break;
					case "paddingWidth": ctx.mInfo.paddingWidth = uiValue; break;
					case "endian":
						if (uiValue > 1) return null;
						ctx.bMsbFirst = uiValue == 1;
						break;
					case "block":
					{
						Match m = smBlockLine.Match(sValue);
						BlockLine line = new BlockLine { uiFirst = uiCursor, uiStep = 1 };
						if (!m.Success || !ParseNumber(m.Groups[1].Value, out line.uiCount) || !ParseNumber(m.Groups[4].Value, out line.uiOffset)
							|| (m.Groups[2].Success && !ParseNumber(m.Groups[2].Value, out line.uiFirst))
							|| (m.Groups[3].Success && !ParseNumber(m.Groups[3].Value, out line.uiStep)) || line.uiCount == 0)
						{
							return null;
						}
						uiCursor = line.uiFirst + (line.uiCount - 1) * line.uiStep + 1;
						ctx.mLines.Add(line);
						continue;
					}
					case "palette":
						foreach (string sColor in sValue.Split(','))
						{
							uint uiColor;
							if (!ParseNumber(sColor.Trim(), out uiColor)) return null;
							ctx.mPalette.Add(uiColor);
						}
						continue;
					default:
						return null;
				}
				if (!bNumber)
				{
					return null;
				}
			}

			if (!bStrideGiven)
			{
				ctx.mInfo.blockStride = ctx.mInfo.blockWidth * ctx.mInfo.blockHeight * ctx.mInfo.depth;
			}
			ctx.mMap = BuildMap(ctx.mInfo, ctx.mLines);
			return ctx.mMap != null ? ctx : null;
		}

		/// <summary>
		/// Checks the sizes and gives, for each bit of the block's pixel string, the stream bit
		/// that fills it (from the block start), or null when the layout is refused.
		/// </summary>
		private static long[] BuildMap(ContextInfo _Info, List<BlockLine> _Lines)
		{
			ulong ulTileBits = Math.Max(_Info.tileWidth * _Info.tileHeight, 1) * (ulong)_Info.blockStride + _Info.tileStride;
			if (_Info.width == 0 || _Info.depth < 1 || _Info.depth > 8 || _Info.blockWidth == 0 || _Info.blockHeight == 0
				|| _Info.tileWidth == 0 || _Info.tileHeight == 0 || ulTileBits * _Info.width < 8)
			{
				return null;
			}
			ulong ulBits = (ulong)_Info.blockWidth * _Info.blockHeight * _Info.depth;
			if (ulBits > 1 << 20)
			{
				return null;
			}
			long[] aMap = new long[ulBits];
			for (ulong i = 0; i < ulBits; i++)
			{
				aMap[i] = _Lines.Count == 0 ? (long)i : -1;
			}
			foreach (BlockLine line in _Lines)
			{
				if (line.uiFirst + (ulong)(line.uiCount - 1) * line.uiStep >= ulBits)
				{
					return null;
				}
				for (uint n = 0; n < line.uiCount; n++)
				{
					aMap[line.uiFirst + n * line.uiStep] = (long)line.uiOffset + n;
				}
			}
			return aMap;
		}

		private static bool ParseNumber(string _sText, out uint _uiValue)
		{
			if (_sText.StartsWith("0x") || _sText.StartsWith("0X"))
			{
				return uint.TryParse(_sText.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _uiValue);
			}
			return uint.TryParse(_sText, NumberStyles.None, CultureInfo.InvariantCulture, out _uiValue);
		}
	}
}
