namespace Marmelade.Tools.Rewinder
{
    public partial class RewinderBar
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.trackRewinder = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this.trackRewinder)).BeginInit();
            this.SuspendLayout();
            //
            // trackRewinder
            //
            this.trackRewinder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackRewinder.Location = new System.Drawing.Point(0, 0);
            this.trackRewinder.MinimumSize = new System.Drawing.Size(215, 20);
            this.trackRewinder.Name = "trackRewinder";
            this.trackRewinder.Size = new System.Drawing.Size(215, 20);
            this.trackRewinder.TabIndex = 0;
            this.trackRewinder.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackRewinder.Scroll += new System.EventHandler(this.trackRewinder_Scroll);
            this.trackRewinder.Enter += new System.EventHandler(this.trackRewinder_Enter);
            this.trackRewinder.Leave += new System.EventHandler(this.trackRewinder_Leave);
            //
            // RewinderBar
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.trackRewinder);
            this.MinimumSize = new System.Drawing.Size(215, 16);
            this.Name = "RewinderBar";
            this.Size = new System.Drawing.Size(215, 16);
            ((System.ComponentModel.ISupportInitialize)(this.trackRewinder)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TrackBar trackRewinder;
    }
}
