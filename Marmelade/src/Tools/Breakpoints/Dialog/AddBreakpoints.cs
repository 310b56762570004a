using System;
using System.Globalization;
using System.Windows.Forms;
using Marmelade.Core;

namespace Marmelade.Tools.Breakpoints.Dialog
{
    /// <summary>
    /// Asks for one breakpoint: a memory of the running console, an inclusive range of
    /// addresses (hex) and what breaks on it (Exec, Read, Write).
    /// </summary>
    public partial class AddBreakpoints : Form
    {
        /// <summary>
        /// The memories listed in the combo box, in the same order.
        /// </summary>
        private Core.Memory[]   mMems = new Core.Memory[0];

        private Breakpoint      mBreakpoint = null;

        /// <summary>
        /// The console is read only when the dialog is shown, so it can be made before any game
        /// is open.
        /// </summary>
        public AddBreakpoints()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the fields, to show the dialog on a known range.
        /// </summary>
        public void SetBreakpoint( Core.Memory _Zone, uint _uiStart, uint _uiEnd, bool _bExec, bool _bRead, bool _bWrite )
        {
            FillMemories();
            comboMemory.SelectedIndex   = Array.IndexOf( mMems, _Zone );
            textStart.Text              = _uiStart.ToString( "X" );
            textEnd.Text                = _uiEnd.ToString( "X" );
            checkExec.Checked           = _bExec;
            checkRead.Checked           = _bRead;
            checkWrite.Checked          = _bWrite;
        }

        /// <summary>
        /// The breakpoint the user confirmed with OK.
        /// </summary>
        public Breakpoint GetBreakpoint()
        {
            return mBreakpoint;
        }

        /// <summary>
        /// Lists the running console's memories by name, keeping the memory chosen before when
        /// it is still there.
        /// </summary>
        private void FillMemories()
        {
            Core.Memory Selected    = ( comboMemory.SelectedIndex >= 0 ) ? mMems[comboMemory.SelectedIndex] : null;

            mMems   = ( Emulator.Console != null ) ? Emulator.Console.GetMem() : new Core.Memory[0];
            comboMemory.Items.Clear();
            foreach ( Core.Memory Mem in mMems )
            {
                comboMemory.Items.Add( Mem.GetName() );
            }

            int iIndex  = Array.IndexOf( mMems, Selected );
            comboMemory.SelectedIndex   = ( iIndex != -1 || mMems.Length == 0 ) ? iIndex : 0;
        }

        /// <summary>
        /// Why the fields do not make a breakpoint, or null when they do.
        /// </summary>
        private string CheckFields( out uint _uiStart, out uint _uiEnd )
        {
            _uiEnd  = 0;
            if ( !uint.TryParse( textStart.Text.Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _uiStart ) )
                return "The start address must be a hexadecimal number.";
            if ( !uint.TryParse( textEnd.Text.Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out _uiEnd ) )
                return "The end address must be a hexadecimal number.";
            if ( _uiEnd < _uiStart )
                return "The end address is before the start address.";
            if ( comboMemory.SelectedIndex < 0 )
                return "Choose a memory (a game must be open).";
            if ( !checkExec.Checked && !checkRead.Checked && !checkWrite.Checked )
                return "Check at least one of Exec, Read and Write.";
            return null;
        }

        #region events
        private void AddBreakpoints_VisibleChanged( object sender, EventArgs e )
        {
            if ( Visible )
            {
                FillMemories();
            }
        }

        private void buttonOK_Click( object sender, EventArgs e )
        {
            uint uiStart, uiEnd;
            string sError   = CheckFields( out uiStart, out uiEnd );

            if ( sError != null )
            {
                // The dialog stays open so the user can mend the field.
                MessageBox.Show( this, sError, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                return;
            }

            mBreakpoint     = new Breakpoint( mMems[comboMemory.SelectedIndex], uiStart, uiEnd, checkExec.Checked, checkRead.Checked, checkWrite.Checked );
            DialogResult    = DialogResult.OK;
        }
        #endregion
    }
}
