/*
 * Shows a small dialog that collects a deadline extension: a whole number typed into a digits-only
 * text box, a time unit picked from a table the caller supplies, and an optional maximum date. The
 * caller builds it with the unit table, shows it and, after OK, reads Frist, Zeiteinheit and
 * MaxDatum. Cancel only closes the form; the button's DialogResult of Cancel becomes the result.
 * Localize replaces the designer captions with localized texts, falling back to English defaults.
 */
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    public class SanctionDeadlineExtend : OfflineFormBase
    {
        private IContainer components;
        private Button btnSanctionDeadlineExtend_OK;
        private Button btnSanctionDeadlineExtend_Cancel;
        private NullableDateTimePicker dtpSanctionDeadlineExtend_MaxDatum;
        private MidetecComboBox cmbZeitEinheit_Bezeichnung;
        private Label lblSanctionDeadlineExtend_FristTage;
        private Label lblSanctionDeadlineExtend_MaxDatum;
        private MidetecTextBox txtSanctionDeadlineExtend_Frist;

        public int Frist
        {
            get
            {
                // Keystrokes are limited to digits and control characters, so any non-empty text
                // should normally parse; an empty box yields 0. Pasted text or a value past
                // Int32.MaxValue (e.g. "99999999999") also yields 0.
                int frist;
                if (((Control)this.txtSanctionDeadlineExtend_Frist).Text.Length > 0 && int.TryParse(((Control)this.txtSanctionDeadlineExtend_Frist).Text, out frist))
                    return frist;
                else
                    return 0;
            }
        }

        public string Zeiteinheit
        {
            get
            {
                // Returns the selected row's PK_ST value, which InitializeComponent sets as
                // ValueMember. If nothing is selected, for example because the table is empty, it
                // returns an empty string.
                if (((ListControl)this.cmbZeitEinheit_Bezeichnung).SelectedValue != null)
                    return ((ListControl)this.cmbZeitEinheit_Bezeichnung).SelectedValue.ToString();
                else
                    return "";
            }
        }

        public object MaxDatum
        {
            get
            {
                // This starts as null because the constructor leaves it that way, so callers must
                // handle null before treating it as a date.
                return this.dtpSanctionDeadlineExtend_MaxDatum.ValueOrNull;
            }
        }

        /// <summary>
        /// The table must have Bezeichnung and PK_ST columns. InitializeComponent sets these as the
        /// display and value members before the DataSource is bound here.
        /// </summary>
        public SanctionDeadlineExtend(DataTable zeitEinheit)
        {
            this.InitializeComponent();
            ((ComboBox)this.cmbZeitEinheit_Bezeichnung).DataSource = (object)zeitEinheit;
            this.dtpSanctionDeadlineExtend_MaxDatum.ValueOrNull = (object)DateTime.Today;
            // Only this last assignment decides the starting value. MaxDatum is null until the
            // user sets a date, and removing this line would make today the default.
            this.dtpSanctionDeadlineExtend_MaxDatum.ValueOrNull = (object)null;
        }

        public override void Localize()
        {
            ILocalizationService service = ServiceManager.Current.GetService<ILocalizationService>();
            service.GetObject("SanktionUndFristenManagement");
            // The chained assignment gives the label and the window title the same Frist text.
            this.lblSanctionDeadlineExtend_FristTage.Text = this.Text = service.GetObject("SanktionUndFristenManagementWorkflow").GetText("Frist", "Deadline");
            this.lblSanctionDeadlineExtend_MaxDatum.Text = service.GetObject("SanktionUndFristenManagementWorkflow").GetText("MaxDatum", "Max Date");
            this.btnSanctionDeadlineExtend_OK.Text = service.GetObject("SanktionUndFristenManagementWorkflow").GetText("OK", "OK");
            this.btnSanctionDeadlineExtend_Cancel.Text = service.GetObject("SanktionUndFristenManagementWorkflow").GetText("Abbrechen", "Cancel");
        }

        private void btnSanctionDeadlineExtend_Cancel_Click(object sender, EventArgs e)
        {
            // No DialogResult is set here; the button's Cancel value becomes the dialog result.
            this.Close();
        }

        private void btnSanctionDeadlineExtend_OK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void txtSanctionDeadlineExtend_Frist_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits pass through, and so do control characters such as backspace. Any other key
            // is marked handled so it is never inserted.
            if (char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar))
                return;
            e.Handled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The date picker shows a check box so the maximum date can stay unset. Assigning the
        /// Cancel button as CancelButton lets Escape close the dialog with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSanctionDeadlineExtend_Cancel = new Button();
            this.btnSanctionDeadlineExtend_OK = new Button();
            this.dtpSanctionDeadlineExtend_MaxDatum = new NullableDateTimePicker();
            this.cmbZeitEinheit_Bezeichnung = new MidetecComboBox();
            this.lblSanctionDeadlineExtend_FristTage = new Label();
            this.lblSanctionDeadlineExtend_MaxDatum = new Label();
            this.txtSanctionDeadlineExtend_Frist = new MidetecTextBox();
            this.SuspendLayout();
            this.btnSanctionDeadlineExtend_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSanctionDeadlineExtend_Cancel.DialogResult = DialogResult.Cancel;
            this.btnSanctionDeadlineExtend_Cancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSanctionDeadlineExtend_Cancel.Location = new Point(219, 62);
            this.btnSanctionDeadlineExtend_Cancel.Name = "btnSanctionDeadlineExtend_Cancel";
            this.btnSanctionDeadlineExtend_Cancel.Size = new Size(104, 23);
            this.btnSanctionDeadlineExtend_Cancel.TabIndex = 6;
            this.btnSanctionDeadlineExtend_Cancel.Text = "Abbrechen";
            this.btnSanctionDeadlineExtend_Cancel.Click += new EventHandler(this.btnSanctionDeadlineExtend_Cancel_Click);
            this.btnSanctionDeadlineExtend_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSanctionDeadlineExtend_OK.DialogResult = DialogResult.OK;
            this.btnSanctionDeadlineExtend_OK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnSanctionDeadlineExtend_OK.Location = new Point(109, 62);
            this.btnSanctionDeadlineExtend_OK.Name = "btnSanctionDeadlineExtend_OK";
            this.btnSanctionDeadlineExtend_OK.Size = new Size(104, 23);
            this.btnSanctionDeadlineExtend_OK.TabIndex = 5;
            this.btnSanctionDeadlineExtend_OK.Text = "OK";
            this.btnSanctionDeadlineExtend_OK.Click += new EventHandler(this.btnSanctionDeadlineExtend_OK_Click);
            ((DateTimePicker)this.dtpSanctionDeadlineExtend_MaxDatum).Checked = false;
            ((DateTimePicker)this.dtpSanctionDeadlineExtend_MaxDatum).Format = DateTimePickerFormat.Short;
            ((Control)this.dtpSanctionDeadlineExtend_MaxDatum).Location = new Point(181, 33);
            ((Control)this.dtpSanctionDeadlineExtend_MaxDatum).Name = "dtpSanctionDeadlineExtend_MaxDatum";
            this.dtpSanctionDeadlineExtend_MaxDatum.ObjektProperties.Attribut = "MaxDatum";
            this.dtpSanctionDeadlineExtend_MaxDatum.ObjektProperties.ObjektName = "SanctionDeadlineExtend";
            ((DateTimePicker)this.dtpSanctionDeadlineExtend_MaxDatum).ShowCheckBox = true;
            ((Control)this.dtpSanctionDeadlineExtend_MaxDatum).Size = new Size(141, 20);
            ((Control)this.dtpSanctionDeadlineExtend_MaxDatum).TabIndex = 4;
            this.dtpSanctionDeadlineExtend_MaxDatum.ValueOrNull = (object)null;
            this.cmbZeitEinheit_Bezeichnung.DataItemMember = "STZeiteinheiten";
            ((ListControl)this.cmbZeitEinheit_Bezeichnung).DisplayMember = "Bezeichnung";
            ((ComboBox)this.cmbZeitEinheit_Bezeichnung).DropDownStyle = ComboBoxStyle.DropDownList;
            ((Control)this.cmbZeitEinheit_Bezeichnung).Location = new Point(181, 7);
            ((Control)this.cmbZeitEinheit_Bezeichnung).Margin = new Padding(2);
            ((Control)this.cmbZeitEinheit_Bezeichnung).Name = "cmbZeitEinheit_Bezeichnung";
            this.cmbZeitEinheit_Bezeichnung.ObjektProperties.Attribut = "Zeiteinheit";
            this.cmbZeitEinheit_Bezeichnung.ObjektProperties.ObjektName = "SanctionDeadlineExtend";
            ((Control)this.cmbZeitEinheit_Bezeichnung).Size = new Size(141, 21);
            ((Control)this.cmbZeitEinheit_Bezeichnung).TabIndex = 2;
            ((Control)this.cmbZeitEinheit_Bezeichnung).Tag = (object)"SanctionDeadlineExtend_Zeiteinheit";
            this.cmbZeitEinheit_Bezeichnung.UseDelFlagAdapter = false;
            ((ListControl)this.cmbZeitEinheit_Bezeichnung).ValueMember = "PK_ST";
            this.lblSanctionDeadlineExtend_FristTage.AutoSize = true;
            this.lblSanctionDeadlineExtend_FristTage.Location = new Point(12, 9);
            this.lblSanctionDeadlineExtend_FristTage.Name = "lblSanctionDeadlineExtend_FristTage";
            this.lblSanctionDeadlineExtend_FristTage.Size = new Size(29, 13);
            this.lblSanctionDeadlineExtend_FristTage.TabIndex = 0;
            this.lblSanctionDeadlineExtend_FristTage.Text = "Frist:";
            this.lblSanctionDeadlineExtend_FristTage.TextAlign = ContentAlignment.MiddleLeft;
            this.lblSanctionDeadlineExtend_MaxDatum.AutoSize = true;
            this.lblSanctionDeadlineExtend_MaxDatum.Location = new Point(12, 38);
            this.lblSanctionDeadlineExtend_MaxDatum.Name = "lblSanctionDeadlineExtend_MaxDatum";
            this.lblSanctionDeadlineExtend_MaxDatum.Size = new Size(61, 13);
            this.lblSanctionDeadlineExtend_MaxDatum.TabIndex = 3;
            this.lblSanctionDeadlineExtend_MaxDatum.Text = "MaxDatum:";
            this.lblSanctionDeadlineExtend_MaxDatum.TextAlign = ContentAlignment.MiddleLeft;
            ((TextBoxBase)this.txtSanctionDeadlineExtend_Frist).BorderStyle = BorderStyle.FixedSingle;
            ((Control)this.txtSanctionDeadlineExtend_Frist).ForeColor = SystemColors.HotTrack;
            ((Control)this.txtSanctionDeadlineExtend_Frist).Location = new Point(105, 7);
            ((Control)this.txtSanctionDeadlineExtend_Frist).Margin = new Padding(2);
            ((Control)this.txtSanctionDeadlineExtend_Frist).Name = "txtSanctionDeadlineExtend_Frist";
            this.txtSanctionDeadlineExtend_Frist.ObjektProperties.Attribut = "Frist";
            this.txtSanctionDeadlineExtend_Frist.ObjektProperties.ObjektName = "SanctionDeadlineExtend";
            ((Control)this.txtSanctionDeadlineExtend_Frist).Size = new Size(63, 20);
            ((Control)this.txtSanctionDeadlineExtend_Frist).TabIndex = 1;
            ((Control)this.txtSanctionDeadlineExtend_Frist).TabStop = false;
            ((TextBox)this.txtSanctionDeadlineExtend_Frist).TextAlign = HorizontalAlignment.Right;
            ((Control)this.txtSanctionDeadlineExtend_Frist).KeyPress += new KeyPressEventHandler(this.txtSanctionDeadlineExtend_Frist_KeyPress);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = (IButtonControl)this.btnSanctionDeadlineExtend_Cancel;
            this.ClientSize = new Size(335, 97);
            this.Controls.Add((Control)this.dtpSanctionDeadlineExtend_MaxDatum);
            this.Controls.Add((Control)this.cmbZeitEinheit_Bezeichnung);
            this.Controls.Add((Control)this.lblSanctionDeadlineExtend_FristTage);
            this.Controls.Add((Control)this.lblSanctionDeadlineExtend_MaxDatum);
            this.Controls.Add((Control)this.txtSanctionDeadlineExtend_Frist);
            this.Controls.Add((Control)this.btnSanctionDeadlineExtend_OK);
            this.Controls.Add((Control)this.btnSanctionDeadlineExtend_Cancel);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = nameof(SanctionDeadlineExtend);
            this.Text = nameof(SanctionDeadlineExtend);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
