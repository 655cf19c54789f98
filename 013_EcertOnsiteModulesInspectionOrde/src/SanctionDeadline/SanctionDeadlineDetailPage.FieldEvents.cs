/*
 * Wires the page's WinForms control events to the detail record `frist`. Date, unit and
 * reference-point changes all recompute the due date through `UpdateFaelligDatum(true)`. Picking a
 * `KDLZuFristenManagement` entry copies its values into `frist`. The `ErledigtAm` picker and the
 * `FristStatus` combo update each other, with the shared `start` flag keeping that exchange from
 * feeding back. `Dispose` detaches `Table_ColumnChanged` from the table behind `frist`.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    using Ecert.Onsite.Core.Data.Classes;
    using Ecert.Onsite.UI;
    using Midetec.Core;
    using ValnoVio;
    using System;
    using System.Windows.Forms;

    public partial class SanctionDeadlineDetailPage : OfflineFormBase
    {
        private void cmbZeitEinheit_Bezeichnung_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // `SelectionChangeCommitted` fires only on a user choice, and the due date is
            // recomputed only once a unit value is actually selected.
            if (null != this.cmbZeitEinheit_Bezeichnung && null != this.cmbZeitEinheit_Bezeichnung.SelectedValue)
            {
                this.UpdateFaelligDatum(true);
            }
        }

        private void dtpSanktionUndFristenManagement_MaxDatum_ValueChanged(object sender, EventArgs e)
        {
            if (null != this.dtpSanktionUndFristenManagement_MaxDatum)
            {
                this.UpdateFaelligDatum(true);
            }
        }

        private void cmbKDLZuFristenManagement_Bezeichnung_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The local `frist` shadows the field: the local is the chosen list item, while
            // `this.frist` is the edited record. The cast throws if the combo holds items of
            // another type.
            var frist = (KDLZuFristenManagement)((ComboBox)sender).SelectedItem;

            this.cmbKontrollArten_Bezeichnung.SelectedValue = frist.FK_KontrollArt;
            // An empty model guid leaves the record's current model untouched. Otherwise the field
            // is written first, the bound combo is refreshed from it, and then the model handler
            // runs by hand, because a value set in code raises no `SelectionChangeCommitted`.
            if (CompareEx.IsGuid(frist.FK_SanktionsStufenModell, GuidComparison.NotEmpty))
            {
                this.frist.FK_SanktionsstufenModell = frist.FK_SanktionsStufenModell;
                this.cmbSanktionsstufenModell_Modell.DataBindings[0].ReadValue();
                this.cmbSanktionsstufenModell_Modell_SelectionChangeCommitted(sender, e);
            }

            this.frist.Dienstleistung = frist.Bezeichnung;
        }

        private void SanctionDeadlineDetailPage_Load(object sender, EventArgs e)
        {
            // Clears `isloading` once the form's `Load` event has fired.
            this.isloading = false;
        }

        private void cmbFristBezugZeitpunktCmb_Bezeichnung_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Read-only records keep their picker states and due date as they are.
            if (!this.frist._IsReadOnly)
            {
                Guid fristBezugZeitpunktCmb_Guid = ConvertEx.GuidFromValue(this.cmbFristBezugZeitpunktCmb_Bezeichnung.SelectedValue);

                // Both pickers are editable only while the selected reference point converts to
                // `Guid.Empty`.
                this.dtpSanktionUndFristenManagement_FristVonDatum.Enabled = 
                    this.dtpSanktionUndFristenManagement_FaelligAm.Enabled = fristBezugZeitpunktCmb_Guid == Guid.Empty;

                this.UpdateFaelligDatum(true);
            }
        }

        private void dtpSanktionUndFristenManagement_FristVonDatum_ValueChanged(object sender, EventArgs e)
        {
            this.UpdateFaelligDatum(true);
        }

        private void dtpSanktionUndFristenManagement_FaelligAm_ValueChanged(object sender, EventArgs e)
        {
        }

        private void dtpSanktionUndFristenManagement_ErledigtAm_ValueChanged(object sender, EventArgs e)
        {
            // `init` remembers whether a caller had already set `start`. The flag is raised for
            // the duration of this handler, so the status changes made here are ignored by
            // `cmbFristStatus_Bezeichnung_SelectedValueChanged`. It is reset only if this handler
            // set it.
            bool init = this.start;
            if (!this.start)
            {
                this.start = true;
            }

            if (null != this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull)
            {
                try
                {
                    // Combo and record receive the same status so they stay in step. Any exception
                    // from setting `SelectedValue` is swallowed.
                    if (this.cmbFristStatus_Bezeichnung.DataSource != null)
                    {
                        // Status erledigt
                        this.cmbFristStatus_Bezeichnung.SelectedValue = 1026303;
                        this.frist.FK_FristStatus = 1026303;
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Clearing the date reverts the status to 1026299 only when it is currently
                // 1026303; any other status is kept.
                try
                {
                    // Status erledigt
                    if (this.cmbFristStatus_Bezeichnung.DataSource != null && 
                        this.cmbFristStatus_Bezeichnung.SelectedValue != null && 
                        Convert.ToString(this.cmbFristStatus_Bezeichnung.SelectedValue) == "1026303")
                    {
                        //offen
                        this.cmbFristStatus_Bezeichnung.SelectedValue = 1026299;
                        this.frist.FK_FristStatus = 1026299;
                    }
                }
                catch
                {
                }
            }

            if (!init)
            {
                this.start = false;
            }
        }

        private void cmbFristStatus_Bezeichnung_SelectedValueChanged(object sender, EventArgs e)
        {
            // Skips the update while `start` is set, i.e. while the `ErledigtAm` handler is
            // driving the combo. A user-chosen 1026303 checks the picker and sets it to today; any
            // other value unchecks and clears it.
            if (!this.start && null != this.cmbFristStatus_Bezeichnung && null != this.cmbFristStatus_Bezeichnung.SelectedValue)
            {
                if (this.cmbFristStatus_Bezeichnung.SelectedValue.ToString() == "1026303")
                {
                    this.dtpSanktionUndFristenManagement_ErledigtAm.Checked = true;
                    this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = DateTime.Today;
                }
                else
                {
                    this.dtpSanktionUndFristenManagement_ErledigtAm.Checked = false;
                    this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = null;
                }
            }
        }

        private void chkSanktionUndFristenManagement_Wiederholung_CheckedChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // The due-date handler sits on the order's shared table; it goes with the dialog.
            if (disposing && this.frist != null)
            {
                this.frist.Row.Table.ColumnChanged -= Table_ColumnChanged;
            }
            base.Dispose(disposing);
        }
    }
}
