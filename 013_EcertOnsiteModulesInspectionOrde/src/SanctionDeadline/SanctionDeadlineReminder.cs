/*
 * Shows a small dialog that asks for the date of the next reminder. After OK, the caller reads
 * ReminderOn from a nullable date picker that starts at today. Cancel closes the form with the
 * Cancel result from its button, and Escape does the same through CancelButton. Localize swaps the
 * designer captions for localized texts with English fallbacks.
 */
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    public class SanctionDeadlineReminder : OfflineFormBase
    {
        private IContainer components;
        private Button btnSanctionDeadlineMultiStatus_OK;
        private Button btnSanctionDeadlineMultiStatus_Cancel;
        private NullableDateTimePicker dtpSanctionDeadlineReminder_NaechsteErinnerung;
        private Label lblSanctionDeadlineReminder_NaechsteErinnerung;

        public object ReminderOn
        {
            get
            {
                return this.dtpSanctionDeadlineReminder_NaechsteErinnerung.ValueOrNull;
            }
        }

        public SanctionDeadlineReminder()
        {
            this.InitializeComponent();
            // Today is the final starting value here, overriding the null set in
            // InitializeComponent. ReminderOn therefore returns today unless the user changes the
            // picker.
            this.dtpSanctionDeadlineReminder_NaechsteErinnerung.ValueOrNull = (object)DateTime.Today;
        }

        public override void Localize()
        {
            ILocalizationService service = ServiceManager.Current.GetService<ILocalizationService>();
            service.GetObject("SanktionUndFristenManagement");
            // The label and the window title get the same reminder text.
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.Text = this.Text = service.GetObject("SanktionUndFristenManagementWorkflow").GetText("NaechsteErinnerung", "Reminder On");
            this.btnSanctionDeadlineMultiStatus_OK.Text = service.GetObject("SanktionUndFristenManagementWorkflow").GetText("OK", "OK");
            this.btnSanctionDeadlineMultiStatus_Cancel.Text = service.GetObject("SanktionUndFristenManagementWorkflow").GetText("Abbrechen", "Cancel");
        }

        private void btnSanctionDeadlineReminder_Cancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSanctionDeadlineReminder_OK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult before Close makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The picker shows a check box so the date can be switched off. The title set here is
        /// overwritten whenever Localize runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSanctionDeadlineMultiStatus_OK = new Button();
            this.btnSanctionDeadlineMultiStatus_Cancel = new Button();
            this.dtpSanctionDeadlineReminder_NaechsteErinnerung = new NullableDateTimePicker();
            this.lblSanctionDeadlineReminder_NaechsteErinnerung = new Label();
            this.SuspendLayout();
            this.btnSanctionDeadlineMultiStatus_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSanctionDeadlineMultiStatus_OK.DialogResult = DialogResult.OK;
            this.btnSanctionDeadlineMultiStatus_OK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSanctionDeadlineMultiStatus_OK.Location = new Point(67, 29);
            this.btnSanctionDeadlineMultiStatus_OK.Name = "btnSanctionDeadlineMultiStatus_OK";
            this.btnSanctionDeadlineMultiStatus_OK.Size = new Size(104, 23);
            this.btnSanctionDeadlineMultiStatus_OK.TabIndex = 2;
            this.btnSanctionDeadlineMultiStatus_OK.Text = "OK";
            this.btnSanctionDeadlineMultiStatus_OK.Click += new EventHandler(this.btnSanctionDeadlineReminder_OK_Click);
            this.btnSanctionDeadlineMultiStatus_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSanctionDeadlineMultiStatus_Cancel.DialogResult = DialogResult.Cancel;
            this.btnSanctionDeadlineMultiStatus_Cancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSanctionDeadlineMultiStatus_Cancel.Location = new Point(177, 29);
            this.btnSanctionDeadlineMultiStatus_Cancel.Name = "btnSanctionDeadlineMultiStatus_Cancel";
            this.btnSanctionDeadlineMultiStatus_Cancel.Size = new Size(104, 23);
            this.btnSanctionDeadlineMultiStatus_Cancel.TabIndex = 3;
            this.btnSanctionDeadlineMultiStatus_Cancel.Text = "Abbrechen";
            this.btnSanctionDeadlineMultiStatus_Cancel.Click += new EventHandler(this.btnSanctionDeadlineReminder_Cancel_Click);
            ((DateTimePicker)this.dtpSanctionDeadlineReminder_NaechsteErinnerung).Checked = false;
            ((DateTimePicker)this.dtpSanctionDeadlineReminder_NaechsteErinnerung).Format = DateTimePickerFormat.Short;
            ((Control)this.dtpSanctionDeadlineReminder_NaechsteErinnerung).Location = new Point(172, 3);
            ((Control)this.dtpSanctionDeadlineReminder_NaechsteErinnerung).Name = "dtpSanctionDeadlineReminder_NaechsteErinnerung";
            this.dtpSanctionDeadlineReminder_NaechsteErinnerung.ObjektProperties.Attribut = "NaechsteErinnerung";
            this.dtpSanctionDeadlineReminder_NaechsteErinnerung.ObjektProperties.ObjektName = "SanctionDeadlineReminder";
            ((DateTimePicker)this.dtpSanctionDeadlineReminder_NaechsteErinnerung).ShowCheckBox = true;
            ((Control)this.dtpSanctionDeadlineReminder_NaechsteErinnerung).Size = new Size(108, 20);
            ((Control)this.dtpSanctionDeadlineReminder_NaechsteErinnerung).TabIndex = 1;
            this.dtpSanctionDeadlineReminder_NaechsteErinnerung.ValueOrNull = (object)null;
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.AutoSize = true;
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.Location = new Point(12, 9);
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.Name = "lblSanctionDeadlineReminder_NaechsteErinnerung";
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.Size = new Size(110, 13);
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.TabIndex = 0;
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.Text = "Naechste Erinnerung:";
            this.lblSanctionDeadlineReminder_NaechsteErinnerung.TextAlign = ContentAlignment.MiddleLeft;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = (IButtonControl)this.btnSanctionDeadlineMultiStatus_Cancel;
            this.ClientSize = new Size(293, 64);
            this.Controls.Add((Control)this.dtpSanctionDeadlineReminder_NaechsteErinnerung);
            this.Controls.Add((Control)this.lblSanctionDeadlineReminder_NaechsteErinnerung);
            this.Controls.Add((Control)this.btnSanctionDeadlineMultiStatus_OK);
            this.Controls.Add((Control)this.btnSanctionDeadlineMultiStatus_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(SanctionDeadlineReminder);
            this.Text = "SanctionDeadlineMultiStatus";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
