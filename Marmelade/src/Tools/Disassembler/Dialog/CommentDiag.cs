using System;
using System.Windows.Forms;

namespace Marmelade.Tools.Disassembler.Dialog
{
    /// <summary>
    /// Edits a multi-line comment. Lines come back separated by '\n' alone, the separator the
    /// disassembler splits comments on; a null comment shows as an empty text.
    /// </summary>
    public partial class CommentDiag : Form
    {
        public CommentDiag()
        {
            InitializeComponent();
        }

        public string Comment
        {
            get { return txtComment.Text.Replace("\r\n", "\n"); }
            set { txtComment.Text = (value == null) ? "" : value.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtComment.SelectAll();
            txtComment.Focus();
        }
    }
}
