/*
 * Base class for tool windows owned by the main form that keep their place next to it. When the
 * user moves a tool, HandleMove picks the parent corner nearest the tool's center and stores the
 * tool's offset from it. When the parent moves or resizes, UpdateLocationByParent rebuilds the
 * location from that corner and offset, clamped to the screen's working area. An inactive tool
 * that overlaps the parent becomes translucent. A menu item toggles visibility and its check mark
 * mirrors Visible, and closing only hides the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Marmelade.Tools
{
    public class ToolForm : DockContent
    {
        /// <summary>
        /// Opacity used when the tool is not active and its rectangle overlaps the parent's.
        /// </summary>
        const float OVERLAP_OPACITY = 0.6f;

        protected MainForm mParentControl;
        /// <summary>
        /// Menu item that toggles this tool and whose Checked state mirrors Visible.
        /// </summary>
        ToolStripMenuItem mStripMenu;

        /// <summary>
        /// Bit 0 set anchors to the parent's right edge instead of its left; bit 1 set anchors to
        /// the bottom instead of the top. So 0 is top-left and 3 is bottom-right.
        /// </summary>
        int miCorner;
        /// <summary>
        /// Set while a move is made in code so its Move event does not recompute the corner and
        /// offset from it.
        /// </summary>
        bool mbIgnoreMove = false;
        /// <summary>
        /// Tool location minus the anchored parent corner.
        /// </summary>
        Point mWinOffset = new Point();

        /// <summary>
        /// True between Activated and Deactivate; forces full opacity.
        /// </summary>
        bool mbActivated = false;

        /// <summary>
        /// Leaves the parent and menu unset and subscribes to nothing, while RemoveBind,
        /// ShowToolForm and the handlers dereference them.
        /// </summary>
        public ToolForm()
        {
        }

        public ToolForm(MainForm _ParentControl, ToolStripMenuItem _StripMenu)
        {
            mParentControl = _ParentControl;
            mStripMenu = _StripMenu;

            // As an owned form, the tool stays above the main form and minimizes with it.
            this.mParentControl.AddOwnedForm(this);

            // Resize is handled too because it moves the right and bottom corners.
            mParentControl.Move += new EventHandler(UpdateLocationByParent);
            mParentControl.Resize += new EventHandler(UpdateLocationByParent);

            mStripMenu.Click += new EventHandler(HandleStripMenuItemClick);
            FormClosing += new FormClosingEventHandler(HandleFormClosing);
            VisibleChanged += new EventHandler(HandleVisibleChanged);
            Move += new EventHandler(HandleMove);
            Activated += new EventHandler(HandleActivated);
            Deactivate += new EventHandler(HandleDeactivate);
            // Sound is cleared on every size change of the tool window.
            Resize += new EventHandler(HandleResize);

            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ShowInTaskbar = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }

        /// <summary>
        /// Removes only the subscriptions on the parent and menu; handlers on this form's own
        /// events stay attached.
        /// </summary>
        public virtual void RemoveBind()
        {
            mStripMenu.Click -= new EventHandler(HandleStripMenuItemClick);
            mParentControl.Move -= new EventHandler(UpdateLocationByParent);
            mParentControl.Resize -= new EventHandler(UpdateLocationByParent);

            this.mParentControl.RemoveOwnedForm(this);
        }

        public void HideAndUndock()
        {
            Visible = false;
            this.DockPanel = null;
            mStripMenu.Checked = false;
        }

        void HandleActivated(object sender, EventArgs e)
        {
            mbActivated = true;
            this.Opacity = 1.0f;
            // Pausing the emulator on focus depends on the option, but Deactivate always calls
            // ToolPause(false).
            if (DebugOptions.bStopWhenToolGetFocus == true)
            {
                mParentControl.ToolPause(true);
            }
            mParentControl.SetReturnFocus(this);
        }

        void HandleDeactivate(object sender, EventArgs e)
        {
            mbActivated = false;
            UpdateOpacity();
            mParentControl.ToolPause(false);
        }

        void HandleResize(object sender, EventArgs e)
        {
            if (mParentControl.CurrentEmulator != null)
            {
                mParentControl.CurrentEmulator.ClearSound();
            }
        }

        /// <summary>
        /// Full opacity when active, or when the rectangle lies wholly past any side of the parent;
        /// otherwise 0.6. Comparisons are strict, so touching edges count as overlap; for example,
        /// Right 120 with a parent Left of 120 gives 0.6.
        /// </summary>
        void UpdateOpacity()
        {
            if (mbActivated == true)
            {
                Opacity = 1.0;
            } 
            else if (Right < mParentControl.Left)
            {
                Opacity = 1.0;
            } 
            else if (Left > mParentControl.Right)
            {
                Opacity = 1.0;
            } 
            else if (Top > mParentControl.Bottom)
            {
                Opacity = 1.0;
            } 
            else if (Bottom < mParentControl.Top)
            {
                Opacity = 1.0;
            } 
            else 
            {
                Opacity = OVERLAP_OPACITY;
            }
        }

        /// <summary>
        /// Example: corner 1 (right/top), parent at (100,50) with width 800 and offset (10,0),
        /// gives a target of (910,50) before clamping.
        /// </summary>
        void UpdateLocationByParent(object sender, EventArgs e)
        {
            Point TargetLoc = mParentControl.Location;

            if ((miCorner & 1<<0) != 0)
            {
                TargetLoc.X += mParentControl.Width;
            }

            if ((miCorner & 1<<1) != 0)
            {
                TargetLoc.Y += mParentControl.Height;
            }

            TargetLoc.X += mWinOffset.X;
            TargetLoc.Y += mWinOffset.Y;

            //check the current screen rect
            Rectangle WorkingArea = Screen.FromControl(mParentControl).WorkingArea;
            // Left and top are clamped first, so for a tool wider or taller than the working area
            // the right and bottom clamps win.
            if (TargetLoc.X < WorkingArea.Left)
            {
                TargetLoc.X = WorkingArea.Left;
            }

            if (TargetLoc.Y < WorkingArea.Top)
            {
                TargetLoc.Y = WorkingArea.Top;
            }

            if (TargetLoc.X + Width > WorkingArea.Right)
            {
                TargetLoc.X = WorkingArea.Right - Width;
            }

            if (TargetLoc.Y + Height > WorkingArea.Bottom)
            {
                TargetLoc.Y = WorkingArea.Bottom - Height;
            }

            // The Move that setting Location raises is not a user move.
            mbIgnoreMove = true;
            Location = TargetLoc;
            mbIgnoreMove = false;

            UpdateOpacity();
        }

        /// <summary>
        /// Compares the tool's center with the parent's near and far edge on each axis and picks
        /// the nearer one; a tie keeps left or top. Example: parent X 100, width 800, center X 700,
        /// gives 600 &gt; 200, so bit 0 is set.
        /// </summary>
        int FindCornerToDock()
        {
            Point ParentLoc = mParentControl.Location;
            Point ParentSize = new Point(mParentControl.Width, mParentControl.Height);

            Point Loc = Location;
            Point ToolSize = new Point(Width,Height);

            int iCorner = 0;

            Loc.X += ToolSize.X / 2;
            Loc.Y += ToolSize.Y / 2;

            if (Math.Abs(ParentLoc.X - Loc.X) > Math.Abs(ParentLoc.X + ParentSize.X - Loc.X))
            {
                iCorner |= (1 << 0);
            }

            if (Math.Abs(ParentLoc.Y - Loc.Y) > Math.Abs(ParentLoc.Y + ParentSize.Y - Loc.Y))
                iCorner |= (1 << 1);

            return iCorner;
        }

        void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            // The close reason is not checked, so every close request becomes a hide and the
            // instance is kept for reuse.
            e.Cancel = true;
            this.Hide();
        }

        void HandleStripMenuItemClick(object sender, EventArgs e)
        {
            if (Visible == true)
            {
                this.Hide();
            }
            else
            {
                ShowToolForm();                
            }
        }

        /// <summary>
        /// With SystemMdi documents the tool becomes an MDI child of the main form; otherwise it is
        /// shown in the dock panel.
        /// </summary>
        public virtual void ShowToolForm()
        {
            var cDockPanel = mParentControl.GetDockPanel();
            if (cDockPanel.DocumentStyle == DocumentStyle.SystemMdi)
            {
                this.MdiParent = mParentControl;
                this.Show();
            }
            else
            {
                this.Show(cDockPanel);
            }
        }

        void HandleVisibleChanged(object sender, EventArgs e)
        {
            // Keeps the menu check in step however visibility changes.
            mStripMenu.Checked = Visible;
        }

        void HandleMove(object sender, EventArgs e)
        {
            // Skipping programmatic moves keeps the stored corner and offset, so a clamped
            // position set by UpdateLocationByParent does not overwrite them; the flag is also
            // cleared here.
            if (mbIgnoreMove == true)
            {
                mbIgnoreMove = false;
                return;
            }

            //find docking of this windows
            miCorner = FindCornerToDock();

            //save offset
            Point ToolLoc = this.Location;
            Point ParentLoc = mParentControl.Location;
            if ((miCorner & 1 << 0) != 0)
            {
                ParentLoc.X += mParentControl.Width;
            }

            if ((miCorner & 1<<1) != 0)
            {
                ParentLoc.Y += mParentControl.Height;
            }

            // Can be negative, for example when the tool sits left of or above the anchored
            // corner.
            mWinOffset.X = ToolLoc.X - ParentLoc.X;
            mWinOffset.Y = ToolLoc.Y - ParentLoc.Y;

            UpdateOpacity();
        }

        /// <summary>
        /// Setting WindowsCorner or WindowsOffset moves nothing; this call, or a parent move or
        /// resize, applies them.
        /// </summary>
        public void RefreshPosByCornerOffset()
        {
            UpdateLocationByParent(null, null);
        }

        public Point WindowsOffset
        {
            set 
            {
                mWinOffset = value;
            }
            get
            {
                return mWinOffset;
            }
        }

        public int WindowsCorner
        {
            set
            {
                miCorner = value;
            }
            get
            {
                return miCorner;
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The global command table sees each key first; normal processing runs only if no
            // command handled it, so global shortcuts also work while a tool has focus.
            return (mParentControl.GetGlobalCmd().ExecuteCommandByKey(keyData) || base.ProcessCmdKey(ref msg, keyData));
        }
    }
}
