using System;
using System.Globalization;
using System.Windows.Forms;
using Marmelade.Core;

namespace Marmelade.Tools.Disassembler.Dialog
{
    /// <summary>
    /// Asks for an address of the CPU's bus: a label of its map, or a hex number ("8000", "$8000"
    /// or "0x8000"). An empty, unknown or out-of-bus entry is refused and the dialog stays open.
    /// </summary>
    public partial class GotoDiag : Form
    {
        private CPUMgr mCPU;
        private UInt32 muiPosition;

        public GotoDiag()
        {
            InitializeComponent();
        }

        public CPUMgr CPU
        {
            set { mCPU = value; }
        }

        public UInt32 Position
        {
            get { return muiPosition; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            txtAddress.SelectAll();
            txtAddress.Focus();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Core.Memory bus = mCPU.GetBusMem();
            string sText = txtAddress.Text.Trim();
            UInt32 uiPos = UInt32.MaxValue;

            // A label wins over a number, so a label such as "Dead" is not read as 0xDEAD.
            if (sText.Length > 0 && bus.GetMap() != null)
                uiPos = bus.GetMap().FindLabel(sText);
            if (uiPos == UInt32.MaxValue)
            {
                string sHex = sText.StartsWith("$") ? sText.Substring(1) : sText.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? sText.Substring(2) : sText;
                if (!UInt32.TryParse(sHex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uiPos))
                    uiPos = UInt32.MaxValue;
            }
            if (uiPos >= bus.GetSize())
            {
                MessageBox.Show(this, "\"" + sText + "\" is neither a label nor an address of " + mCPU.GetName() + " (0 to " + (bus.GetSize() - 1).ToString("X") + ").", "Goto", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                txtAddress.SelectAll();
                txtAddress.Focus();
                return;
            }
            muiPosition = uiPos;
            DialogResult = DialogResult.OK;
        }
    }
}
