using System;
using System.Windows.Forms;

namespace Marmelade.Tools.Disassembler.Dialog
{
    /// <summary>
    /// Edits a label name, without surrounding blanks; a null label shows as an empty text.
    /// </summary>
    public partial class LabelDiag : Form
    {
        public LabelDiag()
        {
            InitializeComponent();
        }

        public string Label
        {
            get { return txtLabel.Text.Trim(); }
            set { txtLabel.Text = (value == null) ? "" : value; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtLabel.SelectAll();
            txtLabel.Focus();
        }
    }
}
