/*
 * Checks that a frame buffer bound to a panel draws pixels written between StartPixelUpdate and
 * EndPixelUpdate once Render runs, and that Render alone also commits an open update. A helper
 * captures the panel into a bitmap so the test can read back what was drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Marmelade.Core;
using Xunit;

namespace Marmelade.Tests
{
	public class InfrastructureTests
	{
		/// <summary>
		/// Draws the whole control into a bitmap of its own size and reads one pixel, so
		/// coordinates are in the control's client pixels.
		/// </summary>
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

				// Buffer pixel [1, 3] spans x 150 to 199 and y 50 to 99 of the 200x100 panel, so
				// (175, 75) is its centre; (25, 25) falls in the untouched [0, 0] and shows the
				// clear colour.
				Assert.Equal(Color.Lime.ToArgb(), PixelOnScreen(oPanel, 175, 75).ToArgb());
				Assert.Equal(Color.Pink.ToArgb(), PixelOnScreen(oPanel, 25, 25).ToArgb());

				// Render commits a pending update by itself.
				oBuffer.StartPixelUpdate()[0, 0] = 0xFFFF0000;
				oBuffer.Render();
				Assert.Equal(Color.Red.ToArgb(), PixelOnScreen(oPanel, 25, 25).ToArgb());
				// The earlier green pixel is still drawn, so a new update starts from the previous
				// contents.
				Assert.Equal(Color.Lime.ToArgb(), PixelOnScreen(oPanel, 175, 75).ToArgb());
			}
		}
	}
}
