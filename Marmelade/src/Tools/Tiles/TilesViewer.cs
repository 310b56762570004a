/*
 * Shows a memory area of the emulated console as a grid of decoded tiles, using a MosaicAPI
 * context built from a format text and a stream whose read and write callbacks reach the selected
 * memory. Choosing a mode in comboModes builds the format, appending palette lines taken from the
 * TileInfo grid or from a default row of 16 colours. SetFormat then rebuilds the context, and
 * RefreshRenderSize sizes the frame buffer and scroll bar before RefreshRender converts memory
 * into it. The scroll bar moves in whole rows of tiles, and mViewPos keeps each memory area's byte
 * position, while trkOffset adds a finer shift inside one tile. mbAllowUpdate and
 * mbAllowRefreshRender keep handlers from re-entering while the code itself moves the scroll bar
 * or resizes the view.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Marmelade.Core;
using Marmelade.Util;
using System.Drawing;

namespace Marmelade.Tools.Tiles
{
    public partial class TilesViewer : ToolForm
    {
        /// <summary>
        /// Palette and extra tile contexts from the console. It may be null, in which case only the
        /// built-in presets and a default 16-colour palette are used.
        /// </summary>
        private Core.TileInfo mTileInfo;

        /// <summary>
        /// Pixel target for the conversion. RefreshRenderSize sets its size, RefreshRender fills it
        /// between StartPixelUpdate and EndPixelUpdate, and the paint handlers only redraw what it
        /// already holds.
        /// </summary>
        HWFrameBuffer mFrameBuffer = new HWFrameBuffer();

        /// <summary>
        /// Handle of the current MosaicAPI context. SetFormat and UpdateFormatPalette delete and
        /// recreate it on every format change, and RemoveBind deletes it.
        /// </summary>
        private IntPtr mContext;
        private IntPtr mStream = IntPtr.Zero;
        /// <summary>
        /// Byte position of the view's top tile row for each memory area, indexed like
        /// comboMemTypes, so switching areas returns to where each one was left.
        /// </summary>
        private uint[] mViewPos;

        /// <summary>
        /// The delegates passed to CreateCallbackStream are kept in fields so they stay referenced
        /// for as long as this form and its stream exist.
        /// </summary>
        private MosaicAPI.ReadCallBack mRefRead = new MosaicAPI.ReadCallBack(ReadByte);
        private MosaicAPI.WriteCallBack mRefWrite = new MosaicAPI.WriteCallBack(WriteByte);

        /// <summary>
        /// Cleared while the code itself sets the scroll bar, so vsbOffset_ValueChanged and
        /// comboMemTypes_SelectedIndexChanged neither overwrite the stored position nor render
        /// twice.
        /// </summary>
        private bool mbAllowUpdate = false;
        /// <summary>
        /// While true, each RefreshRender rebuilds the format palette from the console. It is set
        /// when the CPU runs and cleared after the render on a break.
        /// </summary>
        private bool mbNeedRefreshPalette = true;
        /// <summary>
        /// Guards RefreshRenderSize against re-entering itself, since RefreshRender can call
        /// UpdateFormatPalette, whose SetFormat leads back into it.
        /// </summary>
        private bool mbAllowRefreshRender = true;
        /// <summary>
        /// Size of one tile in the context's offset units, eight per byte of mViewPos. With
        /// tileWidth 1, tileHeight 8, blockStride 16 and tileStride 128 it is 8*16+128 = 256, so a
        /// row of 16 tiles spans 256*16/8 = 512 bytes.
        /// </summary>
        private uint muiTileSize = 0;
        /// <summary>
        /// Number of whole tile rows the panel shows. PageUp and PageDown step by it, and
        /// RefreshScrollBar subtracts it from the range.
        /// </summary>
        private uint muiLineCount = 0;
        /// <summary>
        /// Colour grid indexed [row, column]. A format palette reads a window of 2^depth entries
        /// from it in row-major order.
        /// </summary>
        private Color[,] mPalette;
        /// <summary>
        /// First grid entry, in row-major order, of the palette window. The plus and minus keys and
        /// palette clicks move it in steps of the window size.
        /// </summary>
        private int mPaletteStartIndex = 0;
        /// <summary>
        /// Selection corners in frame-buffer pixels. (-1, -1) means no selection, and RefreshRender
        /// draws the selection only when all four coordinates are set.
        /// </summary>
        private Point mStartClickPos = new Point(-1, -1);
        private Point mEndClickPos = new Point(-1, -1);

        /// <summary>
        /// A named format text. An empty sContext marks the Custom entry, whose format comes from
        /// txtCustom instead.
        /// </summary>
        private class TileMode
        {
            public TileMode(string _sName, string _sContext)
            {
                sName = _sName;
                sContext = _sContext;
            }

            public string sName;
            public string sContext;
        }
        /// <summary>
        /// Entries are kept in the same order as comboModes.Items, so the combo's index selects the
        /// format.
        /// </summary>
        private List<TileMode> mModes = new List<TileMode>(20);

        /// <summary>
        /// Static because ReadByte and WriteByte are static callbacks. RefreshRender points it at
        /// this view's selected area just before each conversion.
        /// </summary>
        private static Core.Memory smSelectedMem = null;

        /// <summary>
        /// The order matters: the context and stream must exist before the combos are filled,
        /// because filling them triggers the first format build and render.
        /// </summary>
        public TilesViewer(MainForm _ParentWindow, ToolStripMenuItem _StripMenu, TileInfo _Info) : base(_ParentWindow, _StripMenu)
        {
            // A context is created from an empty format so mContext holds a handle before the
            // first mode is applied.
            mContext = MosaicAPI.CreateContext("");
            mStream = MosaicAPI.CreateCallbackStream(mRefRead, mRefWrite);

            mTileInfo = _Info;

            //Memory Browser Init
            Core.Memory[] aMemories = Emulator.Console.GetMem();
            // One stored position per memory area, all starting at 0.
            mViewPos = new uint[aMemories.Length];

            InitializeComponent();
            // Selecting the first memory area here does not render, since mbAllowUpdate is still
            // false.
            InitMemoryType();
            // Wired once a memory area is chosen: the layout can resize renderTiles inside
            // InitializeComponent (the form scales to the system font), and sizing reads the area.
            this.renderTiles.SizeChanged += new System.EventHandler(this.renderTiles_SizeChanged);
            // Setting the first mode fires comboModes_SelectedIndexChanged, which builds the
            // format, sizes the buffer and draws the first view.
            InitTilesModes();

            // Each post-frame update only redraws the frame buffer. Memory is decoded again only
            // by RefreshRender.
            mParentControl.OnPostUpdate += new MainForm.PostFrameUpdate(PaintTiles);
            mbAllowUpdate = true;

            renderTiles.MouseWheel += new MouseEventHandler(renderTiles_MouseWheel);
            renderTiles.Focus();

            DockHandler.GetPersistStringCallback += new GetPersistStringCallback(SaveLayoutInfo);

            // Breaks and runs switch palette rebuilding off and on.
            Emulator.Console.OnBreak += CPUOnBreak;
            Emulator.Console.OnRun += CPUOnRun;

            splitContainer1.DoubleClick += SplitDoubleClick;
            // The format editor starts hidden. chkEdit opens it, and a double click on the
            // splitter closes it.
            splitContainer1.Panel2Collapsed = true;
        }

        private void SplitDoubleClick(object sender, EventArgs e)
        {
            splitContainer1.Panel2Collapsed = true;
        }

        /// <summary>
        /// On a break the view is decoded once with a fresh palette. Palette rebuilding is then
        /// switched off, so later renders during the break reuse the context.
        /// </summary>
        private void CPUOnBreak(CPUMgr _CPU)
        {
            RefreshRender();
            mbNeedRefreshPalette = false;
        }

        /// <summary>
        /// While the CPU runs, every RefreshRender rebuilds the palette, so colour changes in the
        /// console are picked up.
        /// </summary>
        private void CPUOnRun(CPUMgr _CPU)
        {
            mbNeedRefreshPalette = true;
        }

        /// <summary>
        /// The persist string stored in the dock layout for this window.
        /// </summary>
        private string SaveLayoutInfo()
        {
            return "Tile";
        }

        public void LoadLayoutInfo(string _sLayoutData)
        {
        }

        /// <summary>
        /// Frees both native handles and unhooks the console and frame events. A new delegate for
        /// the same method and instance compares equal to the one added, so the removal works.
        /// </summary>
        public override void RemoveBind()
        {
            MosaicAPI.DeleteContext(mContext);
            MosaicAPI.DeleteStream(mStream);
            mParentControl.OnPostUpdate -= new MainForm.PostFrameUpdate(PaintTiles);
            Emulator.Console.OnBreak -= CPUOnBreak;
            Emulator.Console.OnRun -= CPUOnRun;
            base.RemoveBind();
        }

        /// <summary>
        /// Redraws the current frame-buffer content only when the form is visible and enabled.
        /// </summary>
        private void PaintTiles(bool _bIsBreak)
        {
            if (Visible && Enabled)
            {
                mFrameBuffer.Render();
            }
        }

        /// <summary>
        /// Other code finds the Custom entry as the last combo item, so it must stay at the end of
        /// the list.
        /// </summary>
        private void InitTilesModes()
        {
            mModes.Clear();

            // The built-in presets come first, then the console's own contexts, then "Custom...".
            mModes.Add(new TileMode("4BPP 8x8 SNES", "width: 16\nheight: 24\n\ndepth: 4\n\nblock: f(8,0,4)   0 + n\nblock: f(8,1,4)   8 + n\nblock: f(8,2,4) 128 + n\nblock: f(8,3,4) 136 + n\n\nblockWidth: 8\nblockHeight: 1\nblockStride: 16\n\ntileWidth: 1\ntileHeight: 8\ntileStride: 128\n\n"));
            mModes.Add(new TileMode("4BPP 8x8 MEGADRIVE", "width: 16\nheight: 24\n\ndepth: 4\n\nblock: f(4)   12 + n\nblock: f(4)   8 + n\nblock: f(4)   4 + n\nblock: f(4)   0 + n\nblock: f(4)   28 + n\nblock: f(4)   24 + n\nblock: f(4)   20 + n\nblock: f(4)   16 + n\n\nendian: 0\n\nblockWidth: 8\nblockHeight: 1\nblockStride: 32\n\ntileWidth: 1\ntileHeight: 8\n\n"));
            mModes.Add(new TileMode("4BPP 8x8 GBA", "width: 16\nheight: 24\n\ndepth: 4\n\nblock: f(4)   0 + n\nblock: f(4)   4 + n\nblock: f(4)   8 + n\nblock: f(4)   12 + n\nblock: f(4)  16 + n\nblock: f(4)   20 + n\nblock: f(4)   24 + n\nblock: f(4)   28 + n\n\nendian: 0\n\nblockWidth: 8\nblockHeight: 1\nblockStride: 32\n\ntileWidth: 1\ntileHeight: 8\n\n"));
            mModes.Add(new TileMode("2BPP 8x8 SNES/GB", "width: 16\nheight: 24\n\ndepth: 2\n\nblock: f(8,0,2)   0 + n\nblock: f(8,1,2)   8 + n\n\nblockWidth: 8\nblockHeight: 1\nblockStride: 16\n\ntileWidth: 1\ntileHeight: 8\n"));
            mModes.Add(new TileMode("1BPP 8x8", "width: 16\nheight: 24\n\ndepth: 1\n\nblock: f(8,0,1)   0 + n\nblockWidth: 8\nblockHeight: 1\nblockStride: 8\n\ntileWidth: 1\ntileHeight: 8\n"));
            if (mTileInfo != null)
            {
                // Each context the TileInfo offers becomes a mode, under its own name.
                int iContextCount = mTileInfo.GetContextCount();
                for (int iContext = 0; iContext < iContextCount; iContext++)
                {
                    mModes.Add(new TileMode(mTileInfo.GetContextName(iContext), mTileInfo.GetContext(iContext)));
                }
            }
            mModes.Add(new TileMode("Custom...", ""));

            comboModes.Items.Clear();
            foreach (TileMode Mode in mModes)
            {
                comboModes.Items.Add(Mode.sName);
            }
            // Clear left the combo with no selection, so this changes the index and fires the
            // handler.
            comboModes.SelectedIndex = 0;
        }

        /// <summary>
        /// Copies the TileInfo grid into mPalette as [row, column], or, without a TileInfo, uses
        /// one row of 16 fixed colours. It runs before each format build and each palette refresh,
        /// so the grid follows the console.
        /// </summary>
        private void InitPalette()
        {
            if (mTileInfo != null)
            {
                Size sPaletteSize = mTileInfo.GetPaletteGridSize();

                mPalette = new Color[sPaletteSize.Height, sPaletteSize.Width];

                for (int iX = 0; iX < sPaletteSize.Width; iX++)
                {
                    for (int iY = 0; iY < sPaletteSize.Height; iY++)
                    {
                        mPalette[iY, iX] = mTileInfo.GetPaletteColor(iY, iX);
                    }
                }
            }
            else
            {
                mPalette = new Color[1, 16];
                mPalette[0, 0] = Color.FromArgb(0, 0, 0);
                mPalette[0, 1] = Color.FromArgb(255, 0, 0);
                mPalette[0, 2] = Color.FromArgb(0, 255, 0);
                mPalette[0, 3] = Color.FromArgb(0, 0, 255);
                mPalette[0, 4] = Color.FromArgb(255, 255, 0);
                mPalette[0, 5] = Color.FromArgb(0, 255, 255);
                mPalette[0, 6] = Color.FromArgb(255, 0, 255);
                mPalette[0, 7] = Color.FromArgb(128, 128, 128);
                mPalette[0, 8] = Color.FromArgb(255, 128, 0);
                mPalette[0, 9] = Color.FromArgb(128, 255, 0);
                mPalette[0, 10] = Color.FromArgb(255, 0, 128);
                mPalette[0, 11] = Color.FromArgb(0, 128, 128);
                mPalette[0, 12] = Color.FromArgb(192, 192, 192);
                mPalette[0, 13] = Color.FromArgb(128, 0, 255);
                mPalette[0, 14] = Color.FromArgb(0, 128, 255);
                mPalette[0, 15] = Color.FromArgb(255, 255, 255);
            }
        }

        /// <summary>
        /// Lists the console's memory areas in the order GetMem returns them, which is also the
        /// order mViewPos and RefreshRender index by.
        /// </summary>
        private void InitMemoryType()
        {
            Core.Memory[] aMemories = Emulator.Console.GetMem();

            comboMemTypes.Items.Clear();
            foreach (Core.Memory mem in aMemories)
            {
                comboMemTypes.Items.Add(mem.GetName());
            }
            comboMemTypes.SelectedIndex = 0;
        }

        /// <summary>
        /// Sizes the frame buffer so that one row of the format's tiles spans the panel width, and
        /// keeps the panel's height at the same scale.
        /// </summary>
        private void RefreshRenderSize()
        {
            if (!mbAllowRefreshRender)
            {
                return;
            }
            mbAllowRefreshRender = false;
            //Init Render Buffer 
            MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
            MosaicAPI.GetContextInfo(mContext, ref ci);

            uint uiScreenHeight = (uint)renderTiles.Height;
            uint uiScreenWidth = (uint)renderTiles.Width;

            // Pixel width of one row of tiles. For example, 1*8*16 + 0*16 = 128 for tileWidth 1,
            // blockWidth 8, width 16 and no padding.
            uint uiWidth = ci.tileWidth * ci.blockWidth * ci.width + ci.paddingWidth * ci.width;

            // With a 613x530 panel and a width of 128, the ratio is about 4.79, dHeight =
            // ceil(530/4.79) = 111, and uiHeight rounds up to whole tile rows of 8 pixels: 14*8 =
            // 112.
            double dScreenRatio = uiScreenWidth / (double)uiWidth;
            double dHeight = Math.Ceiling(uiScreenHeight / dScreenRatio);
            uint uiHeight = (uint)Math.Ceiling(dHeight / (ci.tileHeight * ci.blockHeight)) * (ci.tileHeight * ci.blockHeight);

            // Keeps the buffer at least one pixel in each direction.
            if (uiWidth == 0) uiWidth = 1;
            if (uiHeight == 0) uiHeight = 1;

            // Counts whole rows only: 111/8 = 13 in the example, one fewer than the 14 rows the
            // buffer holds when the last row is cut.
            muiLineCount = (uint)dHeight / (ci.tileHeight * ci.blockHeight);
            mFrameBuffer.Init(renderTiles, (int)uiWidth, (int)uiHeight, AspectRatio.Custom, ResizeTypes.Max, HAlign.Center, VAlign.Center);

            // The Math.Max keeps a zero tile area from dropping the block stride from the size.
            muiTileSize = Math.Max(ci.tileHeight * ci.tileWidth, 1) * ci.blockStride + ci.tileStride;

            trkOffset.Minimum = 0;
            // trkOffset shifts the start within one tile, from 0 up to a whole tile.
            trkOffset.Maximum = muiTileSize;

            // Stops vsbOffset_ValueChanged from rendering and rewriting mViewPos while the range
            // changes. RefreshRender below then draws once.
            mbAllowUpdate = false;
            RefreshScrollBar();
            int iScrollPos = PosToScroll(mViewPos[comboMemTypes.SelectedIndex]);
            // A WinForms scroll bar's highest user-reachable value is Maximum - LargeChange + 1. A
            // stored position past it is pulled back to that row, and the row's byte position is
            // written back to mViewPos.
            if (iScrollPos < vsbOffset.Maximum - vsbOffset.LargeChange + 2)
            {
                vsbOffset.Value = iScrollPos;
            }
            else
            {
                mViewPos[comboMemTypes.SelectedIndex] = ScrollToPos(vsbOffset.Value = vsbOffset.Maximum - vsbOffset.LargeChange + 1);
            }
            mbAllowUpdate = true;

            RefreshRender();
            mbAllowRefreshRender = true;
        }

        /// <summary>
        /// Converts a scroll row to a byte position: the row times the bytes in one row of width
        /// tiles. For example, row 3 * 512 = 1536.
        /// </summary>
        private uint ScrollToPos(int _iValue)
        {
            MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
            MosaicAPI.GetContextInfo(mContext, ref ci);

            return (uint)_iValue * (muiTileSize * ci.width / 8);
        }

        /// <summary>
        /// Reads the selected area's stored position from mViewPos, which is the value every caller
        /// here passes, and divides it by the bytes per row, rounding down: 1600 / 512 gives row 3.
        /// </summary>
        private int PosToScroll(uint _uiPos)
        {
            MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
            MosaicAPI.GetContextInfo(mContext, ref ci);
            return (int)(mViewPos[comboMemTypes.SelectedIndex] / (muiTileSize * ci.width / 8));
        }

        private void SetPixel(UInt32[,] _uiBuffer, int _iX, int _iY, UInt32 _Color)
        {
            if (_iX < _uiBuffer.GetLength(1) && _iY < _uiBuffer.GetLength(0))
            {
                _uiBuffer[_iY, _iX] = _Color;
            }
        }

        private void AddPixel(UInt32[,] _uiBuffer, int _iX, int _iY, UInt32 _Color)
        {
            if (_iX >= 0 && _iY >= 0 && _iX < _uiBuffer.GetLength(1) && _iY < _uiBuffer.GetLength(0))
            {
                float fAlpha = ((_Color >> 24) & 0xFF) / 255.0f;
                float fiAlpha = 1.0f - fAlpha;
                UInt32 r = (_Color >> 16) & 0xFF;
                UInt32 g = (_Color >> 8) & 0xFF;
                UInt32 b = (_Color >> 0) & 0xFF;
                UInt32 ra = (_uiBuffer[_iY, _iX] >> 16) & 0xFF;
                UInt32 ga = (_uiBuffer[_iY, _iX] >> 8) & 0xFF;
                UInt32 ba = (_uiBuffer[_iY, _iX] >> 0) & 0xFF;

                r = Math.Min((uint)(r * fAlpha + ra * fiAlpha), 255);
                g = Math.Min((uint)(g * fAlpha + ga * fiAlpha), 255);
                b = Math.Min((uint)(b * fAlpha + ba * fiAlpha), 255);

                _uiBuffer[_iY, _iX] = 0xFF000000 | (r << 16) | (g << 8) | (b << 0);
            }
        }

        /// <summary>
        /// Decodes the memory at the current position into the frame buffer, inverts the selected
        /// cells, then refreshes the palette view. When StartPixelUpdate returns null, only the
        /// palette view is refreshed.
        /// </summary>
        private void RefreshRender()
        {
            if (mbNeedRefreshPalette)
            {
                UpdateFormatPalette();
            }

            unsafe
            {
                uint[,] buffer = mFrameBuffer.StartPixelUpdate();
                
                if (buffer != null)
                {
                    // Must be set before Convert, since the stream's callbacks read and write
                    // through this static field.
                    smSelectedMem = Emulator.Console.GetMem()[comboMemTypes.SelectedIndex];

                    MosaicAPI.ContextInfo Info = new MosaicAPI.ContextInfo();
                    MosaicAPI.GetContextInfo(mContext, ref Info);
                    // The start offset is the byte position times eight, plus the sub-tile shift
                    // from trkOffset.
                    Info.offset = mViewPos[comboMemTypes.SelectedIndex] * 8 + trkOffset.Value;
                    MosaicAPI.SetContextInfo(mContext, ref Info);

                    // fixed pins the 2D array so its first element's address stays valid during
                    // the native call. Rows are the first dimension, so GetLength(1) is the width,
                    // and the stride is the width times 4 bytes per uint pixel.
                    fixed (uint* pBufferBuf = &buffer[0, 0])
                    {
                        MosaicAPI.Convert(true, mStream, mContext, pBufferBuf, (uint)buffer.GetLength(1), (uint)buffer.GetLength(0), (uint)(buffer.GetLength(1) * 4));
                    }

                    if (mStartClickPos.X != -1 && mStartClickPos.Y != -1 && mEndClickPos.X != -1 && mEndClickPos.Y != -1)
                    {
                        // The start corner snaps down to the 8-pixel grid and the end corner to
                        // the nearest grid line, rounding up from 4. For example, a start of
                        // (13,5) and an end of (29,18) cover x 8 to 31 and y 0 to 15.
                        int iX1 = Math.Min(mStartClickPos.X, mEndClickPos.X);
                        int iX2 = Math.Max(mStartClickPos.X, mEndClickPos.X);
                        int iY1 = Math.Min(mStartClickPos.Y, mEndClickPos.Y);
                        int iY2 = Math.Max(mStartClickPos.Y, mEndClickPos.Y);

                        iX1 -= (iX1 % 8);
                        iY1 -= (iY1 % 8);

                        int iMargX = iX2 % 8;
                        int iMargY = iY2 % 8;

                        if (iMargX >= 4)
                        {
                            iX2 += (8 - iMargX);
                        }
                        else
                        {
                            iX2 -= iMargX;
                        }

                        if (iMargY >= 4)
                        {
                            iY2 += (8 - iMargY);
                        }
                        else
                        {
                            iY2 -= iMargY;
                        }

                        // A click that rounds to zero width or height still marks one 8-pixel
                        // cell. A click at (10,2) gives x 8 to 15 and y 0 to 7.
                        if (iX1 == iX2) iX2 += 8;
                        if (iY1 == iY2) iY2 += 8;

                        for (int iDistX = iX1; iDistX < iX2; iDistX++)
                        {
                            for (int iDistY = iY1; iDistY < iY2; iDistY++)
                            {
                                // Keeps a selection that reaches past the buffer from indexing
                                // outside it.
                                if (iDistX < buffer.GetLength(1) && iDistX >= 0 && iDistY < buffer.GetLength(0) && iDistY >= 0)
                                {
                                    // Inverts red, green and blue and leaves alpha at 0xFF,
                                    // because the masked alpha byte of 0 becomes 0xFF after the
                                    // complement.
                                    buffer[iDistY, iDistX] = ~(buffer[iDistY, iDistX] & 0x00FFFFFF);
                                }
                            }
                        }
                    }


                    mFrameBuffer.EndPixelUpdate();
                }

                RefreshPalette();
            }
        }

        /// <summary>
        /// Reloads the colour grid and repaints paletteViewer. The format's palette lines are not
        /// rebuilt here.
        /// </summary>
        private void RefreshPalette()
        {
            InitPalette();
            paletteViewer.Invalidate();
        }

        /// <summary>
        /// Sets the range so the last reachable value, Maximum - LargeChange + 1, is the area's row
        /// count minus muiLineCount minus one. A 65536-byte area at 512 bytes per row has 128 rows;
        /// with 13 lines the last top row is 114, and its 14 buffer rows end at row 127.
        /// </summary>
        private void RefreshScrollBar()
        {
            MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
            MosaicAPI.GetContextInfo(mContext, ref ci);

            vsbOffset.Minimum = 0;
            vsbOffset.Maximum = (int)(Emulator.Console.GetMem()[comboMemTypes.SelectedIndex].GetSize() / (muiTileSize * ci.width / 8)) + vsbOffset.LargeChange - (int)muiLineCount - 2;
        }

        /// <summary>
        /// Replaces the context with one built from the text, then resizes and redraws through
        /// RefreshRenderSize. That call does nothing while a resize is already running.
        /// </summary>
        private void SetFormat(string _sFormat)
        {
            MosaicAPI.DeleteContext(mContext);
            mContext = MosaicAPI.CreateContext(_sFormat);
            RefreshRenderSize();
        }

        /// <summary>
        /// Rebuilds the context from the selected mode. Presets and TileInfo contexts get palette
        /// lines appended and the result is copied into txtCustom, while Custom uses the text box
        /// as it is.
        /// </summary>
        private void UpdateFormatPalette()
        {
            InitPalette();
            MosaicAPI.DeleteContext(mContext);

            MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
            string sFormat = mModes[comboModes.SelectedIndex].sContext;

            if (mModes[comboModes.SelectedIndex].sContext == "")
            {
                // TextBox text uses CR LF line ends, and the format is given LF only.
                sFormat = txtCustom.Text.Replace("\r", "");
                mContext = MosaicAPI.CreateContext(sFormat);
                SetFormat(sFormat);
            }
            else
            {
                mContext = MosaicAPI.CreateContext(sFormat);

                MosaicAPI.GetContextInfo(mContext, ref ci);

                // For depth 2 this appends one line, "palette: " followed by four 0xAARRGGBB
                // values separated by commas. Depth 4 gives sixteen values on four lines: a new
                // "palette: " starts after every fourth value, but not after the last.
                StringBuilder sPalette = new StringBuilder(300);

                sPalette.Append("\n\npalette: ");
                bool bFirst = true;
                for (int i = 0, imax = 1 << (int)ci.depth; i < imax; i++)
                {
                    if (!bFirst && i % 4 != 0)
                    {
                        sPalette.Append(',');
                    }
                    else
                    {
                        bFirst = false;
                    }
                    int iIndex = mPaletteStartIndex + i;
                    // The palette window starts at mPaletteStartIndex in the row-major grid. The
                    // row is the index divided by the columns, and the column is the remainder; a
                    // grid smaller than the format's colours is repeated.
                    sPalette.AppendFormat("0x{0,8:X8}", mPalette[iIndex / mPalette.GetLength(1) % mPalette.GetLength(0), iIndex % mPalette.GetLength(1)].ToArgb());
                    if (i % 4 == 3 && i + 1 != imax)
                    {
                        sPalette.Append("\npalette: ");
                    }
                }
                sPalette.Append('\n');

                sFormat = mModes[comboModes.SelectedIndex].sContext + sPalette.ToString();

                SetFormat(sFormat);
                // Setting the text fires txtCustom_TextChanged, which finds the preset at the
                // start of the text and returns, so the mode is not switched to Custom.
                txtCustom.Text = sFormat.Replace("\n", "\r\n");
            }

        }

        /// <summary>
        /// Returns 0 when no area is set, or when GetByte reports -1 for a position it cannot read.
        /// </summary>
        private static byte ReadByte(uint uiPos)
        {
            if (smSelectedMem != null)
            {
                int iByte = smSelectedMem.GetByte(uiPos);
                if (iByte != -1) return (byte)iByte;
            }
            return 0;
        }

        private static void WriteByte(uint uiPos, byte data)
        {
            if (smSelectedMem != null)
            {
                smSelectedMem.SetByte(uiPos, data);
            }
        }

        private void renderTiles_Paint(object sender, PaintEventArgs e)
        {
            mFrameBuffer.Render();
        }

        private void renderTiles_SizeChanged(object sender, EventArgs e)
        {
            RefreshRenderSize();
        }

        /// <summary>
        /// The last item, Custom, builds nothing here; its format comes from txtCustom_TextChanged.
        /// </summary>
        private void comboModes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboModes.SelectedIndex + 1 != comboModes.Items.Count)
            {
                UpdateFormatPalette();
                renderTiles.Focus();
            }
        }

        private void comboMemTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mbAllowUpdate)
            {
                // The scroll bar pulled into the new range must not overwrite the area's position.
                mbAllowUpdate = false;
                RefreshScrollBar();
                mbAllowUpdate = true;
                // The stored position is clamped against the byte position of the new area's last
                // scroll row.
                mViewPos[comboMemTypes.SelectedIndex] = Math.Min(mViewPos[comboMemTypes.SelectedIndex], ScrollToPos(vsbOffset.Maximum - vsbOffset.LargeChange + 1));
                int iScrollPos = PosToScroll(mViewPos[comboMemTypes.SelectedIndex]);
                // Setting a different value fires vsbOffset_ValueChanged, which stores the row's
                // start position and renders. An unchanged value fires nothing, so the render is
                // done here instead.
                if (vsbOffset.Value != iScrollPos)
                {
                    vsbOffset.Value = iScrollPos;
                }
                else
                {
                    RefreshRender();
                }
            }
            renderTiles.Focus();
        }

        /// <summary>
        /// Up, Down, PageUp, PageDown, Home and End move the scroll bar, whose ValueChanged handler
        /// stores the position and renders. Left and Right move trkOffset, and plus and minus move
        /// the palette window. Scroll moves stay between Minimum and Maximum - LargeChange + 1.
        /// </summary>
        private void renderTiles_OnKeyboardDown(object sender, KeyEventArgs args)
        {
            switch (args.KeyCode)
            {
                case Keys.Up:
                    //Move Up 1 tile
                    if (vsbOffset.Value - 1 >= vsbOffset.Minimum)
                    {
                        vsbOffset.Value = vsbOffset.Value - 1;
                    }
                    break;
                case Keys.Down:
                    //Move Down 1 tile
                    if (vsbOffset.Value + 1 < vsbOffset.Maximum - vsbOffset.LargeChange + 2)
                    {
                        vsbOffset.Value = vsbOffset.Value + 1;
                    }
                    break;
                case Keys.Left:
                    //Move Left 1 position
                    if ((long)trkOffset.Value - 1 >= trkOffset.Minimum)
                    {
                        trkOffset.Value = trkOffset.Value - 1;
                    }
                    break;
                case Keys.Right:
                    //Move Right 1 position
                    if (trkOffset.Value + 1 <= trkOffset.Maximum)
                    {
                        trkOffset.Value = trkOffset.Value + 1;
                    }
                    break;
                case Keys.PageUp:
                    //Move Up (viewport)
                    if (vsbOffset.Value - muiLineCount >= vsbOffset.Minimum)
                    {
                        vsbOffset.Value = vsbOffset.Value - (int)muiLineCount;
                    }
                    else
                    {
                        vsbOffset.Value = vsbOffset.Minimum;
                    }
                    break;
                case Keys.PageDown:
                    //Move Down (viewport)
                    if (vsbOffset.Value + muiLineCount < vsbOffset.Maximum - vsbOffset.LargeChange + 2)
                    {
                        vsbOffset.Value = vsbOffset.Value + (int)muiLineCount;
                    }
                    else
                    {
                        vsbOffset.Value = vsbOffset.Maximum - vsbOffset.LargeChange + 1;
                    }
                    break;
                case Keys.Home:
                    //Move at the top of the memory
                    vsbOffset.Value = 0;
                    break;
                case Keys.End:
                    //Move at the end of the memory
                    vsbOffset.Value = vsbOffset.Maximum - vsbOffset.LargeChange + 1;
                    break;
                case Keys.Oemplus:
                {
                    MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
                    MosaicAPI.GetContextInfo(mContext, ref ci);
                    int iPaletteSize = 1 << (int)ci.depth;
                    int iPaletteMax = mPalette.GetLength(0) * mPalette.GetLength(1);   
                    // The window steps forward by 2^depth entries and wraps. With 16 grid colours
                    // and depth 2, it goes 0, 4, 8, 12, then back to 0.
                    mPaletteStartIndex = (mPaletteStartIndex + iPaletteSize) % iPaletteMax;
                    UpdateFormatPalette();
                    break;
                }
                case Keys.OemMinus:
                {
                    MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
                    MosaicAPI.GetContextInfo(mContext, ref ci);
                    int iPaletteSize = 1 << (int)ci.depth;
                    int iPaletteMax = mPalette.GetLength(0) * mPalette.GetLength(1);
                    // Adding iPaletteMax before taking the remainder keeps the result
                    // non-negative: from 0 it goes to (0 - 4 + 16) % 16 = 12.
                    mPaletteStartIndex = (mPaletteStartIndex - iPaletteSize + iPaletteMax) % iPaletteMax;
                    UpdateFormatPalette();
                    break;
                }
            }
        }

        /// <summary>
        /// Stores the row's start as the area's position, so a position inside a row is snapped to
        /// that row's start. txtPosition then shows it in hex, padded by MathUtil.GetHexDigitCount
        /// from the area's last address.
        /// </summary>
        private void vsbOffset_ValueChanged(object sender, EventArgs e)
        {
            if (mbAllowUpdate)
            {
                mViewPos[comboMemTypes.SelectedIndex] = ScrollToPos(vsbOffset.Value);
                mbAllowUpdate = false;
                txtPosition.Text = mViewPos[comboMemTypes.SelectedIndex].ToString("x" + MathUtil.GetHexDigitCount(Emulator.Console.GetMem()[comboMemTypes.SelectedIndex].GetSize() - 1));
                mbAllowUpdate = true;

                RefreshRender();
            }
        }

        private void TilesViewer_DockStateChanged(object sender, EventArgs e)
        {
            mFrameBuffer.Init(renderTiles);
        }

        /// <summary>
        /// One notch of 120 moves one tile row, and a delta smaller than 120 moves nothing. Moves
        /// are clamped to the same limits the arrow keys use.
        /// </summary>
        private void renderTiles_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                int iValue = e.Delta / 120;

                if (vsbOffset.Value - iValue >= vsbOffset.Minimum)
                {
                    vsbOffset.Value = vsbOffset.Value - iValue;
                }
                else
                {
                    vsbOffset.Value = vsbOffset.Minimum;
                }
            }
            else
            {
                int iValue = e.Delta / -120;

                if (vsbOffset.Value + iValue < vsbOffset.Maximum - vsbOffset.LargeChange + 2)
                {
                    vsbOffset.Value = vsbOffset.Value + iValue;
                }
                else
                {
                    vsbOffset.Value = vsbOffset.Maximum - vsbOffset.LargeChange + 1;
                }
            }
        }

        /// <summary>
        /// Reads a hex position when Return is pressed. Text that Convert.ToUInt32 cannot parse as
        /// base 16 throws, and the view stays where it was; a position past the last reachable row
        /// is discarded and the old one restored.
        /// </summary>
        private void txtPosition_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                try
                {
                    uint uiOldPos = mViewPos[comboMemTypes.SelectedIndex];
                    // The typed value is stored first so PosToScroll, which reads mViewPos, sees
                    // it. If the row changes, vsbOffset_ValueChanged then replaces it with that
                    // row's start.
                    mViewPos[comboMemTypes.SelectedIndex] = Convert.ToUInt32(txtPosition.Text, 16);
                    int value = PosToScroll(mViewPos[comboMemTypes.SelectedIndex]);
                    if (value < vsbOffset.Maximum - vsbOffset.LargeChange + 2)
                    {
                        // Within the row shown the scroll bar does not move: the view is drawn here.
                        if (vsbOffset.Value != value)
                            vsbOffset.Value = value;
                        else
                            RefreshRender();
                    }
                    else
                        mViewPos[comboMemTypes.SelectedIndex] = uiOldPos;
                }
                catch (System.Exception)
                {
                    //Invalid input is ignored
                }
            }
        }

        /// <summary>
        /// Each time the panel gets focus, the size, scroll range and view are recomputed; many
        /// handlers here call renderTiles.Focus.
        /// </summary>
        private void renderTiles_Enter(object sender, EventArgs e)
        {
            RefreshRenderSize();
        }

        /// <summary>
        /// A sub-tile shift takes effect at once, and focus returns to the panel so the arrow keys
        /// keep working.
        /// </summary>
        private void trkOffset_ValueChanged(object sender, EventArgs e)
        {
            RefreshRender();
            renderTiles.Focus();
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {

        }

        private void vsbOffset_Scroll(object sender, ScrollEventArgs e)
        {

        }

        /// <summary>
        /// Fills one cell per grid colour, then outlines in red, row by row, the part of each row
        /// the palette window covers. With 12 columns, a 16-entry window starting at 16 is outlined
        /// over columns 4 to 11 of row 1 and columns 0 to 7 of row 2.
        /// </summary>
        private void paletteViewer_Paint(object sender, PaintEventArgs e)
        {
            MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
            MosaicAPI.GetContextInfo(mContext, ref ci);
            int iShowWindow = 1 << (int)ci.depth;
            RectangleF sBlock = new RectangleF();
            SolidBrush bBrush = new SolidBrush(Color.Black);
            Pen pPen = new Pen(Color.Red);

            sBlock.Size = new SizeF((float)paletteViewer.ClientSize.Width / (float)mPalette.GetLength(1), (float)paletteViewer.ClientSize.Height / (float)mPalette.GetLength(0));
            for (int iY = 0; iY < mPalette.GetLength(0); iY++)
            {
                for (int iX = 0; iX < mPalette.GetLength(1); iX++)
                {
                    sBlock.Location = new PointF(iX * sBlock.Size.Width, iY * sBlock.Size.Height);
                    bBrush.Color = mPalette[iY, iX];
                    e.Graphics.FillRectangle(bBrush, sBlock);
                }

                int iWindowLineStart = MathUtil.Clamp(mPaletteStartIndex - iY * mPalette.GetLength(1), 0, mPalette.GetLength(1));
                int iWindowLineEnd = MathUtil.Clamp(mPaletteStartIndex + iShowWindow - iY * mPalette.GetLength(1), 0, mPalette.GetLength(1));
                if (iWindowLineStart != iWindowLineEnd)
                {
                    // The -1 on the width and height keeps the outline inside the covered cells.
                    e.Graphics.DrawRectangle(pPen, (iWindowLineStart) * sBlock.Size.Width, iY * sBlock.Size.Height, (iWindowLineEnd - iWindowLineStart) * sBlock.Size.Width - 1, sBlock.Size.Height - 1);
                }
            }

            bBrush.Dispose();
            pPen.Dispose();
        }

        /// <summary>
        /// Picks the cell under the cursor as the new window start, capped so a full window fits in
        /// the grid and rounded down to a multiple of the window size. With 16 columns, 256 colours
        /// and depth 4, a click on row 3, column 5 gives 53, which becomes 48.
        /// </summary>
        private void paletteViewer_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MosaicAPI.ContextInfo ci = new MosaicAPI.ContextInfo();
                MosaicAPI.GetContextInfo(mContext, ref ci);
                int iPaletteSize = 1 << (int)ci.depth;
                int iPaletteMax = mPalette.GetLength(0) * mPalette.GetLength(1);

                SizeF sBlock = new SizeF((float)paletteViewer.ClientSize.Width / (float)mPalette.GetLength(1), (float)paletteViewer.ClientSize.Height / (float)mPalette.GetLength(0));

                int iX = MathUtil.Clamp((int)(e.Location.X / sBlock.Width), 0, mPalette.GetLength(1));
                int iY = MathUtil.Clamp((int)(e.Location.Y / sBlock.Height), 0, mPalette.GetLength(0));

                int iNewPaletteIndex = Math.Min((iY * mPalette.GetLength(1) + iX), iPaletteMax - iPaletteSize);
                iNewPaletteIndex -= iNewPaletteIndex % iPaletteSize;

                if (iNewPaletteIndex != mPaletteStartIndex)
                {
                    mPaletteStartIndex = iNewPaletteIndex;
                    UpdateFormatPalette();
                }
            }
            renderTiles.Focus();
        }

        private Point mLastPoint = new Point();

        /// <summary>
        /// A press sets both corners to the same point, which RefreshRender widens to one 8-pixel
        /// cell.
        /// </summary>
        private void renderTiles_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mStartClickPos = mEndClickPos = mFrameBuffer.ScreenToLocalPos(e.Location);
                RefreshRender();
            }
        }

        /// <summary>
        /// Dragging with the left button moves the end corner and redraws.
        /// </summary>
        private void renderTiles_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mEndClickPos = mFrameBuffer.ScreenToLocalPos(e.Location);
                RefreshRender();
            }

            mLastPoint = e.Location;
        }

        /// <summary>
        /// The selection stays after release and changes only on the next press.
        /// </summary>
        private void renderTiles_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mEndClickPos = mFrameBuffer.ScreenToLocalPos(e.Location);
                RefreshRender();
            }
        }

        private void chkEdit_CheckedChanged(object sender, EventArgs e)
        {
            // Shows the format text box only while chkEdit is checked.
            splitContainer1.Panel2Collapsed = (chkEdit.Checked != true);
        }

        /// <summary>
        /// Text that starts with any non-empty preset or TileInfo context is left alone, so edits
        /// that keep that prefix, such as changed palette lines, are not applied. Any other text
        /// switches the combo to Custom and becomes the format.
        /// </summary>
        private void txtCustom_TextChanged(object sender, EventArgs e)
        {
            string sText = txtCustom.Text.Replace("\r", "");

            foreach (TileMode mode in mModes)
            {
                if (mode.sContext != "" && sText.StartsWith(mode.sContext))
                {
                    return;
                }
            }

            if (comboModes.SelectedIndex + 1 != comboModes.Items.Count)
            {
                // Choosing the last item fires comboModes_SelectedIndexChanged, which builds
                // nothing for Custom, so the format set below is not replaced.
                comboModes.SelectedIndex = comboModes.Items.Count - 1;
            }

            SetFormat(sText);
        }
    }
}
