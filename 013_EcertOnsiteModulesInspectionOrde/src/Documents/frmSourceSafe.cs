/*
 * A documents window for one inspection order and one object: it filters the order's documents
 * down to those whose document groups match the object and the group rules, shows them in a grid,
 * and lets the user open, add, delete, edit, save, export, copy and download them. DataBind must
 * run first, since it reads the order's header row, works out the access mode and upload
 * permission, binds the list and then calls RefreshGrid, which relies on the bound columns and
 * bands. Toolbar clicks, the right-click menu and a row double-click then act on the selected grid
 * rows through command objects. After each change the list is rebuilt through RefreshDocuments.
 */
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Document;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Modules.InspectionOrder.Commands;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
  using Document = Ecert.Onsite.Core.Data.Classes.Document;
  using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

  public partial class frmSourceSafe : OfflineFormBase
  {
    #region Projectspecific
    /// <summary>
    /// The order whose Documents collection and data storage every query, command and dialog in
    /// this form works against.
    /// </summary>
    private InspectionOrder inspectionOrder;
    /// <summary>
    /// Filled in DataBind from the first header row; OpenDocument and DownloadDocuments use it, so
    /// they depend on DataBind having run.
    /// </summary>
    private Guid orderId;
    private string orderNummer;
    private Guid objectId;
    private Guid personId;
    /// <summary>
    /// Standard or ReadOnly. ReadOnly turns off the add and edit toolbar buttons and most
    /// context-menu items, whatever the access rights say.
    /// </summary>
    private DocumentMode documentMode;

    // ParameterStuff
    private int documentGruppeSource;
    /// <summary>
    /// Derived in DataBind from the highest right among the file categories, or ReadOnly when there
    /// are none; ConfigEditDocumentDetails disables editing for Visible and ReadOnly.
    /// </summary>
    private AccessMode accessMode;
    /// <summary>
    /// Set in DataBind and cleared by RefreshGrid in ReadOnly mode; read by ConfigContextMenuStrip
    /// to enable the Add item.
    /// </summary>
    private bool addDocumentAllowed = true;
    /// <summary>
    /// Nullable flag read by MatchDocumentGruppe; with its value of false only groups whose
    /// EditDuringWorkflow is false pass the filter.
    /// </summary>
    private bool? editDuringWorkflow = false;
    /// <summary>
    /// Built from the STPhysicalCoordinationStatus table and handed to every listed document and to
    /// the add-file dialog; stays null when that table is missing.
    /// </summary>
    private LocalizedObject localizedOfflineLightPhysicalCoordinationStatus;

    /// <summary>
    /// Stays -1 unless the caller passes a key; it is forwarded to the file-category lookup in
    /// DataBind and to the add-file dialog.
    /// </summary>
    private int fk_FileManagerFormKey = -1;
    #endregion

    #region Public members
    /// <summary>
    /// Raised by OpenDocument after the open command has run, carrying the opened document's ID.
    /// </summary>
    public event EventHandler<OpenDocumentEventArgs> DocumentOpen;

    /// <summary>
    /// Recomputed on every read with the same filter as GetDocumentList, so it reflects the order's
    /// documents as they are now, not the list bound to the grid.
    /// </summary>
    public List<Document> Files
    {
      // A document is kept when at least one of its groups matches: either the group or the
      // document belongs to objectId, and MatchDocumentGruppe accepts the pair.
      get { return inspectionOrder.Documents.Where(doc => doc.DocumentGruppe_.Where(dg => (dg.ObjektId == objectId || doc.ObjektId == objectId) && this.MatchDocumentGruppe(doc, dg)).ToList().Count > 0).ToList(); }
    }

    #endregion

    #region object methodes

    /// <summary>
    /// Only stores its arguments; no data is loaded until DataBind is called.
    /// </summary>
    public frmSourceSafe(InspectionOrder inspectionOrder, Guid objectId, Guid personId, DocumentMode documentMode = DocumentMode.Standard, int fk_FileManagerFormKey = -1)
    {
      InitializeComponent();
      this.inspectionOrder = inspectionOrder;
      this.objectId = objectId;
      this.personId = personId;
      this.documentMode = documentMode;
      this.fk_FileManagerFormKey = fk_FileManagerFormKey;
    }

    /// <summary>
    /// Applies localized text to the grid, the form, the context menu and the toolbar, each from
    /// its own localized object.
    /// </summary>
    public override void Localize()
    {
      ILocalizationService locService = ServiceManager.Current.GetService<ILocalizationService>();
      // Each pair links a grid column key to a differently named localized entry, such as the Name
      // column with Filename, and is passed with the grid's localized object.
      Dictionary<String, String> dict = new Dictionary<String, String>();

      dict.Add("Name", "Filename");
      dict.Add("Subject", "Betreff");
      dict.Add("KB", "FilesizeKB");
      dict.Add("Length", "Filesize");
      dict.Add("FilemanagerForm", "FK_FilemanagerForm");

      LocalizedObject localizedGrid = locService.GetObject("SourceSaferFiles");
      LocalizationHelper.Localize(this.grdDocuments, localizedGrid, dict);

      LocalizedObject localizedSourceSafe = locService.GetObject("SourceSafer");
      LocalizationHelper.Localize(this, localizedSourceSafe);

      LocalizedObject localizedContextMenue = locService.GetObject("OfflineLight.DocumentContextMenue");
      LocalizationHelper.Localize(this.contextMenuStrip, localizedContextMenue);

      LocalizedObject localizedToolstrip = locService.GetObject("OfflineLight.DocumentToolbox");
      LocalizationHelper.Localize(this.toolbox, localizedToolstrip);
    }

    /// <summary>
    /// Configures the bound grid: read-only rows, image columns, hidden columns, lookup dropdowns
    /// and the enabled state of the toolbar buttons. It indexes bands 1 and 2 and named band-0
    /// columns, so a data source must be bound first.
    /// </summary>
    private void RefreshGrid()
    {
      // Attached on every call; the handler hides band 1 each time the grid raises
      // InitializeLayout.
      grdDocuments.InitializeLayout += grdDocuments_InitializeLayout;

      // allgemein
      grdDocuments.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
      grdDocuments.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
      grdDocuments.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
      grdDocuments.DisplayLayout.Override.SelectTypeRow = SelectType.Default;
      grdDocuments.DisplayLayout.Override.SelectTypeCell = SelectType.None;
      grdDocuments.DisplayLayout.Override.SelectTypeCol = SelectType.None;
      grdDocuments.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;

      // The AccessMode column shows one 16x16 image per access mode in place of the value, in an
      // 18-pixel-wide column.
      grdDocuments.SetImageCol<Ecert.Onsite.DocumentBase.AccessMode, Bitmap>(
      "AccessMode",
      new Dictionary<Ecert.Onsite.DocumentBase.AccessMode, Bitmap> {
        { Ecert.Onsite.DocumentBase.AccessMode.ReadOnly, eCert.Resources.Correspondence.document_forbidden_16x16 },
                { Ecert.Onsite.DocumentBase.AccessMode.Visible, eCert.Resources.Correspondence.document_view_16x16 },
                { Ecert.Onsite.DocumentBase.AccessMode.Edit, eCert.Resources.Correspondence.document_edit_16x16 },
        { Ecert.Onsite.DocumentBase.AccessMode.SignEdit, eCert.Resources.Correspondence.user_ok_16x16 }
            },
      18);

      // The CheckedOut column maps the values 0, 1 and 2 to lock, open-lock and forbidden images.
      grdDocuments.SetImageCol<int, Bitmap>(
      "CheckedOut",
      new Dictionary<int, Bitmap> {
        { 0, eCert.Resources.Correspondence.lock_16x16 },
                { 1, eCert.Resources.Correspondence.lockopen_16x16 },
                { 2, eCert.Resources.Correspondence.sign_forbidden_16x16 }
            },
      18);

      grdDocuments.SetModes(ECUltraGrid.GridModes.HeaderSelection | ECUltraGrid.GridModes.FilterRow);

      //tell the UltraGrid Control to display the provided values
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Header.VisiblePosition = 0;
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Header.Fixed = true;
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
      // Overrides the Default row selection set above, so that several rows can be selected for
      // delete, edit and download.
      grdDocuments.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;

      grdDocuments.DisplayLayout.Override.SelectTypeCell = SelectType.None;
      Infragistics.Win.EmbeddableImageRenderer emImageRend = new Infragistics.Win.EmbeddableImageRenderer();
      emImageRend.ScaleImage = Infragistics.Win.ScaleImage.Never;
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Editor = emImageRend;
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].CellAppearance.ImageHAlign = HAlign.Center;
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].CellAppearance.ImageVAlign = VAlign.Middle;
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].Width = 25;
      grdDocuments.DisplayLayout.Bands[0].Columns["Icon"].AllowRowFiltering = DefaultableBoolean.False;
      grdDocuments.DisplayLayout.Bands[0].Columns["KB"].Format = "#,##0 KB";
      grdDocuments.DisplayLayout.Bands[0].Columns["KB"].CellAppearance.TextHAlign = HAlign.Right;
      // The header check box of Selected is tied to the Disabled column, which the next line also
      // uses for italic rows.
      grdDocuments.ShowCheckBoxInColumnHeader("Selected", "Disabled");
      grdDocuments.ItalicCol = "Disabled";
      //settings for  the filerow
      grdDocuments.ShowFilterRow(true, true);
      grdDocuments.DisplayLayout.Override.MaxSelectedRows = -1;
      grdDocuments.CheckForRowColors();

      //Haupttabelle komplett in der 1. UltraGrid ausgeben
      grdDocuments.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
      // These columns are internal keys, paths, hashes and transfer state; each one present in
      // band 0 is hidden and also removed from the column chooser so the user cannot show it
      // again.
      string[] hiddenCols = {"ObjektID", "Localpath", "OrderItem_",  "Document_", "IsReadOnly", "PersonID", "Length", "HashCodeString", "TransferPosition",
                "PK_Document", "FK_Objekt", "FK_Person", "ID", "FilemangerFormKey", "Ready", "Filesize", "HashCode", "NoCheckin", "CheckedOut", "EncryptedPK",
                "PK_KonZertSammelauftrag", "kza", "FK_DocumentParent", "TransferPositionInDocument",
                "ParentId", "TimeStamp", "Disabled", "PhysicalCoordinationStatus_", "PhysicalAvailable" };

      grdDocuments.DisplayLayout.Bands[1].Hidden = true;
      grdDocuments.DisplayLayout.Bands[2].Hidden = true;

      foreach (var col in hiddenCols)
      {
        // Exists is checked because not every name here is a column of the bound type; indexing a
        // missing key would fail.
        if (grdDocuments.DisplayLayout.Bands[0].Columns.Exists(col))
        {
          grdDocuments.DisplayLayout.Bands[0].Columns[col].Hidden = true;
          grdDocuments.DisplayLayout.Bands[0].Columns[col].ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
        }
      }

      foreach (UltraGridColumn col in grdDocuments.DisplayLayout.Bands[0].Columns)
      {
        // Every visible column is made read-only; editing goes through the details dialog and not
        // through the grid.
        col.CellActivation = Activation.NoEdit;
        col.Header.FixedHeaderIndicator = FixedHeaderIndicator.Button;
      }

      // Each lookup table turns a stored key into its Bezeichnung text in the grid; Systemfileart
      // is keyed by FK_Syskat, the two status columns by PK_ST.
      DataTable dataTable = inspectionOrder.m_DataStorage.Data.Tables["STSystemfileart"];
      UltraGridColumn col1 = grdDocuments.DisplayLayout.Bands[0].Columns["Systemfileart"];
      SetCombo(dataTable, "FK_Syskat", "Bezeichnung", col1);

      dataTable = inspectionOrder.m_DataStorage.Data.Tables["STDocumentWebStatus"];
      col1 = grdDocuments.DisplayLayout.Bands[0].Columns["DocumentWebStatus"];
      SetCombo(dataTable, "PK_ST", "Bezeichnung", col1);

      dataTable = inspectionOrder.m_DataStorage.Data.Tables["STDokumentpruefstatus"];
      col1 = grdDocuments.DisplayLayout.Bands[0].Columns["Dokumentpruefstatus"];
      SetCombo(dataTable, "PK_ST", "Bezeichnung", col1);

      // BUTTONS
      if (this.documentMode == DocumentMode.ReadOnly)
      {
        this.tbbNewWithOption.Enabled = false;
        this.tbbEditDocumentDetails.Enabled = false;
        this.addDocumentAllowed = false;
      }

      // Runs last so the edit button reflects the selection SetShowStatus may have made.
      ConfigEditDocumentDetails();
    }

    /// <summary>
    /// Turns a grid column into a drop-down list backed by a new UltraDropDown: the cell keeps the
    /// valueMember key and shows the matching displayMember text.
    /// </summary>
    private void SetCombo(DataTable dataTable, string valueMember, string displayMember, UltraGridColumn column)
    {
      UltraDropDown ultraDropDown = new UltraDropDown();
      ultraDropDown.ValueMember = valueMember;
      ultraDropDown.DisplayMember = displayMember;
      ultraDropDown.DataSource = dataTable;
      ultraDropDown.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
      column.Style = ColumnStyle.DropDownList;
      column.CellAppearance.TextHAlign = HAlign.Left;
      column.ValueList = ultraDropDown;
    }

    /// <summary>
    /// Enables the toolbar edit button from the first selected row. When nothing is selected the
    /// button keeps its current state.
    /// </summary>
    private void ConfigEditDocumentDetails()
    {
      SelectedRowsCollection rows = this.grdDocuments.Selected.Rows;

      if (rows != null && rows.Count > 0)
      {
        Guid documentId = (Guid)rows[0].Cells["ID"].Value;
        Document document = this.BuildDocumentAndDocumentGruppe(documentId);

        // ReadOnly mode and the Visible and ReadOnly access modes always disable editing;
        // otherwise the first selected document's Disabled flag decides.
        if (this.documentMode == DocumentMode.ReadOnly || accessMode == AccessMode.Visible || accessMode == AccessMode.ReadOnly)
        {
          tbbEditDocumentDetails.Enabled = false;
        }
        else
        {
          if (document.Disabled)
          {
            tbbEditDocumentDetails.Enabled = false;
          }
          else
          {
            tbbEditDocumentDetails.Enabled = true;
          }
        }
      }
    }

    /// <summary>
    /// Looks up the order's document with the given ID. First throws InvalidOperationException when
    /// no document matches, so callers pass IDs taken from grid rows.
    /// </summary>
    private Document BuildDocumentAndDocumentGruppe(Guid documentId)
    {
      return this.inspectionOrder.Documents.Where(doc => doc.ID == documentId).First();
    }

    public void grdDocuments_InitializeLayout(object sender, InitializeLayoutEventArgs e)
    {
      grdDocuments.DisplayLayout.Bands[1].Hidden = true;
    }

    /// <summary>
    /// Saves the whole inspection order and reports success without checking any result.
    /// </summary>
    public override bool Save()
    {
      inspectionOrder.Save();
      return true;
    }

    /// <summary>
    /// Loads the form: reads order ID and number, derives access rights and upload permission,
    /// builds the filtered document list, wires status events and binds the grid before configuring
    /// it.
    /// </summary>
    public override void DataBind()
    {
      // Only the first header row is read; with no header rows Rows[0] throws.
      orderId = inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0].Field<System.Guid>("PK_KonZertSammelAuftrag");
      orderNummer = inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0].Field<string>("InspectionNumber");

      // process accessmode on document
      List<STEintragWithDocumentReights> hilfsDatenSystemFileKategorien = inspectionOrder.GetHilfsDatenSystemFileKategorien("STSystemfileart", fk_FileManagerFormKey);

      if (hilfsDatenSystemFileKategorien.Count > 0)
      {
        // The strongest right among all categories wins. For categories with RechtDR 1 and 3,
        // maxRechtDR is 3 and accessMode becomes (AccessMode)3.
        var maxRechtDR = hilfsDatenSystemFileKategorien.Max(dr => dr.RechtDR);
        // Max over bools is true as soon as any one category has both Upload and UploadFileType
        // set.
        var uploadAllowed = hilfsDatenSystemFileKategorien.Max(dr => dr.Upload && dr.UploadFileType);

        this.accessMode = (AccessMode)maxRechtDR;

        if (uploadAllowed && this.documentMode == DocumentMode.Standard)
        {
          // Even with upload rights, the add button stays off while the order is uploading or
          // already uploaded; adding through the context menu is still allowed here.
          tbbNewWithOption.Enabled = this.CheckUploadingOrUploaded();
          this.addDocumentAllowed = true;
        }
        else
        {
          tbbNewWithOption.Enabled = false;
          this.addDocumentAllowed = false;
        }
      }
      else
      {
        // With no file categories the form falls back to read-only and no adding.
        this.accessMode = AccessMode.ReadOnly;
        this.tbbNewWithOption.Enabled = false;
        this.addDocumentAllowed = false;
      }

      List<Document> fileList = GetDocumentList();

      DataTable table = inspectionOrder.m_DataStorage.Data.Tables["STPhysicalCoordinationStatus"];

      if (table != null)
        localizedOfflineLightPhysicalCoordinationStatus = BuildLocalizedObject(table);

      // Every listed document shares one localized status object and reports status changes so
      // that row colours can be redrawn.
      foreach (var doc in fileList)
      {
        doc.PhysicalCoordinationStatusChanged += document_PhysicalCoordinationStatusChanged;
        doc.LocalizedPhysicalCoordinationStatusObject = localizedOfflineLightPhysicalCoordinationStatus;
      }

      // The data source is set before SetShowStatus and RefreshGrid, which read rows, bands and
      // columns of the bound list.
      grdDocuments.DataSource = fileList;
      this.SetShowStatus();
      this.RefreshGrid();
    }

    /// <summary>
    /// Any change of a document's coordination status repaints all rows through SetShowStatus.
    /// </summary>
    private void document_PhysicalCoordinationStatusChanged(object sender, PhysicalCoordinationStatusEventArgs e)
    {
      SetShowStatus();
    }

    /// <summary>
    /// Builds a localized object with one attribute per table row, keyed and named by the Name
    /// column and showing the Bezeichnung column as text.
    /// </summary>
    private LocalizedObject BuildLocalizedObject(DataTable dataTable)
    {
      LocalizedObject obj = new LocalizedObject();

      foreach (DataRow row in dataTable.Rows)
      {
        obj.Attributes.Add(row["Name"].ToString(), new LocalizedAttribute() { Name = row["Name"].ToString(), Text = row["Bezeichnung"].ToString() });
      }

      return obj;
    }

    /// <summary>
    /// Same filter as the Files property: keeps documents with at least one group that belongs to
    /// objectId, or whose document does, and that MatchDocumentGruppe accepts.
    /// </summary>
    private List<Document> GetDocumentList()
    {
      return this.inspectionOrder.Documents.Where(doc => doc.DocumentGruppe_.Where(dg => (dg.ObjektId == objectId || doc.ObjektId == objectId) && this.MatchDocumentGruppe(doc, dg)).ToList().Count > 0).ToList();
    }

    /// <summary>
    /// Decides whether a group counts for this form, by combining conditions with AND. With
    /// documentGruppeSource 0 and editDuringWorkflow false, a group passes only if its Source is 0
    /// and its EditDuringWorkflow is false.
    /// </summary>
    private bool MatchDocumentGruppe(Document document, DocumentGruppe documentGruppe)
    {
      bool boolResult = true;

      // Source 1 requires groups of that same source; when editDuringWorkflow is false the group
      // must also belong to another object than the document itself.
      if (this.documentGruppeSource == 1)
      {
        boolResult &= (documentGruppe.Source == documentGruppeSource);

        if (editDuringWorkflow.HasValue && !editDuringWorkflow.Value)
        {
          boolResult &= (document.ObjektId != documentGruppe.ObjektId);
        }
      }
      else
      {
        // For any other source, a null or false editDuringWorkflow limits the groups to Source 0.
        if (!editDuringWorkflow.GetValueOrDefault())
        {
          boolResult &= (documentGruppe.Source == 0);
        }
      }

      // Applied only when the earlier checks passed and the flag has a value: false needs a
      // matching EditDuringWorkflow, true accepts either Source 0 or a matching group flag.
      if (boolResult && editDuringWorkflow.HasValue)
      {
        if (!editDuringWorkflow.Value)
        {
          boolResult &= (documentGruppe.EditDuringWorkflow == editDuringWorkflow.Value);
        }
        else
        {
          boolResult &= (documentGruppe.Source == 0 || documentGruppe.EditDuringWorkflow == editDuringWorkflow.Value);
        }
      }

      return boolResult;
    }

    /// <summary>
    /// Makes sure a row is selected, then colours every row from its coordination status.
    /// </summary>
    public void SetShowStatus()
    {
      if (grdDocuments.DisplayLayout != null && grdDocuments.DisplayLayout.Rows != null)
      {
        // Keeps at least one row selected so the context menu and edit button always have a
        // document to act on: the active row if nothing is selected, otherwise the first row when
        // nothing is selected and there is no active row.
        if (grdDocuments.Selected.Rows.Count == 0 && grdDocuments.ActiveRow != null)
        {
          grdDocuments.ActiveRow.Selected = true;

        }
        else
        {
          if (grdDocuments.Selected.Rows.Count == 0 && grdDocuments.Rows.Count > 0)
          {
            grdDocuments.Rows[0].Selected = true;
          }
        }

        foreach (UltraGridRow gridRow in grdDocuments.DisplayLayout.Rows)
        {
          PhysicalCoordinationStatus physicalCoordinationStatus = (PhysicalCoordinationStatus)gridRow.Cells["PhysicalCoordinationStatus_"].Value;

          // Rows not yet uploaded, checked in or checked out stay white and upright; any other
          // status gets a light grey background and italic text.
          if (!(physicalCoordinationStatus == PhysicalCoordinationStatus.NotYetUploaded || physicalCoordinationStatus == PhysicalCoordinationStatus.CheckedIn || physicalCoordinationStatus == PhysicalCoordinationStatus.CheckedOut))
          {
            gridRow.Appearance.BackColor = Color.FromArgb(241, 241, 241);
            gridRow.Appearance.FontData.Italic = DefaultableBoolean.True;
          }
          else
          {
            gridRow.Appearance.BackColor = Color.White;
            gridRow.Appearance.FontData.Italic = DefaultableBoolean.False;
          }
        }
      }
    }

    /// <summary>
    /// True unless an upload is in progress; used to allow opening a document.
    /// </summary>
    private bool CheckUploading()
    {
      if (this.inspectionOrder.Uploading)
        return false;

      return true;
    }

    /// <summary>
    /// True only when the order is neither uploading nor uploaded; used to allow adding a document.
    /// </summary>
    private bool CheckUploadingOrUploaded()
    {
      if (this.inspectionOrder.Uploaded || this.inspectionOrder.Uploading)
        return false;

      return true;
    }

    /// <summary>
    /// Refreshes the shared storage, rebuilds the filtered list and rebinds and reconfigures the
    /// grid; called after add, delete, a toolbar refresh or the hidden Refresh menu item.
    /// </summary>
    public void RefreshDocuments()
    {
      // refresh documents
      InspectionOrderStorage.Instance.Refresh();

      // get document list
      List<Document> fileList = GetDocumentList();
      grdDocuments.DataSource = fileList;

      // refresh the grid
      RefreshGrid();
    }

    #endregion

    #region ContextMenu-Events
    /// <summary>
    /// Runs the clicked context-menu command on the grid selection; SaveAs, Export and Clipboard
    /// use only the first selected row, Delete, Edit details and Download use all of them.
    /// </summary>
    private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      // Refresh is handled before the selection is read, so it works with no row selected.
      if (e.ClickedItem.Name == "tbbRefresh")
      {
        RefreshDocuments();
        this.contextMenuStrip.Hide();
        return;
      }

      // current document
      SelectedRowsCollection rows = this.grdDocuments.Selected.Rows;

      // Every other item, Add included, does nothing when no row is selected.
      if (rows != null && rows.Count > 0)
      {
        Document document = null;
        Guid firstDocumentId = (Guid)rows[0].Cells["ID"].Value;

        // The menu is closed before the command runs, as several commands open dialogs.
        this.contextMenuStrip.Hide();

        switch (e.ClickedItem.Name)
        {
          case "tbbAdd":
            AddDocument();
            break;
          case "tbbDelete":
            // Deletes each selected document in turn, then rebuilds the list once so the grid no
            // longer shows the removed rows.
            foreach (UltraGridRow row in rows)
            {
              Guid documentId = (Guid)row.Cells["ID"].Value;
              document = BuildDocumentAndDocumentGruppe(documentId);
              new DeleteDocumentCommand(inspectionOrder, document).Execute();
            }
            RefreshDocuments();
            break;
          case "tbbEditDetails":
            SelectEditDetails(rows);
            break;
          case "tbbSaveAs":
            document = BuildDocumentAndDocumentGruppe(firstDocumentId);
            SaveAsDocument(document);
            break;
          case "tbbExport":
            document = BuildDocumentAndDocumentGruppe(firstDocumentId);
            ExportDocument(document);
            break;
          case "tbbClipboard":
            document = BuildDocumentAndDocumentGruppe(firstDocumentId);
            new ClipboardDocumentCommand(inspectionOrder, document).Execute();
            break;
          case "tbbDownload":
            List<Guid> documentIds = new List<Guid>();
            foreach (UltraGridRow row in rows)
            {
              documentIds.Add((Guid)row.Cells["ID"].Value);
            }
            this.DownloadDocuments(documentIds.ToArray(), this.orderNummer);
            break;
        }
      }
    }

    /// <summary>
    /// Opens the add-file dialog for this object, person and form key; only an OK result refreshes
    /// the list.
    /// </summary>
    private void AddDocument()
    {
      frmSourceSafeAddFile fileAdd = new frmSourceSafeAddFile(this.objectId, this.personId, this.fk_FileManagerFormKey, this.inspectionOrder, this.localizedOfflineLightPhysicalCoordinationStatus);
      DialogResult dialogResult = ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(fileAdd);

      if (dialogResult == DialogResult.OK)
      {
        this.RefreshDocuments();
      }
    }

    /// <summary>
    /// Turns off every context-menu item except Download and Refresh; used in ReadOnly mode.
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
    /// Sets the enabled state of each context-menu item from the first selected document before the
    /// menu is shown. With nothing selected the items keep their previous state.
    /// </summary>
    private void ConfigContextMenuStrip()
    {
      SelectedRowsCollection rows = this.grdDocuments.Selected.Rows;

      if (rows != null && rows.Count > 0)
      {
        Guid documentId = (Guid)rows[0].Cells["ID"].Value;
        Document document = this.BuildDocumentAndDocumentGruppe(documentId);

        // In ReadOnly mode only Download can be enabled, and only for a document that is not
        // disabled.
        if (this.documentMode == DocumentMode.ReadOnly)
        {
          this.DisableCommands();

          if (!document.Disabled)
          {
            contextMenuStrip.Items["tbbDownload"].Enabled = true;
            return;
          }
          else
          {
            contextMenuStrip.Items["tbbDownload"].Enabled = false;
            return;
          }
        }

        if (this.addDocumentAllowed)
        {
          contextMenuStrip.Items["tbbAdd"].Enabled = true;
        }
        else
        {
          contextMenuStrip.Items["tbbAdd"].Enabled = false;
        }

        // Only documents added locally can be deleted.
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
          // These commands are set only for documents that are present locally and not yet
          // uploaded or checked in; in any other state Download follows local availability and the
          // rest are switched off.
          if (document.PhysicalAvailable && (document.PhysicalCoordinationStatus_ == PhysicalCoordinationStatus.NotYetUploaded || document.PhysicalCoordinationStatus_ == PhysicalCoordinationStatus.CheckedIn))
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

            // Export is offered only for txt and config content. Example: an available, checked-in
            // pdf enables Edit details, Save as and Clipboard, but not Download or Export.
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
            // Download is offered only while the file is not present locally.
            contextMenuStrip.Items["tbbDownload"].Enabled = !document.PhysicalAvailable;
            contextMenuStrip.Items["tbbEditDetails"].Enabled = false;
            contextMenuStrip.Items["tbbSaveAs"].Enabled = false;
            contextMenuStrip.Items["tbbClipboard"].Enabled = false;
            contextMenuStrip.Items["tbbExport"].Enabled = false;
          }
        }
        else
        {
          this.contextMenuStrip.Items["tbbDownload"].Enabled = false;
          this.contextMenuStrip.Items["tbbExport"].Enabled = false;
          this.contextMenuStrip.Items["tbbSaveAs"].Enabled = false;
          this.contextMenuStrip.Items["tbbClipboard"].Enabled = false;
          this.contextMenuStrip.Items["tbbEditDetails"].Enabled = false;
        }
      }
    }

    /// <summary>
    /// Collects the IDs of all selected rows and hands them to EditDetails.
    /// </summary>
    private void SelectEditDetails(SelectedRowsCollection rows)
    {
      List<Guid> documentIds = new List<Guid>();
      foreach (UltraGridRow row in rows)
      {
        Guid documentId = (Guid)row.Cells["ID"].Value;
        documentIds.Add(documentId);
      }
      EditDetails(documentIds);
    }

    /// <summary>
    /// Opens the edit dialog in single-document form for one ID and in multi-document form for
    /// several; an empty list opens nothing.
    /// </summary>
    private void EditDetails(List<Guid> documentsId)
    {
      List<Document> documents = new List<Document>();

      foreach (Guid documentId in documentsId)
      {
        Document document = BuildDocumentAndDocumentGruppe(documentId);
        documents.Add(document);
      }

      if (documents.Count == 1)
      {
        var form = new frmSourceSafeEditFile(documents.First(), inspectionOrder);
        ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(form);
      }
      else
      {
        if (documents.Count > 1)
        {
          var form = new frmSourceSafeEditFile(documents, inspectionOrder);
          ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(form);
        }
      }
    }

    /// <summary>
    /// Always asks for a pdf target, whatever the document's own content type, and runs the export
    /// only on OK.
    /// </summary>
    private void ExportDocument(Document document)
    {
      saveFileDialog.DefaultExt = "pdf";
      saveFileDialog.Filter = "pdf |*.pdf";
      saveFileDialog.AddExtension = true;

      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        string fileName = saveFileDialog.FileName;
        new ExportDocumentCommand(inspectionOrder, document, fileName).Execute();
      }
    }

    /// <summary>
    /// Offers only the document's own extension: for ContentType "docx" the filter is "|*.docx" and
    /// the default extension is "docx".
    /// </summary>
    private void SaveAsDocument(Document document)
    {
      saveFileDialog.DefaultExt = document.ContentType;
      saveFileDialog.Filter = string.Format("|*.{0}", document.ContentType);
      saveFileDialog.AddExtension = true;

      if (saveFileDialog.ShowDialog() == DialogResult.OK)
      {
        string fileName = saveFileDialog.FileName;
        new SaveAsDocumentCommand(inspectionOrder, document, fileName).Execute();
      }
    }

    #endregion

    #region MenuItem-Clicks
    private void AddNewWithOption_Click(object sender, System.EventArgs e)
    {
      this.AddDocument();
    }

    /// <summary>
    /// Queues the given documents for download in one file-transfer order item for this order,
    /// reusing a saved item when the serializer returns one, then runs the download command.
    /// </summary>
    private void DownloadDocuments(Guid[] documentIds, string orderNummer)
    {
      DocumentTaskSerializer serializer = new DocumentTaskSerializer();

      // A null result means no file-transfer item exists yet for orderId, so a new one is created
      // with AppendDocuments status and not ready.
      OrderItem orderItem = serializer.Deserialize(orderId, WorkerType.FileTransfer);

      if (orderItem == null)
      {
        orderItem = new OrderItem(true, orderId);
        orderItem.Status = Ecert.Onsite.DocumentBase.Status.AppendDocuments;
        orderItem.Ready = false;
        orderItem.OrderNo = orderNummer;
        orderItem.No1 = inspectionOrder.ClientNumber1;
        orderItem.Type = WorkerType.FileTransfer;
      }

      List<Document> docs = new List<Document>();

      foreach (Guid documentId in documentIds)
      {
        Document document = this.BuildDocumentAndDocumentGruppe(documentId);
        // Each document is matched to the item's transfer entry by ID, so downloading the same
        // document twice updates its entry instead of adding a second one.
        var document__ = orderItem.Documents.Find(doc => doc.Id == document.ID);
        docs.Add(document);

        if (document__ == null)
        {
          Ecert.Onsite.DocumentBase.Document doc = new Ecert.Onsite.DocumentBase.Document();
          doc.Id = document.ID;
          doc.Length = document.Length;
          doc.Name = document.Name;
          doc.OrderId = orderItem.ID;
          doc.No1 = orderItem.No1;
          doc.OrderNumber = orderItem.OrderNo;
          doc.TransferPositionInDocument = 0;
          doc.Ready = false;
          doc.Status = Ecert.Onsite.DocumentBase.Status.AppendDocuments;

          // If the document already has a transfer entry with an event, that event is carried
          // over; otherwise the new entry becomes the document's transfer entry.
          if (document.Document_ != null && document.Document_.documentEvent != null)
          {
            doc.documentEvent = document.Document_.documentEvent;
          }
          else
          {
            document.Document_ = doc;
          }
          orderItem.Documents.Add(doc);
        }
        else
        {
          // An existing entry is reset to position 0, not ready and AppendDocuments, so the
          // transfer starts again from the beginning.
          document__.Length = document.Length;
          document__.Name = document.Name;
          document__.OrderId = orderItem.ID;
          document__.No1 = orderItem.No1;
          document__.OrderNumber = orderItem.OrderNo;
          document__.TransferPositionInDocument = 0;
          document__.Ready = false;
          document__.Status = Ecert.Onsite.DocumentBase.Status.AppendDocuments;

          if (document.Document_ != null && document.Document_.documentEvent != null)
          {
            document__.documentEvent = document.Document_.documentEvent;
          }
          else
          {
            document.Document_ = document__;
          }
        }
      }
      new DownloadDocumentCommand(inspectionOrder, docs.ToArray(), orderItem).Execute();
    }

    /// <summary>
    /// A right click selects the row under the pointer, rebuilds the menu state and shows the menu
    /// at the cursor; any button then updates the edit toolbar button.
    /// </summary>
    private void grdDocuments_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        this.SelectRow(e);
        // The menu is hidden first so an open menu is reconfigured and shown again at the new
        // position.
        this.contextMenuStrip.Hide();
        this.ConfigContextMenuStrip();
        contextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
      }
      this.ConfigEditDocumentDetails();
    }

    /// <summary>
    /// Selects the data row under the mouse; clicks on headers, the filter row or empty space
    /// select nothing.
    /// </summary>
    private void SelectRow(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        UltraGridRow row = this.grdDocuments.DisplayLayout.UIElement.ElementFromPoint(e.Location).GetContext(typeof(UltraGridRow)) as UltraGridRow;

        if (row != null && row.IsDataRow)
        {
          row.Selected = true;
        }
      }
    }

    private void Refresh_Click(object sender, System.EventArgs e)
    {
      this.RefreshDocuments();
    }

    /// <summary>
    /// Opens the double-clicked document unless the order is uploading. Disabled documents are
    /// ignored, and read-only ones open only after the user confirms with OK.
    /// </summary>
    private void grdDocuments_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
    {
      LocalizedObject localizedCommon = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common");

      if (this.CheckUploading())
      {
        Guid documentId = (Guid)e.Row.Cells["ID"].Value;
        string filename = (string)e.Row.Cells["Name"].Value;
        string localPath = (string)e.Row.Cells["LocalPath"].Value;
        bool noCheckin = (bool)e.Row.Cells["NoCheckin"].Value;

        Document document = this.BuildDocumentAndDocumentGruppe(documentId);

        if (!document.Disabled)
        {
          // NoCheckin or Visible access means changes will not be kept, so the user is warned
          // first.
          if (noCheckin || document.AccessMode == Ecert.Onsite.DocumentBase.AccessMode.Visible)
          {
            if (Utils.ShowInfoWarning(localizedCommon.GetText("OnlyReadFileAccessMessage", "You are only allowed to read this file, changes in this file won't be saved"), MessageBoxButtons.OKCancel) == DialogResult.OK)
            {
              this.OpenDocument(documentId, filename, localPath);
            }
          }
          else
          {
            this.OpenDocument(documentId, filename, localPath);
          }
        }
      }
      else
      {
        Utils.ShowInfoWarning(localizedCommon.GetText("InspectionOrderUploadedOrUploadingFileAccessMessage", "You are not allowed to open this file, the inspection order is uploading."), MessageBoxButtons.OK);
      }
    }

    /// <summary>
    /// Runs the open command and then raises DocumentOpen, so listeners are notified only after the
    /// command has executed.
    /// </summary>
    private void OpenDocument(Guid documentId, string filename, string localPath)
    {
      new OpenDocumentCommand(inspectionOrder, documentId, orderId, filename, localPath).Execute();

      if (this.DocumentOpen != null)
      {
        this.DocumentOpen(this, new OpenDocumentEventArgs(documentId));
      }
    }

    /// <summary>
    /// Opens the edit dialog for all selected rows, like the toolbar edit button.
    /// </summary>
    private void EditDocumentDetails_Click(object sender, System.EventArgs e)
    {
      SelectedRowsCollection rows = this.grdDocuments.Selected.Rows;
      SelectEditDetails(rows);
    }
    #endregion

    /// <summary>
    /// Toolbar add button; its enabled state comes from DataBind and RefreshGrid.
    /// </summary>
    private void tbbNewWithOption_Click(object sender, System.EventArgs e)
    {
      this.AddDocument();
    }

    /// <summary>
    /// Toolbar edit button; opens the details dialog for every selected row.
    /// </summary>
    private void tbbEditDocumentDetails_Click(object sender, System.EventArgs e)
    {
      SelectedRowsCollection rows = this.grdDocuments.Selected.Rows;
      SelectEditDetails(rows);
    }
  }
}
