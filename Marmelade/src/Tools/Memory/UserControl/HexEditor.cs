using System;
using System.Windows.Forms;
using Emulator = Marmelade.Core.Emulator;
using System.Drawing;
using Marmelade.Core;
using Marmelade.Util;
using Marmelade.Tools.Breakpoints;

namespace Marmelade.Tools.Memory.UserControl
{
    public enum ScrollBarOrientation
    {
        Horizontal,
        Vertical
    }

    public enum ScrollBarBookmarkAlignment
    {
        Left,
        Right,
        Center
    }

    public enum ScrollbarBookmarkShape
    {
        Rectangle,
        Oval
    }

    public enum EnhancedScrollBarMouseLocation
    {
    	/// <summary>
    	/// Default value when the mouse is over no named part.
    	/// </summary>
    	Unknown,                  // indicates that we're in some other part of the scroll bar
        TopOrLeftArrow,           // top if vertical orienation, left if horizontal
        TopOrLeftTrack,           // top if vertical orienation, left if horizontal
        Thumb,                    // the bit that moves
        BottomOrRightTrack,       // bottom if vertical orienation, right if horizontal
        BottomOrRightArrow        // bottom if vertical orienation, right if horizontal
    }

    /// <summary>
    /// Hex view of one memory: rows of 16 bytes with their address, hex values and text (through
    /// the chosen character table). The cursor is a byte; the selection runs from the select
    /// start to the cursor, both included. Typing hex digits writes the byte under the cursor
    /// (high digit, then low digit, then the cursor moves on). The strip left of the scroll bar
    /// marks the breakpoints of this memory, the selection and the cursor over the whole memory.
    /// </summary>
    public class HexEditor : System.Windows.Forms.UserControl
    {
        private const int BYTES_PER_LINE = 16;
        private const int BOOKMARK_BAR_WIDTH = 10;

        private MainForm mSrcForm;
        private Core.Memory mMemory;
        private TBL mTbl = TBL.Ascii;

        /// <summary>Address of the top row, always a multiple of 16.</summary>
        private uint muiPosition;
        private uint muiCursor;
        private uint muiSelectStart;
        /// <summary>Set once the high digit of the byte under the cursor was typed.</summary>
        private bool mbLowNibble;
        /// <summary>The high digit typed, shifted in place, joined to the low digit.</summary>
        private int miHighNibble;
        private bool mbDragging;

        private VScrollBar mScrollBar = new NoFocusScrollBar();
        private System.Collections.Generic.List<ScrollBarBookmark> mBookmarks = new System.Collections.Generic.List<ScrollBarBookmark>();

        private Font mFont = new Font("Courier New", 10);
        private float mfCharWidth;
        private int miLineHeight;
        private Brush mSelectBrush = new SolidBrush(Color.LightSkyBlue);

        /// <summary>
        /// A scroll bar that never takes the focus, so the keys still reach the editor after a
        /// click on it.
        /// </summary>
        private class NoFocusScrollBar : VScrollBar
        {
            public NoFocusScrollBar()
            {
                SetStyle(ControlStyles.Selectable, false);
            }
        }

        public HexEditor()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = Color.White;

            mScrollBar.Dock = DockStyle.Right;
            mScrollBar.TabStop = false;
            mScrollBar.Scroll += new ScrollEventHandler(ScrollBar_Scroll);
            Controls.Add(mScrollBar);

            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // Measured on a run of digits so the width per character is exact for a
                // monospaced font.
                SizeF size = g.MeasureString("0000000000000000", mFont, PointF.Empty, StringFormat.GenericTypographic);
                mfCharWidth = size.Width / 16;
                miLineHeight = (int)Math.Ceiling(mFont.GetHeight(g)) + 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SrcForm = null;
                mFont.Dispose();
                mSelectBrush.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Properties
        public MainForm SrcForm
        {
            get { return mSrcForm; }
            set
            {
                // The breakpoint marks on the strip follow the breakpoints window.
                if (mSrcForm != null)
                    mSrcForm.GetBreakpoints().OnBreakpointsChange -= new EventBreakpointsChange(Invalidate);
                mSrcForm = value;
                if (mSrcForm != null)
                    mSrcForm.GetBreakpoints().OnBreakpointsChange += new EventBreakpointsChange(Invalidate);
            }
        }

        public Core.Memory Memory
        {
            get { return mMemory; }
            set
            {
                mMemory = value;
                muiCursor = muiSelectStart = 0;
                mbLowNibble = false;
                Position = 0;
            }
        }

        public uint Position
        {
            get { return muiPosition; }
            set
            {
                muiPosition = Math.Min(value, LastLine) & ~(uint)(BYTES_PER_LINE - 1);
                UpdateScrollBar();
                Invalidate();
            }
        }

        /// <summary>
        /// Moves the cursor (and the select start with it) without scrolling.
        /// </summary>
        public uint CursorPosition
        {
            get { return muiCursor; }
            set
            {
                muiCursor = muiSelectStart = Math.Min(value, LastByte);
                mbLowNibble = false;
                Invalidate();
            }
        }

        public TBL Tbl
        {
            get { return mTbl; }
            set
            {
                mTbl = value;
                Invalidate();
            }
        }

        public uint SelectionStart
        {
            get { return Math.Min(muiSelectStart, muiCursor); }
        }

        /// <summary>Last selected byte (included).</summary>
        public uint SelectionEnd
        {
            get { return Math.Max(muiSelectStart, muiCursor); }
        }

        private uint LastByte
        {
            get { return (mMemory == null || mMemory.GetSize() == 0) ? 0 : mMemory.GetSize() - 1; }
        }

        private uint LastLine
        {
            get { return LastByte & ~(uint)(BYTES_PER_LINE - 1); }
        }

        /// <summary>Rows that fit whole below the header row.</summary>
        private int VisibleLines
        {
            get { return Math.Max(1, ClientSize.Height / miLineHeight - 1); }
        }

        private int AddressDigits
        {
            get { return Math.Max(4, LastByte.ToString("X").Length); }
        }

        private float HexLeft
        {
            get { return (AddressDigits + 2) * mfCharWidth; }
        }

        /// <summary>16 bytes of 3 characters, one more space after the 8th, one before the text.</summary>
        private float TextLeft
        {
            get { return HexLeft + (BYTES_PER_LINE * 3 + 2) * mfCharWidth; }
        }

        private int BookmarkBarLeft
        {
            get { return ClientSize.Width - mScrollBar.Width - BOOKMARK_BAR_WIDTH; }
        }
        #endregion

        public void SetSelectStart(uint _uiStart)
        {
            muiSelectStart = Math.Min(_uiStart, LastByte);
            Invalidate();
        }

        /// <summary>
        /// Redraws the bytes as they are now (after a break).
        /// </summary>
        public void Render()
        {
            UpdateScrollBar();
            Invalidate();
        }

        /// <summary>
        /// The selected bytes as hex text, e.g. "A9 00 8D".
        /// </summary>
        public string GetSelectionHex()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (mMemory == null)
                return "";
            for (uint uiPos = SelectionStart; uiPos <= SelectionEnd; uiPos++)
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append((mMemory.GetByte(uiPos) & 0xFF).ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Text column of the row at _uiLine, one cell per byte: an entry of the table covering
        /// several bytes stands in the cell of its first byte and leaves the others empty; a byte
        /// with no entry shows ".". Cells past the end of the memory stay null.
        /// </summary>
        private string[] GetTextCells(uint _uiLine)
        {
            string[] cells = new string[BYTES_PER_LINE];
            uint uiSize = mMemory.GetSize();
            uint uiEnd = Math.Min(_uiLine + BYTES_PER_LINE, uiSize);
            uint uiPos = _uiLine;
            while (uiPos < uiEnd)
            {
                int iLength;
                string sText = mTbl.GetText(mMemory, uiPos, uiSize, out iLength);
                cells[uiPos - _uiLine] = sText ?? ".";
                for (uint i = 1; i < iLength && uiPos + i < uiEnd; i++)
                    cells[uiPos + i - _uiLine] = "";
                uiPos += (uint)iLength;
            }
            return cells;
        }

        private void UpdateScrollBar()
        {
            // One scroll step per row: 16 MiB is 1 Mi rows, well inside an int.
            int iLines = (int)(LastLine / BYTES_PER_LINE) + 1;
            mScrollBar.Minimum = 0;
            mScrollBar.SmallChange = 1;
            mScrollBar.LargeChange = VisibleLines;
            mScrollBar.Maximum = iLines - 1;
            mScrollBar.Value = Math.Min((int)(muiPosition / BYTES_PER_LINE), mScrollBar.Maximum);
        }

        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            muiPosition = (uint)e.NewValue * BYTES_PER_LINE;
            Invalidate();
        }

        /// <summary>
        /// Moves the cursor to _lPos (kept inside the memory); without _bExtend the selection
        /// shrinks to the cursor. Scrolls so the cursor is seen.
        /// </summary>
        private void MoveCursor(long _lPos, bool _bExtend)
        {
            muiCursor = (uint)Math.Max(0, Math.Min(_lPos, LastByte));
            if (!_bExtend)
                muiSelectStart = muiCursor;
            mbLowNibble = false;

            long lLines = VisibleLines;
            if (muiCursor < muiPosition)
                Position = muiCursor;
            else if (muiCursor >= muiPosition + lLines * BYTES_PER_LINE)
                Position = (uint)((muiCursor & ~(uint)(BYTES_PER_LINE - 1)) - (lLines - 1) * BYTES_PER_LINE);
            Invalidate();
        }

        /// <summary>
        /// Byte under a point of the hex or text column; rows above or below the view give
        /// bytes outside it, so a drag past the edge scrolls.
        /// </summary>
        private long HitTest(Point _Pos)
        {
            long lLine = (long)Math.Floor((_Pos.Y - miLineHeight) / (double)miLineHeight);
            float fX = _Pos.X;
            int iByte;
            if (fX >= TextLeft - mfCharWidth)
                iByte = (int)((fX - TextLeft) / mfCharWidth);
            else
            {
                int iCol = (int)((fX - HexLeft) / mfCharWidth);
                iByte = (iCol >= 8 * 3 ? iCol - 1 : iCol) / 3;
            }
            iByte = Math.Max(0, Math.Min(iByte, BYTES_PER_LINE - 1));
            return muiPosition + lLine * BYTES_PER_LINE + iByte;
        }

        #region Input
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Hex digits are typed into the memory, not taken as menu mnemonics.
        /// </summary>
        protected override bool IsInputChar(char charCode)
        {
            return Uri.IsHexDigit(charCode) || base.IsInputChar(charCode);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (mMemory == null || e.Handled)
                return;

            long lPos = muiCursor;
            long lPage = (long)VisibleLines * BYTES_PER_LINE;
            switch (e.KeyCode)
            {
                case Keys.Left: lPos--; break;
                case Keys.Right: lPos++; break;
                case Keys.Up: lPos -= BYTES_PER_LINE; break;
                case Keys.Down: lPos += BYTES_PER_LINE; break;
                case Keys.PageUp:
                    lPos -= lPage;
                    Position = (uint)Math.Max(0, muiPosition - lPage);
                    break;
                case Keys.PageDown:
                    lPos += lPage;
                    Position = (uint)Math.Min(muiPosition + lPage, LastLine);
                    break;
                case Keys.Home: lPos = e.Control ? 0 : lPos & ~(long)(BYTES_PER_LINE - 1); break;
                case Keys.End: lPos = e.Control ? LastByte : lPos | (BYTES_PER_LINE - 1); break;
                default: return;
            }
            MoveCursor(lPos, e.Shift);
            e.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (mMemory == null || e.Handled || !Uri.IsHexDigit(e.KeyChar))
                return;

            int iDigit = Convert.ToInt32(e.KeyChar.ToString(), 16);
            int iValue = mMemory.GetByte(muiCursor) & 0xFF;
            if (mbLowNibble)
            {
                mMemory.SetByte(muiCursor, (byte)(miHighNibble | iDigit));
                MoveCursor(muiCursor + 1L, false);
            }
            else
            {
                miHighNibble = iDigit << 4;
                mMemory.SetByte(muiCursor, (byte)((iValue & 0x0F) | (iDigit << 4)));
                muiSelectStart = muiCursor;
                mbLowNibble = true;
                Invalidate();
            }
            e.Handled = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (mMemory == null)
                return;

            if (e.X >= BookmarkBarLeft)
            {
                if (e.Button == MouseButtons.Left)
                    ClickBookmarkBar(e.Location);
                return;
            }

            long lPos = HitTest(e.Location);
            if (e.Button == MouseButtons.Left)
            {
                MoveCursor(lPos, (ModifierKeys & Keys.Shift) != 0);
                mbDragging = true;
            }
            else if (e.Button == MouseButtons.Right && (lPos < SelectionStart || lPos > SelectionEnd))
                MoveCursor(lPos, false);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (mbDragging && mMemory != null)
                MoveCursor(HitTest(e.Location), true);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mbDragging = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            long lPos = muiPosition - (long)(e.Delta / 120) * 3 * BYTES_PER_LINE;
            Position = (uint)Math.Max(0, lPos);
        }

        /// <summary>
        /// A click on a mark of the strip puts the cursor on what it marks; elsewhere on the strip
        /// it scrolls to that part of the memory.
        /// </summary>
        private void ClickBookmarkBar(Point _Pos)
        {
            foreach (ScrollBarBookmark mark in mBookmarks)
            {
                if (new Rectangle(mark.X, mark.Y, Math.Max(mark.Width, 1), Math.Max(mark.Height, 1)).Contains(_Pos))
                {
                    MoveCursor((long)mark.Value, false);
                    return;
                }
            }
            Position = (uint)((long)LastLine * _Pos.Y / Math.Max(1, ClientSize.Height));
        }
        #endregion

        #region Drawing
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollBar();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (mMemory == null)
                return;

            Graphics g = e.Graphics;
            StringFormat format = StringFormat.GenericTypographic;
            int iDigits = AddressDigits;
            uint uiSize = mMemory.GetSize();

            for (int i = 0; i < BYTES_PER_LINE; i++)
                g.DrawString(i.ToString("X2"), mFont, Brushes.Gray, HexX(i), 0, format);

            for (int iLine = 0; iLine < VisibleLines + 1; iLine++)
            {
                long lLine = muiPosition + (long)iLine * BYTES_PER_LINE;
                if (lLine >= uiSize)
                    break;
                uint uiLine = (uint)lLine;
                int iY = (iLine + 1) * miLineHeight;
                g.DrawString(uiLine.ToString("X" + iDigits), mFont, Brushes.Blue, 0, iY, format);

                string[] cells = GetTextCells(uiLine);
                for (int i = 0; i < BYTES_PER_LINE && uiLine + i < uiSize; i++)
                {
                    uint uiPos = uiLine + (uint)i;
                    float fHexX = HexX(i);
                    float fTextX = TextLeft + i * mfCharWidth;
                    if (uiPos >= SelectionStart && uiPos <= SelectionEnd)
                    {
                        // Covers the gap up to the next selected byte (2 spaces after the 8th).
                        int iCells = (uiPos == SelectionEnd || i == BYTES_PER_LINE - 1) ? 2 : (i == 7 ? 4 : 3);
                        g.FillRectangle(mSelectBrush, fHexX, iY, mfCharWidth * iCells, miLineHeight);
                        g.FillRectangle(mSelectBrush, fTextX, iY, mfCharWidth, miLineHeight);
                    }
                    if (uiPos == muiCursor)
                    {
                        g.DrawRectangle(Pens.Black, fHexX - 1, iY, mfCharWidth * 2 + 1, miLineHeight - 1);
                        g.DrawRectangle(Pens.Black, fTextX, iY, mfCharWidth, miLineHeight - 1);
                        if (mbLowNibble)
                            g.FillRectangle(Brushes.Black, fHexX + mfCharWidth, iY + miLineHeight - 3, mfCharWidth, 2);
                    }
                    g.DrawString((mMemory.GetByte(uiPos) & 0xFF).ToString("X2"), mFont, Brushes.Black, fHexX, iY, format);
                }
                // Drawn once all the cells are filled: a wide character runs over the next cell.
                for (int i = 0; i < BYTES_PER_LINE && cells[i] != null; i++)
                    g.DrawString(cells[i], mFont, Brushes.Black, TextLeft + i * mfCharWidth, iY, format);
            }

            DrawBookmarks(g);
        }

        private float HexX(int _iByte)
        {
            return HexLeft + (_iByte * 3 + (_iByte >= 8 ? 1 : 0)) * mfCharWidth;
        }

        /// <summary>
        /// Marks over the whole memory on the strip: the breakpoints of this memory (left, red,
        /// grey when disabled), the selection (right) and the cursor (a dot).
        /// </summary>
        private void DrawBookmarks(Graphics g)
        {
            mBookmarks.Clear();
            Breakpoint[] breakpoints = (Emulator.Console != null) ? Emulator.Console.GetBreakpointMgr().GetBreakpoint() : null;
            if (breakpoints != null)
                foreach (Breakpoint Break in breakpoints)
                    if (Break.Zone == mMemory)
                        mBookmarks.Add(new ValueRangeScrollBarBookmark("Breakpoint", Break.Start, Break.End, ScrollBarBookmarkAlignment.Left, 4,
                            Break.Enabled ? Color.Red : Color.Gray, true, false, Break));
            mBookmarks.Add(new ValueRangeScrollBarBookmark("Selection", SelectionStart, SelectionEnd, ScrollBarBookmarkAlignment.Right, 4,
                Color.SteelBlue, true, false, null));
            mBookmarks.Add(new BasicShapeScrollBarBookmark("Cursor", muiCursor, ScrollBarBookmarkAlignment.Center, 5, 5,
                ScrollbarBookmarkShape.Oval, Color.Black, true, false, null));

            int iLeft = BookmarkBarLeft;
            int iHeight = ClientSize.Height;
            decimal dSize = Math.Max(1, mMemory.GetSize());
            g.FillRectangle(SystemBrushes.Control, iLeft, 0, BOOKMARK_BAR_WIDTH, iHeight);
            foreach (ScrollBarBookmark mark in mBookmarks)
            {
                BasicShapeScrollBarBookmark shape = (BasicShapeScrollBarBookmark)mark;
                ValueRangeScrollBarBookmark range = mark as ValueRangeScrollBarBookmark;
                int iY = (int)(mark.Value * iHeight / dSize);
                if (range != null)
                    // A range is as tall as the part of the memory it covers, 2 pixels at least.
                    range.Height = Math.Max(2, (int)((range.EndValue + 1) * iHeight / dSize) - iY);
                else
                    iY -= mark.Height / 2;
                int iWidth = shape.Stretch ? BOOKMARK_BAR_WIDTH : mark.Width;
                switch (mark.Alignment)
                {
                    case ScrollBarBookmarkAlignment.Left: mark.X = iLeft; break;
                    case ScrollBarBookmarkAlignment.Right: mark.X = iLeft + BOOKMARK_BAR_WIDTH - iWidth; break;
                    default: mark.X = iLeft + (BOOKMARK_BAR_WIDTH - iWidth) / 2; break;
                }
                mark.Y = Math.Max(0, Math.Min(iY, iHeight - mark.Height));

                if (shape.Brush == null)
                {
                    shape.Brush = new SolidBrush(shape.Color);
                    shape.Pen = new Pen(shape.Color);
                }
                Rectangle rect = new Rectangle(mark.X, mark.Y, iWidth, mark.Height);
                if (shape.Shape == ScrollbarBookmarkShape.Oval)
                {
                    if (shape.FillBookmarkShape) g.FillEllipse(shape.Brush, rect); else g.DrawEllipse(shape.Pen, rect);
                }
                else
                {
                    if (shape.FillBookmarkShape) g.FillRectangle(shape.Brush, rect); else g.DrawRectangle(shape.Pen, rect);
                }
            }
        }
        #endregion
    }
}
