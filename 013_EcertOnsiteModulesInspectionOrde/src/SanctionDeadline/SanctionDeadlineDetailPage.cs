/*
 * A dialog shows one sanction-and-deadline record of an inspection order for viewing or editing,
 * with previous and next buttons that step through a list of such records. initFristenManagement
 * binds the form to the current record and sets its read-only state, navigation position and
 * localized texts; it runs again for each record reached by navigation. Before the form closes or
 * moves on, HandleChanges settles unsaved edits by asking whether to save, discard or stay, while
 * Apply and OK validate and save directly. Once hooked to the record's table, Table_ColumnChanged
 * recomputes the due date from the period, its unit, the start date and an optional maximum date;
 * the period text box decides when that handler is attached or removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.UI.DataBinder;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Midetec.Core;
using Ecert.Onsite.UI.Controls.ControlEnDisAbler;
using System.Linq;
using System.ComponentModel.Design;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Document;
using System.Runtime.InteropServices;

namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    public partial class SanctionDeadlineDetailPage : OfflineFormBase
    {
        #region Private Fields

        /// <summary>
        /// Binding manager for the current record; a new one is made on each call of
        /// initFristenManagement, after navigation has unbound the old one.
        /// </summary>
        private DataBindingsManager dbm;
        /// <summary>
        /// Records the toolbar steps through; the record shown is the entry at _NavAktIndex, and
        /// the same list is handed back on each re-initialisation.
        /// </summary>
        private List<SanktionUndFristenManagement> filteredFristenList;
        /// <summary>
        /// Starts as true; the period box clears the due and start dates only while it is false.
        /// </summary>
        bool isloading = true;
        bool start = true;
        /// <summary>
        /// Zero-based position of the shown record in filteredFristenList; the toolbar label shows
        /// it plus one.
        /// </summary>
        private int _NavAktIndex;
        /// <summary>
        /// Record currently bound to the form; navigation replaces it, and every handler below
        /// reads it.
        /// </summary>
        private SanktionUndFristenManagement frist;
        /// <summary>
        /// Order the records belong to; the responsibility handler looks up its responsibilities.
        /// </summary>
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder;
        /// <summary>
        /// Set by Apply, so FormClosing can report OK even if the dialog is later closed with
        /// Cancel.
        /// </summary>
        private bool isSaved = false;
        /// <summary>
        /// Created the first time a read-only record is shown and kept for later records, so
        /// stepping on to an editable one can enable the controls again.
        /// </summary>
        ControlEnDisAbler disabler;
        #endregion Private Fields

        /// <summary>
        /// Re-entry guard for Table_ColumnChanged, whose own writes to the record raise
        /// ColumnChanged again.
        /// </summary>
        private bool isFaelligDatumUpdating;

        #region Designer Fields

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip tooSanktionUndFristenManagementDetail_Navi;
        private System.Windows.Forms.ToolStripButton tbbNaviPrevious;
        private System.Windows.Forms.ToolStripLabel tbblblNaviPosition;
        private System.Windows.Forms.ToolStripButton tbbNaviNext;
        private Infragistics.Win.UltraWinTabControl.UltraTabPageControl tabSanktionUndFristenManagement_SanktionUndFristenManagement;
        private Infragistics.Win.Misc.UltraTilePanel utpSanktionUndFristenManagement_Textfelder;
        private Infragistics.Win.Misc.UltraTile utlAbweichungText;
        private Infragistics.Win.Misc.UltraTile utlMassnahmeText;
        private Infragistics.Win.Misc.UltraTile utlErfuellungsmethode;
        private Infragistics.Win.Misc.UltraTile utlKommunikation;
        private Infragistics.Win.Misc.UltraTile utlQuestion;
        private Infragistics.Win.Misc.UltraTile utlMassnahmeBeschreibung;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Top;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Datum;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Punkte;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_FristVonDatum;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Saison;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_FristTage;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_MaxDatum;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_FaelligAm;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_ErledigtAm;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_NaechsteErinnerung;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_TopLeft;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Info3;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Info2;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Info1;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_NrFrist;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_FristStatus;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Kunde;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_FristArt;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Sanktionsstufe;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_Verantwortlichkeit;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_KDLZuFristenManagement;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_AnsprechPerson;
        private Infragistics.Win.UltraWinTabControl.UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_AuswirkungsanalyseResponsible;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_ExtendAnalysis;
        private Infragistics.Win.UltraWinTabControl.UltraTabControl tabSanktionUndFristenManagement_Main;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_AnsprechPersonKunde;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Kunde;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_AnsprechPersonKundeNr;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Nr1;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_NrFrist;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbFMInfo3_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbFMInfo2_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbFMInfo1_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbVerantwortlichkeit_Verantwortlichkeit;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbSanktionsstufenModell_Modell;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbFristart_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbFristStatus_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbKDLZuFristenManagement_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Saison;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbSanktionsstufe_Stufe;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_PersonVerantwortlich;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbFristBezugZeitpunktCmb_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Frist;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbZeitEinheit_Bezeichnung;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Abweichung;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_AbweichungText;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Massnahme;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_MassnahmeText;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement__MassnahmeResponsible;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbMassnahmenStatus_Bezeichnung;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_MassnStatus;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_ErfuellungsnachweisStatus;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Erfuellungsmethode;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Erfuellungsmethode;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_ErfuellStatus;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbErfuellungsnachweisStatus_Bezeichnung;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Question;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_KontrollPunktText;
        private System.Windows.Forms.FlowLayoutPanel pnlSanktionUndFristenManagement_QuestionCode;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_QuestionCode;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_QuestionCode;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_MassnahmeBeschreibung;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Punkte;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_Bottom;
        private System.Windows.Forms.Button btnSanktionUndFristenManagement_Apply;
        private System.Windows.Forms.Button btnSanktionUndFristenManagement_OK;
        private System.Windows.Forms.Button btnSanktionUndFristenManagement_Cancel;
        private System.Windows.Forms.Button btnSanktionUndFristenManagement_Delete;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbKontrollArten_Bezeichnung;
        private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSanktionUndFristenManagement_RelevantFolgeAudit;
        private Infragistics.Win.Misc.UltraTile utlAnmerkung;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_BottomFrist;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Anmerkung;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_ErledigtAm;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_NaechsteErinnerung;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_FaelligAm;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_MaxDatum;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_FristVonDatum;
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbAbweichungKategorie_Bezeichnung;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_AbweichungKategorie;
        private Infragistics.Win.Misc.UltraTile utlAnmerkungKCL;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_AnmerkungKCL;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_Nr2;
        private Infragistics.Win.Misc.UltraTile utlRootCauseAnalysis;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_RootCauseAnalysis;
        private Infragistics.Win.Misc.UltraTile utlExtendAnalysis;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_ExtendAnalysis;
        private Infragistics.Win.Misc.UltraTile utlImplementationCheck;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_ImplementationCheck;
        private System.Windows.Forms.CheckBox chkSanktionUndFristenManagement_Wiederholung;
        private System.Windows.Forms.TableLayoutPanel tlpSanktionUndFristenManagement_MassnahmeResponsible;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_MassnResponsible;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_MassnahmeResponsible;
        private System.Windows.Forms.TableLayoutPanel tlpSanktionUndFristenManagement_AuswirkungsAnalyseResponsible;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_AuswirkungsAnalyseResponsible;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_AuswirkungsAnalyseFrist;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_ExtendedAnalysisResponsible;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_ExtendedAnalysisDeadline;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_ImplementationCheck;
        private System.Windows.Forms.Panel pnlSanktionUndFristenManagement_ImplementationCheckFrist;
        private System.Windows.Forms.TableLayoutPanel tlpSanktionUndFristenManagement_ImplementationCheckFrist;
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_ImplementationCheckDeadline;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_ImplementationCheckFrist;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_InspectionNumberCheckedOut;
        private System.Windows.Forms.Label lblSanktionUndFristenManagement_PersonCheckedOut;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_InspectionNumberCheckedOut;
        private Ecert.Onsite.UI.Controls.MidetecTextBox txtSanktionUndFristenManagement_PersonCheckedOut;
        private System.Windows.Forms.ToolStripLabel tbbLocked;

        #endregion Designer Fields

        #region Constructors

        /// <summary>
        /// Only runs InitializeComponent; the public constructor chains to it before binding a
        /// record.
        /// </summary>
        private SanctionDeadlineDetailPage()
        {
            InitializeComponent();
        }

        public SanctionDeadlineDetailPage(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, SanktionUndFristenManagement detail, List<SanktionUndFristenManagement> arr)
            : this()
        {
            initFristenManagement(inspectionOrder, detail, arr);
        }

        /// <summary>
        /// Runs once per shown record, from the constructor and after each navigation step, so each
        /// step here must also work on a form that has already shown another record.
        /// </summary>
        private void initFristenManagement(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, SanktionUndFristenManagement detail, List<SanktionUndFristenManagement> arr)
        {
            this.inspectionOrder = inspectionOrder;
            this.filteredFristenList = arr;
            this.frist = detail;
            dbm = new DataBindingsManager();
            dbm.BindForm(this, detail);

            // Datum erst Update, wenn man den Wert von Frist ändert.
            txtSanktionUndFristenManagement_Frist.DataBindings[0].DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            // Like the period box above, the unit, reference-point and both date pickers push each
            // change to the record as it happens rather than when the control is left, so the
            // due-date handler sees each new value at once.
            cmbZeitEinheit_Bezeichnung.DataBindings[0].DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            cmbFristBezugZeitpunktCmb_Bezeichnung.DataBindings[0].DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            dtpSanktionUndFristenManagement_MaxDatum.DataBindings[0].DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;
            dtpSanktionUndFristenManagement_FristVonDatum.DataBindings[0].DataSourceUpdateMode = DataSourceUpdateMode.OnPropertyChanged;

            // A read-only record greys out the whole main tab; the disabler is built once from
            // that tab and reused.
            if (detail._IsReadOnly)
            {
                if (disabler == null)
                {
                    disabler = ControlEnDisAbler.getDisabler(tabSanktionUndFristenManagement_Main);
                }

                disabler.disableControl(tabSanktionUndFristenManagement_Main);
            }
            else
            {
                // Needed only if an earlier record was read-only; until then the disabler is null.
                if (disabler != null)
                {
                    disabler.EnableControl();
                }
            }

            // Position of the shown record; -1 when it is not in the list, which checkNavIndex
            // turns into 0.
            _NavAktIndex = filteredFristenList.IndexOf(detail);
            checkNavIndex();

            // The checkpoint code and text stay read-only whatever the record's state.
            txtSanktionUndFristenManagement_QuestionCode.ReadOnly = true;
            txtSanktionUndFristenManagement_KontrollPunktText.ReadOnly = true;

            // Makes the same record call as the model combo's handler, but only when a model id is
            // stored; a null or DBNull id is left alone.
            if (frist.FK_SanktionsstufenModell != null && frist.FK_SanktionsstufenModell != DBNull.Value)
            {
                frist.SanktionsStufeModellChange((Guid)frist.FK_SanktionsstufenModell);
            }

            // For a read-only record, saving is blocked by turning off OK and Apply as well as the
            // tab's controls.
            if (detail._IsReadOnly)
            {
                btnSanktionUndFristenManagement_OK.Enabled = false;
                btnSanktionUndFristenManagement_Apply.Enabled = false;
            }

            // The repeat flag is copied into the check box directly.
            chkSanktionUndFristenManagement_Wiederholung.Checked = detail.Wiederholung;

            start = false;

            // Localize runs for each record because it reads frist for the lock marker and the
            // service-program combo.
            Localize();
            tbbLocked.Visible = frist._IsReadOnly;
            //not mark txtSanktionUndFristenManagement_PersonVerantwortlich is null or empty
            txtSanktionUndFristenManagement_PersonVerantwortlich.Text = frist.PersonVerantwortlich != null ? frist.PersonVerantwortlich.ToString() : "";

        }

        #endregion Constructors

        #region Private Functions

        #region Navi

        /// <summary>
        /// Updates the position label and the arrow buttons. Example: index 2 in a list of 5 shows
        /// "3/5" with both arrows on; index 4 shows "5/5" with Next off. An empty list shows "1/1"
        /// with both arrows off, and an index of -1 is moved to 0 first.
        /// </summary>
        private void checkNavIndex()
        {
            int count = filteredFristenList.Count;
            if (_NavAktIndex == -1) _NavAktIndex = 0;
            if (count == 0) count = 1;
            tbblblNaviPosition.Text = (_NavAktIndex + 1) + @"/" + count;
            if (tbbNaviNext != null) tbbNaviNext.Enabled = (_NavAktIndex + 1 < filteredFristenList.Count);
            tbbNaviPrevious.Enabled = _NavAktIndex > 0;
        }

        #endregion Navi

        #region Save and Close

        /// <summary>
        /// Saves without closing. Pending edits are committed first so that the check and the save
        /// use what was typed; frist.Save is called directly, so an exception from it is not caught
        /// here the way the Save override catches it.
        /// </summary>
        private void btnSanktionUndFristenManagement_Apply_Click(object sender, EventArgs e)
        {
            this.dbm.FinishEditing();
            this.BindingContext[0].EndCurrentEdit();

            if (!ValidateData())
                return;
            this.frist.Save();
            // Read by FormClosing, which turns a later Cancel into OK.
            isSaved = true;
        }

        /// <summary>
        /// Returns false after showing a message when the CARServiceTypeMandatory setting is on and
        /// the service-program combo holds no Guid. With the setting off or absent (default false),
        /// every record passes.
        /// </summary>
        private bool ValidateData()
        {
            var settingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            var localisationService = ServiceManager.Current.GetService<ILocalizationService>();

            //If CARServiceTypeMandatory is true then CAD-Program is mandatory
            if (settingsService.GetSetting<bool>("CARServiceTypeMandatory", false))
            {
                if (!(cmbKDLZuFristenManagement_Bezeichnung.SelectedValue.IsGuid()))
                {
                    // The localized text, or its English fallback, gets the combo's label text as
                    // {0}.
                    MessageBox.Show(
                        string.Format(localisationService.GetText("StatusTexte", "Pflichtfeld", "Field {0} is mandatory!"), lblSanktionUndFristenManagement_KDLZuFristenManagement.Text
                            ),
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same order as Apply: commit, validate, save. DialogResult is then set to OK before
        /// Close, so FormClosing returns at once without asking again.
        /// </summary>
        private void btnSanktionUndFristenManagement_OK_Click(object sender, EventArgs e)
        {
            this.dbm.FinishEditing();
            this.BindingContext[0].EndCurrentEdit();

            if (!this.ValidateData())
                return;

            this.frist.Save();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Leaves the save question to FormClosing.
        /// </summary>
        private void btnSanktionUndFristenManagement_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion Save and Close

        #region Event

        /// <summary>
        /// Handles every item on the navigation strip. Unsaved changes on an editable record are
        /// settled first, and Cancel in that prompt keeps the current record. A click on any item
        /// other than the two arrows still goes through the prompt but leaves the index unchanged,
        /// so nothing is rebound.
        /// </summary>
        private void tooSanktionUndFristenManagementDetail_Navi_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Old index, so the form is rebound only if a step was taken.
            int ct = _NavAktIndex;

            if (!frist._IsReadOnly && this.HandleChanges() == DialogResult.Cancel)
                return;

            switch (e.ClickedItem.Name)
            {
                case "tbbNaviNext":
                    // Does not step past the end; checkNavIndex disables Next on the last entry.
                    if (_NavAktIndex >= filteredFristenList.Count)
                        break;
                    _NavAktIndex++;
                    break;

                case "tbbNaviPrevious":
                    if (_NavAktIndex > 0)
                        _NavAktIndex--;
                    break;
            }

            if (_NavAktIndex != ct)
            {
                // The old bindings are removed before initFristenManagement binds the next record
                // through a new manager.
                dbm.Unbind();
                initFristenManagement(inspectionOrder, filteredFristenList[_NavAktIndex], filteredFristenList);
            }
        }

        /// <summary>
        /// OK means the record was already saved, by OK or by a Yes in HandleChanges, so no prompt
        /// appears. Otherwise an editable record gets the save question, and answering Cancel keeps
        /// the form open.
        /// </summary>
        private void SanctionDeadlineDetailPage_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK) return;

            if (!frist._IsReadOnly)
            {
                e.Cancel = this.HandleChanges() == DialogResult.Cancel;
            }

            // After an Apply, a dialog that ends as Cancel is still reported as OK, so the caller
            // learns that the record was saved.
            if (DialogResult == DialogResult.Cancel && isSaved)
            {
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Handles the changes.
        /// </summary>
        /// <returns></returns>
        public DialogResult HandleChanges()
        {
            // Always asks the user; the save is never forced.
            return this.HandleChanges(false);
        }

        /// <summary>
        /// Returns Yes after a successful save, No when changes were discarded or there were none,
        /// and Cancel when the user cancelled or the save failed; callers treat Cancel as "stay".
        /// With forceSave the question is skipped and answered Yes.
        /// </summary>
        public DialogResult HandleChanges(bool forceSave)
        {
            this.dbm.FinishEditing();
            // The due-date handler is detached before the pending edit is committed, so committing
            // does not recompute the due date; it stays off until the period box hooks it again.
            frist.Row.Table.ColumnChanged -= Table_ColumnChanged;
            this.BindingContext[0].EndCurrentEdit();

            if (frist.HasChanges())
            {
                var localisationService = ServiceManager.Current.GetService<ILocalizationService>();
                // The prompt text comes from the order form's localization, with an English
                // fallback, and the dialog caption is put in front of it.
                var customerDocumentsLocObject = localisationService.GetObject("OfflineLight.InspectionOrderForm");
                string message = customerDocumentsLocObject.GetText("String.SaveMessage", @"Do you want to save changes?");
                DialogResult result;
                if (forceSave)
                {
                    result = DialogResult.Yes;
                }
                else
                {
                    result = MessageBox.Show(this.Text + "\n\n" + message,
                                         Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }
                if (result == DialogResult.Yes)
                {
                    // The Save override reports a failure as false after its own error handling,
                    // and that becomes Cancel here.
                    if (!Save())
                        result = DialogResult.Cancel;
                    else
                        DialogResult = DialogResult.OK;
                }
                else if (result == DialogResult.No)
                {
                    // No discards the record's edits, so later navigation or closing finds no
                    // changes.
                    frist.RejectChanges();
                }

                return result;
            }

            return DialogResult.No;
        }

        #endregion Event

        #endregion Private Functions

        #region Protected Functions

        #region Localize

        /// <summary>
        /// Localizes this instance.
        /// </summary>
        public override void Localize()
        {
            ILocalizationService localisationService = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject dicLocal = localisationService.GetObject("SanktionUndFristenManagement");
            // Two passes: the first uses the SanktionUndFristenManagement texts with a map of name
            // pairs, and the second uses the detail texts only for the form's own name.
            Dictionary<string, string> controList = new Dictionary<string, string>();
            controList.Add("Nummer", "NrFrist");
            controList.Add("KonzertDienstleistung", "Dienstleistung");
            controList.Add("AnwortKontrollpunkt", "Ergebnis");
            controList.Add("CodeKategorie", "Code_Kategorie");
            controList.Add("CheckpointCode", "CodeCheckliste");
            controList.Add("CheckpointText", "KontrollPunkt_Text");
            controList.Add("AbweichungCode", "CodeAbweichung");
            controList.Add("MassnahmeCode", "CodeMassnahme");
            controList.Add("VerantwortlichMassnahme", "FristVerantwortlich");
            controList.Add("VerantwortlicheFunktion", "Verantwortlich");
            controList.Add("SanctionDeadlineDetailPage", "SanktionUndFristenManagementDetail");
            LocalizationHelper.Localize(this, dicLocal, controList);

            LocalizedObject dicLocal1 = localisationService.GetObject("SanktionUndFristenManagementDetail");
            Dictionary<string, string> controList1 = new Dictionary<string, string>();
            controList1.Add("SanctionDeadlineDetailPage", "SanktionUndFristenManagementDetail");
            LocalizationHelper.Localize(this, dicLocal1, controList1);

            ISystemSettingsService settings = ServiceManager.Current.GetService<ISystemSettingsService>();

            // With CARServiceTypeMandatory on, the user cannot change the sanction-model combo.
            if (settings.GetSetting<bool>("CARServiceTypeMandatory", false))
                cmbSanktionsstufenModell_Modell.Enabled = false;

            // A record whose FK_ID holds a Guid keeps its service program fixed.
            if (frist.FK_ID.IsGuid())
                cmbKDLZuFristenManagement_Bezeichnung.Enabled = false;

            // The lock marker carries no text; only its visibility tells whether the record is
            // read-only.
            tbbLocked.Text = "";
            tbbLocked.Visible = frist._IsReadOnly;
        }

        #endregion Localize

        /// <summary>
        /// Used by HandleChanges: any exception from frist.Save is passed to the shared handler and
        /// turned into false, so the caller can cancel the pending close or step.
        /// </summary>
        public override bool Save()
        {
            try
            {
                frist.Save();
                return true;
            }
            catch (Exception ex)
            {
                Ecert.Onsite.Core.Exceptions.Handle(ex, "Error saving order");
                return false;
            }
        }

        #endregion Protected Functions

        #region Event

        /// <summary>
        /// A cleared or non-Guid choice passes Guid.Empty to the record instead of skipping the
        /// call.
        /// </summary>
        private void cmbSanktionsstufenModell_Modell_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cmbSanktionsstufenModell_Modell.SelectedValue.IsGuid())
            {
                Guid sanktionsStufeModellId = (Guid)cmbSanktionsstufenModell_Modell.SelectedValue;
                frist.SanktionsStufeModellChange(sanktionsStufeModellId);
            }
            else
            {
                frist.SanktionsStufeModellChange(Guid.Empty);
            }
        }

        private void cmbSanktionsstufe_Stufe_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Guid? sanktionsStuffe = (Guid?)((ComboBox)sender).SelectedValue;
        }

        /// <summary>
        /// Copies the person and role of the chosen responsibility from the order onto the record
        /// the dialog shows (a new one is in no list yet). An empty choice, or one not found among
        /// the order's responsibilities, clears all three fields.
        /// </summary>
        private void cmbVerantwortlichkeit_Verantwortlichkeit_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Always works on the shown record; the null check only covers a form with no record
            // bound.
            var selectedRow = frist;

            if (selectedRow != null)
            {
                // Null and DBNull both mean no choice was made.
                if (cmbVerantwortlichkeit_Verantwortlichkeit.SelectedValue != null
                    && cmbVerantwortlichkeit_Verantwortlichkeit.SelectedValue != DBNull.Value)
                {
                    // Any other value is unboxed as a Guid, which throws if it is not one. The
                    // lookup below skips the order's rows that have a DBNull key, and the first
                    // row whose key matches is used.
                    Guid selectedResponsibilityId = (Guid)cmbVerantwortlichkeit_Verantwortlichkeit.SelectedValue;

                    // Find Related FM_Responsibility
                    var responsibilityFMRow = inspectionOrder.GetVerantwortlichkeit()
                        .FirstOrDefault(r => (r.PK_Verantwortlichkeit != DBNull.Value) &&
                                        ((Guid)r.PK_Verantwortlichkeit == selectedResponsibilityId));

                    if (responsibilityFMRow != null)
                    {
                        selectedRow.FK_PersonVerantwortlich = responsibilityFMRow.FK_PersonVerantwortlich;
                        selectedRow.Verantwortlich = responsibilityFMRow.Verantwortlichkeit;
                        selectedRow.PersonVerantwortlich = responsibilityFMRow.Name;
                    }
                    else
                    {
                        selectedRow.FK_PersonVerantwortlich = DBNull.Value;
                        selectedRow.Verantwortlich = String.Empty;
                        selectedRow.PersonVerantwortlich = String.Empty;
                    }
                }
                else
                {
                    selectedRow.FK_PersonVerantwortlich = DBNull.Value;
                    selectedRow.Verantwortlich = String.Empty;
                    selectedRow.PersonVerantwortlich = String.Empty;
                }
                // The text box is refreshed by hand here, as in initFristenManagement.
                txtSanktionUndFristenManagement_PersonVerantwortlich.Text = selectedRow.PersonVerantwortlich.ToString();
            }
        }

        /// <summary>
        /// Attaches Table_ColumnChanged to the record's table exactly once; removing it first makes
        /// repeated calls harmless.
        /// </summary>
        private void UpdateFaelligDatum(bool ignoreCheck)
        {
            frist.Row.Table.ColumnChanged -= Table_ColumnChanged;
            frist.Row.Table.ColumnChanged += Table_ColumnChanged;
        }

        /// <summary>
        /// Recomputes FaelligAm from the record's dates and period. Because it is hooked to the
        /// table, a change in any column of any row starts it, and it always reads frist. A set
        /// MaxDatum wins and is copied as it is.
        /// </summary>
        private void Table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (isFaelligDatumUpdating) return;
            try
            {
                isFaelligDatumUpdating = true;

                if (!frist.MaxDatum.IsNull())
                {
                    frist.FaelligAm = frist.MaxDatum;
                    return;
                }

                // An empty start date counts from today and is written back to the record; the
                // guard keeps that write from starting another run.
                DateTime fristVon = frist.FristVonDatum.IsNull() ? DateTime.Today : (DateTime)frist.FristVonDatum;

                if (frist.FristVonDatum.IsNull())
                {
                    frist.FristVonDatum = fristVon;
                }

                if (!frist.Zeiteinheit.IsNull() && !frist.Frist.IsNull())
                {
                    // Frist is converted with Convert.ToInt32, and a value that is not a number
                    // throws; finally still resets the guard.
                    int fristInt = Convert.ToInt32(frist.Frist);

                    // Example: a period of 3 with unit W gives 21 days after the start. With M,
                    // AddMonths keeps the day of the month or falls back to the month's last day
                    // when that day does not exist. Any other unit, or a missing unit or period,
                    // leaves FaelligAm unchanged.
                    switch (frist.Zeiteinheit.ToString())
                    {
                        case "T":
                            frist.FaelligAm = fristVon.AddDays(fristInt);
                            break;
                        case "W":
                            fristInt *= 7;//Wochen * 7
                            frist.FaelligAm = fristVon.AddDays(fristInt);
                            break;
                        case "M":
                            frist.FaelligAm = fristVon.AddMonths(fristInt);
                            break;
                        case "J":
                            frist.FaelligAm = fristVon.AddYears(fristInt);
                            break;
                        default:
                            break;
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the early return for MaxDatum, so later changes
                // are handled again.
                isFaelligDatumUpdating = false;
            };
        }

        //Check the frist null or not null
        private void txtSanktionUndFristenManagement_Frist_TextChanged(object sender, EventArgs e)
        {
            // An empty box does nothing: the handler stays as it was and the dates are kept.
            if ((txtSanktionUndFristenManagement_Frist != null) &&
                txtSanktionUndFristenManagement_Frist.Text != null &&
                txtSanktionUndFristenManagement_Frist.Text != String.Empty)
            {
                // Any other non-empty text hooks the due-date handler, even text such as "00" that
                // converts to zero.
                if (txtSanktionUndFristenManagement_Frist.Text != "0")
                {
                    UpdateFaelligDatum(true);
                }
                else
                {
                    // With exactly "0", the due and start dates are cleared and the picker is
                    // unticked, but only once isloading is false.
                    if (!isloading)
                    {
                        // Unhooked first: the due-date handler would count the period from a new
                        // start again.
                        frist.Row.Table.ColumnChanged -= Table_ColumnChanged;
                        frist.FaelligAm = null;
                        frist.FristVonDatum = null;
                        dtpSanktionUndFristenManagement_FaelligAm.Checked = false;
                    }
                }
            }
        }

        #endregion Event
    }
}
