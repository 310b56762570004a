/*
 * Shows the properties of a GroupProperties as an expandable Name/Value tree. The tree's nodes are
 * TextProperty items, which hold a Childs list and a Parent link. The constructor wires the tree's
 * child getters, loads and expands the top-level items, and subscribes to the emulator console's
 * break and run events; RemoveBind must undo those subscriptions. The tree is disabled while the
 * CPU runs, and on a break it is re-enabled and refreshed. The context menu and double-clicks only
 * change which nodes are expanded.
 */
using System;
using System.Windows.Forms;
using Marmelade.Core;
using BrightIdeasSoftware;

namespace Marmelade.Tools.Properties
{
    public partial class PropertiesForm : ToolForm
    {
        GroupProperties mProp;

        public PropertiesForm(MainForm _ParentWindow, ToolStripMenuItem _StripMenu, GroupProperties _Prop)
            : base(_ParentWindow, _StripMenu)
        {
            InitializeComponent();
            Text = _Prop.GetTitles();

            mProp = _Prop;
            // The dock panel calls this back for the string that identifies this content when it
            // saves its layout.
            DockHandler.GetPersistStringCallback += SaveLayoutInfo;

            // Only a TextProperty with a non-empty Childs list gets an expander, so the cast in
            // ChildrenGetter is reached only for TextProperty nodes.
            treeListView.CanExpandGetter = delegate(object x)
            {
                return ( (x is TextProperty) &&
                         (((TextProperty)x).Childs != null) &&
                         (((TextProperty)x).Childs.Count > 0) );
            };

            treeListView.ChildrenGetter = delegate(object x)
            {
                return ((TextProperty)x).Childs;
            };

            treeListView.SetObjects(mProp.GetProperties());
            treeListView.ExpandAll();

            //Get the CPU information
            Emulator.Console.OnBreak += CPUOnBreak;
            // These handlers keep this form referenced from the console until RemoveBind removes
            // them.
            Emulator.Console.OnRun += CPUOnRun;
        }

        public override void RemoveBind()
        {
            Emulator.Console.OnBreak -= CPUOnBreak;
            Emulator.Console.OnRun -= CPUOnRun;

            base.RemoveBind();
        }

        /// <summary>
        /// The tree is re-enabled on every break, but values are refreshed only while the form is
        /// visible and enabled; a hidden form shows stale values until a later break or Refresh.
        /// </summary>
        void CPUOnBreak(CPUMgr _CPU)
        {
            treeListView.Enabled = true;
            if ((Visible == true) && (Enabled == true))
            {
                treeListView.RefreshObjects(mProp.GetProperties());
            }
        }

        void CPUOnRun(CPUMgr _CPU)
        {
            // Stays disabled until the next OnBreak.
            treeListView.Enabled = false;
        }

        string SaveLayoutInfo()
        {
            // For example, a group titled "CPU" is saved as "Properties.CPU".
            return "Properties." + mProp.GetTitles();
        }

        public void LoadLayoutInfo(string _sLayoutData)
        {
           
        }

        void refreshToolStripMenuItem_Click(object sender, EventArgs e)
        {
            treeListView.RefreshObjects(mProp.GetProperties());
        }

        void treeListView_DoubleClick(object sender, EventArgs e)
        {
            if (treeListView.SelectedObject != null)
            {
                if (treeListView.IsExpanded(treeListView.SelectedObject) == true)
                {
                    treeListView.Collapse(treeListView.SelectedObject);
                }
                else
                {
                    treeListView.Expand(treeListView.SelectedObject);
                }
            }
        }

        private void collapseAllOtherToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Assumes every selectable object is a TextProperty; it is null when nothing is
            // selected.
            TextProperty CurSel = (TextProperty)treeListView.SelectedObject;

            //we should parse the hierachy
            treeListView.CollapseAll();

            // Collapses everything, then expands the selection and each ancestor up the Parent
            // chain, which leaves only that path open; for C under B under A, this expands C, then
            // B, then A.
            if (CurSel != null)
            {
                //find the parent & parent parent and expand it
                treeListView.Expand(CurSel);
                while (CurSel.Parent != null)
                {
                    CurSel = CurSel.Parent;
                    treeListView.Expand(CurSel);
                }
            }
        }

        private void expandAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            treeListView.ExpandAll();
        }

        private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            treeListView.CollapseAll();
        }

        private void PropertiesForm_Resize(object sender, EventArgs e)
        {
            // Column 1 is Value, the last column; resizing the last column with HeaderSize
            // stretches it to fill the remaining width.
            treeListView.Columns[1].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
        }
    }
}
