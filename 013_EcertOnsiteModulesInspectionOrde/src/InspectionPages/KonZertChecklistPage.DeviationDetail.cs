/*
 * Loads one deviation-measure row into the detail panel of the checklist page, or clears the panel
 * when no row is selected, and decides which fields are visible, editable or read-only from the
 * row, the write right and the localization switches. For a merged group, each field is compared
 * across the merged rows: matching fields get a green indicator button and stay editable, while
 * differing ones get a red indicator, are locked and are nulled in the current row. Clicking an
 * indicator copies that field from the first merged row back into the current row and unlocks it
 * again. The sanction-stage list is filtered through Dt_SanktionsStufe.DefaultView.RowFilter,
 * which this code and the model combo handler both rewrite. The combo handlers and the Delete-key
 * handler write edits back into the row that the grid cursor selects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Document;
using Ecert.Onsite.UI;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;

using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces.Controls;
using ValnoVio.Shared.Checkliste;


using C1.Win.C1FlexGrid;
using Infragistics.Win.UltraWinGrid;
using eCert.Resources;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
	public partial class KonZertChecklistPage : InspectionPageBase, IHandleCustomSettings, IFontSizeChange
    {
        /// <summary>
        /// Fills and configures every measure control from dr, or blanks them when dr is null, then
        /// applies the merge-group checks if the row is a merged group. The stage filter is cleared
        /// at the start and rebuilt at the end, so the stage combo is only bound again after the
        /// model and stage keys are known.
        /// </summary>
        private void SetToAbwMassnahme(DataRow dr)
        {
            ILocalizationService ls = ServiceManager.Current.GetService<ILocalizationService>();
            // Stays false while the controls are being refilled, so
            // txtAbweichungMassnahme_Frist_KeyDown ignores Delete during this time; the real value
            // is stored again once massnahmeEnabled is known.
            abwMassnahmeEnabled = false;
            bool massnahmeEnabled = false;
            bool isMergeGroup = false;
            // Starts as true so that, with no row, the fulfilment-method box stays read-only
            // whatever the localization allows.
            bool readonlyErfuellungsmethode = true;

            objKonZertCheckliste.Storage.Dt_SanktionsStufe.DefaultView.RowFilter = "";
            Guid existingSModellKey = Guid.Empty;
            Guid existingSStufeKey = Guid.Empty;
            LocalizedObject lo;
            bool st_Enabled = false;

            // Disabled by default and only enabled again inside the row branch, so a null row
            // always leaves the delete button off.
            tbbKontrolleChecklisteFristen_DeleteFrist.Enabled = false;
            if (dr != null)
            {
                object janeinKey = dr["JaNein"];
                isMergeGroup = (bool)dr["MergeGruppe"];
                bool fristen = dr.FieldI<bool>("Fristen", false);
                // A measure counts as active only when JaNein holds the number 1; null or DBNull
                // gives false rather than an exception.
                bool isMassnahme = janeinKey != null && janeinKey != DBNull.Value && Convert.ToInt32(janeinKey) == 1;
                bool massnahmean = false;
                if (objKonZertCheckliste.MassnahmeNode != null)
                {
                    massnahmean = objKonZertCheckliste.MassnahmeNode.Aktiv;
                }
                // All three conditions must hold; with no MassnahmeNode, massnahmean stays false
                // and the whole measure area is disabled.
                massnahmeEnabled = isMassnahme && canWrite && massnahmean;

                lo = ls.GetObject("KontrolleChecklisteFristen");
                // Deleting a deadline needs write access, a free row and a non-empty
                // FK_FristenMassnahmeKey; it is gated by the same localization switch as the edit
                // button.
                tbbKontrolleChecklisteFristen_DeleteFrist.Enabled = this.canWrite && dr.Field<bool>("Frei") && dr.Field<Guid>("FK_FristenMassnahmeKey") != Guid.Empty && lo.GetEnabled("tbbKontrolleChecklisteFristen_EditFrist");
                tbbKontrolleChecklisteFristen_EditFrist.Enabled = fristen && isMassnahme && lo.GetEnabled("tbbKontrolleChecklisteFristen_EditFrist");
                ConvertEx.GuidFromValue(dr["FK_Kontrolle"]);
                this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Checked = (bool)dr["Wiederholung"];
                existingSModellKey = Utils.GuidFromValue(dr["FK_SanktionsstufenModell"]);
                existingSStufeKey = Utils.GuidFromValue(dr["FK_Sanktionsstufe"]);
                st_Enabled = Convert.ToBoolean(dr["SanctionmodelEditableInKoChecklist"]);
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text = dr["Punkte"].ToString();
                // Shows the allowed points range, for example PunkteVon 0 and PunkteBis 10 give "0
                // - 10"; DBNull values render as empty text.
                this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Text = $"{dr["PunkteVon"]} - {dr["PunkteBis"]}";
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Text = dr["Frist"].ToString();
                object zeitEinheit = dr["Zeiteinheit"];
                // A missing time unit is shown as "---", the same placeholder that the empty-row
                // and mismatch paths select.
                if (CompareEx.IsNull(zeitEinheit))
                {
                    zeitEinheit = "---";
                }
                this.cmbZeitEinheit_Bezeichnung.SelectedValue = zeitEinheit;

                // With no maximum date, the picker is set to today but unchecked, so it shows no
                // chosen date rather than a stale one.
                if (dr.IsNull("MaxDatum"))
                {
                    this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Value = DateTime.Today;
                    this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Checked = false;
                }
                else
                {
                    this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.ValueOrNull = dr["MaxDatum"];
                }
                this.cmbKontrollbegleitung_Bezeichnung.SelectedValue = dr["FK_Funktion"];
                this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Text = dr["Begruendung"].ToString();
                this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Text = dr["MassnahmeBeschreibung"].ToString();
                this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Text = dr["AnmerkungM"].ToString();
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Text = dr["Erfuellungsmethode"].ToString();
                
                // A locked fulfilment method keeps its box read-only both here and in the merge
                // check further down.
                readonlyErfuellungsmethode = dr.Field<bool>("ErfuellungsmethodeLocked");
            }
            else
            {
				// Blanks every field and resets the combos to their empty values ("---", 0,
				// Guid.Empty), so no value from the previously selected row remains visible.
				this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.ReadOnly = true;
				this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Checked = false;
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text = "";
                this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Text = "";
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Text = "";
                this.cmbZeitEinheit_Bezeichnung.SelectedValue = "---";
                this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Value = DateTime.Today;
                this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Checked = false;
				this.tbbKontrolleChecklisteFristen_EditFrist.Enabled = false;
                this.cmbKontrollbegleitung_Bezeichnung.SelectedValue = 0;
                this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Text = "";
                this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Text = "";
                this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Text = "";
                this.cmbSanktionsStufe_Stufe.SelectedValue = Guid.Empty;
                this.cmbSanktionsstufenModell_ModellLocOrig.SelectedValue = Guid.Empty;
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Text = "";
            }
            // Stage filter lists the stages of the row's model plus the stages whose model key is
            // Guid.Empty. With no row both terms use Guid.Empty, so only stages without a model
            // remain.
            string rowFilter = $"FK_SanktionsStufenmodell = '{existingSModellKey}' or FK_SanktionsStufenmodell = '{Guid.Empty}'";
            lo = ls.GetObject("KontrolleCheckListeZuAbweichungMassnahme");
            // Each merge indicator button's localization key is the part of its name after the
            // first underscore, e.g. btnKontrolleCheckListeZuAbweichungMassnahme_Punkte gives
            // "Punkte". The buttons only appear for an enabled merged measure.
            foreach (Button b in allMassnahmeButtons())
            {
                string n = b.Name.Split("_".ToCharArray())[1];
                b.Visible = isMergeGroup && massnahmeEnabled && lo.GetVisible(n);
            }
            this.pnlBeschreibung_Diff.Visible = isMergeGroup && massnahmeEnabled;
            this.pnlErfuellungsmethode_Diff.Visible = isMergeGroup && massnahmeEnabled;
			abwMassnahmeEnabled = massnahmeEnabled;
            this.PnlMassnahmenBeschreibung.Enabled = massnahmeEnabled;
			this.PnlMassnahmenBegruendung.Enabled = massnahmeEnabled;
            this.PnlMassnahmenDetail.Enabled = massnahmeEnabled;
            this.PnlErfuellungsmethode.Enabled = massnahmeEnabled;
			// A text box is writable only when the measure is enabled and its localization key
			// allows editing; the fulfilment method additionally honours the row's lock flag.
			this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.ReadOnly = !massnahmeEnabled || !lo.GetEnabled("MassnahmeBeschreibung");
			this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.ReadOnly = !massnahmeEnabled || !lo.GetEnabled("MassnahmeBegruendung");
			this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.ReadOnly = !massnahmeEnabled || !lo.GetEnabled("AnmerkungM");
			this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.ReadOnly = readonlyErfuellungsmethode || !massnahmeEnabled || !lo.GetEnabled("Erfuellungsmethode");

			// Both flags start true and are only changed by the merge filter call, so in the
			// non-merged path they never affect anything.
			bool isMassnahmenStufe = true;
            bool isMassnahmenModell = true;
            if (isMergeGroup)
            {
                // FK_KCLM_Arr holds the keys of the merged rows separated by "|"; empty entries
                // are dropped, so "a|b|" gives two keys. dr cannot be null here, because
                // isMergeGroup is only set when a row exists.
                string[] merges = dr["FK_KCLM_Arr"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                this.tbbKontrolleChecklisteFristen_EditFrist.Enabled = false;
                // Builds the stage filter for the merged rows and returns isMassnahmenStufe and
                // isMassnahmenModell, which decide the indicator colours below and whether the
                // stage and model keys are cleared.
                rowFilter = ChecklistenDaten.GetMergeLeitfadenRowFilter(dr, merges, Guid.Empty, rowFilter, storage.Dt_SanktionsStufe, out isMassnahmenStufe, out isMassnahmenModell);
                Image greenCheck = ergImages[1];
                Image redCheck = ergImages[2];
                // Pending edits are written out through WriteMassnahmeToDS before the comparisons
                // below read Dt_KontrolleCheckListeZuAbweichungMassnahme.
                if (dr.RowState != DataRowState.Unchanged)
                {
                    objKonZertCheckliste.WriteMassnahmeToDS();
                }
                // The same pattern follows for each field: compare the named columns across all
                // merged rows, show green and allow editing when they match, or show red, lock the
                // control and, for most fields, null the value in dr.
                bool saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "Wiederholung" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Text = "";
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Image = saveOk ? greenCheck : redCheck;
				this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Enabled = saveOk && lo.GetEnabled("Wiederholung");

				this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Text = "";
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Image = (isMassnahmenStufe && isMassnahmenModell) ? greenCheck : redCheck;

                this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Text = "";
                this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Image = (isMassnahmenModell) ? greenCheck : redCheck;
                // Whether the sanction model can be edited in this checklist controls the model
                // button, the model panel and the model combo together; the combo also needs all
                // merged rows to share one model.
                this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Enabled = st_Enabled;
                this.cmbSanktionsstufenModell_ModellLocOrig.Enabled = st_Enabled && isMassnahmenModell && lo.GetEnabled("SanktionsStufenModell");
                this.pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Visible = st_Enabled;
                this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Visible = massnahmeEnabled && st_Enabled;

                this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Enabled = isMassnahmenModell || st_Enabled;
                this.cmbSanktionsStufe_Stufe.Enabled = isMassnahmenStufe && isMassnahmenModell && lo.GetEnabled("SanktionsStufe");
                // If the merged rows differ in stage, the stage key is cleared; the model key is
                // only cleared as well when the models also differ. For example, the same model
                // but different stages keeps the model and empties the stage.
                if (!isMassnahmenStufe)
                {
                    existingSStufeKey = Guid.Empty;
                    if (!isMassnahmenModell)
                    {
                        existingSModellKey = Guid.Empty;
                    }
                }

                this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text = "";
                saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "Punkte" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte.Image = saveOk ? greenCheck : redCheck;
				this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.ReadOnly = !saveOk || !lo.GetEnabled("Punkte");
				// Differing points are nulled in the row and both the points box and the range box
				// are blanked, so no single row's value appears as the group's value.
				if (!saveOk)
                {
                    dr["Punkte"] = DBNull.Value;
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text = "";
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Text = "";
                }

                this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Text = "";
                // Deadline and time unit are compared as one pair because they are edited
                // together; a mismatch in either resets both.
                saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "Frist", "Zeiteinheit" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist.Image = saveOk ? greenCheck : redCheck;
				bool abwFristEnabled = saveOk && lo.GetEnabled("Frist");
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.ReadOnly = !abwFristEnabled;
                this.cmbZeitEinheit_Bezeichnung.Enabled = abwFristEnabled;
                if (!saveOk)
                {
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Text = "";
                    dr["Frist"] = DBNull.Value;
                    this.cmbZeitEinheit_Bezeichnung.SelectedValue = "---";
                    dr["Zeiteinheit"] = DBNull.Value;
                }

                this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Text = "";
                saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "MaxDatum" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Image = saveOk ? greenCheck : redCheck;
                this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Enabled = saveOk && lo.GetEnabled("MaxDatum");
                if (!saveOk)
                {
                    dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.ValueOrNull = DBNull.Value;
                    dr["MaxDatum"] = DBNull.Value;
                }

                this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Text = "";
                saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "FK_Funktion" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion.Image = saveOk ? greenCheck : redCheck;
				this.cmbKontrollbegleitung_Bezeichnung.Enabled = saveOk && lo.GetEnabled("Funktion");
				if (!saveOk)
                {
                    dr["FK_Funktion"] = DBNull.Value;
                    this.cmbKontrollbegleitung_Bezeichnung.SelectedValue = 0;
                }

                // The reason text is reloaded from dr without a merge comparison; its read-only
                // state comes from the lines above the merge block.
                this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBegruendung.Text = dr["Begruendung"].ToString();

                this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Text = "";
                saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "AnmerkungM" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Image = saveOk ? greenCheck : redCheck;
                this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.ReadOnly = !massnahmeEnabled || !saveOk || !lo.GetEnabled("AnmerkungM");
                if (!saveOk)
                {
                    dr["AnmerkungM"] = DBNull.Value;
                    this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Text = "";
                }

                saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "MassnahmeBeschreibung" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Image = saveOk ? greenCheck : redCheck;
                this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Text = "";
                this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.ReadOnly = !massnahmeEnabled || !saveOk || !lo.GetEnabled("MassnahmeBeschreibung");

                saveOk = ChecklistenDaten.CheckMergeMassnahmeFieldEqual(storage.Dt_KontrolleCheckListeZuAbweichungMassnahme, merges, new string[] { "Erfuellungsmethode" });
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Image = saveOk ? greenCheck : redCheck;
                this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Text = "";
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.ReadOnly = readonlyErfuellungsmethode || !massnahmeEnabled || !saveOk || !lo.GetEnabled("Erfuellungsmethode");
                
                // Marks the row as Unchanged, so nulling the mismatched fields is not treated as a
                // user edit and does not trigger WriteMassnahmeToDS on the next call.
                dr.AcceptChanges();
            }
            else
            {
                // Outside a merge group, the editable state comes only from the localization
                // switches, and the model combo also needs the model-editable flag.
                this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Enabled = lo.GetEnabled("Wiederholung");

                this.cmbSanktionsstufenModell_ModellLocOrig.Enabled = st_Enabled && lo.GetEnabled("SanktionsstufenModell");
                this.cmbSanktionsStufe_Stufe.Enabled = lo.GetEnabled("Sanktionsstufe");
                pnlKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell.Visible = st_Enabled;
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.ReadOnly = !lo.GetEnabled("Punkte");
                bool abwFistEnabled = lo.GetEnabled("Frist");
                this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.ReadOnly = !abwFistEnabled;
                this.cmbZeitEinheit_Bezeichnung.Enabled = abwFistEnabled;
                this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Enabled = lo.GetEnabled("MaxDatum");
                this.cmbKontrollbegleitung_Bezeichnung.Enabled = lo.GetEnabled("Funktion");
            }
            // Order matters here: the model is selected first, then the stage view is filtered and
            // rebound, and only then is the stage key selected, so that the key can be found in
            // the filtered list.
            this.cmbSanktionsstufenModell_ModellLocOrig.SelectedValue = existingSModellKey;
            objKonZertCheckliste.Storage.Dt_SanktionsStufe.DefaultView.RowFilter = rowFilter;
            CheckDataSource(objKonZertCheckliste.Storage.Dt_SanktionsStufe.DefaultView);
            this.cmbSanktionsStufe_Stufe.SelectedValue = existingSStufeKey;
            // The documents pane is removed from the dock manager whenever it is docked;
            // PaneFromControl returns null once it is already gone.
            DockableControlPane p = DockMgr1.PaneFromControl(this.PnlMassnahmenDokumente);
            if (p != null)
            {
                DockMgr1.ControlPanes.Remove(p);
            }
            
        }

		/// <summary>
		/// Shared click handler for the merge indicator buttons. It copies the clicked field's
		/// value from the first merged row into the current row, re-enables the matching control
		/// according to localization, and turns the button green. Repetition is handled in the
		/// other direction: the current checkbox state is pushed to every merged row.
		/// </summary>
		private void btnKontrolleCheckListeZuAbweichungMassnahmeGruppe_DetailUnlock_Click(object sender, EventArgs e)
        {
			DataRow dr = this.getCurrentAbwMassnahmeRow(this.grdAbweichungMassnahme);
            LocalizedObject lo = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrolleCheckListeZuAbweichungMassnahme");
            if (dr != null)
            {
                string[] merges = dr["FK_KCLM_Arr"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // The row for the first merged key is the source for every value copied below.
                DataRow mergedDr = dr.Table.Rows.Find(merges[0]);
                // assume reset all:
                Image greenCheck = ergImages[1];
                Button btn = (Button)sender;
                btn.Image = greenCheck;
                if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_Wiederholung)
                {
                    this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Enabled = lo.GetEnabled("Wiederholung");
                    bool b = this.chkKontrolleCheckListeZuAbweichungMassnahme_Wiederholung.Checked;
                    // Every merged row receives the current checkbox state through
                    // SetMassnahmeWiederholung; the out values are not used. SetToAbwMassnahme
                    // then re-runs so that all indicators and locks reflect the now-equal values.
                    for (int i = 0; i < merges.Length; i++)
                    {
                        object objLeger, objLegerFassung;
                        ChecklistenDaten.SetMassnahmeWiederholung(dr.Table.Rows.Find(merges[i]), b, out objLeger, out objLegerFassung);
                    }
                    this.SetToAbwMassnahme(dr);
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_SanktionsstufenModell)
                {
                    this.cmbSanktionsstufenModell_ModellLocOrig.Enabled = lo.GetEnabled("SanktionsStufenModell");
                    // The chained assignment writes the merged model into dr and shows the same
                    // value in the combo. The stage is copied too, and its indicator turns green,
                    // because a stage belongs to a model.
                    this.cmbSanktionsstufenModell_ModellLocOrig.SelectedValue = dr["FK_SanktionsstufenModell"] = mergedDr["FK_SanktionsstufenModell"];
                    this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe.Image = greenCheck;
                    this.cmbSanktionsStufe_Stufe.Enabled = lo.GetEnabled("SanktionsStufe");
                    this.cmbSanktionsStufe_Stufe.SelectedValue = dr["FK_Sanktionsstufe"] = mergedDr["FK_Sanktionsstufe"];
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_Sanktionsstufe)
                {
                    this.cmbSanktionsStufe_Stufe.Enabled = lo.GetEnabled("SanktionsStufe");
                    this.cmbSanktionsStufe_Stufe.SelectedValue = dr["FK_Sanktionsstufe"] = mergedDr["FK_Sanktionsstufe"];
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_Punkte)
                {
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.ReadOnly = !lo.GetEnabled("Punkte");
                    dr["Punkte"] = mergedDr["Punkte"];
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_Punkte.Text = dr["Punkte"].ToString();
                    // The range text is rebuilt from the current row's own PunkteVon and
                    // PunkteBis; only Punkte itself is copied from the merged row.
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_PunkteVon.Text = $"{dr["PunkteVon"]} - {dr["PunkteBis"]}";
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_Frist)
                {
                    bool abwFristEnabled = lo.GetEnabled("Frist");
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.ReadOnly = !abwFristEnabled;
                    this.cmbZeitEinheit_Bezeichnung.Enabled = abwFristEnabled;
                    dr["Frist"] = mergedDr["Frist"];
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_Frist.Text = dr["Frist"].ToString();
                    // The time unit is copied together with the deadline; a null unit is shown as
                    // the "---" placeholder, as in SetToAbwMassnahme.
                    object zeitEinheit = dr["Zeiteinheit"] = mergedDr["Zeiteinheit"];
                    if (CompareEx.IsNull(zeitEinheit))
                    {
                        zeitEinheit = "---";
                    }
                    this.cmbZeitEinheit_Bezeichnung.SelectedValue = zeitEinheit;
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_MaxDatum)
                {
                    this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.Enabled = lo.GetEnabled("MaxDatum");
                    this.dtpKontrolleCheckListeZuAbweichungMassnahme_MaxDatum.ValueOrNull = dr["MaxDatum"] = mergedDr["MaxDatum"];
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_Funktion)
                {
                    this.cmbKontrollbegleitung_Bezeichnung.Enabled = lo.GetEnabled("Funktion");
                    this.cmbKontrollbegleitung_Bezeichnung.SelectedValue = dr["FK_Funktion"] = mergedDr["FK_Funktion"];
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM)
                {
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.ReadOnly = !lo.GetEnabled("AnmerkungM");
                    object o = mergedDr["AnmerkungM"];
                    dr["AnmerkungM"] = o;
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_AnmerkungM.Text = o.ToString();
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung)
                {
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.ReadOnly = !lo.GetEnabled("MassnahmeBeschreibung");
                    // The value is only copied when localization leaves the box writable;
                    // otherwise the button still turns green but dr keeps its nulled description.
                    if (!this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.ReadOnly)
                    {
                        // trigger validated on line change
                        object o = mergedDr["MassnahmeBeschreibung"];
                        dr["MassnahmeBeschreibung"] = o.ToString();
                        // The appended space makes the box text differ from the value just stored
                        // in dr when the Validated handler runs. After the measure node is
                        // refreshed from the table, the box is set back to the exact merged text.
                        this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Text = o.ToString() + ' ';
                        this.txtAbweichungMassnahme_MassnahmeBeschreibung_Validated(this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung, EventArgs.Empty);
                        objKonZertCheckliste.MassnahmeNode.UpdateMassnahmenFromDataSource(this.storage.Dt_KontrolleCheckListeZuAbweichungMassnahme);
                        this.txtKontrolleCheckListeZuAbweichungMassnahme_MassnahmeBeschreibung.Text = o.ToString();
                    }
                }
                else if (btn == this.btnKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode)
                {
                    this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.ReadOnly = !lo.GetEnabled("Erfuellungsmethode");
                    if (!this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.ReadOnly)
                    {
                        // trigger validated on line change
                        object o = mergedDr["Erfuellungsmethode"];
                        dr["Erfuellungsmethode"] = o.ToString();
                        // Same sequence as for the description: store the value, show it with a
                        // trailing space, run the Validated handler, refresh the measure node,
                        // then restore the exact text.
                        this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Text = o.ToString() + ' ';
                        this.TxtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode_Validated(this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode, EventArgs.Empty);
                        objKonZertCheckliste.MassnahmeNode.UpdateMassnahmenFromDataSource(this.storage.Dt_KontrolleCheckListeZuAbweichungMassnahme);
                        this.txtKontrolleCheckListeZuAbweichungMassnahme_Erfuellungsmethode.Text = o.ToString();
                    }
                }
            }
        }

        private void ShowMassnahmeFiles(DataRow dr)
        {
        }

        /// <summary>
        /// Returns the primary key in the grid's cursor row, or Guid.Empty when the cursor is on a
        /// fixed header row or on no row (Row is -1, which is below Rows.Fixed).
        /// </summary>
        private Guid getCurrentPK_AbwMassnahme(C1FlexGrid _flex)
        {
            int rowIdx = _flex.Row;
            Guid guid = Guid.Empty;
            if (rowIdx >= _flex.Rows.Fixed)
            {
                guid = (Guid)_flex[rowIdx, "PK_KontrolleCheckListeZuAbweichungMassnahme"];
            }
            return guid;
        }

        /// <summary>
        /// Looks up the cursor row's key in the measure table by primary key; returns null when the
        /// table is not loaded or no row has that key, such as Guid.Empty.
        /// </summary>
        private DataRow getCurrentAbwMassnahmeRow(C1FlexGrid _flex)
        {
            DataRow dr = null;
            if (this.storage.Dt_KontrolleCheckListeZuAbweichungMassnahme != null)
            {
                dr = this.storage.Dt_KontrolleCheckListeZuAbweichungMassnahme.Rows.Find(this.getCurrentPK_AbwMassnahme(_flex));
            }
            return dr;
        }

		/// <summary>
		/// Delete in the deadline box clears Frist in the current row, but only while
		/// abwMassnahmeEnabled is true, so it has no effect during SetToAbwMassnahme or for
		/// disabled measures. The box text itself is not changed here.
		/// </summary>
		private void txtAbweichungMassnahme_Frist_KeyDown(object sender, KeyEventArgs e)
        {
			if (this.abwMassnahmeEnabled && e.KeyCode == Keys.Delete)
            {
                DataRow dr = this.getCurrentAbwMassnahmeRow(grdAbweichungMassnahme);
                if (dr != null)
                {
                    dr["Frist"] = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// After a model is chosen, the stage list is narrowed to that model's stages plus the
        /// model-less ones, and the stage is reset to Guid.Empty. The empty stage is written
        /// through abwMassnahmeCombo first, then the new model.
        /// </summary>
        private void cmbSanktionsstufenModell_ModellLocOrig_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string filterExpression = $"FK_SanktionsStufenmodell = '{ConvertEx.GuidFromValue(this.cmbSanktionsstufenModell_ModellLocOrig.SelectedValue)}' or FK_SanktionsStufenmodell = '{Guid.Empty}'";
            this.objKonZertCheckliste.Storage.Dt_SanktionsStufe.DefaultView.RowFilter = filterExpression;
            this.CheckDataSource(this.objKonZertCheckliste.Storage.Dt_SanktionsStufe.DefaultView);
            this.cmbSanktionsStufe_Stufe.SelectedValue = Guid.Empty;
            this.abwMassnahmeCombo(this.cmbSanktionsStufe_Stufe, "FK_Sanktionsstufe");
            this.abwMassnahmeCombo(sender, "FK_Sanktionsstufenmodell");
        }

        private void cmbSanktionsStufe_Stufe_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Passes the selected stage to abwMassnahmeCombo for column FK_Sanktionsstufe; the
            // returned row is not used further.
            DataRow dr = abwMassnahmeCombo(sender, "FK_Sanktionsstufe");

            if (cmbSanktionsStufe_Stufe.SelectedItem is DataRowView)
            {
            }
        }

        private void cmbZeitEinheit_Bezeichnung_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Passes the chosen time unit to abwMassnahmeCombo under column ZeitEinheit, the same
            // pattern as the stage combo.
            abwMassnahmeCombo(sender, "ZeitEinheit");
        }
    }
}
