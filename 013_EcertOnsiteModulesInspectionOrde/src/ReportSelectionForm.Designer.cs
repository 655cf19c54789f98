namespace Ecert.Onsite.Modules.InspectionOrder {
    partial class ReportSelectionForm {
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
            this.grdReports = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpParameters = new Infragistics.Win.Misc.UltraGroupBox();
            this.ParameterPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.grpAvailableReports = new Infragistics.Win.Misc.UltraGroupBox();
            this.ultraTouchProvider = new Infragistics.Win.Touch.UltraTouchProvider(this.components);
            this.btnExportDatasource = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.grdReports)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpParameters)).BeginInit();
            this.grpParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpAvailableReports)).BeginInit();
            this.grpAvailableReports.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // grdReports
            // 
            this.grdReports.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            this.grdReports.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.grdReports.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.grdReports.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdReports.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdReports.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdReports.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.grdReports.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.grdReports.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdReports.Location = new System.Drawing.Point(2, 18);
            this.grdReports.Name = "grdReports";
            this.grdReports.Size = new System.Drawing.Size(376, 282);
            this.grdReports.TabIndex = 0;
            this.grdReports.Text = "ecUltraGrid1";
            this.grdReports.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.ecUltraGrid1_BeforeEnterEditMode);
            this.grdReports.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.ecUltraGrid1_DoubleClickRow);
            this.grdReports.AfterRowActivate += new System.EventHandler(this.ecUltraGrid1_AfterRowActivate);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.Location = new System.Drawing.Point(572, 322);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(653, 322);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // grpParameters
            // 
            this.grpParameters.Controls.Add(this.ParameterPanel);
            this.grpParameters.Location = new System.Drawing.Point(385, 0);
            this.grpParameters.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.grpParameters.Name = "grpParameters";
            this.grpParameters.Size = new System.Drawing.Size(328, 302);
            this.grpParameters.TabIndex = 4;
            this.grpParameters.Text = "Parameters";
            this.grpParameters.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
            // 
            // ParameterPanel
            // 
            this.ParameterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ParameterPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.ParameterPanel.Location = new System.Drawing.Point(2, 18);
            this.ParameterPanel.Name = "ParameterPanel";
            this.ParameterPanel.Size = new System.Drawing.Size(324, 282);
            this.ParameterPanel.TabIndex = 0;
            // 
            // grpAvailableReports
            // 
            this.grpAvailableReports.Controls.Add(this.grdReports);
            this.grpAvailableReports.Location = new System.Drawing.Point(0, 0);
            this.grpAvailableReports.Margin = new System.Windows.Forms.Padding(0);
            this.grpAvailableReports.Name = "grpAvailableReports";
            this.grpAvailableReports.Size = new System.Drawing.Size(380, 302);
            this.grpAvailableReports.TabIndex = 5;
            this.grpAvailableReports.Text = "Available reports";
            this.grpAvailableReports.ViewStyle = Infragistics.Win.Misc.GroupBoxViewStyle.Office2007;
            // 
            // ultraTouchProvider
            // 
            this.ultraTouchProvider.ContainingControl = this;
            // 
            // btnExportDatasource
            // 
            this.btnExportDatasource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExportDatasource.Location = new System.Drawing.Point(14, 322);
            this.btnExportDatasource.Name = "btnExportDatasource";
            this.btnExportDatasource.Size = new System.Drawing.Size(120, 23);
            this.btnExportDatasource.TabIndex = 6;
            this.btnExportDatasource.Text = "Export datasource";
            this.btnExportDatasource.UseVisualStyleBackColor = true;
            this.btnExportDatasource.Visible = false;
            this.btnExportDatasource.Click += new System.EventHandler(this.btnExportDatasource_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.grpAvailableReports);
            this.flowLayoutPanel1.Controls.Add(this.grpParameters);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(12, 12);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(716, 304);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // ReportSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(737, 354);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.btnExportDatasource);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReportSelectionForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select report";
            ((System.ComponentModel.ISupportInitialize)(this.grdReports)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grpParameters)).EndInit();
            this.grpParameters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpAvailableReports)).EndInit();
            this.grpAvailableReports.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Ecert.Onsite.UI.Controls.ECUltraGrid grdReports;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private Infragistics.Win.Misc.UltraGroupBox grpParameters;
        private System.Windows.Forms.FlowLayoutPanel ParameterPanel;
        private Infragistics.Win.Misc.UltraGroupBox grpAvailableReports;
        private Infragistics.Win.Touch.UltraTouchProvider ultraTouchProvider;
        private System.Windows.Forms.Button btnExportDatasource;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
