/*
 * Runs the deviation and measure grid (grdAbweichungMassnahme) of the checklist page and shows its
 * description popups. When the current cell moves, the handlers sync the selected row through
 * SetToAbwMassnahme and set whether the current text column may be edited. BeforeEdit blocks any
 * edit the page does not allow, and AfterEdit writes accepted text into every row of the merged
 * group in objKonZertCheckliste.Storage before restyling. RefreshGridAbwMassnahmeStyle rebuilds
 * row and cell styles from that storage table. The flags canWrite, aktivCMWF, abwMassnahmeChanging
 * and the rights flags control these handlers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core;
using Ecert.Onsite.UI.Controls;
using ValnoVio.eCInterfaces.Controls;
using ValnoVio.Shared;
using c1 = C1.Win.C1FlexGrid;
using KonZertCheckliste = ValnoVio.Shared.Checkliste.ChecklistenDaten;
using eCert.Resources;
using System.Drawing;
using Midetec.Core;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    /// <summary>
    /// Diese Klasse stellt die Checklisten-Seite für das KonZern-Modul dar.
    /// </summary>
    public partial class KonZertChecklistPage : InspectionPageBase, Ecert.Onsite.UI.IHandleCustomSettings, IFontSizeChange
    {
        #region Privates

        /// <summary>
        /// Finds the row by its key and shows an RTF popup, placed by CalculationNotizLocation,
        /// when the row has text in besrCol or a non-blank reference in referenzCol. If both are
        /// empty, nothing is shown. The caller passes the three column names to choose which text,
        /// description and reference columns fill the popup.
        /// </summary>
        private void ShowBeschreibungFenster(System.Windows.Forms.MouseEventArgs e, Guid pk_KCLAbwMass, string textCol, string besrCol, string referenzCol)
        {
            System.Data.DataTable dt = this.objKonZertCheckliste.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
            // currentRow is used without a null check, so pk_KCLAbwMass must exist as a primary
            // key in the table.
            System.Data.DataRow currentRow = dt.Rows.Find(pk_KCLAbwMass);
            object beschreibung = currentRow[besrCol];
            // A null value or an empty string both count as no description.
            bool hasBeschreibung = CompareEx.IsNotNull(beschreibung) && beschreibung.ToString().Length > 0;
            bool hasReferenz = false;
            string referenz = null;
            // The reference is optional: it is skipped when no column name is passed or when the
            // table lacks that column.
            if (!string.IsNullOrEmpty(referenzCol) && currentRow.Table.Columns.Contains(referenzCol))
            {
                referenz = Convert.ToString(currentRow[referenzCol]);
                hasReferenz = !string.IsNullOrWhiteSpace(referenz);
            }

            string notizLabel = "";

            if (hasBeschreibung || hasReferenz)
            {
                // A MergeGruppe row stands for several grouped rows, whose keys are stored in
                // FK_KCLM_Arr and separated by "|".
                if ((bool)currentRow["MergeGruppe"])
                {
                    // RemoveEmptyEntries drops empty segments, so "a||b|" gives two keys.
                    string[] arrPk_KCLAbwMassGruppe = currentRow["FK_KCLM_Arr"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    List<string> beschreibungen = new List<string>();

                    List<RTFTextFormItem> items = new List<RTFTextFormItem>();

                    for (int i = 0; i < arrPk_KCLAbwMassGruppe.Length; i++)
				    {
					    // Each group member gets its own reference, read from the member row,
					    // which replaces the value read from the group row.
					    System.Data.DataRow r = dt.Rows.Find(arrPk_KCLAbwMassGruppe[i]);
					    string abwBeschreibung = r[besrCol].ToString();

                        if (!string.IsNullOrEmpty(referenzCol) && currentRow.Table.Columns.Contains(referenzCol))
                        {
                            referenz = r[referenzCol].ToString();
                            hasReferenz = !string.IsNullOrWhiteSpace(referenz);
                        }


                        // Repeated descriptions are dropped: members with the texts X, X and Y
                        // produce description items for X and Y only.
                        if (!string.IsNullOrEmpty(abwBeschreibung) && !beschreibungen.Contains(abwBeschreibung))
                        {
                            // The Leitfaden of the member's checklist entry is the first field of
                            // the item, or empty when no checklist row is found.
                            System.Data.DataRow[] listeRow = objKonZertCheckliste.GetChecklistDataRows(new[] { r["FK_KontrolleCheckliste"].ToString() });

                            items.Add(new RTFTextFormItem(listeRow.Length > 0 ? listeRow[0]["Leitfaden"].ToString() : string.Empty, r["Code"].ToString(), r[textCol].ToString(), abwBeschreibung));
                            if (hasReferenz)
                            {
                                // The member's reference becomes its own item, placed right after
                                // that member's description item.
                                items.Add(new RTFTextFormItem(notizLabel, null, null, referenz));
                            }
                            beschreibungen.Add(abwBeschreibung);
                        }
                        else if (hasReferenz)
                        {
                            // If the description is empty or repeated, the member's reference
                            // takes the text slot of the item, next to its Leitfaden and code.
                            System.Data.DataRow[] listeRow = objKonZertCheckliste.GetChecklistDataRows(new[] { r["FK_KontrolleCheckliste"].ToString() });
                            items.Add(new RTFTextFormItem(listeRow.Length > 0 ? listeRow[0]["Leitfaden"].ToString() : string.Empty, r["Code"].ToString(), r[textCol].ToString(), referenz));
                        }
				    }

                    // The group popup opens only if at least one item was collected. In the
                    // single-row branch the outer condition already ensures there is at least one
                    // item.
                    if (items.Count > 0)
                    {
                        ShowRTFForm(items, new CalculateLocationFunction(CalculationNotizLocation), e);
                    }
                }
                else
                {
                    List<RTFTextFormItem> items = new List<RTFTextFormItem>();
                    if (hasBeschreibung)
                    {
                        // Single-row items put the code first and pass null as the third field,
                        // while group items start with the Leitfaden.
                        items.Add(new RTFTextFormItem(currentRow["Code"].ToString(), currentRow[textCol].ToString(), null, beschreibung.ToString()));
                    }
                    if (hasReferenz)
                    {
                        items.Add(new RTFTextFormItem(currentRow["Code"].ToString(), currentRow[textCol].ToString(), null, referenz));
                    }

                    ShowRTFForm(items, new CalculateLocationFunction(CalculationNotizLocation), e);
                }
            }
        }

        #endregion

        #region Grid Events

        /// <summary>
        /// Closes any open popups first. On a real row change, it syncs the selection. It then sets
        /// AllowEditing on the new current column, so editability follows the current cell.
        /// </summary>
        void grdAbweichungMassnahme_AfterRowColChange(object sender, c1.RangeEventArgs e)
        {
            this.EnsurePopupWindowsClosed();

            c1.C1FlexGrid g = (c1.C1FlexGrid)sender;
            int rowNr = e.NewRange.TopRow;
            int colNr = e.NewRange.LeftCol;
            Guid pk_KCLAbwMass = Guid.Empty;

            // Moving between columns in the same row, or moving while abwMassnahmeChanging is set,
            // skips the resync.
            if (!abwMassnahmeChanging && e.OldRange.TopRow != e.NewRange.TopRow)
            {//wird nur bei Zeilenwechsel ausgeführt!!
                // On a fixed header row, pk_KCLAbwMass stays Guid.Empty.
                if (rowNr >= g.Rows.Fixed)
                {
                    pk_KCLAbwMass = (Guid)g[rowNr, "PK_KontrolleCheckListeZuAbweichungMassnahme"];
                }
                this.SetToAbwMassnahme(objKonZertCheckliste.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows.Find(pk_KCLAbwMass));
            }

            // A header row clears the selected deviation and ends the handler.
            if (rowNr < g.Rows.Fixed)
            {
                SetToAbwMassnahme(null);
                return;
            }

            if (colNr < g.Cols.Fixed)
            {
                return;
            }

            string colName = g.Cols[colNr].Name;

            switch (colName)
            {
                case "Abweichung_Text":
                    // Abweichung_Text can be merged over several rows. It is editable only if the
                    // deviation is unlocked and at least one row in the merged range has JaNein
                    // set to Yes. For example, merged rows 3 to 5 with No, Yes, No give
                    // hasMassnahme true.
                    c1.CellRange mr = g.GetMergedRange(rowNr, colNr);
                    bool hasMassnahme = false;

                    if (!(bool)g[rowNr, "AbweichungLocked"])
                    {
                        for (int i = mr.r1; i <= mr.r2; i++)
                        {
                            if ((YesNo)(int)g[i, "JaNein"] == YesNo.Yes)
                            {
                                hasMassnahme = true;
                                break;
                            }
                        }
                    }

                    // When aktivCMWF is false, editing is always off. Otherwise the rights flag
                    // m_Abweichung_TextRechteEnabled decides.
                    if (!hasMassnahme || !aktivCMWF)
                    {
                        g.Cols[colNr].AllowEditing = false;
                    }
                    else
                    {
                        g.Cols[colNr].AllowEditing = m_Abweichung_TextRechteEnabled;
                    }
                    break;
                case "Massnahme_Text":
                    // Massnahme_Text looks only at its own row, not the merged range. It needs the
                    // measure unlocked, JaNein set to Yes and aktivCMWF.
                    if ((bool)g[rowNr, "MassnahmeLocked"] || (YesNo)(int)g[rowNr, "JaNein"] != YesNo.Yes || !aktivCMWF)
                    {
                        g.Cols[colNr].AllowEditing = false;
                    }
                    else
                    {
                        g.Cols[colNr].AllowEditing = m_Massnahme_TextRechteEnabled;
                    }
                    break;
                default:
                    break;
            }
        }



        /// <summary>
        /// Works as a second check, separate from the column's AllowEditing flag. It repeats the
        /// lock, JaNein and aktivCMWF rules and cancels the edit when they fail. It does not check
        /// the rights flags.
        /// </summary>
        void grdAbweichungMassnahme_BeforeEdit(object sender, RowColEventArgs e)
        {
            c1.C1FlexGrid g = (c1.C1FlexGrid)sender;
            int rowNr = e.Row;
            int colNr = e.Col;

            if (rowNr < g.Rows.Fixed || colNr < g.Cols.Fixed)
            {
                return;
            }

            // When canWrite is false, every edit is cancelled whatever the column.
            bool cancel = !canWrite;

            if (!cancel)
            {
                string colName = g.Cols[colNr].Name;
                switch (colName)
                {
                    case "Abweichung_Text":
                        c1.CellRange mr = g.GetMergedRange(rowNr, colNr);
                        bool hasMassnahme = false;

                        if (!(bool)g[rowNr, "AbweichungLocked"])
                        {
                            for (int i = mr.r1; i <= mr.r2; i++)
                            {
                                if ((YesNo)(int)g[i, "JaNein"] == YesNo.Yes)
                                {
                                    hasMassnahme = true;
                                    break;
                                }
                            }
                        }

                        cancel = (!hasMassnahme || !aktivCMWF);
                        break;
                    case "Massnahme_Text":
                        cancel = ((bool)g[rowNr, "MassnahmeLocked"] || (YesNo)(int)g[rowNr, "JaNein"] != YesNo.Yes || !aktivCMWF);
                        break;
                    default:
                        // No other column can be edited through this grid.
                        cancel = true;
                        break;
                }
            }

            if (cancel)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Edits on columns other than the two text columns are cancelled and the cell is reset to
        /// the original value. For the text columns, the new text is copied into every row of the
        /// merged range in the storage table, WriteMassnahmeToDS is called and the grid is
        /// restyled.
        /// </summary>
        void grdAbweichungMassnahme_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            c1.C1FlexGrid g = (c1.C1FlexGrid)sender;
            int rowNr = e.Row;
            int colNr = e.Col;

            if (rowNr < g.Rows.Fixed || colNr < g.Cols.Fixed)
            {
                return;
            }
            string colName = g.Cols[colNr].Name;
            bool cancel = false;
            switch (colName)
            {
                case "Abweichung_Text":
                case "Massnahme_Text":
                    break;
                default:
                    cancel = true;
                    break;
            }

            if (cancel)
            {
                e.Cancel = cancel;
                // The value can be restored only when the grid row is bound to a DataRowView; it
                // uses the column's Original row version.
                if (g.Rows[rowNr].DataSource is System.Data.DataRowView)
				{
					System.Data.DataRowView view = ((System.Data.DataRowView)(g.Rows[rowNr].DataSource));
					g.SetData(rowNr, colNr, view.Row.Field<object>(colName, DataRowVersion.Original));
				}
                return;
            }


            if (colName == "Abweichung_Text" || colName == "Massnahme_Text" || colName == "MassnahmeBeschreibung")
            {//Textänderung, muss auf anderen Gruppenmitgliedern auch aktualisiert werden
                // The value is read once from the edited cell and applied to all rows of the
                // group.
                string val = (string)g.GetData(rowNr, colNr);
                c1.CellRange mr = g.GetMergedRange(rowNr, colNr);

                for (int i = mr.r1; i <= mr.r2; i++)
                {
                    System.Data.DataRow r = this.objKonZertCheckliste.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows.Find(g[i, "PK_KontrolleChecklisteZuAbweichungMassnahme"]);
                    // If the input is empty, it falls back to the column's "Original" counterpart,
                    // so clearing Massnahme_Text restores Massnahme_TextOriginal. The first match
                    // sets val, which is then no longer empty and is reused for the remaining
                    // rows.
                    if (string.IsNullOrEmpty(val) && r != null && r.Table.Columns.Contains(colName + "Original"))
                    {
                        val = r[colName + "Original"].ToString();
                    }
                    // Each assignment is wrapped in BeginEdit and EndEdit, so every row's change
                    // is committed on its own.
                    r.BeginEdit();
                    r[colName] = val;
                    r.EndEdit();
                }
                // Runs once, after all group rows have been updated.
                this.objKonZertCheckliste.WriteMassnahmeToDS();
            }
            // Only accepted text edits get here, and the restyle shows the changed text in
            // italics.
            RefreshGridAbwMassnahmeStyle();
        }

        /// <summary>
        /// Shows a hand cursor over the JaNein column and the default cursor elsewhere. The cursor
        /// is assigned only when it differs, and header cells leave it unchanged.
        /// </summary>
        void grdAbweichungMassnahme_MouseMove(object sender, MouseEventArgs e)
        {
            c1.C1FlexGrid g = (c1.C1FlexGrid)sender;
            int rowNr = g.MouseRow;
            int colNr = g.MouseCol;

            if (rowNr < g.Rows.Fixed || colNr < g.Cols.Fixed)
            {
                return;
            }

            if (g.Cols[colNr].Name == "JaNein")
            {
                if (grdAbweichungMassnahme.Cursor != System.Windows.Forms.Cursors.Hand)
                {
                    grdAbweichungMassnahme.Cursor = System.Windows.Forms.Cursors.Hand;
                }
            }
            else
            {
                if (grdAbweichungMassnahme.Cursor != System.Windows.Forms.Cursors.Default)
                {
                    grdAbweichungMassnahme.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }
        #endregion

        #region Gridstyle functions

        /// <summary>
        /// Returns early when the key column is missing or the current cell is in a header.
        /// Otherwise it walks every data row. Each row's base style depends on whether its result
        /// matches the checklist result. Merge groups get a dark red variant. The two text cells
        /// are styled by lock and change state, and filter matches get green variants. At the end
        /// it reselects the current row and auto-sizes the rows.
        /// </summary>
        void RefreshGridAbwMassnahmeStyle()
        {
            Guid pk_Tree;
            string treeMatchValues;

            if (!grdAbweichungMassnahme.Cols.Contains("PK_KontrolleChecklisteZuAbweichungMassnahme"))
            {
                return;
            }

            c1.C1FlexGrid g = grdAbweichungMassnahme;

            if (g.Row < g.Rows.Fixed || g.Col < g.Cols.Fixed)
            {
                return;
            }

            // Drawing is switched off so the many style changes are drawn once at the end.
            g.BeginUpdate();
            g.Redraw = false;

            //Custom Styles
            CellStyle textJustEdited;
            // Named styles are created on first use and reused afterwards; an existing style is
            // not changed here.
            if (g.Styles.Contains("TextChange"))
            {
                textJustEdited = this.grdAbweichungMassnahme.Styles["TextChange"];
            }
            else
            {
                textJustEdited = this.grdAbweichungMassnahme.Styles.Add("TextChange", this.grdAbweichungMassnahme.Styles.Normal);
                textJustEdited.Font = new Font(textJustEdited.Font.FontFamily, textJustEdited.Font.Size, FontStyle.Italic);
                textJustEdited.WordWrap = true;
                textJustEdited.ImageAlign = ImageAlignEnum.RightBottom;
            }

            CellStyle textJustEditedLocked;
            if (g.Styles.Contains("TextChangeDisabled"))
            {
                textJustEditedLocked = this.grdAbweichungMassnahme.Styles["TextChangeDisabled"];
            }
            else
            {
                textJustEditedLocked = this.grdAbweichungMassnahme.Styles.Add("TextChangeDisabled", this.grdAbweichungMassnahme.Styles.Normal);
                textJustEditedLocked.Font = new Font(textJustEditedLocked.Font.FontFamily, textJustEdited.Font.Size, FontStyle.Italic);
                textJustEditedLocked.ForeColor = Color.Black;
                textJustEditedLocked.WordWrap = true;
                textJustEditedLocked.ImageAlign = ImageAlignEnum.RightBottom;
            }

            CellStyle matchStyle;
            if (g.Styles.Contains("DifferentAnswer"))
            {
                matchStyle = this.grdAbweichungMassnahme.Styles["DifferentAnswer"];
            }
            else
            {
                matchStyle = this.grdAbweichungMassnahme.Styles.Add("DifferentAnswer", this.grdAbweichungMassnahme.Styles.Normal);
                matchStyle.ForeColor = Color.Black;
            }

            CellStyle matchStyleOdd;
            if (g.Styles.Contains("DifferentAnserOdd"))
            {
                matchStyleOdd = this.grdAbweichungMassnahme.Styles["DifferentAnserOdd"];
            }
            else
            {
                matchStyleOdd = this.grdAbweichungMassnahme.Styles.Add("DifferentAnserOdd", this.grdAbweichungMassnahme.Styles.Alternate);
                matchStyleOdd.ForeColor = Color.Black;
            }

            // normalStyle carries the row's final base style forward to the default branch of both
            // text cells.
            CellStyle normalStyle = matchStyle;
            int iAbw = g.Cols.IndexOf("Abweichung_Text");
            int iMass = g.Cols.IndexOf("Massnahme_Text");

            int rowCount = 0;
            for (int i = g.Rows.Fixed; i < g.Rows.Count; i++)
            {
                // The parity of i - 1 alternates the colours. With one fixed row, i=1 gives 0 and
                // the Normal style, and i=2 gives 1 and the Alternate style.
                rowCount=i-1;
                DataRow row = storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows.Find(g[i, "PK_KontrolleChecklisteZuAbweichungMassnahme"]);
                if (row != null)
                {
                    Guid pk_KontrolleCheckliste = Ecert.Onsite.Core.Utils.GuidFromValue(grdKontrolleCheckliste.GetData(grdKontrolleCheckliste.Row, "PK_Tree"));
                    DataRow konCheckRow = this.objKonZertCheckliste.KontrolleChecklisteTree.Data.Rows.Find(pk_KontrolleCheckliste);

                    int fk_StKontrollErgebnis = ((int)row["FK_StKontrollErgebnis"]);
                    // If the row's result equals the checklist result, the grid's own Normal or
                    // Alternate style is used; otherwise the DifferentAnswer pair is used.
                    if (this.objKonZertCheckliste.IsEqualChecklistResult(fk_StKontrollErgebnis, out pk_Tree, out treeMatchValues))
                    {
                        g.Rows[i].Style = (normalStyle = rowCount % 2 == 1 ? g.Styles.Alternate : g.Styles.Normal);
                    }
                    else
                    {
                        g.Rows[i].Style = (normalStyle = rowCount % 2 == 1 ? matchStyleOdd : matchStyle);
                    }

                    if ((bool)row["MergeGruppe"])
                    {
                        // The merge style name comes from the base style, so "DifferentAnswer"
                        // becomes "DifferentAnswerMerge". It is created once, with dark red text.
                        string styleName = normalStyle.Name + "Merge";
                        CellStyle mms;
                        if (g.Styles.Contains(styleName))
                        {
                            mms = g.Styles[styleName];
                        }
                        else
                        {
                            mms = g.Styles.Add(styleName, normalStyle);
                            mms.ForeColor = Color.DarkRed;
                        }
                        g.Rows[i].Style = normalStyle = mms;
                    }

                    // IndexOf returns -1 when the column is missing; the test against 0 also skips
                    // column 0.
                    if (iMass > 0)
                    {
                        bool locked = (bool)row["MassnahmeLocked"];
                        // The text counts as changed when it differs from its Original copy, the
                        // same column AfterEdit falls back to.
                        bool textChange = row["Massnahme_TextOriginal"].ToString() != row["Massnahme_Text"].ToString();

                        // Order of precedence: changed and locked gives TextChangeDisabled, locked
                        // gives DifferentAnswer, changed gives TextChange, and anything else gets
                        // the row's base style.
                        if (textChange && locked)
                        {
                            g.SetCellStyle(i, iMass, textJustEditedLocked);
                        }
                        else if (locked)
                        {
                            g.SetCellStyle(i, iMass, matchStyle);
                        }
                        else if (textChange)
                        {
                            g.SetCellStyle(i, iMass, textJustEdited);
                        }
                        else
                        {
                            // WordWrap is set on the shared style object, so it applies to every
                            // cell that uses that style.
                            normalStyle.WordWrap = true;
                            g.SetCellStyle(i, iMass, normalStyle);
                        }

                        // A note icon at the bottom right marks a non-empty MassnahmeBeschreibung;
                        // otherwise any image is removed.
                        if (!string.IsNullOrEmpty(row["MassnahmeBeschreibung"].ToString()))
                        {
                            g.SetCellImage(i, iMass, eCert.Resources.Checklist.note_16x16);
                            CellStyle cellStyle = g.GetCellStyle(i, iMass);
                            if (cellStyle != null && cellStyle.ImageAlign != ImageAlignEnum.RightBottom)
                            {
                                cellStyle.ImageAlign = ImageAlignEnum.RightBottom;
                            }
                        }
                        else
                        {
                            g.SetCellImage(i, iMass, null);
                        }
                    }

                    if (iAbw > 0)
                    {
                        bool textChange = row["Abweichung_TextOriginal"].ToString() != row["Abweichung_Text"].ToString();
                        bool locked = (bool)row["AbweichungLocked"];
                        if (textChange && locked)
                        {
                            g.SetCellStyle(i, iAbw, textJustEditedLocked);
                        }
                        else if (locked)
                        {
                            g.SetCellStyle(i, iAbw, matchStyle);
                        }
                        else if (textChange)
                        {
                            g.SetCellStyle(i, iAbw, textJustEdited);
                        }
                        else
                        {
                            normalStyle.WordWrap = true;
                            g.SetCellStyle(i, iAbw, normalStyle);
                        }
                        // The deviation note also appears for a non-empty Referenz when that
                        // column exists, matching the reference check in ShowBeschreibungFenster.
                        if (!string.IsNullOrEmpty(row["Abweichung_Beschreibung"].ToString()) || row.Table.Columns.Contains("Referenz") && !string.IsNullOrEmpty(row["Referenz"].ToString()))
                        {
                            g.SetCellImage(i, iAbw, eCert.Resources.Checklist.note_16x16);
                            CellStyle cellStyle = g.GetCellStyle(i, iAbw);
                            if (cellStyle != null && cellStyle.ImageAlign != ImageAlignEnum.RightBottom)
                            {
                                cellStyle.ImageAlign = ImageAlignEnum.RightBottom;
                            }
                        }
                        else
                        {
                            g.SetCellImage(i, iAbw, null);
                        }
                    }

                    //Changing style of Filtermatch row
                    if ((int)row["FilterMatch"] > 0)
                    {
                        // A filter-matching row gets a light green copy of its current row style,
                        // named by adding "FilterMatch", so "NormalMerge" becomes
                        // "NormalMergeFilterMatch". The copy is created once.
                        string styleName = g.Rows[i].Style.Name + "FilterMatch";
                        if (!g.Styles.Contains(styleName))
                        {
                            g.Styles.Add(styleName, g.Rows[i].Style).BackColor = Color.FromArgb(158, 255, 158);
                        }
                        g.Rows[i].Style = g.Styles[styleName];

                        //Massnahme
                        if (iMass > 0)
                        {
                            // The two text cells carry their own cell styles, so each needs its
                            // own green copy to show the match colour too.
                            var ocellStyle = g.GetCellStyle(i, iMass);
                            styleName = ocellStyle.Name + "FilterMatch";
                            if (!g.Styles.Contains(styleName))
                            {
                                g.Styles.Add(styleName, ocellStyle).BackColor = Color.FromArgb(158, 255, 158);
                            }
                            g.SetCellStyle(i, iMass, g.Styles[styleName]);
                        }

                        //Abweichung
                        if (iAbw > 0)
                        {
                            var ocellStyle = g.GetCellStyle(i, iAbw);
                            styleName = ocellStyle.Name + "FilterMatch";
                            if (!g.Styles.Contains(styleName))
                            {
                                g.Styles.Add(styleName, ocellStyle).BackColor = Color.FromArgb(158, 255, 158);
                            }
                            g.SetCellStyle(i, iAbw, g.Styles[styleName]);
                        }
                    }
                }
            }
            // Reselects the current grid row's record after restyling.
            SetToAbwMassnahme(getCurrentAbwMassnahmeRow(g));
            g.Redraw = true;

            if (g.Rows.Count > 1)
            {
                // Rows from 1 to the last are sized over the columns from iAbw to iMass, ignoring
                // merged cells, so wrapped text fits.
                g.AutoSizeRows(1, iAbw, g.Rows.Count - 1, iMass, 0, AutoSizeFlags.IgnoreMerged);
            }
            // Closes the BeginUpdate at the start and draws all changes together.
            g.EndUpdate();
        }

        #endregion
    }
}
