namespace Marmelade.Core
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Pixel access of the frame buffer: the renderer's buffer is written through a managed copy
	/// indexed [y, x] (GetLength(0) is the height, GetLength(1) the width).
	/// </summary>
	public unsafe partial class HWFrameBuffer
	{
		/// <summary>
		/// Returns the buffer to write the next frame into, sized to the renderer, or null while
		/// the renderer has no size. It keeps what was written last time, and EndPixelUpdate (or
		/// Render) hands it to the renderer.
		/// </summary>
		public UInt32[,] StartPixelUpdate()
		{
			int iWidth = NativeBindings.render2d_get_width(this.mpRender);
			int iHeight = NativeBindings.render2d_get_height(this.mpRender);

			if (iWidth <= 0 || iHeight <= 0)
			{
				return null;
			}

			if (mBuffer == null || mBuffer.GetLength(0) != iHeight || mBuffer.GetLength(1) != iWidth)
			{
				mBuffer = new UInt32[iHeight, iWidth];
			}

			mbValidBuffer = true;
			return mBuffer;
		}

		/// <summary>
		/// Copies the buffer from StartPixelUpdate into the renderer's locked buffer, row by row
		/// with its pitch.
		/// </summary>
		public void EndPixelUpdate()
		{
			if (!mbValidBuffer)
			{
				return;
			}

			UInt32 uiPitch;
			mpRawBuffer = NativeBindings.render2d_start_pixel_update(this.mpRender, &uiPitch);
			muiPitch = uiPitch;

			int iHeight = Math.Min(mBuffer.GetLength(0), NativeBindings.render2d_get_height(this.mpRender));
			int iWidth = Math.Min(mBuffer.GetLength(1), NativeBindings.render2d_get_width(this.mpRender));
			for (int iY = 0; iY < iHeight; iY++)
			{
				for (int iX = 0; iX < iWidth; iX++)
				{
					mpRawBuffer[iY * muiPitch + iX] = mBuffer[iY, iX];
				}
			}

			NativeBindings.render2d_end_pixel_update(this.mpRender);
			mpRawBuffer = null;
			mbValidBuffer = false;
		}

		/// <summary>
		/// The buffer pixel under a point of the control, as Render last placed the buffer.
		/// </summary>
		public Point ScreenToLocalPos(Point _ScreenPos)
		{
			int iX, iY;

			NativeBindings.render2d_screen_to_local(this.mpRender, _ScreenPos.X, _ScreenPos.Y, &iX, &iY);
			return new Point(iX, iY);
		}
	}
}
