// Stand-in for the native Direct3D 2D renderer (Render2D) behind Marmelade.Core.HWFrameBuffer,
// and for the opaque Win32 handle types the core names (HWND__, HINSTANCE__). The renderer keeps
// a 32-bit ARGB pixel buffer of the set size, the texts printed over it, the clear colour, the
// sampling, aspect, resize and align modes, the pan and zoom offsets and the clamp flag (which
// keeps the picture in view). Render draws all of it with GDI+ into a bitmap that becomes the
// BackgroundImage of the control behind the window handle it was given, so the picture stays
// when the control repaints.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal struct HWND__
{
}

internal struct HINSTANCE__
{
}

/// <summary>
/// The native block HWFrameBuffer allocates. It holds only a handle to the managed Surface that
/// keeps the renderer's state.
/// </summary>
internal unsafe struct Render2D
{
	internal enum RenderTypes
	{
		x00_d3D9 = 0,
	}

	internal enum QuadRenderModes
	{
		Point = 0,
		Linear = 1,
	}

	internal enum AspectRatio
	{
		None = 0,
		Keep = 1,
		KeepByInteger = 2,
		R640x480 = 3,
		Custom = 4,
	}

	internal enum ResizeTypes
	{
		None = 0,
		MaxWidth = 1,
		MaxHeight = 2,
		Both = 3,
		Fixed = 4,
		Max = 5,
	}

	internal enum HAlign
	{
		Left,
		Center,
		Rigth,
	}

	internal enum VAlign
	{
		Top,
		Center,
		Down,
	}

	internal IntPtr mhSurface;

	internal static Surface Get(Render2D* _pRender)
	{
		return (Surface)GCHandle.FromIntPtr(_pRender->mhSurface).Target;
	}

	internal struct TextItem
	{
		internal uint muiX;
		internal uint muiY;
		internal uint muiColor;
		internal string msText;
	}

	internal sealed class Surface
	{
		internal Control mTarget;
		internal int miWidth;
		internal int miHeight;
		internal uint[] maPixels = new uint[0];
		internal GCHandle mhLockedPixels;
		internal List<TextItem> mTexts = new List<TextItem>();
		internal uint muiClearColor = 0xFF000000;
		internal QuadRenderModes mQuadMode = QuadRenderModes.Point;
		internal AspectRatio mAspect = AspectRatio.None;
		internal ResizeTypes mResize = ResizeTypes.None;
		internal HAlign mHAlign = HAlign.Left;
		internal VAlign mVAlign = VAlign.Top;
		internal PrivateFontCollection mFontFiles;
		internal Font mFont = Control.DefaultFont;
		internal float mfOffsetX;
		internal float mfOffsetY;
		internal float mfOffsetZ;
		internal bool mbClamp;
		internal Bitmap mFrame;
		internal bool mbDrawing;

		internal void SetSize(int _iWidth, int _iHeight)
		{
			if (_iWidth != miWidth || _iHeight != miHeight)
			{
				miWidth = _iWidth;
				miHeight = _iHeight;
				maPixels = new uint[Math.Max(_iWidth, 0) * Math.Max(_iHeight, 0)];
			}
		}

		internal void Attach(Control _Target)
		{
			if (_Target != mTarget)
			{
				Detach();
				mTarget = _Target;
			}
		}

		internal void Detach()
		{
			if (mTarget != null && !mTarget.IsDisposed && mTarget.BackgroundImage == mFrame)
			{
				mTarget.BackgroundImage = null;
			}
			if (mFrame != null)
			{
				mFrame.Dispose();
			}
			mFrame = null;
			mTarget = null;
		}

		/// <summary>
		/// Where the buffer lands in a control of the given size. The resize type chooses which
		/// sides follow the control (None and Fixed keep the buffer's own size, Max and Both fill
		/// it); the aspect ratio stretches each side on its own (None, Custom), keeps the aspect
		/// (Keep), keeps it at a whole factor of at least 1 (KeepByInteger) or keeps it within
		/// 640x480 (R640x480). OffsetZ zooms by 1 + OffsetZ, the alignment places the result, then
		/// OffsetX moves it right and OffsetY up. With clamping on, the quad is kept inside the
		/// control, or covering it when it is the larger.
		/// </summary>
		internal RectangleF GetQuad(Size _Client)
		{
			bool bFillWidth = mResize == ResizeTypes.MaxWidth || mResize == ResizeTypes.Both || mResize == ResizeTypes.Max;
			bool bFillHeight = mResize == ResizeTypes.MaxHeight || mResize == ResizeTypes.Both || mResize == ResizeTypes.Max;
			float fScaleX = bFillWidth ? _Client.Width / (float)miWidth : float.PositiveInfinity;
			float fScaleY = bFillHeight ? _Client.Height / (float)miHeight : float.PositiveInfinity;

			if (mAspect == AspectRatio.None || mAspect == AspectRatio.Custom)
			{
				fScaleX = bFillWidth ? fScaleX : 1.0f;
				fScaleY = bFillHeight ? fScaleY : 1.0f;
			}
			else
			{
				float fScale = Math.Min(fScaleX, fScaleY);

				fScale = float.IsPositiveInfinity(fScale) ? 1.0f : fScale;
				if (mAspect == AspectRatio.KeepByInteger)
				{
					fScale = Math.Max(1.0f, (float)Math.Floor(fScale));
				}
				else if (mAspect == AspectRatio.R640x480)
				{
					fScale = Math.Min(fScale, Math.Min(640.0f / miWidth, 480.0f / miHeight));
				}
				fScaleX = fScaleY = fScale;
			}

			float fZoom = Math.Max(0.05f, 1.0f + mfOffsetZ);
			float fWidth = miWidth * fScaleX * fZoom;
			float fHeight = miHeight * fScaleY * fZoom;
			float fX = mHAlign == HAlign.Left ? 0.0f : mHAlign == HAlign.Center ? (_Client.Width - fWidth) / 2.0f : _Client.Width - fWidth;
			float fY = mVAlign == VAlign.Top ? 0.0f : mVAlign == VAlign.Center ? (_Client.Height - fHeight) / 2.0f : _Client.Height - fHeight;

			fX += mfOffsetX;
			fY -= mfOffsetY;
			if (mbClamp)
			{
				fX = Math.Max(Math.Min(0.0f, _Client.Width - fWidth), Math.Min(Math.Max(0.0f, _Client.Width - fWidth), fX));
				fY = Math.Max(Math.Min(0.0f, _Client.Height - fHeight), Math.Min(Math.Max(0.0f, _Client.Height - fHeight), fY));
			}

			return new RectangleF(fX, fY, fWidth, fHeight);
		}

		internal void SetFont(string _sFont, uint _uiSize)
		{
			// A font file is loaded as it is; any other name is taken as a font family name.
			if (File.Exists(_sFont))
			{
				mFontFiles = new PrivateFontCollection();
				mFontFiles.AddFontFile(_sFont);
				mFont = new Font(mFontFiles.Families[0], _uiSize, GraphicsUnit.Pixel);
			}
			else
			{
				mFont = new Font(_sFont, _uiSize, GraphicsUnit.Pixel);
			}
		}

		internal unsafe void Draw()
		{
			if (mTarget == null || mTarget.IsDisposed || mTarget.ClientSize.Width <= 0 || mTarget.ClientSize.Height <= 0)
			{
				return;
			}

			Size oClient = mTarget.ClientSize;
			if (mFrame == null || mFrame.Size != oClient)
			{
				Bitmap oOldFrame = mFrame;

				mFrame = new Bitmap(oClient.Width, oClient.Height, PixelFormat.Format32bppArgb);
				mTarget.BackgroundImageLayout = ImageLayout.None;
				mTarget.BackgroundImage = mFrame;
				if (oOldFrame != null)
				{
					oOldFrame.Dispose();
				}
			}

			using (Graphics oGraphics = Graphics.FromImage(mFrame))
			{
				oGraphics.Clear(Color.FromArgb((int)muiClearColor));
				if (miWidth > 0 && miHeight > 0)
				{
					using (Bitmap oQuad = new Bitmap(miWidth, miHeight, PixelFormat.Format32bppArgb))
					{
						BitmapData oData = oQuad.LockBits(new Rectangle(0, 0, miWidth, miHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
						for (int iY = 0; iY < miHeight; iY++)
						{
							uint* pRow = (uint*)((byte*)oData.Scan0 + iY * oData.Stride);
							for (int iX = 0; iX < miWidth; iX++)
							{
								pRow[iX] = maPixels[iY * miWidth + iX];
							}
						}
						oQuad.UnlockBits(oData);

						// Only this DrawImage overload honours the interpolation mode under Mono.
						oGraphics.InterpolationMode = mQuadMode == QuadRenderModes.Point ? InterpolationMode.NearestNeighbor : InterpolationMode.Bilinear;
						oGraphics.PixelOffsetMode = PixelOffsetMode.Half;
						oGraphics.DrawImage(oQuad, GetQuad(oClient));
					}
				}

				foreach (TextItem oText in mTexts)
				{
					using (Brush oBrush = new SolidBrush(Color.FromArgb((int)oText.muiColor)))
					{
						oGraphics.DrawString(oText.msText, mFont, oBrush, oText.muiX, oText.muiY);
					}
				}
			}

			// Update paints the control at once, and a Paint handler may call Render again
			// (TilesViewer does): that nested Draw refreshes the bitmap only.
			if (!mbDrawing)
			{
				mbDrawing = true;
				mTarget.Invalidate();
				mTarget.Update();
				mbDrawing = false;
			}
		}
	}
}

internal partial class NativeBindings
{
	/// <summary>
	/// Constructs the renderer in the block; the only type asked for (Direct3D 9) is drawn with
	/// GDI+ here.
	/// </summary>
	internal static unsafe Render2D* render2d_construct(Render2D* _pRender, Render2D.RenderTypes _Type)
	{
		_pRender->mhSurface = GCHandle.ToIntPtr(GCHandle.Alloc(new Render2D.Surface()));
		return _pRender;
	}

	internal static unsafe void render2d_destruct(Render2D* _pRender)
	{
		Render2D.Get(_pRender).Detach();
		GCHandle.FromIntPtr(_pRender->mhSurface).Free();
		_pRender->mhSurface = IntPtr.Zero;
	}

	internal static unsafe void render2d_set_quad_mode(Render2D* _pRender, Render2D.QuadRenderModes _Mode)
	{
		Render2D.Get(_pRender).mQuadMode = _Mode;
	}

	internal static unsafe void render2d_set_aspect_ratio(Render2D* _pRender, Render2D.AspectRatio _Aspect, Render2D.ResizeTypes _Resize)
	{
		Render2D.Surface pSurface = Render2D.Get(_pRender);

		pSurface.mAspect = _Aspect;
		pSurface.mResize = _Resize;
	}

	internal static unsafe void render2d_set_align(Render2D* _pRender, Render2D.HAlign _HAlign, Render2D.VAlign _VAlign)
	{
		Render2D.Surface pSurface = Render2D.Get(_pRender);

		pSurface.mHAlign = _HAlign;
		pSurface.mVAlign = _VAlign;
	}

	internal static unsafe void render2d_set_font(Render2D* _pRender, sbyte* _pFont, uint _uiSize)
	{
		Render2D.Get(_pRender).SetFont(new string(_pFont), _uiSize);
	}

	internal static unsafe void render2d_init(Render2D* _pRender, HWND__* _hWnd, int _iWidth, int _iHeight, Render2D.AspectRatio _Aspect, Render2D.ResizeTypes _Resize, Render2D.HAlign _HAlign, Render2D.VAlign _VAlign)
	{
		render2d_init(_pRender, _hWnd);
		render2d_set_size(_pRender, _iWidth, _iHeight);
		render2d_set_aspect_ratio(_pRender, _Aspect, _Resize);
		render2d_set_align(_pRender, _HAlign, _VAlign);
	}

	internal static unsafe void render2d_init(Render2D* _pRender, HWND__* _hWnd)
	{
		Render2D.Get(_pRender).Attach(Control.FromHandle((IntPtr)_hWnd));
	}

	internal static unsafe void render2d_terminate(Render2D* _pRender)
	{
		Render2D.Get(_pRender).Detach();
	}

	internal static unsafe void render2d_render(Render2D* _pRender)
	{
		Render2D.Get(_pRender).Draw();
	}

	/// <summary>
	/// Fills the pixel buffer with one ARGB colour.
	/// </summary>
	internal static unsafe void render2d_clear(Render2D* _pRender, uint _uiColor)
	{
		Render2D.Surface pSurface = Render2D.Get(_pRender);

		for (int i = 0; i < pSurface.maPixels.Length; i++)
		{
			pSurface.maPixels[i] = _uiColor;
		}
	}

	/// <summary>
	/// Locks the pixel buffer for writing until render2d_end_pixel_update: returns its first pixel,
	/// row after row, and the pitch in pixels.
	/// </summary>
	internal static unsafe uint* render2d_start_pixel_update(Render2D* _pRender, uint* _pPitch)
	{
		Render2D.Surface pSurface = Render2D.Get(_pRender);

		pSurface.mhLockedPixels = GCHandle.Alloc(pSurface.maPixels, GCHandleType.Pinned);
		*_pPitch = (uint)pSurface.miWidth;
		return (uint*)pSurface.mhLockedPixels.AddrOfPinnedObject();
	}

	/// <summary>
	/// Control coordinates to buffer pixel, the inverse of where Render draws the buffer. A point
	/// gives -1, -1 while the buffer has no size.
	/// </summary>
	internal static unsafe void render2d_screen_to_local(Render2D* _pRender, int _iScreenX, int _iScreenY, int* _pLocalX, int* _pLocalY)
	{
		Render2D.Surface pSurface = Render2D.Get(_pRender);

		if (pSurface.miWidth <= 0 || pSurface.miHeight <= 0)
		{
			*_pLocalX = *_pLocalY = -1;
			return;
		}

		Size oClient = pSurface.mTarget != null ? pSurface.mTarget.ClientSize : new Size(pSurface.miWidth, pSurface.miHeight);
		RectangleF oQuad = pSurface.GetQuad(oClient);

		*_pLocalX = (int)Math.Floor((_iScreenX - oQuad.X) * pSurface.miWidth / oQuad.Width);
		*_pLocalY = (int)Math.Floor((_iScreenY - oQuad.Y) * pSurface.miHeight / oQuad.Height);
	}

	internal static unsafe void render2d_end_pixel_update(Render2D* _pRender)
	{
		Render2D.Surface pSurface = Render2D.Get(_pRender);

		if (pSurface.mhLockedPixels.IsAllocated)
		{
			pSurface.mhLockedPixels.Free();
		}
	}

	internal static unsafe void render2d_clear_text(Render2D* _pRender)
	{
		Render2D.Get(_pRender).mTexts.Clear();
	}

	/// <summary>
	/// Adds a text drawn over the buffer at control position x, y on each Render, until
	/// render2d_clear_text.
	/// </summary>
	internal static unsafe void render2d_print(Render2D* _pRender, uint _uiX, uint _uiY, uint _uiColor, sbyte* _pText)
	{
		Render2D.Get(_pRender).mTexts.Add(new Render2D.TextItem { muiX = _uiX, muiY = _uiY, muiColor = _uiColor, msText = new string(_pText) });
	}

	internal static unsafe void render2d_set_clear_color(Render2D* _pRender, uint _uiColor)
	{
		Render2D.Get(_pRender).muiClearColor = _uiColor;
	}

	internal static unsafe uint render2d_get_clear_color(Render2D* _pRender)
	{
		return Render2D.Get(_pRender).muiClearColor;
	}

	internal static unsafe int render2d_get_width(Render2D* _pRender)
	{
		return Render2D.Get(_pRender).miWidth;
	}

	internal static unsafe int render2d_get_height(Render2D* _pRender)
	{
		return Render2D.Get(_pRender).miHeight;
	}

	internal static unsafe void render2d_set_offset_z(Render2D* _pRender, float _fOffset)
	{
		Render2D.Get(_pRender).mfOffsetZ = _fOffset;
	}

	internal static unsafe float render2d_get_offset_z(Render2D* _pRender)
	{
		return Render2D.Get(_pRender).mfOffsetZ;
	}

	internal static unsafe void render2d_set_offset_y(Render2D* _pRender, float _fOffset)
	{
		Render2D.Get(_pRender).mfOffsetY = _fOffset;
	}

	internal static unsafe float render2d_get_offset_y(Render2D* _pRender)
	{
		return Render2D.Get(_pRender).mfOffsetY;
	}

	internal static unsafe void render2d_set_offset_x(Render2D* _pRender, float _fOffset)
	{
		Render2D.Get(_pRender).mfOffsetX = _fOffset;
	}

	internal static unsafe float render2d_get_offset_x(Render2D* _pRender)
	{
		return Render2D.Get(_pRender).mfOffsetX;
	}

	internal static unsafe bool render2d_is_need_clamp(Render2D* _pRender)
	{
		return Render2D.Get(_pRender).mbClamp;
	}

	internal static unsafe void render2d_set_need_clamp(Render2D* _pRender, bool _bClamp)
	{
		Render2D.Get(_pRender).mbClamp = _bClamp;
	}

	internal static unsafe void render2d_set_size(Render2D* _pRender, int _iWidth, int _iHeight)
	{
		Render2D.Get(_pRender).SetSize(_iWidth, _iHeight);
	}
}
