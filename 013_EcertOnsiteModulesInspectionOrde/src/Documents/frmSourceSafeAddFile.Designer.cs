namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    partial class frmSourceSafeAddFile
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnSourceSafeAddFile_OK = new System.Windows.Forms.Button();
            this.btnSourceSafeAddFile_Cancel = new System.Windows.Forms.Button();
            this.lblSystemfileart = new System.Windows.Forms.Label();
            this.btnAddDocument_FileAuswahl = new System.Windows.Forms.Button();
            this.lblFile = new System.Windows.Forms.Label();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblBetreff = new System.Windows.Forms.Label();
            this.lblAnmerkung = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.lblDocumentWebStatusWithEmpty = new System.Windows.Forms.Label();
            this.cmbSourceSafeEditFile_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.txtSourceSafeAddFile_Name = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.txtSourceSafeAddFile_Anmerkung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.dtpSourceSafeAddFile_BetreffDatum = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.cmbSystemfileart_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.txtSourceSafeAddFile_Subject = new Ecert.Onsite.UI.Controls.MidetecTextBox();
            this.chkSourceSafeAddFile_FilenameAsSubject = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
            this.pnlBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnSourceSafeAddFile_OK);
            this.pnlBottom.Controls.Add(this.btnSourceSafeAddFile_Cancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 281);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(563, 45);
            this.pnlBottom.TabIndex = 13;
            // 
            // btnSourceSafeAddFile_OK
            // 
            this.btnSourceSafeAddFile_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSourceSafeAddFile_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSourceSafeAddFile_OK.Location = new System.Drawing.Point(337, 10);
            this.btnSourceSafeAddFile_OK.Name = "btnSourceSafeAddFile_OK";
            this.btnSourceSafeAddFile_OK.Size = new System.Drawing.Size(104, 23);
            this.btnSourceSafeAddFile_OK.TabIndex = 8;
            this.btnSourceSafeAddFile_OK.Text = "OK";
            this.btnSourceSafeAddFile_OK.Click += new System.EventHandler(this.btnEditDocumentDetails_OK_Click);
            // 
            // btnSourceSafeAddFile_Cancel
            // 
            this.btnSourceSafeAddFile_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSourceSafeAddFile_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSourceSafeAddFile_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSourceSafeAddFile_Cancel.Location = new System.Drawing.Point(447, 10);
            this.btnSourceSafeAddFile_Cancel.Name = "btnSourceSafeAddFile_Cancel";
            this.btnSourceSafeAddFile_Cancel.Size = new System.Drawing.Size(104, 23);
            this.btnSourceSafeAddFile_Cancel.TabIndex = 9;
            this.btnSourceSafeAddFile_Cancel.Text = "Cancel";
            this.btnSourceSafeAddFile_Cancel.Click += new System.EventHandler(this.btnEditDocumentDetails_Cancel_Click);
            // 
            // lblSystemfileart
            // 
            this.lblSystemfileart.AutoSize = true;
            this.lblSystemfileart.Location = new System.Drawing.Point(12, 37);
            this.lblSystemfileart.Name = "lblSystemfileart";
            this.lblSystemfileart.Size = new System.Drawing.Size(43, 13);
            this.lblSystemfileart.TabIndex = 3;
            this.lblSystemfileart.Text = "file type";
            this.lblSystemfileart.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAddDocument_FileAuswahl
            // 
            this.btnAddDocument_FileAuswahl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddDocument_FileAuswahl.Location = new System.Drawing.Point(417, 7);
            this.btnAddDocument_FileAuswahl.Name = "btnAddDocument_FileAuswahl";
            this.btnAddDocument_FileAuswahl.Size = new System.Drawing.Size(28, 21);
            this.btnAddDocument_FileAuswahl.TabIndex = 2;
            this.btnAddDocument_FileAuswahl.Text = "...";
            this.btnAddDocument_FileAuswahl.Click += new System.EventHandler(this.btnAddDocument_FileAuswahl_Click);
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(12, 12);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(20, 13);
            this.lblFile.TabIndex = 0;
            this.lblFile.Text = "file";
            this.lblFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblDate
            // 
            this.lblDate.AutoSize = true;
            this.lblDate.Location = new System.Drawing.Point(12, 92);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(28, 13);
            this.lblDate.TabIndex = 7;
            this.lblDate.Text = "date";
            this.lblDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblBetreff
            // 
            this.lblBetreff.AutoSize = true;
            this.lblBetreff.Location = new System.Drawing.Point(12, 116);
            this.lblBetreff.Name = "lblBetreff";
            this.lblBetreff.Size = new System.Drawing.Size(41, 13);
            this.lblBetreff.TabIndex = 9;
            this.lblBetreff.Text = "subject";
            this.lblBetreff.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblAnmerkung
            // 
            this.lblAnmerkung.AutoSize = true;
            this.lblAnmerkung.Location = new System.Drawing.Point(12, 152);
            this.lblAnmerkung.Name = "lblAnmerkung";
            this.lblAnmerkung.Size = new System.Drawing.Size(50, 13);
            this.lblAnmerkung.TabIndex = 11;
            this.lblAnmerkung.Text = "comment";
            this.lblAnmerkung.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // openFileDialog
            // 
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.openFileDialog_FileOk);
            // 
            // lblDocumentWebStatusWithEmpty
            // 
            this.lblDocumentWebStatusWithEmpty.AutoSize = true;
            this.lblDocumentWebStatusWithEmpty.Location = new System.Drawing.Point(12, 64);
            this.lblDocumentWebStatusWithEmpty.Name = "lblDocumentWebStatusWithEmpty";
            this.lblDocumentWebStatusWithEmpty.Size = new System.Drawing.Size(35, 13);
            this.lblDocumentWebStatusWithEmpty.TabIndex = 5;
            this.lblDocumentWebStatusWithEmpty.Text = "status";
            this.lblDocumentWebStatusWithEmpty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbSourceSafeEditFile_Bezeichnung
            // 
            this.cmbSourceSafeEditFile_Bezeichnung.DataItemMember = "STDokumentpruefstatus";
            this.cmbSourceSafeEditFile_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbSourceSafeEditFile_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSourceSafeEditFile_Bezeichnung.Location = new System.Drawing.Point(80, 61);
            this.cmbSourceSafeEditFile_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbSourceSafeEditFile_Bezeichnung.Name = "cmbSourceSafeEditFile_Bezeichnung";
            this.cmbSourceSafeEditFile_Bezeichnung.ObjektProperties.Attribut = "DocumentWebStatus";
            this.cmbSourceSafeEditFile_Bezeichnung.ObjektProperties.ObjektName = "SourceSafeEditFile";
            this.cmbSourceSafeEditFile_Bezeichnung.Size = new System.Drawing.Size(332, 21);
            this.cmbSourceSafeEditFile_Bezeichnung.TabIndex = 4;
            this.cmbSourceSafeEditFile_Bezeichnung.Tag = "SourceSafeEditFile_DocumentWebStatus";
            this.cmbSourceSafeEditFile_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbSourceSafeEditFile_Bezeichnung.ValueMember = "PK_ST";
            // 
            // txtSourceSafeAddFile_Name
            // 
            this.txtSourceSafeAddFile_Name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSourceSafeAddFile_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSourceSafeAddFile_Name.Enabled = false;
            this.txtSourceSafeAddFile_Name.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSourceSafeAddFile_Name.Location = new System.Drawing.Point(81, 8);
            this.txtSourceSafeAddFile_Name.Margin = new System.Windows.Forms.Padding(2);
            this.txtSourceSafeAddFile_Name.Name = "txtSourceSafeAddFile_Name";
            this.txtSourceSafeAddFile_Name.ObjektProperties.Attribut = "Name";
            this.txtSourceSafeAddFile_Name.ObjektProperties.ObjektName = "SourceSafeAddFile";
            this.txtSourceSafeAddFile_Name.Size = new System.Drawing.Size(332, 20);
            this.txtSourceSafeAddFile_Name.TabIndex = 1;
            this.txtSourceSafeAddFile_Name.TabStop = false;
            // 
            // txtSourceSafeAddFile_Anmerkung
            // 
            this.txtSourceSafeAddFile_Anmerkung.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSourceSafeAddFile_Anmerkung.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSourceSafeAddFile_Anmerkung.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSourceSafeAddFile_Anmerkung.Location = new System.Drawing.Point(80, 152);
            this.txtSourceSafeAddFile_Anmerkung.Margin = new System.Windows.Forms.Padding(2);
            this.txtSourceSafeAddFile_Anmerkung.Multiline = true;
            this.txtSourceSafeAddFile_Anmerkung.Name = "txtSourceSafeAddFile_Anmerkung";
            this.txtSourceSafeAddFile_Anmerkung.ObjektProperties.Attribut = "Anmerkung";
            this.txtSourceSafeAddFile_Anmerkung.ObjektProperties.ObjektName = "SourceSafeAddFile";
            this.txtSourceSafeAddFile_Anmerkung.Size = new System.Drawing.Size(471, 117);
            this.txtSourceSafeAddFile_Anmerkung.TabIndex = 7;
            // 
            // dtpSourceSafeAddFile_BetreffDatum
            // 
            this.dtpSourceSafeAddFile_BetreffDatum.Checked = false;
            this.dtpSourceSafeAddFile_BetreffDatum.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSourceSafeAddFile_BetreffDatum.Location = new System.Drawing.Point(81, 88);
            this.dtpSourceSafeAddFile_BetreffDatum.Name = "dtpSourceSafeAddFile_BetreffDatum";
            this.dtpSourceSafeAddFile_BetreffDatum.ObjektProperties.Attribut = "BetreffDatum";
            this.dtpSourceSafeAddFile_BetreffDatum.ObjektProperties.ObjektName = "SourceSafeAddFile";
            this.dtpSourceSafeAddFile_BetreffDatum.Size = new System.Drawing.Size(110, 20);
            this.dtpSourceSafeAddFile_BetreffDatum.TabIndex = 5;
            this.dtpSourceSafeAddFile_BetreffDatum.ValueOrNull = null;
            // 
            // cmbSystemfileart_Bezeichnung
            // 
            this.cmbSystemfileart_Bezeichnung.DataItemMember = "STSystemfileart";
            this.cmbSystemfileart_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbSystemfileart_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSystemfileart_Bezeichnung.Location = new System.Drawing.Point(81, 34);
            this.cmbSystemfileart_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbSystemfileart_Bezeichnung.Name = "cmbSystemfileart_Bezeichnung";
            this.cmbSystemfileart_Bezeichnung.ObjektProperties.Attribut = "Systemfileart";
            this.cmbSystemfileart_Bezeichnung.ObjektProperties.ObjektName = "SourceSafeAddFile";
            this.cmbSystemfileart_Bezeichnung.Size = new System.Drawing.Size(332, 21);
            this.cmbSystemfileart_Bezeichnung.TabIndex = 3;
            this.cmbSystemfileart_Bezeichnung.Tag = "AddDocument_Systemfileart";
            this.cmbSystemfileart_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbSystemfileart_Bezeichnung.ValueMember = "PK_ST";
            // 
            // txtSourceSafeAddFile_Subject
            // 
            this.txtSourceSafeAddFile_Subject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSourceSafeAddFile_Subject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSourceSafeAddFile_Subject.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.txtSourceSafeAddFile_Subject.Location = new System.Drawing.Point(81, 114);
            this.txtSourceSafeAddFile_Subject.Margin = new System.Windows.Forms.Padding(2);
            this.txtSourceSafeAddFile_Subject.Multiline = true;
            this.txtSourceSafeAddFile_Subject.Name = "txtSourceSafeAddFile_Subject";
            this.txtSourceSafeAddFile_Subject.ObjektProperties.Attribut = "Subject";
            this.txtSourceSafeAddFile_Subject.ObjektProperties.ObjektName = "SourceSafeAddFile";
            this.txtSourceSafeAddFile_Subject.Size = new System.Drawing.Size(470, 32);
            this.txtSourceSafeAddFile_Subject.TabIndex = 6;
            // 
            // chkSourceSafeAddFile_FilenameAsSubject
            // 
            this.chkSourceSafeAddFile_FilenameAsSubject.AutoSize = true;
            this.chkSourceSafeAddFile_FilenameAsSubject.Location = new System.Drawing.Point(207, 91);
            this.chkSourceSafeAddFile_FilenameAsSubject.Name = "chkSourceSafeAddFile_FilenameAsSubject";
            this.chkSourceSafeAddFile_FilenameAsSubject.Size = new System.Drawing.Size(127, 17);
            this.chkSourceSafeAddFile_FilenameAsSubject.TabIndex = 14;
            this.chkSourceSafeAddFile_FilenameAsSubject.Text = "Dateiname als Betreff";
            this.chkSourceSafeAddFile_FilenameAsSubject.UseVisualStyleBackColor = true;
            this.chkSourceSafeAddFile_FilenameAsSubject.CheckedChanged += new System.EventHandler(this.chkSourceSafeAddFile_FilenameAsSubject_CheckedChanged);
            // 
            // frmSourceSafeAddFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(563, 326);
            this.Controls.Add(this.chkSourceSafeAddFile_FilenameAsSubject);
            this.Controls.Add(this.lblDocumentWebStatusWithEmpty);
            this.Controls.Add(this.cmbSourceSafeEditFile_Bezeichnung);
            this.Controls.Add(this.lblAnmerkung);
            this.Controls.Add(this.lblBetreff);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.txtSourceSafeAddFile_Name);
            this.Controls.Add(this.btnAddDocument_FileAuswahl);
            this.Controls.Add(this.lblSystemfileart);
            this.Controls.Add(this.txtSourceSafeAddFile_Anmerkung);
            this.Controls.Add(this.dtpSourceSafeAddFile_BetreffDatum);
            this.Controls.Add(this.cmbSystemfileart_Bezeichnung);
            this.Controls.Add(this.txtSourceSafeAddFile_Subject);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "frmSourceSafeAddFile";
            this.Text = "Add document";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAddDocument_FormClosing);
            this.pnlBottom.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnSourceSafeAddFile_OK;
        private System.Windows.Forms.Button btnSourceSafeAddFile_Cancel;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSourceSafeAddFile_Subject;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbSystemfileart_Bezeichnung;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSourceSafeAddFile_BetreffDatum;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSourceSafeAddFile_Anmerkung;
        private System.Windows.Forms.Label lblSystemfileart;
        private System.Windows.Forms.Button btnAddDocument_FileAuswahl;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSourceSafeAddFile_Name;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.Label lblBetreff;
        private System.Windows.Forms.Label lblAnmerkung;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbSourceSafeEditFile_Bezeichnung;
        private System.Windows.Forms.Label lblDocumentWebStatusWithEmpty;
        private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeAddFile_FilenameAsSubject;
    }
}
