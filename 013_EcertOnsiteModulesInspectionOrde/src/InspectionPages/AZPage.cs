/*
 * Shows and edits the working-time entries of one inspection order for the order's employee. A
 * date grid on the left lists the control dates, with per-day and total time and expense boxes
 * below it. A second grid shows the entries of the selected date. DataBind first initialises the
 * order's AZ data and binds the grids and text boxes to DataViews in m_DataStorage. Selecting a
 * date calls AZ_SetFilter for that date and employee, then CheckToolbarAZ. Edits, toolbar clicks
 * and expense dialogs call the order's AZ_ methods, which recompute totals. FormatGrid finds
 * columns by the bound tables' field names, so it depends on DataBind having set the data sources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using eCert.Resources;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class AZPage : InspectionPageBase
    {
        /// <summary>
        /// Date of the row last selected in the date grid, or null when that row's Datum is not a
        /// DateTime. It is set only in grdAZKontrolleDatum_AfterRowColChange and passed to
        /// AZ_GetAZSperreAktiv for the lock check.
        /// </summary>
        private DateTime? selDate;
        /// <summary>
        /// Embedded expense editor, created only when expenses are kept on the order; it stays null
        /// otherwise, which EndEdit checks.
        /// </summary>
        private ExpenseForm expenseForm;

        public AZPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AZ_Init runs before AZ_GetDatumDefault and AZ_SetFilter, so the default date and first
        /// filter use the initialised data.
        /// </summary>
        internal override void DataBind(Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            base.DataBind(inspectionOrder);


            inspectionOrder.AZ_Init();
            var today = inspectionOrder.AZ_GetDatumDefault();
            inspectionOrder.AZ_SetFilter(today, inspectionOrder.PK_PersonMa);

            // With expenses on the order, an ExpenseForm for no single entry (Guid.Empty) fills
            // the Spesen tab and the per-day expense panel is hidden. Without them the Spesen tab
            // is removed entirely.
            if (inspectionOrder.SpesenAufAuftrag)
            {
                this.expenseForm = new ExpenseForm(this.InspectionOrder, Guid.Empty, false);
                this.expenseForm.ShowAsControl(this.tabAZKontrolle_Spesen, true);
                this.pnlAZKontrolle_SpesenTag.Visible = false;
            }
            else
            {
                this.tabAZKontrolle_TabControlMain.TabPages.Remove(this.tabAZKontrolle_Spesen);
            }

            // Binding
            this.grdAZKontrolleDatum.DataSource = inspectionOrder.m_DataStorage.Dt_AZKontrolleDatum.DefaultView;
            // Both grids show the tables' DefaultView, so a filter or sort on those views appears
            // directly in the grids.
            this.grdAZKontrolleAZ.DataSource = inspectionOrder.m_DataStorage.Dt_AZKontrolleAZ.DefaultView;

            // Simple bindings show the field of the view's current record. SpesenTag and ZeitTag
            // follow the current date row; the two totals come from Dt_AZKontrolle.
            this.txtAZKontrolleDatum_SpesenTag.DataBindings.Add("Text", inspectionOrder.m_DataStorage.Dt_AZKontrolleDatum.DefaultView, "SpesenTag");
            this.txtAZKontrolle_SpesenGesamt.DataBindings.Add("Text", inspectionOrder.m_DataStorage.Dt_AZKontrolle.DefaultView, "SpesenGesamt");

            this.txtAZKontrolle_ZeitGesamt.DataBindings.Add("Text", inspectionOrder.m_DataStorage.Dt_AZKontrolle.DefaultView, "ZeitGesamt");
            this.txtAZKontrolleDatum_ZeitTag.DataBindings.Add("Text", inspectionOrder.m_DataStorage.Dt_AZKontrolleDatum.DefaultView, "ZeitTag");

            // Expects Dt_AZKontrolle to hold at least one row. Rows.Find needs a primary key on
            // AZPersonen and returns null when no person matches PK_PersonMa.
            this.lblAZKontrolle_AuftragNrValue.Text = inspectionOrder.m_DataStorage.Dt_AZKontrolle.Rows[0]["AuftragNr"].ToString();
            this.lblAZKontrolle_PersonMAValue.Text = inspectionOrder.m_DataStorage.Data.Tables["AZPersonen"].Rows.Find(inspectionOrder.PK_PersonMa)["NamePerson"].ToString();


            // Eventhandler-Guff
            this.grdAZKontrolleAZ.CellChanged -= grdAZKontrolleAZ_CellChanged;
            // Detaching before attaching keeps a single CellChanged subscription when DataBind
            // runs more than once.
            this.grdAZKontrolleAZ.CellChanged += grdAZKontrolleAZ_CellChanged;
        }

        /// <summary>
        /// Reloads the control dates, then selects the default date's row, falling back as
        /// SelectDatumRow describes.
        /// </summary>
        public void RefreshData()
        {
            this.InspectionOrder.AZ_RefreshKontrolldatum();
            this.SelectDatumRow(this.InspectionOrder.AZ_GetDatumDefault(), false);
        }

        /// <summary>
        /// Beendet die Bearbeitung 
        /// </summary>
        internal override void EndEdit()
        {
            // The base class ends its edits first, then the embedded expense form. Last,
            // FinishEditing commits any cell still open in the entry grid.
            base.EndEdit();

            if (this.expenseForm != null)
            {
                this.expenseForm.EndEdit();
            }

            grdAZKontrolleAZ.FinishEditing();
        }

        /// <summary>
        /// Überschnbribt die formularweite Lokalisierung im Designer
        /// </summary>
        public override void Localize()
        {
            var locSvc = ServiceManager.Current.GetService<ILocalizationService>();

            var ctrlTranslations = new Dictionary<String, String>();

            // Localize all controls of form
            LocalizationHelper.Localize(this, null, ctrlTranslations);

            // Grid layout is applied after the controls are localised, so each Localize call also
            // runs FormatGrid again.
            this.FormatGrid();
        }

        /// <summary>
        /// The date grid is made read-only, with key columns hidden, cell-range selection and no
        /// sorting. The entry grid never adds or deletes rows through the grid. Its edit rules,
        /// formats and event handlers are set only when WorkingTimeMode is not Disabled.
        /// </summary>
        private void FormatGrid()
        {
            ECFlexGrid grid = this.grdAZKontrolleDatum;
            grid.SetKeyColsVisible(false);
            grid.SetAllowEdititOfAllColums(null, false);
            grid.SelectionMode = SelectionModeEnum.CellRange;
            grid.AllowSorting = AllowSortingEnum.None;

            // Per-day expenses are hidden here because the embedded ExpenseForm shows them in that
            // mode.
            if (this.InspectionOrder.SpesenAufAuftrag == true)
            {
                grdAZKontrolleDatum.Cols["SpesenTag"].Visible = false;
            }

            grid = this.grdAZKontrolleAZ;
            grid.SetKeyColsVisible(false);
            grid.AllowDelete = false;
            grid.AllowAddNew = false;

            if (this.InspectionOrder.WorkingTimeMode != Core.Data.Classes.InspectionOrder.WorkingTimeModeEnum.Disabled)
            {
                if (this.InspectionOrder.SpesenAufAuftrag == true)
                {
                    grdAZKontrolleDatum.Cols["SpesenTag"].Visible = false;
                }

                // Felder editierbar machen
                grid.SetAllowEdititOfAllColums(null, false);
                // Every column is first made read-only and then only the listed time, description,
                // distance and expense columns are opened for editing.
                grid.SetColsAllowEdit(true, new String[] { "ZeitVon", "ZeitBis", "ZeitH", "ZeitMin", "ZeitHVer", "ZeitMinVer", "Beschreibung", "KM", "SpesenKO", "SpesenZE" });

                // Spalten formatieren
                grid.SetColsVisible(false, new String[] { "Datum", "Modus", "Neu", "ContainsAPs", "AllowEdit" });

                // Spalten formatieren
                ISystemSettingsService settings = ServiceManager.Current.GetService<ISystemSettingsService>();
                // Defaults to true when the setting is missing. The "00:00" mask set below is also
                // how grdAZKontrolleAZ_ValidateEdit recognises time columns.
                var useEditmask = settings.GetSetting<Boolean>("AZErfassungEditmaskUhrzeit", true);

                foreach (C1.Win.C1FlexGrid.Column col in new C1.Win.C1FlexGrid.Column[] { grid.Cols["ZeitVon"], grid.Cols["ZeitBis"] })
                {
                    col.Format = "HH:mm";
                    if (useEditmask)
                    {
                        col.EditMask = "00:00";
                    }
                }
                // Expense amounts display with two decimals, for example 12.5 shows as 12.50.
                grid.Cols["SpesenKO"].Format = "0.00";
                grid.Cols["SpesenZE"].Format = "0.00";

                // Spesen-Mausklick abfangen
                if (!this.InspectionOrder.SpesenAufAuftrag)
                {
                    // A ComboList of "..." gives the cell an ellipsis button whose click raises
                    // CellButtonClick, which opens the expense dialog. When expenses are on the
                    // order, these columns are locked because the Spesen tab edits them instead.
                    grid.Cols["SpesenKO"].ComboList = "...";
                    grid.Cols["SpesenZE"].ComboList = "...";
                    grid.CellButtonClick += grdAZKontrolleAZ_CellButtonClick;
                }
                else
                {
                    grid.Cols["SpesenKO"].AllowEditing = false;
                    grid.Cols["SpesenZE"].AllowEditing = false;

                }

                // Eingaben
                grid.ValidateEdit -= grdAZKontrolleAZ_ValidateEdit;
                grid.BeforeEdit -= grdAZKontrolleAZ_BeforeEdit;
                grid.AfterRowColChange -= grdAZKontrolleAZ_AfterRowColChange;
                // Each of these three handlers is detached before being attached, so repeated
                // FormatGrid calls leave one subscription.
                grid.ValidateEdit += grdAZKontrolleAZ_ValidateEdit;
                grid.BeforeEdit += grdAZKontrolleAZ_BeforeEdit;
                grid.AfterRowColChange += grdAZKontrolleAZ_AfterRowColChange;

                // Opt-in setting, false by default, that moves the cursor from an hour column to
                // its minute column after two digits.
                if (settings.GetSetting<Boolean>("Kontrolle.Arbeitszeit.AutochangeCols", false) == true)
                {
                    grid.KeyUpEdit += grdAZKontrolleAZ_KeyUpEdit;
                }

                grid.AllowSorting = AllowSortingEnum.None;

                // Merging by column joins adjacent cells with equal values. Only the Arbeitspaket
                // column is enabled, so entries of one work package appear as one block.
                grid.AllowMerging = AllowMergingEnum.Columns;
                // The empty catch swallows any exception here, so a failure leaves the grid
                // unmerged instead of stopping the rest of the formatting.
                try
                {
                    if (grid.Cols.Contains("Arbeitspaket"))
                    {
                        grid.Cols["Arbeitspaket"].AllowMerging = true;
                    }
                }
                catch
                {
                    //bei einer bereits gemergden Tabelle kommt es hier zu unerklärlichen Fehlern, daher hier im catch
                }
            }
        }

        /// <summary>
        /// A negative r1 means no row is selected, so nothing changes. The "as DateTime?" cast
        /// gives null for DBNull or header cells. selDate then becomes null and the filter keeps
        /// its last date.
        /// </summary>
        private void grdAZKontrolleDatum_AfterRowColChange(object sender, RangeEventArgs e)
        {
            if (e.NewRange.r1 < 0)
            {
                return;
            }

            this.selDate = this.grdAZKontrolleDatum.Rows[e.NewRange.r1]["Datum"] as DateTime?;
            if (this.selDate.HasValue)
            {
                this.InspectionOrder.AZ_SetFilter(this.selDate.Value, this.InspectionOrder.PK_PersonMa);
                this.CheckToolbarAZ();
            }
        }

        /// <summary>
        /// Moving within the entry grid only refreshes which toolbar buttons apply to the new
        /// current entry.
        /// </summary>
        private void grdAZKontrolleAZ_AfterRowColChange(object sender, RangeEventArgs e)
        {
            if (e.NewRange.r1 < 0)
            {
                return;
            }
            this.CheckToolbarAZ();
        }

        /// <summary>
        /// Toolbar anpassen
        /// </summary>
        private void CheckToolbarAZ()
        {
            // pkAZ stays Guid.Empty unless a data row is current (row 0 is the header) and the
            // PK_AZ column exists. Every button then needs an entry, CanEdit, the localisation
            // flag for its name and no active lock for selDate. Delete also needs
            // AZ_CheckDeleteAZ. New is disabled without a selected entry because it clones that
            // entry.
            var pkAZ = Guid.Empty;
            var locText = ServiceManager.Current.GetService<ILocalizationService>().GetObject("AZkontrolleAZ");

            Boolean azSperreActive = this.InspectionOrder.AZ_GetAZSperreAktiv(this.selDate);

            if (grdAZKontrolleAZ.Row > 0 && grdAZKontrolleAZ.Cols.Contains("PK_AZ"))
            {
                pkAZ = (System.Guid)grdAZKontrolleAZ.Rows[grdAZKontrolleAZ.Row]["PK_AZ"];
            }

            this.tbbAZKontrolleAZ_New.Enabled = pkAZ != Guid.Empty && CanEdit && locText.GetEnabled("New") && !azSperreActive;
            this.tbbAZKontrolleAZ_Reset.Enabled = pkAZ != Guid.Empty && CanEdit && locText.GetEnabled("Reset") && !azSperreActive;
            this.tbbAZKontrolleAZ_Delete.Enabled = pkAZ != Guid.Empty && CanEdit && locText.GetEnabled("Delete") && this.InspectionOrder.AZ_CheckDeleteAZ(pkAZ) && !azSperreActive;
        }

        /// <summary>
        /// Header row 0 is skipped. Editing is cancelled for rows whose activity is closed
        /// (TaetAbgeschlossen) or whose AllowEdit flag is false.
        /// </summary>
        private void grdAZKontrolleAZ_BeforeEdit(object sender, RowColEventArgs e)
        {
            if (e.Row <= 0)
            {
                return;
            }
            // Projekttermin nur lesend
            if (Convert.ToBoolean(this.grdAZKontrolleAZ.Rows[e.Row]["TaetAbgeschlossen"]) == true
                || Convert.ToBoolean(this.grdAZKontrolleAZ.Rows[e.Row]["AllowEdit"]) == false)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Fires only on data rows. When an hour column's editor holds exactly two digits, the
        /// cursor jumps to the matching minute column. For example, typing "08" in ZeitH moves to
        /// ZeitMin, while "8" or "a1" stays put.
        /// </summary>
        void grdAZKontrolleAZ_KeyUpEdit(object sender, KeyEditEventArgs e)
        {
            if (grdAZKontrolleAZ.Row < grdAZKontrolleAZ.Rows.Fixed)
            {
                return;
            }

            String col = grdAZKontrolleAZ.Cols[grdAZKontrolleAZ.Col].Name;

            // Only if 2 characters where entered
            Boolean textlengthIsTwo = false;
            if (col == "ZeitH" || col == "ZeitHVer" || col == "FahrtZeitH")
            {
                String text = grdAZKontrolleAZ.Editor.Text;
                int temp;
                textlengthIsTwo = ((text != null) && text.Length == 2 && int.TryParse(text, out temp));
            }

            if (!(textlengthIsTwo))
            {
                return;
            }

            if (col == "ZeitH")
            {
                grdAZKontrolleAZ.Col = grdAZKontrolleAZ.Cols.IndexOf("ZeitMin");
            }
            else if (col == "ZeitHVer")
            {
                grdAZKontrolleAZ.Col = grdAZKontrolleAZ.Cols.IndexOf("ZeitMinVer");
            }
            else if (col == "FahrtZeitH")
            {
                grdAZKontrolleAZ.Col = grdAZKontrolleAZ.Cols.IndexOf("FahrtZeitMin");
            }
        }

        /// <summary>
        /// Only columns with the "00:00" mask are checked. An untouched mask "__:__" becomes
        /// "00:00", so an empty time is accepted as midnight. Other text must parse as a DateTime
        /// or the edit is cancelled: "07:30" passes and "25:00" is rejected.
        /// </summary>
        private void grdAZKontrolleAZ_ValidateEdit(object sender, ValidateEditEventArgs e)
        {
            if (e.Col < 0 || grdAZKontrolleAZ.Editor == null)
            {
                return;
            }

            if (grdAZKontrolleAZ.Cols[e.Col].EditMask == "00:00")
            {
                if (grdAZKontrolleAZ.Editor.Text == "__:__")
                {
                    grdAZKontrolleAZ.Editor.Text = "00:00";   // Workaround
                }

                DateTime test = DateTime.Now;
                e.Cancel = !DateTime.TryParse(grdAZKontrolleAZ.Editor.Text, out test);
            }
        }

        /// <summary>
        /// Only changes to time columns trigger recalculation. The entry key is read from the
        /// grid's current row, not e.Row. AZ_CheckEingabe processes the changed column,
        /// AZ_CalculateGesamt updates the totals, and Refresh repaints the recalculated cells.
        /// </summary>
        private void grdAZKontrolleAZ_CellChanged(object sender, RowColEventArgs e)
        {
            var columnName = grdAZKontrolleAZ.Cols[e.Col].Name;
            if (columnName == "ZeitVon"
                || columnName == "ZeitBis"
                || columnName == "ZeitH"
                || columnName == "ZeitMin"
                || columnName == "ZeitMinVer"
               )
            {
                this.InspectionOrder.AZ_CheckEingabe((Guid)grdAZKontrolleAZ.Rows[grdAZKontrolleAZ.Row]["PK_AZ"], grdAZKontrolleAZ.Cols[e.Col].Name);

                this.InspectionOrder.AZ_CalculateGesamt();

                this.grdAZKontrolleAZ.Refresh();
            }


        }

        /// <summary>
        /// Opens the expense dialog modally for the clicked entry. Cancel restores the expenses
        /// through AZ_ResetSpesenToOriginal and skips recalculation. OK recalculates that entry's
        /// expenses after the form has been disposed.
        /// </summary>
        private void grdAZKontrolleAZ_CellButtonClick(object sender, RowColEventArgs e)
        {
            var columnName = grdAZKontrolleAZ.Cols[e.Col].Name;
            if (columnName == "SpesenKO" || columnName == "SpesenZE")
            {
                var pkAZ = (Guid)grdAZKontrolleAZ.Rows[e.Row]["PK_AZ"];
                Boolean azSperreActive = this.InspectionOrder.AZ_GetAZSperreAktiv(this.selDate);

                using (ExpenseForm form = new ExpenseForm(this.InspectionOrder, pkAZ, true))
                {
                    // Abbruch?
                    if (form.ShowDialog() != DialogResult.OK)
                    {
                        this.InspectionOrder.AZ_ResetSpesenToOriginal();
                        return;
                    }
                }
                this.InspectionOrder.AZ_CalculateSpesen(pkAZ);
            }
        }

        /// <summary>
        /// New toggles the date calendar, using the button's Checked state as the open flag. Reset
        /// and Delete ask for confirmation and act on the date of the current date-grid row. After
        /// a successful delete, the row now at the same index is selected.
        /// </summary>
        private void tooAZKontrolleDatum_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == this.tbbAZKontrolleDatum_New)
            //Neuer Datensatz
            {
                if (this.tbbAZKontrolleDatum_New.Checked)
                {
                    this.monthCalendar.Visible = false;
                    this.tbbAZKontrolleDatum_New.Checked = false;
                }
                else
                {
                    this.monthCalendar.Visible = true;
                    this.tbbAZKontrolleDatum_New.Checked = true;
                }
            }
            else if (e.ClickedItem == this.tbbAZKontrolleDatum_Reset)
            //Datenstz des Tages zurücksetzen
            {
                if (Utils.ShowWarn(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte","DataDelQue01","Do you want to delete the data set?"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    
                    DateTime date = Convert.ToDateTime(this.grdAZKontrolleDatum.Rows[this.grdAZKontrolleDatum.Row]["Datum"]);
                    this.InspectionOrder.AZ_ResetDatum(date);
                }
            }
            else if (e.ClickedItem == this.tbbAZKontrolleDatum_Delete)
            {
                if (Utils.ShowWarn(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "DataDelQue01", "Do you want to delete the data set?"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Datum des Tages löschen
                    DateTime date = Convert.ToDateTime(this.grdAZKontrolleDatum.Rows[this.grdAZKontrolleDatum.Row]["Datum"]);
                    if (this.InspectionOrder.AZ_DeleteDatum(date))
                    {
                        this.SelectDatumRow(this.grdAZKontrolleDatum.Row);
                    }
                }

            }
        }

        /// <summary>
        /// Reset asks about deleting expenses only when the entry has some, and otherwise passes
        /// false without a prompt. Delete confirms first. New clones the current entry rather than
        /// creating an empty one. The toolbar is rechecked after Delete and New.
        /// </summary>
        private void tooAZKontrolleAZ_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == this.tbbAZKontrolleAZ_Reset)
            {
                var pk = (Guid) this.grdAZKontrolleAZ.Rows[this.grdAZKontrolleAZ.Row]["PK_AZ"];
                String text = ServiceManager.Current.GetService<ILocalizationService>().GetObject("AZKontrolle").GetText("Resources.STRING.DeleteSpesen", "Delete expenses?");
                Boolean deleteSpesen = InspectionOrder.AZ_SpesenExists(pk) && (MessageBox.Show(text, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes);
                this.InspectionOrder.AZ_ResetAZ(pk, deleteSpesen);
            }
            else if (e.ClickedItem == this.tbbAZKontrolleAZ_Delete)
            {
                if (Utils.ShowWarn(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "DataDelQue01", "Do you want to delete the data set?"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    this.InspectionOrder.AZ_DeleteAZ((Guid)this.grdAZKontrolleAZ.Rows[this.grdAZKontrolleAZ.Row]["PK_AZ"]);
                    this.CheckToolbarAZ();
                }
            }
            else if (e.ClickedItem == this.tbbAZKontrolleAZ_New)
            {
                this.InspectionOrder.AZ_CloneAZ((Guid)this.grdAZKontrolleAZ.Rows[this.grdAZKontrolleAZ.Row]["PK_AZ"]);
                this.CheckToolbarAZ();
            }
        }

        /// <summary>
        /// Enter (13) accepts the highlighted date, and Escape (27) closes the calendar without
        /// adding a date.
        /// </summary>
        private void monthCalendar_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                this.AcceptNewDate();
            }
            else if (e.KeyChar == 27)
            {
                this.monthCalendar.Visible = false;
                this.tbbAZKontrolleDatum_New.Checked = false;
            }
        }

        private void monthCalendar_DateSelected(object sender, DateRangeEventArgs e)
        {
            this.AcceptNewDate();
        }

        /// <summary>
        /// Only SelectionStart is used, so a selected range adds just its first day. The new row is
        /// added before the search, so SelectDatumRow can find it.
        /// </summary>
        private void AcceptNewDate()
        {
            this.monthCalendar.Visible = false;
            this.tbbAZKontrolleDatum_New.Checked = false;
            this.InspectionOrder.AZ_AddDatumRow(this.monthCalendar.SelectionStart);
            this.SelectDatumRow(this.monthCalendar.SelectionStart, false);
        }

        /// <summary>
        /// Rows whose Datum is not a DateTime, such as the header, are skipped. Matching uses
        /// date.Date, so the time part of the argument is ignored and the first equal row wins.
        /// With no match, it retries once with the default date; isFallback true stops any further
        /// retry. If that also fails, the selection stays unchanged.
        /// </summary>
        private void SelectDatumRow(System.DateTime date, bool isFallback = false)
        {
            bool selSet = false;
            foreach (Row row in this.grdAZKontrolleDatum.Rows)
            {
                if (row["Datum"].GetType() != typeof(DateTime))
                {
                    continue;
                }
                System.DateTime datum = (DateTime)row["Datum"];
                if (datum == date.Date)
                {
                    this.SelectDatumRow(row.Index);
                    selSet = true;
                    break;
                }
            }
            if (!isFallback && !selSet)
            {
                this.SelectDatumRow(this.InspectionOrder.AZ_GetDatumDefault(), true);
            }
        }

        private void SelectDatumRow(int index)
        {
            // Selects the row at column 1. The filter and toolbar are then updated the same way as
            // when the user changes the date row.
            this.grdAZKontrolleDatum.Select(index, 1);

            DateTime? date = this.grdAZKontrolleDatum.Rows[index]["Datum"] as DateTime?;
            if (date.HasValue)
            {
                this.InspectionOrder.AZ_SetFilter(date.Value, this.InspectionOrder.PK_PersonMa);
                this.CheckToolbarAZ();
            }
        }
    }
}
