/*
 * Drives the checklist results grid and the deviation/measure grid beneath it. A changed checklist
 * answer goes through setErgebnisKontrolleCheckliste: the data object evaluates the change, the
 * user confirms through yes/no dialogs, and the change is applied. The navigation, the main grid
 * and the row selection are then rebuilt, and setToKontrolleCheckliste reloads the lower grid for
 * that tree node. formatGridAbwMassnahme sets up the lower grid's columns, images, merging and
 * event handlers. Its key and mouse handlers toggle the JaNein state through setAbwMassnJaNein,
 * which may first have to change the checklist answer. Shared state includes aktivCMWF, canWrite
 * and abwMassnahmeChanging.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using System.Collections.Generic;

using Midetec.Core;
using ValnoVio.Shared.Checkliste;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.eCInterfaces.Controls;
using C1.Win.C1FlexGrid;
using eCert.Resources;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;

using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Document;
using Ecert.Onsite.DocumentBase;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class KonZertChecklistPage : InspectionPageBase, IHandleCustomSettings, IFontSizeChange
    {
        /// <param name="ergColName">Name des Grid-Spalte mit dem Checklisten-Antwortcode-Ergebnis</param>
        /// <returns>Daten-Klasse zur Weitergabe des Änderungsergebnis und eine evtl. dazu passende Fragestellung</returns>
        private KontrolleChecklisteChangeQuestions setErgebnisKontrolleCheckliste(Guid pk_Tree, string ergColName, string code, bool showBegruenden = true)
        {
            // The data object decides which questions the change raises. When the action is
            // AskOnly, nothing is prompted or applied and qs goes back to the caller as it came
            // from the evaluation.
            KontrolleChecklisteChangeQuestions qs = objKonZertCheckliste.EvalChecklisteErgebnisChange(pk_Tree, ergColName);
            if (qs.Aktion != KontrolleChecklisteChangeQuestions.SetorRemove.AskOnly)
            {
                Boolean doProceed = true;           // false, wenn im nächsten Abschnitt die Ja/Nein-Antwort des Anwenders zu einem Abbruch führt
                if (qs.SubAntwortenCheck)
                {
                    qs.SubAntwortenCheck = false;    // default auf "Nein" setzen
                    // "No" is the default button. Answering No sets doProceed to false, so nothing
                    // is applied and ExecutedOK is not set by this method.
                    if (MessageBox.Show(ServiceManager.Current.GetService<ILocalizationService>().GetObject("StatusTexte").GetText("CheckpunktUpdate", "Do you want to update existing results?"),
                        "Ecert",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)
                        == DialogResult.Yes)
                    {
                        qs.SubAntwortenCheck = false;
                    }
                    else
                    {
                        doProceed = false;           // wenn der Anwender das Ändern abbricht...
                    }
                }

                if (doProceed && qs.MassnahmenCheck)
                {
                    qs.MassnahmenBeibehalten = false;   // default auf "Nein" setzen
                    // The localized text is a format string that receives the result code as {0}.
                    // The answer is stored in MassnahmenBeibehalten for the apply step, and
                    // MassnahmenCheck is cleared afterwards either way.
                    if (MessageBox.Show(string.Format(ServiceManager.Current.GetService<ILocalizationService>().GetObject("StatusTexte").GetText("AbweichungenBeibehaltenBeiAntwortJa", "AbweichungenBeibehaltenBeiAntwortJa?"), code),
                        Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question)
                        == DialogResult.Yes)
                    {
                        qs.MassnahmenBeibehalten = true;
                    }
                    else
                    {
                        qs.MassnahmenBeibehalten = false;
                    }
                    qs.MassnahmenCheck = false;
                }

                // Abschließend Grid und Abweichunges-Masnehmen-Anzeigen neu aufbauen
                if (doProceed && qs.IsOK)
                {
                    // The scroll position is captured before the change because the reload and the
                    // font relayout rebuild the grid. It is restored after the row is reselected,
                    // so the view stays where the user was.
                    int oldScrollY = grdKontrolleCheckliste.ScrollPosition.Y;
                    int oldScrollX = grdKontrolleCheckliste.ScrollPosition.X;
                    objKonZertCheckliste.ChecklisteErgebnisChange(pk_Tree, ergColName, qs);

                    // The navigation control is reloaded and the data object's current filter is
                    // reapplied, so the tree matches the changed result before the grid row is
                    // searched.
                    cntNav.RelaodAfterChange();
                    cntNav.ApplyfilterData(objKonZertCheckliste.FilterData);

                    // If pk_Tree is not found in the grid, selIndex stays at 1, the first data row
                    // below the fixed header row.
                    int selIndex = 1;
                    C1.Win.C1FlexGrid.C1FlexGrid grd = grdKontrolleCheckliste;
                    grd.BeginUpdate();
                    
                    setFontLevel(FontLevel);
                    grd.EndUpdate();

                    grd.BeginUpdate();

                    foreach (C1.Win.C1FlexGrid.Row r in grd.Rows)
                    {
                        // IsGuid is checked before the cast, so rows without a Guid in PK_Tree,
                        // such as the header, are skipped instead of throwing.
                        if (CompareEx.IsGuid(grd[r.Index, "PK_Tree"]))
                        {
                            if ((Guid)grd[r.Index, "PK_Tree"] == pk_Tree)
                            {
                                selIndex = r.Index;
                                break;
                            }
                        }
                    }
                    // Row is assigned only when at least one data row exists, so an empty grid is
                    // never given row index 1.
                    if (grdKontrolleCheckliste.Rows.Count > 1)
                    {
                        grd.Row = selIndex;
                    }

                    // The row-change handler is called directly with the current selection as both
                    // ranges, so the displays that depend on the selected row follow the
                    // reselected row.
                    grdKontrolleCheckliste_AfterRowColChange(grd, new RangeEventArgs(grdKontrolleCheckliste.Selection, grdKontrolleCheckliste.Selection));

                    grdKontrolleCheckliste.ScrollPosition = new System.Drawing.Point(oldScrollX, oldScrollY);

                    grd.EndUpdate();

                    // The lower grid is rebuilt with forceReload and selectFirstActive set,
                    // without re-sorting the deviations.
                    setToKontrolleCheckliste(pk_Tree, false, true, true);

                    // ExecutedOK is set only on this path. setAbwMassnJaNein relies on it to
                    // decide whether its own toggle may follow.
                    qs.ExecutedOK = true;
                }
            }
            return qs;
        }


        /// <summary>
        /// zeigt für den aktuell im Kontrollcheckllisten-Model (data/view) gesetzten Eintrag die Daten an</summary>
        private void setToKontrolleCheckliste(Guid pk_Tree, bool refreshAbwSort, bool forceReload, bool selectFirstActive)
        {
            // aktivCMWF is false when no data row is selected (Row 0 or below). Both lower-grid
            // handlers test it before toggling JaNein.
            aktivCMWF = (grdKontrolleCheckliste.Row > 0) ? (bool)grdKontrolleCheckliste.GetData(grdKontrolleCheckliste.Row, "AktivCMWF") : false;

            // Unterlagerte Grids aufbauen settings für den Baum hinterlegen
            Ecert.Onsite.UI.Controls.ECFlexGrid grdAM = grdAbweichungMassnahme;

            // The rebuild runs only when forced or when the data object reports a change for this
            // node. abwMassnahmeChanging is true and redraw is off while it runs.
            if (forceReload || objKonZertCheckliste.isMassnahmeChanged(pk_Tree))
            {
                abwMassnahmeChanging = true;
                grdAM.Redraw = false;

                System.Data.DataTable dt = objKonZertCheckliste.SetToAbweichungMassnahme(pk_Tree, refreshAbwSort, false);

                // Spezialausschluss bestimmt CMWFs! Denn durch den Raub denkt der Anwender, er habe sie gelöscht...
                if (string.IsNullOrEmpty(dt.DefaultView.RowFilter))
                    dt.DefaultView.RowFilter = "__RowStatus <> 3";
                else
                    dt.DefaultView.RowFilter = string.Format("({0}) and __RowStatus <> 3", dt.DefaultView.RowFilter);

                // The existing view filter is kept by wrapping it in parentheses and ANDing the
                // status condition. For example, "JaNein = 1" becomes "(JaNein = 1) and
                // __RowStatus <> 3". An empty filter gets the status condition alone.
                RefreshGridAbwMassnahmeStyle();

                // Sorting by SortEx is applied only when the lower grid has a JaNein column.
                if (grdAM.Cols.Contains("JaNein"))
                {
                    string colName = "SortEx";
                    grdAM.SortEx(new SortColEventArgs(grdAM.Cols[colName].Index, SortFlags.Ascending), colName, null);
                }
                grdAM.Redraw = true;
                abwMassnahmeChanging = false;
            }

            // 1. erinsteAktive Zeile auswählen.
            if (grdAM.Cols.Contains("JaNein") & selectFirstActive)
            {
                // The search starts at the first non-fixed row and stops at the first row whose
                // JaNein equals True. Select is skipped when that row is already selected. If no
                // row is True, the selection is left as it is. Every JaNein cell must hold an int
                // for the cast.
                for (int r = grdAM.Rows.Fixed; r < grdAM.Rows.Count; r++)
                {
                    int valJN = (int)grdAM[r, "JaNein"];
                    if (valJN == (int)AbwMassnahmeTristate.True)
                    {
                        if (grdAM.Selection.r1 != r)
                        {
                            grdAM.Select(r, 0);
                        }
                        break;
                    }
                }
            }

            // Buttons dir die Fristen der Abweichungen nach Bedarf anzeigen/ausblenden
            KontrolleNavTreeNode node = objKonZertCheckliste.KontrolleChecklisteTree.find(pk_Tree);

            // The deadline buttons are hidden when the node is not found or does not allow global
            // corrective actions. Otherwise the localization settings decide, and the New button
            // additionally requires its enabled flag.
            bool canCorrActions = false;
            if (node != null)
            {
                canCorrActions = node.AllowGlobalCorrectiveActions;
            }

            LocalizedObject objFristen = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrolleChecklisteFristen");

            tbbKontrolleChecklisteFristen_NewFrist.Visible = canCorrActions && objFristen.GetVisible("tbbKontrolleChecklisteFristen_NewFrist") && objFristen.GetEnabled("tbbKontrolleChecklisteFristen_NewFrist");
            tbbKontrolleChecklisteFristen_DeleteFrist.Visible = canCorrActions && objFristen.GetVisible("tbbKontrolleChecklisteFristen_DeleteFrist");
            tbbKontrolleChecklisteFristen_PasteFrist.Visible = canCorrActions && objFristen.GetVisible("tbbKontrolleChecklisteFristen_PasteFrist");
        }
        /// <summary>
        /// Empty handler, so the navigation's refresh event changes nothing on this page.
        /// </summary>
        private void cntNav_RefreshCheckliste(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the visible tree rows, ordered by EintragIndex, into the main grid by position:
        /// data row i is matched to grid row i+1. A row is updated only if both sides carry the
        /// same PK_Tree. Mismatched rows are left untouched, not realigned.
        /// </summary>
        private void cntNav_AktiveRowsChanged(object sender, EventArgs e)
        {
            var dt = objKonZertCheckliste.KontrolleChecklisteTree.Data;
            string selCondtion = "Hidden = 0";
            DataRow[] drs = dt.Select(selCondtion, "EintragIndex");

            C1.Win.C1FlexGrid.C1FlexGrid grd = grdKontrolleCheckliste;
            grd.BeginUpdate();
            grd.Redraw = false;

            // chgCols holds the data table columns that also exist in the grid. It is passed to
            // RefreshKontrolleChecklisteRow for each matched row.
            List<string> chgCols = new List<string>();
            foreach (DataColumn dc in dt.Columns)
            {
                if (grd.Cols.Contains(dc.ColumnName))
                {
                    chgCols.Add(dc.ColumnName);
                }
            }

            // allowCols is passed by ref, so setChecklisteRowStyle can carry its value from one
            // row to the next.
            bool allowCols = false;

            for (int i = 0; i < drs.Length; i++)
            {
                Guid id_dt = (Guid)drs[i]["PK_Tree"];
                Guid id_Grd = Ecert.Onsite.Core.Utils.GuidFromValue(grd.GetData(i + 1, "PK_Tree"));
                
                if (id_dt == id_Grd)
                {
                    // Only the result columns named in ErgebnisCols are written directly. The
                    // other shared columns are handled by RefreshKontrolleChecklisteRow.
                    foreach (string colName in ErgebnisCols.Keys)
                    {
                        grd.SetData(i + 1, colName, drs[i][colName], false);
                    }

                    RefreshKontrolleChecklisteRow(drs[i], i + 1, chgCols);

                    setChecklisteRowStyle(ref allowCols, grdKontrolleCheckliste.Rows[i + 1], drs[i]);
                }
            }

            int KontrollCheckliste_TextCol = grd.Cols.IndexOf("KontrollCheckliste_Text");
            int AnmerkungCol = grd.Cols.IndexOf("Anmerkung");
            int Anmerkung2Col = grd.Cols.IndexOf("Comment2");
            grd.Redraw = true;

            // Rows are auto-sized over the columns from the question text to Comment2. When
            // Comment2 is absent, IndexOf returns -1 and Anmerkung is used as the last column
            // instead. Tablets get 22 extra pixels per row.
            grd.AutoSizeRows(1, KontrollCheckliste_TextCol, grd.Rows.Count - 1, Anmerkung2Col > 0 ? Anmerkung2Col : AnmerkungCol, isTablet ? 22 : 0, AutoSizeFlags.SameSize);

            grd.EndUpdate();
        }

        /// <summary>
        /// Sets up the lower grid: layout and read-only defaults, image maps, merging, the category
        /// data map and the mouse/key handlers. The grid is frozen while this runs.
        /// </summary>
        private void formatGridAbwMassnahme()
        {

            // Grid formatieren
            ECFlexGrid grd = grdAbweichungMassnahme;
            grd.BeginUpdate();
            grd.Redraw = false;

            #region FormatManager
            grd.ExtendLastCol = true;
            grd.Styles.Alternate.BackColor = Color.FromArgb(230, 230, 230);

            grd.AllowAddNew = false;
            grd.AllowDelete = false;
            grd.AllowSorting = AllowSortingEnum.None;
            grd.SelectionMode = SelectionModeEnum.Cell;

            // One narrow fixed column stays visible as a row header. Row and column checks in the
            // handlers treat it as out of range.
            grd.Cols.Fixed = 1;

            grd.Cols[0].Width = 5;
            grd.Cols[0].Visible = true;
            #endregion

            // Only the columns in this list stay visible, and every column is first made
            // read-only. Columns that are editable are enabled again individually further down.
            var allowedVisible = new List<string>() { 
                "ImageIndex",
                "FK_AbweichungKategorie",
                "CodeAbweichung", "Abweichung_Text",
                "JaNein",
                "CodeMassnahme", "Massnahme_Text"
            };

            // Spalten ein- und ausblenden
            for (int i = 0; i < grd.Cols.Count; i++)
            {
                if (!allowedVisible.Contains(grd.Cols[i].Name))
                {
                    grd.Cols[i].Visible = false;
                }
                grd.Cols[i].AllowEditing = false;
            }

            // With merging on, adjacent rows with equal values in these columns show as one cell.
            if (doMergeAbweichungsCols)
            {
                grd.AllowMerging = AllowMergingEnum.RestrictCols;
                string[] mergeWithoutAbwKat = 
                    {
                    "FK_AbweichungKategorie",
                    "Code", "CodeAbweichung", "ImageIndex", "Abweichung_Text",
                    "Abweichung_Beschreibung", "Abweichung_TextOriginal",
                    "ID_CheckListeZuAbweichung" // falls doppelte ErgebnisCode auf Checklisteverweisen
                    };

                for (int i = 0; i < mergeWithoutAbwKat.Length; i++)
                {
                    grd.Cols[mergeWithoutAbwKat[i]].AllowMerging = true;
                }
            }

            // JaNein shows only an image, looked up in ergImages by the cell's tristate value. It
            // is wider on tablets to make it easier to tap.
            Column col = grd.Cols["JaNein"];
            col.ImageAndText = false;
            col.ImageMap = this.ergImages;
            col.ImageAlign = ImageAlignEnum.CenterCenter;
            col.Width = isTablet ? 50 : 30;

            col = grd.Cols["NM"];
            // NM shows an icon only for the value 1.
            col.ImageMap = new Dictionary<int, Bitmap>() { { 1, Checklist.um_16x16 } };
            col.ImageAndText = false;
            col.Width = 20;

            col = grd.Cols["ImageIndex"];
            col.Caption = "";
            col.Width = 20;
            col.ImageAndText = false;
            col.ImageAlign = ImageAlignEnum.CenterCenter;
            // ImageIndex maps result codes 0 to 13 to their result icons.
            col.ImageMap = new Dictionary<int, Bitmap>() 
                    { 
                        {0, Checklist.result_offen_16x16  },
                        {1, Checklist.result_temp1_16x16  },
                        {2, Checklist.result_temp2_16x16  },
                        {3, Checklist.result_ja_16x16     },
                        {4, Checklist.result_temp4_16x16  },
                        {5, Checklist.result_nein_16x16   },
                        {6, Checklist.result_temp6_16x16  },
                        {7, Checklist.result_nr_16x16     },
                        {8, Checklist.result_nk_16x16     },
                        {9, Checklist.result_temp9_16x16  },
                        {10,Checklist.result_temp10_16x16  },
                        {11,Checklist.result_temp11_16x16  },
                        {12,Checklist.result_neutr1_16x16  },
                        {13,Checklist.result_neutr2_16x16  } 
                    };

            grd.KeyDown += new KeyEventHandler(grdAbweichungMassnahme_KeyDown);
            grd.MouseDown += new MouseEventHandler(grdAbweichungMassnahme_MouseDown);
            grd.AfterRowColChange += new RangeEventHandler(grdAbweichungMassnahme_AfterRowColChange);
            grd.BeforeEdit += new RowColEventHandler(grdAbweichungMassnahme_BeforeEdit);
            grd.AfterEdit += new RowColEventHandler(grdAbweichungMassnahme_AfterEdit);
            grd.MouseMove += new MouseEventHandler(grdAbweichungMassnahme_MouseMove);

            #region LayoutManager
            col = grd.Cols["FK_AbweichungKategorie"];
            if (col != null)
            {
                col.TextAlign = TextAlignEnum.LeftCenter;
                col.Visible = true;
                col.Width = 100;
                col.AllowEditing = false;

                // The category column stores PK_ST but displays Bezeichnung through this map. The
                // ordered table keeps the helper list's order.
                List<STEintrag> l = InspectionOrder.GetHilfsDatenLeer("STAbweichungKategorie");
                OrderedHashtable ht = new OrderedHashtable();
                foreach (var h in l)
                {
                    ht.Add(h.PK_ST, h.Bezeichnung);
                }

                col.DataMap = ht;
            }

            col = grd.Cols["CodeAbweichung"];
            col.TextAlign = TextAlignEnum.LeftCenter;
            col.Visible = true;
            col.Width = 50;

            // The text columns wrap and show an image at the bottom right. That 20-pixel corner is
            // where the MouseDown handler opens the description editor.
            col = grd.Cols["Abweichung_Text"];
            col.AllowEditing = true;
            col.TextAlign = TextAlignEnum.LeftCenter;
            col.Width = 200;
            col.Style.WordWrap = true;
            col.ImageAndText = true;
            col.ImageAlign = ImageAlignEnum.RightBottom;

            col = grd.Cols["CodeMassnahme"];
            col.Width = 50;
            col.TextAlign = TextAlignEnum.LeftCenter;
            col = grd.Cols["Massnahme_Text"];
            col.AllowEditing = true;
            col.Width = 200;
            col.TextAlign = TextAlignEnum.LeftCenter;
            col.Style.WordWrap = true;
            col.ImageAndText = true;
            col.ImageAlign = ImageAlignEnum.RightBottom;

            // A second pass marks the category, code, image and deviation text columns as
            // mergeable by name.
            for (int i = 0; i < grd.Cols.Count; i++)
            {
                var name = grd.Cols[i].Name;
                if (name == "FK_AbweichungKategorie"
                    || name == "Code" || name == "CodeAbweichung"
                    || name == "ImageIndex" || name == "Abweichung_Text"
                    || name == "Abweichung_Beschreibung")
                {
                    grd.Cols[i].AllowMerging = true;
                }
            }
            #endregion

            grd.Redraw = true;
            grd.EndUpdate();
        }

        /// <summary>
        /// Toggles JaNein for one deviation/measure row: False or FalsePlus becomes True, and any
        /// other value becomes False. Nothing happens without write access or when the measure or
        /// the deviation is locked.
        /// </summary>
        private void setAbwMassnJaNein(Guid pk_AbwMass)
        {
            if (!canWrite) { return; }

            DataRow dr = objKonZertCheckliste.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows.Find(pk_AbwMass);

            bool isMassnLocked = (bool)dr["MassnahmeLocked"];
            bool isAbwLocked = (bool)dr["AbweichungLocked"];

            if (!isMassnLocked && !isAbwLocked && dr != null)
            {
                int jn = (int)dr["JaNein"];
                if (jn == (int)AbwMassnahmeTristate.False || jn == (int)AbwMassnahmeTristate.FalsePlus)
                {
                    jn = (int)AbwMassnahmeTristate.True;
                }
                else
                {
                    jn = (int)AbwMassnahmeTristate.False;
                }

                // Rows that are not Frei require the checklist answer to match the row's result,
                // FK_StKontrollErgebnis. If it does not match, IsEqualChecklistResult supplies the
                // tree node and result column. The checklist answer is then changed first, and the
                // toggle is applied only if that change ran through.
                int pkAntw = (int)dr["FK_StKontrollErgebnis"];
                Guid dummyPkTree;
                string errPfx;
                bool doPostTrueCheck = false;

                if (!(bool)dr["Frei"] && !objKonZertCheckliste.IsEqualChecklistResult(pkAntw, out dummyPkTree, out errPfx))
                {
                    // When either out value is empty, doPostTrueCheck stays false and JaNein is
                    // not changed.
                    if (dummyPkTree != System.Guid.Empty && !string.IsNullOrEmpty(errPfx))
                    {
                        doPostTrueCheck = setErgebnisKontrolleCheckliste(dummyPkTree, errPfx, dr["Code"].ToString()).ExecutedOK;
                    }
                }
                else
                {
                    // Rows that are Frei, or whose checklist answer already matches, toggle
                    // directly.
                    doPostTrueCheck = true;
                }

                if (doPostTrueCheck)
                {
                    // The new value goes into the data row, and the grid style is refreshed from
                    // the data.
                    dr["JaNein"] = jn;
                    RefreshGridAbwMassnahmeStyle();
                }
            }
        }

        /// <summary>
        /// The space bar toggles JaNein only in the JaNein column, with write access, and when the
        /// selected checklist row is active. Cells in fixed rows or columns are ignored.
        /// </summary>
        private void grdAbweichungMassnahme_KeyDown(object sender, KeyEventArgs e)
        {
            C1.Win.C1FlexGrid.C1FlexGrid grd = (C1.Win.C1FlexGrid.C1FlexGrid)sender;
            int row = grd.Row;
            int col = grd.Col;

            if (row < grd.Rows.Fixed || col < grd.Cols.Fixed) { return; }

            string colName = grd.Cols[col].Name;

            switch (e.KeyCode)
            {
                case Keys.Space:
                    if (colName == "JaNein" && canWrite && aktivCMWF)
                    {
                        setAbwMassnJaNein((Guid)grd[row, "PK_KontrolleCheckListeZuAbweichungMassnahme"]);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Open popups are closed first. The hit cell comes from MouseRow/MouseCol, not from the
        /// current selection.
        /// </summary>
        private void grdAbweichungMassnahme_MouseDown(object sender, MouseEventArgs e)
        {
            // ggf. offene Fenster schließen
            EnsurePopupWindowsClosed();

            C1.Win.C1FlexGrid.C1FlexGrid grd = (C1.Win.C1FlexGrid.C1FlexGrid)sender;
            int row = grd.MouseRow;
            int col = grd.MouseCol;

            if (row < grd.Rows.Fixed || col < grd.Cols.Fixed) { return; }

            int x = e.X;
            int y = e.Y;

            Guid pkAbwMass = (Guid)grd[row, "PK_KontrolleCheckListeZuAbweichungMassnahme"];

            string colName = grd.Cols[col].Name;
            switch (colName)
            {
                // A click on JaNein toggles the value under the same conditions as the space bar.
                case "JaNein":
                    if (canWrite && aktivCMWF)
                    {
                        setAbwMassnJaNein(pkAbwMass);
                    }
                    break;

                case "Massnahme_Text":
                    // Beschreibungs-Editieren des Textes anspringen
                    if (grd.GetCellRect(row, col).Right - 20 < x && grd.GetCellRect(row, col).Bottom - 20 < y)
                    {
                        ShowBeschreibungFenster(e, pkAbwMass,
                            "Massnahme_Text", "MassnahmeBeschreibung", null);
                    }
                    break;

                case "Abweichung_Text":
                    // Beschreibungs-Editieren des Textes anspringen
                    if (grd.GetCellRect(row, col).Right - 20 < x && grd.GetCellRect(row, col).Bottom - 20 < y)
                    {
                        // The deviation text uses the same corner rule but also passes Referenz,
                        // unlike the measure text.
                        ShowBeschreibungFenster(e, pkAbwMass,
                            "Abweichung_Text", "Abweichung_Beschreibung", "Referenz");
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
