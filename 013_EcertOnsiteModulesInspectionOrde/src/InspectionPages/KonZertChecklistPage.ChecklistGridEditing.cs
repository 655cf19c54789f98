/*
 * Handles editing in the checklist grid: BeforeEdit decides, per column and row type, whether a
 * cell may be edited; StartEdit picks or hooks the editor for the typed ValueText column;
 * LeaveEdit parses and rounds the entry into the hidden ValueDate or ValueNumeric column;
 * AfterEdit formats that value back into ValueText and passes changes to the checklist object by
 * PK_Tree. Editor_KeyPress is attached in StartEdit and detached in LeaveEdit for the same three
 * numeric types, so those two handlers must stay paired. Mouse handlers set a hand cursor over
 * clickable cells and show tooltips. A helper resolves the checklist data rows behind a grid row,
 * expanding merged items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

using Midetec.Core;
using ValnoVio.Shared.Checkliste;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.eCInterfaces.Controls;
using ValnoVio.Shared;


using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;

using System.Drawing.Drawing2D;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class KonZertChecklistPage : InspectionPageBase, IHandleCustomSettings, IFontSizeChange
    {

        #region Private Methods

        #region RTF Form
        /// <summary>
        /// Closes the RTF popup if it is still open. It also ends any multi-line editor, so no
        /// popup or inline editor outlives a change of page or row.
        /// </summary>
        private void EnsurePopupWindowsClosed()
        {
            if (m_rtfTextForm != null && !m_rtfTextForm.IsDisposed)
            {
                m_rtfTextForm.Close();
            }
            // The reference is cleared even when the form was already disposed, so the next
            // ShowRTFForm call sees no open form.
            m_rtfTextForm = null;
            // MultiLinie-Eingabe beenden falls noch aktiv 
            m_multiLineKontrolleCheckliste.EnsureEditorClosed(true);
        }


        /// <summary>
        /// Places the popup 30 px right of the left edge of the Notiz column and 5 px above the top
        /// of the grid's current row. Only those two grid positions decide the point.
        /// </summary>
        private Point CalculationNotizLocation(RTFTextForm frm, MouseEventArgs e)
        {
            return new Point(grdKontrolleCheckliste.Cols["Notiz"].Left + 30 , grdKontrolleCheckliste.Rows[grdKontrolleCheckliste.Row].Top - 5);
        }

        /// <summary>
        /// Opens the popup only when no live form exists. The form is shown modally through the
        /// runtime service, so this call blocks until the form is closed.
        /// </summary>
        private void ShowRTFForm(IEnumerable<RTFTextFormItem> textItems, CalculateLocationFunction pointCalculation, MouseEventArgs e)
        {
            if (m_rtfTextForm == null || m_rtfTextForm.IsDisposed)
            {
                // The using block assigns the field and disposes the form once the dialog returns.
                // The field then holds a disposed form, and the IsDisposed test lets the next call
                // create a fresh one.
                using (m_rtfTextForm = new RTFTextForm(textItems))
                {
                    m_rtfTextForm.TopMost = true;
                    ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(this, m_rtfTextForm);
                }
            }
        }
        #endregion //RTF Form

        #region Grid Editing

        #region KontrolleCheckliste

        /// <summary>
        /// Cancels the edit unless the row is both Aktiv and AktivCMWF. When canWrite is set,
        /// column rules then apply. Columns not named in the switch keep the decision made from the
        /// two flags. Fixed header cells return early without cancelling.
        /// </summary>
        private void grdKontrolleCheckliste_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grd = (C1.Win.C1FlexGrid.C1FlexGrid)sender;

            int row = e.Row;
            int col = e.Col;

            if (row < grd.Rows.Fixed || col < grd.Cols.Fixed)
                return;

            string[] fk_kclArr1, fk_clArr1;
            // Resolves the checklist keys for the row; only the key array is used below, by the
            // merged-item Anmerkung check.
            GetSelectedKontrolleCheckliste(row, out fk_kclArr1, out fk_clArr1);

            bool cancelEdit = !(bool)grd.GetData(row, "Aktiv") || !(bool)grd.GetData(row, "AktivCMWF");

            if (!cancelEdit && canWrite)
            {
                // When the Art cell is null, the type stays at 99, which matches none of the named
                // cases, so the default branches lock Anmerkung and Comment2.
                LeitfadenKnotenType knotenArt = (LeitfadenKnotenType)99;
                object o1 = grd.GetData(row, "Art");
                if (Utils.IsNotNull(o1)) knotenArt = (LeitfadenKnotenType)(o1);

                switch (grd.Cols[col].Name)
                {
                    case "ValueText":

                        // ValueText is editable only for Date, Int, Decimal1 and Decimal2; NoType
                        // and any other value type cancel the edit.
                        switch ((MeasurementDatenTyp)Midetec.Core.ConvertEx.ToInt32(grd.GetData(row, "FK_ValueDataType")))
                        {
                            case MeasurementDatenTyp.NoType:
                                cancelEdit = true;
                                break;
                            case MeasurementDatenTyp.Date:            // Datum
                            case MeasurementDatenTyp.Int:             // Int
                            case MeasurementDatenTyp.Decimal1:         // Dezimal 1
                            case MeasurementDatenTyp.Decimal2:         // Dezimal 2
                                cancelEdit = false;
                                break;
                            default:
                                cancelEdit = true;
                                break;
                        }
                        break;

                    case "Anmerkung":
                        switch (knotenArt)
                        {
                            case LeitfadenKnotenType.Compound:
                                cancelEdit = true;
                                break;
                            case LeitfadenKnotenType.Block:
                                cancelEdit = false;
                                break;
                            case LeitfadenKnotenType.Item:
                                cancelEdit = false;
                                break;
                            case LeitfadenKnotenType.MergedItem:
                                // For a merged row, the remark is editable only when
                                // CheckMergedRowFieldsEqual returns true for all of the merged
                                // keys.
                                cancelEdit = !objKonZertCheckliste.CheckMergedRowFieldsEqual(fk_kclArr1, "Anmerkung");

                                break;
                            default:
                                cancelEdit = true;
                                break;
                        }
                        break;


                    case "Comment2":

                        // Comment2 is open to Item and MergedItem rows; unlike Anmerkung, merged
                        // rows get no equality check here.
                        if (knotenArt == LeitfadenKnotenType.Item || knotenArt == LeitfadenKnotenType.MergedItem)
                        {
                            cancelEdit = false;
                        }
                        else
                        {
                            cancelEdit = true;
                        }
                        break;

                    case "BetragBetragsCP":
                    case "FK_WaehrungBetragsCP":
                        // The amount and currency cells unlock only when BetragsCheckpunkt is
                        // non-null and true.
                        cancelEdit = Utils.IsNull(grd.GetData(row, "BetragsCheckpunkt")) || !Convert.ToBoolean(grd.GetData(row, "BetragsCheckpunkt"));
                        break;
                }
            }

            if (cancelEdit)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Date values get grdDatePicker as the editor. The three numeric types keep the default
        /// editor but have the key filter attached; LeaveEdit removes it again.
        /// </summary>
        private void grdKontrolleCheckliste_StartEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grd = (C1.Win.C1FlexGrid.C1FlexGrid)sender;

            int row = e.Row;
            int col = e.Col;

            if (row < grd.Rows.Fixed || col < grd.Cols.Fixed)
                return;

            string colName = grd.Cols[col].Name;
            // Handle Value
            if (colName == "ValueText")
            {
                switch ((MeasurementDatenTyp)Midetec.Core.ConvertEx.ToInt32(grd.GetData(row, "FK_ValueDataType")))
                {
                    case MeasurementDatenTyp.NoType:
                        // No Edit
                        break;
                    case MeasurementDatenTyp.Date:
                        // Datum
                        grd.Editor = grdDatePicker;
                        break;
                    case MeasurementDatenTyp.Int:
                        // Int
                        grd.Editor.KeyPress += new KeyPressEventHandler(Editor_KeyPress);
                        break;
                    case MeasurementDatenTyp.Decimal1:
                        // Dezimal 1
                        grd.Editor.KeyPress += new KeyPressEventHandler(Editor_KeyPress);
                        break;
                    case MeasurementDatenTyp.Decimal2:
                        // Dezimal 2
                        grd.Editor.KeyPress += new KeyPressEventHandler(Editor_KeyPress);
                        break;
                }
            }
        }

        /// <summary>
        /// Filters keystrokes for numeric entry. Control keys, digits, the decimal and group
        /// separators and the minus sign pass. A second decimal separator is rejected: with text
        /// "12,5" and ',' as separator, typing ',' is dropped. A minus is accepted only at caret
        /// position 0.
        /// </summary>
        void Editor_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox txt = sender as TextBox;

            // Unwanted keys are suppressed by setting Handled, so the character never reaches the
            // text box.
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) &&
                (e.KeyChar != decimalSeparator) && (e.KeyChar != groupSeparator) && e.KeyChar != minuszeichen)
            {
                e.Handled = true;
                return;
            }
            // only allow one decimal point
            if (e.KeyChar == decimalSeparator && txt.Text.IndexOf(decimalSeparator) > -1)
            {
                e.Handled = true;
                return;
            }
            if (e.KeyChar == minuszeichen && txt.SelectionStart > 0)
            {
                e.Handled = true;
                return;
            }
        }

        private void grdKontrolleCheckliste_SetupEditor(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grd = (C1.Win.C1FlexGrid.C1FlexGrid)sender;

            int row = e.Row;
            int col = e.Col;

            if (row < grd.Rows.Fixed || col < grd.Cols.Fixed)
                return;

            string colName = grd.Cols[col].Name;
            // Handle Value
            if (colName == "ValueText")
            {
                switch ((MeasurementDatenTyp)Midetec.Core.ConvertEx.ToInt32(grd.GetData(row, "FK_ValueDataType")))
                {
                    case MeasurementDatenTyp.NoType:
                        break;
                    case MeasurementDatenTyp.Date:
                        break;
                    case MeasurementDatenTyp.Int:
                        break;
                    case MeasurementDatenTyp.Decimal1:
                        break;
                    case MeasurementDatenTyp.Decimal2:
                        break;
                }
            }

        }

        /// <summary>
        /// Runs before AfterEdit and stores the parsed entry in the hidden ValueDate or
        /// ValueNumeric column that AfterEdit then reads.
        /// </summary>
        private void grdKontrolleCheckliste_LeaveEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)sender;

            int row = e.Row;
            int col = e.Col;

            if (row < grid.Rows.Fixed || col < grid.Cols.Fixed)
                return;

            string colName = grid.Cols[col].Name;

            if (colName == "ValueText")
            {
                MeasurementDatenTyp fk_ValueDataType = (MeasurementDatenTyp)Midetec.Core.ConvertEx.ToInt32(grid.GetData(row, "FK_ValueDataType"));
                switch (fk_ValueDataType)
                {
                    case MeasurementDatenTyp.NoType:
                        break;
                    case MeasurementDatenTyp.Date:
                        // The DBValue is read only when the active editor really is a
                        // MidetecDateTimePicker; otherwise ValueDate keeps its previous content.
                        MidetecDateTimePicker dp = grid.Editor as MidetecDateTimePicker;
                        if (dp == null)
                            break;
                        object objDate = dp.DBValue;
                        grid.SetData(e.Row, "ValueDate", objDate);
                        break;
                    case MeasurementDatenTyp.Int:
                        // The filter is detached before parsing, so it is removed even when the
                        // text fails to parse.
                        grid.Editor.KeyPress -= new KeyPressEventHandler(Editor_KeyPress);

                        decimal decInt;
                        // decimal.TryParse uses the current culture and accepts group separators,
                        // so "1.234,5" parses to 1234.5 under a comma-decimal culture. On failure,
                        // such as empty text, ValueNumeric keeps its old value.
                        if (!decimal.TryParse(grid.Editor.Text, out decInt))
                        {
                            break;
                        }
                        
                        // decimal.Round uses banker's rounding by default: 2.5 becomes 2 and 3.5
                        // becomes 4.
                        decInt = decimal.Round(decInt, 0);
                        grid.SetData(e.Row, "ValueNumeric", decInt);
                        break;

                    case MeasurementDatenTyp.Decimal1:
                        grid.Editor.KeyPress -= new KeyPressEventHandler(Editor_KeyPress);

                        decimal decDec1;
                        if (!decimal.TryParse(grid.Editor.Text, out decDec1))
                        {
                            break;
                        }

                        // One decimal place with banker's rounding, so 1.25 becomes 1.2 and 1.35
                        // becomes 1.4.
                        decDec1 = decimal.Round(decDec1, 1);
                        grid.SetData(e.Row, "ValueNumeric", decDec1);
                        break;

                    case MeasurementDatenTyp.Decimal2:
                        grid.Editor.KeyPress -= new KeyPressEventHandler(Editor_KeyPress);

                        decimal decDec2;
                        if (!decimal.TryParse(grid.Editor.Text, out decDec2))
                        {
                            break;
                        }

                        // Two decimal places; 0.125 becomes 0.12.
                        decDec2 = decimal.Round(decDec2, 2);
                        grid.SetData(e.Row, "ValueNumeric", decDec2);
                        break;
                }
            }
        }

        /// <summary>
        /// Guards the combo drop-down. It checks only the Aktiv flag, and when canWrite is set it
        /// locks the currency combo unless BetragsCheckpunkt is true.
        /// </summary>
        private void grdKontrolleChecklisteGruppe_ComboDropDown(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grd = (C1.Win.C1FlexGrid.C1FlexGrid)sender;

            int row = e.Row;
            int col = e.Col;

            if (row < grd.Rows.Fixed || col < grd.Cols.Fixed)
                return;

            bool cancelEdit = !(bool)grd.GetData(row, "Aktiv");

            if (!cancelEdit && canWrite)
            {
                LeitfadenKnotenType knotenArt = (LeitfadenKnotenType)99;
                object o1 = grd.GetData(row, "Art");
                if (Utils.IsNotNull(o1)) knotenArt = (LeitfadenKnotenType)(o1);

                string colName = grd.Cols[col].Name;
                switch (colName)
                {
                    case "FK_WaehrungBetragsCP":
                        cancelEdit = Utils.IsNull(grd.GetData(row, "BetragsCheckpunkt")) || !Convert.ToBoolean(grd.GetData(row, "BetragsCheckpunkt"));
                        break;
                }
            }

            if (cancelEdit)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Passes the edited cell to the checklist object, keyed by the row's PK_Tree GUID. Text
        /// edits also resize the row to fit.
        /// </summary>
        private void grdKontrolleCheckliste_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)sender;

            int row = e.Row;
            int col = e.Col;

            if (row < grid.Rows.Fixed || col < grid.Cols.Fixed)
                return;

            Guid PK_Row = Utils.GuidFromValue(grid.GetData(row, "PK_Tree"));
            string colName = grid.Cols[col].Name;

            switch (colName)
            {
                case "FK_WaehrungBetragsCP":
                case "BetragBetragsCP":
                case "Anmerkung":
                    // Only Anmerkung changes are passed with the common-property flag set; amount
                    // and currency changes are not.
                    bool raiseCommonPropertyChanged = false;
                    if (colName == "Anmerkung")
                        raiseCommonPropertyChanged = true;
                    objKonZertCheckliste.ChecklisteValueChange(PK_Row, colName, grid.GetData(row, col), raiseCommonPropertyChanged);
                    if (colName == "Anmerkung")
                    {
                        int indexKontrolleCheckliste_Text = grid.Cols.IndexOf("KontrollCheckliste_Text");
                        int indexAnmerkung = grid.Cols.IndexOf("Anmerkung");
                        int indexComment2 = grid.Cols.IndexOf("Comment2");
                        // Cols.IndexOf returns -1 for a missing column, so when Comment2 is absent
                        // the resize range ends at Anmerkung.
                        grid.AutoSizeRows(row, indexKontrolleCheckliste_Text, row, indexComment2 > 0 ? indexComment2 : indexAnmerkung);
                    }

                    break;

                // Rebuilds the display text from the value LeaveEdit stored, so ValueText always
                // shows the rounded, formatted form rather than the raw typing.
                case "ValueText":
                    MeasurementDatenTyp fk_ValueDataType = (MeasurementDatenTyp)Midetec.Core.ConvertEx.ToInt32(grid.GetData(row, "FK_ValueDataType"));

                    object o_ValueDate = grid.GetData(e.Row, "ValueDate");
                    object o_ValueNumeric = grid.GetData(e.Row, "ValueNumeric");

                    string val = string.Empty;

                    switch (fk_ValueDataType)
                    {
                        case MeasurementDatenTyp.Date:
                            // A null or DBNull date leaves the text empty, but the null is still
                            // passed on, so the stored date is cleared too.
                            if ((o_ValueDate != null) && (o_ValueDate != System.DBNull.Value))
                                val = ((DateTime)o_ValueDate).ToShortDateString();
                            objKonZertCheckliste.ChecklisteValueChange(PK_Row, "ValueDate", o_ValueDate);
                            break;

                        case MeasurementDatenTyp.Int:
                            if ((o_ValueNumeric != null) && (o_ValueNumeric != System.DBNull.Value))
                                val = ((decimal)o_ValueNumeric).ToString("0");

                            objKonZertCheckliste.ChecklisteValueChange(PK_Row, "ValueNumeric", o_ValueNumeric);
                            break;

                        case MeasurementDatenTyp.Decimal1:
                            if ((o_ValueNumeric != null) && (o_ValueNumeric != System.DBNull.Value))
                                val = ((decimal)o_ValueNumeric).ToString("0.#");

                            objKonZertCheckliste.ChecklisteValueChange(PK_Row, "ValueNumeric", o_ValueNumeric);
                            break;

                        case MeasurementDatenTyp.Decimal2:
                            if ((o_ValueNumeric != null) && (o_ValueNumeric != System.DBNull.Value))
                                val = ((decimal)o_ValueNumeric).ToString("0.##");

                            objKonZertCheckliste.ChecklisteValueChange(PK_Row, "ValueNumeric", o_ValueNumeric);
                            break;

                        default:
                            break;
                    }
                    // For any other value type, val stays empty, so ValueText is blanked both in
                    // the grid and in the checklist object.
                    grid.SetData(e.Row, "ValueText", val);

                    objKonZertCheckliste.ChecklisteValueChange(PK_Row, "ValueText", val);
                    break;

                case "Comment2":
                    // Comment2 is passed on as a string, then the row is resized across the same
                    // column range as for Anmerkung.
                    objKonZertCheckliste.ChecklisteValueChange(PK_Row, "Comment2", grid[row, col].ToString());
                    int indexKontrolleCheckliste_Text2 = grid.Cols.IndexOf("KontrollCheckliste_Text");
                    int indexAnmerkung2 = grid.Cols.IndexOf("Anmerkung");
                    int indexComment22 = grid.Cols.IndexOf("Comment2");
                    grid.AutoSizeRows(row, indexKontrolleCheckliste_Text2, row, indexComment22 > 0 ? indexComment22 : indexAnmerkung2);
                    break;
            }

        }

        /// <summary>
        /// Shows a hand cursor over cells that react to clicks and the default cursor elsewhere.
        /// Result columns, Dokumente, Vorlagen, HistFrist, HasCustomFieldSet and Multiplier qualify
        /// without a condition. The rest need content: a description, a positive reference or UM
        /// count, or a cell image.
        /// </summary>
        private void grdKontrolleCheckliste_MouseMove(object sender, MouseEventArgs e)
        {
            //Hand-Cursor
            C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)sender;
            int r = grid.MouseRow;
            int c = grid.MouseCol;

            if (r < grid.Rows.Fixed || c < grid.Cols.Fixed)
                return;

            string sColName = grid.Cols[c].Name;

            // Because && binds tighter than ||, each column-name test pairs only with its own
            // content condition.
            if (ErgebnisCols.ContainsKey(sColName) //Kopfzelle für Kontrollergebnis
            || (sColName == "Dokumente") || (sColName == "Vorlagen") // für Anzeige ordentlicher Buttonzelle
            || (sColName == "HistFrist") // Historische Frist Zelle
            || (sColName == "HasCustomFieldSet")
            || (sColName == "Multiplier")
            || (sColName == "hasValueBeschreibung") && Midetec.Core.ConvertEx.ValueOrDefault(grid.GetData(r, "ValueBeschreibung"), "").ToString().Length > 0
            || (sColName == "Notiz") && (Utils.IsNotNull(grid.GetData(r, "CheckListe_Beschreibung"))) && (grid.GetData(r, "CheckListe_Beschreibung")).ToString().Length > 0
            || (sColName == "Referenz") && (Utils.IsNotNull(grid.GetData(r, "Referenz"))) && ((Convert.ToInt32(grid.GetData(r, "Referenz"))) > 0)
            || (sColName == "UM") && (Utils.IsNotNull(grid[r, c])) && ((int)grid[r, c] > 0)
            || (sColName == "Anmerkung") && !(grid.GetCellImage(r, c) == null)
            )
            {
                // The cursor is assigned only when it differs, so repeated mouse moves within one
                // cell do not reset it.
                if (grdKontrolleCheckliste.Cursor != Cursors.Hand)
                    grdKontrolleCheckliste.Cursor = Cursors.Hand;
            }
            else
            {
                if (grdKontrolleCheckliste.Cursor != Cursors.Default)
                    grdKontrolleCheckliste.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// In header row 0, a result column gets a tooltip with the matching Ergebnis text from the
        /// result table. In data rows, the hasValueBeschreibung cell shows ValueBeschreibung.
        /// Column 0 and Col -1 get no tooltip.
        /// </summary>
        private void grdKontrolleChecklisteGruppe_MouseEnterCell(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)sender;

            // Zeigt einen Hinweis fuer Ergebnis-Spalten an
            if (e.Row == 0)
            {
                if (e.Col == -1) return;

                string colName = grid.Cols[e.Col].Name;
                if (ErgebnisCols.ContainsKey(colName))
                {
                    // Apostrophes are doubled so a column name containing ' still forms a valid
                    // DataTable.Select filter.
                    DataRow[] rows = storage.Dt_STKontrollergebnisse.Select(string.Format("Colname = '{0}'", colName.Replace("'", "''")));
                    // Only the first matching result row supplies the tooltip text.
                    if (rows.Length > 0)
                        toolTip1.SetToolTip(grdKontrolleCheckliste, rows[0]["Ergebnis"].ToString());
                }
            }
            else if (e.Row > 0 && e.Col > 0)
            {
                string colName = grid.Cols[e.Col].Name;
                if (colName == "hasValueBeschreibung")
                {
                    object o = grid.GetData(e.Row, "ValueBeschreibung");
                    if (CompareEx.IsNotNull(o) && o.ToString().Length > 0)
                    {
                        toolTip1.SetToolTip(grdKontrolleCheckliste, o.ToString());
                    }
                }
            }
        }

        private void grdKontrolleChecklisteGruppe_MouseLeaveCell(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Every tooltip is cleared on leaving a cell, so no tooltip text carries over to the
            // next cell.
            toolTip1.RemoveAll();
        }

        #endregion

        #endregion
        #endregion


        #region Private Methods
        /// <summary>
        /// Returns the Dt_KontrolleCheckListe rows behind a grid row, plus two index-aligned key
        /// arrays. A merged row expands to several records; any other row yields exactly one.
        /// </summary>
        private DataRow[] GetSelectedKontrolleCheckliste(int row, out string[] fk_kclArr, out string[] fk_clArr)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grd = grdKontrolleCheckliste;
            List<DataRow> rowList = new List<DataRow>();

            LeitfadenKnotenType knotenArt = (LeitfadenKnotenType)99;
            object o1 = grd.GetData(row, "Art");
            if (Utils.IsNotNull(o1)) knotenArt = (LeitfadenKnotenType)(o1);

            if (knotenArt == LeitfadenKnotenType.MergedItem)
            {
                // The merged keys are stored pipe-separated, and empty entries are dropped: "a|b|"
                // yields the two keys a and b.
                fk_kclArr = grd[row, "FK_KontrolleChecklisteArr"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                List<string> fk_clList = new List<string>();
                List<string> fk_kList = new List<string>();

                foreach (string fk_kcl in fk_kclArr)
                {
                    // Rows.Find looks each key up by the table's primary key; the found rows are
                    // returned in the same order as the keys.
                    DataRow dataRow = storage.Dt_KontrolleCheckListe.Rows.Find(fk_kcl);
                    rowList.Add(dataRow);
                    // A null is added when FK_Checkliste is missing, so fk_clArr stays
                    // index-aligned with fk_kclArr.
                    if (!dataRow.IsNull("FK_Checkliste"))
                        fk_clList.Add(dataRow["FK_Checkliste"].ToString());
                    else
                        fk_clList.Add(null);

                    fk_kList.Add(dataRow["FK_Kontrolle"].ToString());
                }
                fk_clArr = fk_clList.ToArray();
            }
            else
            {
                // Non-merged rows are looked up by their single PK_KontrolleCheckliste GUID.
                Guid pk_kcl = Utils.GuidFromValue(grd[row, "PK_KontrolleCheckliste"]);
                DataRow dataRow = storage.Dt_KontrolleCheckListe.Rows.Find(pk_kcl);
                rowList.Add(dataRow);

                fk_kclArr = new string[] { pk_kcl.ToString() };

                object o = grd[row, "FK_Checkliste"];
                if ((o != null) && (o != System.DBNull.Value))
                {
                    Guid fk_cl = (Guid)o;
                    fk_clArr = new string[] { fk_cl.ToString() };
                }
                else
                {
                    // Without a checklist key the array still has one element, a null, so both
                    // arrays have length 1.
                    fk_clArr = new string[1];
                }
            }

            return rowList.ToArray();
        }

        #endregion
    }
}
