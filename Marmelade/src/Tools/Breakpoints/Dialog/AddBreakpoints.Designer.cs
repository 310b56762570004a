namespace Marmelade.Tools.Breakpoints.Dialog
{
    partial class AddBreakpoints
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
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMemory        = new System.Windows.Forms.Label();
            this.comboMemory        = new System.Windows.Forms.ComboBox();
            this.labelStart         = new System.Windows.Forms.Label();
            this.textStart          = new System.Windows.Forms.TextBox();
            this.labelEnd           = new System.Windows.Forms.Label();
            this.textEnd            = new System.Windows.Forms.TextBox();
            this.checkExec          = new System.Windows.Forms.CheckBox();
            this.checkRead          = new System.Windows.Forms.CheckBox();
            this.checkWrite         = new System.Windows.Forms.CheckBox();
            this.buttonOK           = new System.Windows.Forms.Button();
            this.buttonCancel       = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelMemory
            // 
            this.labelMemory.AutoSize   = true;
            this.labelMemory.Location   = new System.Drawing.Point( 12, 15 );
            this.labelMemory.Name       = "labelMemory";
            this.labelMemory.Size       = new System.Drawing.Size( 44, 13 );
            this.labelMemory.TabIndex   = 0;
            this.labelMemory.Text       = "Memory";
            // 
            // comboMemory
            // 
            this.comboMemory.DropDownStyle  = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboMemory.Location       = new System.Drawing.Point( 90, 12 );
            this.comboMemory.Name           = "comboMemory";
            this.comboMemory.Size           = new System.Drawing.Size( 170, 21 );
            this.comboMemory.TabIndex       = 1;
            // 
            // labelStart
            // 
            this.labelStart.AutoSize    = true;
            this.labelStart.Location    = new System.Drawing.Point( 12, 45 );
            this.labelStart.Name        = "labelStart";
            this.labelStart.Size        = new System.Drawing.Size( 72, 13 );
            this.labelStart.TabIndex    = 2;
            this.labelStart.Text        = "Start (hex)";
            // 
            // textStart
            // 
            this.textStart.Location     = new System.Drawing.Point( 90, 42 );
            this.textStart.Name         = "textStart";
            this.textStart.Size         = new System.Drawing.Size( 170, 20 );
            this.textStart.TabIndex     = 3;
            // 
            // labelEnd
            // 
            this.labelEnd.AutoSize      = true;
            this.labelEnd.Location      = new System.Drawing.Point( 12, 75 );
            this.labelEnd.Name          = "labelEnd";
            this.labelEnd.Size          = new System.Drawing.Size( 69, 13 );
            this.labelEnd.TabIndex      = 4;
            this.labelEnd.Text          = "End (hex)";
            // 
            // textEnd
            // 
            this.textEnd.Location       = new System.Drawing.Point( 90, 72 );
            this.textEnd.Name           = "textEnd";
            this.textEnd.Size           = new System.Drawing.Size( 170, 20 );
            this.textEnd.TabIndex       = 5;
            // 
            // checkExec
            // 
            this.checkExec.AutoSize     = true;
            this.checkExec.Checked      = true;
            this.checkExec.Location     = new System.Drawing.Point( 90, 102 );
            this.checkExec.Name         = "checkExec";
            this.checkExec.Size         = new System.Drawing.Size( 50, 17 );
            this.checkExec.TabIndex     = 6;
            this.checkExec.Text         = "Exec";
            // 
            // checkRead
            // 
            this.checkRead.AutoSize     = true;
            this.checkRead.Location     = new System.Drawing.Point( 146, 102 );
            this.checkRead.Name         = "checkRead";
            this.checkRead.Size         = new System.Drawing.Size( 52, 17 );
            this.checkRead.TabIndex     = 7;
            this.checkRead.Text         = "Read";
            // 
            // checkWrite
            // 
            this.checkWrite.AutoSize    = true;
            this.checkWrite.Location    = new System.Drawing.Point( 204, 102 );
            this.checkWrite.Name        = "checkWrite";
            this.checkWrite.Size        = new System.Drawing.Size( 56, 17 );
            this.checkWrite.TabIndex    = 8;
            this.checkWrite.Text        = "Write";
            // 
            // buttonOK
            // 
            this.buttonOK.Location      = new System.Drawing.Point( 104, 132 );
            this.buttonOK.Name          = "buttonOK";
            this.buttonOK.Size          = new System.Drawing.Size( 75, 23 );
            this.buttonOK.TabIndex      = 9;
            this.buttonOK.Text          = "OK";
            this.buttonOK.Click         += new System.EventHandler( this.buttonOK_Click );
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult  = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location      = new System.Drawing.Point( 185, 132 );
            this.buttonCancel.Name          = "buttonCancel";
            this.buttonCancel.Size          = new System.Drawing.Size( 75, 23 );
            this.buttonCancel.TabIndex      = 10;
            this.buttonCancel.Text          = "Cancel";
            // 
            // AddBreakpoints
            // 
            this.AcceptButton           = this.buttonOK;
            this.AutoScaleDimensions    = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode          = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton           = this.buttonCancel;
            this.ClientSize             = new System.Drawing.Size( 272, 167 );
            this.Controls.Add( this.labelMemory );
            this.Controls.Add( this.comboMemory );
            this.Controls.Add( this.labelStart );
            this.Controls.Add( this.textStart );
            this.Controls.Add( this.labelEnd );
            this.Controls.Add( this.textEnd );
            this.Controls.Add( this.checkExec );
            this.Controls.Add( this.checkRead );
            this.Controls.Add( this.checkWrite );
            this.Controls.Add( this.buttonOK );
            this.Controls.Add( this.buttonCancel );
            this.FormBorderStyle        = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox            = false;
            this.MinimizeBox            = false;
            this.Name                   = "AddBreakpoints";
            this.ShowInTaskbar          = false;
            this.StartPosition          = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text                   = "Add breakpoint";
            this.VisibleChanged         += new System.EventHandler( this.AddBreakpoints_VisibleChanged );
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelMemory;
        private System.Windows.Forms.ComboBox comboMemory;
        private System.Windows.Forms.Label labelStart;
        private System.Windows.Forms.TextBox textStart;
        private System.Windows.Forms.Label labelEnd;
        private System.Windows.Forms.TextBox textEnd;
        private System.Windows.Forms.CheckBox checkExec;
        private System.Windows.Forms.CheckBox checkRead;
        private System.Windows.Forms.CheckBox checkWrite;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
    }
}
