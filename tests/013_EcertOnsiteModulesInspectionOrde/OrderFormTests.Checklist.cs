/*
 * Extends the probe with checklist scenarios. AddChecklistTables uses Ensure to widen an order's
 * DataSet with the tables and columns the checklist page reads, plus one dependent point and one
 * measure. The probes then drive the page on a form opened from the list. ChecklistEdit clicks
 * cells found through PointRow and Click, saves, reopens and reports. ChecklistImportDeadline
 * marks a measure deleted and passes a deadline row to the page's non-public ImportFristRows. Both
 * start CancelMessageBoxes first and stop it before Answer, and the facts compare what RunProgram
 * returns with fixed strings whose parts follow the Answer arguments in order.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.UI;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
using Xunit;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    public partial class OrderFormTests
    {
        internal static partial class Probe
        {
            /// <summary>
            /// What the checklist page reads beyond the points (as its loader, ChecklistenDaten,
            /// reads it): the guideline tree over the points, the answers as the inspection mode
            /// keeps them, result columns, the measure offered for point 1.2's first result, the
            /// inspection's rules for justifying measures and the lookup lists of the measure details.
            /// </summary>
            private static void AddChecklistTables(DataSet ds)
            {
                // Rows.Add is positional, so the currency row fills the first two columns in the
                // order they stand, whether Ensure created the table here or found it.
                Ensure(ds, "Waehrungen", "PK_Waehrung", typeof(int), "Bezeichnung_ISO", typeof(string)).Rows.Add(1, "EUR");
                // Both lookup lists stay empty: the page only needs the tables and their columns
                // to exist.
                foreach (string st in new[] { "STKontrollbegleitungen", "STZeiteinheiten" })
                    Ensure(ds, st, "PK_ST", typeof(int), "Bezeichnung", typeof(string));
                // Sanction models and levels are given without rows, so no measure offers a
                // sanction level to pick.
                Ensure(ds, "SanktionsstufenModell", "PK_Sanktionsstufenmodell", typeof(Guid), "Sanktionsstufenmodell", typeof(string));
                Ensure(ds, "SanktionsStufe", "PK_SanktionsStufe", typeof(Guid), "Stufe", typeof(string), "FK_SanktionsStufenmodell", typeof(Guid));
                // HeaderData must already exist with a row, because the tree loop below reads its
                // PK_KonZertSammelauftrag for the guideline's parent.
                Ensure(ds, "HeaderData", "FK_LeitfadenReihung", typeof(Guid), "FK_LeitfadenReihungMerge", typeof(Guid));
                // The existing result rows already carry Bezeichnung and PK_Kontrollergebnis; the
                // loop copies those into the new columns.
                DataTable results = Ensure(ds, "STKontrollergebnisse", "Imageindex", typeof(int), "Ergebnis", typeof(string), "Code", typeof(int), "ColName", typeof(string), "KurzBez", typeof(string));
                foreach (DataRow row in results.Rows)
                {
                    // Each result is a column of the checklist grid.
                    row["Ergebnis"] = row["Bezeichnung"];
                    // With PK_Kontrollergebnis 1 the column is named "Erg1", which is the column
                    // ChecklistEdit clicks.
                    row["Code"] = row["PK_Kontrollergebnis"];
                    row["ColName"] = "Erg" + row["PK_Kontrollergebnis"];
                }
                // The guideline ordering stays empty.
                Ensure(ds, "LeitfadenReihungZuCheckliste", "PK_LeitfadenReihung", typeof(Guid), "Bezeichnung", typeof(string), "Signifikanz", typeof(int));
                // The answers as the inspection mode keeps them (ChecklisteColunmMappings), as given.
                DataTable kcl = Ensure(ds, "KontrolleCheckListe", "ZEFK_STKontrollErgebnis", typeof(int), "AktivZert", typeof(bool), "ZertAnmerkung", typeof(string), "ZertComment2", typeof(string));
                // Only the rows present now get the Zert columns copied from the Ko columns; the
                // dependent row added below is not part of this loop and keeps just the values it
                // is given.
                foreach (DataRow row in kcl.Rows)
                {
                    // The result given in inspection mode becomes the certification answer too, so
                    // both modes show the same answer.
                    row["ZEFK_STKontrollErgebnis"] = row["KOFK_StKontrollErgebnis"];
                    row["AktivZert"] = row["AktivKo"];
                }
                // Point 1.3 is shown once point 1.2 has its first result (a point depending on another).
                DataRow module = kcl.Rows[0], open = kcl.Rows[2];
                // The key of the new point 1.3; it links the KontrolleCheckListe row, its
                // guideline row, the dependency row and the tree flags below.
                Guid dependent = Guid.NewGuid();
                // The values are positional, so they must follow the table's column order as
                // Ensure left it. The point takes its inspection, guideline and parent from the
                // first row, which places it in the same module.
                kcl.Rows.Add(Guid.NewGuid(), module["FK_Kontrolle"], dependent, module["FK_Checkliste"], 2, false,
                    DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, module["FK_Leitfaden"], 4, DBNull.Value, DBNull.Value, false, false, DBNull.Value, false);
                // Indexing rather than Ensure is used here, so the order must already hold this
                // table. Its columns then get widened by Ensure below, and this row goes through
                // the tree loop with the rest.
                ds.Tables["KontrolleCheckListeLeitfaden"].Rows.Add(Guid.NewGuid(), module["FK_Kontrolle"], dependent, "1.3", "Lager belüftet");
                // Read as: the dependent point is activated (AktiviertFrage true) by result 1, the
                // result behind column Erg1, with no result set.
                Ensure(ds, "KontrolleChecklisteAbhaengigVon", "FK_Checkliste", typeof(Guid), "FK_StKontrollErgebnis", typeof(int), "AktiviertFrage", typeof(bool), "FK_StKontrollErgebnisSet", typeof(int))
                    .Rows.Add(dependent, 1, true, DBNull.Value);
                // The guideline tree: each row hangs under its FK_Vorgaenger, the guideline under the order.
                DataTable tree = Ensure(ds, "KontrolleCheckListeLeitfaden", "PK_Tree", typeof(Guid), "FK_Vorgaenger", typeof(Guid), "Art", typeof(int), "FilterMatch", typeof(int), "isMasterCL", typeof(bool),
                    "EintragIndex", typeof(int), "BetragsCheckpunkt", typeof(bool), "Dokumente", typeof(int), "Multiplier", typeof(bool), "HistFrist", typeof(int), "InaktiveAnzeigen", typeof(bool), "Leitfaden", typeof(string),
                    "isAbhaengig", typeof(bool), "FK_AbhaengigVon", typeof(Guid), "hasAbhaengige", typeof(bool));
                // Ensure set the new flags only in rows already present, so this default is what
                // makes the guideline row added next false as well.
                tree.Columns["isMasterCL"].DefaultValue = false;
                // The guideline's own key goes where points carry their checklist key. It has no
                // KontrolleCheckListe row, so the loop below hangs it under the order and gives it
                // Art 0.
                tree.Rows.Add(Guid.NewGuid(), module["FK_Kontrolle"], module["FK_Leitfaden"], "", "Bio-Leitfaden");
                foreach (DataRow row in tree.Rows)
                {
                    // A tree row's key is its point's checklist key, so children can find it
                    // through FK_Vorgaenger.
                    row["PK_Tree"] = row["FK_Checkliste"];
                    // The Guid is written into the filter as a quoted string. An empty result
                    // means the row is not a point: here only the guideline row.
                    DataRow[] own = ds.Tables["KontrolleCheckListe"].Select("FK_Checkliste = '" + row["FK_Checkliste"] + "'");
                    row["FK_Vorgaenger"] = own.Length == 0 ? ds.Tables["HeaderData"].Rows[0]["PK_KonZertSammelauftrag"] : own[0]["FK_Vorgaenger"];
                    row["Art"] = own.Length == 0 ? 0 : own[0]["Art"];
                    row["FilterMatch"] = 0;
                    // The entry index is the row's position in the table, so rows appear in the
                    // order they were added.
                    row["EintragIndex"] = tree.Rows.IndexOf(row);
                    // Boxed Guid Equals compares values, and DBNull never equals a Guid. For
                    // example, only the row whose FK_Checkliste is the new key becomes dependent.
                    row["isAbhaengig"] = row["FK_Checkliste"].Equals(dependent);
                    // The dependent point names point 1.2 (the third KontrolleCheckListe row) as
                    // the point it waits for; every other row gets DBNull.
                    row["FK_AbhaengigVon"] = row["FK_Checkliste"].Equals(dependent) ? open["FK_Checkliste"] : DBNull.Value;
                    // Only point 1.2 is marked as having dependents, so answering it is what
                    // re-evaluates 1.3.
                    row["hasAbhaengige"] = row["FK_Checkliste"].Equals(open["FK_Checkliste"]);
                }
                // The deviations and measures offered for the points' results.
                Ensure(ds, "KontrolleCheckListeZuAbweichungMassnahme", "Code", typeof(string), "CodeAbweichung", typeof(string), "ImageIndex", typeof(int), "Abweichung_Text", typeof(string),
                    "Abweichung_Beschreibung", typeof(string), "Abweichung_TextOriginal", typeof(string), "ID_CheckListeZuAbweichung", typeof(Guid), "FK_AbweichungKategorie", typeof(int),
                    "CodeMassnahme", typeof(string), "Massnahme_Text", typeof(string), "NM", typeof(int), "MassnahmeLocked", typeof(bool), "AbweichungLocked", typeof(bool),
                    "FK_StKontrollErgebnis", typeof(int), "Frei", typeof(bool), "Standard", typeof(bool), "Begruendung", typeof(string),
                    "Massnahme_TextOriginal", typeof(string), "MassnahmeBeschreibung", typeof(string), "AnmerkungM", typeof(string), "Erfuellungsmethode", typeof(string),
                    "FK_Funktion", typeof(int), "FK_Sanktionsstufe", typeof(Guid), "FK_SanktionsstufenModell", typeof(Guid), "Frist", typeof(int), "Zeiteinheit", typeof(int),
                    "MaxDatum", typeof(DateTime), "Punkte", typeof(decimal), "PunkteVon", typeof(decimal), "PunkteBis", typeof(decimal), "Wiederholung", typeof(bool),
                    "SanctionmodelEditableInKoChecklist", typeof(bool));
                // One measure for point 1.2, offered for result 1 (the value that lands in
                // FK_StKontrollErgebnis). The Massnahme_Text "Lager reinigen" is what
                // ChecklistEdit expects after reopening. The leading values fill columns the order
                // already had, in their order.
                ds.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Rows.Add(Guid.NewGuid(), open["PK_KontrolleCheckliste"], open["FK_Kontrolle"], Guid.NewGuid(), 0, 1, Guid.NewGuid(),
                    "1.2", "A1", 0, "Lager verschmutzt", "", "Lager verschmutzt", Guid.NewGuid(), DBNull.Value, "M1", "Lager reinigen", 0, false, false, 1, false, false, DBNull.Value, "Lager reinigen", DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value,
                    DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, false, false);
                // This adds eight flags, Kont and Zert for each of the four rules. Ensure leaves
                // them false in the existing inspection row, so setting, deleting or editing a
                // measure asks for no justification.
                foreach (string mode in new[] { "Kont", "Zert" })
                    foreach (string rule in new[] { "MassnSet", "MassnDel", "MassnEdit", "AbwEdit" })
                        Ensure(ds, "Kontrolle", mode + "Muss" + rule + "Begruenden", typeof(bool));
                Ensure(ds, "CheckListeZuKontrollErgebnis", "Standard", typeof(bool), "Hinweistext", typeof(string));
            }

            /// <summary>
            /// The table with the columns named (added where the order lacks them).
            /// </summary>
            private static DataTable Ensure(DataSet ds, string name, params object[] columns)
            {
                // The table is reused when present. Its existing columns are left as they are,
                // even if their type differs from the one named.
                DataTable table = ds.Tables.Contains(name) ? ds.Tables[name] : ds.Tables.Add(name);
                // Columns come in name and type pairs; an odd count throws at columns[i + 1].
                for (int i = 0; i < columns.Length; i += 2)
                    if (!table.Columns.Contains((string)columns[i]))
                    {
                        // A new flag is false in the rows already there.
                        DataColumn column = table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
                        // New bool columns are set false in existing rows so that code reading
                        // them finds no DBNull; other new columns stay DBNull.
                        if (column.DataType == typeof(bool))
                            foreach (DataRow row in table.Rows)
                                row[column] = false;
                    }
                // The returned table lets callers add rows in the same expression.
                return table;
            }

            /// <summary>
            /// The grid row of the point with the code.
            /// </summary>
            private static int PointRow(C1FlexGrid grid, string code)
            {
                // Fixed header rows are skipped. Single throws when no row, or more than one row,
                // has the code, so a missing or duplicated point fails loudly.
                return grid.Rows.Cast<Row>().Single(r => r.Index >= grid.Rows.Fixed && (string)grid[r.Index, "Code"] == code).Index;
            }

            /// <summary>
            /// A left click on the grid's cell, the mouse over it.
            /// </summary>
            private static void Click(C1FlexGrid grid, int row, string column)
            {
                // The centre of the cell in the grid's client coordinates, computed from the
                // column's current index.
                System.Drawing.Rectangle cell = grid.GetCellRect(row, grid.Cols[column].Index);
                System.Drawing.Point at = new System.Drawing.Point(cell.X + cell.Width / 2, cell.Y + cell.Height / 2);
                // The cursor is moved there as well, so code that reads the mouse position rather
                // than the event's coordinates finds the same cell.
                Cursor.Position = grid.PointToScreen(at);
                // OnMouseDown is protected and is reached by reflection; Invoke dispatches
                // virtually, so the grid's own override handles the press.
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });
                // Pumps queued messages so that work posted by the click has run before the caller
                // reads the grid.
                Application.DoEvents();
            }

            /// <summary>
            /// Cancels each message box, which no probe answers (the test then fails on what was
            /// left undone instead of waiting for ever).
            /// </summary>
            private static Timer CancelMessageBoxes()
            {
                // A Windows Forms timer ticks on the UI thread's message loop, including the loop
                // a modal box runs, so it reaches boxes opened during a blocking call.
                var timer = new Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    // ToList takes a snapshot, because closing a box changes OpenForms while it
                    // would still be enumerated. Setting DialogResult on a modal form ends its
                    // dialog.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToList())
                        box.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                // The caller owns the timer and must stop it, or it keeps cancelling boxes in
                // later steps.
                return timer;
            }

            /// <summary>
            /// Point 1.2 answered with the first result (point 1.3, depending on it, is shown) and its
            /// measure chosen in the measure grid, the order saved, closed and opened again from the list.
            /// </summary>
            private static void ChecklistEdit(HostForm host)
            {
                // Started before anything opens, since loading, clicking or saving may show a box.
                Timer cancelling = CancelMessageBoxes();
                Guid orderId = WriteOrder();
                InspectionOrderForm form = OpenFromList(host, orderId);
                var grid = Field<C1FlexGrid>(Page<KonZertChecklistPage>(form, "Checkliste"), "grdKontrolleCheckliste");
                // This is read before any answer: the expected string has False here.
                bool dependentShown = grid.Rows[PointRow(grid, "1.3")].Visible;
                Click(grid, PointRow(grid, "1.2"), "Erg1");
                bool dependentShownOnAnswer = grid.Rows[PointRow(grid, "1.3")].Visible;
                var measures = Field<C1FlexGrid>(Page<KonZertChecklistPage>(form, "Checkliste"), "grdAbweichungMassnahme");
                // The first data row is the only measure offered for result 1; clicking its JaNein
                // cell chooses it.
                Click(measures, measures.Rows.Fixed, "JaNein");
                bool closed;
                bool saved = SaveAndClose(form, out closed);

                // Reopening from the list reloads the saved order, so the values read below come
                // from what was stored, not from the first form.
                form = OpenFromList(host, orderId);
                grid = Field<C1FlexGrid>(Page<KonZertChecklistPage>(form, "Checkliste"), "grdKontrolleCheckliste");
                // Selecting point 1.2 fills the measure grid with that point's measures, which the
                // answer then counts and reads.
                grid.Row = PointRow(grid, "1.2");
                measures = Field<C1FlexGrid>(Page<KonZertChecklistPage>(form, "Checkliste"), "grdAbweichungMassnahme");
                cancelling.Stop();
                // Expected: saved and closed True, Erg1 holding 1, one measure "Lager reinigen"
                // chosen with 1, and 1.3 hidden, then shown, then still shown.
                Answer(saved, closed, grid[PointRow(grid, "1.2"), "Erg1"], measures.Rows.Count - measures.Rows.Fixed,
                    measures[measures.Rows.Fixed, "Massnahme_Text"], measures[measures.Rows.Fixed, "JaNein"],
                    dependentShown, dependentShownOnAnswer, grid.Rows[PointRow(grid, "1.3")].Visible);
            }

            /// <summary>
            /// A deadline applied to point 1.2 whose measure link is that of the point's measure,
            /// which was deleted before (marked deleted as the saved order keeps it): whether the
            /// deleted measure took the deadline, and how many measures that count carry it.
            /// </summary>
            private static void ChecklistImportDeadline(HostForm host)
            {
                Timer cancelling = CancelMessageBoxes();
                InspectionOrderForm form = OpenFromList(host, WriteOrder());
                var page = Page<KonZertChecklistPage>(form, "Checkliste");
                var grid = Field<C1FlexGrid>(page, "grdKontrolleCheckliste");
                grid.Row = PointRow(grid, "1.2");
                // The form's live DataSet, so the changes below are what ImportFristRows sees.
                DataSet ds = form.InspectionOrder.Storage.Data;
                DataTable measures = Ensure(ds, "KontrolleCheckListeZuAbweichungMassnahme", "FK_FristenManagementImported", typeof(Guid), "FK_FristVon", typeof(Guid),
                    "FristVonDatum", typeof(DateTime), "PK_KontrolleCheckListeZuAbweichung", typeof(Guid), "Modus", typeof(int), "Fristen", typeof(bool), "FK_FristenMassnahmeKey", typeof(Guid));
                // The first measure row gets status 3, which the count at the end leaves out as
                // deleted.
                DataRow deleted = measures.Rows[0];
                deleted["__RowStatus"] = 3;
                DataTable template = Ensure(ds, "KontrolleChecklisteFristCreateOnsite", "PK_Kontrolle", typeof(Guid), "JaNein", typeof(int), "FK_StKontrollErgebnis", typeof(int));
                // The key is set before the row is added, so a second template row for the same
                // inspection would throw.
                template.PrimaryKey = new[] { template.Columns["PK_Kontrolle"] };
                template.Rows.Add(deleted["FK_Kontrolle"], 0, 1);
                DataTable deadlines = Table(new DataSet(), "FristenManagementHist", "PK_FristenManagement", typeof(Guid), "ID_CheckListeZuAbweichungZuMassnahme", typeof(Guid),
                    "FK_STKontrollErgebnis", typeof(int), "AbweichungText", typeof(string), "MassnahmeText", typeof(string), "Wiederholung", typeof(bool), "FK_Sanktionsstufe", typeof(Guid),
                    "Punkte", typeof(decimal), "Zeiteinheit", typeof(int), "MaxDatum", typeof(DateTime), "FK_FristVon", typeof(Guid), "FristVonDatum", typeof(DateTime),
                    "MassnahmenBegruendung", typeof(string), "MassnahmeBeschreibung", typeof(string), "Erfuellungsmethode", typeof(string), "Anmerkung", typeof(string), "FristVerantwortlich", typeof(int));
                // The deadline is linked through the deleted measure's
                // ID_CheckListeZuAbweichungZuMassnahme, with result 0 given as its
                // FK_STKontrollErgebnis.
                DataRow deadline = deadlines.Rows.Add(Guid.NewGuid(), deleted["ID_CheckListeZuAbweichungZuMassnahme"], 0, "Lager verschmutzt", "Lager reinigen");
                // ImportFristRows is non-public and is called with an array holding the single
                // deadline row.
                typeof(KonZertChecklistPage).GetMethod("ImportFristRows", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { new[] { deadline } });
                cancelling.Stop();
                // The first value is True when the deleted row did not take the deadline. The
                // second counts live measure rows carrying the deadline's key; 1 is expected.
                Answer(deleted["FK_FristenManagementImported"] is DBNull,
                    measures.Select("__RowStatus <> 3 and FK_FristenManagementImported = '" + deadline["PK_FristenManagement"] + "'").Length);
            }
        }

        /// <summary>
        /// The expected parts follow the Answer arguments in ChecklistEdit, in order.
        /// </summary>
        [Fact]
        public void AChecklistAnswerItsMeasureAndTheDependentPointItShowsAreKeptWhenTheOrderIsOpenedAgain()
        {
            // Saved, closed; the point's first result ticked; its one measure, chosen; the point
            // depending on it hidden until it is answered, shown after, and still after reopening.
            Assert.Equal("True;True;1;1;Lager reinigen;1;False;True;True", RunProgram("ChecklistEdit"));
        }

        /// <summary>
        /// True means the deleted measure kept no import key, and 1 means exactly one live measure
        /// carries the deadline.
        /// </summary>
        [Fact]
        public void ADeadlineAppliedToAPointWhoseLinkedMeasureWasDeletedGoesToANewMeasure()
        {
            Assert.Equal("True;1", RunProgram("ChecklistImportDeadline"));
        }
    }
}
