using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Marmelade.Core;
using Xunit;

namespace Marmelade.Tests
{
	public class InfrastructureTests
	{
		const int WM_KILLFOCUS = 0x0008, WM_KEYDOWN = 0x0100, WM_KEYUP = 0x0101, WM_RBUTTONDOWN = 0x0204, WM_RBUTTONUP = 0x0205, WM_XBUTTONDOWN = 0x020B;

		static List<string> Send(HWInputReader _Reader, Control _Control, int _iMsg, int _iWParam)
		{
			List<string> aChanges = new List<string>();
			InputChange OnChange = (_Type, _iIndex) => aChanges.Add(_Type + " " + _iIndex);

			_Reader.OnInputChange += OnChange;
			Message oMessage = Message.Create(_Control.Handle, _iMsg, (IntPtr)_iWParam, IntPtr.Zero);
			_Reader.Process(ref oMessage);
			_Reader.OnInputChange -= OnChange;
			return aChanges;
		}

		[Fact]
		public void KeyMessagesPressAndReleaseTheKey()
		{
			using (Panel oPanel = new Panel())
			using (HWInputReader oReader = new HWInputReader(oPanel, false))
			{
				Assert.Equal(new[] { "HW_INPUT_TYPE_KEYBOARD 0" }, Send(oReader, oPanel, WM_KEYDOWN, (int)HWKey.A));
				Assert.True(oReader.IsKeyPressed(0, HWKey.A));
				Assert.False(oReader.IsKeyPressed(0, HWKey.B));

				// A repeated key-down changes nothing and raises nothing.
				Assert.Empty(Send(oReader, oPanel, WM_KEYDOWN, (int)HWKey.A));

				Assert.Equal(new[] { "HW_INPUT_TYPE_KEYBOARD 0" }, Send(oReader, oPanel, WM_KEYUP, (int)HWKey.A));
				Assert.False(oReader.IsKeyPressed(0, HWKey.A));
			}
		}

		[Fact]
		public void MouseButtonMessagesPressAndReleaseTheButton()
		{
			using (Panel oPanel = new Panel())
			using (HWInputReader oReader = new HWInputReader(oPanel, false))
			{
				Assert.Equal(new[] { "HW_INPUT_TYPE_MOUSE 0" }, Send(oReader, oPanel, WM_RBUTTONDOWN, 0));
				Assert.True(oReader.IsMouseButtonPressed(0, HWMouse.RIGHT));
				Assert.False(oReader.IsMouseButtonPressed(0, HWMouse.LEFT));

				Send(oReader, oPanel, WM_RBUTTONUP, 0);
				Assert.False(oReader.IsMouseButtonPressed(0, HWMouse.RIGHT));

				// The X button is told by the high word of wParam.
				Send(oReader, oPanel, WM_XBUTTONDOWN, 2 << 16);
				Assert.True(oReader.IsMouseButtonPressed(0, HWMouse.BUTTON_5));
				Assert.False(oReader.IsMouseButtonPressed(0, HWMouse.BUTTON_4));
			}
		}

		[Fact]
		public void LosingFocusReleasesKeysUnlessTheFocusIsGlobal()
		{
			using (Panel oPanel = new Panel())
			using (HWInputReader oLocal = new HWInputReader(oPanel, false))
			using (HWInputReader oGlobal = new HWInputReader(oPanel, true))
			{
				Send(oLocal, oPanel, WM_KEYDOWN, (int)HWKey.SPACE);
				Send(oGlobal, oPanel, WM_KEYDOWN, (int)HWKey.SPACE);

				Assert.Equal(new[] { "HW_INPUT_TYPE_KEYBOARD 0" }, Send(oLocal, oPanel, WM_KILLFOCUS, 0));
				Assert.Empty(Send(oGlobal, oPanel, WM_KILLFOCUS, 0));
				Assert.False(oLocal.IsKeyPressed(0, HWKey.SPACE));
				Assert.True(oGlobal.IsKeyPressed(0, HWKey.SPACE));
			}
		}

		static Color PixelOnScreen(Control _Control, int _iX, int _iY)
		{
			using (Bitmap oShot = new Bitmap(_Control.Width, _Control.Height))
			{
				_Control.DrawToBitmap(oShot, new Rectangle(Point.Empty, _Control.Size));
				return oShot.GetPixel(_iX, _iY);
			}
		}

		[Fact]
		public void PixelUpdateReachesTheControlOnRender()
		{
			using (Form oForm = new Form { ClientSize = new Size(200, 100) })
			using (Panel oPanel = new Panel { Dock = DockStyle.Fill })
			using (HWFrameBuffer oBuffer = new HWFrameBuffer())
			{
				oForm.Controls.Add(oPanel);
				oForm.Show();
				oBuffer.ClearColor = Color.Pink;
				oBuffer.Init(oPanel, 4, 2, AspectRatio.Custom, ResizeTypes.Max, HAlign.Center, VAlign.Center);

				// The buffer is indexed [y, x]; each pixel covers 50x50 of the control.
				uint[,] aPixels = oBuffer.StartPixelUpdate();
				Assert.Equal(2, aPixels.GetLength(0));
				Assert.Equal(4, aPixels.GetLength(1));
				aPixels[1, 3] = 0xFF00FF00;
				oBuffer.EndPixelUpdate();
				oBuffer.Render();

				Assert.Equal(Color.Lime.ToArgb(), PixelOnScreen(oPanel, 175, 75).ToArgb());
				Assert.Equal(Color.Pink.ToArgb(), PixelOnScreen(oPanel, 25, 25).ToArgb());

				// Render commits a pending update by itself.
				oBuffer.StartPixelUpdate()[0, 0] = 0xFFFF0000;
				oBuffer.Render();
				Assert.Equal(Color.Red.ToArgb(), PixelOnScreen(oPanel, 25, 25).ToArgb());
				Assert.Equal(Color.Lime.ToArgb(), PixelOnScreen(oPanel, 175, 75).ToArgb());
			}
		}

		[Fact]
		public void ScreenToLocalPosFindsThePixelDrawnThere()
		{
			using (Form oForm = new Form { ClientSize = new Size(200, 100) })
			using (Panel oPanel = new Panel { Dock = DockStyle.Fill })
			using (HWFrameBuffer oBuffer = new HWFrameBuffer())
			{
				oForm.Controls.Add(oPanel);
				oForm.Show();
				// Kept aspect in the whole control: 8x4 pixels of 25x25, centred, then moved 10
				// right and 5 down.
				oBuffer.Init(oPanel, 8, 4, AspectRatio.Keep, ResizeTypes.Max, HAlign.Center, VAlign.Center);
				oBuffer.OffsetX = 10;
				oBuffer.OffsetY = -5;
				oBuffer.StartPixelUpdate()[2, 3] = 0xFF0000FF;
				oBuffer.Render();

				Point oScreen = new Point(10 + 3 * 25 + 12, 5 + 2 * 25 + 12);
				Assert.Equal(new Point(3, 2), oBuffer.ScreenToLocalPos(oScreen));
				Assert.Equal(Color.Blue.ToArgb(), PixelOnScreen(oPanel, oScreen.X, oScreen.Y).ToArgb());
				Assert.Equal(new Point(-1, 0), oBuffer.ScreenToLocalPos(new Point(9, 5)));

				// With clamping on, the buffer may not leave the control.
				oBuffer.IsNeedClamp = true;
				oBuffer.Render();
				Assert.Equal(new Point(3, 2), oBuffer.ScreenToLocalPos(new Point(3 * 25 + 12, 2 * 25 + 12)));
			}
		}
	}
}
