namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    partial class DocumentsSplit
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.PanelLinkedDocuments = new System.Windows.Forms.Panel();
            this.lblKontrolleDokumente_LinkedDokumente = new System.Windows.Forms.Label();
            this.PanelKzaDocuments = new System.Windows.Forms.Panel();
            this.lblKontrolleDokumente_Dokumente = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.PanelLinkedDocuments);
            this.splitContainer1.Panel1.Controls.Add(this.lblKontrolleDokumente_LinkedDokumente);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.PanelKzaDocuments);
            this.splitContainer1.Panel2.Controls.Add(this.lblKontrolleDokumente_Dokumente);
            this.splitContainer1.Size = new System.Drawing.Size(888, 534);
            this.splitContainer1.SplitterDistance = 251;
            this.splitContainer1.TabIndex = 0;
            // 
            // PanelLinkedDocuments
            // 
            this.PanelLinkedDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelLinkedDocuments.Location = new System.Drawing.Point(0, 23);
            this.PanelLinkedDocuments.Name = "PanelLinkedDocuments";
            this.PanelLinkedDocuments.Size = new System.Drawing.Size(888, 228);
            this.PanelLinkedDocuments.TabIndex = 0;
            // 
            // lblKontrolleDokumente_LinkedDokumente
            // 
            this.lblKontrolleDokumente_LinkedDokumente.AutoSize = true;
            this.lblKontrolleDokumente_LinkedDokumente.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblKontrolleDokumente_LinkedDokumente.Location = new System.Drawing.Point(0, 0);
            this.lblKontrolleDokumente_LinkedDokumente.Margin = new System.Windows.Forms.Padding(5);
            this.lblKontrolleDokumente_LinkedDokumente.Name = "lblKontrolleDokumente_LinkedDokumente";
            this.lblKontrolleDokumente_LinkedDokumente.Padding = new System.Windows.Forms.Padding(5);
            this.lblKontrolleDokumente_LinkedDokumente.Size = new System.Drawing.Size(71, 23);
            this.lblKontrolleDokumente_LinkedDokumente.TabIndex = 1;
            this.lblKontrolleDokumente_LinkedDokumente.Text = "Documents";
            // 
            // PanelKzaDocuments
            // 
            this.PanelKzaDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelKzaDocuments.Location = new System.Drawing.Point(0, 23);
            this.PanelKzaDocuments.Name = "PanelKzaDocuments";
            this.PanelKzaDocuments.Size = new System.Drawing.Size(888, 256);
            this.PanelKzaDocuments.TabIndex = 0;
            // 
            // lblKontrolleDokumente_Dokumente
            // 
            this.lblKontrolleDokumente_Dokumente.AutoSize = true;
            this.lblKontrolleDokumente_Dokumente.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblKontrolleDokumente_Dokumente.Location = new System.Drawing.Point(0, 0);
            this.lblKontrolleDokumente_Dokumente.Margin = new System.Windows.Forms.Padding(5);
            this.lblKontrolleDokumente_Dokumente.Name = "lblKontrolleDokumente_Dokumente";
            this.lblKontrolleDokumente_Dokumente.Padding = new System.Windows.Forms.Padding(5);
            this.lblKontrolleDokumente_Dokumente.Size = new System.Drawing.Size(71, 23);
            this.lblKontrolleDokumente_Dokumente.TabIndex = 2;
            this.lblKontrolleDokumente_Dokumente.Text = "Documents";
            // 
            // DocumentsSplit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "DocumentsSplit";
            this.Size = new System.Drawing.Size(888, 534);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel PanelLinkedDocuments;
        private System.Windows.Forms.Label lblKontrolleDokumente_LinkedDokumente;
        private System.Windows.Forms.Panel PanelKzaDocuments;
        private System.Windows.Forms.Label lblKontrolleDokumente_Dokumente;
    }
}
