namespace Marmelade.Tools.Disassembler
{
    partial class CPUFindResultForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listFind = new BrightIdeasSoftware.FastObjectListView();
            this.olvAddr = new BrightIdeasSoftware.OLVColumn();
            this.olvType = new BrightIdeasSoftware.OLVColumn();
            this.olvText = new BrightIdeasSoftware.OLVColumn();
            ((System.ComponentModel.ISupportInitialize)(this.listFind)).BeginInit();
            this.SuspendLayout();
            // 
            // listFind
            // 
            this.listFind.AllColumns.Add(this.olvAddr);
            this.listFind.AllColumns.Add(this.olvType);
            this.listFind.AllColumns.Add(this.olvText);
            this.listFind.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvAddr,
            this.olvType,
            this.olvText});
            this.listFind.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listFind.FullRowSelect = true;
            this.listFind.GridLines = true;
            this.listFind.HideSelection = false;
            this.listFind.Location = new System.Drawing.Point(0, 0);
            this.listFind.Name = "listFind";
            this.listFind.ShowGroups = false;
            this.listFind.Size = new System.Drawing.Size(1052, 405);
            this.listFind.TabIndex = 0;
            this.listFind.UseCompatibleStateImageBehavior = false;
            this.listFind.View = System.Windows.Forms.View.Details;
            this.listFind.VirtualMode = true;
            this.listFind.SelectedIndexChanged += new System.EventHandler(this.listFind_SelectedIndexChanged);
            // 
            // olvAddr
            // 
            this.olvAddr.AspectName = "Position";
            this.olvAddr.AspectToStringFormat = "{0,6:X6}";
            this.olvAddr.Text = "Position";
            this.olvAddr.Width = 80;
            // 
            // olvType
            // 
            this.olvType.AspectName = "Type";
            this.olvType.Text = "Type";
            this.olvType.Width = 106;
            // 
            // olvText
            // 
            this.olvText.AspectName = "Line";
            this.olvText.Text = "Text";
            this.olvText.Width = 168;
            // 
            // CPUFindResultForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1052, 405);
            this.Controls.Add(this.listFind);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CPUFindResultForm";
            this.Text = "CPUFindResultForm";
            ((System.ComponentModel.ISupportInitialize)(this.listFind)).EndInit();
            this.ResumeLayout(false);
        }

        private BrightIdeasSoftware.FastObjectListView listFind;
        private BrightIdeasSoftware.OLVColumn olvAddr;
        private BrightIdeasSoftware.OLVColumn olvType;
        private BrightIdeasSoftware.OLVColumn olvText;
    }
}
