namespace Marmelade.Tools.Tiles
{
    public partial class TilesMapViewer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.renderPanel = new Marmelade.RenderPanel();
            this.imageRenderer1 = new BrightIdeasSoftware.ImageRenderer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblMap = new System.Windows.Forms.Label();
            this.comboMap = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // renderPanel
            // 
            this.renderPanel.BackColor = System.Drawing.SystemColors.Desktop;
            this.renderPanel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.renderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.renderPanel.Location = new System.Drawing.Point(0, 42);
            this.renderPanel.Name = "renderPanel";
            this.renderPanel.Size = new System.Drawing.Size(518, 479);
            this.renderPanel.TabIndex = 1;
            this.renderPanel.TabStop = true;                
            this.renderPanel.Enter += new System.EventHandler(this.renderPanel_Enter);       
            this.renderPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.renderPanel_MouseDown);
            this.renderPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.renderPanel_MouseMove);
            this.renderPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.renderPanel_MouseUp);      

            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.lblMap);
            this.panel1.Controls.Add(this.comboMap);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(658, 42);
            this.panel1.TabIndex = 2;
            // 
            // lblMap
            // 
            this.lblMap.AutoSize = true;
            this.lblMap.Location = new System.Drawing.Point(12, 13);
            this.lblMap.Name = "lblMap";
            this.lblMap.Size = new System.Drawing.Size(31, 13);
            this.lblMap.TabIndex = 1;
            this.lblMap.Text = "Map:";
            // 
            // comboMap
            // 
            this.comboMap.FormattingEnabled = true;
            this.comboMap.Location = new System.Drawing.Point(49, 10);
            this.comboMap.Name = "comboMap";
            this.comboMap.Size = new System.Drawing.Size(121, 21);
            this.comboMap.TabIndex = 0;
            this.comboMap.SelectedIndexChanged += new System.EventHandler(this.comboMap_SelectedIndexChanged);

            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(518, 42);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(140, 479);
            this.panel2.TabIndex = 3;
            // 
            // timer
            // 
            this.timer.Enabled = true;
            this.timer.Interval = 2000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // TilesMapViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(658, 521);
            this.Controls.Add(this.renderPanel);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "TilesMapViewer";
            this.Text = "TilesMapViewer";
            this.VisibleChanged += new System.EventHandler(this.TilesMapViewer_VisibleChanged);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private BrightIdeasSoftware.ImageRenderer imageRenderer1;
        private Marmelade.RenderPanel renderPanel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblMap;
        private System.Windows.Forms.ComboBox comboMap;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Timer timer;
    }
}
