namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    partial class Documents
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Documents));
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tbbAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbEditDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbExport = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbClipboard = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbDownload = new System.Windows.Forms.ToolStripMenuItem();
            this.ImgDocuments = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.grdDocuments = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.toolbox = new Ecert.Onsite.UI.Controls.ECToolStrip();
            this.tbbNewWithOption = new System.Windows.Forms.ToolStripButton();
            this.tbbEditDocumentDetails = new System.Windows.Forms.ToolStripButton();
            this.Refresh = new System.Windows.Forms.ToolStripButton();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdDocuments)).BeginInit();
            this.toolbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbAdd,
            this.tbbDelete,
            this.tbbEditDetails,
            this.tbbSaveAs,
            this.tbbExport,
            this.tbbClipboard,
            this.tbbRefresh,
            this.tbbDownload});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(132, 180);
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // tbbAdd
            // 
            this.tbbAdd.Image = ((System.Drawing.Image)(resources.GetObject("tbbAdd.Image")));
            this.tbbAdd.Name = "tbbAdd";
            this.tbbAdd.Size = new System.Drawing.Size(131, 22);
            this.tbbAdd.Text = "Add";
            // 
            // tbbDelete
            // 
            this.tbbDelete.Image = ((System.Drawing.Image)(resources.GetObject("tbbDelete.Image")));
            this.tbbDelete.Name = "tbbDelete";
            this.tbbDelete.Size = new System.Drawing.Size(131, 22);
            this.tbbDelete.Text = "Delete";
            // 
            // tbbEditDetails
            // 
            this.tbbEditDetails.Image = ((System.Drawing.Image)(resources.GetObject("tbbEditDetails.Image")));
            this.tbbEditDetails.Name = "tbbEditDetails";
            this.tbbEditDetails.Size = new System.Drawing.Size(131, 22);
            this.tbbEditDetails.Text = "Edit details";
            // 
            // tbbSaveAs
            // 
            this.tbbSaveAs.Image = ((System.Drawing.Image)(resources.GetObject("tbbSaveAs.Image")));
            this.tbbSaveAs.Name = "tbbSaveAs";
            this.tbbSaveAs.Size = new System.Drawing.Size(131, 22);
            this.tbbSaveAs.Text = "Save as";
            // 
            // tbbExport
            // 
            this.tbbExport.Image = ((System.Drawing.Image)(resources.GetObject("tbbExport.Image")));
            this.tbbExport.Name = "tbbExport";
            this.tbbExport.Size = new System.Drawing.Size(131, 22);
            this.tbbExport.Text = "Export";
            // 
            // tbbClipboard
            // 
            this.tbbClipboard.Image = ((System.Drawing.Image)(resources.GetObject("tbbClipboard.Image")));
            this.tbbClipboard.Name = "tbbClipboard";
            this.tbbClipboard.Size = new System.Drawing.Size(131, 22);
            this.tbbClipboard.Text = "Clipboard";
            // 
            // tbbRefresh
            // 
            this.tbbRefresh.Image = ((System.Drawing.Image)(resources.GetObject("tbbRefresh.Image")));
            this.tbbRefresh.Name = "tbbRefresh";
            this.tbbRefresh.Size = new System.Drawing.Size(131, 22);
            this.tbbRefresh.Text = "Refresh";
            this.tbbRefresh.Visible = false;
            // 
            // tbbDownload
            // 
            this.tbbDownload.Image = ((System.Drawing.Image)(resources.GetObject("tbbDownload.Image")));
            this.tbbDownload.Name = "tbbDownload";
            this.tbbDownload.Size = new System.Drawing.Size(131, 22);
            this.tbbDownload.Text = "Download";
            // 
            // ImgDocuments
            // 
            this.ImgDocuments.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImgDocuments.ImageStream")));
            this.ImgDocuments.TransparentColor = System.Drawing.Color.Transparent;
            this.ImgDocuments.Images.SetKeyName(0, "Normal");
            this.ImgDocuments.Images.SetKeyName(1, "Modified");
            this.ImgDocuments.Images.SetKeyName(2, "Finished");
            this.ImgDocuments.Images.SetKeyName(3, "Error");
            this.ImgDocuments.Images.SetKeyName(4, "Uploaded");
            // 
            // grdDocuments
            // 
            this.grdDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.grdDocuments.DisplayLayout.Appearance = appearance23;
            this.grdDocuments.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grdDocuments.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance24.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance24.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance24.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance24.BorderColor = System.Drawing.SystemColors.Window;
            this.grdDocuments.DisplayLayout.GroupByBox.Appearance = appearance24;
            appearance25.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdDocuments.DisplayLayout.GroupByBox.BandLabelAppearance = appearance25;
            this.grdDocuments.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance26.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance26.BackColor2 = System.Drawing.SystemColors.Control;
            appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance26.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdDocuments.DisplayLayout.GroupByBox.PromptAppearance = appearance26;
            this.grdDocuments.DisplayLayout.MaxColScrollRegions = 1;
            this.grdDocuments.DisplayLayout.MaxRowScrollRegions = 1;
            appearance27.BackColor = System.Drawing.SystemColors.Window;
            appearance27.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grdDocuments.DisplayLayout.Override.ActiveCellAppearance = appearance27;
            appearance28.BackColor = System.Drawing.SystemColors.Highlight;
            appearance28.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grdDocuments.DisplayLayout.Override.ActiveRowAppearance = appearance28;
            this.grdDocuments.DisplayLayout.Override.AllowMultiCellOperations = Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.All;
            this.grdDocuments.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grdDocuments.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance29.BackColor = System.Drawing.SystemColors.Window;
            this.grdDocuments.DisplayLayout.Override.CardAreaAppearance = appearance29;
            appearance30.BorderColor = System.Drawing.Color.Silver;
            appearance30.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.grdDocuments.DisplayLayout.Override.CellAppearance = appearance30;
            this.grdDocuments.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.grdDocuments.DisplayLayout.Override.CellPadding = 0;
            appearance31.BackColor = System.Drawing.SystemColors.Control;
            appearance31.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance31.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance31.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance31.BorderColor = System.Drawing.SystemColors.Window;
            this.grdDocuments.DisplayLayout.Override.GroupByRowAppearance = appearance31;
            appearance32.TextHAlignAsString = "Left";
            this.grdDocuments.DisplayLayout.Override.HeaderAppearance = appearance32;
            this.grdDocuments.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdDocuments.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance33.BackColor = System.Drawing.SystemColors.Window;
            appearance33.BorderColor = System.Drawing.Color.Silver;
            this.grdDocuments.DisplayLayout.Override.RowAppearance = appearance33;
            this.grdDocuments.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance34.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grdDocuments.DisplayLayout.Override.TemplateAddRowAppearance = appearance34;
            this.grdDocuments.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.grdDocuments.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdDocuments.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.grdDocuments.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.grdDocuments.Location = new System.Drawing.Point(16, 37);
            this.grdDocuments.Name = "grdDocuments";
            this.grdDocuments.Size = new System.Drawing.Size(500, 200);
            this.grdDocuments.TabIndex = 2;
            this.grdDocuments.Text = "ecUltraGrid1";
            this.grdDocuments.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.grdDocuments_DoubleClickRow);
            this.grdDocuments.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdDocuments_MouseDown);
            // 
            // toolbox
            // 
            this.toolbox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbNewWithOption,
            this.tbbEditDocumentDetails,
            this.Refresh});
            this.toolbox.Location = new System.Drawing.Point(0, 0);
            this.toolbox.Name = "toolbox";
            this.toolbox.Size = new System.Drawing.Size(535, 25);
            this.toolbox.TabIndex = 0;
            // 
            // tbbNewWithOption
            // 
            this.tbbNewWithOption.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbNewWithOption.Image = ((System.Drawing.Image)(resources.GetObject("tbbNewWithOption.Image")));
            this.tbbNewWithOption.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbNewWithOption.Name = "tbbNewWithOption";
            this.tbbNewWithOption.Size = new System.Drawing.Size(23, 22);
            this.tbbNewWithOption.Click += new System.EventHandler(this.AddNewWithOption_Click);
            // 
            // tbbEditDocumentDetails
            // 
            this.tbbEditDocumentDetails.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tbbEditDocumentDetails.Image = ((System.Drawing.Image)(resources.GetObject("tbbEditDocumentDetails.Image")));
            this.tbbEditDocumentDetails.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tbbEditDocumentDetails.Name = "tbbEditDocumentDetails";
            this.tbbEditDocumentDetails.Size = new System.Drawing.Size(23, 22);
            this.tbbEditDocumentDetails.Click += new System.EventHandler(this.EditDocumentDetails_Click);
            // 
            // Refresh
            // 
            this.Refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Refresh.Image = ((System.Drawing.Image)(resources.GetObject("Refresh.Image")));
            this.Refresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Refresh.Name = "Refresh";
            this.Refresh.Size = new System.Drawing.Size(23, 22);
            this.Refresh.Click += new System.EventHandler(this.Refresh_Click);
            // 
            // Documents
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdDocuments);
            this.Controls.Add(this.toolbox);
            this.Name = "Documents";
            this.Size = new System.Drawing.Size(535, 252);
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdDocuments)).EndInit();
            this.toolbox.ResumeLayout(false);
            this.toolbox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Ecert.Onsite.UI.Controls.ECToolStrip toolbox;
        private Ecert.Onsite.UI.Controls.ECUltraGrid grdDocuments;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ImageList ImgDocuments;
        private System.Windows.Forms.ToolStripMenuItem tbbAdd;
        private System.Windows.Forms.ToolStripMenuItem tbbDelete;
        private System.Windows.Forms.ToolStripMenuItem tbbSaveAs;
        private System.Windows.Forms.ToolStripMenuItem tbbExport;
        private System.Windows.Forms.ToolStripMenuItem tbbClipboard;
        private System.Windows.Forms.ToolStripButton tbbNewWithOption;
        private System.Windows.Forms.ToolStripButton Refresh;
        private System.Windows.Forms.ToolStripMenuItem tbbRefresh;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ToolStripMenuItem tbbDownload;
        private System.Windows.Forms.ToolStripButton tbbEditDocumentDetails;
        private System.Windows.Forms.ToolStripMenuItem tbbEditDetails;
    }
}
