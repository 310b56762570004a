using System;
using Marmelade.Util;
using Xunit;

namespace Marmelade.Tests
{
	/// <summary>
	/// The rules of MosaicAPI's context text that refuse a format. The presets, a custom text and
	/// the palette are decoded through the tiles viewer in TilesTests.
	/// </summary>
	public class MosaicTests
	{
		static byte[] smMem;
		static byte Read(uint _uiPos) { return _uiPos < smMem.Length ? smMem[_uiPos] : (byte)0; }
		static void Write(uint _uiPos, byte _Data) { smMem[_uiPos] = _Data; }

		[Theory]
		[InlineData("depth: 9")]
		[InlineData("width: sixteen")]
		[InlineData("colours: 4")]
		[InlineData("depth: 4\nblock: f(8,5,4) 0 + n")]
		[InlineData("block: g(8) 0 + n")]
		public unsafe void BadTextIsRefusedAndDrawsNothing(string _sFormat)
		{
			IntPtr context = MosaicAPI.CreateContext(_sFormat);
			Assert.Equal(IntPtr.Zero, context);

			// The viewer uses the refused handle as it is: its sizes must not divide by zero, and
			// Convert clears the picture.
			MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
			Assert.False(MosaicAPI.GetContextInfo(context, ref ci));
			Assert.True(ci.width * ci.tileHeight * ci.blockHeight * ci.blockStride > 0);
			smMem = new byte[64];
			IntPtr stream = MosaicAPI.CreateCallbackStream(Read, Write);
			uint[] aPixels = { 0xFFFFFFFF, 0xFFFFFFFF };
			fixed (uint* pPixels = aPixels)
			{
				Assert.False(MosaicAPI.Convert(true, stream, context, pPixels, 2, 1, 8));
			}
			MosaicAPI.DeleteStream(stream);
			Assert.Equal(new uint[] { 0, 0 }, aPixels);
		}
	}
}
