namespace Ecert.Onsite.Modules.InspectionOrder
{
    partial class SelectOrderForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectOrderForm));
            this.ImgGrid = new System.Windows.Forms.ImageList(this.components);
            this.btnCancel = new System.Windows.Forms.Button();
            this.cbxLanguage = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblLanguage = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.lblProgressUpdatingView = new System.Windows.Forms.Label();
            this.lblProgressDownloadingOrders = new System.Windows.Forms.Label();
            this.lblProgressInspectors = new System.Windows.Forms.Label();
            this.ProgressRollerInspectors = new Ecert.Onsite.UI.Controls.ECProgressRoller();
            this.lblInspectorWarning = new System.Windows.Forms.Label();
            this.lblInspector = new System.Windows.Forms.Label();
            this.cbxInspectors = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.grdInspectionOrders = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.ProgressPanel = new Ecert.Onsite.UI.Controls.ECProgressPanel();
            this.ultraTouchProvider = new Infragistics.Win.Touch.UltraTouchProvider(this.components);
            this.lblCannotCheckoutFreieFristen = new System.Windows.Forms.Label();
            this.imageList3 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.grdInspectionOrders)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // ImgGrid
            // 
            this.ImgGrid.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImgGrid.ImageStream")));
            this.ImgGrid.TransparentColor = System.Drawing.Color.Transparent;
            this.ImgGrid.Images.SetKeyName(0, "CheckedIn");
            this.ImgGrid.Images.SetKeyName(1, "CheckedOut");
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(680, 520);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 28;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // cbxLanguage
            // 
            this.cbxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxLanguage.FormattingEnabled = true;
            this.cbxLanguage.Location = new System.Drawing.Point(114, 34);
            this.cbxLanguage.Name = "cbxLanguage";
            this.cbxLanguage.Size = new System.Drawing.Size(289, 21);
            this.cbxLanguage.TabIndex = 30;
            this.cbxLanguage.UseDelFlagAdapter = false;
            // 
            // lblLanguage
            // 
            this.lblLanguage.AutoSize = true;
            this.lblLanguage.Location = new System.Drawing.Point(9, 36);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new System.Drawing.Size(50, 13);
            this.lblLanguage.TabIndex = 29;
            this.lblLanguage.Text = "Sprache:";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(599, 520);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 27;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblProgressUpdatingView
            // 
            this.lblProgressUpdatingView.AutoSize = true;
            this.lblProgressUpdatingView.Location = new System.Drawing.Point(605, 15);
            this.lblProgressUpdatingView.Name = "lblProgressUpdatingView";
            this.lblProgressUpdatingView.Size = new System.Drawing.Size(84, 13);
            this.lblProgressUpdatingView.TabIndex = 25;
            this.lblProgressUpdatingView.Text = "Updating view...";
            this.lblProgressUpdatingView.Visible = false;
            // 
            // lblProgressDownloadingOrders
            // 
            this.lblProgressDownloadingOrders.AutoSize = true;
            this.lblProgressDownloadingOrders.Location = new System.Drawing.Point(605, 28);
            this.lblProgressDownloadingOrders.Name = "lblProgressDownloadingOrders";
            this.lblProgressDownloadingOrders.Size = new System.Drawing.Size(110, 13);
            this.lblProgressDownloadingOrders.TabIndex = 24;
            this.lblProgressDownloadingOrders.Text = "Downloading orders...";
            this.lblProgressDownloadingOrders.Visible = false;
            // 
            // lblProgressInspectors
            // 
            this.lblProgressInspectors.AutoSize = true;
            this.lblProgressInspectors.Location = new System.Drawing.Point(445, 24);
            this.lblProgressInspectors.Name = "lblProgressInspectors";
            this.lblProgressInspectors.Size = new System.Drawing.Size(115, 13);
            this.lblProgressInspectors.TabIndex = 23;
            this.lblProgressInspectors.Text = "Loading inspector list...";
            this.lblProgressInspectors.Visible = false;
            // 
            // ProgressRollerInspectors
            // 
            this.ProgressRollerInspectors.BackColor = System.Drawing.Color.Transparent;
            this.ProgressRollerInspectors.ControlType = default(Ecert.Onsite.UI.Controls.ControlTypeEnum);
            this.ProgressRollerInspectors.Location = new System.Drawing.Point(409, 15);
            this.ProgressRollerInspectors.Name = "ProgressRollerInspectors";
            this.ProgressRollerInspectors.Size = new System.Drawing.Size(30, 30);
            this.ProgressRollerInspectors.TabIndex = 22;
            this.ProgressRollerInspectors.Visible = false;
            // 
            // lblInspectorWarning
            // 
            this.lblInspectorWarning.AutoSize = true;
            this.lblInspectorWarning.Location = new System.Drawing.Point(605, 41);
            this.lblInspectorWarning.Name = "lblInspectorWarning";
            this.lblInspectorWarning.Size = new System.Drawing.Size(278, 13);
            this.lblInspectorWarning.TabIndex = 26;
            this.lblInspectorWarning.Text = "Only inspectors or inspector admins can download orders!";
            this.lblInspectorWarning.Visible = false;
            // 
            // lblInspector
            // 
            this.lblInspector.AutoSize = true;
            this.lblInspector.Location = new System.Drawing.Point(9, 10);
            this.lblInspector.Name = "lblInspector";
            this.lblInspector.Size = new System.Drawing.Size(54, 13);
            this.lblInspector.TabIndex = 19;
            this.lblInspector.Text = "Inspector:";
            // 
            // cbxInspectors
            // 
            this.cbxInspectors.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.cbxInspectors.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbxInspectors.FormattingEnabled = true;
            this.cbxInspectors.Location = new System.Drawing.Point(114, 7);
            this.cbxInspectors.Name = "cbxInspectors";
            this.cbxInspectors.Size = new System.Drawing.Size(289, 21);
            this.cbxInspectors.TabIndex = 18;
            this.cbxInspectors.UseDelFlagAdapter = false;
            this.cbxInspectors.SelectedIndexChanged += new System.EventHandler(this.cbxInspectors_SelectedIndexChanged);
            // 
            // grdInspectionOrders
            // 
            this.grdInspectionOrders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdInspectionOrders.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.grdInspectionOrders.DisplayLayout.ColumnChooserEnabled = Infragistics.Win.DefaultableBoolean.True;
            this.grdInspectionOrders.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdInspectionOrders.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdInspectionOrders.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.grdInspectionOrders.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            this.grdInspectionOrders.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.grdInspectionOrders.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.grdInspectionOrders.DisplayLayout.UseFixedHeaders = true;
            this.grdInspectionOrders.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.grdInspectionOrders.Location = new System.Drawing.Point(12, 61);
            this.grdInspectionOrders.Name = "grdInspectionOrders";
            this.grdInspectionOrders.Size = new System.Drawing.Size(743, 452);
            this.grdInspectionOrders.TabIndex = 20;
            this.grdInspectionOrders.Text = "ecUltraGrid1";
            this.grdInspectionOrders.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.grdInspectionOrders_BeforeEnterEditMode);
            this.grdInspectionOrders.ClickCell += new Infragistics.Win.UltraWinGrid.ClickCellEventHandler(this.grdInspectionOrders_ClickCell);
            // 
            // ProgressPanel
            // 
            this.ProgressPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ProgressPanel.Location = new System.Drawing.Point(12, 101);
            this.ProgressPanel.Name = "ProgressPanel";
            this.ProgressPanel.ProgressText = "Please wait...";
            this.ProgressPanel.Size = new System.Drawing.Size(743, 412);
            this.ProgressPanel.TabIndex = 21;
            // 
            // ultraTouchProvider
            // 
            this.ultraTouchProvider.ContainingControl = this;
            this.ultraTouchProvider.Enabled = false;
            // 
            // lblCannotCheckoutFreieFristen
            // 
            this.lblCannotCheckoutFreieFristen.AutoSize = true;
            this.lblCannotCheckoutFreieFristen.Location = new System.Drawing.Point(445, 42);
            this.lblCannotCheckoutFreieFristen.Name = "lblCannotCheckoutFreieFristen";
            this.lblCannotCheckoutFreieFristen.Size = new System.Drawing.Size(287, 13);
            this.lblCannotCheckoutFreieFristen.TabIndex = 31;
            this.lblCannotCheckoutFreieFristen.Text = "Cannot be checked out, because order as free action items";
            this.lblCannotCheckoutFreieFristen.Visible = false;
            // 
            // imageList3
            // 
            this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
            this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList3.Images.SetKeyName(0, "");
            // 
            // SelectOrderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(767, 555);
            this.Controls.Add(this.lblCannotCheckoutFreieFristen);
            this.Controls.Add(this.cbxLanguage);
            this.Controls.Add(this.lblLanguage);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblProgressUpdatingView);
            this.Controls.Add(this.lblProgressDownloadingOrders);
            this.Controls.Add(this.lblProgressInspectors);
            this.Controls.Add(this.ProgressRollerInspectors);
            this.Controls.Add(this.lblInspectorWarning);
            this.Controls.Add(this.lblInspector);
            this.Controls.Add(this.cbxInspectors);
            this.Controls.Add(this.grdInspectionOrders);
            this.Controls.Add(this.ProgressPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SelectOrderForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SelectOrderForm";
            ((System.ComponentModel.ISupportInitialize)(this.grdInspectionOrders)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblProgressUpdatingView;
        private System.Windows.Forms.Label lblProgressDownloadingOrders;
        private System.Windows.Forms.Label lblProgressInspectors;
        private Ecert.Onsite.UI.Controls.ECProgressRoller ProgressRollerInspectors;
        private Ecert.Onsite.UI.Controls.ECUltraGrid grdInspectionOrders;
        private System.Windows.Forms.ImageList ImgGrid;
        private System.Windows.Forms.Label lblInspectorWarning;
        private System.Windows.Forms.Label lblInspector;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cbxInspectors;
        private Ecert.Onsite.UI.Controls.ECProgressPanel ProgressPanel;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cbxLanguage;
        private System.Windows.Forms.Label lblLanguage;
        private Infragistics.Win.Touch.UltraTouchProvider ultraTouchProvider;
        private System.Windows.Forms.Label lblCannotCheckoutFreieFristen;
        private System.Windows.Forms.ImageList imageList3;
    }
}
