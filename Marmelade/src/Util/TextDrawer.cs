/*
 * Lays text out on a fixed character grid and draws it. Print and PrintWithTag record each string
 * at the current cursor cell, grouped by text color, optionally add background rectangles, then
 * advance the cursor: '\n' moves to column 0 of the next line, '\t' adds miTabSize columns, any
 * other character adds one. Render draws backgrounds and then, for each color, one string padded
 * with spaces and newlines so every character lands in its cell. GetTag and GetWord map a pixel
 * point back to a cell. Clear must run first, since it sets the cell size that backgrounds and
 * point lookups use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Drawing;

namespace Marmelade.Util
{
    /*
     * テキスト描画用クラス
     */
    public class TextDrawer : IDisposable
    {

        /// <summary>
        /// One printed string with the cell where it starts and the object attached to it.
        /// </summary>
        private class TextPos
        {

            public int iColumn;                                             // テキストを描画する列
            public int iLine;                                               // テキストを描画する行

            public string sText;                                            // 描画する文字列
            public object Tag;                                              // 文字列に関連したオブジェクト

            /*
             * コンストラクタ(引数あり)
             *  _Text:          描画する文字列
             *  _Line:          描画する行
             *  _Column:        描画する列
             *  _Tag:           文字列に関連したオブジェクト
             */
            public TextPos(string _sText, int _iLine, int _iColumn, object _Tag)
            {

                iColumn = _iColumn;
                iLine = _iLine;
                sText = _sText;
                Tag = _Tag;

            }

        };

        /*
         * 線を表すクラス
         */
        private class Line
        {

            public PointF Start;                                            // 始点
            public PointF End;                                              // 終点

            /*
             * コンストラクタ
             *  _Start:         始点
             *  _End:           終点
             */
            public Line(PointF _Start, PointF _End)
            {

                Start = _Start;
                End = _End;

            }

        };

        /// <summary>
        /// Cell size is measured from this font in Clear, so a changed font takes effect for layout
        /// only after the next Clear; the grid math assumes each character is one cell wide, which
        /// needs a monospaced font.
        /// </summary>
        public Font DrawFont = new Font("Courier New", 14);                 // 描画に使用するフォント

        /// <summary>
        /// One list per text color; Render issues one DrawString per color.
        /// </summary>
        private Dictionary<Color, List<TextPos>> mTexts =
            new Dictionary<Color, List<TextPos>>();                         // 描画する文字列の情報一覧
        /// <summary>
        /// Rectangles here are in pixels, computed from the cell size at the time the text was
        /// printed.
        /// </summary>
        private Dictionary<Color, List<RectangleF>> mBackgrounds =
            new Dictionary<Color, List<RectangleF>>();                      // 描画する背景の情報一覧

        /// <summary>
        /// Its Color is switched for each group before filling or drawing.
        /// </summary>
        private SolidBrush mDrawBrush = new SolidBrush(Color.Black);        // 描画用のブラシ

        /// <summary>
        /// Width and height of one cell; zero until Clear measures them.
        /// </summary>
        private float mfXUnit;                                              // 文字幅
        private float mfYUnit;                                              // 文字高さ

        /// <summary>
        /// Column in X and line in Y, counted in cells rather than pixels.
        /// </summary>
        private Point mCursor = new Point(0, 0);                            // カーソル位置

        /// <summary>
        /// A tab always advances a fixed four columns, not to the next tab stop: from column 2 it
        /// reaches column 6.
        /// </summary>
        private int miTabSize = 4;                                          // タブサイズ

        private Color mClearColor = Color.White;                            // 背景をクリアするときの色
        private Color mTextColor = Color.Black;                             // テキストの色

        /// <summary>
        /// Set by any print with a non-null tag and cleared only by Clear.
        /// </summary>
        private bool mbUseTag;                                              // tagを使用しているかのフラグ

        /// <summary>
        /// Indexed [column, line]; cells with no text or with untagged text hold null.
        /// </summary>
        private object[,] mTagMatrix;                                       // カーソルをテキスト上に置いたとき、
                                                                            // そのテキストに関連づけされたtagの行列

        private char[,] mTextMatrix;                                        // 描画された文字の行列

        /*
         * 行の高さ(プロパティ)
         */
        public float LineHeight
        {

            get {

                return mfYUnit;

            }

        }

        /*
         * 文字幅(プロパティ)
         */
        public float CharWidth
        {

            get {

                return mfXUnit;

            }

        }

        /*
         * カーソル位置(プロパティ)
         */
        public Point Cursor
        {

            get {

                return mCursor;

            }

            set
            {

                // The next print starts here; the matrix builders index by these values, so both
                // must be non-negative.
                mCursor = value;

            }

        }

        /*
         * 終了処理
         */
        public void Dispose()
        {

            DrawFont.Dispose();

            mDrawBrush.Dispose();
        
        }

        /*
         * 描画情報をクリアする
         */
        public void Clear(Graphics _Graphics)
        {

            mTexts.Clear();
            mBackgrounds.Clear();

            mCursor.X = 0;
            mCursor.Y = 0;

            // Measured with GenericTypographic, the same format DrawString uses below, so the
            // measured advance matches the drawn one.
            SizeF cSize = _Graphics.MeasureString("0", DrawFont, new PointF(), StringFormat.GenericTypographic);

            mfXUnit = cSize.Width;
            mfYUnit = cSize.Height;

            // Resetting the matrices makes GetTag return null and GetWord rebuild from the new
            // content.
            mbUseTag = false;

            mTagMatrix = null;

            mTextMatrix = null;

        }

        /*
         * 文字列を描画する
         */
        public void Print(string _sText)
        {

            // The clear color as background adds no rectangle.
            PrintWithTag(null, _sText, mTextColor, mClearColor);

        }

        /*
         * 色を指定して文字列を描画する
         */
        public void Print(string _sText, Color textColor)
        {

            PrintWithTag(null, _sText, textColor, mClearColor);

        }

        /*
         * 色を指定して文字列を描画する(背景色も含む)
         */
        public void Print(string _sText, Color textColor, Color backColor)
        {

            PrintWithTag(null, _sText, textColor, backColor);

        }

        /*
         * 文字列をTag付きで描画する
         *  _Tag:           文字列に関連したオブジェクト
         *  _sText:         描画文字列
         */
        public void PrintWithTag(object _Tag, string _sText)
        {

            PrintWithTag(_Tag, _sText, mTextColor, mClearColor);

        }
        /*
         * 色を指定して文字列をTag付きで描画する
         *  _Tag:           文字列に関連したオブジェクト
         *  _sText:         描画文字列
         *  textColor:      文字の色
         */
        public void PrintWithTag(object _Tag, string _sText, Color textColor)
        {

            PrintWithTag(_Tag, _sText, textColor, mClearColor);

        }
        /*
         * 色を指定して文字列をTag付きで描画する(背景色を含む)
         */
        public void PrintWithTag(object _Tag, string _sText, Color textColor, Color backColor)
        {

            // The position is captured before UpdateCursor moves the cursor past this text.
            TextPos tData = new TextPos(_sText, mCursor.Y, mCursor.X, _Tag);

            if (_Tag != null)
            {

                mbUseTag = true;

            }

            List<TextPos> aTexts;

            if (mTexts.ContainsKey(textColor))
            {

                mTexts.TryGetValue(textColor, out aTexts);

            }
            else
            {

                aTexts = new List<TextPos>();

                mTexts.Add(textColor, aTexts);

            }

            aTexts.Add(tData);

            // UpdateBackColor reads the cursor as the start of the strip, so it has to run before
            // UpdateCursor.
            if (backColor != mClearColor)
            {

                UpdateBackColor(_sText, backColor);

            }

            UpdateCursor(_sText);

        }

        /*
         * 描画する
         */
        public void Render(Graphics _Graphics)
        {

            // Backgrounds are filled before the text so the text stays on top of them.
            _Graphics.Clear(Color.White);

            foreach (KeyValuePair<Color, List<RectangleF>> cStrip in mBackgrounds)
            {

                mDrawBrush.Color = cStrip.Key;

                _Graphics.FillRectangles(mDrawBrush, cStrip.Value.ToArray());

            }

            // Every color's string starts at the origin; the padding spaces and newlines in it
            // place each character.
            PointF cOffset = new PointF();

            foreach (KeyValuePair<Color, List<TextPos>> cKeywords in mTexts)
            {

                mDrawBrush.Color = cKeywords.Key;

                _Graphics.DrawString(GenerateTextMatrix(cKeywords.Value),
                                DrawFont, mDrawBrush, cOffset, StringFormat.GenericTypographic);

            }

            // When any text has a tag, the tag matrix is rebuilt from the current content each
            // time text is drawn.
            if (mbUseTag)
            {

                GenerateTagMatrix();

            }

        }

        /*
         * 描画する(背景のみ)
         */
        public void RenderBack(Graphics _Graphics)
        {

            _Graphics.Clear(Color.White);

            foreach (KeyValuePair<Color, List<RectangleF>> cStrip in mBackgrounds)
            {

                mDrawBrush.Color = cStrip.Key;

                _Graphics.FillRectangles(mDrawBrush, cStrip.Value.ToArray());

            }

        }

        /*
         * 描画する(文字のみ)
         */
        public void RenderText(Graphics _Graphics)
        {

            // RenderText does not clear the surface, so it draws over whatever the Graphics
            // already holds, such as RenderBack's output.
            PointF cOffset = new PointF();

            foreach (KeyValuePair<Color, List<TextPos>> cKeywords in mTexts)
            {

                mDrawBrush.Color = cKeywords.Key;

                _Graphics.DrawString(GenerateTextMatrix(cKeywords.Value),
                                DrawFont, mDrawBrush, cOffset, StringFormat.GenericTypographic);

            }

            if (mbUseTag)
            {

                GenerateTagMatrix();

            }

        }

        /*
         * ポイント位置のTagを取得する
         *  _Pos:           ポイント位置
         *  戻り値          Tag
         */
        public object GetTag(Point _Pos)
        {

            // Null until Render or RenderText has run with tagged text, or GetWord has built it.
            if (mTagMatrix == null)
            {

                return null;

            }

            int iX = (int)(_Pos.X / mfXUnit);
            int iY = (int)(_Pos.Y / mfYUnit);

            if (iY < 0 || iX < 0)
            {

                return null;

            }

            if (iX >= mTagMatrix.GetLength(0) && iX >= 0)
            {

                return null;

            }

            if (iY >= mTagMatrix.GetLength(1) && iY >= 0)
            {

                return null;

            }

            // A point inside an untagged cell returns null just like a point outside the grid.
            return mTagMatrix[iX, iY];

        }

        // ポイント位置の単語を取得する
        public string GetWord(Point _Pos)
        {

            // Before Clear the cell size is zero and no cell can be computed.
            if (mfXUnit <= 0
                || mfYUnit <= 0)
            {

                return null;

            }

            if (mTextMatrix == null)
            {

                // Built once and kept until Clear, so text printed after the first GetWord call is
                // not in it.
                GenerateFullTextMatrix();

            }

            // Render builds the tag matrix only when some text has a tag; untagged cells hold null.
            if (mTagMatrix == null)
            {

                GenerateTagMatrix();

            }

            int iX = (int)(_Pos.X / mfXUnit);
            int iY = (int)(_Pos.Y / mfYUnit);

            // As in GetTag, points more than one cell left of or above the origin give no word.
            if (iY < 0 || iX < 0)
            {

                return null;

            }

            if (iX >= mTextMatrix.GetLength(0) && iX >= 0)
            {

                return null;

            }

            if (iY >= mTextMatrix.GetLength(1) && iY >= 0)
            {

                return null;

            }

            // Empty cells and tab padding hold spaces, so pointing at them yields no word.
            if (mTextMatrix[iX, iY] == ' ' || mTextMatrix[iX, iY] == '\n')
            {

                return null;

            }

            // A word ends at a space or where the tag changes, so text tagged A directly followed
            // by text tagged B splits into two words, while untagged neighbours share the null tag
            // and join. Punctuation does not split: on the untagged line "mov a,b", pointing at
            // the 'a' in column 4 gives "a,b".
            object tag = mTagMatrix[iX, iY];

            int iSP = iX;
            int iEP = iX;

            // Scans left from the previous cell; the loop stops on the first cell outside the
            // word, and the increment below steps back onto the word's first character.
            iSP--;
            while (iSP >= 0)
            {

                if (mTextMatrix[iSP, iY] == ' ' || !Equals(tag, mTagMatrix[iSP, iY]))
                {

                    break;

                }

                iSP--;

            }

            iSP++;

            // Scans right up to the matrix width, and the decrement below steps back onto the last
            // character.
            iEP++;
            while (iEP < mTextMatrix.GetLength(0))
            {

                if (mTextMatrix[iEP, iY] == ' ' || !Equals(tag, mTagMatrix[iEP, iY]))
                {

                    break;

                }

                iEP++;

            }

            iEP--;

            StringBuilder cBuilder = new StringBuilder(iEP - iSP + 1);

            for (int iIndex = iSP; iIndex <= iEP; iIndex++)
            {

                cBuilder.Append(mTextMatrix[iIndex, iY]);

            }

            return cBuilder.ToString();

        }

        /*
         * Tag行列を生成する
         */
        private void GenerateTagMatrix()
        {

            int iMaxX = 0;
            int iMaxY = 0;

            foreach (KeyValuePair<Color, List<TextPos>> cKeywords in mTexts)
            {

                foreach (TextPos tData in cKeywords.Value)
                {

                    int iX = GetMaxX(tData.iColumn, tData.sText);

                    if (iMaxX < iX)
                    {

                        iMaxX = iX;

                    }

                    int iLine = GetLineCount(tData.sText);

                    if (iMaxY < tData.iLine + iLine)
                    {

                        iMaxY = tData.iLine + iLine;

                    }

                }

            }

            mTagMatrix = new object[iMaxX, iMaxY];

            // Where entries overlap, the one written last wins; order is by color group as the
            // dictionary enumerates them, then by print order within a group.
            foreach (KeyValuePair<Color, List<TextPos>> cKeywords in mTexts)
            {

                foreach (TextPos tData in cKeywords.Value)
                {

                    int iTop = tData.iLine;
                    int iLeft = tData.iColumn;

                    foreach (char cChar in tData.sText)
                    {

                        switch (cChar)
                        {

                            // A newline returns to column 0, not to the entry's starting column,
                            // matching UpdateCursor.
                            case '\n':

                                iTop++;
                                iLeft = 0;

                                break;

                            case '\t':
                                
                                // All miTabSize cells a tab spans carry the tag.
                                for (int iIndex = 0; iIndex < miTabSize; iIndex++)
                                {

                                    mTagMatrix[iLeft++, iTop] = tData.Tag;

                                }

                                break;

                            default:

                                mTagMatrix[iLeft++, iTop] = tData.Tag;

                                break;

                        }

                    }

                }

            }

        }

        /*
         * Text行列を生成する
         */
        private void GenerateFullTextMatrix()
        {

            int iMaxX = 0;
            int iMaxY = 0;

            foreach (KeyValuePair<Color, List<TextPos>> cKeywords in mTexts)
            {

                foreach (TextPos tData in cKeywords.Value)
                {

                    int iX = GetMaxX(tData.iColumn, tData.sText);

                    if (iMaxX < iX)
                    {

                        iMaxX = iX;

                    }

                    int iLine = GetLineCount(tData.sText);

                    if (iMaxY < tData.iLine + iLine)
                    {

                        iMaxY = tData.iLine + iLine;

                    }

                }

            }

            // Same sizing as GenerateTagMatrix, so GetWord can use one [column, line] index for
            // both matrices.
            mTextMatrix = new char[iMaxX, iMaxY];

            // Filling with spaces makes untouched cells act as word separators in GetWord.
            for (int iIndex = 0; iIndex < iMaxY; iIndex++)
            {

                for (int jIndex = 0; jIndex < iMaxX; jIndex++)
                {

                    mTextMatrix[jIndex, iIndex] = ' ';

                }

            }

            foreach (KeyValuePair<Color, List<TextPos>> cKeywords in mTexts)
            {

                foreach (TextPos tData in cKeywords.Value)
                {

                    int iTop = tData.iLine;
                    int iLeft = tData.iColumn;

                    foreach (char cChar in tData.sText)
                    {

                        switch (cChar)
                        {

                            case '\n':

                                iTop++;
                                iLeft = 0;

                                break;

                            case '\t':

                                for (int iIndex = 0; iIndex < miTabSize; iIndex++)
                                {

                                    // Tabs are stored as spaces, so they also separate words.
                                    mTextMatrix[iLeft++, iTop] = ' ';

                                }

                                break;

                            default:

                                mTextMatrix[iLeft++, iTop] = cChar;

                                break;

                        }

                    }

                }

            }

        }

        /*
         * テキスト行列を生成する
         *  _Texts:         テキスト情報の一覧
         *  戻り値          テキスト行列
         */
        private string GenerateTextMatrix(List<TextPos> _Texts)
        {

            // Sizing uses only this color's entries; strings of different colors may differ in
            // size, but since all start at the origin their cells still line up.
            int iMaxX = 0;
            int iMaxY = 0;

            foreach (TextPos tData in _Texts)
            {

                int iX = GetMaxX(tData.iColumn, tData.sText);

                if (iMaxX < iX)
                {

                    iMaxX = iX;

                }

                int iLine = GetLineCount(tData.sText);

                if (iMaxY < tData.iLine + iLine)
                {

                    iMaxY = tData.iLine + iLine;

                }

            }

            // One extra column per row holds the row's newline: a 5 by 3 grid becomes an
            // 18-character array with newlines at indices 5, 11 and 17.
            iMaxX++;

            char[] tMatrix = new char[iMaxX * iMaxY];

            for (int iIndex = 0; iIndex < iMaxY; iIndex++)
            {

                tMatrix[iIndex * iMaxX + iMaxX - 1] = '\n';

                for (int jIndex = 0; jIndex < iMaxX - 1; jIndex++)
                {

                    tMatrix[iIndex * iMaxX + jIndex] = ' ';

                }

            }

            foreach (TextPos tData in _Texts)
            {

                // Cell (column, line) maps to flat index line * iMaxX + column.
                int iTempIndex = tData.iLine * iMaxX + tData.iColumn;

                foreach (char cChar in tData.sText)
                {

                    switch (cChar)
                    {
                        case '\n':

                            // Jumps to the start of the next row: index 8 with iMaxX 6 is in row
                            // 1, so it moves to 12.
                            iTempIndex = (iTempIndex / iMaxX + 1) * iMaxX;

                            break;

                        case '\t':

                            // Tabs are expanded to spaces, so DrawString never sees a tab
                            // character.
                            for (int iIndex = 0; iIndex < miTabSize; iIndex++)
                            {

                                tMatrix[iTempIndex++] = ' ';

                            }
                            
                            break;

                        default:

                            // Width comes from GetMaxX, so characters stay left of each row's
                            // reserved newline column.
                            tMatrix[iTempIndex++] = cChar;

                            break;

                    }

                }

            }

            return new String(tMatrix);
        }

        /*
         * テキストの行数を取得する
         *  _sText:         テキスト
         *  戻り値          行数
         */
        private int GetLineCount(string _sText)
        {

            // Starts at 1, so an empty string counts one line and "a\n" counts two, matching the
            // cursor moving to the next line after a trailing newline.
            int iLine = 1;

            foreach (char cChar in _sText)
            {

                if (cChar == '\n')
                {

                    iLine++;

                }

            }

            return iLine;

        }

        /*
         * X座標の最大値を取得する
         *  _iStart:        テキストの描画開始位置
         *  _sText:         テキスト
         *  戻り値          X座標の最大値
         */
        private int GetMaxX(int _iStart, string _sText)
        {

            // Returns the column just past the last character of the widest line; only the first
            // line starts at _iStart, later ones at column 0, and an empty string returns _iStart.
            int iStart = _iStart;

            int iMaxX = 0;

            foreach (char cChar in _sText)
            {

                switch (cChar)
                {

                    case '\n':

                        // Records the finished line's end before resetting for the next one.
                        if (iMaxX < iStart)
                        {

                            iMaxX = iStart;

                        }

                        iStart = 0;

                        break;

                    case '\t':

                        iStart += miTabSize;

                        break;

                    default:

                        iStart++;

                        break;

                }

            }

            // The last line has no newline after it, so it is checked here.
            if (iMaxX < iStart)
            {

                iMaxX = iStart;

            }

            return iMaxX;

        }

        /*
         * 背景の色情報を更新する
         *  _sText:         テキスト
         *  _backColor:     背景色
         */
        private void UpdateBackColor(string _sText, Color _backColor)
        {

            // Walks the text with the same movement rules as UpdateCursor and adds one rectangle
            // per line segment, covering only the characters and not the rest of the line: "ab\tc"
            // at cursor (2, 1) with 10 by 20 pixel cells ends at column 9 and gives rectangle (20,
            // 20, 70, 20).
            PointF cStart = new PointF(mCursor.X, mCursor.Y);
            PointF cEnd = new PointF(cStart.X, cStart.Y);

            foreach (char cChar in _sText)
            {

                switch (cChar)
                {

                    case '\n':

                        // Empty segments, such as between two consecutive newlines, add no
                        // rectangle.
                        if (cStart.X != cEnd.X)
                        {

                            List<RectangleF> aRects;

                            if (mBackgrounds.ContainsKey(_backColor))
                            {

                                mBackgrounds.TryGetValue(_backColor, out aRects);

                            }
                            else
                            {

                                aRects = new List<RectangleF>();

                                mBackgrounds.Add(_backColor, aRects);

                            }

                            aRects.Add(new RectangleF(cStart.X * mfXUnit, cStart.Y * mfYUnit,
                                            (cEnd.X - cStart.X) * mfXUnit, mfYUnit));

                        }

                        cStart.X = 0;
                        cStart.Y += 1;

                        cEnd = new PointF(cStart.X, cStart.Y);

                        break;

                    case '\t':

                        cEnd.X += miTabSize;

                        break;

                    default:

                        cEnd.X += 1;

                        break;

                }

            }

            // Flushes the segment after the last newline, or the only segment when there is none.
            if (cStart.X != cEnd.X)
            {

                List<RectangleF> aRects;

                if (mBackgrounds.ContainsKey(_backColor))
                {

                    mBackgrounds.TryGetValue(_backColor, out aRects);

                }
                else
                {

                    aRects = new List<RectangleF>();

                    mBackgrounds.Add(_backColor, aRects);

                }

                aRects.Add(new RectangleF(cStart.X * mfXUnit, cStart.Y * mfYUnit,
                                (cEnd.X - cStart.X) * mfXUnit, mfYUnit));

            }

        }

        /*
         * カーソルの位置を更新する
         *  _sText:         テキスト
         */
        private void UpdateCursor(string _sText)
        {

            // These movement rules must stay in step with GetMaxX, UpdateBackColor and the matrix
            // builders, or recorded positions and grid sizes disagree: "ab\nc" from (5, 2) leaves
            // the cursor at (1, 3).
            foreach (char cChar in _sText)
            {

                switch (cChar)
                {

                    case '\n':

                        mCursor.X = 0;
                        mCursor.Y += 1;

                        break;

                    case '\t':

                        mCursor.X += miTabSize;

                        break;

                    default:

                        mCursor.X += 1;

                        break;

                }

            }

        }

    }
}
