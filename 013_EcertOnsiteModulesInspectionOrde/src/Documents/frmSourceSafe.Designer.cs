namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
  partial class frmSourceSafe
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

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSourceSafe));
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
      this.toolbox = new Ecert.Onsite.UI.Controls.ECToolStrip();
      this.tbbNewWithOption = new System.Windows.Forms.ToolStripButton();
      this.tbbEditDocumentDetails = new System.Windows.Forms.ToolStripButton();
      this.Refresh = new System.Windows.Forms.ToolStripButton();
      this.pnlBottom = new System.Windows.Forms.Panel();
      this.btnSourceSafeAddFile_Cancel = new System.Windows.Forms.Button();
      this.grdDocuments = new Ecert.Onsite.UI.Controls.ECUltraGrid();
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
      this.toolbox.SuspendLayout();
      this.pnlBottom.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.grdDocuments)).BeginInit();
      this.contextMenuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // toolbox
      // 
      this.toolbox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbNewWithOption,
            this.tbbEditDocumentDetails,
            this.Refresh});
      this.toolbox.Location = new System.Drawing.Point(0, 0);
      this.toolbox.Name = "toolbox";
      this.toolbox.Size = new System.Drawing.Size(774, 25);
      this.toolbox.TabIndex = 1;
      // 
      // tbbNewWithOption
      // 
      this.tbbNewWithOption.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbbNewWithOption.Image = ((System.Drawing.Image)(resources.GetObject("tbbNewWithOption.Image")));
      this.tbbNewWithOption.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tbbNewWithOption.Name = "tbbNewWithOption";
      this.tbbNewWithOption.Size = new System.Drawing.Size(23, 22);
      this.tbbNewWithOption.Click += new System.EventHandler(this.tbbNewWithOption_Click);
      // 
      // tbbEditDocumentDetails
      // 
      this.tbbEditDocumentDetails.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      this.tbbEditDocumentDetails.Image = ((System.Drawing.Image)(resources.GetObject("tbbEditDocumentDetails.Image")));
      this.tbbEditDocumentDetails.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.tbbEditDocumentDetails.Name = "tbbEditDocumentDetails";
      this.tbbEditDocumentDetails.Size = new System.Drawing.Size(23, 22);
      this.tbbEditDocumentDetails.Click += new System.EventHandler(this.tbbEditDocumentDetails_Click);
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
      // pnlBottom
      // 
      this.pnlBottom.Controls.Add(this.btnSourceSafeAddFile_Cancel);
      this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnlBottom.Location = new System.Drawing.Point(0, 355);
      this.pnlBottom.Name = "pnlBottom";
      this.pnlBottom.Size = new System.Drawing.Size(774, 45);
      this.pnlBottom.TabIndex = 2;
      // 
      // btnSourceSafeAddFile_Cancel
      // 
      this.btnSourceSafeAddFile_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnSourceSafeAddFile_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnSourceSafeAddFile_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.btnSourceSafeAddFile_Cancel.Location = new System.Drawing.Point(658, 10);
      this.btnSourceSafeAddFile_Cancel.Name = "btnSourceSafeAddFile_Cancel";
      this.btnSourceSafeAddFile_Cancel.Size = new System.Drawing.Size(104, 23);
      this.btnSourceSafeAddFile_Cancel.TabIndex = 5;
      this.btnSourceSafeAddFile_Cancel.Text = "Cancel";
      // 
      // grdDocuments
      // 
      this.grdDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      appearance1.BackColor = System.Drawing.SystemColors.Window;
      appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
      this.grdDocuments.DisplayLayout.Appearance = appearance1;
      this.grdDocuments.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
      this.grdDocuments.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
      appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
      appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance2.BorderColor = System.Drawing.SystemColors.Window;
      this.grdDocuments.DisplayLayout.GroupByBox.Appearance = appearance2;
      appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
      this.grdDocuments.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
      this.grdDocuments.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
      appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
      appearance4.BackColor2 = System.Drawing.SystemColors.Control;
      appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
      appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
      this.grdDocuments.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
      this.grdDocuments.DisplayLayout.MaxColScrollRegions = 1;
      this.grdDocuments.DisplayLayout.MaxRowScrollRegions = 1;
      appearance5.BackColor = System.Drawing.SystemColors.Window;
      appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
      this.grdDocuments.DisplayLayout.Override.ActiveCellAppearance = appearance5;
      appearance6.BackColor = System.Drawing.SystemColors.Highlight;
      appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
      this.grdDocuments.DisplayLayout.Override.ActiveRowAppearance = appearance6;
      this.grdDocuments.DisplayLayout.Override.AllowMultiCellOperations = Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.All;
      this.grdDocuments.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
      this.grdDocuments.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
      appearance7.BackColor = System.Drawing.SystemColors.Window;
      this.grdDocuments.DisplayLayout.Override.CardAreaAppearance = appearance7;
      appearance8.BorderColor = System.Drawing.Color.Silver;
      appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
      this.grdDocuments.DisplayLayout.Override.CellAppearance = appearance8;
      this.grdDocuments.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
      this.grdDocuments.DisplayLayout.Override.CellPadding = 0;
      appearance9.BackColor = System.Drawing.SystemColors.Control;
      appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
      appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
      appearance9.BorderColor = System.Drawing.SystemColors.Window;
      this.grdDocuments.DisplayLayout.Override.GroupByRowAppearance = appearance9;
      appearance10.TextHAlignAsString = "Left";
      this.grdDocuments.DisplayLayout.Override.HeaderAppearance = appearance10;
      this.grdDocuments.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
      this.grdDocuments.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
      appearance11.BackColor = System.Drawing.SystemColors.Window;
      appearance11.BorderColor = System.Drawing.Color.Silver;
      this.grdDocuments.DisplayLayout.Override.RowAppearance = appearance11;
      this.grdDocuments.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
      appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
      this.grdDocuments.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
      this.grdDocuments.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
      this.grdDocuments.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
      this.grdDocuments.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
      this.grdDocuments.Location = new System.Drawing.Point(12, 28);
      this.grdDocuments.Name = "grdDocuments";
      this.grdDocuments.Size = new System.Drawing.Size(750, 321);
      this.grdDocuments.TabIndex = 3;
      this.grdDocuments.Text = "ecUltraGrid1";
      this.grdDocuments.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.grdDocuments_DoubleClickRow);
      this.grdDocuments.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdDocuments_MouseDown);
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
      // frmSourceSafe
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(774, 400);
      this.Controls.Add(this.grdDocuments);
      this.Controls.Add(this.pnlBottom);
      this.Controls.Add(this.toolbox);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Location = new System.Drawing.Point(0, 0);
      this.Name = "frmSourceSafe";
      this.Text = "frmSourceSafe";
      this.toolbox.ResumeLayout(false);
      this.toolbox.PerformLayout();
      this.pnlBottom.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.grdDocuments)).EndInit();
      this.contextMenuStrip.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private Ecert.Onsite.UI.Controls.ECToolStrip toolbox;
    private System.Windows.Forms.ToolStripButton tbbNewWithOption;
    private System.Windows.Forms.ToolStripButton tbbEditDocumentDetails;
    private System.Windows.Forms.ToolStripButton Refresh;
    private System.Windows.Forms.Panel pnlBottom;
    private System.Windows.Forms.Button btnSourceSafeAddFile_Cancel;
    private Ecert.Onsite.UI.Controls.ECUltraGrid grdDocuments;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem tbbAdd;
    private System.Windows.Forms.ToolStripMenuItem tbbDelete;
    private System.Windows.Forms.ToolStripMenuItem tbbEditDetails;
    private System.Windows.Forms.ToolStripMenuItem tbbSaveAs;
    private System.Windows.Forms.ToolStripMenuItem tbbExport;
    private System.Windows.Forms.ToolStripMenuItem tbbClipboard;
    private System.Windows.Forms.ToolStripMenuItem tbbRefresh;
    private System.Windows.Forms.ToolStripMenuItem tbbDownload;
    private System.Windows.Forms.ImageList ImgDocuments;
    private System.Windows.Forms.OpenFileDialog openFileDialog;
    private System.Windows.Forms.SaveFileDialog saveFileDialog;
  }
}
