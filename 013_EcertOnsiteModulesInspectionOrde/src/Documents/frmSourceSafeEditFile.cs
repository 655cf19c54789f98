/*
 * Edits the detail fields of one document or of several documents in an inspection order: file
 * type, date, subject, comment, web status and inspection status. With one document, DataBind
 * binds each editor directly to the document's properties. With several, each field has a
 * checkbox, and SaveMultiSelection copies only the ticked fields to every document. DataBind fills
 * the lookup combos and sets fileTypeLocked, which ValidateData, SaveMultiSelection and the
 * select-all handler read. OK and Apply validate, copy, then save the inspection order; every
 * close, including after OK, calls RejectChanges on the edited documents.
 */
using System;
using System.Windows.Forms;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Data.Classes;
using System.Collections.Generic;
using Midetec.Core;
using System.Linq;

namespace Ecert.Onsite.Modules.InspectionOrder.Documents
{
    using Document = Ecert.Onsite.Core.Data.Classes.Document;
	public class frmSourceSafeEditFile : OfflineFormBase
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pnlBottom;
		private System.Windows.Forms.Button btnSourceSafeEditFile_Apply;
		private System.Windows.Forms.Button btnSourceSafeEditFile_OK;
		private System.Windows.Forms.Button btnSourceSafeEditFile_Cancel;
		private Ecert.Onsite.UI.Controls.MidetecTextBox txtEditDocumentDetails_Subject;
		private Ecert.Onsite.UI.Controls.MidetecComboBox cmbSystemfileart_Bezeichnung;
		/// <summary>
		/// Ticking this ticks every field checkbox and enables or disables the editors through the
		/// handler chkEditDocumentDetails_SelectAll_CheckedChanged.
		/// </summary>
		private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeEditFile_SelectAll;
		private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeEditFile_Systemfileart;
		private Ecert.Onsite.UI.Controls.NullableDateTimePicker dtpEditDocumentDetails_BetreffDatum;
		private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeEditFile_Betreffdatum;
		private Ecert.Onsite.UI.Controls.MidetecTextBox txtEditDocumentDetails_Anmerkung;
		private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeEditFile_Betreff;
		private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeEditFile_Comment;
		private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeEditFile_DocumentWebStatus;
		private Ecert.Onsite.UI.Controls.MidetecCheckBox chkSourceSafeEditFile_Dokumentpruefstatus;
		/// <summary>
		/// DataBind fills this combo with the STDocumentWebStatus lookup; it is written to
		/// DocumentWebStatus.
		/// </summary>
		private Ecert.Onsite.UI.Controls.MidetecComboBox cmbSourceSafeEditFile_Bezeichnung;
		private Ecert.Onsite.UI.Controls.MidetecComboBox cmbDokumentpruefstatus_Bezeichnung;
		#region Variablen

		/// <summary>
		/// Set only by the single-document constructor; in multi mode it stays null.
		/// </summary>
		private Document document;
		/// <summary>
		/// Set only by the list constructor; DataBind calls First() on it, which throws on an empty
		/// list.
		/// </summary>
		private List<Ecert.Onsite.Core.Data.Classes.Document> documents;
		/// <summary>
		/// The single-document constructor leaves this at the enum's default value, while the list
		/// constructor sets MultiSelection.
		/// </summary>
		private EditDocumentDetailsMode editDocumentDetailsMode;
		/// <summary>
		/// Set to true by DataBind when the selected documents do not all share one
		/// FilemangerFormKey, so no common file type list exists.
		/// </summary>
		private bool fileTypeLocked;
		/// <summary>
		/// Supplies the lookup data for the combos and is saved in both constructors, in Save, on
		/// OK and on Apply.
		/// </summary>
		private Core.Data.Classes.InspectionOrder inspectionOrder;

		#endregion

		#region Konstruktoren

		/// <summary>
		/// Initializes a new instance of the <see cref="frmSourceSafeEditFile"/> class.
		/// </summary>
		public frmSourceSafeEditFile(Document document, Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			InitializeComponent();
			this.document = document;
			this.inspectionOrder = inspectionOrder;

			// Only the single-document form gets the document name appended to its title; the list
			// constructor keeps the designer title.
			this.Text += " " + document.Name;

			// Both constructors save the order before the dialog shows any editor, so the save
			// runs before any edit is made here.
			inspectionOrder.Save();
		}

		public frmSourceSafeEditFile(List<Document> documents, Core.Data.Classes.InspectionOrder inspectionOrder)
		{
			InitializeComponent();
			this.documents = documents;
			this.inspectionOrder = inspectionOrder;
			this.editDocumentDetailsMode = EditDocumentDetailsMode.MultiSelection;

			inspectionOrder.Save();
		}
		#endregion

		#region public override void Localize()
		/// <summary>
		/// Applies the texts of the localization object "SourceSafeEditFile" to this form's
		/// controls after the base localization.
		/// </summary>
		public override void Localize()
		{
			base.Localize();
			ILocalizationService objLocale = ServiceManager.Current.GetService<ILocalizationService>();
			LocalizedObject localizer = objLocale.GetObject("SourceSafeEditFile");
			LocalizationHelper.Localize(this, localizer);
		}
		#endregion
		#region public override bool Save()
		/// <summary>
		/// Only saves the order and always reports success; it does not call SaveMultiSelection, so
		/// ticked multi-selection values are not copied here.
		/// </summary>
		public override bool Save()
		{
			inspectionOrder.Save();
			return true;
		}
		#endregion
		#region public override void DataBind()
		public override void DataBind()
		{
			//hiermit geben wir dem erstem Dropdown in der eidtDid-Seite 
			//das Sollverhalten mit auf. Wir wollen auch hier nur die
			//Einträge zeigen, die per ausgewählter DId erlaubt sind

			cmbSourceSafeEditFile_Bezeichnung.DisplayMember = "Bezeichnung";
			// DisplayMember and ValueMember are set before DataSource, so the bound list uses
			// Bezeichnung as text and PK_ST as value from the start.
			cmbSourceSafeEditFile_Bezeichnung.ValueMember = "PK_ST";
			cmbSourceSafeEditFile_Bezeichnung.DataSource = inspectionOrder.GetHilfsDaten("STDocumentWebStatus");

			cmbDokumentpruefstatus_Bezeichnung.DisplayMember = "Bezeichnung";
			cmbDokumentpruefstatus_Bezeichnung.ValueMember = "PK_ST";
			cmbDokumentpruefstatus_Bezeichnung.DataSource = inspectionOrder.GetHilfsDaten("STDokumentpruefstatus");
			if (this.editDocumentDetailsMode == EditDocumentDetailsMode.SingleSelection)
			{
				cmbSystemfileart_Bezeichnung.DisplayMember = "Bezeichnung";
				cmbSystemfileart_Bezeichnung.ValueMember = "PK_ST";

				// The current type is kept even if it is not an upload type. For example, with
				// Systemfileart 4, the entry with PK_ST 4 stays while other entries need
				// UploadFileType true.
				int activeFiletypeId = document.Systemfileart;

				cmbSystemfileart_Bezeichnung.DataSource
					= inspectionOrder.GetHilfsDatenSystemFileKategorien("STSystemfileart",Convert.ToInt32(document.FilemangerFormKey))
					.Where(s => Convert.ToInt32(s.PK_ST) == activeFiletypeId || s.UploadFileType)
					.ToArray();

				// Bindings write edits straight into the document, which is why OK and Apply copy
				// nothing in single mode.
				txtEditDocumentDetails_Anmerkung.DataBindings.Add(new Binding("Text", document, "Anmerkung"));
				txtEditDocumentDetails_Subject.DataBindings.Add(new Binding("Text", document, "Subject"));
				cmbSystemfileart_Bezeichnung.DataBindings.Add(new Binding("SelectedValue", document, "Systemfileart"));
				cmbSourceSafeEditFile_Bezeichnung.DataBindings.Add(new Binding("SelectedValue", document, "DocumentWebStatus"));
				cmbDokumentpruefstatus_Bezeichnung.DataBindings.Add(new Binding("SelectedValue", document, "Dokumentpruefstatus"));
				// Binding to ValueOrNull with formatting enabled lets a null BetreffDatum show as
				// an unticked picker.
				dtpEditDocumentDetails_BetreffDatum.DataBindings.Add("ValueOrNull", document, "BetreffDatum", true);

				dtpEditDocumentDetails_BetreffDatum.Enabled = true;
				cmbSystemfileart_Bezeichnung.Enabled = true;
				txtEditDocumentDetails_Anmerkung.Enabled = true;
				txtEditDocumentDetails_Subject.Enabled = true;
				cmbSourceSafeEditFile_Bezeichnung.Enabled = true;
				cmbDokumentpruefstatus_Bezeichnung.Enabled = true;

				// Single mode edits every field directly, so the per-field checkboxes have no role
				// and are switched off.
				chkSourceSafeEditFile_SelectAll.Enabled = false;
				chkSourceSafeEditFile_Betreff.Enabled = false;
				chkSourceSafeEditFile_Systemfileart.Enabled = false;
				chkSourceSafeEditFile_Comment.Enabled = false;
				chkSourceSafeEditFile_Betreffdatum.Enabled = false;
				chkSourceSafeEditFile_DocumentWebStatus.Enabled = false;
				chkSourceSafeEditFile_Dokumentpruefstatus.Enabled = false;
				return;
			}
			else
			{
				// change the layout of form... If the documets aren'T the same type
				// we lock the file type

				var firstDocument = documents.First();
				// Only the first document's type is used to keep a non-upload type in the list.
				var preSelectedFilterType = firstDocument.Systemfileart;
				bool allTypesAreEqual = true;
				// Every document is compared with the first one. For example, keys 3, 3, 5 give
				// false, and the file type is locked below.
				foreach (var item in documents)
				{
					if (firstDocument.FilemangerFormKey != item.FilemangerFormKey)
					{
						allTypesAreEqual = false;
					}
				}

				if (allTypesAreEqual)
				{
					// When the keys match, the combo gets a common list but stays disabled until
					// its checkbox is ticked.
					cmbSystemfileart_Bezeichnung.DataSource
						= inspectionOrder.GetHilfsDatenSystemFileKategorien("STSystemfileart",Convert.ToInt32(firstDocument.FilemangerFormKey))
						.Where(s => Convert.ToInt32(s.PK_ST) == preSelectedFilterType || s.UploadFileType)
						.ToArray();

					return;
				}
			}



			// Reached only in multi mode with mixed FilemangerFormKey values; the file type can
			// then be neither chosen nor saved.
			chkSourceSafeEditFile_Systemfileart.Enabled = false;
			cmbSystemfileart_Bezeichnung.Enabled = false;

			fileTypeLocked = true;
		}
		#endregion
		#region private void btnEditDocumentDetails_OK_Click(object sender, EventArgs e)
		private void btnEditDocumentDetails_OK_Click(object sender, EventArgs e)
		{
			// A failed mandatory-type check keeps the dialog open with nothing copied or saved.
			if (!ValidateData())
			{
				return;
			}

			if (editDocumentDetailsMode == EditDocumentDetailsMode.MultiSelection)
			{
				SaveMultiSelection();
			}

			// Saving must come before Close, because Close raises FormClosing, which calls
			// RejectChanges on the documents.
			inspectionOrder.Save();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion
		#region private void btnEditDocumentDetails_Cancel_Click(object sender, EventArgs e)
		/// <summary>
		/// The Cancel button also has DialogResult.Cancel, and Close then raises FormClosing, so
		/// RejectChanges runs a second time on each document.
		/// </summary>
		private void btnEditDocumentDetails_Cancel_Click(object sender, EventArgs e)
		{
			if (this.editDocumentDetailsMode == EditDocumentDetailsMode.SingleSelection)
			{
				document.RejectChanges();
			}
			else
			{
				foreach (Document document in this.documents)
				{
					document.RejectChanges();
				}
			}
			this.Close();
		}
		#endregion
		#region private bool ValidateData()
		/// <summary>
		/// Passes without a check when the file type checkbox is enabled but unticked, or the file
		/// type is locked, because then no type change is applied. In single mode that checkbox is
		/// disabled, so the mandatory check always runs there.
		/// </summary>
		private bool ValidateData()
		{
			if (fileTypeLocked || (chkSourceSafeEditFile_Systemfileart.Enabled && !chkSourceSafeEditFile_Systemfileart.Checked))
			{
				return true; // this is fine..change of type not intended
										 // we bypass validation and skip...
			}

			// Settings are read only when a type change is really intended, because of the early
			// return above.
			ISystemSettingsService objSystemSettings = ServiceManager.Current.GetService<ISystemSettingsService>();
			ILocalizationService objLocale = ServiceManager.Current.GetService<ILocalizationService>();

			// The check applies only when the FileManager.FiletypeMandatory setting is on (default
			// false). A selected value that converts to 0 counts as no type chosen.
			if (objSystemSettings.GetSetting("FileManager.FiletypeMandatory", false)
				 && ConvertEx.ToInt32(cmbSystemfileart_Bezeichnung.SelectedValue) == 0)
			{
				MessageBox.Show
				(
					string.Format(objLocale.GetText("StatusTexte", "Pflichtfeld", "Field {0} is mandatory!"), chkSourceSafeEditFile_Systemfileart.Text),
					Application.ProductName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
				);
				return false;
			}

			return true;
		}
		#endregion
		#region private void SaveMultiSelection()
		/// <summary>
		/// Changes the changed properies of the selected documents (all/type/delta) 
		/// </summary>
		private void SaveMultiSelection()
		{
			// Each ticked field overwrites the same value on every selected document, while
			// unticked fields keep each document's own value.
			this.documents.ForEach(document =>
			{
				if (!this.fileTypeLocked)
				{
					// The file type is copied only if it is not locked, its checkbox is ticked and
					// a value is selected.
					if (chkSourceSafeEditFile_Systemfileart.Checked && this.cmbSystemfileart_Bezeichnung.SelectedValue != null)
					{
						document.Systemfileart = (int)this.cmbSystemfileart_Bezeichnung.SelectedValue;
					}
				}

				if (chkSourceSafeEditFile_Betreffdatum.Checked)
				{
					document.BetreffDatum = dtpEditDocumentDetails_BetreffDatum.Value;
				}

				if (chkSourceSafeEditFile_Betreff.Checked)
				{
					document.Subject = txtEditDocumentDetails_Subject.Text;
				}

				if (chkSourceSafeEditFile_Comment.Checked)
				{
					document.Anmerkung = txtEditDocumentDetails_Anmerkung.Text;
				}

				if (chkSourceSafeEditFile_DocumentWebStatus.Checked && this.cmbSourceSafeEditFile_Bezeichnung.SelectedValue != null)
				{
					document.DocumentWebStatus = (int)this.cmbSourceSafeEditFile_Bezeichnung.SelectedValue;
				}

				if (chkSourceSafeEditFile_Dokumentpruefstatus.Checked && this.cmbDokumentpruefstatus_Bezeichnung.SelectedValue != null)
				{
					document.Dokumentpruefstatus = (int)this.cmbDokumentpruefstatus_Bezeichnung.SelectedValue;
				}
			});
		}
		#endregion

		#region private void btnEditDocumentDetails_Apply_Click(object sender, EventArgs e)
		/// <summary>
		/// Apply does the same as OK but leaves the dialog open, so further changes can be applied.
		/// </summary>
		private void btnEditDocumentDetails_Apply_Click(object sender, EventArgs e)
		{
			if (!ValidateData())
			{
				return;
			}

			if (this.editDocumentDetailsMode == EditDocumentDetailsMode.MultiSelection)
			{
				SaveMultiSelection();
			}

			inspectionOrder.Save();
		}
		#endregion
		#region private void chkEditDocumentDetails_SelectAll_CheckedChanged(object sender, EventArgs e)
		/// <summary>
		/// Ticks or unticks every MidetecCheckBox to match Select all, except the file type checkbox
		/// while the type is locked. Every other control outside the bottom panel is enabled or
		/// disabled to match, so the locked file type combo can become enabled again here.
		/// </summary>
		private void chkEditDocumentDetails_SelectAll_CheckedChanged(object sender, EventArgs e)
		{
			// Only the form's direct children are visited. Buttons inside pnlBottom are not
			// reached because the panel itself is skipped. Setting Checked fires each checkbox's
			// own handler.
			foreach (Control control in this.Controls)
			{
				// The exact type is compared, so subclasses of MidetecCheckBox fall into the enable
				// branch instead.
				if (control.GetType() == typeof(MidetecCheckBox))
				{
					// While locked, the file type checkbox stays unticked, so select all never
					// marks the type for copying.
					if (((CheckBox)control).Name == "chkSourceSafeEditFile_Systemfileart")
					{
						if (!fileTypeLocked)
						{
							((CheckBox)control).Checked = chkSourceSafeEditFile_SelectAll.Checked;
						}
					}
					else
					{
						((CheckBox)control).Checked = chkSourceSafeEditFile_SelectAll.Checked;
					}
				}
				else if (control.GetType() != typeof(Panel))
				{
					((Control)control).Enabled = chkSourceSafeEditFile_SelectAll.Checked;
				}
			}
		}
		#endregion
		#region private void chkEditDocumentDetails_Systemfileart_CheckedChanged(object sender, EventArgs e)
		/// <summary>
		/// Each field checkbox enables its paired editor, and SaveMultiSelection copies only fields
		/// whose checkbox is ticked.
		/// </summary>
		private void chkEditDocumentDetails_Systemfileart_CheckedChanged(object sender, EventArgs e)
		{
			cmbSystemfileart_Bezeichnung.Enabled = chkSourceSafeEditFile_Systemfileart.Checked;
		}
		#endregion
		#region private void chkEditDocumentDetails_Aenderungsdatum_CheckedChanged(object sender, EventArgs e)
		/// <summary>
		/// Enables the date picker only while the date checkbox is ticked.
		/// </summary>
		private void chkEditDocumentDetails_Aenderungsdatum_CheckedChanged(object sender, EventArgs e)
		{
			dtpEditDocumentDetails_BetreffDatum.Enabled = chkSourceSafeEditFile_Betreffdatum.Checked;
		}
		#endregion
		#region private void chkEditDocumentDetails_Subject_CheckedChanged(object sender, EventArgs e)
		private void chkEditDocumentDetails_Subject_CheckedChanged(object sender, EventArgs e)
		{
			txtEditDocumentDetails_Subject.Enabled = chkSourceSafeEditFile_Betreff.Checked;
		}
		#endregion
		#region private void chkEditDocumentDetails_Comment_CheckedChanged(object sender, EventArgs e)
		private void chkEditDocumentDetails_Comment_CheckedChanged(object sender, EventArgs e)
		{
			txtEditDocumentDetails_Anmerkung.Enabled = chkSourceSafeEditFile_Comment.Checked;
		}
		#endregion
		#region private void chkEditDocumentDetails_DocumentWebStatus_CheckedChanged(object sender, EventArgs e)
		/// <summary>
		/// Enables the web status combo only while its checkbox is ticked.
		/// </summary>
		private void chkEditDocumentDetails_DocumentWebStatus_CheckedChanged(object sender, EventArgs e)
		{
			cmbSourceSafeEditFile_Bezeichnung.Enabled = chkSourceSafeEditFile_DocumentWebStatus.Checked;
		}
		#endregion
		#region private void chkEditDocumentDetails_Dokumentpruefstatus_CheckedChanged(object sender, EventArgs e)
		private void chkEditDocumentDetails_Dokumentpruefstatus_CheckedChanged(object sender, EventArgs e)
		{
			cmbDokumentpruefstatus_Bezeichnung.Enabled = chkSourceSafeEditFile_Dokumentpruefstatus.Checked;
		}
		#endregion
		#region private void frmEditDocumentDetails_FormClosing(object sender, FormClosingEventArgs e)
		/// <summary>
		/// Runs on every close path, including OK, Cancel and the window's close box, and calls
		/// RejectChanges on each edited document.
		/// </summary>
		private void frmSourceSafeEditFile_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.editDocumentDetailsMode == EditDocumentDetailsMode.SingleSelection)
			{
				document.RejectChanges();
			}
			else
			{
				foreach (Document document in this.documents)
				{
					document.RejectChanges();
				}
			}
		}
		#endregion

		#region Clean up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container is disposed only when disposing is true and it exists, and the base
			// dispose runs in every case.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Code generated by the Windows Form Designer

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.btnSourceSafeEditFile_Apply = new System.Windows.Forms.Button();
			this.btnSourceSafeEditFile_OK = new System.Windows.Forms.Button();
			this.btnSourceSafeEditFile_Cancel = new System.Windows.Forms.Button();
			this.txtEditDocumentDetails_Subject = new Ecert.Onsite.UI.Controls.MidetecTextBox();
			this.cmbSystemfileart_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
			this.chkSourceSafeEditFile_SelectAll = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
			this.chkSourceSafeEditFile_Systemfileart = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
			this.dtpEditDocumentDetails_BetreffDatum = new Ecert.Onsite.UI.Controls.NullableDateTimePicker();
			this.chkSourceSafeEditFile_Betreffdatum = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
			this.txtEditDocumentDetails_Anmerkung = new Ecert.Onsite.UI.Controls.MidetecTextBox();
			this.chkSourceSafeEditFile_Betreff = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
			this.chkSourceSafeEditFile_Comment = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
			this.chkSourceSafeEditFile_DocumentWebStatus = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
			this.chkSourceSafeEditFile_Dokumentpruefstatus = new Ecert.Onsite.UI.Controls.MidetecCheckBox();
			this.cmbSourceSafeEditFile_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
			this.cmbDokumentpruefstatus_Bezeichnung = new Ecert.Onsite.UI.Controls.MidetecComboBox();
			this.pnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBottom
			// 
			this.pnlBottom.Controls.Add(this.btnSourceSafeEditFile_Apply);
			this.pnlBottom.Controls.Add(this.btnSourceSafeEditFile_OK);
			this.pnlBottom.Controls.Add(this.btnSourceSafeEditFile_Cancel);
			this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottom.Location = new System.Drawing.Point(0, 343);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(561, 45);
			this.pnlBottom.TabIndex = 13;
			// 
			// btnSourceSafeEditFile_Apply
			// 
			this.btnSourceSafeEditFile_Apply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSourceSafeEditFile_Apply.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSourceSafeEditFile_Apply.Location = new System.Drawing.Point(445, 10);
			this.btnSourceSafeEditFile_Apply.Name = "btnSourceSafeEditFile_Apply";
			this.btnSourceSafeEditFile_Apply.Size = new System.Drawing.Size(104, 23);
			this.btnSourceSafeEditFile_Apply.TabIndex = 15;
			this.btnSourceSafeEditFile_Apply.Text = "Save";
			this.btnSourceSafeEditFile_Apply.Click += new System.EventHandler(this.btnEditDocumentDetails_Apply_Click);
			// 
			// btnSourceSafeEditFile_OK
			// 
			this.btnSourceSafeEditFile_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSourceSafeEditFile_OK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSourceSafeEditFile_OK.Location = new System.Drawing.Point(226, 10);
			this.btnSourceSafeEditFile_OK.Name = "btnSourceSafeEditFile_OK";
			this.btnSourceSafeEditFile_OK.Size = new System.Drawing.Size(104, 23);
			this.btnSourceSafeEditFile_OK.TabIndex = 13;
			this.btnSourceSafeEditFile_OK.Text = "OK";
			this.btnSourceSafeEditFile_OK.Click += new System.EventHandler(this.btnEditDocumentDetails_OK_Click);
			// 
			// btnSourceSafeEditFile_Cancel
			// 
			this.btnSourceSafeEditFile_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSourceSafeEditFile_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnSourceSafeEditFile_Cancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSourceSafeEditFile_Cancel.Location = new System.Drawing.Point(335, 10);
			this.btnSourceSafeEditFile_Cancel.Name = "btnSourceSafeEditFile_Cancel";
			this.btnSourceSafeEditFile_Cancel.Size = new System.Drawing.Size(104, 23);
			this.btnSourceSafeEditFile_Cancel.TabIndex = 14;
			this.btnSourceSafeEditFile_Cancel.Text = "Cancel";
			this.btnSourceSafeEditFile_Cancel.Click += new System.EventHandler(this.btnEditDocumentDetails_Cancel_Click);
			// 
			// txtEditDocumentDetails_Subject
			// 
			this.txtEditDocumentDetails_Subject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtEditDocumentDetails_Subject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtEditDocumentDetails_Subject.Enabled = false;
			this.txtEditDocumentDetails_Subject.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.txtEditDocumentDetails_Subject.Location = new System.Drawing.Point(165, 87);
			this.txtEditDocumentDetails_Subject.Margin = new System.Windows.Forms.Padding(2);
			this.txtEditDocumentDetails_Subject.Multiline = true;
			this.txtEditDocumentDetails_Subject.Name = "txtEditDocumentDetails_Subject";
			this.txtEditDocumentDetails_Subject.ObjektProperties.Attribut = "Subject";
			this.txtEditDocumentDetails_Subject.ObjektProperties.ObjektName = "EditDocumentDetails";
			this.txtEditDocumentDetails_Subject.Size = new System.Drawing.Size(384, 51);
			this.txtEditDocumentDetails_Subject.TabIndex = 6;
			// 
			// cmbSystemfileart_Bezeichnung
			// 
			this.cmbSystemfileart_Bezeichnung.DataItemMember = "STSystemfileart";
			this.cmbSystemfileart_Bezeichnung.DisplayMember = "Bezeichnung";
			this.cmbSystemfileart_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSystemfileart_Bezeichnung.Enabled = false;
			this.cmbSystemfileart_Bezeichnung.Location = new System.Drawing.Point(165, 34);
			this.cmbSystemfileart_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
			this.cmbSystemfileart_Bezeichnung.Name = "cmbSystemfileart_Bezeichnung";
			this.cmbSystemfileart_Bezeichnung.ObjektProperties.Attribut = "Systemfileart";
			this.cmbSystemfileart_Bezeichnung.ObjektProperties.ObjektName = "EditDocumentDetails";
			this.cmbSystemfileart_Bezeichnung.Size = new System.Drawing.Size(248, 21);
			this.cmbSystemfileart_Bezeichnung.TabIndex = 2;
			this.cmbSystemfileart_Bezeichnung.Tag = "EditDocumentDetails_Systemfileart";
			this.cmbSystemfileart_Bezeichnung.UseDelFlagAdapter = false;
			this.cmbSystemfileart_Bezeichnung.ValueMember = "PK_ST";
			// 
			// chkSourceSafeEditFile_SelectAll
			// 
			this.chkSourceSafeEditFile_SelectAll.AutoSize = true;
			this.chkSourceSafeEditFile_SelectAll.Location = new System.Drawing.Point(10, 11);
			this.chkSourceSafeEditFile_SelectAll.Margin = new System.Windows.Forms.Padding(2);
			this.chkSourceSafeEditFile_SelectAll.Name = "chkSourceSafeEditFile_SelectAll";
			this.chkSourceSafeEditFile_SelectAll.ObjektProperties.Attribut = "RelevantFolgeAudit";
			this.chkSourceSafeEditFile_SelectAll.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.chkSourceSafeEditFile_SelectAll.Size = new System.Drawing.Size(67, 17);
			this.chkSourceSafeEditFile_SelectAll.TabIndex = 0;
			this.chkSourceSafeEditFile_SelectAll.Text = "select all";
			this.chkSourceSafeEditFile_SelectAll.CheckedChanged += new System.EventHandler(this.chkEditDocumentDetails_SelectAll_CheckedChanged);
			// 
			// chkSourceSafeEditFile_Systemfileart
			// 
			this.chkSourceSafeEditFile_Systemfileart.AutoSize = true;
			this.chkSourceSafeEditFile_Systemfileart.Location = new System.Drawing.Point(20, 36);
			this.chkSourceSafeEditFile_Systemfileart.Margin = new System.Windows.Forms.Padding(2);
			this.chkSourceSafeEditFile_Systemfileart.Name = "chkSourceSafeEditFile_Systemfileart";
			this.chkSourceSafeEditFile_Systemfileart.ObjektProperties.Attribut = "Systemfileart";
			this.chkSourceSafeEditFile_Systemfileart.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.chkSourceSafeEditFile_Systemfileart.Size = new System.Drawing.Size(62, 17);
			this.chkSourceSafeEditFile_Systemfileart.TabIndex = 1;
			this.chkSourceSafeEditFile_Systemfileart.Text = "file type";
			this.chkSourceSafeEditFile_Systemfileart.CheckedChanged += new System.EventHandler(this.chkEditDocumentDetails_Systemfileart_CheckedChanged);
			// 
			// dtpEditDocumentDetails_BetreffDatum
			// 
			this.dtpEditDocumentDetails_BetreffDatum.Checked = false;
			this.dtpEditDocumentDetails_BetreffDatum.Enabled = false;
			this.dtpEditDocumentDetails_BetreffDatum.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpEditDocumentDetails_BetreffDatum.Location = new System.Drawing.Point(165, 60);
			this.dtpEditDocumentDetails_BetreffDatum.Name = "dtpEditDocumentDetails_BetreffDatum";
			this.dtpEditDocumentDetails_BetreffDatum.ObjektProperties.Attribut = "BetreffDatum";
			this.dtpEditDocumentDetails_BetreffDatum.ObjektProperties.ObjektName = "EditDocumentDetails";
			this.dtpEditDocumentDetails_BetreffDatum.ShowCheckBox = true;
			this.dtpEditDocumentDetails_BetreffDatum.Size = new System.Drawing.Size(95, 20);
			this.dtpEditDocumentDetails_BetreffDatum.TabIndex = 4;
			this.dtpEditDocumentDetails_BetreffDatum.ValueOrNull = null;
			// 
			// chkSourceSafeEditFile_Betreffdatum
			// 
			this.chkSourceSafeEditFile_Betreffdatum.AutoSize = true;
			this.chkSourceSafeEditFile_Betreffdatum.Location = new System.Drawing.Point(20, 62);
			this.chkSourceSafeEditFile_Betreffdatum.Margin = new System.Windows.Forms.Padding(2);
			this.chkSourceSafeEditFile_Betreffdatum.Name = "chkSourceSafeEditFile_Betreffdatum";
			this.chkSourceSafeEditFile_Betreffdatum.ObjektProperties.Attribut = "Betreffdatum";
			this.chkSourceSafeEditFile_Betreffdatum.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.chkSourceSafeEditFile_Betreffdatum.Size = new System.Drawing.Size(47, 17);
			this.chkSourceSafeEditFile_Betreffdatum.TabIndex = 3;
			this.chkSourceSafeEditFile_Betreffdatum.Text = "date";
			this.chkSourceSafeEditFile_Betreffdatum.CheckedChanged += new System.EventHandler(this.chkEditDocumentDetails_Aenderungsdatum_CheckedChanged);
			// 
			// txtEditDocumentDetails_Anmerkung
			// 
			this.txtEditDocumentDetails_Anmerkung.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtEditDocumentDetails_Anmerkung.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtEditDocumentDetails_Anmerkung.Enabled = false;
			this.txtEditDocumentDetails_Anmerkung.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.txtEditDocumentDetails_Anmerkung.Location = new System.Drawing.Point(165, 208);
			this.txtEditDocumentDetails_Anmerkung.Margin = new System.Windows.Forms.Padding(2);
			this.txtEditDocumentDetails_Anmerkung.Multiline = true;
			this.txtEditDocumentDetails_Anmerkung.Name = "txtEditDocumentDetails_Anmerkung";
			this.txtEditDocumentDetails_Anmerkung.ObjektProperties.Attribut = "Anmerkung";
			this.txtEditDocumentDetails_Anmerkung.ObjektProperties.ObjektName = "EditDocumentDetails";
			this.txtEditDocumentDetails_Anmerkung.Size = new System.Drawing.Size(385, 119);
			this.txtEditDocumentDetails_Anmerkung.TabIndex = 12;
			// 
			// chkSourceSafeEditFile_Betreff
			// 
			this.chkSourceSafeEditFile_Betreff.AutoSize = true;
			this.chkSourceSafeEditFile_Betreff.Location = new System.Drawing.Point(20, 88);
			this.chkSourceSafeEditFile_Betreff.Margin = new System.Windows.Forms.Padding(2);
			this.chkSourceSafeEditFile_Betreff.Name = "chkSourceSafeEditFile_Betreff";
			this.chkSourceSafeEditFile_Betreff.ObjektProperties.Attribut = "Betreff";
			this.chkSourceSafeEditFile_Betreff.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.chkSourceSafeEditFile_Betreff.Size = new System.Drawing.Size(60, 17);
			this.chkSourceSafeEditFile_Betreff.TabIndex = 5;
			this.chkSourceSafeEditFile_Betreff.Text = "subject";
			this.chkSourceSafeEditFile_Betreff.CheckedChanged += new System.EventHandler(this.chkEditDocumentDetails_Subject_CheckedChanged);
			// 
			// chkSourceSafeEditFile_Comment
			// 
			this.chkSourceSafeEditFile_Comment.AutoSize = true;
			this.chkSourceSafeEditFile_Comment.Location = new System.Drawing.Point(20, 209);
			this.chkSourceSafeEditFile_Comment.Margin = new System.Windows.Forms.Padding(2);
			this.chkSourceSafeEditFile_Comment.Name = "chkSourceSafeEditFile_Comment";
			this.chkSourceSafeEditFile_Comment.ObjektProperties.Attribut = "Betreff";
			this.chkSourceSafeEditFile_Comment.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.chkSourceSafeEditFile_Comment.Size = new System.Drawing.Size(69, 17);
			this.chkSourceSafeEditFile_Comment.TabIndex = 11;
			this.chkSourceSafeEditFile_Comment.Text = "comment";
			this.chkSourceSafeEditFile_Comment.CheckedChanged += new System.EventHandler(this.chkEditDocumentDetails_Comment_CheckedChanged);
			// 
			// chkSourceSafeEditFile_DocumentWebStatus
			// 
			this.chkSourceSafeEditFile_DocumentWebStatus.AutoSize = true;
			this.chkSourceSafeEditFile_DocumentWebStatus.Location = new System.Drawing.Point(20, 148);
			this.chkSourceSafeEditFile_DocumentWebStatus.Margin = new System.Windows.Forms.Padding(2);
			this.chkSourceSafeEditFile_DocumentWebStatus.Name = "chkSourceSafeEditFile_DocumentWebStatus";
			this.chkSourceSafeEditFile_DocumentWebStatus.ObjektProperties.Attribut = "DocumentWebStatus";
			this.chkSourceSafeEditFile_DocumentWebStatus.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.chkSourceSafeEditFile_DocumentWebStatus.Size = new System.Drawing.Size(77, 17);
			this.chkSourceSafeEditFile_DocumentWebStatus.TabIndex = 7;
			this.chkSourceSafeEditFile_DocumentWebStatus.Text = "web status";
			this.chkSourceSafeEditFile_DocumentWebStatus.CheckedChanged += new System.EventHandler(this.chkEditDocumentDetails_DocumentWebStatus_CheckedChanged);
			// 
			// chkSourceSafeEditFile_Dokumentpruefstatus
			// 
			this.chkSourceSafeEditFile_Dokumentpruefstatus.AutoSize = true;
			this.chkSourceSafeEditFile_Dokumentpruefstatus.Location = new System.Drawing.Point(20, 179);
			this.chkSourceSafeEditFile_Dokumentpruefstatus.Margin = new System.Windows.Forms.Padding(2);
			this.chkSourceSafeEditFile_Dokumentpruefstatus.Name = "chkSourceSafeEditFile_Dokumentpruefstatus";
			this.chkSourceSafeEditFile_Dokumentpruefstatus.ObjektProperties.Attribut = "Dokumentpruefstatus";
			this.chkSourceSafeEditFile_Dokumentpruefstatus.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.chkSourceSafeEditFile_Dokumentpruefstatus.Size = new System.Drawing.Size(105, 17);
			this.chkSourceSafeEditFile_Dokumentpruefstatus.TabIndex = 9;
			this.chkSourceSafeEditFile_Dokumentpruefstatus.Text = "inspection status";
			this.chkSourceSafeEditFile_Dokumentpruefstatus.CheckedChanged += new System.EventHandler(this.chkEditDocumentDetails_Dokumentpruefstatus_CheckedChanged);
			// 
			// cmbSourceSafeEditFile_Bezeichnung
			// 
			this.cmbSourceSafeEditFile_Bezeichnung.DataItemMember = "STDokumentpruefstatus";
			this.cmbSourceSafeEditFile_Bezeichnung.DisplayMember = "Bezeichnung";
			this.cmbSourceSafeEditFile_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSourceSafeEditFile_Bezeichnung.Enabled = false;
			this.cmbSourceSafeEditFile_Bezeichnung.Location = new System.Drawing.Point(165, 146);
			this.cmbSourceSafeEditFile_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
			this.cmbSourceSafeEditFile_Bezeichnung.Name = "cmbSourceSafeEditFile_Bezeichnung";
			this.cmbSourceSafeEditFile_Bezeichnung.ObjektProperties.Attribut = "DocumentWebStatus";
			this.cmbSourceSafeEditFile_Bezeichnung.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.cmbSourceSafeEditFile_Bezeichnung.Size = new System.Drawing.Size(248, 21);
			this.cmbSourceSafeEditFile_Bezeichnung.TabIndex = 8;
			this.cmbSourceSafeEditFile_Bezeichnung.Tag = "SourceSafeEditFile_DocumentWebStatus";
			this.cmbSourceSafeEditFile_Bezeichnung.UseDelFlagAdapter = false;
			this.cmbSourceSafeEditFile_Bezeichnung.ValueMember = "PK_ST";
			// 
			// cmbDokumentpruefstatus_Bezeichnung
			// 
			this.cmbDokumentpruefstatus_Bezeichnung.DataItemMember = "STDokumentpruefstatus";
			this.cmbDokumentpruefstatus_Bezeichnung.DisplayMember = "Bezeichnung";
			this.cmbDokumentpruefstatus_Bezeichnung.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbDokumentpruefstatus_Bezeichnung.Enabled = false;
			this.cmbDokumentpruefstatus_Bezeichnung.Location = new System.Drawing.Point(165, 177);
			this.cmbDokumentpruefstatus_Bezeichnung.Margin = new System.Windows.Forms.Padding(2);
			this.cmbDokumentpruefstatus_Bezeichnung.Name = "cmbDokumentpruefstatus_Bezeichnung";
			this.cmbDokumentpruefstatus_Bezeichnung.ObjektProperties.Attribut = "Dokumentpruefstatus";
			this.cmbDokumentpruefstatus_Bezeichnung.ObjektProperties.ObjektName = "SourceSafeEditFile";
			this.cmbDokumentpruefstatus_Bezeichnung.Size = new System.Drawing.Size(250, 21);
			this.cmbDokumentpruefstatus_Bezeichnung.TabIndex = 10;
			this.cmbDokumentpruefstatus_Bezeichnung.Tag = "SourceSafeEditFile_Dokumentpruefstatus";
			this.cmbDokumentpruefstatus_Bezeichnung.UseDelFlagAdapter = false;
			this.cmbDokumentpruefstatus_Bezeichnung.ValueMember = "PK_ST";
			// 
			// frmSourceSafeEditFile
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(561, 388);
			this.Controls.Add(this.cmbDokumentpruefstatus_Bezeichnung);
			this.Controls.Add(this.cmbSourceSafeEditFile_Bezeichnung);
			this.Controls.Add(this.chkSourceSafeEditFile_Dokumentpruefstatus);
			this.Controls.Add(this.chkSourceSafeEditFile_DocumentWebStatus);
			this.Controls.Add(this.chkSourceSafeEditFile_Comment);
			this.Controls.Add(this.chkSourceSafeEditFile_Betreff);
			this.Controls.Add(this.txtEditDocumentDetails_Anmerkung);
			this.Controls.Add(this.chkSourceSafeEditFile_Betreffdatum);
			this.Controls.Add(this.dtpEditDocumentDetails_BetreffDatum);
			this.Controls.Add(this.chkSourceSafeEditFile_Systemfileart);
			this.Controls.Add(this.chkSourceSafeEditFile_SelectAll);
			this.Controls.Add(this.cmbSystemfileart_Bezeichnung);
			this.Controls.Add(this.txtEditDocumentDetails_Subject);
			this.Controls.Add(this.pnlBottom);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "frmSourceSafeEditFile";
			this.Text = "Edit details";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSourceSafeEditFile_FormClosing);
			this.pnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#endregion
	}
}
