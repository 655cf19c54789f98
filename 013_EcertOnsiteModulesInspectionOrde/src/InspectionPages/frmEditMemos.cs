/*
 * Lets the user edit one memo (note) belonging to an inspection order, working directly on rows of
 * the order's shared DataSet. One constructor looks up an existing note by id. The other adds a
 * new note row and a default category row, then fills defaults from system settings and from the
 * role tables. The DataBind override binds the controls to the note and fills the status, category
 * and subject lists, and checking or unchecking a category adds or deletes NotizenKategorien rows
 * straight away. OK, Save, Cancel-with-Yes and closing-with-Yes all run the same steps: validate
 * against NotizenConfig, SaveValues, attach a new note to the order, then save the whole order,
 * while answering No rejects the pending row changes.
 */
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.UI;
using Ecert.Onsite.UI.Controls;
using ValnoVio.Shared;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    public class frmEditMemos : OfflineFormBase
    {
        /// <summary>
        /// The note being edited; every binding, validation and rollback step in the form works on
        /// this object and its Row.
        /// </summary>
        private Notiz notiz;
        /// <summary>
        /// Owner of the DataSet (m_DataStorage) that holds the Notizen, NotizenKategorien and
        /// lookup tables; its Save persists the whole order, not only this note.
        /// </summary>
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder;

        /// <summary>
        /// Key of the note; category rows are matched to the note by this value in the FK_Notizen
        /// filters.
        /// </summary>
        private Guid id;

        /// <summary>
        /// Set only once OnLoad has run, so the subject combo's SelectedIndexChanged events raised
        /// while the form is being set up do not write into SubjectText.
        /// </summary>
        private bool loadReady;
        /// <summary>
        /// Filled only by the new-note constructor from the first row of the IsInEditMemoRolle
        /// table.
        /// </summary>
        private bool isInEditMemoRolle;
        /// <summary>
        /// These three stay null when NotizenKategoienDatenrollen is empty or the column holds
        /// DBNull; only the new-note constructor fills them.
        /// </summary>
        private bool? readOnly;
        private bool? editable;
        private bool? delete;

        /// <summary>
        /// Refreshed on every CheckMadatoryFields call from NotizenConfig; the TextChanged handlers
        /// reset a red border only when the matching flag is set.
        /// </summary>
        private bool isMemoRequired;
        private bool isSubjectRequired;

        #region Initialize

        /// <summary>
        /// Opens an existing note by id. Text boxes, date pickers, combos and the category list are
        /// disabled when the note is not editable, and author, creation date and inspection are
        /// always read-only.
        /// </summary>
        public frmEditMemos(Guid id, Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder)
        {
            this.InitializeComponent();
            // Matches the MinimumSize set in InitializeComponent.
            this.Size = new Size(581, 658);

            this.id = id;
            this.inspectionOrder = inspectionOrder;

            // inspectionOrder has to be assigned first because BuildNotiz reads the field; First
            // throws InvalidOperationException if no note has this id.
            this.notiz = BuildNotiz(id);

            if (!this.notiz.IsEditable)
            {
                this.DeactivateControls();
                this.lstKategorie.Enabled = false;
            }

            CheckIfSingleCategory();
            this.txtVerfasser.Enabled = false;
            this.dtpErstelltAm.Enabled = false;
            this.txtInspection.Enabled = false;
        }

        /// <summary>
        /// Creates a new note for personId with validity, inspection label, workflow status and a
        /// default category preset. The save paths add it to inspectionOrder.Notizen when it is not
        /// already there.
        /// </summary>
        public frmEditMemos(Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder, Guid personId)
        {
            ISystemSettingsService systemSettingsService = ServiceManager.Current.GetService<ISystemSettingsService>();

            this.InitializeComponent();
            this.Size = new Size(581, 658);

            // The id is fixed before CreateNotiz and the category row so both use the same key.
            this.id = Guid.NewGuid();

            this.inspectionOrder = inspectionOrder;

            this.notiz = CreateNotiz(id);

            this.notiz.Added = true;
            this.notiz.PersonId = personId;
            this.notiz.GueltigVon = DateTime.Today;
            // Joins number, control type of the first Kontrolle and season with single spaces;
            // First throws if Kontrollen is empty.
            this.notiz.Inspection = inspectionOrder.InspectionNumber + " " +
                inspectionOrder.Kontrollen.First().KontrollArt + " " + inspectionOrder.Saison;

            // A day count read from settings: the default -1 or any negative value leaves
            // GueltigBis unset, 0 sets it to today, and 30 sets it 30 days after today.
            int gueltigBisTimeSpan = systemSettingsService.GetSetting("Memo.DateValidUntilTimespan", -1);
            if(gueltigBisTimeSpan >= 0)
            {
                this.notiz.GueltigBis = DateTime.Today.AddDays(gueltigBisTimeSpan);
            }

            // The status combo shows this value as selected only if its STNotizenWFStatus lookup
            // contains a PK_ST of 3125926.
            this.notiz.FK_NotizenWFStatus = 3125926;

            this.notiz.ErstelltAm = DateTime.Now;

            // Adds the default category row; 3019010 is also the category that ItemCheck refuses
            // to uncheck, so every new note starts with it and keeps it.
            NotizKategorie notizkat = inspectionOrder.AddObjectToRows<NotizKategorie>(inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"], "FK_Kategorie", 3019010);
            notizkat.ID = Guid.NewGuid();
            notizkat.Kategorie = 3019010;
            notizkat.Notizen = id;

            // When IsInEditMemoRolle has no rows, the flag keeps its default of false.
            DataRow editMemoRolleRow = inspectionOrder.m_DataStorage.Data.Tables["IsInEditMemoRolle"].AsEnumerable().FirstOrDefault();
            object @object = editMemoRolleRow != null ? editMemoRolleRow["IsInEditMemoRolle"] : null;
            if (@object != null)
            {
                this.isInEditMemoRolle = Convert.ToBoolean(@object);
            }

            // Only the first row is read, and each column is converted only when it is neither
            // null nor DBNull.
            if (inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].Rows.Count > 0)
            {
                object object1 = inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().FirstOrDefault()["ReadOnly"];
                object object2 = inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().FirstOrDefault()["Editable"];
                object object3 = inspectionOrder.m_DataStorage.Data.Tables["NotizenKategoienDatenrollen"].AsEnumerable().FirstOrDefault()["Delete"];

                if ((object1 != null) && (object1 != DBNull.Value))
                {
                    this.readOnly = new bool?(Convert.ToBoolean(object1));
                }
                if ((object2 != null) && (object2 != DBNull.Value))
                {
                    this.editable = new bool?(Convert.ToBoolean(object2));
                }
                if ((object3 != null) && (object3 != DBNull.Value))
                {
                    this.delete = new bool?(Convert.ToBoolean(object3));
                }
            }

            // Linking the category before DataBind lets BindKategoriesierungNotizen show it
            // checked.
            this.notiz.NotizKategorien.Add(notizkat);

            CheckIfSingleCategory();
            this.txtVerfasser.Enabled = false;
            this.dtpErstelltAm.Enabled = false;
            this.txtInspection.Enabled = false;
        }

        /// <summary>
        /// With the Memo.OnlyOneCategory setting true, hides the category list and its label; the
        /// list is still filled by DataBind, so the default category stays attached and still
        /// drives the subject filter.
        /// </summary>
        private void CheckIfSingleCategory()
        {
            if (ServiceManager.Current.GetService<ISystemSettingsService>().GetSetting("Memo.OnlyOneCategory", false))
            {
                this.lstKategorie.Visible = false;
                this.lblKategorie.Visible = false;
            }
        }

        #endregion Initialize

        /// <summary>
        /// loadReady turns on only after base.OnLoad returns, so subject combo events raised during
        /// setup are ignored.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.loadReady = true;
        }

        #region Build Objects

        /// <summary>
        /// Returns the note whose ID equals id from the order's Notizen.
        /// </summary>
        private Notiz BuildNotiz(Guid id)
        {
            return this.inspectionOrder.Notizen.Where(doc => doc.ID == id).First();
        }

        #endregion Build Objects

        #region Deactivate Controls

        /// <summary>
        /// Disables only direct children of tlpEditMemos_Layout whose exact runtime type is one of
        /// the three listed, since GetType is compared and subclasses do not match; plain
        /// TextBoxes, the CheckedListBox and the buttons are left as they are, so callers disable
        /// lstKategorie separately.
        /// </summary>
        public void DeactivateControls()
        {
            foreach (Control c in tlpEditMemos_Layout.Controls)
            {
                if (c.GetType() == typeof(MidetecTextBox) ||
                    c.GetType() == typeof(NullableDateTimePicker) ||
                    c.GetType() == typeof(MidetecComboBox))
                {
                    c.Enabled = false;
                }
            }
        }

        #endregion Deactivate Controls

        #region Builder

        /// <summary>
        /// Adds a new row to the Notizen table with PK_Notizen = id through the order's
        /// AddObjectToRows and returns the wrapping object.
        /// </summary>
        private Notiz CreateNotiz(Guid id)
        {
            return this.inspectionOrder.AddObjectToRows<Notiz>(this.inspectionOrder.m_DataStorage.Data.Tables["Notizen"], "PK_Notizen", id);
        }

        #endregion Builder

        #region Overrides

        /// <summary>
        /// Applies the texts of the "Notizen" localization object to this form's controls after the
        /// base localization.
        /// </summary>
        public override void Localize()
        {
            base.Localize();
            LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("Notizen");
            LocalizationHelper.Localize(this, localizedObject);
        }

        /// <summary>
        /// Persists the whole inspection order and always reports success.
        /// </summary>
        public override bool Save()
        {
            inspectionOrder.Save();
            return true;
        }

        /// <summary>
        /// The true argument turns on formatting so that null and DBNull values convert for
        /// display. The category list is filled before the subject filter is built because the
        /// filter uses the first checked category.
        /// </summary>
        public override void DataBind()
        {
            dtpGueltigVon.DataBindings.Add("ValueOrNull", notiz, "GueltigVon", true);
            txtNotizAnzeige.DataBindings.Add("Text", notiz, "Memo", true);
            txtBetreff.DataBindings.Add("Text", notiz, "Betreff", true);

            txtInspection.DataBindings.Add("Text", notiz, "Inspection", true);
            txtVerfasser.DataBindings.Add("Text", notiz, "Verfasser", true);
            dtpErstelltAm.DataBindings.Add("ValueOrNull", notiz, "ErstelltAm", true);
            dtpReminderAm.DataBindings.Add("ValueOrNull", notiz, "ReminderAm", true);

            cmbNotiz_NotizenWFStatus.DisplayMember = "Bezeichnung";
            cmbNotiz_NotizenWFStatus.ValueMember = "PK_ST";
            cmbNotiz_NotizenWFStatus.DataSource = inspectionOrder.GetHilfsDaten("STNotizenWFStatus");

            // OnPropertyChanged writes the chosen status back to the note as soon as the selection
            // changes, not when the control is validated.
            cmbNotiz_NotizenWFStatus.DataBindings.Add(new Binding("SelectedValue", notiz, "FK_NotizenWFStatus", true, DataSourceUpdateMode.OnPropertyChanged));

            cmbNotiz_NotizenWFStatus2.DisplayMember = "Bezeichnung";
            cmbNotiz_NotizenWFStatus2.ValueMember = "PK_ST";
            cmbNotiz_NotizenWFStatus2.DataSource = inspectionOrder.GetHilfsDaten("STNotizenWFStatus2");

            cmbNotiz_NotizenWFStatus2.DataBindings.Add(new Binding("SelectedValue", notiz, "FK_NotizenWFStatus2", true, DataSourceUpdateMode.OnPropertyChanged));

            this.BindKategoriesierungNotizen();
            this.drpGueltigBis.DataBindings.Add("ValueOrNull", notiz, "GueltigBis", true);

            // -1 stands for no checked category; then only subjects with FK_STParent = 0 pass the
            // filter.
            int iKatNotizen = -1;
            if (lstKategorie.CheckedItems.Count > 0)
            {
                iKatNotizen = (int)((STEintrag)lstKategorie.CheckedItems[0]).PK_ST;
            }

            // Copy gives the combo its own table, so filtering and sorting leave the shared
            // STMemoSubject view untouched. With category 7 checked first, the filter is
            // "FK_STParent = 7 or FK_STParent = 0", sorted by Reihung.
            DataTable dataTableNotizenBetreff = this.inspectionOrder.m_DataStorage.Data.Tables["STMemoSubject"].Copy();
            dataTableNotizenBetreff.DefaultView.RowFilter = string.Format("FK_STParent = {0} or FK_STParent = 0", iKatNotizen);
            dataTableNotizenBetreff.DefaultView.Sort = "Reihung ASC";

            cmbNotiz_NotizBetreff.DisplayMember = "Bezeichnung";
            cmbNotiz_NotizBetreff.ValueMember = "PK_ST";
            cmbNotiz_NotizBetreff.DataSource = dataTableNotizenBetreff.DefaultView;
            // Clearing first avoids a second "Text" binding on the same property, which Windows
            // Forms rejects with an ArgumentException.
            cmbNotiz_NotizBetreff.DataBindings.Clear();
            // The subject is bound by Text, so a subject typed in by hand that is not in the list
            // is stored in SubjectText as well.
            cmbNotiz_NotizBetreff.DataBindings.Add(new Binding("Text", notiz, "SubjectText", true, DataSourceUpdateMode.OnPropertyChanged));
        }

        /// <summary>
        /// Rebuilds the checklist from the STKategorien lookup and checks each entry whose PK_ST
        /// equals the Kategorie of one of the note's NotizKategorien.
        /// </summary>
        private void BindKategoriesierungNotizen()
        {
            lstKategorie.Items.Clear();

            foreach (STEintrag innerItem in this.inspectionOrder.GetHilfsDaten("STKategorien"))
            {
                if (notiz.NotizKategorien.Where(nk => nk.Kategorie.Equals(innerItem.PK_ST)).Count() > 0)
                {
                    lstKategorie.Items.Add(innerItem, true);
                }
                else
                {
                    lstKategorie.Items.Add(innerItem, false);
                }
            }

            lstKategorie.DisplayMember = "Bezeichnung";
        }

        /// <summary>
        /// When validation fails, DialogResult None keeps the form open with the red border
        /// showing; otherwise it saves and closes with OK.
        /// </summary>
        private void btnEditMemos_OK_Click(object sender, EventArgs e)
        {
            if (!this.CheckMadatoryFields())
            {
                this.DialogResult = DialogResult.None;
                return;
            }

            this.SaveValues();

            // A new note joins inspectionOrder.Notizen here, marked editable so the existing-note
            // constructor enables its controls when it is opened again.
            if (!inspectionOrder.Notizen.Contains(notiz))
            {
                notiz.IsEditable = true;
                inspectionOrder.Notizen.Add(notiz);
            }


            inspectionOrder.Save();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Prompts only when the note row is Added or Modified, so category-only edits close
        /// without a prompt. In the prompt, Cancel keeps the form open, Yes saves like OK (a failed
        /// check keeps it open) and No rolls back.
        /// </summary>
        private void btnEditMemos_Cancel_Click(object sender, EventArgs e)
        {
            if (this.notiz.Row.RowState == DataRowState.Added || this.notiz.Row.RowState == DataRowState.Modified)
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "datasaveque01", "Do you want to save the changes?"),
                    Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                if (result == DialogResult.Cancel)
                {
                    return;
                }
                if (result == DialogResult.Yes)
                {
                    if (!this.CheckMadatoryFields())
                    {
                        return;
                    }

                    this.SaveValues();

                    if (!inspectionOrder.Notizen.Contains(notiz))
                    {
                        notiz.IsEditable = true;
                        inspectionOrder.Notizen.Add(notiz);
                    }

                    inspectionOrder.Save();
                }
                else if (result == DialogResult.No)
                {
                    // Rejects each linked category row, then any added or deleted
                    // NotizenKategorien rows for this id, which undoes what ItemCheck changed in
                    // the checklist.
                    foreach (NotizKategorie innerItem in this.notiz.NotizKategorien)
                    {
                        innerItem.Row.RejectChanges();
                    }

                    // The row-state filter is needed because a plain Select skips deleted rows.
                    foreach (DataRow katRow in this.inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].Select(string.Format("FK_Notizen = '{0}'", this.id), "", DataViewRowState.Added | DataViewRowState.Deleted))
                    {
                        katRow.RejectChanges();
                    }

                    this.notiz.RejectChanges();

                    // An Added row becomes Detached when its changes are rejected, so for a
                    // discarded new note the category rebuild is skipped.
                    if (this.notiz.Row.RowState != DataRowState.Detached)
                    {
                        inspectionOrder.RebuildNotizKategorien(notiz);
                    }
                }
            }

            // Close raises FormClosing, which checks the row state again and may prompt again.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Save button: same validation and persistence as OK, but the form stays open.
        /// </summary>
        private void btnEditMemos_Apply_Click(object sender, EventArgs e)
        {
            if (!this.CheckMadatoryFields())
            {
                return;
            }

            this.SaveValues();

            if (!inspectionOrder.Notizen.Contains(notiz))
            {
                notiz.IsEditable = true;
                inspectionOrder.Notizen.Add(notiz);
            }

            inspectionOrder.Save();
        }

        /// <summary>
        /// Must run before the note is added to Notizen, because the Contains test is what marks a
        /// first save; it then has the order rebuild the note's categories through
        /// RebuildNotizKategorien.
        /// </summary>
        private void SaveValues()
        {
            // Writing through the picker updates ErstelltAm through its binding. This happens only
            // on the first save of a new note, so the creation date becomes the time of that save.
            if (!inspectionOrder.Notizen.Contains(notiz))
            {
                dtpErstelltAm.ValueOrNull = DateTime.Now;
            }

            inspectionOrder.RebuildNotizKategorien(notiz);
        }

        #endregion Overrides

        #region Events

        /// <summary>
        /// Copies the chosen subject into SubjectText once the form is loaded; empty text is
        /// ignored, so clearing the combo does not clear the stored subject.
        /// </summary>
        private void cmbEditmemos_Bezeichnung_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.loadReady)
            {
                if (!string.IsNullOrEmpty(cmbNotiz_NotizBetreff.Text))
                {
                    this.notiz.SubjectText = cmbNotiz_NotizBetreff.Text;
                }
            }
        }

        private void cmbNotizenWFStatus_Bezeichnung_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Status 3125927 checks GueltigBis and sets it to today's date; any other status, or
            // no selection, unchecks it.
            if (cmbNotiz_NotizenWFStatus.SelectedValue != null && (int)cmbNotiz_NotizenWFStatus.SelectedValue == 3125927)
            {
                this.drpGueltigBis.Checked = true;
                this.drpGueltigBis.Value = DateTime.Now.Date;
            }
            else
            {
                this.drpGueltigBis.Checked = false;
            }
        }

        /// <summary>
        /// ItemCheck runs before the new state is applied, so NewValue is the pending state.
        /// Category 3019010 is forced back to checked. Checking adds a NotizenKategorien row unless
        /// a row with __RowStatus other than 3 already exists for this note and category;
        /// unchecking deletes every such row.
        /// </summary>
        private void lstKategorisierungNotizen_ItemCheck(object sender, EventArgs e)
        {
            int newValue = (int)((STEintrag)this.lstKategorie.Items[((ItemCheckEventArgs)e).Index]).PK_ST;
            if (newValue == 3019010)
            {
                ((ItemCheckEventArgs)e).NewValue = CheckState.Checked;
                return;
            }

             if (((ItemCheckEventArgs)e).NewValue == CheckState.Checked)
             {
                if (this.inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].Select(string.Format("__RowStatus <> 3 and FK_Notizen = '{0}' and FK_Kategorie = {1}", this.id, newValue)).Count() == 0)
                {
                    DataRow row = this.inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].NewRow();
                    row["FK_Notizen"] = this.id;
                    row["FK_Kategorie"] = newValue;
                    // New key from the library's comb GUID helper.
                    row["PK_NotizenKategorie"] = Midetec.Core.GuidEx.NewCombGuid();

                    this.inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].Rows.Add(row);
                }
             }
             else
             {
                foreach (DataRow value in this.inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].Select(string.Format("__RowStatus <> 3 and FK_Notizen = '{0}' and FK_Kategorie = {1}", this.id, newValue)))
                {
                    value.Delete();
                }
             }
        }

        /// <summary>
        /// Refilters the subject list by the first checked category, as DataBind does, then rebinds
        /// Text so the stored subject stays shown after the list changes.
        /// </summary>
        private void lstKategorisierungNotizen_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iKatNotizen = -1;
            if (lstKategorie.CheckedItems.Count > 0)
            {
                iKatNotizen = (int)((STEintrag)lstKategorie.CheckedItems[0]).PK_ST;
            }

            ((DataView)cmbNotiz_NotizBetreff.DataSource).RowFilter = string.Format("FK_STParent = {0} or FK_STParent = 0", iKatNotizen);
            cmbNotiz_NotizBetreff.DataBindings.Clear();
            cmbNotiz_NotizBetreff.DataBindings.Add(new Binding("Text", notiz, "SubjectText", true, DataSourceUpdateMode.OnPropertyChanged));
        }

        /// <summary>
        /// Returns true when NotizenConfig is missing or empty. Otherwise it reads RequireText and
        /// RequireSubject from the first row and fails on the first required field that is empty,
        /// marking that box red; memo is checked before subject, so at most one box turns red per
        /// call.
        /// </summary>
        private bool CheckMadatoryFields()
        {
            if (!this.inspectionOrder.m_DataStorage.Data.Tables.Contains("NotizenConfig") ||
                this.inspectionOrder.m_DataStorage.Data.Tables["NotizenConfig"].Rows.Count == 0)
            {
                return true;
            }

            DataTable dt_notizConfig = this.inspectionOrder.m_DataStorage.Data.Tables["NotizenConfig"];

            // Field<bool> throws if the column holds DBNull.
            this.isMemoRequired = dt_notizConfig.Rows[0].Field<bool>("RequireText");
            this.isSubjectRequired = dt_notizConfig.Rows[0].Field<bool>("RequireSubject");

            if (this.isMemoRequired)
            {
                // DBNull is tested first because casting DBNull to string throws.
                if (this.notiz.Memo == DBNull.Value || string.IsNullOrEmpty((string)this.notiz.Memo))
                {
                    this.txtNotizAnzeige.BorderColor = Color.Red;
                    return false;
                }
            }

            if (this.isSubjectRequired)
            {
                if (this.notiz.Betreff == DBNull.Value || string.IsNullOrEmpty((string)this.notiz.Betreff))
                {
                    this.txtBetreff.BorderColor = Color.Red;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Restores the normal border once the user edits the memo, but only while memo text is
        /// required.
        /// </summary>
        private void txtEditMemos_Memo_TextChanged(object sender, EventArgs e)
        {
            if (this.isMemoRequired)
            {
                if (this.txtNotizAnzeige.BorderColor == Color.Red)
                {
                    this.txtNotizAnzeige.BorderColor = SystemColors.ControlDark;
                }
            }
        }

        /// <summary>
        /// Same reset for the subject box while a subject is required.
        /// </summary>
        private void txtEditmemos_Betreff_TextChanged(object sender, EventArgs e)
        {
            if (this.isSubjectRequired)
            {
                if (this.txtBetreff.BorderColor == Color.Red)
                {
                    this.txtBetreff.BorderColor = SystemColors.ControlDark;
                }
            }
        }

        /// <summary>
        /// When the form closes with DialogResult Cancel and the note row is Added or Modified, it
        /// asks the same save question as the Cancel button and handles Yes and No the same way.
        /// Choosing Cancel in the prompt, or failing validation after Yes, sets e.Cancel and keeps
        /// the form open.
        /// </summary>
        private void frmEditMemos_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (notiz.Row.RowState != DataRowState.Detached || notiz.Row.RowState != DataRowState.Deleted)
            {
                if (this.DialogResult == DialogResult.Cancel)
                {
                    if (notiz.Row.RowState == DataRowState.Added || notiz.Row.RowState == DataRowState.Modified)
                    {
                        if (this.DialogResult == DialogResult.Cancel)
                        {
                            DialogResult result = System.Windows.Forms.MessageBox.Show(ServiceManager.Current.GetService<ILocalizationService>().GetText("StatusTexte", "datasaveque01", "Do you want to save the changes?"),
                                Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

                            if (result == DialogResult.Yes)
                            {
                                // When validation fails here, the close is aborted so the
                                // missing field can be filled in.
                                if (!this.CheckMadatoryFields())
                                {
                                    e.Cancel = true;
                                    return;
                                }

                                this.SaveValues();

                                if (!inspectionOrder.Notizen.Contains(notiz))
                                {
                                    notiz.IsEditable = true;
                                    inspectionOrder.Notizen.Add(notiz);
                                }

                                inspectionOrder.Save();
                            }
                            else if (result == DialogResult.No)
                            {
                                foreach (NotizKategorie innerItem in this.notiz.NotizKategorien)
                                {
                                    innerItem.Row.RejectChanges();
                                }

                                foreach (DataRow katRow in this.inspectionOrder.m_DataStorage.Data.Tables["NotizenKategorien"].Select(string.Format("FK_Notizen = '{0}'", this.id), "", DataViewRowState.Added | DataViewRowState.Deleted))
                                {
                                    katRow.RejectChanges();
                                }

                                this.notiz.RejectChanges();

                                if (this.notiz.Row.RowState != DataRowState.Detached)
                                {
                                    inspectionOrder.RebuildNotizKategorien(notiz);
                                }
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion Events

        /// <summary>
        /// Reverts any uncheck straight away, so GueltigVon cannot be left empty through the
        /// picker's checkbox.
        /// </summary>
        private void dtpGueltigVon_ValueChanged(object sender, EventArgs e)
        {
            if(!this.dtpGueltigVon.Checked)
            {
                this.dtpGueltigVon.Checked = true;
            }
        }

        #region Designer

        /// <summary>
        /// Designer container, released in Dispose.
        /// </summary>
        private IContainer components;
        private MidetecTextBox txtNotizAnzeige;
        private Label lblNotizAnzeige;
        /// <summary>
        /// Category checklist; its ItemCheck handler edits NotizenKategorien rows directly.
        /// </summary>
        private CheckedListBox lstKategorie;
        /// <summary>
        /// The layout whose direct children DeactivateControls walks.
        /// </summary>
        private TableLayoutPanel tlpEditMemos_Layout;
        private MidetecComboBox cmbNotiz_NotizenWFStatus;
        /// <summary>
        /// Valid-until picker, checked and set by the workflow status handler.
        /// </summary>
        private NullableDateTimePicker drpGueltigBis;
        private NullableDateTimePicker dtpGueltigVon;
        private Label lblNotizBetreff;
        private Label lblKategorie;
        private Label lblGueltigVon;
        private Label lblGueltigBis;
        private Label lblNotizenWFStatus;
        private Label lblNotizenWFStatus2;
        private MidetecComboBox cmbNotiz_NotizenWFStatus2;
        private Label lblBetreff;
        private Label lblInspection;
        private Label lblErstelltAm;
        private Label lblVerfasser;
        private Label lblReminderAm;
        private TextBox txtInspection;
        private TextBox txtVerfasser;
        /// <summary>
        /// Creation date, set to the current time by SaveValues on a new note's first save.
        /// </summary>
        private NullableDateTimePicker dtpErstelltAm;
        private NullableDateTimePicker dtpReminderAm;
        private MidetecTextBox txtBetreff;
        private MidetecPanel midetecPanel1;
        private Button btnNotizenKategorien_OK;
        private Button btnNotizenKategorien_Apply;
        private Button btnNotizenKategorien_Cancel;
        /// <summary>
        /// Subject combo whose DataSource DataBind replaces with a filtered view of a copy of
        /// STMemoSubject.
        /// </summary>
        private MidetecComboBox cmbNotiz_NotizBetreff;

        /// <summary>
        /// Releases the designer components before the base form disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-column, fifteen-row table with labels in column 0 and inputs in column 1.
        /// Row 5 holds the memo text and takes the remaining height, and the button panel spans
        /// both columns in row 14. It wires the click, check, text, value and closing events to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblNotizAnzeige = new Label();
            this.lstKategorie = new CheckedListBox();
            this.txtNotizAnzeige = new MidetecTextBox();
            this.tlpEditMemos_Layout = new TableLayoutPanel();
            this.txtBetreff = new MidetecTextBox();
            this.midetecPanel1 = new MidetecPanel();
            this.btnNotizenKategorien_OK = new Button();
            this.btnNotizenKategorien_Apply = new Button();
            this.btnNotizenKategorien_Cancel = new Button();
            this.lblNotizenWFStatus2 = new Label();
            this.cmbNotiz_NotizenWFStatus2 = new MidetecComboBox();
            this.txtInspection = new TextBox();
            this.txtVerfasser = new TextBox();
            this.lblBetreff = new Label();
            this.lblNotizBetreff = new Label();
            this.cmbNotiz_NotizBetreff = new MidetecComboBox();
            this.lblGueltigVon = new Label();
            this.dtpGueltigVon = new NullableDateTimePicker();
            this.lblKategorie = new Label();
            this.lblInspection = new Label();
            this.lblVerfasser = new Label();
            this.lblErstelltAm = new Label();
            this.lblReminderAm = new Label();
            this.dtpErstelltAm = new NullableDateTimePicker();
            this.dtpReminderAm = new NullableDateTimePicker();
            this.lblGueltigBis = new Label();
            this.drpGueltigBis = new NullableDateTimePicker();
            this.lblNotizenWFStatus = new Label();
            this.cmbNotiz_NotizenWFStatus = new MidetecComboBox();
            this.tlpEditMemos_Layout.SuspendLayout();
            this.midetecPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // lblNotizAnzeige
            //
            this.lblNotizAnzeige.AutoSize = true;
            this.lblNotizAnzeige.Location = new Point(3, 129);
            this.lblNotizAnzeige.Margin = new Padding(3, 6, 3, 0);
            this.lblNotizAnzeige.Name = "lblNotizAnzeige";
            this.lblNotizAnzeige.Size = new Size(31, 13);
            this.lblNotizAnzeige.TabIndex = 8;
            this.lblNotizAnzeige.Text = "Notiz";
            this.lblNotizAnzeige.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lstKategorie
            //
            this.lstKategorie.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lstKategorie.CheckOnClick = true;
            this.lstKategorie.FormattingEnabled = true;
            this.lstKategorie.Location = new Point(104, 480);
            this.lstKategorie.Margin = new Padding(2);
            this.lstKategorie.MultiColumn = true;
            this.lstKategorie.Name = "lstKategorie";
            this.lstKategorie.Size = new Size(459, 79);
            this.lstKategorie.TabIndex = 12;
            this.lstKategorie.ItemCheck += new ItemCheckEventHandler(this.lstKategorisierungNotizen_ItemCheck);
            this.lstKategorie.SelectedIndexChanged += new EventHandler(this.lstKategorisierungNotizen_SelectedIndexChanged);
            //
            // txtNotizAnzeige
            //
            this.txtNotizAnzeige.BorderStyle = BorderStyle.FixedSingle;
            this.txtNotizAnzeige.Dock = DockStyle.Fill;
            this.txtNotizAnzeige.ForeColor = SystemColors.WindowText;
            this.txtNotizAnzeige.Location = new Point(104, 125);
            this.txtNotizAnzeige.Margin = new Padding(2);
            this.txtNotizAnzeige.Multiline = true;
            this.txtNotizAnzeige.Name = "txtNotizAnzeige";
            this.txtNotizAnzeige.ObjektProperties.Attribut = "Memo";
            this.txtNotizAnzeige.ObjektProperties.ObjektName = "EditMemos";
            this.txtNotizAnzeige.Size = new Size(459, 231);
            this.txtNotizAnzeige.TabIndex = 5;
            this.txtNotizAnzeige.TabStop = false;
            this.txtNotizAnzeige.TextChanged += new EventHandler(this.txtEditMemos_Memo_TextChanged);
            //
            // tlpEditMemos_Layout
            //
            this.tlpEditMemos_Layout.ColumnCount = 2;
            this.tlpEditMemos_Layout.ColumnStyles.Add(new ColumnStyle());
            this.tlpEditMemos_Layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpEditMemos_Layout.Controls.Add(this.txtBetreff, 1, 3);
            this.tlpEditMemos_Layout.Controls.Add(this.midetecPanel1, 0, 14);
            this.tlpEditMemos_Layout.Controls.Add(this.txtNotizAnzeige, 1, 5);
            this.tlpEditMemos_Layout.Controls.Add(this.lblNotizenWFStatus2, 0, 1);
            this.tlpEditMemos_Layout.Controls.Add(this.cmbNotiz_NotizenWFStatus2, 1, 1);
            this.tlpEditMemos_Layout.Controls.Add(this.txtInspection, 1, 0);
            this.tlpEditMemos_Layout.Controls.Add(this.txtVerfasser, 1, 10);
            this.tlpEditMemos_Layout.Controls.Add(this.lblBetreff, 0, 3);
            this.tlpEditMemos_Layout.Controls.Add(this.lblNotizBetreff, 0, 4);
            this.tlpEditMemos_Layout.Controls.Add(this.cmbNotiz_NotizBetreff, 1, 4);
            this.tlpEditMemos_Layout.Controls.Add(this.lblNotizAnzeige, 0, 5);
            this.tlpEditMemos_Layout.Controls.Add(this.lblGueltigVon, 0, 6);
            this.tlpEditMemos_Layout.Controls.Add(this.dtpGueltigVon, 1, 6);
            this.tlpEditMemos_Layout.Controls.Add(this.lblKategorie, 0, 13);
            this.tlpEditMemos_Layout.Controls.Add(this.lstKategorie, 1, 13);
            this.tlpEditMemos_Layout.Controls.Add(this.lblInspection, 0, 0);
            this.tlpEditMemos_Layout.Controls.Add(this.lblVerfasser, 0, 10);
            this.tlpEditMemos_Layout.Controls.Add(this.lblErstelltAm, 0, 9);
            this.tlpEditMemos_Layout.Controls.Add(this.lblReminderAm, 0, 8);
            this.tlpEditMemos_Layout.Controls.Add(this.dtpErstelltAm, 1, 9);
            this.tlpEditMemos_Layout.Controls.Add(this.dtpReminderAm, 1, 8);
            this.tlpEditMemos_Layout.Controls.Add(this.lblGueltigBis, 0, 7);
            this.tlpEditMemos_Layout.Controls.Add(this.drpGueltigBis, 1, 7);
            this.tlpEditMemos_Layout.Controls.Add(this.lblNotizenWFStatus, 0, 2);
            this.tlpEditMemos_Layout.Controls.Add(this.cmbNotiz_NotizenWFStatus, 1, 2);
            this.tlpEditMemos_Layout.Dock = DockStyle.Fill;
            this.tlpEditMemos_Layout.Location = new Point(0, 0);
            this.tlpEditMemos_Layout.MinimumSize = new Size(560, 620);
            this.tlpEditMemos_Layout.Name = "tlpEditMemos_Layout";
            this.tlpEditMemos_Layout.RowCount = 15;
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.RowStyles.Add(new RowStyle());
            this.tlpEditMemos_Layout.Size = new Size(565, 620);
            this.tlpEditMemos_Layout.TabIndex = 65;
            //
            // txtBetreff
            //
            this.txtBetreff.Dock = DockStyle.Fill;
            this.txtBetreff.Location = new Point(104, 76);
            this.txtBetreff.Margin = new Padding(2);
            this.txtBetreff.Name = "txtBetreff";
            this.txtBetreff.Size = new Size(459, 20);
            this.txtBetreff.TabIndex = 3;
            this.txtBetreff.TextChanged += new EventHandler(this.txtEditmemos_Betreff_TextChanged);
            //
            // midetecPanel1
            //
            this.midetecPanel1.BorderStyle = BorderStyle.None;
            this.tlpEditMemos_Layout.SetColumnSpan(this.midetecPanel1, 2);
            this.midetecPanel1.Controls.Add(this.btnNotizenKategorien_OK);
            this.midetecPanel1.Controls.Add(this.btnNotizenKategorien_Apply);
            this.midetecPanel1.Controls.Add(this.btnNotizenKategorien_Cancel);
            this.midetecPanel1.Dock = DockStyle.Bottom;
            this.midetecPanel1.Location = new Point(3, 564);
            this.midetecPanel1.Name = "midetecPanel1";
            this.midetecPanel1.Size = new Size(559, 53);
            this.midetecPanel1.TabIndex = 69;
            //
            // btnNotizenKategorien_OK
            //
            this.btnNotizenKategorien_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNotizenKategorien_OK.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnNotizenKategorien_OK.Location = new Point(223, 18);
            this.btnNotizenKategorien_OK.Name = "btnNotizenKategorien_OK";
            this.btnNotizenKategorien_OK.Size = new Size(104, 23);
            this.btnNotizenKategorien_OK.TabIndex = 13;
            this.btnNotizenKategorien_OK.Text = "OK";
            this.btnNotizenKategorien_OK.Click += new EventHandler(this.btnEditMemos_OK_Click);
            //
            // btnNotizenKategorien_Apply
            //
            this.btnNotizenKategorien_Apply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNotizenKategorien_Apply.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnNotizenKategorien_Apply.Location = new Point(443, 18);
            this.btnNotizenKategorien_Apply.Name = "btnNotizenKategorien_Apply";
            this.btnNotizenKategorien_Apply.Size = new Size(104, 23);
            this.btnNotizenKategorien_Apply.TabIndex = 15;
            this.btnNotizenKategorien_Apply.Text = "Save";
            this.btnNotizenKategorien_Apply.Click += new EventHandler(this.btnEditMemos_Apply_Click);
            //
            // btnNotizenKategorien_Cancel
            //
            this.btnNotizenKategorien_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnNotizenKategorien_Cancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnNotizenKategorien_Cancel.Location = new Point(333, 18);
            this.btnNotizenKategorien_Cancel.Name = "btnNotizenKategorien_Cancel";
            this.btnNotizenKategorien_Cancel.Size = new Size(104, 23);
            this.btnNotizenKategorien_Cancel.TabIndex = 14;
            this.btnNotizenKategorien_Cancel.Text = "Cancel";
            this.btnNotizenKategorien_Cancel.Click += new EventHandler(this.btnEditMemos_Cancel_Click);
            //
            // lblNotizenWFStatus2
            //
            this.lblNotizenWFStatus2.AutoSize = true;
            this.lblNotizenWFStatus2.Location = new Point(3, 30);
            this.lblNotizenWFStatus2.Margin = new Padding(3, 6, 3, 0);
            this.lblNotizenWFStatus2.Name = "lblNotizenWFStatus2";
            this.lblNotizenWFStatus2.Size = new Size(96, 13);
            this.lblNotizenWFStatus2.TabIndex = 64;
            this.lblNotizenWFStatus2.Text = "Workflow category";
            this.lblNotizenWFStatus2.TextAlign = ContentAlignment.MiddleLeft;
            //
            // cmbNotiz_NotizenWFStatus2
            //
            this.cmbNotiz_NotizenWFStatus2.DataItemMember = "STNotizStatus";
            this.cmbNotiz_NotizenWFStatus2.DisplayMember = "Bezeichnung";
            this.cmbNotiz_NotizenWFStatus2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNotiz_NotizenWFStatus2.Location = new Point(104, 26);
            this.cmbNotiz_NotizenWFStatus2.Margin = new Padding(2);
            this.cmbNotiz_NotizenWFStatus2.Name = "cmbNotiz_NotizenWFStatus2";
            this.cmbNotiz_NotizenWFStatus2.ObjektProperties.Attribut = "Status";
            this.cmbNotiz_NotizenWFStatus2.ObjektProperties.ObjektName = "Notizen";
            this.cmbNotiz_NotizenWFStatus2.Size = new Size(204, 21);
            this.cmbNotiz_NotizenWFStatus2.TabIndex = 2;
            this.cmbNotiz_NotizenWFStatus2.Tag = "Notizen_NotizenWFStatus2";
            this.cmbNotiz_NotizenWFStatus2.UseDelFlagAdapter = false;
            this.cmbNotiz_NotizenWFStatus2.ValueMember = "PK_ST";
            //
            // txtInspection
            //
            this.txtInspection.Dock = DockStyle.Fill;
            this.txtInspection.Location = new Point(104, 2);
            this.txtInspection.Margin = new Padding(2);
            this.txtInspection.Name = "txtInspection";
            this.txtInspection.Size = new Size(459, 20);
            this.txtInspection.TabIndex = 1;
            //
            // txtVerfasser
            //
            this.txtVerfasser.Dock = DockStyle.Fill;
            this.txtVerfasser.Location = new Point(104, 456);
            this.txtVerfasser.Margin = new Padding(2);
            this.txtVerfasser.Name = "txtVerfasser";
            this.txtVerfasser.Size = new Size(459, 20);
            this.txtVerfasser.TabIndex = 10;
            //
            // lblBetreff
            //
            this.lblBetreff.AutoSize = true;
            this.lblBetreff.Location = new Point(3, 80);
            this.lblBetreff.Margin = new Padding(3, 6, 3, 0);
            this.lblBetreff.Name = "lblBetreff";
            this.lblBetreff.Size = new Size(36, 13);
            this.lblBetreff.TabIndex = 70;
            this.lblBetreff.Text = "Memo";
            //
            // lblNotizBetreff
            //
            this.lblNotizBetreff.AutoSize = true;
            this.lblNotizBetreff.Location = new Point(3, 104);
            this.lblNotizBetreff.Margin = new Padding(3, 6, 3, 0);
            this.lblNotizBetreff.Name = "lblNotizBetreff";
            this.lblNotizBetreff.Size = new Size(43, 13);
            this.lblNotizBetreff.TabIndex = 1;
            this.lblNotizBetreff.Text = "Subject";
            this.lblNotizBetreff.TextAlign = ContentAlignment.MiddleLeft;
            //
            // cmbNotiz_NotizBetreff
            //
            this.cmbNotiz_NotizBetreff.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbNotiz_NotizBetreff.DataItemMember = "STNotizebetreff";
            this.cmbNotiz_NotizBetreff.DisplayMember = "Bezeichnung";
            this.cmbNotiz_NotizBetreff.Location = new Point(104, 100);
            this.cmbNotiz_NotizBetreff.Margin = new Padding(2);
            this.cmbNotiz_NotizBetreff.Name = "cmbNotiz_NotizBetreff";
            this.cmbNotiz_NotizBetreff.ObjektProperties.Attribut = "Subject";
            this.cmbNotiz_NotizBetreff.ObjektProperties.ObjektName = "Editmemos";
            this.cmbNotiz_NotizBetreff.Size = new Size(459, 21);
            this.cmbNotiz_NotizBetreff.TabIndex = 4;
            this.cmbNotiz_NotizBetreff.Tag = "Notizen_NotizBetreff";
            this.cmbNotiz_NotizBetreff.UseDelFlagAdapter = false;
            this.cmbNotiz_NotizBetreff.ValueMember = "PK_ST";
            this.cmbNotiz_NotizBetreff.SelectedIndexChanged += new EventHandler(this.cmbEditmemos_Bezeichnung_SelectedIndexChanged);
            //
            // lblGueltigVon
            //
            this.lblGueltigVon.AutoSize = true;
            this.lblGueltigVon.Location = new Point(3, 364);
            this.lblGueltigVon.Margin = new Padding(3, 6, 3, 0);
            this.lblGueltigVon.Name = "lblGueltigVon";
            this.lblGueltigVon.Size = new Size(55, 13);
            this.lblGueltigVon.TabIndex = 5;
            this.lblGueltigVon.Text = "Gültig von";
            this.lblGueltigVon.TextAlign = ContentAlignment.MiddleLeft;
            //
            // dtpGueltigVon
            //
            this.dtpGueltigVon.Format = DateTimePickerFormat.Short;
            this.dtpGueltigVon.Location = new Point(104, 360);
            this.dtpGueltigVon.Margin = new Padding(2);
            this.dtpGueltigVon.Name = "dtpGueltigVon";
            this.dtpGueltigVon.ObjektProperties.Attribut = "Aenderungsdatum";
            this.dtpGueltigVon.ObjektProperties.ObjektName = "SourceSafeAddFile";
            this.dtpGueltigVon.ShowCheckBox = true;
            this.dtpGueltigVon.Size = new Size(114, 20);
            this.dtpGueltigVon.TabIndex = 6;
            this.dtpGueltigVon.Value = new DateTime(2015, 12, 2, 14, 58, 51, 265);
            this.dtpGueltigVon.ValueOrNull = new DateTime(2015, 12, 2, 14, 58, 51, 265);
            this.dtpGueltigVon.ValueChanged += new EventHandler(this.dtpGueltigVon_ValueChanged);
            //
            // lblKategorie
            //
            this.lblKategorie.AutoSize = true;
            this.lblKategorie.Location = new Point(3, 484);
            this.lblKategorie.Margin = new Padding(3, 6, 3, 0);
            this.lblKategorie.Name = "lblKategorie";
            this.lblKategorie.Size = new Size(58, 13);
            this.lblKategorie.TabIndex = 3;
            this.lblKategorie.Text = "Kategorien";
            this.lblKategorie.TextAlign = ContentAlignment.MiddleLeft;
            //
            // lblInspection
            //
            this.lblInspection.AutoSize = true;
            this.lblInspection.Location = new Point(3, 6);
            this.lblInspection.Margin = new Padding(3, 6, 3, 0);
            this.lblInspection.Name = "lblInspection";
            this.lblInspection.Size = new Size(56, 13);
            this.lblInspection.TabIndex = 71;
            this.lblInspection.Text = "Inspection";
            //
            // lblVerfasser
            //
            this.lblVerfasser.AutoSize = true;
            this.lblVerfasser.Location = new Point(3, 460);
            this.lblVerfasser.Margin = new Padding(3, 6, 3, 0);
            this.lblVerfasser.Name = "lblVerfasser";
            this.lblVerfasser.Size = new Size(61, 13);
            this.lblVerfasser.TabIndex = 73;
            this.lblVerfasser.Text = "Created by ";
            //
            // lblErstelltAm
            //
            this.lblErstelltAm.AutoSize = true;
            this.lblErstelltAm.Location = new Point(3, 436);
            this.lblErstelltAm.Margin = new Padding(3, 6, 3, 0);
            this.lblErstelltAm.Name = "lblErstelltAm";
            this.lblErstelltAm.Size = new Size(59, 13);
            this.lblErstelltAm.TabIndex = 72;
            this.lblErstelltAm.Text = "Created on";
            //
            // lblReminderAm
            //
            this.lblReminderAm.AutoSize = true;
            this.lblReminderAm.Location = new Point(3, 412);
            this.lblReminderAm.Margin = new Padding(3, 6, 3, 0);
            this.lblReminderAm.Name = "lblReminderAm";
            this.lblReminderAm.Size = new Size(67, 13);
            this.lblReminderAm.TabIndex = 74;
            this.lblReminderAm.Text = "Reminder on";
            //
            // dtpErstelltAm
            //
            this.dtpErstelltAm.Format = DateTimePickerFormat.Short;
            this.dtpErstelltAm.Location = new Point(104, 432);
            this.dtpErstelltAm.Margin = new Padding(2);
            this.dtpErstelltAm.Name = "dtpErstelltAm";
            this.dtpErstelltAm.ShowCheckBox = true;
            this.dtpErstelltAm.Size = new Size(114, 20);
            this.dtpErstelltAm.TabIndex = 9;
            this.dtpErstelltAm.Value = new DateTime(2018, 1, 22, 8, 15, 41, 121);
            this.dtpErstelltAm.ValueOrNull = new DateTime(2018, 1, 22, 8, 15, 41, 121);
            //
            // dtpReminderAm
            //
            this.dtpReminderAm.Checked = false;
            this.dtpReminderAm.Format = DateTimePickerFormat.Short;
            this.dtpReminderAm.Location = new Point(104, 408);
            this.dtpReminderAm.Margin = new Padding(2);
            this.dtpReminderAm.Name = "dtpReminderAm";
            this.dtpReminderAm.ShowCheckBox = true;
            this.dtpReminderAm.Size = new Size(114, 20);
            this.dtpReminderAm.TabIndex = 8;
            this.dtpReminderAm.ValueOrNull = null;
            //
            // lblGueltigBis
            //
            this.lblGueltigBis.AutoSize = true;
            this.lblGueltigBis.Location = new Point(3, 388);
            this.lblGueltigBis.Margin = new Padding(3, 6, 3, 0);
            this.lblGueltigBis.Name = "lblGueltigBis";
            this.lblGueltigBis.Size = new Size(50, 13);
            this.lblGueltigBis.TabIndex = 7;
            this.lblGueltigBis.Text = "Gültig bis";
            //
            // drpGueltigBis
            //
            this.drpGueltigBis.Checked = false;
            this.drpGueltigBis.Format = DateTimePickerFormat.Short;
            this.drpGueltigBis.Location = new Point(104, 384);
            this.drpGueltigBis.Margin = new Padding(2);
            this.drpGueltigBis.Name = "drpGueltigBis";
            this.drpGueltigBis.ObjektProperties.Attribut = "Aenderungsdatum";
            this.drpGueltigBis.ObjektProperties.ObjektName = "SourceSafeAddFile";
            this.drpGueltigBis.ShowCheckBox = true;
            this.drpGueltigBis.Size = new Size(114, 20);
            this.drpGueltigBis.TabIndex = 7;
            this.drpGueltigBis.ValueOrNull = null;
            //
            // lblNotizenWFStatus
            //
            this.lblNotizenWFStatus.AutoSize = true;
            this.lblNotizenWFStatus.Location = new Point(3, 55);
            this.lblNotizenWFStatus.Margin = new Padding(3, 6, 3, 0);
            this.lblNotizenWFStatus.Name = "lblNotizenWFStatus";
            this.lblNotizenWFStatus.Size = new Size(83, 13);
            this.lblNotizenWFStatus.TabIndex = 62;
            this.lblNotizenWFStatus.Text = "Workflowstatus:";
            this.lblNotizenWFStatus.TextAlign = ContentAlignment.MiddleLeft;
            //
            // cmbNotiz_NotizenWFStatus
            //
            this.cmbNotiz_NotizenWFStatus.DataItemMember = "STNotizStatus";
            this.cmbNotiz_NotizenWFStatus.DisplayMember = "Bezeichnung";
            this.cmbNotiz_NotizenWFStatus.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNotiz_NotizenWFStatus.Location = new Point(104, 51);
            this.cmbNotiz_NotizenWFStatus.Margin = new Padding(2);
            this.cmbNotiz_NotizenWFStatus.Name = "cmbNotiz_NotizenWFStatus";
            this.cmbNotiz_NotizenWFStatus.ObjektProperties.Attribut = "Status";
            this.cmbNotiz_NotizenWFStatus.ObjektProperties.ObjektName = "Notizen";
            this.cmbNotiz_NotizenWFStatus.Size = new Size(96, 21);
            this.cmbNotiz_NotizenWFStatus.TabIndex = 11;
            this.cmbNotiz_NotizenWFStatus.Tag = "Notizen_NotizenWFStatus";
            this.cmbNotiz_NotizenWFStatus.UseDelFlagAdapter = false;
            this.cmbNotiz_NotizenWFStatus.ValueMember = "PK_ST";
            this.cmbNotiz_NotizenWFStatus.SelectedIndexChanged += new EventHandler(this.cmbNotizenWFStatus_Bezeichnung_SelectedIndexChanged);
            //
            // frmEditMemos
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(565, 619);
            this.Controls.Add(this.tlpEditMemos_Layout);
            this.Location = new Point(0, 0);
            this.MinimumSize = new Size(581, 658);
            this.Name = "frmEditMemos";
            this.Text = "edit memos";
            this.FormClosing += new FormClosingEventHandler(this.frmEditMemos_FormClosing);
            this.tlpEditMemos_Layout.ResumeLayout(false);
            this.tlpEditMemos_Layout.PerformLayout();
            this.midetecPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion Designer
    }
}
