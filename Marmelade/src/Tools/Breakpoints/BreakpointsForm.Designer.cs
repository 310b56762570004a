namespace Marmelade.Tools.Breakpoints
{
    public partial class BreakpointsForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            if ( disposing )
            {
                mAddBreakDiag.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBreakpoints            = new System.Windows.Forms.ListView();
            this.columnMemory               = new System.Windows.Forms.ColumnHeader();
            this.columnStartRegion          = new System.Windows.Forms.ColumnHeader();
            this.columnEndRegion            = new System.Windows.Forms.ColumnHeader();
            this.columnBreakOn              = new System.Windows.Forms.ColumnHeader();
            this.toolStripBreakpoints       = new System.Windows.Forms.ToolStrip();
            this.toolStripCmdAddBreak       = new System.Windows.Forms.ToolStripButton();
            this.toolStripCmdDelBreak       = new System.Windows.Forms.ToolStripButton();
            this.toolStripCmdToggleBreakpoint = new System.Windows.Forms.ToolStripButton();
            this.toolStripCmdClearBreak     = new System.Windows.Forms.ToolStripButton();
            this.toolStripCmdSaveBreak      = new System.Windows.Forms.ToolStripButton();
            this.toolStripCmdLoadBreak      = new System.Windows.Forms.ToolStripButton();
            this.toolStripBreakpoints.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBreakpoints
            // 
            this.listBreakpoints.CheckBoxes         = true;
            this.listBreakpoints.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
            this.columnMemory,
            this.columnStartRegion,
            this.columnEndRegion,
            this.columnBreakOn} );
            this.listBreakpoints.Dock               = System.Windows.Forms.DockStyle.Fill;
            this.listBreakpoints.FullRowSelect      = true;
            this.listBreakpoints.Location           = new System.Drawing.Point( 0, 25 );
            this.listBreakpoints.Name               = "listBreakpoints";
            this.listBreakpoints.Size               = new System.Drawing.Size( 461, 252 );
            this.listBreakpoints.TabIndex           = 0;
            this.listBreakpoints.UseCompatibleStateImageBehavior = false;
            this.listBreakpoints.View               = System.Windows.Forms.View.Details;
            this.listBreakpoints.ItemChecked        += new System.Windows.Forms.ItemCheckedEventHandler( listBreakpoints_ItemChecked );
            this.listBreakpoints.KeyDown            += new System.Windows.Forms.KeyEventHandler( listBreakpoints_KeyDown );
            // 
            // columnMemory
            // 
            this.columnMemory.Text  = "Memory";
            this.columnMemory.Width = 91;
            // 
            // columnStartRegion
            // 
            this.columnStartRegion.Text  = "Start Region";
            this.columnStartRegion.Width = 115;
            // 
            // columnEndRegion
            // 
            this.columnEndRegion.Text  = "End Region";
            this.columnEndRegion.Width = 123;
            // 
            // columnBreakOn
            // 
            this.columnBreakOn.Text  = "Break On";
            this.columnBreakOn.Width = 111;
            // 
            // toolStripBreakpoints
            // 
            this.toolStripBreakpoints.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripCmdAddBreak,
            this.toolStripCmdDelBreak,
            this.toolStripCmdToggleBreakpoint,
            this.toolStripCmdClearBreak,
            this.toolStripCmdSaveBreak,
            this.toolStripCmdLoadBreak} );
            this.toolStripBreakpoints.Location      = new System.Drawing.Point( 0, 0 );
            this.toolStripBreakpoints.Name          = "toolStripBreakpoints";
            this.toolStripBreakpoints.Size          = new System.Drawing.Size( 461, 25 );
            this.toolStripBreakpoints.TabIndex      = 1;
            this.toolStripBreakpoints.Text          = "toolStrip1";
            // 
            // toolStripCmdAddBreak
            // 
            this.toolStripCmdAddBreak.DisplayStyle  = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripCmdAddBreak.Image         = global::Marmelade.Properties.Resources.Add_Breakpoint;
            this.toolStripCmdAddBreak.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCmdAddBreak.Name          = "toolStripCmdAddBreak";
            this.toolStripCmdAddBreak.Size          = new System.Drawing.Size( 23, 22 );
            this.toolStripCmdAddBreak.Text          = "Add memory breakpoints";
            this.toolStripCmdAddBreak.Click         += new System.EventHandler( this.toolStripCmdAddBreak_Click );
            // 
            // toolStripCmdDelBreak
            // 
            this.toolStripCmdDelBreak.DisplayStyle  = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripCmdDelBreak.Image         = global::Marmelade.Properties.Resources.Del_Breakpoint;
            this.toolStripCmdDelBreak.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCmdDelBreak.Name          = "toolStripCmdDelBreak";
            this.toolStripCmdDelBreak.Size          = new System.Drawing.Size( 23, 22 );
            this.toolStripCmdDelBreak.Text          = "Delete selected breakpoint(s)";
            this.toolStripCmdDelBreak.Click         += new System.EventHandler( this.toolStripCmdDelBreak_Click );
            // 
            // toolStripCmdToggleBreakpoint
            // 
            this.toolStripCmdToggleBreakpoint.DisplayStyle  = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripCmdToggleBreakpoint.Image         = global::Marmelade.Properties.Resources.Toggle_Breakpoint;
            this.toolStripCmdToggleBreakpoint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCmdToggleBreakpoint.Name          = "toolStripCmdToggleBreakpoint";
            this.toolStripCmdToggleBreakpoint.Size          = new System.Drawing.Size( 23, 22 );
            this.toolStripCmdToggleBreakpoint.Text          = "Enable or disable all breakpoint(s)";
            this.toolStripCmdToggleBreakpoint.Click         += new System.EventHandler( this.toolStripCmdToggleBreakpoint_Click );
            // 
            // toolStripCmdClearBreak
            // 
            this.toolStripCmdClearBreak.DisplayStyle  = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripCmdClearBreak.Image         = global::Marmelade.Properties.Resources.Clear_Breakpoint;
            this.toolStripCmdClearBreak.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCmdClearBreak.Name          = "toolStripCmdClearBreak";
            this.toolStripCmdClearBreak.Size          = new System.Drawing.Size( 23, 22 );
            this.toolStripCmdClearBreak.Text          = "Clear all breakpoints";
            this.toolStripCmdClearBreak.Click         += new System.EventHandler( this.toolStripCmdClearBreak_Click );
            // 
            // toolStripCmdSaveBreak
            // 
            this.toolStripCmdSaveBreak.DisplayStyle  = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripCmdSaveBreak.Image         = global::Marmelade.Properties.Resources.Save_Breakpoints;
            this.toolStripCmdSaveBreak.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCmdSaveBreak.Name          = "toolStripCmdSaveBreak";
            this.toolStripCmdSaveBreak.Size          = new System.Drawing.Size( 23, 22 );
            this.toolStripCmdSaveBreak.Text          = "Export all breakpoints to file";
            this.toolStripCmdSaveBreak.Click         += new System.EventHandler( this.toolStripCmdSaveBreak_Click );
            // 
            // toolStripCmdLoadBreak
            // 
            this.toolStripCmdLoadBreak.DisplayStyle  = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripCmdLoadBreak.Image         = global::Marmelade.Properties.Resources.Load_Breakpoints;
            this.toolStripCmdLoadBreak.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripCmdLoadBreak.Name          = "toolStripCmdLoadBreak";
            this.toolStripCmdLoadBreak.Size          = new System.Drawing.Size( 23, 22 );
            this.toolStripCmdLoadBreak.Text          = "Import breakpoints from a file";
            this.toolStripCmdLoadBreak.Click         += new System.EventHandler( this.toolStripCmdLoadBreak_Click );
            // 
            // BreakpointsForm
            // 
            this.AutoScaleDimensions    = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode          = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize             = new System.Drawing.Size( 461, 277 );
            this.Controls.Add( this.listBreakpoints );
            this.Controls.Add( this.toolStripBreakpoints );
            this.Name                   = "BreakpointsForm";
            this.Text                   = "Breakpoints";
            this.Activated              += new System.EventHandler( this.BreakpointsForm_Activated );
            this.Deactivate             += new System.EventHandler( this.BreakpointsForm_Deactivate );
            this.toolStripBreakpoints.ResumeLayout( false );
            this.toolStripBreakpoints.PerformLayout();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView listBreakpoints;
        private System.Windows.Forms.ToolStrip toolStripBreakpoints;
        private System.Windows.Forms.ToolStripButton toolStripCmdAddBreak;
        private System.Windows.Forms.ToolStripButton toolStripCmdDelBreak;
        private System.Windows.Forms.ToolStripButton toolStripCmdToggleBreakpoint;
        private System.Windows.Forms.ToolStripButton toolStripCmdClearBreak;
        private System.Windows.Forms.ToolStripButton toolStripCmdSaveBreak;
        private System.Windows.Forms.ToolStripButton toolStripCmdLoadBreak;
        private System.Windows.Forms.ColumnHeader columnMemory;
        private System.Windows.Forms.ColumnHeader columnStartRegion;
        private System.Windows.Forms.ColumnHeader columnEndRegion;
        private System.Windows.Forms.ColumnHeader columnBreakOn;
    }
}
