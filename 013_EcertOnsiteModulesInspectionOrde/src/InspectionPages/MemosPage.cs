/*
 * Shows the notes of an inspection order in a grid, filtered by four combo boxes, and lets the
 * user add, edit and delete them within the limits of the current data role. DataBind fills the
 * combos from helper data, reads the role flags from the order's data storage, then calls
 * RefreshDataSource to bind the filtered list and RefreshGrid to set up columns and button states.
 * The loading flag keeps the combo change handlers from re-filtering until that first binding is
 * done. New and edited notes go through the modal frmEditMemos form, and deletions go through
 * DeleteNotiz, which updates both the note collection and the data tables before saving the order.
 */
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Infragistics.Win.UltraWinGrid;
using Midetec.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public class MemosPage : InspectionPageBase
    {
        /// <summary>
        /// Person key handed to frmEditMemos when a new note is created; editing an existing note
        /// does not use it.
        /// </summary>
        private System.Guid pk_Person;
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder;
        /// <summary>
        /// Set in DataBind from the first row of the IsInEditMemoRolle table; stays false when that
        /// table has no row.
        /// </summary>
        private bool isInEditMemoRolle;
        /// <summary>
        /// Tri-state role flags: they stay null unless the first NotizenKategoienDatenrollen row
        /// has non-null ReadOnly, Editable and Delete values, and a null flag leaves the related
        /// button state untouched.
        /// </summary>
        private bool? readOnly = null;
        private bool? editable = null;
        private bool? delete = null;
        private IContainer components;
        private ECToolStrip toolbox;
        private ToolStripButton AddNew;
        private ToolStripButton Delete;
        private ToolStripButton Refresh;
        private ECUltraGrid grdNotizen;
        private Panel pnlBottom;
        private MidetecComboBox cmbStatus_Bezeichnung;
        private Label lblNotizen_Status;
        private Label lblNotizen_Kategorie;
        private MidetecComboBox cmbKategorien_Bezeichnung;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem tbbNotizen_New;
        private ToolStripMenuItem tbbNotizen_Delete;
        private ToolStripMenuItem tbbNotizen_Refresh;
        private MidetecComboBox cmbNotizenWFStatus2_Bezeichnung;
        private Label lblNotizen_NotizenWFStatus2Filter;
        private MidetecComboBox cmbNotizenWFStatus_Bezeichnung;
        private Label lblNotizen_NotizenWFStatusFilter;
        /// <summary>
        /// True until DataBind has bound the grid once. The combo handlers, AddNotiz and both
        /// delete paths skip RefreshDataSource while it is set, because assigning DataSource and
        /// SelectedValue in DataBind raises SelectedIndexChanged before the grid is ready.
        /// </summary>
        private bool loading = true;

        public MemosPage(System.Guid pk_Person, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            InitializeComponent();
            this.pk_Person = pk_Person;
            this.inspectionOrder = inspectionOrder;
        }

        public override void Localize()
        {
            base.Localize();
            LocalizedObject loc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("Notizen");
            LocalizationHelper.Localize(this, loc);

            LocalizedObject toolboxLoc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.MemoToolbox");
            LocalizationHelper.Localize(this.toolbox, toolboxLoc);
            //Neu, Löschen
            AddNew.Enabled = loc["tbbNotizen_New"].Enabled && this.CanEdit;
            Delete.Enabled = loc["tbbNotizen_Delete"].Enabled && this.CanEdit;
        }

        internal override void DataBind(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            base.DataBind(inspectionOrder);

            // DisplayMember and ValueMember are set before DataSource so the combo binds with the
            // right members; SelectedValue then carries the PK_ST key that RefreshDataSource
            // compares against.
            this.cmbKategorien_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbKategorien_Bezeichnung.ValueMember = "PK_ST";
            this.cmbKategorien_Bezeichnung.DataSource = inspectionOrder.GetHilfsDaten("STKategorien");
            
            this.cmbStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbStatus_Bezeichnung.ValueMember = "PK_ST";
            this.cmbStatus_Bezeichnung.DataSource = inspectionOrder.GetHilfsDaten("STStatus");
            // Preselects the status value that RefreshDataSource treats as active, so the first
            // list shows only active notes.
            this.cmbStatus_Bezeichnung.SelectedValue = 3019059;

            this.cmbNotizenWFStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbNotizenWFStatus_Bezeichnung.ValueMember = "PK_ST";
            this.cmbNotizenWFStatus_Bezeichnung.DataSource = inspectionOrder.GetHilfsDaten("STNotizenWFStatus");
            this.cmbNotizenWFStatus2_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbNotizenWFStatus2_Bezeichnung.ValueMember = "PK_ST";
            this.cmbNotizenWFStatus2_Bezeichnung.DataSource = inspectionOrder.GetHilfsDaten("STNotizenWFStatus2");
          

            var notizKategorien = inspectionOrder.NotizenKategorien;

            //Whether the current dat role is allowed to edit notes
            var row = inspectionOrder.m_DataStorage.Data.Tables["IsInEditMemoRolle"].AsEnumerable().FirstOrDefault();
            var readonlyvalue = (row != null) ? row["IsInEditMemoRolle"] : null;
            if (readonlyvalue != null)
            {
                isInEditMemoRolle = Convert.ToBoolean(readonlyvalue);
            }
         

            // All four tests read the first row. The flags are only taken when that row exists and
            // none of ReadOnly, Editable or Delete is DBNull; otherwise all three stay null.
            if (inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].Rows.Count > 0 &&
                inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().First()["ReadOnly"] != DBNull.Value &&
                inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().First()["Editable"] != DBNull.Value &&
                inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().First()["Delete"] != DBNull.Value
                )
            {
                //Does the current data role allow additions, deletions, and modifications for these note types?
              
                  var readonlyvalue1   = inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().FirstOrDefault()["ReadOnly"];
                  var Editablevalue = inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().FirstOrDefault()["Editable"];
                  var Deletevalue   = inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().FirstOrDefault()["Delete"];
                if (readonlyvalue1 != null && readonlyvalue1 != DBNull.Value)
                {
                    readOnly = readonlyvalue1.ToType<bool>();
                }

                if (Editablevalue != null && Editablevalue != DBNull.Value)
                {
                    editable = Editablevalue.ToType<bool>();
                }

                if (Deletevalue != null && Deletevalue != DBNull.Value)
                {
                    delete = Deletevalue.ToType<bool>();
                }
            }

            // RefreshDataSource must run first, because RefreshGrid indexes Bands[1] and named
            // columns of Bands[0] that come from the bound list; loading is cleared in between so
            // later combo changes re-filter.
            this.RefreshDataSource();
            loading = false;
            this.RefreshGrid();

            // A read-only order disables the whole toolbox and context menu, overriding any button
            // state RefreshGrid set.
            if (!inspectionOrder.CanEdit)
            {
                this.contextMenuStrip.Enabled = false;
                this.toolbox.Enabled = false;
            }
        }

        /// <summary>
        /// Reapplies the whole grid setup on every call: row-only selection, read-only cells,
        /// hidden technical columns, date styles, dropdowns for the workflow columns and the
        /// Add/Delete state derived from the role flags.
        /// </summary>
        private void RefreshGrid()
        {
            LocalizedObject loc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("Notizen");

            this.grdNotizen.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.grdNotizen.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.grdNotizen.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.grdNotizen.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Default;
            this.grdNotizen.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdNotizen.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.grdNotizen.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.grdNotizen.SetModes(ECUltraGrid.GridModes.DohcAC | ECUltraGrid.GridModes.DohcBC | ECUltraGrid.GridModes.DohcCC);
            // Extended replaces the Default set above and allows selecting several rows, which the
            // delete handlers then iterate.
            this.grdNotizen.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.grdNotizen.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            Infragistics.Win.EmbeddableImageRenderer imageRenderer = new Infragistics.Win.EmbeddableImageRenderer();
            imageRenderer.ScaleImage = Infragistics.Win.ScaleImage.Never;
            this.grdNotizen.DisplayLayout.Override.MaxSelectedRows = -1;
            this.grdNotizen.CheckForRowColors();

            this.grdNotizen.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;

            //Ggf ausblenden der nicht benötigten Felder im Griud
            var list1 = new[] { "ID", "PersonId", "SubjectText", "isReadOnly", "IsDeleted" };
            foreach (var col in list1)
            {
                // Columns are checked with Exists so a name that is absent from the bound type is
                // skipped instead of throwing.
                if (this.grdNotizen.DisplayLayout.Bands[0].Columns.Exists(col))
                {
                    this.grdNotizen.DisplayLayout.Bands[0].Columns[col].Hidden = true;
                                        this.grdNotizen.DisplayLayout.Bands[0].Columns[col].ExcludeFromColumnChooser = Infragistics.Win.UltraWinGrid.ExcludeFromColumnChooser.True;
                }
            }
            this.grdNotizen.DisplayLayout.Bands[1].Hidden = true;

            foreach (UltraGridColumn col in this.grdNotizen.DisplayLayout.Bands[0].Columns)
            {
                // Every column is NoEdit, so notes change only through frmEditMemos, opened by a
                // double click.
                col.CellActivation = Activation.NoEdit;
                col.Header.FixedHeaderIndicator = FixedHeaderIndicator.Button;
            }

            //Nur anzeigen, was in den Datenrollen dargestellt werden soll
            if (!isInEditMemoRolle)
            {
                // Without the edit role, every row is greyed and italic and both toolbar buttons
                // are disabled.
                foreach (var l in this.grdNotizen.DisplayLayout.Rows)
                {
                    l.Appearance.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
                    l.Appearance.FontData.Italic = Infragistics.Win.DefaultableBoolean.True;
                }
                this.AddNew.Enabled = false;
                this.Delete.Enabled = false;
               
            }

            //Nur anzeigen, was in den Datenrollen dargestellt werden soll
            if (isInEditMemoRolle)
            {
                //Man darf entweder alles oder gar nichts
                if (readOnly != null || editable != null || delete != null)
                {               

                    if (editable == false)
                    {
                        foreach (var l in this.grdNotizen.DisplayLayout.Rows)
                        {
                            l.Appearance.BackColor = System.Drawing.Color.FromArgb(241, 241, 241);
                            l.Appearance.FontData.Italic = Infragistics.Win.DefaultableBoolean.True;
                        }
                        this.AddNew.Enabled = false;
                    }

             
                    if (delete == false)
                    {      
                        this.Delete.Enabled = false;
                    }
                }
            }

            // Because loading is already false here, a change of selection raises
            // SelectedIndexChanged and the category handler re-filters the grid.
            this.cmbKategorien_Bezeichnung.SelectedValue = 3019010;

            this.grdNotizen.DisplayLayout.Bands[0].Columns["GueltigVon"].Style = ColumnStyle.Date;
            this.grdNotizen.DisplayLayout.Bands[0].Columns["GueltigBis"].Style = ColumnStyle.Date;
            this.grdNotizen.DisplayLayout.Bands[0].Columns["ReminderAm"].Style = ColumnStyle.Date;
            this.grdNotizen.DisplayLayout.Bands[0].Columns["ErstelltAm"].Style = ColumnStyle.Date;

            // The workflow status columns hold PK_ST keys; the dropdowns built from the same
            // helper tables as the filter combos show their Bezeichnung text instead.
            this.SetCombo(inspectionOrder.GetHilfsDaten("STNotizenWFStatus"), "PK_ST", "Bezeichnung", this.grdNotizen.DisplayLayout.Bands[0].Columns["FK_NotizenWFStatus"]);
            this.SetCombo(inspectionOrder.GetHilfsDaten("STNotizenWFStatus2"), "PK_ST", "Bezeichnung", this.grdNotizen.DisplayLayout.Bands[0].Columns["FK_NotizenWFStatus2"]);


        }

        /// <summary>
        /// Builds a new UltraDropDown per call and attaches it as the column's value list;
        /// DropDownList style limits the column to the listed values.
        /// </summary>
        private void SetCombo(object dataTable, string valueMember, string displayMember, UltraGridColumn column)
        {
            UltraDropDown ddAngebot = new UltraDropDown();
            ddAngebot.ValueMember = valueMember;
            ddAngebot.DisplayMember = displayMember;
            ddAngebot.DataSource = dataTable;
            ddAngebot.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            column.Style = ColumnStyle.DropDownList;
            column.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Left;
            column.ValueList = ddAngebot;
        }

        /// <summary>
        /// Used by the context menu's Refresh item to re-filter and then reapply the grid setup.
        /// </summary>
        private void RefreshNotizen()
        {
            RefreshDataSource();
            this.RefreshGrid();
        }
        /// <summary>
        /// Starts from all notes of the order and narrows the list with each filter in turn; for
        /// every combo a value of 0 means no filtering. For example, a category plus the active
        /// status keeps the notes that carry that category and have Aktiv set.
        /// </summary>
        private void RefreshDataSource()
        {
            var notizen = inspectionOrder.Notizen;

            if ((int)this.cmbKategorien_Bezeichnung.SelectedValue != 0)
            {
                // A note matches when any of its NotizKategorien has the selected Kategorie; a
                // note without categories never matches a category filter.
                notizen = notizen.
                    Where(n =>
                      {
                          foreach (var NotizKategorie in n.NotizKategorien)
                          {
                              if (NotizKategorie.Kategorie == (int)this.cmbKategorien_Bezeichnung.SelectedValue)
                              {
                                  return true;
                              }
                          }
                          return false;
                      }).ToList();
            }
            if ((int)this.cmbStatus_Bezeichnung.SelectedValue != 0)
            {
                if ((int)this.cmbStatus_Bezeichnung.SelectedValue == 3019059) //Aktiv
                {
                    notizen = notizen.Where(n => n.Aktiv).ToList();
                }
                else //Inaktiv
                {
                    // Any non-zero status other than the active value shows inactive notes.
                    notizen = notizen.Where(n => !n.Aktiv).ToList();
                }
            }

            // The two workflow combos are checked for null before the cast, so an unselected
            // workflow combo applies no filter.
            if (this.cmbNotizenWFStatus_Bezeichnung.SelectedValue != null)
            {
                if ((int)this.cmbNotizenWFStatus_Bezeichnung.SelectedValue != 0) //"Alle" in STNotizenWFStatus
                {
                    notizen = notizen.Where(n => n.FK_NotizenWFStatus == (int)this.cmbNotizenWFStatus_Bezeichnung.SelectedValue).ToList();
                }
            }

            if (this.cmbNotizenWFStatus2_Bezeichnung.SelectedValue != null)
            {
                if ((int)this.cmbNotizenWFStatus2_Bezeichnung.SelectedValue != 0) //"Alle" in STNotizenWFStatus2
                {
                    notizen = notizen.Where(n => n.FK_NotizenWFStatus2 == (int)this.cmbNotizenWFStatus2_Bezeichnung.SelectedValue).ToList();
                }
            }

            // ToList gives the grid its own list even when no filter ran, so the grid is never
            // bound straight to inspectionOrder.Notizen.
            this.grdNotizen.DataSource = notizen.ToList();
            this.grdNotizen.Refresh();
            
        }

        private void AddNotiz()
        {
            // The form gets the order and person, and the list is re-filtered after it closes so a
            // saved note shows up.
            frmEditMemos form = new frmEditMemos(inspectionOrder, pk_Person);
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(form);
            if (!loading) { this.RefreshDataSource(); }
         
        }

        /// <summary>
        /// Only notes with IsEditable set are deleted; others are skipped without a message. The
        /// note leaves the order's collection first. A note added in this instance has its rows
        /// removed from Notizen and NotizenKategorien and the changes accepted, while an existing
        /// note's row is only marked Deleted, leaving a row state change for Save. The order is
        /// saved once per deleted note.
        /// </summary>
        private void DeleteNotiz(Notiz notiz)
        {
            if (notiz.IsEditable)
            {
                // The GUID is put between quotes in the DataTable.Select filter expression.
                DataRow[] delNotizRows = inspectionOrder.m_DataStorage.Data.Tables["Notizen"].Select(string.Format(" PK_Notizen = '{0}'", notiz.ID));
                if (delNotizRows != null)
                {
                    inspectionOrder.Notizen.Remove(notiz);

                    DataRow[] toDeleteRows = inspectionOrder.m_DataStorage.Data.Tables["Notizen"].Select(" PK_Notizen = '" + notiz.ID.ToString() + "'");
                    DataRow[] toDeleteRows2 = inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].Select(" FK_Notizen = '" + notiz.ID.ToString() + "'");

                    if (notiz.Added) // Attachments - Notiz darf bereits im Kontext dieser Instanz angelegt worden sein  Elimnieren
                    {
                        inspectionOrder.m_DataStorage.Data.Tables["Notizen"].Rows.Remove(toDeleteRows[0]);
                        inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].Rows.Remove(toDeleteRows2[0]);
                        delNotizRows[0].Delete();
                        inspectionOrder.m_DataStorage.Data.Tables["Notizen"].AcceptChanges();
                        inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].AcceptChanges();
                    }
                    else
                    {
                        delNotizRows[0].Delete();
                    }
                    inspectionOrder.Save();
                }
            }
        }

        /// <summary>
        /// All four filter handlers share one rule: re-filter on a selection change unless DataBind
        /// is still loading.
        /// </summary>
        private void cmbKategorien_Bezeichnung_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) { this.RefreshDataSource(); }
        }

        private void cmbStatus_Bezeichnung_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) { this.RefreshDataSource(); }
        }
        private void cmbNotizenWFStatus_Bezeichnung_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) { this.RefreshDataSource(); }
        }
        private void cmbNotizenWFStatus2_Bezeichnung_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!loading) { this.RefreshDataSource(); }
        }

        private void grdNotizen_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // Opens the edit form for the row's note by its ID and re-filters unconditionally when
            // it closes.
            frmEditMemos form = new frmEditMemos((Guid)e.Row.Cells["ID"].Value, inspectionOrder);
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(form);
            this.RefreshDataSource();
        }

        private Ecert.Onsite.Core.Data.Classes.Notiz BuildNotiz(System.Guid id)
        {
            // First throws InvalidOperationException when no note of the order has this ID.
            return this.inspectionOrder.Notizen.Where(no => no.ID == id).First();
        }

        /// <summary>
        /// Sets the context menu's items from the current selection just before it is shown. With
        /// rows selected and the edit role, Delete needs every selected row to be IsEditable, the
        /// role's delete flag not false, the localization entry and CanEdit; for example, two
        /// selected rows with one not editable disable Delete.
        /// </summary>
        private void ConfigContextMenuStrip()
        {
            var selectedRows = this.grdNotizen.Selected.Rows;
            LocalizedObject loc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("Notizen");
            // With no selection, Add follows the edit role and Delete is disabled.
            if (selectedRows != null && selectedRows.Count > 0)
            {
                System.Guid ID = (Guid)selectedRows[0].Cells["ID"].Value;
                var no = BuildNotiz(ID);

                if (isInEditMemoRolle)
                {
                    //Schreiben
                    this.tbbNotizen_New.Enabled = loc["tbbNotizen_New"].Enabled && this.CanEdit;

                    // Starts as true and becomes false at the first selected row whose IsEditable
                    // cell is false.
                    bool deletevalue = true;

                         foreach (var selRow in selectedRows)
                    {
                        if ((bool)selRow.Cells["IsEditable"].Value == false)
                        {
                            deletevalue = false;
                            break;
                        }
                    }
                        
                    
                    // A null role flag leaves the row-based result as it is, while a false flag
                    // disables Delete whatever the rows say.
                    if    (delete != null)  //Man darf alles, was in Datenrolle erlaubt ist.                 
                    {
                        deletevalue = delete.Value && deletevalue;
                    }

                    this.tbbNotizen_Delete.Enabled = deletevalue && loc["tbbNotizen_Delete"].Enabled && this.CanEdit;                    
                    
                }
                else
                {
                    this.tbbNotizen_New.Enabled = false;
                    this.tbbNotizen_Delete.Enabled = false;
                }
            }
            else
            {
                // With nothing selected, Add still follows the edit role, localization and
                // CanEdit.
                this.tbbNotizen_New.Enabled = isInEditMemoRolle && loc["tbbNotizen_New"].Enabled && this.CanEdit;
                this.tbbNotizen_Delete.Enabled = false;
            }
        }

        private void grdNotizen_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the right button opens the menu; it is hidden first, reconfigured for the
            // current selection and shown at the cursor.
            if (e.Button == MouseButtons.Right)
            {
                this.contextMenuStrip.Hide();
                this.ConfigContextMenuStrip();
                this.contextMenuStrip.Show(Cursor.Position.X, Cursor.Position.Y);
            }
        }

        private void AddNew_Click(object sender, EventArgs e)
        {
            this.AddNotiz();
        }

        /// <summary>
        /// Refresh and New act without a selection; any other item needs at least one selected row,
        /// and only Delete is handled after that.
        /// </summary>
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == this.tbbNotizen_Refresh)
            {
                this.RefreshNotizen();
                this.contextMenuStrip.Hide();
            }
            else if (e.ClickedItem == this.tbbNotizen_New)
            {
                this.AddNotiz();
            }
            else
            {
                Infragistics.Win.UltraWinGrid.SelectedRowsCollection selectedRows = this.grdNotizen.Selected.Rows;

                if (selectedRows != null && selectedRows.Count > 0)
                {
          
                    Ecert.Onsite.Core.Data.Classes.Notiz currentNotiz = null;
                    System.Guid ID = (Guid)selectedRows[0].Cells["ID"].Value;
                    // The menu is hidden before the confirmation dialog appears.
                    this.contextMenuStrip.Hide();

           
                    if (e.ClickedItem == this.tbbNotizen_Delete)
                    {
                        // Localized confirmation text with an English fallback; any answer other
                        // than Yes, Cancel included, stops the deletion.
                        string yesnoText = ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "DataDelQue01", "Do you really want to delete the selected orders?");

                        if (MessageBox.Show(yesnoText, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                        {
                            return;
                        }

                        // Each selected row's ID is read before any deletion starts; each is then
                        // resolved to its note and passed to DeleteNotiz.
                        List<Guid> list = new List<Guid>();
                        foreach (var row in selectedRows)
                        {
                            var rowID = (System.Guid) row.Cells["ID"].Value;
                            list.Add(rowID);
                        }
                        foreach (var id in list)
                        {
                            currentNotiz = BuildNotiz(id);
                            this.DeleteNotiz(currentNotiz);
                        }

                        if (!loading) { RefreshDataSource(); }
                    }                  
                }
            }
        }

        /// <summary>
        /// Same deletion flow as the context menu, but the confirmation comes before the selection
        /// is read, so with no selected rows the user confirms and nothing is deleted.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {
            string yesnoText = ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "DataDelQue01", "Do you really want to delete the selected orders?");

            if (MessageBox.Show(yesnoText, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                return;
            }

            Infragistics.Win.UltraWinGrid.SelectedRowsCollection selectedRows = grdNotizen.Selected.Rows;
            List<Guid> list = new List<Guid>();
            foreach (var row in selectedRows)
            {
                var rowID = (System.Guid)row.Cells["ID"].Value;
                list.Add(rowID);
            }
            foreach (var id in list)
            {
                Ecert.Onsite.Core.Data.Classes.Notiz currentNotiz = BuildNotiz(id);
                this.DeleteNotiz(currentNotiz);
            }

            if (!loading) { RefreshDataSource(); }
          
        }

        /// <summary>
        /// Only re-filters the data; the grid setup from RefreshGrid is not reapplied.
        /// </summary>
        private void Refresh_Click(object sender, EventArgs e)
        {
            this.RefreshDataSource();
        }

        /// <summary>
        /// Recomputes the toolbar Delete button on each selection change from the edit role, the
        /// all-rows-editable check, the role delete flag and the localization entry. With an empty
        /// selection the loop does not run, so the row check stays true.
        /// </summary>
        private void grdNotizen_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            var selectedRows = this.grdNotizen.Selected.Rows;

            //Delete
            var deletevalue = true;

            foreach (var selRow in selectedRows)
            {
                if ((bool)selRow.Cells["IsEditable"].Value == false)
                {
                    deletevalue = false;
                    break;
                }
            }

            if ( delete != null)//Wenn delete nicht null , muss deletevalue mit delete verundet werden
            {
                deletevalue = delete.Value && deletevalue;
            }

            LocalizedObject loc = ServiceManager.Current.GetService<ILocalizationService>().GetObject("Notizen");
            this.Delete.Enabled = isInEditMemoRolle && deletevalue && loc["tbbNotizen_Delete"].Enabled;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the components container, which owns the context menu created with it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: builds the toolbox, the filter panel, the grid and the context menu and
        /// wires every event handler used above; the context menu's Refresh item starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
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
            this.AddNew = new System.Windows.Forms.ToolStripButton();
            this.Delete = new System.Windows.Forms.ToolStripButton();
            this.Refresh = new System.Windows.Forms.ToolStripButton();
            this.grdNotizen = new Ecert.Onsite.UI.Controls.ECUltraGrid();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.cmbNotizenWFStatus2_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblNotizen_NotizenWFStatus2Filter = new System.Windows.Forms.Label();
            this.cmbNotizenWFStatus_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblNotizen_NotizenWFStatusFilter = new System.Windows.Forms.Label();
            this.cmbStatus_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblNotizen_Status = new System.Windows.Forms.Label();
            this.lblNotizen_Kategorie = new System.Windows.Forms.Label();
            this.cmbKategorien_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tbbNotizen_New = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbNotizen_Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.tbbNotizen_Refresh = new System.Windows.Forms.ToolStripMenuItem();
            this.toolbox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdNotizen)).BeginInit();
            this.pnlBottom.SuspendLayout();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolbox
            // 
            this.toolbox.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddNew,
            this.Delete,
            this.Refresh});
            this.toolbox.Location = new System.Drawing.Point(0, 0);
            this.toolbox.Name = "toolbox";
            this.toolbox.Size = new System.Drawing.Size(816, 25);
            this.toolbox.TabIndex = 1;
            // 
            // AddNew
            // 
            this.AddNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AddNew.Image = global::Ecert.Onsite.Modules.InspectionOrder.Properties.Resources.Add_16;
            this.AddNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AddNew.Name = "AddNew";
            this.AddNew.Size = new System.Drawing.Size(23, 22);
            this.AddNew.Click += new System.EventHandler(this.AddNew_Click);
            // 
            // Delete
            // 
            this.Delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Delete.Image = global::Ecert.Onsite.Modules.InspectionOrder.Properties.Resources.Trash_16;
            this.Delete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Delete.Name = "Delete";
            this.Delete.Size = new System.Drawing.Size(23, 22);
            this.Delete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // Refresh
            // 
            this.Refresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.Refresh.Image = global::Ecert.Onsite.Modules.InspectionOrder.Properties.Resources.Refresh_16;
            this.Refresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.Refresh.Name = "Refresh";
            this.Refresh.Size = new System.Drawing.Size(23, 22);
            this.Refresh.Click += new System.EventHandler(this.Refresh_Click);
            // 
            // grdNotizen
            // 
            this.grdNotizen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.grdNotizen.DisplayLayout.Appearance = appearance1;
            this.grdNotizen.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.grdNotizen.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.grdNotizen.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdNotizen.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.grdNotizen.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.grdNotizen.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.grdNotizen.DisplayLayout.MaxColScrollRegions = 1;
            this.grdNotizen.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grdNotizen.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.grdNotizen.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.grdNotizen.DisplayLayout.Override.AllowMultiCellOperations = Infragistics.Win.UltraWinGrid.AllowMultiCellOperation.All;
            this.grdNotizen.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.grdNotizen.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.grdNotizen.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.grdNotizen.DisplayLayout.Override.CellAppearance = appearance8;
            this.grdNotizen.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.grdNotizen.DisplayLayout.Override.CellPadding = 0;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.grdNotizen.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.grdNotizen.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.grdNotizen.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.grdNotizen.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.grdNotizen.DisplayLayout.Override.RowAppearance = appearance11;
            this.grdNotizen.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.grdNotizen.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.grdNotizen.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this.grdNotizen.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.grdNotizen.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.grdNotizen.Location = new System.Drawing.Point(16, 96);
            this.grdNotizen.Name = "grdNotizen";
            this.grdNotizen.Size = new System.Drawing.Size(782, 320);
            this.grdNotizen.TabIndex = 3;
            this.grdNotizen.Text = "ecUltraGrid1";
            this.grdNotizen.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.grdNotizen_AfterSelectChange);
            this.grdNotizen.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.grdNotizen_DoubleClickRow);
            this.grdNotizen.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdNotizen_MouseDown);
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.cmbNotizenWFStatus2_Bezeichnung);
            this.pnlBottom.Controls.Add(this.lblNotizen_NotizenWFStatus2Filter);
            this.pnlBottom.Controls.Add(this.cmbNotizenWFStatus_Bezeichnung);
            this.pnlBottom.Controls.Add(this.lblNotizen_NotizenWFStatusFilter);
            this.pnlBottom.Controls.Add(this.cmbStatus_Bezeichnung);
            this.pnlBottom.Controls.Add(this.lblNotizen_Status);
            this.pnlBottom.Controls.Add(this.lblNotizen_Kategorie);
            this.pnlBottom.Controls.Add(this.cmbKategorien_Bezeichnung);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBottom.Location = new System.Drawing.Point(0, 25);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(816, 65);
            this.pnlBottom.TabIndex = 4;
            // 
            // cmbNotizenWFStatus2_Bezeichnung
            // 
            this.cmbNotizenWFStatus2_Bezeichnung.DataItemMember = "STNotizStatus";
            this.cmbNotizenWFStatus2_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbNotizenWFStatus2_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNotizenWFStatus2_Bezeichnung.Location = new System.Drawing.Point(457, 36);
            this.cmbNotizenWFStatus2_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbNotizenWFStatus2_Bezeichnung.Name = "cmbNotizenWFStatus2_Bezeichnung";
            this.cmbNotizenWFStatus2_Bezeichnung.ObjektProperties.Attribut = "Status";
            this.cmbNotizenWFStatus2_Bezeichnung.ObjektProperties.ObjektName = "Notizen";
            this.cmbNotizenWFStatus2_Bezeichnung.Size = new System.Drawing.Size(204, 21);
            this.cmbNotizenWFStatus2_Bezeichnung.TabIndex = 60;
            this.cmbNotizenWFStatus2_Bezeichnung.Tag = "Notizen_Status";
            this.cmbNotizenWFStatus2_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbNotizenWFStatus2_Bezeichnung.ValueMember = "PK_ST";
            this.cmbNotizenWFStatus2_Bezeichnung.SelectedIndexChanged += new System.EventHandler(this.cmbNotizenWFStatus2_Bezeichnung_SelectedIndexChanged);
            // 
            // lblNotizen_NotizenWFStatus2Filter
            // 
            this.lblNotizen_NotizenWFStatus2Filter.AutoSize = true;
            this.lblNotizen_NotizenWFStatus2Filter.Location = new System.Drawing.Point(345, 39);
            this.lblNotizen_NotizenWFStatus2Filter.Name = "lblNotizen_NotizenWFStatus2Filter";
            this.lblNotizen_NotizenWFStatus2Filter.Size = new System.Drawing.Size(96, 13);
            this.lblNotizen_NotizenWFStatus2Filter.TabIndex = 59;
            this.lblNotizen_NotizenWFStatus2Filter.Text = "Workflow category";
            this.lblNotizen_NotizenWFStatus2Filter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbNotizenWFStatus_Bezeichnung
            // 
            this.cmbNotizenWFStatus_Bezeichnung.DataItemMember = "STNotizStatus";
            this.cmbNotizenWFStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbNotizenWFStatus_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNotizenWFStatus_Bezeichnung.Location = new System.Drawing.Point(120, 36);
            this.cmbNotizenWFStatus_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbNotizenWFStatus_Bezeichnung.Name = "cmbNotizenWFStatus_Bezeichnung";
            this.cmbNotizenWFStatus_Bezeichnung.ObjektProperties.Attribut = "Status";
            this.cmbNotizenWFStatus_Bezeichnung.ObjektProperties.ObjektName = "Notizen";
            this.cmbNotizenWFStatus_Bezeichnung.Size = new System.Drawing.Size(204, 21);
            this.cmbNotizenWFStatus_Bezeichnung.TabIndex = 58;
            this.cmbNotizenWFStatus_Bezeichnung.Tag = "Notizen_Status";
            this.cmbNotizenWFStatus_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbNotizenWFStatus_Bezeichnung.ValueMember = "PK_ST";
            this.cmbNotizenWFStatus_Bezeichnung.SelectedIndexChanged += new System.EventHandler(this.cmbNotizenWFStatus_Bezeichnung_SelectedIndexChanged);
            // 
            // lblNotizen_NotizenWFStatusFilter
            // 
            this.lblNotizen_NotizenWFStatusFilter.AutoSize = true;
            this.lblNotizen_NotizenWFStatusFilter.Location = new System.Drawing.Point(13, 39);
            this.lblNotizen_NotizenWFStatusFilter.Name = "lblNotizen_NotizenWFStatusFilter";
            this.lblNotizen_NotizenWFStatusFilter.Size = new System.Drawing.Size(83, 13);
            this.lblNotizen_NotizenWFStatusFilter.TabIndex = 57;
            this.lblNotizen_NotizenWFStatusFilter.Text = "Workflowstatus:";
            this.lblNotizen_NotizenWFStatusFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbStatus_Bezeichnung
            // 
            this.cmbStatus_Bezeichnung.DataItemMember = "STNotizStatus";
            this.cmbStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbStatus_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbStatus_Bezeichnung.Location = new System.Drawing.Point(457, 11);
            this.cmbStatus_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbStatus_Bezeichnung.Name = "cmbStatus_Bezeichnung";
            this.cmbStatus_Bezeichnung.ObjektProperties.Attribut = "Status";
            this.cmbStatus_Bezeichnung.ObjektProperties.ObjektName = "Notizen";
            this.cmbStatus_Bezeichnung.Size = new System.Drawing.Size(204, 21);
            this.cmbStatus_Bezeichnung.TabIndex = 56;
            this.cmbStatus_Bezeichnung.Tag = "Notizen_Status";
            this.cmbStatus_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbStatus_Bezeichnung.ValueMember = "PK_ST";
            this.cmbStatus_Bezeichnung.SelectedIndexChanged += new System.EventHandler(this.cmbStatus_Bezeichnung_SelectedIndexChanged);
            // 
            // lblNotizen_Status
            // 
            this.lblNotizen_Status.AutoSize = true;
            this.lblNotizen_Status.Location = new System.Drawing.Point(345, 14);
            this.lblNotizen_Status.Name = "lblNotizen_Status";
            this.lblNotizen_Status.Size = new System.Drawing.Size(37, 13);
            this.lblNotizen_Status.TabIndex = 55;
            this.lblNotizen_Status.Text = "Status";
            this.lblNotizen_Status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblNotizen_Kategorie
            // 
            this.lblNotizen_Kategorie.AutoSize = true;
            this.lblNotizen_Kategorie.Location = new System.Drawing.Point(13, 14);
            this.lblNotizen_Kategorie.Name = "lblNotizen_Kategorie";
            this.lblNotizen_Kategorie.Size = new System.Drawing.Size(58, 13);
            this.lblNotizen_Kategorie.TabIndex = 54;
            this.lblNotizen_Kategorie.Text = "Kategorien";
            this.lblNotizen_Kategorie.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmbKategorien_Bezeichnung
            // 
            this.cmbKategorien_Bezeichnung.DataItemMember = "STKategorisierung";
            this.cmbKategorien_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbKategorien_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbKategorien_Bezeichnung.Location = new System.Drawing.Point(120, 11);
            this.cmbKategorien_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbKategorien_Bezeichnung.Name = "cmbKategorien_Bezeichnung";
            this.cmbKategorien_Bezeichnung.ObjektProperties.Attribut = "Kategorien";
            this.cmbKategorien_Bezeichnung.ObjektProperties.ObjektName = "Notizen";
            this.cmbKategorien_Bezeichnung.Size = new System.Drawing.Size(204, 21);
            this.cmbKategorien_Bezeichnung.TabIndex = 53;
            this.cmbKategorien_Bezeichnung.Tag = "Notizen_Kategorien";
            this.cmbKategorien_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbKategorien_Bezeichnung.ValueMember = "PK_ST";
            this.cmbKategorien_Bezeichnung.SelectedIndexChanged += new System.EventHandler(this.cmbKategorien_Bezeichnung_SelectedIndexChanged);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tbbNotizen_New,
            this.tbbNotizen_Delete,
            this.tbbNotizen_Refresh});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(114, 70);
            this.contextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // tbbNotizen_New
            // 
            this.tbbNotizen_New.Image = global::Ecert.Onsite.Modules.InspectionOrder.Properties.Resources.Add_16;
            this.tbbNotizen_New.Name = "tbbNotizen_New";
            this.tbbNotizen_New.Size = new System.Drawing.Size(113, 22);
            this.tbbNotizen_New.Text = "Add";
            // 
            // tbbNotizen_Delete
            // 
            this.tbbNotizen_Delete.Image = global::Ecert.Onsite.Modules.InspectionOrder.Properties.Resources.Trash_16;
            this.tbbNotizen_Delete.Name = "tbbNotizen_Delete";
            this.tbbNotizen_Delete.Size = new System.Drawing.Size(113, 22);
            this.tbbNotizen_Delete.Text = "Delete";
            // 
            // tbbNotizen_Refresh
            // 
            this.tbbNotizen_Refresh.Image = global::Ecert.Onsite.Modules.InspectionOrder.Properties.Resources.Refresh_16;
            this.tbbNotizen_Refresh.Name = "tbbNotizen_Refresh";
            this.tbbNotizen_Refresh.Size = new System.Drawing.Size(113, 22);
            this.tbbNotizen_Refresh.Text = "Refresh";
            this.tbbNotizen_Refresh.Visible = false;
            // 
            // MemosPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlBottom);
            this.Controls.Add(this.toolbox);
            this.Controls.Add(this.grdNotizen);
            this.Name = "MemosPage";
            this.Size = new System.Drawing.Size(816, 429);
            this.toolbox.ResumeLayout(false);
            this.toolbox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdNotizen)).EndInit();
            this.pnlBottom.ResumeLayout(false);
            this.pnlBottom.PerformLayout();
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
