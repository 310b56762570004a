namespace Marmelade.Tools.Memory
{
    partial class MemoryViewer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmdAddTbls = new System.Windows.Forms.Button();
            this.comboTBL = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboMemTypes = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuData = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addBreakpointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.panel1.SuspendLayout();
            this.contextMenuData.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.cmdAddTbls);
            this.panel1.Controls.Add(this.comboTBL);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.comboMemTypes);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(656, 34);
            this.panel1.TabIndex = 0;
            // 
            // cmdAddTbls
            // 
            this.cmdAddTbls.Image = Marmelade.Properties.Resources.OpenFile;
            this.cmdAddTbls.Location = new System.Drawing.Point(386, 5);
            this.cmdAddTbls.Name = "cmdAddTbls";
            this.cmdAddTbls.Size = new System.Drawing.Size(26, 23);
            this.cmdAddTbls.TabIndex = 4;
            this.cmdAddTbls.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.cmdAddTbls.UseVisualStyleBackColor = true;
            this.cmdAddTbls.Click += new System.EventHandler(this.cmdAddTbls_Click);
            // 
            // comboTBL
            // 
            this.comboTBL.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTBL.FormattingEnabled = true;
            this.comboTBL.Location = new System.Drawing.Point(242, 6);
            this.comboTBL.Name = "comboTBL";
            this.comboTBL.Size = new System.Drawing.Size(140, 21);
            this.comboTBL.TabIndex = 3;
            this.comboTBL.SelectedIndexChanged += new System.EventHandler(this.comboTBL_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(194, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(42, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Tables:";
            // 
            // comboMemTypes
            // 
            this.comboMemTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboMemTypes.FormattingEnabled = true;
            this.comboMemTypes.Location = new System.Drawing.Point(56, 6);
            this.comboMemTypes.Name = "comboMemTypes";
            this.comboMemTypes.Size = new System.Drawing.Size(132, 21);
            this.comboMemTypes.TabIndex = 1;
            this.comboMemTypes.SelectedIndexChanged += new System.EventHandler(this.comboMemTypes_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Memory:";
            // 
            // contextMenuData
            // 
            this.contextMenuData.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyToolStripMenuItem,
            this.toolStripSeparator1,
            this.addBreakpointToolStripMenuItem});
            this.contextMenuData.Name = "contextMenuData";
            this.contextMenuData.Size = new System.Drawing.Size(166, 54);
            // 
            // addBreakpointToolStripMenuItem
            // 
            this.addBreakpointToolStripMenuItem.Name = "addBreakpointToolStripMenuItem";
            this.addBreakpointToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.addBreakpointToolStripMenuItem.Text = "Add breakpoint...";
            this.addBreakpointToolStripMenuItem.Click += new System.EventHandler(this.addBreakpointToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(162, 6);
            // 
            // MemoryViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(656, 460);
            this.Controls.Add(this.panel1);
            this.Name = "MemoryViewer";
            this.Text = "Memory Viewer";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.contextMenuData.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ComboBox comboMemTypes;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cmdAddTbls;
        private System.Windows.Forms.ComboBox comboTBL;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ContextMenuStrip contextMenuData;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem addBreakpointToolStripMenuItem;
        private Marmelade.Tools.Memory.UserControl.HexEditor memEditor;
    }
}
