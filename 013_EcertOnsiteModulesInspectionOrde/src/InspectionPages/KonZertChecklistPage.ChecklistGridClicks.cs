/*
 * Handles left clicks in the checklist grid and routes each click by the clicked column. A click
 * in a result column sets that result for the point. A click in another column opens a popup or a
 * modal editor, or toggles a boolean value. The deadline history dialog can send chosen entries
 * back through its ApplyToChecklist event; ImportFristRows then turns them into deviation and
 * measure rows for the grid's current row, after changing the point's result first if needed.
 * ShowDokumente and the custom field helpers write their dialog results back into grid cells and
 * data rows. All paths work through the shared objKonZertCheckliste data object,
 * grdKontrolleCheckliste, the canWrite flag and the InspectionOrder storage tables.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages.CustomFields;
using Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline;
using eCert.Resources;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.Shared.Checkliste;
using ValnoVio.Shared.CustomFields;
using Midetec.Core;
using Midetec.Core.Data;

#endregion

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class KonZertChecklistPage : InspectionPageBase, IHandleCustomSettings, ValnoVio.eCInterfaces.Controls.IFontSizeChange
    {
        #region DataGrid EventHandler

        private void grdKontrolleCheckliste_MouseDown(object sender, MouseEventArgs e)
        {
            // Popups are closed before any check, so any click, including a right click or a click
            // on a header, dismisses an open note popup.
            EnsurePopupWindowsClosed();

            C1FlexGrid grd = (C1FlexGrid)sender;
            int row = grd.MouseRow;
            int col = grd.MouseCol;
            // Header rows and columns hold no data, so the handler returns before it reads PK_Tree
            // or any other data column.
            if (row < grd.Rows.Fixed || col < grd.Cols.Fixed)
                return;

            if (e.Button != MouseButtons.Left)
                return;

            String ColName = grd.Cols[col].Name;
            // The row's tree key is the key used for the result setter and for most data-object
            // calls below.
            Guid PK_Tree = (Guid)grd.GetData(row, "PK_Tree");
            String[] aKontrolle, aLeitfaden;
            // Fills aKontrolle and aLeitfaden with string keys for the clicked row and returns its
            // data rows; several cases below rely on these arrays or on Rows[0].
            DataRow[] Rows = GetSelectedKontrolleCheckliste(row, out aKontrolle, out aLeitfaden);
            #region  Ergebnis ColName
            // ErgebnisCols is keyed by result column name. A click there sets the result only if
            // the page is writable and both Aktiv and AktivCMWF are true; otherwise the click does
            // nothing, because the else branch is skipped.
            if (ErgebnisCols.ContainsKey(ColName))
            {
                if (canWrite && (bool)grd.GetData(row, "Aktiv") && (bool)grd.GetData(row, "AktivCMWF"))
                {
                    this.setErgebnisKontrolleCheckliste(PK_Tree, ColName, Convert.ToString(grd.GetData(row, "Code")), true);
                    return;
                }
            }
            else
            {

                // Each case reads its own cell first and ends the handler when that value is null,
                // empty or zero, so empty cells never open a dialog.
                switch (ColName)
                {
                    ///Notizen 
                    case "Notiz":
                        // The cell value is only a guard here. The popup text is read again from
                        // the checklist data rows for every key in aKontrolle, so one popup can
                        // list several points.
                        object Notiz = grd.GetData(row, "CheckListe_Beschreibung");
                        // Leitfaden rows show their Leitfaden title and Checkliste_Text; all other
                        // rows get an empty title and KontrollCheckliste_Text.
                        bool isLeitfaden = (int)grd.GetData(row, "Art") == (int)KontrollCheckListEnum.Leitfaden;

                        if (!Notiz.IsNotNull())
                            return;

                        if (Notiz.ToString().Length <= 0)
                            return;

                        DataRow[] rows = objKonZertCheckliste.GetChecklistDataRows(aKontrolle);
                        if (rows.Length == 0)
                            return;

                        List<RTFTextFormItem> notizen = new List<RTFTextFormItem>();
                        foreach (DataRow notizRow in rows)
                        {
                            notizen.Add(new RTFTextFormItem(isLeitfaden ? notizRow["Leitfaden"].ToString() : string.Empty, notizRow["Code"].ToString(), notizRow[isLeitfaden ? "Checkliste_Text" : "KontrollCheckliste_Text"].ToString(), notizRow["Checkliste_Beschreibung"].ToString()));
                        }
                        // CalculationNotizLocation is passed as a delegate together with the mouse
                        // event, so the popup position can be worked out from the click.
                        ShowRTFForm(notizen, new CalculateLocationFunction(CalculationNotizLocation), e);
                        break;

                    ///Referenzen 
                    case "Referenz":


                        // The Referenz cell holds a number: a value of 2 opens the popup, while 0
                        // or a negative value returns.
                        object refe = grd.GetData(row, "Referenz");
                        bool isLeitfadenRef = (int)grd.GetData(row, "Art") == (int)KontrollCheckListEnum.Leitfaden;

                        if (!refe.IsNotNull())
                            return;

                        if (Convert.ToInt32(refe) <= 0)
                            return;

                        DataRow[] references = objKonZertCheckliste.GetChecklistDataRows(aKontrolle);
                        if (references.Length == 0)
                            return;

                        List<RTFTextFormItem> refs = new List<RTFTextFormItem>();
                        foreach (DataRow item in references)
                        {
                            refs.Add(new RTFTextFormItem(isLeitfadenRef ? item["Leitfaden"].ToString() : string.Empty, item["Code"].ToString(), item[isLeitfadenRef ? "Checkliste_Text" : "KontrollCheckliste_Text"].ToString(), item["Referenz"].ToString()));
                        }
                        ShowRTFForm(refs, new CalculateLocationFunction(CalculationNotizLocation), e);
                        break;

                    case "hasValueBeschreibung":
                        // The hasValueBeschreibung column is clicked, but the guard reads the
                        // ValueBeschreibung column, and the popup lists each row's
                        // ValueBeschreibung text.
                        var valueBeschreibung = grd.GetData(row, "ValueBeschreibung");
                        bool valuebeschreibungIsLeitfaden = (int)grd.GetData(row, "Art") == (int)KontrollCheckListEnum.Leitfaden;

                        if (!valueBeschreibung.IsNotNull())
                            return;

                        if (valueBeschreibung.ToString().Length <= 0)
                            return;

                        DataRow[] valueBeschreibungChecklistRows = objKonZertCheckliste.GetChecklistDataRows(aKontrolle);
                        if (valueBeschreibungChecklistRows.Length == 0)
                            return;

                        List<RTFTextFormItem> valueBeschreibungen = new List<RTFTextFormItem>();
                        foreach (DataRow note in valueBeschreibungChecklistRows)
                        {
                            valueBeschreibungen.Add(new RTFTextFormItem(valuebeschreibungIsLeitfaden ? note["Leitfaden"].ToString() : string.Empty, note["Code"].ToString(), note[valuebeschreibungIsLeitfaden ? "Checkliste_Text" : "KontrollCheckliste_Text"].ToString(), note["ValueBeschreibung"].ToString()));
                        }
                        ShowRTFForm(valueBeschreibungen, new CalculateLocationFunction(CalculationNotizLocation), e);
                        break;

                    //ÜberprüfungsMethode
                    case "UM":
                        // The review-method editor opens only when the cell holds a positive
                        // integer and at least one control key exists.
                        if (CompareEx.IsNotNull(grd[row, col]) && (int)grd[row, col] > 0 && aKontrolle.Length != 0)
                        {
                            // The table is built from the selected data rows and is edited in
                            // place by the dialog grid.
                            DataTable dtUM = objKonZertCheckliste.GetDaten_UeberpruefungsMethode(Rows);
                            using (frmFlexGridEdit frm = new frmFlexGridEdit(dtUM, "KontrolleChecklisteUeberpruefungsMethode"))
                            {
                                frm.Text = grd.Cols[col].Caption;
                                // Modus is hidden only if the loaded table has such a column.
                                if (frm.Grid.Cols.Contains("Modus"))
                                    frm.Grid.Cols["Modus"].Visible = false;
                                // Editing rules are applied only on a writable page and an active
                                // row, and only the Selected and Anmerkung columns are named;
                                // otherwise the whole dialog grid is read-only.
                                if (canWrite && (bool)grd.GetData(row, "Aktiv"))
                                    frm.Grid.SetAllowEdititOfAllColums(new List<string>() { "Selected", "Anmerkung" }, false);
                                else
                                    frm.Grid.AllowEditing = false;
                                frm.StartPosition = FormStartPosition.CenterParent;
                                if (frm.ShowDialog() == DialogResult.OK)
                                {
                                    // Changes in dtUM are written back only on OK; on Cancel
                                    // nothing is written.
                                    this.objKonZertCheckliste.WriteDaten_UeberpruefungsMethode(dtUM);
                                }
                            }
                        }
                        break;

                    case "Vorlagen":
                    case "Dokumente":
                        // Art is read for both document columns before the guard below.
                        var art = Convert.ToInt32(grd[row, "Art"]);

                        // Rows of type FolderOrPoint return for both columns. A Vorlagen cell
                        // whose text is empty also returns.
                        if (grd.Cols[col].Name == "Vorlagen" && (Convert.ToString(grd.Rows[row][col]) == "") || art == (int)KontrollCheckListEnum.FolderOrPoint)
                            return;

                        this.ShowDokumente(row, col);

                        break;

                    //SanktionUndFristenManagement
                    case "HistFrist":
                        // The first selected data row supplies the FK_Checkliste that filters the
                        // deadline history.
                        this.ShowHistFrist(Rows[0]);
                        break;
                    case "HasCustomFieldSet":
                        if (CompareEx.IsNotNull(grd[row, col]) && (int)grd[row, col] > 0)
                        {
                            // First() throws when no result-set row has the first control key of
                            // the clicked row.
                            DataRow kontrolleChecklisteCFRow = InspectionOrder.m_DataStorage.Dt_KontrolleChecklisteCustomFieldResultSet.Select("PK_KontrolleCheckListe = '" + aKontrolle[0] + "'").First();
                            // The same row is passed as both definition and result row, since it
                            // carries both the FieldSet and the ResultSet columns.
                            CustomFieldSet customFieldSet = GetCustomFieldSetObject(kontrolleChecklisteCFRow, kontrolleChecklisteCFRow);
                            ShowCustomFieldSet(kontrolleChecklisteCFRow, customFieldSet, Rows);
                        }
                        break;
                    case "Multiplier":
                        // The Multiplier cell holds a bool, and only true opens the dialog for the
                        // node found by PK_Tree.
                        if (CompareEx.IsNotNull(grd[row, col]) && (bool)grd[row, col])
                        {
                            KontrolleNavTreeNode currentNode = objKonZertCheckliste.KontrolleChecklisteTree.find(PK_Tree);
                            ShowMultiplierSettings(currentNode.FK_Kontrolle, currentNode.FK_Checkliste, currentNode.ID_Checkliste);
                        }
                        break;
                    case "ValueBool":
                        if (canWrite && CompareEx.IsNotNull(grd[row, col]))
                        {
                            // The new value is the opposite of the cell: a true cell sets all
                            // related bool nodes to false.
                            bool flag = (bool)grd[row, col];
                            flag = !flag;

                            // With no related nodes, nothing is updated and the cell keeps its
                            // value.
                            List<KontrolleNavTreeNode> boolNodes = objKonZertCheckliste.GetCustomBoolNodesForPkTree(PK_Tree);

                            if (boolNodes.Count > 0)
                            {
                                // The update returns the changed tree keys as strings. They are
                                // parsed to Guids so that only those grid rows are refreshed.
                                Guid[] PKTrees = objKonZertCheckliste.UpdateCustomBoolNodes(boolNodes, flag).ConvertAll<Guid>(Guid.Parse).ToArray();
                                RefreshGridKontrolleCheckliste(objKonZertCheckliste.KontrolleChecklisteTree.Data, PKTrees);
                            }
                        }
                        break;
                    case "Anmerkung":
                        // A cell without an image has no note, so the click is ignored.
                        if (grd.GetCellImage(row, col) == null)
                            return;

                        DataTable dtSchriftNotiz = objKonZertCheckliste.CreateAnmerkungEditTable(PK_Tree, aKontrolle);
                        using (frmFlexGridEdit frm = new frmFlexGridEdit(dtSchriftNotiz, "ChecklisteAnmerkungEdit"))
                        {
                            frm.Text = grd.Cols[col].Caption;
                            frm.StartPosition = FormStartPosition.CenterParent;
                            // Leitfaden and Checklist identify the point and stay locked even when
                            // the grid is editable.
                            frm.DisallowEditCols = new string[] { "Leitfaden", "Checklist" };
                            // The dialog still opens for viewing when the column is not editable,
                            // the page is not writable or the row is inactive; only editing is
                            // turned off.
                            if (!grd.Cols[ColName].AllowEditing || !canWrite || !(bool)grd.GetData(row, "Aktiv"))
                                frm.Grid.AllowEditing = false;
                            // The note is saved only on OK and only if at least one table row is
                            // in the ModifiedCurrent state; then just the Anmerkung cell of this
                            // grid row is refreshed.
                            if (frm.ShowDialog(this) == DialogResult.OK && dtSchriftNotiz.Select("", "", DataViewRowState.ModifiedCurrent).Length != 0)
                            {
                                DataRow kontrolleDataRow = objKonZertCheckliste.WriteDaten_AnmerkungEdit(PK_Tree, dtSchriftNotiz);
                                RefreshKontrolleChecklisteRow(kontrolleDataRow, row, new List<string>() { "Anmerkung" });
                            }
                        }
                        // The temporary edit table is emptied whatever the dialog result was.
                        dtSchriftNotiz.Clear();
                        break;
                    // Comment2 follows the Anmerkung flow, with its own edit table, write method
                    // and refreshed column.
                    case "Comment2":
                        if (grd.GetCellImage(row, col) == null)
                            return;

                        DataTable dtComment2 = objKonZertCheckliste.CreateComment2EditTable(PK_Tree, aKontrolle);
                        using (frmFlexGridEdit frm = new frmFlexGridEdit(dtComment2, "ChecklisteComment2Edit"))
                        {
                            frm.Text = grd.Cols[col].Caption;
                            frm.StartPosition = FormStartPosition.CenterParent;
                            frm.DisallowEditCols = new string[] { "Leitfaden", "Checklist" };
                            if (!grd.Cols[ColName].AllowEditing || !canWrite || !(bool)grd.GetData(row, "Aktiv"))
                                frm.Grid.AllowEditing = false;
                            if (frm.ShowDialog(this) == DialogResult.OK && dtComment2.Select("", "", DataViewRowState.ModifiedCurrent).Length != 0)
                            {
                                DataRow kontrolleDataRow = objKonZertCheckliste.WriteDaten_Comment2Edit(PK_Tree, dtComment2);
                                RefreshKontrolleChecklisteRow(kontrolleDataRow, row, new List<string>() { "Comment2" });
                            }
                        }
                        dtComment2.Clear();
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Opens the multiplier dialog modally for the clicked node's control and ID_Checkliste.
        /// </summary>
        private void ShowMultiplierSettings(Guid FK_Kontrolle, Guid FK_Checkliste, Guid ID_Checkliste)
        {
            using (frmKonzertChecklisteMultiplierItem frm = new frmKonzertChecklisteMultiplierItem(InspectionOrder, FK_Kontrolle, ID_Checkliste))
            { frm.ShowDialog(this); }
           
        }

        /// <summary>
        /// Shows the deadline history with ApplyToChecklist turned on, so entries chosen in the
        /// dialog are imported into the current checklist point through FrmFM_ApplyToChecklist.
        /// </summary>
        private void ShowHistFrist(DataRow kclRow)
        {
            SanctionDeadlineForm frmFM = new SanctionDeadlineForm();
            SanctionDeadlinePage frmFM_page = new SanctionDeadlinePage("SanktionUndFristenManagementHistFrist");
            frmFM_page.AllowApplyToChecklist = true;
            frmFM_page.ApplyToChecklist += new EventHandler<ApplyToChecklistEventArgs>(FrmFM_ApplyToChecklist);
            frmFM_page.SetActiveFilter(false);

            // The history is filtered to the ID_Checkliste of the first Leitfaden row with the
            // same FK_Checkliste; if none exists, no checklist filter is set.
            DataRow[] checklistNode = InspectionOrder.Storage.Dt_KontrolleCheckListeLeitfaden.Select(string.Format("FK_Checkliste = '{0}'", kclRow["FK_Checkliste"]));
            if (checklistNode.Any())
            {
                frmFM_page.ID_ChecklistFilter = new Guid[] { (Guid)checklistNode[0]["ID_Checkliste"] };
            }

            frmFM.ShowPage(frmFM_page, InspectionOrder);
            // The dialog is modal. After it closes, the checklist is refreshed whether or not
            // anything was applied.
            frmFM.ShowDialog();

            RefreshCheckliste(true, true);

            // Unsubscribing with a new delegate instance works because delegates with the same
            // target and method compare equal.
            frmFM_page.ApplyToChecklist -= new EventHandler<ApplyToChecklistEventArgs>(FrmFM_ApplyToChecklist);
        }

        /// <summary>
        /// Imports the chosen entries and applies the current deviation and measure row again. It
        /// then closes the hosting form, which ends ShowDialog in ShowHistFrist.
        /// </summary>
        private void FrmFM_ApplyToChecklist(object sender, ApplyToChecklistEventArgs e)
        {
            ImportFristRows(e.Rows);
            SetToAbwMassnahme(getCurrentAbwMassnahmeRow(grdAbweichungMassnahme));
            ((SanctionDeadlinePage)sender).FindForm().Close();
        }

        private void ImportFristRows(DataRow[] rows)
        {
            // An empty array changes nothing.
            if (rows.Any())
            {
                ECFlexGrid flexGrid = grdKontrolleCheckliste;

                // Collects the distinct non-zero results of the imported entries: results 3, 0, 3
                // and 5 give {3, 5}.
                IEnumerable<int> results = rows.Select(dr => Midetec.Core.ConvertEx.ToInt32(dr["FK_STKontrollErgebnis"])).Where(r => r != 0).Distinct();

                bool withNewResult = false;
                // More than one distinct result needs confirmation. Yes imports with withNewResult
                // set, and No aborts the whole import.
                if (results.Count() > 1)
                {
                    if (MessageBox.Show(Infragistics.Win.UltraWinDock.Resources.GetString("WARN.MultipleResults"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                        return;

                    withNewResult = true;
                }

                // The grid's current row, not a clicked row, decides which checklist point
                // receives the entries.
                Guid currentPK_Node = Utils.GuidFromValue(flexGrid.GetData(flexGrid.Row, "PK_Tree"));
                Guid currentPK_KontrolleCheckListe = Utils.GuidFromValue(flexGrid[flexGrid.Row, "PK_KontrolleCheckliste"]);

                KontrolleNavTreeNode currentNode = objKonZertCheckliste.KontrolleChecklisteTree.find(currentPK_Node);
                Guid FK_Kontrolle = currentNode.FK_Kontrolle;
                DataTable dtAbwMass;

                // With at most one distinct result, the point's result may change to that value
                // before the entries are imported.
                if (!withNewResult)
                {
                    // FirstOrDefault gives 0 when every entry has result 0; in that case the
                    // result is left unchanged.
                    int STKontrollErgebnis = results.FirstOrDefault();

                    // change result to value of first row
                    if (STKontrollErgebnis != 0 && STKontrollErgebnis != currentNode.FK_StKontrollErgebnis)
                    {
                        // If the result is not allowed for this checklist in
                        // Dt_CheckListeZuKontrollErgebnis, the entries are imported with
                        // withNewResult set and the result stays as it is.
                        if (!this.InspectionOrder.Storage.Dt_CheckListeZuKontrollErgebnis.Select(string.Format("FK_Checkliste = '{0}' and FK_KontrollErgebnis = {1}", currentNode.FK_Checkliste, STKontrollErgebnis)).Any())
                        {
                            withNewResult = true; // result not possible for this point
                        }
                        else
                        {
                            if (MessageBox.Show(Ecert.Onsite.Core.Services.ServiceManager.Current.GetService<Ecert.Onsite.Core.Services.ILocalizationService>().GetText("KonZertCheckliste", "Resources.WARN.ChecklistResultChange", "Result of the current point will be changed, do you want to continue?"), Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                                return;

                            // Rows.Find looks up the result ID through the table's primary key. It
                            // yields the grid column name, because the result setter works by
                            // column name.
                            string ColName = this.InspectionOrder.Storage.Dt_STKontrollergebnisse.Rows.Find(STKontrollErgebnis)["ColName"].ToString();
                            // The import stops when the user declines the change or when setting
                            // the result does not report ExecutedOK.
                            if (!this.setErgebnisKontrolleCheckliste(currentPK_Node, ColName, Convert.ToString(flexGrid.GetData(flexGrid.Row, "Code")), false).ExecutedOK)
                                return;
                        }
                    }
                }

                // Gets the deviation and measure table of the current node; its default view
                // filter is then extended below.
                dtAbwMass = objKonZertCheckliste.SetToAbweichungMassnahme(currentPK_Node, false, false);
                if (string.IsNullOrEmpty(dtAbwMass.DefaultView.RowFilter))
                {
                    // Rows whose __RowStatus is 3 are kept out of the default view, as they are
                    // out of the lookup of existing deviations and measures below. Any filter the
                    // table already has is kept and combined with this one.
                    dtAbwMass.DefaultView.RowFilter = "__RowStatus <> 3";
                }
                else
                {
                    dtAbwMass.DefaultView.RowFilter = string.Format("({0}) and __RowStatus <> 3", dtAbwMass.DefaultView.RowFilter);
                }

                foreach (var item in rows)
                {
                    // By default, a row matches only if it was imported earlier from the same
                    // deadline entry.
                    string filter = string.Format("(FK_FristenManagementImported = '{0}')", item["PK_FristenManagement"]);
                    bool isParent = item.FieldI<bool>("ParentCluster", false);

                    // When the result is kept and the entry is not a parent cluster, a row linked
                    // to the same checklist deviation also matches; a null link becomes
                    // Guid.Empty.
                    if (!withNewResult && !isParent)
                    {
                        Guid ID_CheckListeZuAbweichungZuMassnahme = Guid.Empty;
                        if (!item.IsNull("ID_CheckListeZuAbweichungZuMassnahme"))
                        {
                            ID_CheckListeZuAbweichungZuMassnahme = (Guid)item["ID_CheckListeZuAbweichungZuMassnahme"];
                        }
                        filter = string.Format("(ID_CheckListeZuAbweichungZuMassnahme = '{0}' or FK_FristenManagementImported = '{1}')", ID_CheckListeZuAbweichungZuMassnahme, item["PK_FristenManagement"]);
                    }

                    // Matches are limited to the current checklist row, so an entry imported for
                    // another point is never reused here, and to rows whose __RowStatus is not 3:
                    // Select does not apply the default view's filter.
                    filter = filter + $" and (FK_KontrolleCheckliste = '{currentPK_KontrolleCheckListe}') and __RowStatus <> 3";

                    DataRow[] existingDR = dtAbwMass.Select(filter);

                    DataRow row = null;
                    DataRow abwMass;
                    // Without a match, a new deviation row is created for the current control and
                    // checklist row. Otherwise the first match is reused, so importing the same
                    // entry again updates that row instead of adding another.
                    if (!existingDR.Any())
                    {
                        row = objKonZertCheckliste.CreateFrist(FK_Kontrolle, currentPK_KontrolleCheckListe, KontrollModusEnum.Kontrolle, out abwMass);
                    }
                    else
                    {
                        row = existingDR[0];
                    }
                    Guid PK_KCLZAM = (Guid)row["PK_KontrolleCheckListeZuAbweichungMassnahme"];

                    // JaNein values 0 and 2 trigger setAbwMassnJaNein for the row; other values,
                    // such as 1, are left unchanged.
                    int JaNein = (int)row["JaNein"];
                    if (JaNein == 0 || JaNein == 2)
                        this.setAbwMassnJaNein(PK_KCLZAM);


                    // Copies the deadline entry's data into the new or reused row.
                    this.objKonZertCheckliste.ImportFristData(row, item);
                }
            }
        }

        /// <summary>
        /// Opens the document dialog for a grid cell and afterwards writes the number of files back
        /// into the cell and into the checklist data.
        /// </summary>
        private void ShowDokumente(int row, int col)
        {
            ECFlexGrid flexGrid = grdKontrolleCheckliste;

            // Column:
            if (row < flexGrid.Rows.Fixed || col < flexGrid.Cols.Fixed)
                return;
            // Moves the grid's current row to the given row when it differs, so the selection
            // shows the row whose documents are opened.
            if (flexGrid.Row != row)
            {
                flexGrid.Row = row;
                flexGrid.Rows[row].Selected = true;
            }

            // Cell:
            var value = flexGrid.GetData(row, col);
            string colName = flexGrid.Cols[col].Name;

            Guid PK_Tree = Utils.GuidFromValue(flexGrid.GetData(row, "PK_Tree"));
            var dataObject = objKonZertCheckliste.KontrolleChecklisteTree;
            KontrolleNavTreeNode currentNode = dataObject.find(PK_Tree);
            int art = (int)flexGrid[row, "Art"];

            // Eigentliche Daten holen:
            string[] aKontrolle, aLeitfaden;
            GetSelectedKontrolleCheckliste(row, out aKontrolle, out aLeitfaden);

            // For folder rows, the keys come from the tree node instead of the selection: its own
            // control key, and either its own Leitfaden key or, for a gereiht folder, the distinct
            // Leitfaden keys of all subnodes.
            if (art == ((int)KontrollCheckListEnum.Folder))
            {

                // The keys are replaced only when find returned the node for this row's PK_Tree.
                if (currentNode.PK_Tree == PK_Tree)
                {
                    if (currentNode.FK_Kontrolle != Guid.Empty)
                        aKontrolle = new string[] { currentNode.FK_Kontrolle.ToString() };
                    if (currentNode.FK_Leitfaden != Guid.Empty)
                        aLeitfaden = new string[] { currentNode.FK_Leitfaden.ToString() };
                    else if (currentNode.gereiht)
                    {
                        // prevent multiple Leitfaden
                        List<string> aList = new List<string>();
                        // Subnodes with Leitfaden keys A, A and B give the array [A, B].
                        foreach (var item in dataObject.getAllSubNodes(currentNode, (n) => true, false, false))
                            if (!aList.Contains(item.FK_Leitfaden.ToString()))
                                aList.Add(item.FK_Leitfaden.ToString());
                        aLeitfaden = aList.ToArray();
                    }
                }
            }

            // Vorlagen needs at least one Leitfaden key; Dokumente needs at least one control key.
            if (colName == "Vorlagen")
            {
                if (aLeitfaden.Length == 0)
                    return;
            }
            else
            {
                if (aKontrolle.Length == 0)
                    return;
            }

            int dataSource = -1;
            // The collective order key is appended after the control keys. Only aPKs[0] is used
            // below, and it is aKontrolle[0] whenever aKontrolle is not empty.
            string[] aPKs = aKontrolle.Concat(new string[] { objKonZertCheckliste.PK_KonZertSammelAuftrag.ToString() }).ToArray();

            // The data source depends on the row type; other types keep -1.
            if (art == (int)KontrollCheckListEnum.Folder)
                dataSource = 72; //edDROrdnerCheckliste
            else if (art == (int)KontrollCheckListEnum.Checkliste || art == (int)KontrollCheckListEnum.latenteGefaehrdungsanzeige || art == (int)KontrollCheckListEnum.Leitfaden || art == (int)KontrollCheckListEnum.FolderOrPoint)
                dataSource = 71; //edDRChecklisteAndMain

            // The person key comes from the first header data row.
            Guid _AddPK_Person = Guid.Parse(InspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["PK_Person"].ToString());
            Guid PK_KontrolleCheckliste = Guid.Parse(aPKs[0]);

            var frmSS = new Ecert.Onsite.Modules.InspectionOrder.Documents.frmSourceSafe(InspectionOrder, PK_KontrolleCheckliste, _AddPK_Person, Ecert.Onsite.Modules.InspectionOrder.Documents.DocumentMode.Standard, dataSource);
            frmSS.StartPosition = FormStartPosition.CenterParent;
            using (frmSS)
            {
                try
                {
                    Cursor = Cursors.WaitCursor;
                    Cursor = Cursors.Default;

                    frmSS.ShowDialog();

                    //Anzahl Documente holen
                    int countDoc = 0;
                    int AnzahlDocs = 0;
                    // Files is read after the dialog closes. With 3 files, the cell gets 3 and the
                    // attachment icon, unless it holds "*", which keeps its text and only gets the
                    // icon.
                    countDoc = frmSS.Files.Count;
                    if (countDoc > 0)
                    {
                        AnzahlDocs = countDoc;
                        if ((value == null) || (value.ToString() != "*"))
                            flexGrid.SetData(row, col, countDoc);
                        flexGrid.SetCellImage(row, col, (Image)global::eCert.Resources.Checklist.addattachment_16x16);
                    }
                    else
                    {
                        // With no files, both the icon and the value are cleared.
                        flexGrid.SetCellImage(row, col, null);
                        flexGrid.SetData(row, col, null);
                    }
                    // The data object receives the count, which is 0 when no files remain.
                    objKonZertCheckliste.ChecklisteValueChange(PK_Tree, colName, AnzahlDocs);
                }
                catch
                {
                    Cursor = Cursors.Default;
                }
                finally
                {
                    // The cursor is reset whether the dialog succeeded or threw.
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Deserializes the field set of a row. It returns null when FieldSet is empty and throws
        /// when deserialization fails; a null rowResult means no stored results are passed in.
        /// </summary>
        private CustomFieldSet GetCustomFieldSetObject(DataRow row, DataRow rowResult)
        {
            string fieldSet = row["FieldSet"].ToString();
            string resultSet = (rowResult != null) ? rowResult["ResultSet"].ToString() : null;

            if (!string.IsNullOrEmpty(fieldSet))
            {
                if (!CustomFieldFactory.DeSerialize((Guid)row["FK_CustomFieldSet"], fieldSet, Guid.Empty, resultSet, out CustomFieldSet customFieldSet))
                {
                    throw new Exception("Failed to deserialize row!");
                }
                else
                {
                    return customFieldSet;
                }
            }
            return null;
        }



        /// <summary>
        /// Edits a custom field set in a dialog that is read-only without write rights. On OK with
        /// write rights, the serialized results and their validity go into the row, and Timestamp
        /// is set to the current time on every given checklist row.
        /// </summary>
        private void ShowCustomFieldSet(DataRow row, CustomFieldSet customFieldSet, DataRow[] checklistRows)
        {
            using (frmFieldSetEditor frm = new frmFieldSetEditor())
            {
                frm.ReadOnly = !this.canWrite;

                // The editor is given the names of the current UI culture and the current system
                // culture from the localization service.
                frm.LoadFieldSet(customFieldSet, ServiceManager.Current.GetService<ILocalizationService>().CurrentCultureUI.Name, ServiceManager.Current.GetService<ILocalizationService>().CurrentCultureSystem.Name);
                if (frm.ShowDialog(this) == DialogResult.OK)
                {
                    if (this.canWrite)
                    {
                        CustomFieldResultSet resultSet = customFieldSet.GetResultSet();

                        row["ResultSet"] = CustomFieldFactory.SerializeResultSet(resultSet);
                        row["isValid"] = resultSet.Validate();

                        foreach (DataRow checklistRow in checklistRows)
                        {
                            checklistRow["Timestamp"] = DateTime.Now;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
