/*
 * Writes user edits from the detail controls into the currently selected corrective-measure row of
 * grdAbweichungMassnahme, which each write handler fetches anew through getCurrentAbwMassnahmeRow.
 * Each handler that writes to that row does nothing unless abwMassnahmeEnabled is set, and blank
 * input is stored as DBNull. The same partial class persists the RTF zoom, dock layout and font
 * level, and scales fonts across both grids, raising FontSizeChagned afterwards. Toolbar actions
 * create, paste, edit or delete deadlines; when a measure row is involved, a shared tail rebuilds
 * the measure table and restyles the grid, as the navigation buttons also do.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Modules.InspectionOrder.Classes;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinTabControl;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Checkliste;
using ValnoVio.eCInterfaces.Controls;
using ValnoVio.Shared;
using ValnoVio.Shared.Checkliste;
using Infragistics.Win.UltraWinDock;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline;
using System.Collections.Generic;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages {
    public partial class KonZertChecklistPage : InspectionPageBase, IHandleCustomSettings, IFontSizeChange {

        /// <summary>
        /// Cancelling keeps focus in the box while non-empty text fails decimal.TryParse under the
        /// current culture; empty text passes and is stored as DBNull by the Validated handler.
        /// </summary>
        private void txtAbweichungMassnahme_Frist_Validating(object sender, CancelEventArgs e) {
            if (abwMassnahmeEnabled) {
                string fristText = ((TextBox)sender).Text;
                decimal resultDecimal;
                if (!string.IsNullOrEmpty(fristText) && !decimal.TryParse(fristText, out resultDecimal))
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Parses again because Validating stores nothing: "14" becomes 14m in Frist, while empty
        /// or unparsable text becomes DBNull.
        /// </summary>
        private void txtAbweichungMassnahme_Frist_Validated(object sender, EventArgs e) {
            if (abwMassnahmeEnabled) {
                DataRow massnahmeRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                if (massnahmeRow != null) {
                    string fristText = ((TextBox)sender).Text;
                    decimal resultDecimal;
                    massnahmeRow["Frist"] = !string.IsNullOrEmpty(fristText) && decimal.TryParse(fristText, out resultDecimal) ? (object)resultDecimal : DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Shared combo writer: a null SelectedValue leaves the column untouched, while a value
        /// that CompareEx.IsNull treats as null is stored as DBNull. Returns null when editing is
        /// disabled or no row is current.
        /// </summary>
        private DataRow abwMassnahmeCombo(object sender, string colName) {
            DataRow massnahmeRow = null;
            if (abwMassnahmeEnabled) {
                massnahmeRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                if (massnahmeRow != null && ((ComboBox)sender).SelectedValue != null) {
                    var delegateKontrol = ((ComboBox)sender).SelectedValue;
                    massnahmeRow[colName] = CompareEx.IsNull(delegateKontrol) ? DBNull.Value : delegateKontrol;
                }
            }
            return massnahmeRow;
        }

        /// <summary>
        /// A cleared picker gives a null ValueOrNull, which the null-coalescing operator turns into
        /// DBNull for MaxDatum.
        /// </summary>
        private void dtpAbweichungMassnahme_MaxDatum_Validated(object sender, EventArgs e) {

            if (abwMassnahmeEnabled) {
                DataRow massnahmeRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                if (massnahmeRow != null)
                    massnahmeRow["MaxDatum"] = (object)((NullableDateTimePicker)sender).ValueOrNull ?? DBNull.Value;
            }
        }

        /// <summary>
        /// Unlike the Frist check, this runs even while abwMassnahmeEnabled is false, so unparsable
        /// points are rejected in every mode.
        /// </summary>
        private void txtAbweichungMassnahme_Punkte_Validating(object sender, CancelEventArgs e) {
            string punkteText = ((TextBox)sender).Text;
            decimal resultDecimal;
            if (!string.IsNullOrEmpty(punkteText) && !decimal.TryParse(punkteText, out resultDecimal))
                e.Cancel = true;

        }

        /// <summary>
        /// Same parse rule as Frist: a decimal goes into Punkte, and empty or unparsable text
        /// becomes DBNull.
        /// </summary>
        private void txtAbweichungMassnahme_Punkte_Validated(object sender, EventArgs e) {
            if (abwMassnahmeEnabled) {
                DataRow massnahmeRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                if (massnahmeRow != null) {
                    string punkteText = ((TextBox)sender).Text;
                    decimal resultDecimal;
                    massnahmeRow["Punkte"] = !string.IsNullOrEmpty(punkteText) && decimal.TryParse(punkteText, out resultDecimal) ? (object)resultDecimal : DBNull.Value;
                }
            }
        }

        private void txtAbweichungMassnahme_AnmerkungM_Validated(object sender, EventArgs e) {
            setMassnahmeFieldFromTextBox(sender, "AnmerkungM");
        }

        /// <summary>
        /// Whitespace-only text counts as blank and becomes DBNull; any other text is stored as
        /// typed, without trimming.
        /// </summary>
        private void setMassnahmeFieldFromTextBox(object sender, string colName) {
            if (abwMassnahmeEnabled) {
                string valStr = ((TextBox)sender).Text;
                DataRow massnahmeRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                if (massnahmeRow != null) {
                    massnahmeRow[colName] = !string.IsNullOrWhiteSpace(valStr) ? (object)valStr : DBNull.Value;
                }
            }
        }


        /// <summary>
        /// Toggling repetition lets ChecklistenDaten.SetMassnahmeWiederholung compute the new
        /// points and sanction level for the row; the detail controls are then assigned only where
        /// they differ from the returned values.
        /// </summary>
        private void chkAbweichungMassnahme_Wiederholung_Click(object sender, EventArgs e) {
            if (abwMassnahmeEnabled) {
                DataRow massnahmeRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                if (massnahmeRow != null) {
                    // MergeGruppe must hold a bool, because the direct cast accepts no DBNull.
                    bool merg = (bool)massnahmeRow["MergeGruppe"];
                    bool wiederholung = ((CheckBox)sender).Checked;
                    object newPunkte;
                    object newSanktion;
                    ChecklistenDaten.SetMassnahmeWiederholung(massnahmeRow, wiederholung, out newPunkte, out newSanktion);

                    if (txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text != newPunkte.ToString())
                        txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text = newPunkte.ToString();

                    if (cmbSanktionsStufe_Stufe.SelectedValue != newSanktion)
                        cmbSanktionsStufe_Stufe.SelectedValue = newSanktion;

                    // Sonderfall: Massnahme handelt es sich um einen Massnahme-Gruppen-Replikator,
                    // dann müssen die Werte der anderen Mitglieder auf passend angepasst werden.
                    if (merg) {
                        // FK_KCLM_Arr holds pipe-separated primary keys of the group members;
                        // "a|b|" yields two keys, because empty entries are dropped. Each member
                        // gets the same repetition flag, and its output values overwrite the
                        // locals without being shown.
                        string[] memberMassnKCZ = massnahmeRow["FK_KCLM_Arr"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        for (int ix = 0; ix < memberMassnKCZ.Length; ix++) {
                            DataRow mmRow = massnahmeRow.Table.Rows.Find(memberMassnKCZ[ix]);
                            ChecklistenDaten.SetMassnahmeWiederholung(mmRow, wiederholung, out newPunkte, out newSanktion);
                        }


                        // Reloads the detail controls from the replicator row once all members are
                        // updated.
                        SetToAbwMassnahme(massnahmeRow);
                    }

                }
            }
        }

        /// <summary>
        /// SelectionChangeCommitted fires only for user changes, so the selected function key
        /// reaches FK_Funktion only on an explicit pick.
        /// </summary>
        private void cmbKontrollbegleitung_Bezeichnung_SelectionChangeCommitted(object sender, EventArgs e) {
            DataRow massnahmeRow = abwMassnahmeCombo(sender, "FK_Funktion");
        }

        private void txtAbweichungMassnahme_MassnahmeBeschreibung_Validated(object sender, EventArgs e) {
            setMassnahmeFieldFromTextBox(sender, "MassnahmeBeschreibung");
        }

        private void txtAbweichungMassnahme_KCAmGrund_Validated(object sender, EventArgs e) {
            setMassnahmeFieldFromTextBox(sender, "Begruendung");
        }

        private void TxtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode_Validated(object sender, EventArgs e) {
            setMassnahmeFieldFromTextBox(sender, "Erfuellungsmethode");
        }

        /// <summary>
        /// Each navigation button moves cntNav first and then reapplies the measure-grid styling
        /// for the newly shown position.
        /// </summary>
        private void btnNavStart_Click(object sender, EventArgs e) {
            cntNav.NavigationStart();
            RefreshGridAbwMassnahmeStyle();
        }

        private void btnNavBack_Click(object sender, EventArgs e) {
            cntNav.NavigationBack();
            RefreshGridAbwMassnahmeStyle();
        }

        private void btnNavNext_Click(object sender, EventArgs e) {
            cntNav.NavigationNext();
            RefreshGridAbwMassnahmeStyle();
        }

        private void btnNavEnd_Click(object sender, EventArgs e) {
            cntNav.NavigationEnd();
            RefreshGridAbwMassnahmeStyle();
        }

        #region IHandleCustomSettings Members

        /// <summary>
        /// The zoom falls back to its current value. The dock layout XML is only kept in
        /// dockMgrSettingsXml here. int.MinValue marks a missing FontLevel, so fonts are rescaled
        /// only when a level was saved.
        /// </summary>
        public void LoadCustomSettings(SettingsHolder setting) {
            m_multiLineKontrolleCheckliste.ZoomFactor = setting.GetSetting("RTFZoomFaktor", m_multiLineKontrolleCheckliste.ZoomFactor);
            dockMgrSettingsXml = setting.GetSetting<string>("DockMgr1", "");
            if (setting.GetSetting<int>("FontLevel", int.MinValue) != int.MinValue) {
                setFontLevel(setting.GetSetting<int>("FontLevel", this.FontLevel));
            }
        }

        /// <summary>
        /// Saves the three values that LoadCustomSettings reads back, under the same keys.
        /// </summary>
        public void SaveCustomSettings(SettingsHolder setting) {
            setting.SetSetting("RTFZoomFaktor", m_multiLineKontrolleCheckliste.ZoomFactor);

            using (var ms = new MemoryStream()) {
                DockMgr1.SaveAsXML(ms);
                // Writing leaves the stream at its end, so without rewinding, ReadToEnd would
                // return an empty layout.
                ms.Position = 0;
                using (var sr = new StreamReader(ms)) {
                    setting.SetSetting<string>("DockMgr1", sr.ReadToEnd());
                }
            }

            setting.SetSetting<int>("FontLevel", this.FontLevel);
        }

        #endregion

        #region IFontSizeChange Members

        /// <summary>
        /// Raised at the end of setFontLevel with the new percentage and both step limits.
        /// </summary>
        public event EventHandler<FontSizeChangedEventArgs> FontSizeChagned;

        /// <summary>
        /// Copying the delegate to a local guards against the last subscriber leaving between the
        /// null check and the call.
        /// </summary>
        protected virtual void OnFontSizeChagned(FontSizeChangedEventArgs e) {
            EventHandler<FontSizeChangedEventArgs> handler = this.FontSizeChagned;
            if(handler != null) {
                handler(this, e);
            }
        }

        public int FontLevel { get; private set; }

        public int FontMaxLevel { get; private set; }

        public int FontMinLevel { get; private set; }

        public int FontStepInProzent { get; private set; }

        /// <summary>
        /// Level 2 with a 10 percent step gives 120; level -1 gives 90.
        /// </summary>
        public int FontProzent {
            get {
                return 100 + (this.FontLevel * this.FontStepInProzent);
            }
        }

        /// <summary>
        /// IncreaseFont and DecreaseFont use these bounds; setFontLevel itself accepts any level,
        /// including one restored by LoadCustomSettings.
        /// </summary>
        public bool CanIncrease() {
            return this.FontLevel < this.FontMaxLevel;
        }

        public bool CanDecrease() {
            return this.FontLevel > this.FontMinLevel;
        }

        public void IncreaseFont() {
            if(this.CanIncrease()) {
                setFontLevel(this.FontLevel + 1);
            }
        }

        public void DecreaseFont() {
            if(this.CanDecrease()) {
                setFontLevel(this.FontLevel - 1);
            }
        }

        /// <summary>
        /// Rescales both grids from FontDefault and the level, resizes header rows, autosizes
        /// checklist rows and notifies listeners.
        /// </summary>
        private void setFontLevel(int fontLevel) {
            this.FontLevel = fontLevel;

            // The scaled size is rounded to one decimal: 9pt at 110 percent gives 9.9pt. Family,
            // style and unit come from FontDefault.
            var font = new Font(this.FontDefault.FontFamily, (float)Math.Round((decimal)(this.FontDefault.Size * (this.FontProzent / 100f)), 1), this.FontDefault.Style, this.FontDefault.Unit);
            var h = grdAbweichungMassnahme.Rows[0].Height;
            // Row 0 of each grid, which must exist, gets the font height plus 5 pixels.
            grdAbweichungMassnahme.Rows[0].Height = font.Height + 5;
            grdKontrolleCheckliste.Rows[0].Height = font.Height + 5;

            // Each cell style keeps its own family and style and only takes the new size, so bold
            // or italic styles stay distinct.
            for(int i = 0; i < grdKontrolleCheckliste.Styles.Count; i++) {
                var cellStyle = grdKontrolleCheckliste.Styles[i];
                var f = cellStyle.Font;
                cellStyle.Font = new Font(f.FontFamily, font.Size, f.Style);
            }

            // IndexOf returns -1 for a missing column. Rows from 1 to the last are autosized
            // across question text to Comment2 only when all three columns exist beyond column 0,
            // with hidden cells ignored.
            int fragetextCol = grdKontrolleCheckliste.Cols.IndexOf("KontrollCheckliste_Text");
            int columnAnmerkung = grdKontrolleCheckliste.Cols.IndexOf("Anmerkung");
            int columnComment2 = grdKontrolleCheckliste.Cols.IndexOf("Comment2");
            if (fragetextCol > 0 && columnAnmerkung > 0 && columnComment2 > 0)
                grdKontrolleCheckliste.AutoSizeRows(1, fragetextCol, grdKontrolleCheckliste.Rows.Count - 1, (columnComment2 > 0 ? columnComment2 : columnAnmerkung), 3, AutoSizeFlags.IgnoreHidden);

            // The grid Font is set as well as every cell style.
            grdKontrolleCheckliste.Font = font;
            grdAbweichungMassnahme.Font = font;

            for(int i = 0; i < grdAbweichungMassnahme.Styles.Count; i++) {
                var cellStyle = grdAbweichungMassnahme.Styles[i];
                var f = cellStyle.Font;
                cellStyle.Font = new Font(f.FontFamily, font.Size, f.Style);
            }
            // Passing CanIncrease and CanDecrease lets listeners enable or disable their step
            // controls without querying back.
            this.OnFontSizeChagned(new FontSizeChangedEventArgs(this, this.FontProzent, this.CanIncrease(), this.CanDecrease()));
        }

        #endregion

        /// <summary>
        /// Reads the tree node and checklist key of the current checklist row, runs the clicked
        /// action, and when that action leaves newMassnRow set, rebuilds and restyles the measure
        /// list.
        /// </summary>
        private void tooKontrolleChecklisteFristen_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
            var currentNodeGuid = Ecert.Onsite.Core.Utils.GuidFromValue(grdKontrolleCheckliste[grdKontrolleCheckliste.Row, "PK_Tree"]);
            var currentKCZKPK = Ecert.Onsite.Core.Utils.GuidFromValue(grdKontrolleCheckliste[grdKontrolleCheckliste.Row, "PK_KontrolleCheckliste"]);

            var treeNode = objKonZertCheckliste.KontrolleChecklisteTree.find(currentNodeGuid);

            var currentKontrollGuid = treeNode.FK_Kontrolle;
            var currentKontrollRow = objKonZertCheckliste.Storage.Dt_Kontrolle.Rows.Find(currentKontrollGuid);

            DataRow newMassnRow = null;
            DataRow dr_KCZMassn = null;
            switch(e.ClickedItem.Name) {
                // Nothing is created unless the node allows global corrective actions.
                case "tbbKontrolleChecklisteFristen_NewFrist": {
                        if(treeNode.AllowGlobalCorrectiveActions) {
                            if(treeNode.KnotenTyp == LeitfadenKnotenType.Leitfadenobjekt) {
                                // One comb guid shared by every child deadline groups them as a
                                // single execution; newMassnRow ends up holding the last row
                                // created.
                                var execGr = GuidEx.NewCombGuid();

                                for(int loopInner = 0; loopInner < treeNode.Count; loopInner++) {
                                    if(treeNode[loopInner].AllowGlobalCorrectiveActions) {
                                        newMassnRow = objKonZertCheckliste.CreateFrist(treeNode[loopInner].FK_Kontrolle, (Guid)treeNode[loopInner].Data["PK_KontrolleCheckliste"], default(KontrollModusEnum), out dr_KCZMassn, execGr);
                                    }
                                }
                            } else {
                                // A node that is not a Leitfadenobjekt gets one deadline for its
                                // own control and checklist row.
                                newMassnRow = objKonZertCheckliste.CreateFrist(currentKontrollGuid, currentKCZKPK, default(KontrollModusEnum), out dr_KCZMassn);
                            }
                        }
                    };
                    break;
                // Works only with a non-empty clipboard and a confirmed dialog.
                case "tbbKontrolleChecklisteFristen_PasteFrist": {
                        if(!InMemoryClipboard.SanktionUndFristenManagementClipboard.IsEmpty) {
                            using(var frmClip = new frmSanktionUndFristenManagementClipboard()) {
                                if(frmClip.ShowDialog(this) == DialogResult.OK) {
                                    var selectedRows = InMemoryClipboard.SanktionUndFristenManagementClipboard.GetSelectedClipboardRows(InMemoryClipboard.SanktionUndFristenManagementClipboard.ClipboardDataSet.Tables[0]);
                                    // Returning here also skips the refresh at the end of the
                                    // method.
                                    if(selectedRows.Length == 0)
                                        return;

                                    ImportFristRows(selectedRows);

                                    // newMassnRow stays null on paste, so the detail controls are
                                    // reloaded here and the shared refresh below does not run.
                                    SetToAbwMassnahme(getCurrentAbwMassnahmeRow(grdAbweichungMassnahme));
                                }
                            }
                        }
                    };
                    break;
                // Works only for rows flagged Fristen, with false as the fallback. The deadline is
                // found by matching its FK_ID to the measure's primary key among all deadlines,
                // inactive ones included.
                case "tbbKontrolleChecklisteFristen_EditFrist": {
                        newMassnRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                        if(newMassnRow != null && newMassnRow.FieldI<bool>("Fristen", false)) {
                            var pk_Massn = newMassnRow.Field<Guid>("PK_KontrollechecklisteZuAbweichungMassnahme");
                            var frist = SanktionsUndFristenNanagementList.BuildFristen(InspectionOrder, aktivOnly: false).Find(frist2 => ConvertEx.GuidFromValue(frist2.FK_ID) == pk_Massn);

                            if(frist != null) {

                                // A non-editable order opens the dialog read-only and skips Save
                                // afterwards.
                                if(!InspectionOrder.CanEdit) {
                                    frist._IsReadOnly = true;
                                }

                                using(var frmDetail = new SanctionDeadlineDetailPage(InspectionOrder, frist, new List<SanktionUndFristenManagement>() { frist })) {
                                    var runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
                                    runtimeService.ShowAsModalDialog(frmDetail);

                                    if(InspectionOrder.CanEdit) {
                                        frist.Save();
                                    }
                                }
                            }
                        }
                    }
                    break;
                // Deletion also requires Frei. The deadline object and the measure row are both
                // deleted, and the row then appears as Deleted to the tail below.
                case "tbbKontrolleChecklisteFristen_DeleteFrist": {
                        newMassnRow = getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                        if(newMassnRow != null && newMassnRow.FieldI<bool>("Fristen", false) && newMassnRow.Field<bool>("Frei")) {
                            var pk_Massn = newMassnRow.Field<Guid>("PK_KontrollechecklisteZuAbweichungMassnahme");
                            var frist = SanktionsUndFristenNanagementList.BuildFristen(InspectionOrder, aktivOnly: false).Find(frist2 => ConvertEx.GuidFromValue(frist2.FK_ID) == pk_Massn);
                            if(frist != null) {
                                frist.Delete();
                                newMassnRow.Delete();
                            }
                        };
                    };
                    break;
            }


            // Shared tail: rebuilds the measure table for the current node and hides rows whose
            // __RowStatus is 3.
            if(newMassnRow != null) {
                var dt_KZCM = objKonZertCheckliste.SetToAbweichungMassnahme(currentNodeGuid, false, false);

                // An existing filter is combined with AND: "A = 1" becomes "(A = 1) and
                // __RowStatus <> 3".
                if(string.IsNullOrEmpty(dt_KZCM.DefaultView.RowFilter))
                    dt_KZCM.DefaultView.RowFilter = "__RowStatus <> 3";
                else
                    dt_KZCM.DefaultView.RowFilter = string.Format("({0}) and __RowStatus <> 3", dt_KZCM.DefaultView.RowFilter);

                // A deleted row can no longer be read, so only surviving rows are loaded into the
                // detail controls.
                if (newMassnRow.RowState != DataRowState.Deleted)
                    SetToAbwMassnahme(newMassnRow);

                RefreshGridAbwMassnahmeStyle();
            }
        }

        /// <summary>
        /// cntNav is disposed and nulled whatever the disposing flag is; the designer components
        /// are disposed only on explicit disposal, before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(cntNav != null) {
                cntNav.Dispose();
                cntNav = null;
            }

            if(disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

    }
}
