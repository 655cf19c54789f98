/*
 * Sets up the checklist page's localization, its dock layout and the checkpoint grid, and handles
 * events from the navigation control cntNav. RefreshCheckliste rebuilds the checklist data and
 * filter through objKonZertCheckliste and cntNav when needed, clears the findings/measures grid
 * when the tree grid has no data rows, and can restore the previously selected tree node. Localize
 * loads a LocalizedObject per key from ILocalizationService and applies it to panels, grids and
 * cntNav. ResetLayout reloads DockMgr1 from the stored default XML and then lets
 * TranslateDockPanels set captions and close hidden panes. PrepareGridKontrolleCheckliste builds
 * the named columns of grdKontrolleCheckliste, subscribes its editing and mouse handlers, and
 * creates the cell styles kept in fields.
 */
#region Using directives

using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using C1.Win.C1FlexGrid;

using ValnoVio.Shared.Checkliste;
using ValnoVio.eCInterfaces.Controls;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Infragistics.Win.UltraWinDock;

#endregion

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public partial class KonZertChecklistPage : InspectionPageBase, Ecert.Onsite.UI.IHandleCustomSettings, IFontSizeChange
    {
        /// <summary>
        /// saveSelection keeps the current tree node across the refresh. forceResetData rebuilds
        /// the data even when CheckNichtKontrolliert returns false.
        /// </summary>
        public void RefreshCheckliste(bool saveSelection = false, bool forceResetData = false)
        {
            Guid sel = Guid.Empty;
            if (saveSelection)
            {
                // The key must be read before ResetData and InitFilterData replace the filter
                // data; afterwards the old node key is no longer available.
                sel = objKonZertCheckliste.FilterData.PK_Tree;
            }
            // A rebuild runs ResetData, then creates fresh filter data with InitFilterData and
            // passes it to cntNav, so the navigation tree and the checklist use the same reset
            // filter.
            if (objKonZertCheckliste.CheckNichtKontrolliert() || forceResetData)
            {
                objKonZertCheckliste.ResetData();
                // die Checkliste wird komplett neu aufgebaut und alle FilterDaten zurückgesetzt
                KonZertChecklisteFilterData filterdata = objKonZertCheckliste.InitFilterData();
                cntNav.ApplyfilterData(filterdata);
            }
            // Rows.Fixed counts the header rows, so Count <= Fixed means no data rows. Example:
            // with Fixed = 1, a tree grid with Count 1 is empty, and a findings grid with Count 3
            // still holds two rows, so the findings list is cleared.
            if (grdKontrolleCheckliste.Rows.Count <= grdKontrolleCheckliste.Rows.Fixed && grdAbweichungMassnahme.Rows.Count > grdAbweichungMassnahme.Rows.Fixed) //Es gibt im Baum keine anklickenden Elemente aber die Liste der Feststellung/Massnahme enthält Elemente
            {
                // Die Liste der Feststellung/Massnahme soll auf leer gesetzt werden, da im Baum kein entsprechender Knoten mehr vorhanden ist
                Guid emptyGuid = Guid.Empty;
                // Calling with Guid.Empty clears the findings/measures list so it no longer shows
                // entries for a node that is gone from the tree.
                setToKontrolleCheckliste(emptyGuid, false, false, true);
            }

            // Restoring runs only when a node key was captured. SelectNode marks the node in the
            // tree and HandleSelect then runs the selection handling for it, in that order.
            if (saveSelection && sel != Guid.Empty)
            {
                cntNav.SelectNode(sel);
                cntNav.HandleSelect(sel);
            }
            // The findings/measures grid style is refreshed on every path, including when nothing
            // was reset.
            RefreshGridAbwMassnahmeStyle();
        }

        /// <summary>
        /// Each section loads the LocalizedObject for one key and applies it to a panel or control.
        /// The two grids are handled by the helper methods below, and cntNav localizes its own
        /// texts last.
        /// </summary>
        public override void Localize()
        {
            // KontrolleCheckListeZuAbweichungMassnahme
            // Abschnitt: detaillierte Übersicht
            ILocalizationService locales = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject localize = locales.GetObject("KontrolleCheckListeZuAbweichungMassnahme");
            LocalizationHelper.Localize(PnlMassnahmenDetail, localize);

            // KontrolleCheckliste
            // Abschnitt: Feststellung/Massnahme
            localize = locales.GetObject("KontrolleCheckListe");
            LocalizationHelper.Localize(pnlAbweichungMassnahme, localize);

            // KontrolleCheckliste
            // Massnahmenbegruendung
            localize = locales.GetObject("KontrolleCheckListe");
            LocalizationHelper.Localize(PnlMassnahmenBegruendung, localize);

            // KontrolleCheckListe
            localize = locales.GetObject("KontrolleCheckListe");
            LocalizationHelper.Localize(PnlMassnahmenBegruendung, localize);

            // KontrolleChecklisteFristen
            // Fristen zum Baum
            localize = locales.GetObject("KontrolleChecklisteFristen");
            LocalizationHelper.Localize(tooKontrolleChecklisteFristen, localize);

            // KontrolleCheckliste
            LocalizeKontrolleCheckliste();

            // KontrolleCheckListeZuAbweichungMassnahme
            LocalizeKontrolleChecklisteAbweichungMassnahme();

            // Modulename, Pagelabels etc.
            cntNav.Localize();
        }

        private void LocalizeKontrolleCheckliste()
        {
            ILocalizationService locales = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject localize;
            localize = locales.GetObject("KontrolleCheckListeGruppe");
            // Applies the texts of the KontrolleCheckListeGruppe object to the checkpoint grid.
            LocalizationHelper.Localize(grdKontrolleCheckliste, localize);
        }

        private void LocalizeKontrolleChecklisteAbweichungMassnahme()
        {
            ILocalizationService locales = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject localize = locales.GetObject("AbweichungMassnahme");

            // Six name pairs are passed to LocalizationHelper so that entries whose names differ
            // from the localization attributes can be matched, for example AbweichungText with
            // Abweichung_Text.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add("Selected", "JaNein");
            dict.Add("AbweichungCode", "CodeAbweichung");
            dict.Add("AbweichungText", "Abweichung_Text");
            dict.Add("MassnahmeCode", "CodeMassnahme");
            dict.Add("MassnahmeText", "Massnahme_Text");
            dict.Add("FK_AbweichungKategorie", "AbweichungKategorie");

            LocalizationHelper.Localize(grdAbweichungMassnahme, localize, dict);

            // The enabled flags for the two text attributes come from the same LocalizedObject and
            // are stored in fields for use outside this method.
            m_Abweichung_TextRechteEnabled = localize.GetEnabled("Abweichung_Text");
            m_Massnahme_TextRechteEnabled = localize.GetEnabled("Massnahme_Text");
        }

        /// <summary>
        /// Builds key/text pairs from the PK_ST and Bezeichnung columns. Select() without a filter
        /// returns all rows. With includeEmpty, a first entry with key DBNull.Value and text "---"
        /// is added so that "no value" can be chosen. Example: two rows with includeEmpty true give
        /// three entries, and the first has the DBNull key.
        /// </summary>
        private List<KeyValuePair<object, string>> GetSTDataSource(DataTable dtSt, bool includeEmpty)
        {
            List<KeyValuePair<object, string>> result = new List<KeyValuePair<object, string>>();
            if (includeEmpty)
            {
                result.Add(new KeyValuePair<object, string>(DBNull.Value, "---"));
            }
            foreach (DataRow dr in dtSt.Select())
            {
                result.Add(new KeyValuePair<object, string>(dr["PK_ST"], dr["Bezeichnung"].ToString()));
            }
            return result;
        }

        private void AfterMultiLineTextChanged(object sender, MultiLineTextEditor.MultiLineEditAcceptEventArgs e)
        {
        }

        /// <summary>
        /// Returns the dock panes to the stored default layout, then applies the page rules: the
        /// detail pane is active, the reason pane shows only when mussBegruenden is set, and the
        /// documents pane is removed.
        /// </summary>
        internal void ResetLayout()
        {

            // Layout nach defaultDockMgrXMLSettings zurücksetzen
            if (!string.IsNullOrEmpty(defaultDockMgrXMLSettings))
            {
                // The XML string is written into a memory stream because LoadFromXML reads from a
                // stream.
                using (MemoryStream stream = new MemoryStream())
                {
                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(defaultDockMgrXMLSettings);
                        // Flush moves the buffered characters into the stream, and Position = 0
                        // rewinds it. Without the rewind, LoadFromXML would start reading at the
                        // end of the stream.
                        writer.Flush();
                        stream.Position = 0;
                        DockMgr1.LoadFromXML(stream);
                        // The loaded layout carries its own pane captions, so they are translated
                        // again right after loading.
                        TranslateDockPanels();
                    }
                }
            }

            // Resetting the pane settings and activating the detail pane run even when no default
            // XML is stored.
            DockMgr1.ResetDefaultPaneSettings();
            DockMgr1.PaneFromControl(PnlMassnahmenDetail).Activate();

            // When no reason is required, the reason pane is closed and both its panel and the
            // reason text box are hidden, so it cannot be reached by a tab either.
            if (!mussBegruenden)
            {
                DockMgr1.PaneFromControl(PnlMassnahmenBegruendung).Close(false);
                PnlMassnahmenBegruendung.Visible = false;
                this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Visible = false;
            }

            // Captions are applied once more after the reset, and panes whose attribute is marked
            // invisible are closed.
            TranslateDockPanels();

            // Remove the "Massnahmendokumente" panel.
            DockableControlPane pane = DockMgr1.PaneFromControl(PnlMassnahmenDokumente);
            // The null check covers layouts that have no pane for the documents panel.
            if (pane != null)
            {
                DockMgr1.ControlPanes.Remove(pane);
            }

        }

        /// <summary>
        /// Returns true only if all five panels have a dock pane. The non-short-circuit &amp;=
        /// still translates the remaining panels after one fails.
        /// </summary>
        internal bool TranslateDockPanels()
        {
            bool isOk = true;
            LocalizedObject localize = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrolleCheckListe");
            isOk &= translateDockPanel(pnlAbweichungMassnahme, localize, "AbweichungMassnahme", "Measure");
            isOk &= translateDockPanel(PnlMassnahmenDetail, localize, "Massnahme", "Measure");
            isOk &= translateDockPanel(PnlMassnahmenBeschreibung, localize, "Beschreibung", "Description");
            isOk &= translateDockPanel(PnlMassnahmenBegruendung, localize, "Begruendung", "Reason");
            isOk &= translateDockPanel(PnlErfuellungsmethode, localize, "Erfuellungsmethode", "Objective evidence");
            return isOk;
        }

        /// <summary>
        /// Returns false when the panel has no pane in DockMgr1. Otherwise the localized caption,
        /// or defaultVal as fallback, becomes both the pane text and the tab text. The pane is
        /// closed when the attribute is not visible, and true is returned in that case too.
        /// </summary>
        private bool translateDockPanel(Panel pnl, LocalizedObject localizedObject, string attrName, string defaultVal)
        {
            DockableControlPane pane = DockMgr1.PaneFromControl(pnl);
            if (pane != null)
            {
                string caption = localizedObject.GetText(attrName, defaultVal);

                pane.Text = caption;
                pane.TextTab = caption;
                if (!localizedObject.GetVisible(attrName))
                {
                    pane.Close();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selektiert in der Liste der Feststellung/Massnahme den Eintrag mit dem übergebenen PK.
        /// </summary>
        private void cntNav_SelectAbweichung(object sender, SelectAbweichungEventArgs e)
        {
            // The search starts after the fixed header rows and compares the string forms of the
            // keys. The first matching row becomes the current row. If nothing matches, the
            // selection stays unchanged.
            for (int i = grdAbweichungMassnahme.Rows.Fixed; i < grdAbweichungMassnahme.Rows.Count; i++)
            {
                if (((grdAbweichungMassnahme[i, "PK_KontrolleChecklisteZuAbweichungMassnahme"]).ToString() == e.PK_KontrolleChecklisteZuAbweichungMassnahme.ToString()))
                {
                    grdAbweichungMassnahme.Row = i;
                    return;
                }
            }
        }

        private void cntNav_ResetWindowLayout(object sender, EventArgs e)
        {
            ResetLayout();
        }

        private void cntNav_BeforeTreeChange(object sender, FilterDataEventArgs e)
        {
        }

        private void cntNav_AfterTreeFilterChanged(object sender, FilterDataEventArgs e)
        {
            // The grid is refilled only when the filtered data and its Data are present. The
            // values of AllResults are passed as an array.
            if (e.NewFilteredData != null && e.NewFilteredData.Data != null)
            {
                FillGridKontrollecheckliste(e.NewFilteredData.Data, e.NewFilteredData.AllResults.Values.ToArray());
            }
        }

        /// <summary>
        /// Builds the columns, tree settings, event subscriptions and styles of the checkpoint
        /// grid. The columns are created by name, and the HistFrist column exists only under a menu
        /// condition, so code that addresses columns must do so by name and not by a fixed index.
        /// </summary>
        private void PrepareGridKontrolleCheckliste()
        {
            C1.Win.C1FlexGrid.C1FlexGrid grid = grdKontrolleCheckliste;

            grid.Styles.Normal.WordWrap = true;
            // Setting Count to 1 drops all existing columns and keeps only column 0, which becomes
            // a 5-pixel strip. Every later Cols.Add appends after it.
            grid.Cols.Count = 1;
            grid.Cols[0].Width = 5;

            // Key and flag columns are kept in the grid but hidden, so their values stay available
            // per row without being shown.
            List<string> hiddenCols = new List<string>() { "PK_Tree", "PK_KontrolleCheckliste", "FK_CheckListe", "FK_KontrolleChecklisteArr", "Art", "Aktiv", "BetragsCheckpunkt" };
            for (int i = 0; i < hiddenCols.Count; i++)
            {
                C1.Win.C1FlexGrid.Column hc = grid.Cols.Add();
                hc.Name = hiddenCols[i];
                hc.Visible = false;
            }

            C1.Win.C1FlexGrid.Column col = grid.Cols.Add();
            col.Name = col.Caption = "Code";
            col.DataType = typeof(string);
            col.AllowEditing = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "KontrollCheckliste_Text";
            col.DataType = typeof(string);
            col.AllowEditing = false;
            col.Width = 250;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Notiz";
            col.AllowEditing = false;
            col.ImageAndText = false;
            col.Width = 20;
            // ImageMap shows the note icon for cell value 1. With ImageAndText off, only the image
            // appears, not the number.
            col.ImageMap = new Dictionary<int, Image>() { { 1, eCert.Resources.Checklist.note_16x16 } };
            col.ImageAlign = ImageAlignEnum.RightBottom;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Referenz";
            col.AllowEditing = false;
            col.ImageAndText = false;
            col.Width = 20;
            col.ImageMap = new Dictionary<int, Image>() { { 1, eCert.Resources.Checklist.note_16x16 } };
            col.ImageAlign = ImageAlignEnum.RightBottom;

            col = grid.Cols.Add();
            col.Name = col.Caption = "CheckListe_Beschreibung";
            col.AllowEditing = false;
            col.DataType = typeof(string);
            col.Visible = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Prioritaet";
            col.AllowEditing = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Kriterienart";
            col.DataType = typeof(string);
            col.AllowEditing = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Level";
            col.AllowEditing = false;
            col.Width = 40;

            col = grid.Cols.Add();
            col.Name = col.Caption = "UM";
            col.ImageMap = new Dictionary<int, Image>() { { 1, eCert.Resources.Checklist.um_16x16 } };
            col.ImageAndText = false;
            col.AllowEditing = false;
            col.AllowMerging = false;
            col.Width = 20;

            col = grid.Cols.Add();
            col.Name = col.Caption = "BetragBetragsCP";
            col.DataType = typeof(decimal);
            col.AllowEditing = true;

            col = grid.Cols.Add();
            col.Name = col.Caption = "FK_WaehrungBetragsCP";
            // The currency column shows and edits values through the dictionary returned by
            // InspectionOrder.GetWaehrungenDict.
            col.DataMap = this.InspectionOrder.GetWaehrungenDict();
            col.AllowEditing = true;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Dokumente";
            col.AllowEditing = false;
            col.ImageAndText = true;
            // Cell values 1 through 19 all map to the attachment icon. ImageAndText is on, so the
            // value text is also shown. Example: a cell value of 3 shows the icon next to "3", and
            // 0 shows no icon.
            Dictionary<int, Image> imageMaps = new Dictionary<int, Image>()
         {
            { 1, eCert.Resources.Checklist.addattachment_16x16 }
         };
            for (int i = 2; i < 20; i++)
            {
                imageMaps.Add(i, eCert.Resources.Checklist.addattachment_16x16);
            }
            col.ImageMap = imageMaps;
            col.Width = 40;
            col.ImageAndText = true;
            col.Caption = "";
            // The header caption is cleared and header row 0 gets the icon instead; the same is
            // done for the columns that follow.
            grid.SetCellImage(0, col.Index, eCert.Resources.Checklist.addattachment_16x16);

            col = grid.Cols.Add();
            col.Name = col.Caption = "HasCustomFieldSet";
            col.Width = 20;
            col.AllowEditing = false;
            col.AllowMerging = false;
            col.ImageAndText = false;
            col.Caption = "";
            grid.SetCellImage(0, col.Index, eCert.Resources.Checklist.customfield_16x16);
            col.ImageMap = new Dictionary<int, Bitmap>() { { 1, eCert.Resources.Checklist.customfield_16x16 } };

            col = grid.Cols.Add();
            col.Name = col.Caption = "Multiplier";
            col.Width = 20;
            col.AllowEditing = false;
            col.AllowMerging = false;
            col.ImageAndText = false;
            col.Caption = "";
            grid.SetCellImage(0, col.Index, eCert.Resources.Checklist.multiplier_16x16);
            col.ImageMap = new Dictionary<int, Bitmap>() { { 1, eCert.Resources.Checklist.multiplier_16x16 } };

            // The HistFrist column is added only when the workflow menu table contains a row with
            // this menu key, so the column count and later column indexes vary.
            if (storage.Dt_KonZertWorkFlowMenu.Select("PK_MenueEintrag= '9323A3D2-B9C5-4FB0-A2C4-9564BCA722EB'").Length > 0)
            {
                col = grid.Cols.Add();
                col.Name = col.Caption = "HistFrist";
                col.Width = 20;
                col.AllowEditing = false;
                col.AllowMerging = false;
                col.ImageAndText = false;
                col.Caption = "";
                grid.SetCellImage(0, col.Index, eCert.Resources.Common.bullet_green_16x16);
                col.ImageMap = new Dictionary<int, Bitmap>() { { 1, eCert.Resources.Common.bullet_green_16x16 } };
            }

            col = grid.Cols.Add();
            col.Name = col.Caption = "ValueText";
            col.AllowEditing = true;
            col.DataType = typeof(string);

            col = grid.Cols.Add();
            col.Name = col.Caption = "hasValueBeschreibung";
            col.AllowEditing = false;
            col.DataType = typeof(int);
            col.ImageAndText = false;
            col.Width = 20;
            col.ImageMap = new Dictionary<int, Image>() { { 1, eCert.Resources.Checklist.note_16x16 } };
            col.ImageAlign = ImageAlignEnum.RightBottom;

            col = grid.Cols.Add();
            col.Name = col.Caption = "ValueBeschreibung";
            col.AllowEditing = false;
            col.DataType = typeof(string);
            col.Visible = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "FK_ValueDataType";
            col.AllowEditing = false;
            col.DataType = typeof(int);
            col.Visible = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "ValueDate";
            col.AllowEditing = true;
            col.DataType = typeof(DateTime);
            col.Visible = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "ValueNumeric";
            col.AllowEditing = true;
            col.DataType = typeof(decimal);
            col.Visible = false;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Comment2";
            col.AllowEditing = true;
            col.DataType = typeof(string);
            col.Width = 250;

            col = grid.Cols.Add();
            col.Name = col.Caption = "Anmerkung";
            col.AllowEditing = true;
            col.DataType = typeof(string);
            col.Width = 250;

            col = grid.Cols.Add();
            col.Name = col.Caption = "AktivCMWF";
            col.AllowEditing = false;
            col.Visible = false;
            col.DataType = typeof(bool);

            //show tree nodes on visible column
            for (int i = 0; i < grid.Cols.Count; i++)
            {
                if (grid.Cols[i].Name != "" && grid.Cols[i].Visible)
                {
                    grid.Tree.Column = i;
                    break;
                }
            }
            grid.Tree.Style = TreeStyleFlags.Lines | TreeStyleFlags.Symbols | TreeStyleFlags.Leaf;

            // Each call adds these subscriptions again, so calling the method twice makes each
            // handler run twice per event.
            grid.AfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.grdKontrolleCheckliste_AfterRowColChange);
            grid.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrolleCheckliste_CellButtonClick);
            grid.KeyDown += new KeyEventHandler(this.grdKontrolleCheckliste_KeyDown);
            grid.MouseDown += new MouseEventHandler(grdKontrolleCheckliste_MouseDown);
            grid.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrolleCheckliste_BeforeEdit);
            grid.StartEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrolleCheckliste_StartEdit);
            grid.SetupEditor += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrolleCheckliste_SetupEditor);
            grid.LeaveEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrolleCheckliste_LeaveEdit);
            grid.ComboDropDown += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrolleChecklisteGruppe_ComboDropDown);
            grid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.grdKontrolleCheckliste_AfterEdit);
            grid.MouseMove += new MouseEventHandler(grdKontrolleCheckliste_MouseMove);
            grid.MouseEnterCell += new C1.Win.C1FlexGrid.RowColEventHandler(grdKontrolleChecklisteGruppe_MouseEnterCell);
            grid.MouseLeaveCell += new C1.Win.C1FlexGrid.RowColEventHandler(grdKontrolleChecklisteGruppe_MouseLeaveCell);
            // The odd-row style gets a light gray background, the merge styles get dark red text,
            // and the folder and group styles get bold fonts on gray backgrounds.
            _cp = grid.Styles.Normal;
            _cpOdd = this.checkStyle(grid, "_CheckpunktStyleOdd", grid.Styles.Alternate);
            this._cpOdd.BackColor = Color.FromArgb(230, 230, 230);
            _cpStyleMerge = this.checkStyle(grid, "_cpStyleMerge", _cp);
            _cpStyleMerge.ForeColor = Color.DarkRed;
            _cpStyleMergeOdd = this.checkStyle(grid, "_cpStyleMergeOdd", _cpOdd);
            _cpStyleMergeOdd.ForeColor = Color.DarkRed;
            _OrdnerStyle = this.checkStyle(grid, "_OrdnerStyle", grid.Styles.Normal);
            _OrdnerStyle.BackColor = Color.LightSlateGray;
            _OrdnerStyle.Font = new Font(grid.Font, FontStyle.Bold);
            _OrdnerStyle.ForeColor = Color.White;
            _GruppeStyle = this.checkStyle(grid, "_GruppeStyle", grid.Styles.Normal);
            _GruppeStyle.BackColor = Color.Gray;
            _GruppeStyle.Font = new Font(grid.Font, FontStyle.Bold);

            // Style fuer Dispositiv
            _cp_Dis = this.checkStyle(grid, "_cp_Dis", _cp);
            _cp_Dis.Font = new Font(_cp_Dis.Font.FontFamily, _cp_Dis.Font.Size, FontStyle.Italic);
            _cp_Dis.ForeColor = Color.Black;
            _cpOdd_Dis = this.checkStyle(grid, "_cpOdd_Dis", _cpOdd);
            _cpOdd_Dis.Font = new Font(_cpOdd_Dis.Font.FontFamily, _cpOdd_Dis.Font.Size, FontStyle.Italic);
            _cpOdd_Dis.ForeColor = Color.Black;
            _cpStyleMerge_Dis = this.checkStyle(grid, "_cpStyleMerge_Dis", _cpStyleMerge);
            _cpStyleMerge_Dis.Font = new Font(_cpStyleMerge_Dis.Font.FontFamily, _cpStyleMerge_Dis.Font.Size, FontStyle.Italic);
            _cpStyleMerge_Dis.ForeColor = Color.Black;
            _cpStyleMergeOdd_Dis = this.checkStyle(grid, "_cpStyleMergeOdd_Dis", _cpStyleMergeOdd);
            _cpStyleMergeOdd_Dis.Font = new Font(_cpStyleMergeOdd_Dis.Font.FontFamily, _cpStyleMergeOdd_Dis.Font.Size, FontStyle.Italic);
            _cpStyleMergeOdd_Dis.ForeColor = Color.Black;
            _OrdnerStyle_Dis = this.checkStyle(grid, "_OrdnerStyle_Dis", _OrdnerStyle);
            _OrdnerStyle_Dis.ForeColor = Color.Black;
            _GruppeStyle_Dis = this.checkStyle(grid, "_GruppeStyle_Dis", _GruppeStyle);
            _GruppeStyle_Dis.ForeColor = Color.Black;
        }
    }
}
