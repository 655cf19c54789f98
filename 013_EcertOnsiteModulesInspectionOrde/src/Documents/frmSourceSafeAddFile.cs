/*
 * Collects one or more local files plus metadata shared by all of them (file type, web status,
 * date, subject, comment) and turns each file into a document on the inspection order. The caller
 * passes in the object and person ids, the file manager form key, the order and a localized
 * object. DataBind fills both combo boxes and the subject checkbox from the order and the system
 * settings. Files come either from the multi-select open dialog or from SetAddFiles. On OK, each
 * file that has an extension gets its own document row, which is handed to AddDocumentCommand and
 * then deleted, and the order is saved once at the end.
 */
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.InspectionOrder.Commands;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using Midetec.Core;
    using Ecert.Onsite.UI;
    using Ecert.Onsite.UI.Controls;
    using Ecert.Onsite.Core;

    public partial class frmSourceSafeAddFile : Ecert.Onsite.UI.OfflineFormBase
    {
        #region Felder
        /// <summary>
        /// addFilenames stays null until files are picked; until then OK saves nothing but still
        /// closes the form.
        /// </summary>
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder;
        private Guid objectId;
        private Guid personId;
        private int fk_FileManagerFormKey;
        private string[] addFilenames;
        private DateTime aenderungsdatum = DateTime.Now;
        private LocalizedObject localizedObject;
        System.Windows.Forms.Panel pnlBottom;
        #endregion

        #region Konstruktor
        /// <summary>
        /// The arguments are only stored here, with no checks; localizedObject is later copied onto
        /// each new document's LocalizedPhysicalCoordinationStatusObject.
        /// </summary>
        public frmSourceSafeAddFile(Guid objectId, Guid personId, int fk_FileManagerFormKey, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, LocalizedObject localizedObject)
        {
            this.InitializeComponent();
            this.objectId = objectId;
            this.personId = personId;
            this.fk_FileManagerFormKey = fk_FileManagerFormKey;
            this.inspectionOrder = inspectionOrder;
            this.localizedObject = localizedObject;
        }
        #endregion

        #region Methoden
        public override void Localize()
        {
            base.Localize();

            //// Formularobject
            LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("SourceSafeAddFile");

            LocalizationHelper.Localize(this, localizedObject);

            // Calling the handler directly makes the subject box's enabled state and text match
            // the checkbox after localization, even if the checkbox never changed.
            this.chkSourceSafeAddFile_FilenameAsSubject_CheckedChanged(this, EventArgs.Empty);
        }

        public override bool Save()
        {
            this.inspectionOrder.Save();
            return true;
        }
        public override void DataBind()
        {
            // Systemdateiarten in Listbox einfüllen
            this.cmbSystemfileart_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbSystemfileart_Bezeichnung.ValueMember = "PK_ST";

            // Only file-type categories whose Upload and UploadFileType flags are both set are
            // offered. The next line then preselects the default type for this form key.
            this.cmbSystemfileart_Bezeichnung.DataSource = this.inspectionOrder.GetHilfsDatenSystemFileKategorien("STSystemfileart", this.fk_FileManagerFormKey).Where(s => s.Upload && s.UploadFileType).ToArray();
            this.cmbSystemfileart_Bezeichnung.SelectedValue = this.inspectionOrder.GetDefaultFileType(this.fk_FileManagerFormKey);


            // Änerungsbarkeitsarten in Listbox einfüllen
            this.cmbSourceSafeEditFile_Bezeichnung.DisplayMember = "Bezeichnung";
            this.cmbSourceSafeEditFile_Bezeichnung.ValueMember = "PK_ST";

            this.cmbSourceSafeEditFile_Bezeichnung.DataSource = this.inspectionOrder.GetHilfsDaten("STDocumentWebStatus");


            ISystemSettingsService systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            // The setting defaults to true when it is missing. If assigning it changes Checked,
            // CheckedChanged runs and disables and clears the subject box.
            this.chkSourceSafeAddFile_FilenameAsSubject.Checked = systemSettingsService.GetSetting<bool>("Filemanager.Web.FilenameForSubject", true);

        }

        private bool ValidateData()
        {

            ISystemSettingsService systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();
            ILocalizationService localizationService = ServiceManager.Current.GetService<ILocalizationService>();

            // The bool setting becomes 1 or 0. When it is 1, a file type whose value converts to 0
            // fails the check and names the file-type label in the error.
            int FiletypeMandatory = systemSettingsService.GetSetting<bool>("FileManager.FiletypeMandatory", false) ? 1 : 0;

            if (FiletypeMandatory == 1 && this.cmbSystemfileart_Bezeichnung.SelectedValue.ToInt32() == 0)
            {
                MessageBox.Show(String.Format(localizationService.GetText("StatusTexte", "Pflichtfeld", "Field {0} is mandatory!"), this.lblSystemfileart.Text), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        #endregion


        #region Ereignisbehandlung
        /// <summary>
        /// Document-Details als neuen Datensatz in Datenbank speichern
        /// </summary>
        /// <param name="sender">Ereignisquelle</param>
        /// <param name="e">Ereignisargumente</param>
        private void btnEditDocumentDetails_OK_Click(object sender, EventArgs e)
        {
            // With no files selected, validation and saving are skipped and the dialog still
            // closes with DialogResult.OK below.
            if (this.addFilenames != null && this.addFilenames.Length > 0)
            {
                if (!this.ValidateData())
                {
                    return;
                }

                foreach (string addFilename in addFilenames)
                {
                    // A name without a dot is warned about and skipped, and the loop goes on with
                    // the next file. For example "README" is rejected but "report.final.pdf" is
                    // accepted.
                    if (System.IO.Path.GetFileName(addFilename).Contains("."))
                    {
                        //add new document
                        var newDocument = this.inspectionOrder.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.Document>(this.inspectionOrder.m_DataStorage.Dt_Documents, "PK_Document", Guid.NewGuid());

                        newDocument.LocalizedPhysicalCoordinationStatusObject = this.localizedObject;

                        newDocument.Name = System.IO.Path.GetFileName(addFilename);
                        // ContentType is the part after the last dot, so "report.final.pdf" gives
                        // "pdf".
                        newDocument.ContentType = System.IO.Path.GetFileName(addFilename).Split('.').Last();
                        newDocument.LocalPath = addFilename;

                        newDocument.Anmerkung = this.txtSourceSafeAddFile_Anmerkung.Text;
                        // When the box is checked, each document gets its own file name as
                        // subject; otherwise all selected files share the one subject text.
                        if (this.chkSourceSafeAddFile_FilenameAsSubject.Checked)
                        {
                            newDocument.Subject = newDocument.Name;
                        }
                        else
                        {
                            newDocument.Subject = this.txtSourceSafeAddFile_Subject.Text;
                        }
                        newDocument.BetreffDatum = this.dtpSourceSafeAddFile_BetreffDatum.Value;
                        newDocument.Aenderungsdatum = DateTime.Now;

                        if (this.cmbSystemfileart_Bezeichnung.SelectedValue != null)
                        {
                            // The unboxing cast needs the PK_ST values bound as ValueMember to be
                            // int.
                            newDocument.Systemfileart = (int)cmbSystemfileart_Bezeichnung.SelectedValue;
                        }

                        if (this.cmbSourceSafeEditFile_Bezeichnung.SelectedValue != null)
                        {
                            newDocument.DocumentWebStatus = (int)cmbSourceSafeEditFile_Bezeichnung.SelectedValue;
                        }

                        new AddDocumentCommand(this.inspectionOrder, newDocument, this.objectId, this.personId, this.fk_FileManagerFormKey).Execute();

                        // The row only carries the values into the command and is marked deleted
                        // right after the command runs, before the single Save below.
                        newDocument.Row.Delete();
                    }
                    else
                    {
                        Ecert.Onsite.Core.Utils.ShowWarn(string.Format(ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common").GetText("FileWithNoFileExtension", "The File {0} has no file extension and can not be uploaded."), addFilename), MessageBoxButtons.OK);
                    }
                }

                // The order is saved once after every file has been processed, not once per file.
                this.inspectionOrder.Save();
            }

            // OK is returned even when some or all files were skipped for having no extension.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Bearbeiten des Document-Details abbrechen und Form schliessen
        /// </summary>
        /// <param name="sender">Ereignisquelle</param>
        /// <param name="e">Ereignisargumente</param>
        private void btnEditDocumentDetails_Cancel_Click(object sender, EventArgs e)
        {
            // Form schliessen
            this.Close();
        }

        /// <summary>
        /// Datei zur Dokumenten-Ablage hinzufügen
        /// </summary>
        /// <param name="sender">Ereignisquelle</param>
        /// <param name="e">Ereignisargumente</param>
        private void btnAddDocument_FileAuswahl_Click(object sender, EventArgs e)
        {
            // The result of ShowDialog is ignored; the chosen files are taken in the FileOk
            // handler.
            this.openFileDialog.ShowDialog();
        }

        private void openFileDialog_FileOk(object sender, CancelEventArgs e)
        {
            // Multiselect is on, so FileNames can hold several paths. They are passed on only
            // while CheckFileExists is set.
            if (this.openFileDialog.CheckFileExists)
            {
                this.SetAddFiles(this.openFileDialog.FileNames);
            }
        }

        /// <summary>
        /// Public, so a caller can supply paths without using the dialog. Any earlier selection is
        /// replaced, not merged.
        /// </summary>
        public void SetAddFiles(string[] filenames)
        {
            this.addFilenames = filenames;
            // Only the bare names are shown, joined by ';', for example "a.pdf;b.docx". The full
            // paths are kept in addFilenames.
            this.txtSourceSafeAddFile_Name.Text = String.Join(";", filenames.Select(f => new System.IO.FileInfo(f).Name));
            // filenames must hold at least one entry, because First throws on an empty array.
            if ((new System.IO.FileInfo(filenames.First())).Exists) this.aenderungsdatum = DateTime.Now;
        }

        private void frmAddDocument_FormClosing(object sender, FormClosingEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Checking the box disables and empties the subject box, since OK then uses each file's
        /// name. Unchecking enables it again but leaves the text empty.
        /// </summary>
        private void chkSourceSafeAddFile_FilenameAsSubject_CheckedChanged(object sender, EventArgs e)
        {
            this.txtSourceSafeAddFile_Subject.Enabled = !this.chkSourceSafeAddFile_FilenameAsSubject.Checked;
            if (this.chkSourceSafeAddFile_FilenameAsSubject.Checked)
            {
                this.txtSourceSafeAddFile_Subject.Text = "";
            }
        }
    }
}
