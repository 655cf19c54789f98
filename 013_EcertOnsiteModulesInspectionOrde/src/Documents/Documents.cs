/*
 * Shows the documents of one inspection order in a grid and lets the user add, delete, open,
 * download, export, copy and edit them through a toolbar and a right-click menu. DataBind must run
 * first. It stores the order, reads the order id and number from the first header row, and derives
 * the access mode and whether adding is allowed from the file categories. It then filters the
 * order's documents by object and document group and binds them to the grid. RefreshGrid, reached
 * through RefreshSettings or RefreshDocuments, hides internal columns, sets icons and lookup
 * drop-downs, and makes every cell read-only with row selection. Each action looks up the selected
 * rows' documents by their ID cell and hands them to a command object or modal dialog, and menu
 * and button states are recomputed from the first selected document on each grid click.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Document;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.Commands;
using Ecert.Onsite.Modules.InspectionOrder.Documents;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using iTextSharp.text.pdf;
using eCert.Resources;
using ValnoVio.DocumentManagerBase.ExtendedFile;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;
using LocalDocumentInspector = Ecert.Onsite.Core.Data.Classes.LocalDocumentInspector;

#endregion

namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    public partial class Documents : DocumentsBase
    {
        #region Member variables
        
        /// <summary>
        /// Set by DataBind; almost every other method reads it, so none of them may run before
        /// DataBind.
        /// </summary>
        private Core.Data.Classes.InspectionOrder inspectionOrder;
        /// <summary>
        /// Primary key of the order, read from the first header row in DataBind; used to find or
        /// build the download order and to open documents.
        /// </summary>
        private Guid orderId;
        /// <summary>
        /// Inspection number from the same header row, copied onto a download order that has to be
        /// built from scratch.
        /// </summary>
        private string orderNummer;
        /// <summary>
        /// Object whose documents are listed; Guid.Empty lists every document of the order (see
        /// GetDocumentList).
        /// </summary>
        private Guid objectId;
        private Guid personId;
        private Guid? excludeObjectId;
        /// <summary>
        /// Document group source filter; -1 (the default) and 1 take different paths in
        /// MatchDocumentGruppe.
        /// </summary>
        private int documentGruppeSource;
        /// <summary>
        /// Starts true and is settled by DataBind from the file categories; it also gates the Add
        /// item of the context menu and the new-document button in Activate.
        /// </summary>
        private bool addDocumentAllowed = true;
        /// <summary>
        /// Three-state workflow filter for MatchDocumentGruppe: null applies no EditDuringWorkflow
        /// test, false and true each add their own rule.
        /// </summary>
        private bool? editDuringWorkflow;
        /// <summary>
        /// Form key passed to GetHilfsDatenSystemFileKategorien when the file categories are read;
        /// defaults to -1.
        /// </summary>
        private int fk_FileManagerFormKey;
        private DocumentMode documentMode;
        /// <summary>
        /// Highest document right over the loaded file categories, cast from the largest RechtDR
        /// value; ReadOnly when there are no categories.
        /// </summary>
        private AccessMode accessMode;
        /// <summary>
        /// Lookup of physical coordination status names to texts, built from the
        /// STPhysicalCoordinationStatus table and handed to each document and to the add-file
        /// dialog.
        /// </summary>
        private LocalizedObject localizedOfflineLightPhysicalCoordinationStatus;

        #endregion

        /// <summary>
        /// Raised after a document has been opened by double-click, carrying the document id.
        /// </summary>
        public event EventHandler<OpenDocumentEventArgs> DocumentOpen;

        public Documents(Guid objectId, Guid personId, DocumentMode documentMode = DocumentMode.Standard,
            int fk_FileManagerFormKey = -1, int documentGruppeSource = -1, bool? editDuringWorkflow = null)
        {
            // Must come first so the grid, toolbar and menu exist before any field is used to
            // configure them.
            InitializeComponent();

            this.objectId = objectId;
            this.personId = personId;
            this.documentMode = documentMode;
            this.fk_FileManagerFormKey = fk_FileManagerFormKey;
            this.documentGruppeSource = documentGruppeSource;
            this.editDuringWorkflow = editDuringWorkflow;
        }

        /// <summary>
        /// Same as the first constructor but also stores excludeObjectId; all other settings are
        /// forwarded unchanged through the chained call.
        /// </summary>
        public Documents(Guid objectId, Guid personId, Guid? excludeObjectId,
            DocumentMode documentMode = DocumentMode.Standard, int fk_FileManagerFormKey = -1, int documentGruppeSource = -1,
            bool? editDuringWorkflow = null)
            : this(objectId, personId, documentMode, fk_FileManagerFormKey, documentGruppeSource, editDuringWorkflow)
        {
            this.excludeObjectId = excludeObjectId;
        }

        #region Public methods

        /// <summary>
        /// Binds the control to an order and must precede RefreshSettings, Activate and every
        /// action handler, since they all read inspectionOrder and orderId.
        /// </summary>
        internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            this.inspectionOrder = inspectionOrder;
            base.DataBind(inspectionOrder);
            // Rows[0] assumes the header table has at least one row; Field<Guid> reads the order
            // key from it.
            orderId =
                inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0].Field<Guid>("PK_KonZertSammelAuftrag");
            orderNummer =
                inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0].Field<string>("InspectionNumber");
            List<STEintragWithDocumentReights> systemfileKategorien =
                inspectionOrder.GetHilfsDatenSystemFileKategorien("STSystemfileart", fk_FileManagerFormKey);
            if (systemfileKategorien.Count > 0)
            {
                // Rights over several categories are combined by taking the highest RechtDR value,
                // e.g. categories with 1 and 3 give accessMode (AccessMode)3.
                int maxDocumentReights = systemfileKategorien.Max(dr => dr.RechtDR);
                // Max over booleans is true when any category both allows upload and has
                // UploadFileType set, so one such category is enough to permit adding.
                bool uploadFileType = systemfileKategorien.Max(dr => dr.Upload == true && dr.UploadFileType == true);
                accessMode = (AccessMode) maxDocumentReights;
                
                if (uploadFileType && documentMode == DocumentMode.Standard)
                {
                    // Adding is allowed in principle, but the button is only enabled while the
                    // order is neither uploading nor uploaded.
                    tbbNewWithOption.Enabled = CheckUploadingOrUploaded();
                    addDocumentAllowed = true;
                }
                else
                {
                    tbbNewWithOption.Enabled = false;
                    addDocumentAllowed = false;
                }
            }
            else
            {
                // With no file categories the view falls back to read-only access and adding is
                // switched off.
                accessMode = AccessMode.ReadOnly;
                tbbNewWithOption.Enabled = false;
                addDocumentAllowed = false;
            }

            // Stays off until ConfigEditDocumentDetails sees a selected row that may be edited.
            tbbEditDocumentDetails.Enabled = false;


            // An uploaded order locks the whole toolbar and context menu, whatever the rights
            // computed above.
            if (inspectionOrder.Uploaded)
            {
                toolbox.Enabled = false;
                contextMenuStrip.Enabled = false;
            }

            var documents = GetDocumentList();

            var dt = inspectionOrder.m_DataStorage.Data.Tables["STPhysicalCoordinationStatus"];
            if (dt != null)
            {
                // Built only when the status table exists; otherwise the field stays null and the
                // documents get null as their lookup.
                localizedOfflineLightPhysicalCoordinationStatus = BuildLocalizedObject(dt);
            }

            foreach (var document in documents)
            {
                // Each listed document notifies this control when its physical status changes, so
                // row colouring in SetShowStatus stays current.
                document.PhysicalCoordinationStatusChanged +=
                    document_PhysicalCoordinationStatusChanged;
                document.LocalizedPhysicalCoordinationStatusObject =
                    localizedOfflineLightPhysicalCoordinationStatus;
            }

            // The grid is hidden while the data source is swapped and rows are styled, then shown
            // again.
            grdDocuments.Visible = false;
            grdDocuments.DataSource = documents;
            SetShowStatus();
            grdDocuments.Visible = true;
        }

        /// <summary>
        /// Returns every document of the order when objectId is Guid.Empty; otherwise keeps a
        /// document only if at least one of its groups matches the object (either the group's or
        /// the document's own object id) and passes MatchDocumentGruppe.
        /// </summary>
        private List<Core.Data.Classes.Document> GetDocumentList()
        {
            if (objectId != Guid.Empty)
            {
                return inspectionOrder.Documents.Where(
                    doc =>
                        doc.DocumentGruppe_.Where(
                            dg =>
                                (dg.ObjektId == objectId || doc.ObjektId == objectId) && MatchDocumentGruppe(doc, dg))
                            .ToList().Count > 0).ToList();
            }
            else
            {
                return inspectionOrder.Documents.ToList();
            }
        }

        /// <summary>
        /// Decides whether one document group counts for the current source and workflow filters.
        /// Example: source 1 with editDuringWorkflow false needs group source 1, a group object
        /// different from the document's, and group EditDuringWorkflow false. Default source -1
        /// with null keeps only groups of source 0. Source -1 with true skips the first block and
        /// then needs group source 0 or EditDuringWorkflow true.
        /// </summary>
        private bool MatchDocumentGruppe(Core.Data.Classes.Document document, DocumentGruppe documentGruppe)
        {
            var result = true;

            // Source 1 requires the group's source to equal 1, and when workflow editing is
            // explicitly false also excludes groups attached to the document's own object.
            if (documentGruppeSource == 1)
            {
                result &= documentGruppe.Source == documentGruppeSource;

                if (editDuringWorkflow.HasValue && !editDuringWorkflow.Value)
                {
                    result &= document.ObjektId != documentGruppe.ObjektId;
                }
            }
            else
            {
                // Any other source value (such as the default -1) restricts to source 0 unless
                // editDuringWorkflow is true.
                if (!(editDuringWorkflow.GetValueOrDefault()))
                {
                    result &= documentGruppe.Source == 0;
                }
            }

            // The workflow test only runs when the earlier checks passed and a value was given;
            // null leaves the result as it is.
            if (result && editDuringWorkflow.HasValue)
            {
                if (!editDuringWorkflow.Value)
                {
                    result &= documentGruppe.EditDuringWorkflow == editDuringWorkflow.Value;
                }
                else
                {
                    // With workflow editing on, groups of source 0 pass regardless of their
                    // EditDuringWorkflow flag.
                    result &= documentGruppe.Source == 0 ||
                              documentGruppe.EditDuringWorkflow == editDuringWorkflow.Value;
                }
            }

            return result;
        }

        private bool Between(int value, int from, int to)
        {
            if (value >= from && value <= to)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Re-evaluates the new-document button on each activation, so an upload that started after
        /// DataBind disables it.
        /// </summary>
        internal override void Activate()
        {
            base.Activate();
            tbbNewWithOption.Enabled = addDocumentAllowed && CheckUploadingOrUploaded();
        }

        /// <summary>
        /// Reapplies grid settings and layout through RefreshGrid; the layout work needs DataBind
        /// to have supplied the grid's data.
        /// </summary>
        public override void RefreshSettings()
        {
            if (!inspectionOrder.CanEdit)
            {
                grdDocuments.DisplayLayout.Override.AllowDelete = DefaultableBoolean.True;
                grdDocuments.DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;
                grdDocuments.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
            }
            RefreshGrid();
        }

        /// <summary>
        /// True only when the order is neither uploading nor already uploaded.
        /// </summary>
        private bool CheckUploadingOrUploaded()
        {
            if (inspectionOrder.Uploaded || inspectionOrder.Uploading)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True unless an upload is in progress; an already uploaded order still passes.
        /// </summary>
        private bool CheckUploading()
        {
            if (inspectionOrder.Uploading)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds one attribute per table row, keyed and named by the Name column with the
        /// Bezeichnung column as its text.
        /// </summary>
        private LocalizedObject BuildLocalizedObject(System.Data.DataTable dataTable)
        {
            var localizedObject = new LocalizedObject();

            foreach (System.Data.DataRow dr in dataTable.Rows)
            {
                localizedObject.Attributes.Add(
                    dr["Name"].ToString(),
                    new LocalizedAttribute {Name = dr["Name"].ToString(), Text = dr["Bezeichnung"].ToString()});
            }

            return localizedObject;
        }

        /// <summary>
        /// Ensures a row is selected and greys out documents that are not on hand. When nothing is
        /// selected the active row is taken, or else the first row.
        /// </summary>
        public void SetShowStatus()
        {
            if (grdDocuments.DisplayLayout != null && grdDocuments.DisplayLayout.Rows != null)
            {
                if (grdDocuments.Selected.Rows.Count == 0 && grdDocuments.ActiveRow != null)
                {
                    grdDocuments.ActiveRow.Selected = true;
                }
                else if (grdDocuments.Selected.Rows.Count == 0 && grdDocuments.Rows.Count > 0)
                {
                    grdDocuments.Rows[0].Selected = true;
                }

                // Every row's status cell is cast to PhysicalCoordinationStatus, so the bound
                // documents must carry that column.
                foreach (UltraGridRow row in grdDocuments.DisplayLayout.Rows)
                {
                    var physicalCoordinationStatus =
                        (PhysicalCoordinationStatus) row.Cells["PhysicalCoordinationStatus_"].Value;


                    // Delivered, DownLoaded and NoDocument rows are shown white and upright; every
                    // other status gets a light grey (241, 241, 241) italic row.
                    if (physicalCoordinationStatus != PhysicalCoordinationStatus.Delivered &&
                        physicalCoordinationStatus != PhysicalCoordinationStatus.DownLoaded &&
                        physicalCoordinationStatus != PhysicalCoordinationStatus.NoDocument)
                    {
                        row.Appearance.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
                        row.Appearance.FontData.Italic = DefaultableBoolean.True;
                    }
                    else
                    {
                        row.Appearance.BackColor = System.Drawing.Color.White;
                        row.Appearance.FontData.Italic = DefaultableBoolean.False;
                    }
                }
            }
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Restyles all rows, not only the sender's, since SetShowStatus walks the whole grid.
        /// </summary>
        private void document_PhysicalCoordinationStatusChanged(object sender, PhysicalCoordinationStatusEventArgs e)
        {
            SetShowStatus();
        }

        #endregion

        #region Localization

        /// <summary>
        /// Applies localized texts to the grid columns, the control itself, the context menu and
        /// the toolbar, each from its own localization object.
        /// </summary>
        public override void Localize()
        {
            ILocalizationService localizationService = ServiceManager.Current.GetService<ILocalizationService>();

            // Pairs five grid column keys with other names that LocalizationHelper receives for
            // the grid's columns.
            Dictionary<string, string> fileNames = new Dictionary<string, string>();
            fileNames.Add("Name", "Filename");
            fileNames.Add("Subject", "Betreff");
            fileNames.Add("KB", "FilesizeKB");
            fileNames.Add("Length", "Filesize");
            fileNames.Add("FilemanagerForm", "FK_FilemanagerForm");
            LocalizedObject grdLocObject = localizationService.GetObject("SourceSaferFiles");
            LocalizationHelper.Localize(grdDocuments, grdLocObject, fileNames);

            LocalizedObject locObject = localizationService.GetObject("SourceSafe");
            LocalizationHelper.Localize(this, locObject);

            LocalizedObject contextMousObject = localizationService.GetObject("OfflineLight.DocumentContextMenue");
            LocalizationHelper.Localize(contextMenuStrip, contextMousObject);

            LocalizedObject toolboxObject = localizationService.GetObject("OfflineLight.DocumentToolbox");
            LocalizationHelper.Localize(toolbox, toolboxObject);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Rebuilds the grid's look after new data: read-only with extended row selection, icon
        /// columns, internal columns hidden, cells disabled, and lookup drop-downs for three code
        /// columns. It ends with the edit-button state because that depends on the selection.
        /// </summary>
        private void RefreshGrid()
        {
            grdDocuments.InitializeLayout += grdDocuments_InitializeLayout;

            // Deleting, editing and adding rows in the grid itself are all turned off; changes go
            // through the menu commands instead.
            grdDocuments.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            grdDocuments.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            grdDocuments.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            grdDocuments.DisplayLayout.Override.SelectTypeRow = SelectType.Default;
            grdDocuments.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            grdDocuments.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            grdDocuments.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;

            // Maps each access mode to a 16x16 icon shown in the AccessMode column.
            var accessModeImages = new Dictionary<Ecert.Onsite.DocumentBase.AccessMode, System.Drawing.Bitmap>
            {
                {Ecert.Onsite.DocumentBase.AccessMode.Forbidden, Correspondence.document_forbidden_16x16},
                {Ecert.Onsite.DocumentBase.AccessMode.Visible, Correspondence.document_view_16x16},
                {Ecert.Onsite.DocumentBase.AccessMode.ReadWrite, Correspondence.document_edit_16x16},
                {Ecert.Onsite.DocumentBase.AccessMode.ReadOnly, Correspondence.user_ok_16x16}
            };

            grdDocuments.SetImageCol("AccessMode", accessModeImages);

            // The CheckedOut column holds 0, 1 or 2, each drawn with its own icon.
            var editModeImages = new Dictionary<int, System.Drawing.Bitmap>
            {
                {0, Correspondence.lock_16x16},
                {1, Correspondence.lockopen_16x16},
                {2, Correspondence.sign_forbidden_16x16}
            };

            grdDocuments.SetImageCol("CheckedOut", editModeImages);

            grdDocuments.SetModes(ECUltraGrid.GridModes.Header | ECUltraGrid.GridModes.Columns);
            // The Icon column is pinned as the first, fixed column and kept out of the column
            // chooser.
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Header.VisiblePosition = 0;
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Header.Fixed = true;
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].ExcludeFromColumnChooser =
                ExcludeFromColumnChooser.True;
            // Extended selection lets several rows be selected, which Delete, Download and Edit
            // details act on.
            grdDocuments.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
            grdDocuments.DisplayLayout.Override.SelectTypeCell = SelectType.None;

            // Renders the icon at its own size, centred in a 25-pixel column with filtering off.
            var r = new EmbeddableImageRenderer();
            r.ScaleImage = ScaleImage.Never;
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Editor = r;
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].CellAppearance.ImageHAlign = HAlign.Center;
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].CellAppearance.ImageVAlign = VAlign.Middle;
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Width = 25;
            grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].AllowRowFiltering = DefaultableBoolean.False;
            // The KB column is shown with thousands separators and a KB suffix, e.g. 1234 becomes
            // "1,234 KB", aligned right.
            grdDocuments.DisplayLayout.Bands[0].Columns["KB"].Format = "#,##0 KB";
            grdDocuments.DisplayLayout.Bands[0].Columns["KB"].CellAppearance.TextHAlign = HAlign.Right;

            grdDocuments.ShowCheckBoxInColumnHeader("Selected", "Disabled");
            grdDocuments.ItalicCol = "Disabled";
            grdDocuments.ShowFilterRow();
            // -1 places no limit on the number of selected rows.
            grdDocuments.DisplayLayout.Override.MaxSelectedRows = -1;
            grdDocuments.CheckForRowColors();
            grdDocuments.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;

            HideColumns();

            // Disabled cells cannot be entered, so a click only selects the row.
            foreach (var column in grdDocuments.DisplayLayout.Bands[0].Columns)
            {
                column.CellActivation = Activation.Disabled;
                column.Header.FixedHeaderIndicator = FixedHeaderIndicator.Button;
            }

            // Each lookup table turns a stored key into its Bezeichnung text in the matching
            // column; the tables come from the order's data set.
            var ds = inspectionOrder.m_DataStorage.Data.Tables["STSystemfileart"];
            var csGrdDokumente = grdDocuments.DisplayLayout.Bands[0].Columns["Systemfileart"];
            SetCombo(ds, "FK_Syskat", "Bezeichnung", csGrdDokumente);

            ds = inspectionOrder.m_DataStorage.Data.Tables["STDocumentWebStatus"];
            csGrdDokumente = grdDocuments.DisplayLayout.Bands[0].Columns["DocumentWebStatus"];
            SetCombo(ds, "PK_ST", "Bezeichnung", csGrdDokumente);

            ds = inspectionOrder.m_DataStorage.Data.Tables["STDokumentpruefstatus"];
            csGrdDokumente = grdDocuments.DisplayLayout.Bands[0].Columns["Dokumentpruefstatus"];
            SetCombo(ds, "PK_ST", "Bezeichnung", csGrdDokumente);

            // Read-only mode switches off adding and editing details even if DataBind allowed
            // them.
            if (documentMode == DocumentMode.ReadOnly)
            {
                tbbNewWithOption.Enabled = false;
                tbbEditDocumentDetails.Enabled = false;
                addDocumentAllowed = false;
            }

            ConfigEditDocumentDetails();
        }

        /// <summary>
        /// Names not present among the columns are skipped.
        /// </summary>
        private void HideColumns()
        {
            // Internal keys, paths, hashes and state flags the user does not need to see.
            string[] columnsToHide =
            {
                "ObjektID", "Localpath", "OrderItem_", "Document_", "IsReadOnly", "PersonID", "Length",
                "HashCodeString",
                "TransferPosition", "PK_Document", "FK_Objekt", "FK_Person", "ID", "FilemangerFormKey", "Ready",
                "Filesize",
                "HashCode", "NoCheckin", "CheckedOut", "EncryptedPK", "PK_KonZertSammelauftrag", "kza",
                "FK_DocumentParent",
                "TransferPositionInDocument", "ParentId", "TimeStamp", "Disabled", "PhysicalCoordinationStatus_",
                "PhysicalAvailable", "IsOperatorSummary", "FK_DocumentHistory"
            };
            // Every child band is hidden: the documents have one child list (DocumentGruppe_), so
            // there is no band 2 to name.
            for (int band = 1; band < grdDocuments.DisplayLayout.Bands.Count; band++)
                grdDocuments.DisplayLayout.Bands[band].Hidden = true;

            // Hidden columns are also removed from the column chooser so they cannot be brought
            // back.
            foreach (string hideColumn in columnsToHide)
            {
                if (grdDocuments.DisplayLayout.Bands[0].Columns.Exists(hideColumn))
                {
                    grdDocuments.DisplayLayout.Bands[0].Columns[hideColumn].Hidden = true;
                    grdDocuments.DisplayLayout.Bands[0].Columns[hideColumn].ExcludeFromColumnChooser =
                        ExcludeFromColumnChooser.True;
                }
            }
        }

        /// <summary>
        /// Hides the second band whenever the grid's layout is initialised.
        /// </summary>
        public void grdDocuments_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            grdDocuments.DisplayLayout.Bands[1].Hidden = true;
        }

        /// <summary>
        /// Attaches an UltraDropDown bound to the table as the column's value list, so the cell
        /// stores the valueMember value and shows the displayMember text, as a drop-down list.
        /// </summary>
        private void SetCombo(System.Data.DataTable dataTable, string valueMember, string displayMember,
                              UltraGridColumn column)
        {
            UltraDropDown udd = new UltraDropDown();
            udd.ValueMember = valueMember;
            udd.DisplayMember = displayMember;
            udd.DataSource = dataTable;
            udd.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            column.Style = ColumnStyle.DropDownList;
            column.CellAppearance.TextHAlign = HAlign.Left;
            column.ValueList = udd;
        }

        /// <summary>
        /// Reloads the storage, re-filters the order's documents and rebinds the grid before
        /// rebuilding its layout.
        /// </summary>
        public void RefreshDocuments()
        {
            InspectionOrderStorage.Instance.Refresh();
            var documents = GetDocumentList();
            grdDocuments.DataSource = documents;
            RefreshGrid();
        }

        /// <summary>
        /// Finds the order's document with this id; First throws InvalidOperationException when
        /// none matches.
        /// </summary>
        private Core.Data.Classes.Document BuildDocumentAndDocumentGruppe(Guid documentId)
        {
            return inspectionOrder.Documents.Where(doc => doc.ID == documentId).First();
        }

        /// <summary>
        /// Refresh needs no selection and is handled first. Every other item acts only when at
        /// least one row is selected, including Add.
        /// </summary>
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name == "tbbRefresh")
            {
                RefreshDocuments();
                contextMenuStrip.Hide();
                return;
            }

            var rows = grdDocuments.Selected.Rows;

            if (rows != null && rows.Count > 0)
            {
                Guid documentId;
                Core.Data.Classes.Document document = null;
                // The first selected row supplies the document for the single-document actions
                // (Save as, Export, Clipboard).
                documentId = (Guid) rows[0].Cells["ID"].Value;
                // The menu is closed before any dialog or command runs.
                contextMenuStrip.Hide();

                switch (e.ClickedItem.Name)
                {
                    case "tbbAdd":
                        AddDocument();
                        break;
                    case "tbbDelete":
                        // Delete runs a command for each selected row and reloads the list once at
                        // the end.
                        foreach (var row in rows)
                        {
                            var currentDocumentId = (Guid) row.Cells["ID"].Value;
                            document = BuildDocumentAndDocumentGruppe(currentDocumentId);
                            new DeleteDocumentCommand(inspectionOrder,
                                                      document).Execute();
                        }
                        RefreshDocuments();
                        break;
                    case "tbbEditDetails":
                        SelectEditDetails(rows);
                        break;
                    case "tbbSaveAs":
                        document = BuildDocumentAndDocumentGruppe(documentId);
                        SaveAsDocument(document);
                        break;
                    case "tbbExport":
                        document = BuildDocumentAndDocumentGruppe(documentId);
                        ExportDocument(document);
                        break;
                    case "tbbClipboard":
                        document = BuildDocumentAndDocumentGruppe(documentId);
                        new ClipboardDocumentCommand(inspectionOrder, document).Execute();
                        break;
                    case "tbbDownload":
                        // Download gathers the ids of all selected rows and handles them in one
                        // order.
                        var selectedDocuments = new List<Guid>();
                        foreach (var row in rows)
                        {
                            selectedDocuments.Add((Guid) row.Cells["ID"].Value);
                        }
                        DownloadDocuments(selectedDocuments.ToArray(), orderNummer);
                        break;
                }
            }
        }

        /// <summary>
        /// Collects the ID of each selected row and passes the list to EditDetails.
        /// </summary>
        private void SelectEditDetails(SelectedRowsCollection rows)
        {
            List<Guid> documentsId = new List<Guid>();
            foreach (var row in rows)
            {
                Guid currentDocumentId = (Guid)row.Cells["ID"].Value;
                documentsId.Add(currentDocumentId);
            }
            EditDetails(documentsId);
        }

        /// <summary>
        /// Builds or updates a download order for the given documents and runs one download command
        /// over them. A stored order for this order id and worker type is reused; otherwise a new
        /// one is created in Exception status and not ready.
        /// </summary>
        private void DownloadDocuments(Guid[] documentIds, string orderNummer)
        {
            var order = new DocumentTaskSerializer().Deserialize(orderId, WorkerType.CorrespondenceCenterOffice);

            if (order == null)
            {
                order = new OrderItem(true, orderId);
                order.Status = Status.Exception;
                order.Ready = false;
                order.OrderNo = orderNummer;
                order.No1 = inspectionOrder.ClientNumber1;
                order.Type = WorkerType.CorrespondenceCenterOffice;
            }
            List<Core.Data.Classes.Document> orderDocuments = new List<Core.Data.Classes.Document>();
            foreach (Guid documentId in documentIds)
            {
                var document = BuildDocumentAndDocumentGruppe(documentId);
                bool noCheckin = false;
                if (inspectionOrder != null)
                {
                    // NoCheckin is read from the order's document table row with the same primary
                    // key; First throws if that row is missing.
                    noCheckin = inspectionOrder.m_DataStorage.Dt_Documents.AsEnumerable().Where(
                        row => row.Field<Guid>("PK_Document") == documentId).First().Field<bool>("NoCheckin");    
                }
                
                document.NoCheckin = noCheckin;

                // Documents already present in the stored order are updated in place; others get a
                // new entry, so one id never appears twice in order.Documents.
                var doc = order.Documents.Find(d => d.Id == document.ID);
                orderDocuments.Add(document);
                if (doc == null)
                {
                    // A new entry starts at transfer position 0, not ready and in Exception
                    // status, with its name, length and order fields copied from the document and
                    // order.
                    var dd = new Ecert.Onsite.DocumentBase.Document();
                    dd.Id = document.ID;
                    dd.Length = document.Length;
                    dd.Name = document.Name;
                    dd.OrderId = order.ID;
                    dd.No1 = order.No1;
                    dd.OrderNumber = order.OrderNo;
                    dd.TransferPositionInDocument = 0;
                    dd.Ready = false;
                    dd.Status = Status.Exception;
                    dd.NoCheckin = noCheckin;
                    // An existing documentEvent on the document's own entry is carried over;
                    // otherwise the new entry becomes the document's entry.
                    if (document.Document_ != null && document.Document_.documentEvent != null)
                    {
                        dd.documentEvent = document.Document_.documentEvent;
                    }
                    else
                    {
                        document.Document_ = dd;
                    }

                    order.Documents.Add(dd);
                }
                else
                {
                    // An existing entry is reset the same way: position 0, not ready, Exception
                    // status and refreshed name, length and order fields.
                    doc.Length = document.Length;
                    doc.Name = document.Name;
                    doc.OrderId = order.ID;
                    doc.No1 = order.No1;
                    doc.OrderNumber = order.OrderNo;
                    doc.TransferPositionInDocument = 0;
                    doc.Ready = false;
                    doc.Status = Status.Exception;
                    if (document.Document_ != null && document.Document_.documentEvent != null)
                    {
                        doc.documentEvent = document.Document_.documentEvent;
                    }
                    else
                    {
                        document.Document_ = doc;
                    }
                }
            }

           // All documents are passed together with the order to one command.
           new DownloadDocumentCommand(inspectionOrder, orderDocuments.ToArray(), order).Execute();  
        }
        
        /// <summary>
        /// Opens the add-file dialog modally with the current object, person, form key, order and
        /// status lookup, and reloads the list only when it closes with OK.
        /// </summary>
        private void AddDocument()
        {
            frmSourceSafeAddFile frmSourceSafeAddFile = new frmSourceSafeAddFile(objectId, personId, fk_FileManagerFormKey, inspectionOrder, localizedOfflineLightPhysicalCoordinationStatus);
            if (ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(frmSourceSafeAddFile) == DialogResult.OK)
            {
                RefreshDocuments();
            }
        }

        /// <summary>
        /// One document opens the single-document edit dialog, several open the multi-document
        /// version, and an empty list shows nothing.
        /// </summary>
        private void EditDetails(List<Guid> documentsId)
        {
            List<Core.Data.Classes.Document> documents = new List<Core.Data.Classes.Document>();
            foreach (var documentId in documentsId)
            {
                Core.Data.Classes.Document document = BuildDocumentAndDocumentGruppe(documentId);
                documents.Add(document);
            }
            if (documents.Count == 1)
            {
                frmSourceSafeEditFile frmSourceSafeEditFile = new frmSourceSafeEditFile(documents.First(),
                                                                                        inspectionOrder);
                ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(frmSourceSafeEditFile);
            }
            else if (documents.Count > 1)
            {
                frmSourceSafeEditFile frmSourceSafeEditFile = new frmSourceSafeEditFile(documents, inspectionOrder);
                ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(frmSourceSafeEditFile);
            }
        }

        /// <summary>
        /// Asks for a target file with a fixed PDF filter and default extension, then exports the
        /// document there; cancelling does nothing.
        /// </summary>
        private void ExportDocument(Core.Data.Classes.Document document)
        {
            saveFileDialog.DefaultExt = "pdf";
            saveFileDialog.Filter = string.Format("pdf |*.pdf");
            saveFileDialog.AddExtension = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = saveFileDialog.FileName;
                new ExportDocumentCommand(inspectionOrder, document, file).Execute();
            }
        }

        /// <summary>
        /// Uses the document's ContentType as the extension, e.g. "docx" gives default extension
        /// docx and the filter "|*.docx"; the file is saved only if the dialog returns OK.
        /// </summary>
        private void SaveAsDocument(Core.Data.Classes.Document document)
        {
            saveFileDialog.DefaultExt = document.ContentType;
            saveFileDialog.Filter = string.Format("|*.{0}", document.ContentType);
            saveFileDialog.AddExtension = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string file = saveFileDialog.FileName;
                new SaveAsDocumentCommand(inspectionOrder, document, file).Execute();
            }
        }
        #endregion


        /// <summary>
        /// Toolbar button that opens the same add-file dialog as the context menu's Add item.
        /// </summary>
        private void AddNewWithOption_Click(object sender, EventArgs e)
        {
            AddDocument();
        }

        /// <summary>
        /// Sets the edit-details button from the first selected data row. Read-only mode, Visible
        /// or Forbidden access, or a disabled document turn it off; otherwise it is on. With no
        /// selected data row the button keeps its current state.
        /// </summary>
        private void ConfigEditDocumentDetails()
        {
            var rows = grdDocuments.Selected.Rows;

            if (rows != null && rows.Count > 0 && rows[0].IsDataRow)
            {
                var documentId = (Guid) rows[0].Cells["ID"].Value;
                Core.Data.Classes.Document document = BuildDocumentAndDocumentGruppe(documentId);

                if (documentMode == DocumentMode.ReadOnly || accessMode == AccessMode.Visible ||
                    accessMode == AccessMode.Forbidden)
                {
                    tbbEditDocumentDetails.Enabled = false;
                    return;
                }

                if (document.Disabled)
                {
                    tbbEditDocumentDetails.Enabled = false;
                    return;
                }
                tbbEditDocumentDetails.Enabled = true;

            }
        }

        
        /// <summary>
        /// Switches off every context menu item except Download and Refresh.
        /// </summary>
        private void DisableCommands()
        {
            contextMenuStrip.Items["tbbAdd"].Enabled = false;
            contextMenuStrip.Items["tbbDelete"].Enabled = false;
            contextMenuStrip.Items["tbbExport"].Enabled = false;
            contextMenuStrip.Items["tbbSaveAs"].Enabled = false;
            contextMenuStrip.Items["tbbClipboard"].Enabled = false;
            contextMenuStrip.Items["tbbEditDetails"].Enabled = false;
        }

        /// <summary>
        /// Sets each context menu item from the first selected document and the mode. Without a
        /// selection the items keep their previous state.
        /// </summary>
        private void ConfigContextMenuStrip()
        {
            var rows = grdDocuments.Selected.Rows;
            if (rows != null && rows.Count > 0)
            {
                var documentId = (Guid) rows[0].Cells["ID"].Value;
                Core.Data.Classes.Document document = BuildDocumentAndDocumentGruppe(documentId);

                // In read-only mode only Download and the viewing items can be enabled, and the
                // method stops here.
                if (documentMode == DocumentMode.ReadOnly)
                {
                    DisableCommands();
                    if (!document.Disabled)
                    {
                        contextMenuStrip.Items["tbbDownload"].Enabled = true;
                        // A document counts as on hand when it is physically available and its
                        // status is Delivered or DownLoaded.
                        bool avaliable = document.PhysicalAvailable &&
                                         (document.PhysicalCoordinationStatus_ == PhysicalCoordinationStatus.Delivered ||
                                          document.PhysicalCoordinationStatus_ ==
                                          PhysicalCoordinationStatus.DownLoaded);
                        contextMenuStrip.Items["tbbSaveAs"].Enabled = avaliable;
                        contextMenuStrip.Items["tbbClipboard"].Enabled = avaliable;
                        contextMenuStrip.Items["tbbExport"].Enabled = avaliable;
                        // Text and config files cannot be exported here even when available.
                        if ((document.ContentType == "txt" || document.ContentType == "config"))
                        {
                            contextMenuStrip.Items["tbbExport"].Enabled = false;
                        }
                    }
                    else
                    {
                        contextMenuStrip.Items["tbbDownload"].Enabled = false;
                        contextMenuStrip.Items["tbbSaveAs"].Enabled = false;
                        contextMenuStrip.Items["tbbClipboard"].Enabled = false;
                        contextMenuStrip.Items["tbbExport"].Enabled = false;
                    }
                    return;
                }

                // Add follows the permission worked out in DataBind and RefreshGrid.
                if (addDocumentAllowed)
                {
                    contextMenuStrip.Items["tbbAdd"].Enabled = true;
                }
                else
                {
                    contextMenuStrip.Items["tbbAdd"].Enabled = false;
                }

                // Delete is only offered for documents with Added set.
                if (document.Added)
                {
                    contextMenuStrip.Items["tbbDelete"].Enabled = true;
                }
                else
                {
                    contextMenuStrip.Items["tbbDelete"].Enabled = false;
                }

                if (!document.Disabled)
                {
                    // When the document is on hand, Download is switched off and the other items
                    // on; otherwise the reverse.
                    if (document.PhysicalAvailable &&
                        (document.PhysicalCoordinationStatus_ == PhysicalCoordinationStatus.Delivered ||
                         document.PhysicalCoordinationStatus_ == PhysicalCoordinationStatus.DownLoaded))
                    {
                        contextMenuStrip.Items["tbbDownload"].Enabled = false;
                        if (!document.Disabled)
                        {
                            contextMenuStrip.Items["tbbEditDetails"].Enabled = true;
                            contextMenuStrip.Items["tbbSaveAs"].Enabled = true;
                            contextMenuStrip.Items["tbbClipboard"].Enabled = true;
                        }
                        else
                        {
                            contextMenuStrip.Items["tbbEditDetails"].Enabled = false;
                            contextMenuStrip.Items["tbbSaveAs"].Enabled = false;
                            contextMenuStrip.Items["tbbClipboard"].Enabled = false;
                        }

                        if (document.ContentType != "txt" && document.ContentType != "config")
                        {
                            contextMenuStrip.Items["tbbExport"].Enabled = false;
                        }
                        else
                        {
                            contextMenuStrip.Items["tbbExport"].Enabled = true;
                        }
                    }
                    else
                    {
                        // A document not on hand can only be downloaded.
                        contextMenuStrip.Items["tbbDownload"].Enabled = true;
                        contextMenuStrip.Items["tbbEditDetails"].Enabled = false;
                        contextMenuStrip.Items["tbbSaveAs"].Enabled = false;
                        contextMenuStrip.Items["tbbClipboard"].Enabled = false;
                        contextMenuStrip.Items["tbbExport"].Enabled = false;
                    }
                }
                else
                {
                    contextMenuStrip.Items["tbbDownload"].Enabled = false;
                    contextMenuStrip.Items["tbbExport"].Enabled = false;
                    contextMenuStrip.Items["tbbSaveAs"].Enabled = false;
                    contextMenuStrip.Items["tbbClipboard"].Enabled = false;
                    contextMenuStrip.Items["tbbEditDetails"].Enabled = false;
                }
            }
        }

        /// <summary>
        /// A right click selects the row under the pointer, recomputes the menu items and shows the
        /// menu at the cursor. Every click then updates the edit-details button.
        /// </summary>
        private void grdDocuments_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SelectRow(e);

                // The menu is hidden before it is reconfigured and shown again at the new
                // position.
                contextMenuStrip.Hide();
                ConfigContextMenuStrip();
                contextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
            }

            ConfigEditDocumentDetails();
        }

        /// <summary>
        /// Hit-tests the clicked point and selects the grid row found there, but only for a data
        /// row; group-by or other special rows are ignored.
        /// </summary>
        private void SelectRow(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var row = grdDocuments.DisplayLayout.UIElement.ElementFromPoint(e.Location).GetContext(
                    typeof(UltraGridRow)) as UltraGridRow;
                if (row != null)
                {
                    if (row.IsDataRow)
                    {
                        row.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Toolbar Refresh reloads the list just like the context menu's Refresh item.
        /// </summary>
        private void Refresh_Click(object sender, EventArgs e)
        {
            RefreshDocuments();
        }

        /// <summary>
        /// Opens the double-clicked document, warning first when it can only be read. Only an
        /// upload in progress blocks opening; an order already uploaded still opens.
        /// </summary>
        private void grdDocuments_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (e.Row == null || !e.Row.IsDataRow)
            {
                return;
            }

            LocalizedObject locObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject(
                "OfflineLight.Common");

            if (CheckUploading())
            {
                var documentId = (Guid)e.Row.Cells["ID"].Value;
                var filename = (string) e.Row.Cells["Name"].Value;
                var localPath = (string) e.Row.Cells["LocalPath"].Value;

                // The NoCheckin cell is cast to bool, so the column must hold a non-null value.
                var noCheckin = (bool)e.Row.Cells["NoCheckin"].Value;
                var document = BuildDocumentAndDocumentGruppe(documentId);

                // Disabled documents are ignored on double-click without any message.
                if (!document.Disabled)
                {
                    // The local file path comes from LocalDocumentInspector; a missing file keeps
                    // FileAttributes.Normal.
                    IFileInfo fi =
                        FileInfoFactory.Create(
                            new LocalDocumentInspector()
                                .ConvertDocumentToFileName(document));

                    var attributes = FileAttributes.Normal;
                    if (fi.Exists())
                    {
                        attributes = fi.GetAttributes();
                    }

                    // The file is treated as read-only when check-in is off, the access is only
                    // Visible, or the file carries the ReadOnly attribute.
                    if (noCheckin || document.AccessMode == Ecert.Onsite.DocumentBase.AccessMode.Visible ||
                        (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {

                        var systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
                        bool showReadOnlyMessageBox = false;
                        if (systemSettingsService != null)
                        {
                            // The setting defaults to true; without a settings service the warning
                            // is skipped and the file opens directly.
                            showReadOnlyMessageBox = systemSettingsService.GetSetting("sourcesafer.showreadonlymessagebox", true);
                        }


                        if (showReadOnlyMessageBox)
                        {
                            DialogResult result =
                                Utils.ShowInfoWarning(
                                    locObject.GetText("OnlyReadFileAccessMessage",
                                        "You are only allowed to read this file, changes in this file won't be saved"),
                                    MessageBoxButtons.OKCancel);
                            // OK opens the file; Cancel leaves it closed.
                            if (result == DialogResult.OK)
                            {
                                OpenDocument(documentId, filename, localPath);
                            }
                        }
                        else
                        {
                            OpenDocument(documentId, filename, localPath);
                        }
                    }
                    else
                    {
                        OpenDocument(documentId, filename, localPath);
                    }
                }
            }
            else
            {
                Utils.ShowInfoWarning(
                                    locObject.GetText("InspectionOrderUploadedOrUploadingFileAccessMessage",
                                        "You are not allowed to open this file, the inspection order is uploading."),
                                    MessageBoxButtons.OK);
            }          
        }

        /// <summary>
        /// Runs the open command and then notifies DocumentOpen subscribers, if any, with the
        /// document id.
        /// </summary>
        private void OpenDocument(Guid documentId, string filename, string localPath)
        {
            new OpenDocumentCommand(
               inspectionOrder, documentId, orderId, filename, localPath).Execute();

            if (DocumentOpen != null)
            {
                DocumentOpen(this, new OpenDocumentEventArgs(documentId));
            }
        }

        /// <summary>
        /// Toolbar edit button; it acts on every selected row, like the context menu's Edit details
        /// item.
        /// </summary>
        private void EditDocumentDetails_Click(object sender, EventArgs e)
        {
            var rows = grdDocuments.Selected.Rows;
            SelectEditDetails(rows);
        }
    }
}
