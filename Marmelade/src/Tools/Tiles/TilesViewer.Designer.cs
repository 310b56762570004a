namespace Marmelade.Tools.Tiles
{
    partial class TilesViewer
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
            this.renderTiles = new RenderPanel();
            this.vsbOffset = new System.Windows.Forms.VScrollBar();
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkEdit = new System.Windows.Forms.CheckBox();
            this.paletteViewer = new RenderPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPosition = new System.Windows.Forms.TextBox();
            this.trkOffset = new Marmelade.Util.TrackBarEx();
            this.label1 = new System.Windows.Forms.Label();
            this.comboMemTypes = new System.Windows.Forms.ComboBox();
            this.comboModes = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.txtCustom = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // renderTiles
            // 
            this.renderTiles.BackColor = System.Drawing.SystemColors.Desktop;
            this.renderTiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.renderTiles.Location = new System.Drawing.Point(0, 99);
            this.renderTiles.Name = "renderTiles";
            this.renderTiles.Size = new System.Drawing.Size(613, 530);
            this.renderTiles.TabIndex = 0;
            this.renderTiles.TabStop = true;
            this.renderTiles.OnKeyboardDown += new System.Windows.Forms.KeyEventHandler(this.renderTiles_OnKeyboardDown);
            this.renderTiles.Paint += new System.Windows.Forms.PaintEventHandler(this.renderTiles_Paint);
            this.renderTiles.Enter += new System.EventHandler(this.renderTiles_Enter);
            this.renderTiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.renderTiles_MouseDown);
            this.renderTiles.MouseMove += new System.Windows.Forms.MouseEventHandler(this.renderTiles_MouseMove);
            this.renderTiles.MouseUp += new System.Windows.Forms.MouseEventHandler(this.renderTiles_MouseUp);
            // 
            // vsbOffset
            // 
            this.vsbOffset.Dock = System.Windows.Forms.DockStyle.Right;
            this.vsbOffset.Location = new System.Drawing.Point(613, 99);
            this.vsbOffset.Name = "vsbOffset";
            this.vsbOffset.Size = new System.Drawing.Size(17, 530);
            this.vsbOffset.TabIndex = 3;
            this.vsbOffset.Scroll += new System.Windows.Forms.ScrollEventHandler(this.vsbOffset_Scroll);
            this.vsbOffset.ValueChanged += new System.EventHandler(this.vsbOffset_ValueChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkEdit);
            this.panel1.Controls.Add(this.paletteViewer);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboMemTypes);
            this.panel1.Controls.Add(this.comboModes);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(630, 99);
            this.panel1.TabIndex = 4;
            // 
            // chkEdit
            // 
            this.chkEdit.Appearance = System.Windows.Forms.Appearance.Button;
            this.chkEdit.AutoSize = true;
            this.chkEdit.Location = new System.Drawing.Point(392, 11);
            this.chkEdit.Name = "chkEdit";
            this.chkEdit.Size = new System.Drawing.Size(26, 23);
            this.chkEdit.TabIndex = 5;
            this.chkEdit.Text = "...";
            this.chkEdit.UseVisualStyleBackColor = true;
            this.chkEdit.CheckedChanged += new System.EventHandler(this.chkEdit_CheckedChanged);
            // 
            // paletteViewer
            // 
            this.paletteViewer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.paletteViewer.Location = new System.Drawing.Point(424, 13);
            this.paletteViewer.Name = "paletteViewer";
            this.paletteViewer.Size = new System.Drawing.Size(257, 72);
            this.paletteViewer.TabIndex = 4;
            this.paletteViewer.TabStop = true;
            this.paletteViewer.Paint += new System.Windows.Forms.PaintEventHandler(this.paletteViewer_Paint);
            this.paletteViewer.MouseDown += new System.Windows.Forms.MouseEventHandler(this.paletteViewer_MouseDown);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtPosition);
            this.groupBox1.Controls.Add(this.trkOffset);
            this.groupBox1.Location = new System.Drawing.Point(3, 39);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(415, 45);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Info";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(165, 16);
            this.label4.Name = "label4";
            this.label4.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.label4.Size = new System.Drawing.Size(38, 19);
            this.label4.TabIndex = 7;
            this.label4.Text = "Offset:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 16);
            this.label3.Name = "label3";
            this.label3.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.label3.Size = new System.Drawing.Size(47, 19);
            this.label3.TabIndex = 4;
            this.label3.Text = "Position:";
            // 
            // txtPosition
            // 
            this.txtPosition.Location = new System.Drawing.Point(59, 19);
            this.txtPosition.Name = "txtPosition";
            this.txtPosition.Size = new System.Drawing.Size(100, 20);
            this.txtPosition.TabIndex = 5;
            this.txtPosition.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPosition_KeyDown);
            // 
            // trkOffset
            // 
            this.trkOffset.Location = new System.Drawing.Point(209, 16);
            this.trkOffset.Maximum = ((uint)(0u));
            this.trkOffset.MaximumSize = new System.Drawing.Size(200, 25);
            this.trkOffset.Minimum = ((uint)(0u));
            this.trkOffset.Name = "trkOffset";
            this.trkOffset.Size = new System.Drawing.Size(200, 25);
            this.trkOffset.TabIndex = 6;
            this.trkOffset.Value = ((uint)(0u));
            this.trkOffset.ValueChanged += new System.EventHandler(this.trkOffset_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 9);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.label1.Size = new System.Drawing.Size(50, 19);
            this.label1.TabIndex = 0;
            this.label1.Text = "Memory: ";
            // 
            // comboMemTypes
            // 
            this.comboMemTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboMemTypes.FormattingEnabled = true;
            this.comboMemTypes.Location = new System.Drawing.Point(56, 12);
            this.comboMemTypes.Name = "comboMemTypes";
            this.comboMemTypes.Size = new System.Drawing.Size(119, 21);
            this.comboMemTypes.TabIndex = 1;
            this.comboMemTypes.SelectedIndexChanged += new System.EventHandler(this.comboMemTypes_SelectedIndexChanged);
            // 
            // comboModes
            // 
            this.comboModes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboModes.FormattingEnabled = true;
            this.comboModes.Location = new System.Drawing.Point(218, 12);
            this.comboModes.Name = "comboModes";
            this.comboModes.Size = new System.Drawing.Size(170, 21);
            this.comboModes.TabIndex = 3;
            this.comboModes.SelectedIndexChanged += new System.EventHandler(this.comboModes_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(177, 11);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(0, 6, 0, 0);
            this.label2.Size = new System.Drawing.Size(40, 19);
            this.label2.TabIndex = 2;
            this.label2.Text = "Mode: ";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.renderTiles);
            this.splitContainer1.Panel1.Controls.Add(this.vsbOffset);
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.txtCustom);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(912, 633);
            this.splitContainer1.SplitterDistance = 634;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 5;
            // 
            // txtCustom
            // 
            this.txtCustom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtCustom.Location = new System.Drawing.Point(0, 0);
            this.txtCustom.Multiline = true;
            this.txtCustom.Name = "txtCustom";
            this.txtCustom.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtCustom.Size = new System.Drawing.Size(269, 629);
            this.txtCustom.TabIndex = 0;
            this.txtCustom.WordWrap = false;
            this.txtCustom.TextChanged += new System.EventHandler(this.txtCustom_TextChanged);
            // 
            // TilesViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(912, 633);
            this.Controls.Add(this.splitContainer1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TilesViewer";
            this.Text = "Tiles";
            this.DockStateChanged += new System.EventHandler(this.TilesViewer_DockStateChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private RenderPanel renderTiles;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboMemTypes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboModes;
        private System.Windows.Forms.VScrollBar vsbOffset;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPosition;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label4;
        private Marmelade.Util.TrackBarEx trkOffset;
        private System.Windows.Forms.Panel panel1;
        private RenderPanel paletteViewer;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox txtCustom;
        private System.Windows.Forms.CheckBox chkEdit;
    }
}
