#region Using Directives
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Document;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Modules.InspectionOrder.Classes;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
#endregion

namespace Ecert.Onsite.Modules.InspectionOrder
{
	public class SelectDocumentForm : OfflineFormBase
	{
        #region Fields
        #region Private
        private System.ComponentModel.IContainer components;
        private Ecert.Onsite.UI.Controls.ECUltraGrid grdDocumentsOrder;
        private System.Windows.Forms.ImageList ImgGrid;
        private System.Windows.Forms.Button btnOK;
        private Infragistics.Win.Touch.UltraTouchProvider ultraTouchProvider;
        private System.Windows.Forms.CheckBox chkSelectAll;
        #endregion
        #endregion

        #region Constructor
        public SelectDocumentForm(Guid orderId, string orderNo, string language, string no1, string name)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.OrderId	= orderId;
			this.OrderNo	= orderNo;
            this.No1        = no1;
            this.Name       = name;

			ILocalizationService localizationSvc = ServiceManager.Current.GetService<ILocalizationService>();
            IUserSettingsService userSettingsSvc = ServiceManager.Current.GetService<IUserSettingsService>();
            ultraTouchProvider.Enabled = userSettingsSvc.GetSetting<bool>("IsTabletMode", false);

            // LoadDocuments runs on a thread-pool thread via the delegate's BeginInvoke; it
            // marshals every grid update back to the UI thread with Invoke. If no loader is
            // registered, nothing is loaded and OK stays disabled, so the dialog can only be
            // closed without a result.
            Action<InspectionOrderLoader, Guid, string> load = LoadDocuments;
            SetLoading(true, true);
                IRuntimeService runtimeSvc = ServiceManager.Current.GetService<IRuntimeService>();
                // The load's Invoke needs the window handle, which the dialog would only make when shown.
                CreateHandle();
                if (runtimeSvc.Loader != null)
                    load.BeginInvoke((InspectionOrderLoader)runtimeSvc.Loader, orderId, language, null, null);
		}

        private void SetImages()
        {
            grdDocumentsOrder.SetImageCol<int, Bitmap>("AccessMode", new Dictionary<int, Bitmap>()
            {
                { 0, eCert.Resources.Correspondence.document_forbidden_16x16 },
                { 1, eCert.Resources.Correspondence.document_view_16x16 },
                { 2, eCert.Resources.Correspondence.document_edit_16x16 },
                { 3, eCert.Resources.Correspondence.user_ok_16x16 }                
            }, 18);

            grdDocumentsOrder.SetImageCol<int, Bitmap>("CheckedOut", new Dictionary<int, Bitmap>()
            {
                { 0, eCert.Resources.Correspondence.lock_16x16 },
                { 1, eCert.Resources.Correspondence.lockopen_16x16 },
                { 2, eCert.Resources.Correspondence.sign_forbidden_16x16 }
            }, 18);
        }

        #endregion

        #region public Properties
        public Guid OrderId { get; set; }
		public string OrderNo { get; private set; }
		public string No1 { get; private set; }
		public string Name { get; private set; }
        
		/// <summary>
		/// Liefert Sammlung von ausgewählten Dokumenten zurück
		/// </summary>
		public List<Ecert.Onsite.DocumentBase.Document> SelectedDocuments { get; set; }
		#endregion
        #region Private methods

		private void EndLoadWithError(Exception err)
		{
			SetLoading(false, false);
			Exceptions.Handle(err);
		}
		private void EndLoadWithNoFilesFound(DataSet ds)
		{			
			SetLoading(false, false);
			SelectedDocuments = new List<Ecert.Onsite.DocumentBase.Document>();
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		/// <summary>
		/// Lädt Dokumente und zeigt sie im Grid an
		/// </summary>
		private void LoadDocuments(InspectionOrderLoader loader, Guid orderId, string language)
		{
            try
            {
                //Daten laden
                DataSet ds = loader.GetDocuments(orderId, language);
                // The form may have been closed while GetDocuments ran; calling Invoke on a
                // disposed form would throw, so the result is dropped.
                if (this.IsDisposed == true)
                    return;
                // The "Selected" column is added before the table goes to the grid so it binds as
                // an editable checkbox; it defaults to false and rejects nulls, which lets
                // btnOK_Click cast it to bool without a DBNull check.
                DataColumn col   = new DataColumn("Selected", typeof(Boolean));
                                  col.DefaultValue  = false;
                                  col.AllowDBNull   = false;
                                  col.ReadOnly      = false;
                ds.Tables[0].Columns.Add(col);

                // An order without documents closes the dialog with Cancel and an empty
                // SelectedDocuments list, so callers never see null in that case.
                if (ds.Tables[0].Rows.Count == 0)
                {
                    this.Invoke(new Action<DataSet>(EndLoadWithNoFilesFound), ds);
                    return;
                }

                this.Invoke(new Action<DataSet>(EndLoadDocuments), ds);
            }
            catch (Exception ex)
            {
                // Any failure, including from the Invoke calls above, is reported on the UI thread
                // and leaves the grid empty and OK disabled.
                this.Invoke(new Action<Exception>(EndLoadWithError), ex);
            }
        }

        private void EndLoadDocuments(DataSet ds)
        {
			if (this.IsDisposed == true)
				return;

			// Taken before DataSource is set below; saved grid settings are applied only on the
			// first load so a reload does not overwrite the user's current layout.
			bool firstLoading = grdDocumentsOrder.DataSource == null;

			grdDocumentsOrder.BeginUpdate();

			grdDocumentsOrder.SetModes(Ecert.Onsite.UI.Controls.ECUltraGrid.GridModes.FillGrid | Ecert.Onsite.UI.Controls.ECUltraGrid.GridModes.EditRow);
			// PreSelectDocuments runs on the incoming DataSet before it is bound or merged, so the
			// preselection arrives together with the data.
			grdDocumentsOrder.DataMember = "Documents";

			// in DocumentOrder ausgewählten Dokumente vorauswählen
			this.PreSelectDocuments(ds);
            // On a reload the existing DataSet is cleared and merged into, keeping the grid bound
            // to the same object and its layout midetec.
            if (grdDocumentsOrder.DataSource != null) 
            {
                ((DataSet)grdDocumentsOrder.DataSource).Clear();
                ((DataSet)grdDocumentsOrder.DataSource).Merge(ds); 
            }
            else
			    grdDocumentsOrder.DataSource = ds;

           // The AccessMode column is given enum-keyed images here, and SetImages below maps it
           // again with int keys 0 to 3; the later call is the one applied last.
           grdDocumentsOrder.SetImageCol<AccessMode, Bitmap>("AccessMode", new Dictionary<AccessMode, Bitmap>()
            {
                { AccessMode.NoneDocPage, eCert.Resources.Correspondence.document_forbidden_16x16 },
                { AccessMode.SendDocPage, eCert.Resources.Correspondence.document_view_16x16},
                { AccessMode.ShowDocPage, eCert.Resources.Correspondence.document_edit_16x16 },
                { AccessMode.SignDocPage, eCert.Resources.Correspondence.user_ok_16x16 }
            }, 18);

           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Selected"].Header.VisiblePosition = 0;
           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Selected"].Header.Fixed = true;
           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Selected"].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
           grdDocumentsOrder.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
           grdDocumentsOrder.DisplayLayout.Override.SelectTypeCell = SelectType.None;
           EmbeddableImageRenderer embeddableImageRenderer1 = new EmbeddableImageRenderer();
           embeddableImageRenderer1.ScaleImage = ScaleImage.Never;
           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Icon"].Editor = embeddableImageRenderer1;
           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Icon"].CellAppearance.ImageHAlign = HAlign.Center;
           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Icon"].CellAppearance.ImageVAlign = VAlign.Middle;
           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Icon"].Width = 25;
           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["Icon"].AllowRowFiltering = DefaultableBoolean.False;


           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["KB"].Format = "#,##0 KB";

           grdDocumentsOrder.DisplayLayout.Bands[0].Columns["KB"].CellAppearance.TextHAlign = HAlign.Right;


           grdDocumentsOrder.ShowCheckBoxInColumnHeader("Selected", "Disabled");

           grdDocumentsOrder.ItalicCol = "Disabled";
           grdDocumentsOrder.ShowFilterRow(true, true);
			
           // -1 lifts the limit on how many rows may be selected at once.
           grdDocumentsOrder.DisplayLayout.Override.MaxSelectedRows = -1;


            SetImages();
			if (firstLoading == true)
				SettingsManager.LoadSettings(grdDocumentsOrder);

            // Every cell is disabled so clicking selects the row; only "Selected" stays editable,
            // and it also keeps the default fixed-header indicator instead of the pin button.
            foreach (UltraGridColumn column in grdDocumentsOrder.DisplayLayout.Bands[0].Columns)
            {
                column.CellActivation = Activation.Disabled;
                column.Header.FixedHeaderIndicator = FixedHeaderIndicator.Button;
                // anklickbar zu selektieren
                if (column.Key == "Selected")
                {
                    column.CellActivation = Activation.AllowEdit;
                    column.Header.FixedHeaderIndicator = FixedHeaderIndicator.Default;
                }
            }

            grdDocumentsOrder.EndUpdate();

			// Set after EndUpdate, once the column activations above are in place.
			grdDocumentsOrder.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;

            Localize();

			// These columns stay in the DataSet because btnOK_Click reads PK_Document, HashCode,
			// FK_SystemFileArt and IsOperatorSummary from them; they are only hidden from view.
			GridFormator.HideColumns(new string[]
			{
				"PK_Document"
				, "PK_Person"
				, "id"
				, "OrderId"
				, "HashCode"
				, "PK_KonZertSammelauftrag"
				, "CheckedOut"
                , "kza"
                , "Filesize"
                , "Disabled"
				, "PersonInt"
                , "FK_SystemFileArt"
                , "IsOperatorSummary"
                , "FK_DocumentHistory"
			}, grdDocumentsOrder.DisplayLayout.Bands[0].Columns);
            grdDocumentsOrder.CheckForRowColors();
            // The status lookup table comes in the same DataSet; its PK_ST keys are shown in the
            // grid as their Bezeichnung text.
            DataTable dataTableWebStatus = ds.Tables["STDocumentWebStatus"];

            UltraGridColumn cWebStatus = grdDocumentsOrder.DisplayLayout.Bands[0].Columns["DocumentWebStatus"];
            SetCombo(dataTableWebStatus, "PK_ST", "Bezeichnung", cWebStatus);

            SetLoading(false, false);



            // Appended after Localize, which itself appends No1 and Name to the localized title,
            // so the final caption ends with " ( No. <OrderNo> )".
            this.Text += " ( No. " + OrderNo + " )";
            this.btnOK.Enabled = true;
        }

		/// <summary>
		/// Rows whose NoCheckin is true stay unticked; all other rows of "OrderDocuments" start as
		/// selected. This assumes the table also carries the added "Selected" column.
		/// </summary>
		private void PreSelectDocuments(DataSet ds)
        {
			foreach (DataRow drOrderDocument in ds.Tables["OrderDocuments"].Rows)
			{
				if (Convert.ToBoolean(drOrderDocument["NoCheckin"]) == false)
					drOrderDocument["Selected"] = true;
			}
		}

		/// <summary>
		/// Builds a separate UltraDropDown per call and attaches it as the column's value list, so
		/// the cell stores valueMember and displays displayMember.
		/// </summary>
		private void SetCombo(DataTable dataTable, string valueMember, string displayMember, UltraGridColumn column)
        {
			UltraDropDown ultraDropDownState = new UltraDropDown();
			ultraDropDownState.ValueMember = valueMember;
			ultraDropDownState.DisplayMember = displayMember;
			ultraDropDownState.DataSource = dataTable;
			ultraDropDownState.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;

			column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            column.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Left;
			column.ValueList = ultraDropDownState;
		}
		private void SetLoading(bool isLoading, bool showProgressPanel)
		{
		}
        #endregion

        #region Protected methods
        public override void Localize()
		{
			ILocalizationService localizationSvc = ServiceManager.Current.GetService<ILocalizationService>();
			LocalizedObject localizedForm = localizationSvc.GetObject("SourceSaferFiles");

			LocalizationHelper.Localize(this, localizedForm);

			// Localized when it loads and again once its documents are listed: number and name are
			// appended once.
			if (!Text.EndsWith(" " + No1 + " " + Name))
				Text = Text + " " +  No1 + " " + Name;
		}

		public override void DataBind()
		{
			SetLoading(true, false);
        }
        #endregion

        private void btnOK_Click(object sender, EventArgs e)
        {
            {
                // SelectedDocuments is replaced on every OK, so even with no data bound the caller
                // receives an empty list rather than the previous one.
                this.SelectedDocuments = new List<Ecert.Onsite.DocumentBase.Document>();
                if (this.grdDocumentsOrder.DataSource != null)
	            {
		            List<Ecert.Onsite.DocumentBase.Document> documents = new List<Ecert.Onsite.DocumentBase.Document>();
            
                    foreach (DataRow drDocument in ((DataSet)this.grdDocumentsOrder.DataSource).Tables[0].Rows)
                    {
			            // Direct casts: PK_Document must be a Guid, FileSize an int and the flag
			            // columns non-null bools, or this throws on the UI thread. HashCode has to
			            // be valid Base64.
			            if ((bool)drDocument["Selected"] == true)
			            {
				            Ecert.Onsite.DocumentBase.Document document = new Ecert.Onsite.DocumentBase.Document();
				            document.Id = (Guid)drDocument["PK_Document"];
				            document.OrderId = this.OrderId;
				            document.Name = drDocument["FileName"].ToString();
				            document.Status = Ecert.Onsite.DocumentBase.Status.Accepted;
				            document.HashCode = Convert.FromBase64String(drDocument["HashCode"].ToString());
				            document.Length                = (int)drDocument["FileSize"];
				            document.ContentType           = drDocument["ContentType"].ToString();
				            document.NoCheckin             = (bool)drDocument["NoCheckin"];
                            document.AccessMode            = (AccessMode)drDocument["AccessMode"];
                            document.No1                   = this.No1;
                            // A missing file type is stored as 0.
                            document.SystemFileArt = Convert.ToInt32(drDocument["FK_SystemFileArt"] == System.DBNull.Value ? 0 : drDocument["FK_SystemFileArt"]);
                            document.IsOperatorSummary     = (bool)drDocument["IsOperatorSummary"];
				            documents.Add(document);
			            }
                    }
                    this.SelectedDocuments = documents;
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();

        }

        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Only rows that pass the current filter are toggled, so hidden rows keep their state.
            foreach (UltraGridRow row in this.grdDocumentsOrder.Rows.GetFilteredInNonGroupByRows())
            {
                if (row.IsDataRow == false)
                    continue;

                // Rows with access mode 0 are skipped, so select-all never ticks a document
                // without access.
                if (Convert.ToString(row.GetCellValue("AccessMode")) == "0") continue;

                row.Cells["Selected"].Value = this.chkSelectAll.Checked;
            }
        }

        private void grdDocumentsOrder_BeforeEnterEditMode(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Same rule for a single click: the "Selected" cell of a row with access mode 0 never
            // enters edit mode, so it cannot be ticked by hand.
            if (this.grdDocumentsOrder.ActiveCell != null && this.grdDocumentsOrder.ActiveRow.IsDataRow && this.grdDocumentsOrder.ActiveCell.Column.Key == "Selected")
            {
                e.Cancel = Convert.ToString(this.grdDocumentsOrder.ActiveRow.GetCellValue("AccessMode")) == "0";
            }
        }

        #region Dispose stuff
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDocumentForm));
            this.ImgGrid = new System.Windows.Forms.ImageList(this.components);
            this.btnOK = new System.Windows.Forms.Button();
            this.grdDocumentsOrder = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.ultraTouchProvider = new Infragistics.Win.Touch.UltraTouchProvider(this.components);
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.grdDocumentsOrder)).BeginInit();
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
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(661, 282);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 27;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // grdDocumentsOrder
            // 
            this.grdDocumentsOrder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grdDocumentsOrder.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.grdDocumentsOrder.DisplayLayout.ColumnChooserEnabled = Infragistics.Win.DefaultableBoolean.True;
            this.grdDocumentsOrder.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.grdDocumentsOrder.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdDocumentsOrder.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.grdDocumentsOrder.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            this.grdDocumentsOrder.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.grdDocumentsOrder.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.grdDocumentsOrder.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.grdDocumentsOrder.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdDocumentsOrder.DisplayLayout.UseFixedHeaders = true;
            this.grdDocumentsOrder.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.grdDocumentsOrder.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.grdDocumentsOrder.Location = new System.Drawing.Point(12, 12);
            this.grdDocumentsOrder.Name = "grdDocumentsOrder";
            this.grdDocumentsOrder.Size = new System.Drawing.Size(724, 263);
            this.grdDocumentsOrder.TabIndex = 20;
            this.grdDocumentsOrder.Text = "ecUltraGrid1";
            this.grdDocumentsOrder.BeforeEnterEditMode += new System.ComponentModel.CancelEventHandler(this.grdDocumentsOrder_BeforeEnterEditMode);
            // 
            // ultraTouchProvider
            // 
            this.ultraTouchProvider.ContainingControl = this;
            this.ultraTouchProvider.Enabled = false;
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new System.Drawing.Point(12, 282);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(67, 17);
            this.chkSelectAll.TabIndex = 28;
            this.chkSelectAll.Text = "select all";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.Visible = false;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // SelectDocumentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(748, 317);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.grdDocumentsOrder);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "SelectDocumentForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SelectDocumentForm";
            ((System.ComponentModel.ISupportInitialize)(this.grdDocumentsOrder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTouchProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
