using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Marmelade.Tools.Breakpoints.Dialog;
using Marmelade.Core;

namespace Marmelade.Tools.Breakpoints
{
    public partial class BreakpointsForm : ToolForm
    {
        /// <summary>
        /// Event
        /// </summary>
        public event EventBreakpointsChange OnBreakChaange;


        /// <summary>
        /// Result of NeedToBreakExec for one address.
        /// </summary>
        public enum BreakStatus
        {
            None,
            Active,
            Disable
        }

        private List<Breakpoint> mBreakpoints = new List<Breakpoint>();

        private AddBreakpoints          mAddBreakDiag = new AddBreakpoints();

        private static BreakpointsForm mBreakForm = null;

        #region Tricks XP for sorting right item to delete
        private SortDescending mSortDescending = new SortDescending();

        private class SortDescending : IComparer<int>
        {
            public int Compare(int a, int b)
            {
                // Subtraction gives a descending order for list indices, which are never negative,
                // so b - a cannot overflow here.
                return b - a;
            }
        }
        #endregion


        public BreakpointsForm( MainForm _ParentWindow, ToolStripMenuItem _StripMenu )
            : base( _ParentWindow, _StripMenu )
        {
            // Only the latest instance is kept in this static field.
            mBreakForm      = this;

            InitializeComponent();

            _ParentWindow.OnBeforeQuit  += new MainForm.EmulatorQuit( Quit );

            // Manage specific docking info
            //
            DockHandler.GetPersistStringCallback    += SaveLayoutInfo;
        }

        public override void RemoveBind()
        {
            // A new delegate over the same target and method compares equal, so this removes the
            // handler added in the constructor.
            mParentControl.OnBeforeQuit -= new MainForm.EmulatorQuit( Quit );
        }

        private string SaveLayoutInfo()
        {
            // Fixed key written to the dock layout so this panel can be recognised when a layout
            // is restored.
            return "Breakpoint";
        }


        public void LoadLayoutInfo( string _sLayoutData )
        {
        }

        /// <summary>
        /// Add new break point in the list.
        /// </summary>
        /// <param name="_Break"></param>
        public void Add( Breakpoint _Break )
        {
            mBreakpoints.Add( _Break );
            RefreshList();
        }

        public void Remove( int _iIndex )
        {
            // Throws ArgumentOutOfRangeException when the index is outside the list.
            mBreakpoints.RemoveAt( _iIndex );
            RefreshList();
        }

        public int Find( Breakpoint _Break )
        {
            int iPos    = 0;
            foreach ( Breakpoint Break in mBreakpoints )
            {
                // Enabled is not compared, so a disabled entry still matches; returns its index in
                // the list or -1.
                if (    Break.Zone  == _Break.Zone
                    &&  Break.Start == _Break.Start
                    &&  Break.End   == _Break.End
                    &&  Break.Exec  == _Break.Exec
                    &&  Break.Write == _Break.Write
                    &&  Break.Read  == _Break.Read )
                {
                    return iPos;
                }
                ++iPos;
            }
            return -1;
        }

        /// <summary>
        /// Check if there is a break point registered for this memory region
        /// </summary>
        /// <param name="_uiPos"></param>
        /// <param name="_Zone"></param>
        /// <returns>BreakStatus</returns>
        public BreakStatus NeedToBreakExec( uint _uiPos, Memory _Zone )
        {
            // The first matching exec breakpoint wins, so a disabled range listed earlier hides an
            // enabled one that overlaps it.
            foreach ( Breakpoint Break in mBreakpoints )
            {
                if (    Break.Zone == _Zone
                    && (Break.Start <= _uiPos )
                    && (Break.End >= _uiPos )
                    && Break.Exec )
                {
                    // Disable means a breakpoint covers the address but is switched off, which
                    // differs from None, where no exec breakpoint covers it.
                    return ( Break.Enabled == true ) ? BreakStatus.Active : BreakStatus.Disable;
                }
            }
            return BreakStatus.None;
        }

        #region events
        private void Quit()
        {
            mBreakpoints.Clear();
            // Passing the now empty array clears the manager's breakpoints as the emulator quits.
            Emulator.Console.GetBreakpointMgr().SetBreakpoint( mBreakpoints.ToArray() );
        }

        private void toolStripCmdAddBreak_Click( object sender, EventArgs e )
        {
            if ( mAddBreakDiag.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
                // Same as Add, but the breakpoint comes from the dialog and is kept only when the
                // user confirms with OK.
                mBreakpoints.Add( mAddBreakDiag.GetBreakpoint() );
                RefreshList();
            }
        }

        private void toolStripCmdDelBreak_Click( object sender, EventArgs e )
        {
            DeleteSelection();
        }

        private void toolStripCmdToggleBreakpoint_Click( object sender, EventArgs e )
        {
            int iEnableCount    = 0;

            foreach ( Breakpoint Break in mBreakpoints )
            {
                iEnableCount    += ( Break.Enabled ) ? 1 : 0;
            }
            foreach ( Breakpoint Break in mBreakpoints )
            {
                // Enables all when none are enabled, otherwise disables all; a mixed list
                // therefore ends fully disabled.
                Break.Enabled   = ( iEnableCount == 0 );
            }

            RefreshList();
        }

        private void toolStripCmdClearBreak_Click( object sender, EventArgs e )
        {
            mBreakpoints.Clear();
            RefreshList();
        }

        private void toolStripCmdSaveBreak_Click( object sender, EventArgs e )
        {

        }

        private void toolStripCmdLoadBreak_Click( object sender, EventArgs e )
        {

        }

        private void listBreakpoints_KeyDown( object sender, KeyEventArgs e )
        {
            if ( e.KeyCode == Keys.Delete )
            {
                DeleteSelection();
            }
        }

        private void listBreakpoints_ItemChecked( object sender, ItemCheckedEventArgs e )
        {
            // RefreshList sets Checked on each new item, which raises ItemChecked again; this
            // comparison turns those echoes into no-ops so the manager is only updated on a real
            // change.
            if ( mBreakpoints[e.Item.Index].Enabled != e.Item.Checked )
            {
                mBreakpoints[e.Item.Index].Enabled  = e.Item.Checked;
                Emulator.Console.GetBreakpointMgr().SetBreakpoint( mBreakpoints.ToArray() );

                if ( OnBreakChaange != null )
                {
                    OnBreakChaange();
                }
            }
        }

        private void BreakpointsForm_Activated( object sender, EventArgs e )
        {
            // Emulation is paused while this panel has focus and resumed when focus leaves it.
            mParentControl.ToolPause( true );
        }

        private void BreakpointsForm_Deactivate( object sender, EventArgs e )
        {
            mParentControl.ToolPause( false );
        }

        #endregion

        /// <summary>
        /// Delete breakpoint selected
        /// 
        /// Need to remove from end to start to avoid issue
        /// </summary>
        private void DeleteSelection()
        {

            // Indices are copied out because SelectedIndices belongs to the list view and must not
            // change while the list is being edited.
            int[] iToDelete = new int[listBreakpoints.SelectedIndices.Count];
            for ( Int32 i = 0; i < iToDelete.Length; ++i )
            {
                iToDelete[i]    = listBreakpoints.SelectedIndices[i];
            }
            // Sorted highest index first so each RemoveAt leaves the indices still to be removed
            // unchanged; removing ascending would shift later items down and delete the wrong
            // ones.
            Array.Sort( iToDelete, mSortDescending );

            foreach ( Int32 i in iToDelete )
            {
                mBreakpoints.RemoveAt( i );
            }

            RefreshList();
        }

        private void RefreshList()
        {
            listBreakpoints.BeginUpdate();
            listBreakpoints.Items.Clear();
            foreach ( Breakpoint Break in mBreakpoints )
            {
                ListViewItem BreakItem  = new ListViewItem( new string[]
                {
                    Break.Zone.GetName(),
                    Break.Start.ToString( "X" ),
                    Break.End.ToString( "X" ),
                    ((Break.Exec) ? "Exec " : "" ) + ((Break.Read) ? "Read " : "") + ((Break.Write) ? "Write" : "")
                } );

                BreakItem.Checked   = Break.Enabled;
                listBreakpoints.Items.Add( BreakItem );
            }
            listBreakpoints.EndUpdate();

            if ( OnBreakChaange != null )
            {
                OnBreakChaange();
            }

            // The manager gets a fresh array copy of the list after every rebuild, so later list
            // edits reach it only through another refresh.
            Emulator.Console.GetBreakpointMgr().SetBreakpoint( mBreakpoints.ToArray() );
        }
    }
}
