/*
 * A dockable tool window holds the emulator's breakpoint list, and a List<Breakpoint> is the one
 * source of it. The add dialog, delete, toggle, clear and import each change that list and then
 * call RefreshList. RefreshList rebuilds the ListView, raises OnBreakpointsChange and hands the
 * console's breakpoint manager an array copy. Check boxes in the view write Enabled straight back.
 * NeedToBreakExec answers exec checks by scanning the list in order. Focus changes call the
 * parent's ToolPause, and the parent's quit event clears everything.
 */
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
        public event EventBreakpointsChange OnBreakpointsChange;


        /// <summary>
        /// The result of NeedToBreakExec: None when no exec breakpoint covers the address,
        /// otherwise Active or Disable from the first covering one's Enabled flag.
        /// </summary>
        public enum BreakStatus
        {
            None,
            Active,
            Disable
        }

        /// <summary>
        /// Row i of listBreakpoints always shows mBreakpoints[i], because RefreshList rebuilds rows
        /// in list order; ItemChecked and DeleteSelection rely on that index match.
        /// </summary>
        private List<Breakpoint> mBreakpoints = new List<Breakpoint>();

        /// <summary>
        /// One dialog is reused for every add, and Dispose releases it with the form.
        /// </summary>
        private AddBreakpoints          mAddBreakDiag = new AddBreakpoints();

        /// <summary>
        /// Static reference to the most recently constructed form.
        /// </summary>
        private static BreakpointsForm mBreakForm = null;

        private const string BREAKPOINTS_FILTER = "Breakpoints (*.xml)|*.xml|All files (*.*)|*.*";

        #region Tricks XP for sorting right item to delete
        private SortDescending mSortDescending = new SortDescending();

        private class SortDescending : IComparer<int>
        {
            public int Compare(int a, int b)
            {
                // Reversing the operands sorts in descending order: Compare(2, 5) returns 3, so 5
                // is placed before 2. List indices are never negative, so the subtraction cannot
                // overflow.
                return b - a;
            }
        }
        #endregion


        public BreakpointsForm( MainForm _ParentWindow, ToolStripMenuItem _StripMenu )
            : base( _ParentWindow, _StripMenu )
        {
            mBreakForm      = this;

            InitializeComponent();

            // RemoveBind undoes this subscription.
            _ParentWindow.OnBeforeQuit  += new MainForm.EmulatorQuit( Quit );

            // Manage specific docking info
            //
            DockHandler.GetPersistStringCallback    += SaveLayoutInfo;
        }

        public override void RemoveBind()
        {
            // A new delegate built on the same target and method compares equal to the subscribed
            // one, so this removes Quit.
            mParentControl.OnBeforeQuit -= new MainForm.EmulatorQuit( Quit );
        }

        private string SaveLayoutInfo()
        {
            // A fixed string that identifies this window when the docking layout is saved.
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
            // An index outside the list throws before anything is refreshed.
            mBreakpoints.RemoveAt( _iIndex );
            RefreshList();
        }

        public int Find( Breakpoint _Break )
        {
            int iPos    = 0;
            foreach ( Breakpoint Break in mBreakpoints )
            {
                // Enabled is not compared, so a disabled copy of a breakpoint still counts as
                // found; the result is the index of the first match or -1.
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
        public BreakStatus NeedToBreakExec( uint _uiPos, Core.Memory _Zone )
        {
            // Both ends of the range count, so Start 0x100 and End 0x1FF cover 0x1FF. The first
            // covering breakpoint wins: if it is disabled the result is Disable, even when a later
            // enabled one also covers the address.
            foreach ( Breakpoint Break in mBreakpoints )
            {
                if (    Break.Zone == _Zone
                    && (Break.Start <= _uiPos )
                    && (Break.End >= _uiPos )
                    && Break.Exec )
                {
                    return ( Break.Enabled == true ) ? BreakStatus.Active : BreakStatus.Disable;
                }
            }
            return BreakStatus.None;
        }

        /// <summary>
        /// Opens the add dialog on a range of a memory (Read and Write checked, Exec not) and
        /// adds the breakpoint when the user confirms, as the Add button does.
        /// </summary>
        public void AddBreakpoint( Core.Memory _Zone, uint _uiStart, uint _uiEnd )
        {
            mAddBreakDiag.SetBreakpoint( _Zone, _uiStart, _uiEnd, false, true, true );
            // Reusing the Add button's handler keeps the dialog's OK handling and the refresh in
            // one place.
            toolStripCmdAddBreak_Click( this, EventArgs.Empty );
        }

        /// <summary>
        /// Writes the list to a file, each memory by name.
        /// </summary>
        private void SaveBreakpoints( string _sFile )
        {
            try
            {
                BreakpointsFile.Save( _sFile, mBreakpoints );
            }
            catch ( Exception e )
            {
                // A failed export is only reported on the IDE console; the list is unchanged.
                IDEFramework.ConsolePrint( "Cannot export the breakpoints: " + e.Message );
            }
        }

        /// <summary>
        /// Replaces the list with the breakpoints of a file whose memory the running console has.
        /// </summary>
        private void LoadBreakpoints( string _sFile )
        {
            List<Breakpoint> Breakpoints;
            try
            {
                // With no console running, an empty memory array is passed rather than null.
                Breakpoints = BreakpointsFile.Load( _sFile, ( Emulator.Console != null ) ? Emulator.Console.GetMem() : new Core.Memory[0] );
            }
            catch ( Exception e )
            {
                IDEFramework.ConsolePrint( "Cannot import the breakpoints: " + e.Message );
                return;
            }
            // The list is cleared only after a successful load, so a failed import leaves the
            // current breakpoints in place.
            mBreakpoints.Clear();
            mBreakpoints.AddRange( Breakpoints );
            RefreshList();
        }

        #region events
        private void Quit()
        {
            mBreakpoints.Clear();
            // The refresh passes the now empty array, which clears the manager's breakpoints as
            // the emulator quits, and empties the list on screen.
            RefreshList();
        }

        private void toolStripCmdAddBreak_Click( object sender, EventArgs e )
        {
            if ( mAddBreakDiag.ShowDialog() == System.Windows.Forms.DialogResult.OK )
            {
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
            // If any breakpoint is enabled, all become disabled; only when none are enabled do all
            // become enabled. With three breakpoints and one enabled, the count is 1 and all three
            // end up disabled.
            int iEnableCount    = 0;

            foreach ( Breakpoint Break in mBreakpoints )
            {
                iEnableCount    += ( Break.Enabled ) ? 1 : 0;
            }
            foreach ( Breakpoint Break in mBreakpoints )
            {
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
            using ( SaveFileDialog SaveDialog = new SaveFileDialog() )
            {
                SaveDialog.Filter       = BREAKPOINTS_FILTER;
                SaveDialog.DefaultExt   = "xml";
                SaveDialog.InitialDirectory = Emulator.ROMFolder;
                // The ROM name is the suggested file name, and DefaultExt adds .xml when the user
                // types no extension.
                SaveDialog.FileName     = Emulator.ROMName;
                if ( SaveDialog.ShowDialog( this ) == DialogResult.OK )
                {
                    SaveBreakpoints( SaveDialog.FileName );
                }
            }
        }

        private void toolStripCmdLoadBreak_Click( object sender, EventArgs e )
        {
            using ( OpenFileDialog OpenDialog = new OpenFileDialog() )
            {
                OpenDialog.Filter       = BREAKPOINTS_FILTER;
                OpenDialog.InitialDirectory = Emulator.ROMFolder;
                if ( OpenDialog.ShowDialog( this ) == DialogResult.OK )
                {
                    LoadBreakpoints( OpenDialog.FileName );
                }
            }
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
            // When the row already matches its breakpoint the event is ignored, so only a real
            // change updates the breakpoint and the manager. This path pushes to the manager
            // directly without rebuilding the list.
            if ( mBreakpoints[e.Item.Index].Enabled != e.Item.Checked )
            {
                mBreakpoints[e.Item.Index].Enabled  = e.Item.Checked;
                Emulator.Console.GetBreakpointMgr().SetBreakpoint( mBreakpoints.ToArray() );

                if ( OnBreakpointsChange != null )
                {
                    OnBreakpointsChange();
                }
            }
        }

        private void BreakpointsForm_Activated( object sender, EventArgs e )
        {
            // The parent's ToolPause gets true while this window is active and false when it loses
            // focus.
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

            // The selected indices are copied first because removing items changes what the list
            // view selects.
            int[] iToDelete = new int[listBreakpoints.SelectedIndices.Count];
            for ( Int32 i = 0; i < iToDelete.Length; ++i )
            {
                iToDelete[i]    = listBreakpoints.SelectedIndices[i];
            }
            // Deleting from the highest index down keeps the lower indices valid. With rows 1 and
            // 3 selected, removing 1 first would shift the old row 3 to index 2, and the wrong
            // breakpoint would go.
            Array.Sort( iToDelete, mSortDescending );

            foreach ( Int32 i in iToDelete )
            {
                mBreakpoints.RemoveAt( i );
            }

            RefreshList();
        }

        private void RefreshList()
        {
            // BeginUpdate and EndUpdate hold off repainting until every row is rebuilt.
            listBreakpoints.BeginUpdate();
            listBreakpoints.Items.Clear();
            foreach ( Breakpoint Break in mBreakpoints )
            {
                // Start and End are shown as uppercase hex with no prefix, so 255 appears as "FF";
                // Break On joins the set flags, so Exec with Write reads "Exec Write".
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

            // Listeners are told after the rows are rebuilt, so they see the updated view.
            if ( OnBreakpointsChange != null )
            {
                OnBreakpointsChange();
            }

            // The manager gets a fresh array copy of the list after every rebuild, so later list
            // edits reach it only through another refresh.
            // With no game open there is no manager to tell.
            if ( Emulator.Console != null )
            {
                Emulator.Console.GetBreakpointMgr().SetBreakpoint( mBreakpoints.ToArray() );
            }
        }
    }
}
