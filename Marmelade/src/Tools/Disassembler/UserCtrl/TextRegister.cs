using System;
using System.Drawing;
using System.Windows.Forms;
using Marmelade.Util;

namespace Marmelade.Tools.Disassembler.UserCtrl
{
    /// <summary>
    /// One register of the registers window: its name (Text) before a hex edit box holding its
    /// value (Value), DigitCount digits wide. TextChanged is raised when the user edits the value,
    /// not when the code sets the name or the value.
    /// </summary>
    public class TextRegister : System.Windows.Forms.UserControl
    {
        private Label mName = new Label();
        private TextBox mValue = new TextBox();
        private int miDigitCount = 1;
        private bool mbSetByCode;

        public TextRegister()
        {
            mName.TextAlign = ContentAlignment.MiddleLeft;
            mValue.CharacterCasing = CharacterCasing.Upper;
            mValue.KeyPress += new KeyPressEventHandler(mValue_KeyPress);
            mValue.TextChanged += new EventHandler(mValue_TextChanged);
            Controls.Add(mName);
            Controls.Add(mValue);
            FitSize();
        }

        public override string Text
        {
            get { return mName.Text; }
            set
            {
                mName.Text = value;
                FitSize();
            }
        }

        public string Value
        {
            get { return mValue.Text; }
            set
            {
                mbSetByCode = true;
                mValue.Text = value;
                mbSetByCode = false;
            }
        }

        public int DigitCount
        {
            get { return miDigitCount; }
            set
            {
                miDigitCount = value;
                mValue.MaxLength = value;
                FitSize();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            FitSize();
        }

        /// <summary>
        /// The name takes its text's width, the edit box room for DigitCount digits and one more
        /// for its borders and margins.
        /// </summary>
        private void FitSize()
        {
            Size nameSize = TextRenderer.MeasureText(mName.Text + " ", Font);
            Size digitsSize = TextRenderer.MeasureText(new string('0', miDigitCount + 1), Font);
            int iHeight = Math.Max(nameSize.Height, mValue.PreferredHeight);
            mName.SetBounds(0, 0, nameSize.Width, iHeight);
            mValue.SetBounds(nameSize.Width, 0, digitsSize.Width, iHeight);
            Size = new Size(mValue.Right, iHeight);
        }

        void mValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !TextParserUtil.IsHexDigit(e.KeyChar))
                e.Handled = true;
        }

        void mValue_TextChanged(object sender, EventArgs e)
        {
            if (!mbSetByCode)
                OnTextChanged(EventArgs.Empty);
        }
    }
}
