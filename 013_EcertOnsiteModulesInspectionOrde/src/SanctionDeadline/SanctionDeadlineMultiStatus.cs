/*
 * Shows a small modal dialog where the user picks one deadline status from a supplied DataTable
 * and, only for one particular status, a completion date. The caller reads the result back through
 * FK_Status, Status and ErledigtAm after the dialog closes with OK. The constructor binds the
 * table to the combo box and starts with an empty, disabled date field. Committing a selection
 * switches the date field on, set to today, for the matching key, and clears and disables it for
 * any other status. Localize replaces the designer captions with texts from the localization
 * service.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Ecert.Onsite.UI;
using Ecert.Onsite.Core.Services;

namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    /// <summary>
    /// Eine einfache Form für einen neuen FristStatus, der den Status der vorherstehenden (Mehrfach-)Fristen setzt.
    /// </summary>
    public class SanctionDeadlineMultiStatus : OfflineFormBase
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Bound to the status table: ValueMember "PK_ST" supplies the int that FK_Status reads,
        /// and DisplayMember "Bezeichnung" supplies the text that Status reads.
        /// </summary>
        private Ecert.Onsite.UI.Controls.MidetecComboBox cmbFristStatus_Bezeichnung;
        private System.Windows.Forms.Label lblSanctionDeadlineMultiStatus_FristStatus;
        /// <summary>
        /// Stays disabled and null unless the committed status matches the key tested in the
        /// selection handler.
        /// </summary>
        private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpSanktionUndFristenManagement_ErledigtAm;
        private System.Windows.Forms.Label lblSanctionDeadlineMultiStatus_ErledigtAm;
        private System.Windows.Forms.Button btnSanctionDeadlineMultiStatus_OK;
        private System.Windows.Forms.Button btnSanctionDeadlineMultiStatus_Cancel;

        /// <summary>
        /// Spiegelung des Status: Liefert die gewählte FristStatus-ID.
        /// </summary>
        public int FK_Status { get { return (int)cmbFristStatus_Bezeichnung.SelectedValue; } }

        /// <summary>
        /// Spiegelung des Status: Liefert den gewählten FristStatus-Bezeichner.
        /// </summary>
        public string Status { get { return cmbFristStatus_Bezeichnung.Text; } }

        /// <summary>
        /// Spiegelung des Datums "Erledigt am" in die aufrufende Form.
        /// </summary>
        public object ErledigtAm { get { return dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull; } }

        /// <summary>
        /// Parametrisierter Konstruktor, um die Status als Datenquelle für
        /// die Auswahl des später anzuwendenden Fristensatus zu nutzen.
        /// </summary>
        /// <param name="status">Eine Liste alle verfügbaren Fristenstatus.</param>
        public SanctionDeadlineMultiStatus(DataTable status)
        {
            this.InitializeComponent();
            // The table must contain the columns PK_ST and Bezeichnung that InitializeComponent
            // configures.
            this.cmbFristStatus_Bezeichnung.DataSource = status;
            this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = DateTime.Today;
            this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = null;
            // The date starts disabled, so ErledigtAm returns null until a matching status is
            // committed.
            this.dtpSanktionUndFristenManagement_ErledigtAm.Enabled = false;
        }

        /// <summary>
        /// Übersetzung des Formulars.
        /// </summary>
        public override void Localize()
        {
            ILocalizationService localService = ServiceManager.Current.GetService<ILocalizationService>();
            localService.GetObject("SanktionUndFristenManagement");
            // The chained assignment puts the same text on the label and the window title; the
            // second argument to GetText is the fallback text.
            this.lblSanctionDeadlineMultiStatus_FristStatus.Text = this.Text = localService.GetObject("SanktionUndFristenManagementWorkflow").GetText("Status", "State");
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.Text = localService.GetObject("SanktionUndFristenManagementWorkflow").GetText("ErledigtAm", "Finished On");
            this.btnSanctionDeadlineMultiStatus_OK.Text = localService.GetObject("SanktionUndFristenManagementWorkflow").GetText("OK", "OK");
            this.btnSanctionDeadlineMultiStatus_Cancel.Text = localService.GetObject("SanktionUndFristenManagementWorkflow").GetText("Abbrechen", "Cancel");
        }

        private void btnSanktionUndFristenManagement_Cancel_Click(object sender, System.EventArgs e)
        {
            // The Cancel button's DialogResult is Cancel, and the button is also the form's
            // CancelButton, so pressing Escape takes this path too.
            this.Close();
        }

        private void btnSanktionUndFristenManagement_OK_Click(object sender, System.EventArgs e)
        {
            // The caller should check for OK before reading FK_Status, Status and ErledigtAm.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Setzt das Datum "Erledigt am" auf heute, sofern der Status "erledigt" ausgewählt wird.
        /// In allen anderen Status-Fällen wird das Datum geleert.
        /// </summary>
        private void cmbFristStatus_Bezeichnung_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // PK 1026303 ist der Status "erledigt"
            if ((this.cmbFristStatus_Bezeichnung.SelectedValue != null) && ((int)this.cmbFristStatus_Bezeichnung.SelectedValue == 1026303))
            {
                // The field is enabled before the value is set, so the user can change today's
                // date.
                this.dtpSanktionUndFristenManagement_ErledigtAm.Enabled = true;
                this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = DateTime.Today;
            }
            else
            {
                // Every other status, and an empty selection, clears the date so that ErledigtAm
                // returns null.
                this.dtpSanktionUndFristenManagement_ErledigtAm.Enabled = false;
                this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = null;
            }
        }

        #region Vom Designer generiert.
        protected override void Dispose(bool disposing)
        {
            // This guard is needed because InitializeComponent never assigns components.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout, connects SelectionChangeCommitted and both button Click handlers, and
        /// sets the Cancel button as CancelButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbFristStatus_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
            this.lblSanctionDeadlineMultiStatus_FristStatus = new System.Windows.Forms.Label();
            this.dtpSanktionUndFristenManagement_ErledigtAm = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
            this.lblSanctionDeadlineMultiStatus_ErledigtAm = new System.Windows.Forms.Label();
            this.btnSanctionDeadlineMultiStatus_OK = new System.Windows.Forms.Button();
            this.btnSanctionDeadlineMultiStatus_Cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cmbFristStatus_Bezeichnung
            // 
            this.cmbFristStatus_Bezeichnung.DataItemMember = "STFristStatus";
            this.cmbFristStatus_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbFristStatus_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFristStatus_Bezeichnung.Location = new System.Drawing.Point(103, 11);
            this.cmbFristStatus_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
            this.cmbFristStatus_Bezeichnung.Name = "cmbFristStatus_Bezeichnung";
            this.cmbFristStatus_Bezeichnung.ObjektProperties.Attribut = "FK_Friststatus";
            this.cmbFristStatus_Bezeichnung.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.cmbFristStatus_Bezeichnung.Size = new System.Drawing.Size(257, 21);
            this.cmbFristStatus_Bezeichnung.TabIndex = 1;
            this.cmbFristStatus_Bezeichnung.Tag = "SanktionUndFristenManagement_FK_Friststatus";
            this.cmbFristStatus_Bezeichnung.UseDelFlagAdapter = false;
            this.cmbFristStatus_Bezeichnung.ValueMember = "PK_ST";
            this.cmbFristStatus_Bezeichnung.SelectionChangeCommitted += new System.EventHandler(this.cmbFristStatus_Bezeichnung_SelectionChangeCommitted);
            // 
            // lblSanctionDeadlineMultiStatus_FristStatus
            // 
            this.lblSanctionDeadlineMultiStatus_FristStatus.AutoSize = true;
            this.lblSanctionDeadlineMultiStatus_FristStatus.Location = new System.Drawing.Point(12, 14);
            this.lblSanctionDeadlineMultiStatus_FristStatus.Name = "lblSanctionDeadlineMultiStatus_FristStatus";
            this.lblSanctionDeadlineMultiStatus_FristStatus.Size = new System.Drawing.Size(40, 13);
            this.lblSanctionDeadlineMultiStatus_FristStatus.TabIndex = 0;
            this.lblSanctionDeadlineMultiStatus_FristStatus.Text = "Status:";
            this.lblSanctionDeadlineMultiStatus_FristStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dtpSanktionUndFristenManagement_ErledigtAm
            // 
            this.dtpSanktionUndFristenManagement_ErledigtAm.Checked = false;
            this.dtpSanktionUndFristenManagement_ErledigtAm.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpSanktionUndFristenManagement_ErledigtAm.Location = new System.Drawing.Point(103, 36);
            this.dtpSanktionUndFristenManagement_ErledigtAm.Name = "dtpSanktionUndFristenManagement_ErledigtAm";
            this.dtpSanktionUndFristenManagement_ErledigtAm.ObjektProperties.Attribut = "ErledigtAm";
            this.dtpSanktionUndFristenManagement_ErledigtAm.ObjektProperties.ObjektName = "SanktionUndFristenManagement";
            this.dtpSanktionUndFristenManagement_ErledigtAm.ShowCheckBox = true;
            this.dtpSanktionUndFristenManagement_ErledigtAm.Size = new System.Drawing.Size(108, 20);
            this.dtpSanktionUndFristenManagement_ErledigtAm.TabIndex = 3;
            this.dtpSanktionUndFristenManagement_ErledigtAm.ValueOrNull = null;
            // 
            // lblSanctionDeadlineMultiStatus_ErledigtAm
            // 
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.AutoSize = true;
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.Location = new System.Drawing.Point(12, 42);
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.Name = "lblSanctionDeadlineMultiStatus_ErledigtAm";
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.Size = new System.Drawing.Size(60, 13);
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.TabIndex = 2;
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.Text = "ErledigtAm:";
            this.lblSanctionDeadlineMultiStatus_ErledigtAm.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnSanctionDeadlineMultiStatus_OK
            // 
            this.btnSanctionDeadlineMultiStatus_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSanctionDeadlineMultiStatus_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSanctionDeadlineMultiStatus_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSanctionDeadlineMultiStatus_OK.Location = new System.Drawing.Point(145, 86);
            this.btnSanctionDeadlineMultiStatus_OK.Name = "btnSanctionDeadlineMultiStatus_OK";
            this.btnSanctionDeadlineMultiStatus_OK.Size = new System.Drawing.Size(104, 23);
            this.btnSanctionDeadlineMultiStatus_OK.TabIndex = 4;
            this.btnSanctionDeadlineMultiStatus_OK.Text = "OK";
            this.btnSanctionDeadlineMultiStatus_OK.Click += new System.EventHandler(this.btnSanktionUndFristenManagement_OK_Click);
            // 
            // btnSanctionDeadlineMultiStatus_Cancel
            // 
            this.btnSanctionDeadlineMultiStatus_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSanctionDeadlineMultiStatus_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSanctionDeadlineMultiStatus_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSanctionDeadlineMultiStatus_Cancel.Location = new System.Drawing.Point(255, 86);
            this.btnSanctionDeadlineMultiStatus_Cancel.Name = "btnSanctionDeadlineMultiStatus_Cancel";
            this.btnSanctionDeadlineMultiStatus_Cancel.Size = new System.Drawing.Size(104, 23);
            this.btnSanctionDeadlineMultiStatus_Cancel.TabIndex = 5;
            this.btnSanctionDeadlineMultiStatus_Cancel.Text = "Abbrechen";
            this.btnSanctionDeadlineMultiStatus_Cancel.Click += new System.EventHandler(this.btnSanktionUndFristenManagement_Cancel_Click);
            // 
            // SanctionDeadlineMultiStatus
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnSanctionDeadlineMultiStatus_Cancel;
            this.ClientSize = new System.Drawing.Size(371, 121);
            this.Controls.Add(this.btnSanctionDeadlineMultiStatus_OK);
            this.Controls.Add(this.btnSanctionDeadlineMultiStatus_Cancel);
            this.Controls.Add(this.dtpSanktionUndFristenManagement_ErledigtAm);
            this.Controls.Add(this.lblSanctionDeadlineMultiStatus_ErledigtAm);
            this.Controls.Add(this.cmbFristStatus_Bezeichnung);
            this.Controls.Add(this.lblSanctionDeadlineMultiStatus_FristStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SanctionDeadlineMultiStatus";
            this.Text = "SanctionDeadlineMultiStatus";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
