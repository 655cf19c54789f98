/*
 * Fills and refreshes the checklist tree grid from a DataTable of checklist nodes, styles each row
 * by node type, stripe and filter match, and handles row navigation and result entry with the
 * Space key. FillGridKontrollecheckliste rebuilds the grid: it replaces the result columns, adds
 * one grid row per non-hidden data row in EintragIndex order, and restores the selection to the
 * filter's PK_Tree. RefreshGridKontrolleCheckliste later rewrites values in place, relying on grid
 * row i+1 still holding data row i from that fill. Both call RefreshKontrolleChecklisteRow for
 * cell values and icons and setChecklisteRowStyle for styling, and the ErgebnisCols dictionary
 * carries the result column names from fill to refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid.Util;
using C1.Win.C1FlexGrid;
using System.Runtime.InteropServices;
using Infragistics.Win.UltraWinGrid;
using Ecert.Onsite.Core;

using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI.Controls;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.eCInterfaces;

using eCert.Resources;
using C1GridView = C1.Win.C1FlexGrid.C1FlexGrid;
using ValnoVio.eCInterfaces.Controls;
using Image = System.Drawing.Image;
using ValnoVio.Shared;
using Ecert.Onsite.UI;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Document;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    /// <summary>
    /// Kontrolle Checkliste
    /// </summary>
    public partial class KonZertChecklistPage: InspectionPageBase, IHandleCustomSettings, IFontSizeChange
    {
        #region Private Members


        /// <summary>
        /// Rewrites values and styles of the existing grid rows without adding or removing any.
        /// When rowFilter is given, only rows whose PK_Tree is in it are rewritten, and skipped
        /// rows only advance the stripe parity so later rows keep the same odd/even style as in a
        /// full fill.
        /// </summary>
        void RefreshGridKontrolleCheckliste(DataTable dt, Guid[] rowFilter = null)
        {
            // Must use the same filter and sort as FillGridKontrollecheckliste, because data row i
            // is matched to grid row i+1 by position.
            string filter = "Hidden = 0";
            DataRow[] rows = dt.Select(filter, "EintragIndex");

            var g = grdKontrolleCheckliste;
            g.BeginUpdate();
            g.Redraw = false;

            bool _odd = false;

            #region Data

            bool haveBeschreibung = false;
            bool haveValue = false;

            // Only columns present in both the table and the grid are copied, so extra table
            // columns are ignored and grid-only columns keep their values.
            var writeCols = new List<string>();
            foreach (DataColumn c in dt.Columns)
            {
                if (g.Cols.Contains(c.ColumnName))
                {
                    writeCols.Add(c.ColumnName);
                }
            }

            // Grid row 0 is the fixed header, hence the i + 1 offset on every grid access below.
            for (int i = 0; i < rows.Length; i++)
            {

                var IsAktiv = (bool)g.GetData(i + 1, "Aktiv");
                var IsAktivCMWF = (bool)g.GetData(i + 1, "AktivCMWF");

                // Inactive rows are left untouched here, including their style and stripe parity.
                if (IsAktiv && IsAktivCMWF)
                {
                    var defPK_Tree = (Guid)rows[i]["PK_Tree"];
                    var curPK_Tree = Utils.GuidFromValue(g.GetData(i + 1, "PK_Tree"));
                    // The PK_Tree check guards against the grid and table having drifted apart; a
                    // mismatched row is skipped.
                    if (defPK_Tree == curPK_Tree)
                    {
                        if (rowFilter != null && !rowFilter.Any(p => p == defPK_Tree))
                        {
                            var leiftfadenType = ((LeitfadenKnotenType) (int) rows[i]["Art"]);
                            _odd = GetOddStyle(leiftfadenType, _odd);
                        }
                        else
                        {
                            // Result columns are written first, then the shared row refresh writes
                            // the remaining matching columns and icons.
                            foreach (var c in ErgebnisCols.Keys)
                            {
                                g.SetData(i + 1, c, rows[i][c], false);
                            }

                            RefreshKontrolleChecklisteRow(rows[i], i + 1, writeCols);

                            setChecklisteRowStyle(ref _odd, g.Rows[i + 1], rows[i]);

                            // These flags are set once any rewritten row has a description or a
                            // value type, and drive column visibility after the loop.
                            if (!haveBeschreibung && rows[i].FieldI("hasValueBeschreibung", 0) > 0)
                            {
                                haveBeschreibung = true;
                            }
                            if (!haveValue && rows[i].FieldI("FK_ValueDataType", 0) > 0)
                            {
                                haveValue = true;
                            }
                        }
                    }
                }

            }
            LocalizedObject columnLocales = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrolleChecklisteGruppe");

            // Visibility is only switched on here, never off, so columns shown by the last full
            // fill stay shown.
            if (haveBeschreibung)
                g.Cols["hasValueBeschreibung"].Visible = haveBeschreibung && columnLocales.GetVisible("hasValueBeschreibung");
            if (haveValue)
                g.Cols["ValueText"].Visible = haveValue && columnLocales.GetVisible("ValueText");

            #endregion
            int indexCheckText = g.Cols.IndexOf("KontrollCheckliste_Text");
            int indexAnmerkung = g.Cols.IndexOf("Anmerkung");
            int indexComment2 = g.Cols.IndexOf("Comment2");

            g.Redraw = true;
            // Row heights are recomputed only on a full refresh; a filtered refresh keeps the
            // current heights.
            if (rowFilter == null)
            {
                // Heights are sized over the columns from the checklist text to Comment2, or to
                // Anmerkung when Comment2 is missing, with 22 extra space on tablets and all rows
                // given the same height.
                g.AutoSizeRows(1, indexCheckText, g.Rows.Count - 1, indexComment2 > 0 ? indexComment2 : indexAnmerkung, isTablet ? 22 : 0, AutoSizeFlags.SameSize);
            }
            g.EndUpdate();

            // bei Zero Checkliste anspringen...
            if (g.Rows.Count == 1)
            {
                // Count 1 means only the header row exists.
                setToKontrolleCheckliste(Guid.Empty, false, false, true);
            }

            SetTableHeight();
        }


        /// <summary>
        /// Picks a row's visibility and style from the node type, the Aktiv, InaktiveAnzeigen and
        /// AktivCMWF flags and the filter match, and advances the shared stripe flag through odd.
        /// Hidden rows leave odd unchanged, so striping runs over visible rows only.
        /// </summary>
        void setChecklisteRowStyle(ref bool odd, Row r, DataRow dr)
        {
            var type = (LeitfadenKnotenType)(int)dr["Art"];
            bool isDisabled = false;
            bool isVisible = true;

            // Active rows are shown; inactive rows with InaktiveAnzeigen keep their current
            // visibility but get the disabled style; all other inactive rows are hidden.
            if ((bool)dr["Aktiv"])
            {
                r.Visible = isVisible = true;
            }
            else if ((bool)dr["InaktiveAnzeigen"])
            {
                isDisabled = true;
            }
            else
            {
                r.Visible = isVisible = false;
            }
            // A row inactive for AktivCMWF is styled as disabled even when it is Aktiv.
            if (!(bool)dr["AktivCMWF"]) isDisabled = true;

            if (isVisible)
            {
                switch (type)
                {
                    case ValnoVio.eCInterfaces.Checkliste.LeitfadenKnotenType.Ordner:
                    case ValnoVio.eCInterfaces.Checkliste.LeitfadenKnotenType.WFKlasse:
                        r.Style = isDisabled ? _OrdnerStyle_Dis : _OrdnerStyle;
                        break;

                    case ValnoVio.eCInterfaces.Checkliste.LeitfadenKnotenType.Gruppe:
                        r.Style = isDisabled ? _GruppeStyle_Dis : _GruppeStyle;
                        break;

                    case LeitfadenKnotenType.Checkpoint:
                        // Checkpoint and Merge rows alternate between the odd and even styles,
                        // each with a disabled variant, giving four possible styles per type.
                        r.Style = odd ? (isDisabled ? _cpOdd_Dis : _cpOdd) : (isDisabled ? _cp_Dis : _cp);
                        break;

                    case LeitfadenKnotenType.Merge:
                        r.Style = odd ? (isDisabled ? _cpStyleMergeOdd_Dis : _cpStyleMergeOdd) : (isDisabled ? _cpStyleMerge_Dis : _cpStyleMerge);
                        break;

                    case LeitfadenKnotenType.Eingabe:
                        // currently not implemented...
                        break;
                }
                // Any type other than Checkpoint or Merge resets odd to false, so striping
                // restarts after each folder, group or input row.
                odd = GetOddStyle(type, odd);
            }

            // 1 means a checklist match; any other positive value is treated as a deviation match;
            // 0 or less leaves the style as set above.
            int filterMatch = (int)dr["FilterMatch"];
            if (filterMatch > 0) // match filter
            {
                bool isChecklistMatch = (filterMatch == 1);
                string styleKey = "";
                CellStyle baseStyle = r.Style ?? grdKontrolleCheckliste.Styles.Normal;
                if (isChecklistMatch)
                {
                    // For a hidden row or an Eingabe row r.Style may not have been set here, so
                    // the base is whatever style the row already carries, or Normal if it has none.
                    styleKey = baseStyle.Name + "_ChecklistMatch";
                }
                else
                {
                    // Example: a row with base style Normal becomes Normal_DeviationMatch, so each
                    // base style has its own tinted copy.
                    styleKey = baseStyle.Name + "_DeviationMatch";
                }

                // Derived styles are created once and then reused from the grid's style
                // collection, inheriting all other settings from the base style.
                if (!grdKontrolleCheckliste.Styles.Contains(styleKey))
                {
                    CellStyle cp = grdKontrolleCheckliste.Styles.Add(styleKey, baseStyle);
                    if (isChecklistMatch)
                    {
                        // Checklist matches get a light blue-violet background, deviation matches
                        // a light green one.
                        cp.BackColor = Color.FromArgb(221, 221, 255);
                    }
                    else
                    {
                        cp.BackColor = Color.FromArgb(158, 255, 158);
                    }
                }
                r.Style = grdKontrolleCheckliste.Styles[styleKey];
            }

        }

        /// <summary>
        /// Returns the parity for the next row: true only when this row is a Checkpoint or Merge
        /// and the current parity was false. Example: Checkpoint, Checkpoint, Checkpoint, Ordner,
        /// Checkpoint are drawn even, odd, even, (folder), even.
        /// </summary>
        private bool GetOddStyle(LeitfadenKnotenType art, bool odd)
        {
            return ((art == LeitfadenKnotenType.Checkpoint || art == LeitfadenKnotenType.Merge) && !odd);
        }

        /// <summary>
        /// Copies writeCols from the data row into one grid row, then turns several fields into
        /// flags or icons. Each part runs only when its column exists at an index above 0, since
        /// IndexOf gives -1 for a missing column.
        /// </summary>
        void RefreshKontrolleChecklisteRow(DataRow row, int rowIndex, List<string> writeCols)
        {
            var g = grdKontrolleCheckliste;
            for (int i = 0; i < writeCols.Count; i++)
            {
                g.SetData(rowIndex, writeCols[i], row[writeCols[i]], false);
            }

            int indexNotiz = g.Cols.IndexOf("Notiz");
            int indexReferenz = g.Cols.IndexOf("Referenz");
            int indexKritHinweis = g.Cols.IndexOf("HistFrist");
            int indexMultiplier = g.Cols.IndexOf("Multiplier");
            int indexDokumente = g.Cols.IndexOf("Dokumente");
            int indexAnmerkung = g.Cols.IndexOf("Anmerkung");
            int indexComment2 = g.Cols.IndexOf("Comment2");
            // Hinweis
            if (indexNotiz > 0)
            {
                var notiz = row["CheckListe_Beschreibung"];
                // Stores 1 when the description text is non-empty and 0 otherwise, so the column
                // shows a flag rather than the text.
                g.SetData(rowIndex, indexNotiz, (Utils.IsNotNull(notiz) && notiz.ToString().Length > 0) ? 1 : 0);
            }
            // Referenz
            if (indexReferenz > 0)
            {
                var ref_ = row["Referenz"];
                g.SetData(rowIndex, indexReferenz, (Utils.IsNotNull(ref_) && ref_.ToString().Length > 0) ? 1 : 0);
            }
            // Documents
            if (indexDokumente > 0)
            {
                if (row["Dokumente"] != DBNull.Value && (int)row["Dokumente"] > 0)
                {

                    // When the row stands for more than one checkpoint it shows "*" instead of a
                    // document count; either way the attachment icon is set.
                    if ((int)row["CountCheckpoints"] > 1)
                    {
                        g.SetData(rowIndex, indexDokumente, "*");
                    }
                    else 
                    {
                        g.SetData(rowIndex, indexDokumente, row["Dokumente"]);
                    }
                    g.SetCellImage(rowIndex, indexDokumente, eCert.Resources.Checklist.addattachment_16x16);
                }
                else
                {
                    // No documents or a null count clears the cell value.
                    g.SetData(rowIndex, indexDokumente, null, false);
                }
            }
            // Multiplikator
            if (indexMultiplier > 0)
            {
                // Rows with the Multiplier flag set get the multiplier icon; null or false clears
                // both icon and value.
                if (row["Multiplier"] != DBNull.Value && (bool)row["Multiplier"])
                {
                    if ((bool)row["Multiplier"])
                    {
                        g.SetCellImage(rowIndex, indexMultiplier, eCert.Resources.Checklist.multiplier_16x16);
                    }
                    else
                    {
                        g.SetCellImage(rowIndex, indexMultiplier, eCert.Resources.Checklist.multiplier_16x16);
                    }
                }
                else
                {
                    g.SetCellImage(rowIndex, indexMultiplier, null);
                    g.SetData(rowIndex, indexMultiplier, null, false);
                }
            }
            // kritischer Hinweis
            if (indexKritHinweis > 0)
            {
                // HistFrist 1 shows a red bullet, any larger value a green bullet, and null or 0
                // clears the cell.
                if (row["HistFrist"] != DBNull.Value && (int)row["HistFrist"] > 0)
                {
                    if ((int)row["HistFrist"] == 1)
                    {
                        g.SetCellImage(rowIndex, indexKritHinweis, eCert.Resources.Common.bullet_red_16x16);
                    }
                    else
                    {
                        g.SetCellImage(rowIndex, indexKritHinweis, eCert.Resources.Common.bullet_green_16x16);
                    }
                }
                else
                {
                    g.SetCellImage(rowIndex, indexKritHinweis, null);
                    g.SetData(rowIndex, indexKritHinweis, null, false);
                }
            }
            // Anmerkung

            if (indexAnmerkung > 0)
            {
                string[] ids, keys;
                // Gets the ids this grid row stands for; with several ids whose Anmerkung values
                // differ according to CheckMergedRowFieldsEqual, the cell gets a note icon,
                // otherwise the icon is cleared.
                GetSelectedKontrolleCheckliste(rowIndex, out ids, out keys);

                if (ids.Length > 1 && !(objKonZertCheckliste.CheckMergedRowFieldsEqual(ids, "Anmerkung")))
                {
                    g.SetCellImage(rowIndex, indexAnmerkung, eCert.Resources.Checklist.note_16x16);
                }
                else
                {
                    g.SetCellImage(rowIndex, indexAnmerkung, null);
                }
            }

            // Comment2

            if (indexComment2 > 0)
            {
                string[] ids, keys;
                // Same check as for Anmerkung, applied to the Comment2 field.
                GetSelectedKontrolleCheckliste(rowIndex, out ids, out keys);

                if (ids.Length > 1 && !(objKonZertCheckliste.CheckMergedRowFieldsEqual(ids, "Comment2")))
                {
                    g.SetCellImage(rowIndex, indexComment2, eCert.Resources.Checklist.note_16x16);
                    return;
                }
                else
                {
                    g.SetCellImage(rowIndex, indexComment2, null);
                }
            }


        }

        #region KontrolleCheckliste

        /// <summary>
        /// Rebuilds the grid from scratch: removes rows and old result columns, adds one column per
        /// entry of ergCols present in the table, adds one tree node row per non-hidden data row,
        /// sets column visibility and restores the selection. ErgebnisCols is rebuilt here and is
        /// what RefreshGridKontrolleCheckliste and the Space key handler later read.
        /// </summary>
        private void FillGridKontrollecheckliste(DataTable dt, string[] ergCols)
        {
            Guid selectPK_tree = objKonZertCheckliste.FilterData.PK_Tree;
            C1GridView _flex = grdKontrolleCheckliste;
            // The selection handler is detached while rows are added and the row is set, so
            // setToKontrolleCheckliste does not run for each intermediate selection; it is called
            // once by hand and reattached below.
            _flex.AfterRowColChange -= new RangeEventHandler(grdKontrolleCheckliste_AfterRowColChange);

            _flex.BeginUpdate();
            _flex.Redraw = false;
            // Keeps only the fixed header row.
            _flex.Rows.Count = 1;

            #region columns and cells
            // Old result columns are removed by the names recorded in ErgebnisCols before that
            // dictionary is cleared, so a new ergCols list does not leave stale columns behind.
            foreach (string cName in ErgebnisCols.Keys)
            {
                if (_flex.Cols.Contains(cName)) _flex.Cols.Remove(cName);
            }
            if (_flex.Cols.Contains("ValueBool"))
            {
                _flex.Cols.Remove("ValueBool");
            }

            bool customBoolValueEnabled = false;
            if (dt.Columns.Contains("CustomBoolValueEnabled"))
                customBoolValueEnabled = dt.Select("CustomBoolValueEnabled=true").Any();

            string customBoolValueText = string.Empty;
            if (customBoolValueEnabled)
            {
                customBoolValueText = objKonZertCheckliste.GetCustomBoolValueText();
            }

            if (string.IsNullOrEmpty(customBoolValueText))
            {
                customBoolValueEnabled = false;
            }

            if (customBoolValueEnabled)
            {
                Column colValueBool = _flex.Cols.Add();
                colValueBool.Name = "ValueBool";
                if (!string.IsNullOrEmpty(customBoolValueText)) colValueBool.Caption = customBoolValueText;
                colValueBool.DataType = typeof(Boolean);
                colValueBool.AllowEditing = false;
                colValueBool.AllowFiltering = AllowFiltering.Custom;
            }

            ErgebnisCols.Clear();

            for (int i = 0; i < ergCols.Length; i++)
            {
                // Names in ergCols without a matching table column are skipped and get no entry in
                // ErgebnisCols.
                if (dt.Columns.Contains(ergCols[i]))
                {
                    DataColumn dc = dt.Columns[ergCols[i]];
                    Column c = _flex.Cols.Add();
                    c.Name = dc.ColumnName;
                    string colCaption = c.Name;
                    // The caption falls back to the column name when the DataColumn has no
                    // caption; ErgebnisCols maps the column name to that caption.
                    if (!string.IsNullOrEmpty(dc.Caption))
                    {
                        colCaption = dc.Caption;
                    }
                    c.Caption = colCaption;
                    ErgebnisCols.Add(ergCols[i], colCaption);

                    c.DataType = dc.DataType;
                    // UserData holds the ErgebnisName extended property when present, otherwise
                    // the DataColumn caption.
                    if (dc.ExtendedProperties.Contains("ErgebnisName"))
                    {
                        c.UserData = dc.ExtendedProperties["ErgebnisName"].ToString();
                    }
                    else
                    {
                        c.UserData = dc.Caption;
                    }
                    c.ImageMap = ergImages;
                    c.Width = isTablet ? 50 : 30;
                    c.AllowEditing = false;
                    c.ImageAndText = false;
                    c.ImageAlign = ImageAlignEnum.CenterCenter;

                }
            }
            // Each Move sends a column to the last position, so these four end up as the rightmost
            // columns in this order; all four must already exist in the grid.
            _flex.Cols["hasValueBeschreibung"].Move(_flex.Cols.Count - 1);
            _flex.Cols["ValueText"].Move(_flex.Cols.Count - 1);
            _flex.Cols["Anmerkung"].Move(_flex.Cols.Count - 1);
            _flex.Cols["Comment2"].Move(_flex.Cols.Count - 1);

            #endregion

            #region Data

            string filter = "Hidden = 0";
            DataRow[] rows = dt.Select(filter, "EintragIndex");

            bool existBetragsCP = false;

            bool haveBeschreibung = false;

            bool haveValue = false;

            bool _odd = false;


            var writeCols = new List<string>();
            foreach (DataColumn c in dt.Columns)
            {
                if (_flex.Cols.Contains(c.ColumnName))
                {
                    writeCols.Add(c.ColumnName);
                }
            }

            bool selectedRowExists = false; //to highlight the row after grid reset
            int selectedRowIndex = 0;

            for (int i = 0; i < rows.Length; i++)
            {
                // Rows.Count before the Add is the index the new row will have.
                int gridIndex = _flex.Rows.Count;

                Row r = _flex.Rows.Add();
                DataRow row = rows[i];
                var pkTree = (System.Guid)row["PK_Tree"];

                // Remembers the grid row of the node chosen in the current filter so it can be
                // selected again after the rebuild.
                if (selectPK_tree == pkTree)
                {
                    selectedRowIndex = gridIndex;
                    selectedRowExists = true;
                }

                RefreshKontrolleChecklisteRow(row, gridIndex, writeCols);

                if (!existBetragsCP && Utils.IsNotNull(row["BetragsCheckpunkt"]) && (bool)row["BetragsCheckpunkt"])
                {
                    existBetragsCP = true;
                }

                if (!haveBeschreibung && row.FieldI("hasValueBeschreibung", 0) > 0)
                {
                    haveBeschreibung = true;
                }

                if (!haveValue && row.FieldI("FK_ValueDataType", 0) > 0)
                {
                    haveValue = true;
                }

                r.IsNode = true;
                // Ebene becomes the tree outline level of the node row.
                r.Node.Level = (int)row["Ebene"];

                //setStyle

                setChecklisteRowStyle(ref _odd, r, row);


            }
            
            LocalizedObject columnLocales = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrolleChecklisteGruppe");

            // Optional columns are shown only when some row needs them and the localization
            // settings for KontrolleChecklisteGruppe allow them; unlike the refresh, this can also
            // hide them.
            _flex.Cols["hasValueBeschreibung"].Visible = haveBeschreibung && columnLocales.GetVisible("hasValueBeschreibung");
            _flex.Cols["ValueText"].Visible = haveValue && columnLocales.GetVisible("ValueText");
            _flex.Cols["BetragBetragsCP"].Visible = existBetragsCP && columnLocales.GetVisible("BetragBetragsCP");
            _flex.Cols["FK_WaehrungBetragsCP"].Visible = existBetragsCP && columnLocales.GetVisible("FK_WaehrungBetragsCP");

            if (selectedRowExists)
            {
                grdKontrolleCheckliste.Row = selectedRowIndex;
                // Raises the selection logic once for the restored row, since the handler is still
                // detached at this point.
                grdKontrolleCheckliste_AfterRowColChange(_flex, new RangeEventArgs(grdKontrolleCheckliste.Selection, grdKontrolleCheckliste.Selection));
            }  

            #endregion
            int indexCheckText = _flex.Cols.IndexOf("KontrollCheckliste_Text");
            int indexAnmerkung = _flex.Cols.IndexOf("Anmerkung");
            int indexComment2 = _flex.Cols.IndexOf("Comment2");
            _flex.AfterRowColChange += new RangeEventHandler(grdKontrolleCheckliste_AfterRowColChange);
            _flex.Redraw = true;
            _flex.AutoSizeRows(1, indexCheckText, _flex.Rows.Count - 1, indexComment2 > 0 ? indexComment2 : indexAnmerkung, isTablet ? 22 : 0, AutoSizeFlags.SameSize);
            _flex.EndUpdate();
        }

        /// <summary>
        /// Returns the grid style with the given key, creating it from basedOn the first time so
        /// repeated calls share one style object.
        /// </summary>
        private CellStyle checkStyle(C1GridView _flex, string styleKey, CellStyle basedOn)
        {
            CellStyle cp;
            if (_flex.Styles.Contains(styleKey))
            {
                cp = _flex.Styles[styleKey];
            }
            else
            {
                cp = _flex.Styles.Add(styleKey, basedOn);
            }
            return cp;
        }


        /// <summary>
        /// Closes open popups on every selection change, then navigates to the PK_Tree of the
        /// selected row; selections on header rows or fixed columns are ignored.
        /// </summary>
        void grdKontrolleCheckliste_AfterRowColChange(object sender, RangeEventArgs e)
        {
            EnsurePopupWindowsClosed();

            var _flex = (C1GridView)sender;
            var row = _flex.Row;
            var col = _flex.Col;
            if (row < _flex.Rows.Fixed || col < _flex.Cols.Fixed) return;


            var pk_Tree = Utils.GuidFromValue(_flex.GetData(row, "PK_Tree"));

            setToKontrolleCheckliste(pk_Tree, false, false, true);
        }

        void grdKontrolleCheckliste_CellButtonClick(object sender, RowColEventArgs e)
        {
            var _flex = (C1GridView)sender;
            var row = e.Row;
            var col = e.Col;
            if (row < _flex.Rows.Fixed || col < _flex.Cols.Fixed) return;

        }
        #endregion

        /// <summary>
        /// With the Space key on a result column, sets that result for the selected node, using the
        /// column name and the row's Code.
        /// </summary>
        void grdKontrolleCheckliste_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            var _flex = (C1GridView)sender;
            var row = _flex.Row;
            var col = _flex.Col;
            if (row < _flex.Rows.Fixed || col < _flex.Cols.Fixed) return;

            var key = e.KeyCode;
            if (key == Keys.Space)
            {
                // Only columns listed in ErgebnisCols accept the Space key.
                if (!ErgebnisCols.ContainsKey(_flex.Cols[col].Name)) return;

                Guid pk_Tree = (Guid)_flex.GetData(row, "PK_Tree");
                // Nothing is written without write permission or when the row is inactive for
                // Aktiv or AktivCMWF.
                if (!canWrite ||
                    !(bool)_flex.GetData(row, "Aktiv") ||
                    !(bool)_flex.GetData(row, "AktivCMWF")) return;
                
                    setErgebnisKontrolleCheckliste(pk_Tree, _flex.Cols[col].Name, Convert.ToString(_flex.GetData(row, "Code")), true);
                
            }
        }


        #endregion
    }

    
}
