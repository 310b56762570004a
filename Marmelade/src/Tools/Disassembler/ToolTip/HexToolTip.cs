/*
 * Owner-drawn tooltip that shows either free text or a hex dump of Mem around a selection. The
 * Popup handler sizes the tip from the same properties the Draw handler prints with, so they must
 * be set before the tip shows. The dump opens with the selected bytes read as one value, then
 * shows LineToView rows of ByteByLine bytes with the selection in red.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Marmelade.Core;
using System.Drawing;

namespace Marmelade.Tools.Disassembler.ToolTip
{
    //Classe qui creer le tooltip pour afficher les informations sur les hex
    public class HexToolTip : System.Windows.Forms.ToolTip
    {
        private Util.TextDrawer mText = new Util.TextDrawer();
        private Font mFont = new Font("Courier New", 10);

        public uint ByteByLine { get; set; }
        public uint LineToView { get; set; }
        public uint SelectStart { get; set; }
        public uint SelectEnd { get; set; }
        public bool IsBigEndian { get; set; }

        public Marmelade.Core.Memory Mem { get; set; }

        public bool ShowString { get; set; }
        public string Text { get; set; }

        public HexToolTip()
        {
            this.OwnerDraw = true;
            this.Popup +=new PopupEventHandler(this.HexToolTip_Popup);
            this.Draw +=new DrawToolTipEventHandler(this.HexToolTip_Draw);
            // The font the drawer held is disposed before mFont takes its place.
            mText.DrawFont.Dispose();
            mText.DrawFont = mFont;
            ShowString = false;
        }
        void HexToolTip_Popup(object sender, PopupEventArgs e)
        {
            if (ShowString)
            {
                string[] sLines = Text.Split('\n');
                // The width is the longest line in characters, at least 10, at 8 by 16 pixels per
                // character: lines of 2 and 12 characters give 96 by 32.
                int iW = 10;
                int iH = Math.Max(1, sLines.Length);
                foreach (string s in sLines)
                    iW = Math.Max(iW, s.Length);
                e.ToolTipSize = new Size(iW * 8, iH * 16);
            }
            else
            {
                // For example, 8 bytes by 5 rows without a map give 79 + 8 * 24 = 271 by (5 + 2) *
                // 16 = 112 pixels.
                int iW = Mem.GetMap() != null ? 114 : 79; //1ere string max 19 et 24 caractère par byte
                e.ToolTipSize = new Size(iW + (int)(ByteByLine * 24), (int)(LineToView + 2) * 16);
            }
        }

        void HexToolTip_Draw(object sender, DrawToolTipEventArgs e)
        {
            //On personalise notre tooltip
            e.DrawBackground();
            e.DrawBorder();
            mText.Clear(e.Graphics);
            if (ShowString)
            {
                mText.Print(Text);
            }
            else
            {
                mText.Print(String.Format("     [{0,6:X6}] = ", this.SelectStart), Color.Blue);
                // Otherwise the bytes are read from SelectEnd down: 0x100 to 0x103 prints 0x103
                // first, so the value shows its most significant byte first.
                if (IsBigEndian)
                    for (uint iB = this.SelectStart; iB <= this.SelectEnd; iB++)
                        mText.Print(String.Format("{0,2:X2}", Mem.GetByte(iB)), Color.Blue);
                else
                    for (uint iB = this.SelectStart; iB <= this.SelectEnd; iB++)
                        mText.Print(String.Format("{0,2:X2}", Mem.GetByte((this.SelectEnd - this.SelectStart) - (iB - this.SelectStart) + this.SelectStart)), Color.Blue);
                mText.Print("\n");

                uint uiSelectSize = this.SelectEnd - this.SelectStart + 1;
                uint uiPos = this.SelectStart;
                // Centres the selection in its row, then that row among the rows: 4 bytes at
                // 0x1008, with 16 per line and 5 rows, start the dump at 0x1008 - 6 - 2 * 16 =
                // 0xFE2. A selection wider than a row is not centred.
                if (uiSelectSize <= ByteByLine)
                    uiPos -= (ByteByLine - uiSelectSize) / 2;
                uiPos -= (this.LineToView / 2) * ByteByLine;
                for (uint iL = 0; iL < this.LineToView; iL++)
                {
                    if (Mem.GetMap() != null)
                        mText.Print(String.Format(" {1,4}:{0,6:X6}", uiPos, Mem.GetMap().GetMapName(uiPos)));
                    else
                        mText.Print(String.Format(" {0,6:X6}", uiPos));
                    for (uint iB = 0; iB < this.ByteByLine; iB++)
                    {
                        // GetByte(uiPos++) in both branches advances the address, so each row
                        // starts where the previous one ended.
                        if (uiPos >= this.SelectStart && uiPos <= this.SelectEnd)
                            mText.Print(String.Format(" {0,2:X2}", Mem.GetByte(uiPos++)), Color.Red);
                        else
                            mText.Print(String.Format(" {0,2:X2}", Mem.GetByte(uiPos++)));
                    }
                    mText.Print("\n");
                }
            }
            // Everything printed since Clear is drawn here at once.
            mText.RenderText(e.Graphics);
        }
    }
}
