/*
 * Shows one tab per custom-field group row and builds each tab's editor only when that tab is
 * first selected. LoadGroups turns data rows into CustomFieldGroup objects and then FillGroupTabs
 * creates the tabs, so loading must come before any other call. ReadOnly, GetIsValid, Save and
 * RefreshHistory touch only groups whose EditorCreated flag is set. They reach the editor as the
 * first control on the tab page. Save writes results back into a group's source row only when the
 * result hash changed. Field changes in any editor's preview are raised again as this control's
 * FieldChanged.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTabs;
using ValnoVio.Shared;
using ValnoVio.Shared.CustomFields;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Midetec.Core;
using Ecert.Onsite.Core.Data.Classes;

namespace ValnoVio.eCWinForms.CustomFields
{
    public class CustomFieldGroupEditControl : UserControl
    {
        private bool readOnly;
        private IContainer components;
        private UltraTabControl tabMain;
        private UltraTabSharedControlsPage ultraTabSharedControlsPage1;
        /// <summary>
        /// Cleared and rebuilt by each LoadGroups call, in the same order as the tabs.
        /// </summary>
        private List<CustomFieldGroup> groups = new List<CustomFieldGroup>();

        public event EventHandler FieldChanged;

        public CustomFieldGroupEditControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be set before LoadGroups, which copies it into new rows and into every group.
        /// </summary>
        public Guid FK_Objekt { get; set; }

        public InspectionOrder Order { get; set; }

        /// <summary>
        /// The setter updates editors that already exist; editors built later read the value in
        /// InitializeEditor.
        /// </summary>
        public bool ReadOnly {
            get { return readOnly; }
            set {
                readOnly = value;
                UpdateEditMode();
            }
        }

        /// <summary>
        /// The Wizard style hides the tab headers, so this property reads its value back from the
        /// style.
        /// </summary>
        public bool HideTabHeaders {
            get { return tabMain.Style == UltraTabControlStyle.Wizard; }
            set {
                if (value) {
                    tabMain.Style = UltraTabControlStyle.Wizard;
                } else {
                    tabMain.Style = UltraTabControlStyle.Default;
                }
            }
        }

        private void UpdateEditMode()
        {
            foreach (var page in tabMain.Tabs) {
                var group = page.Tag as CustomFieldGroup;
                if (group != null && group.EditorCreated) {
                    // The editor is always at index 0 because CreateEditorControl adds it as the
                    // only control on a new, empty page.
                    var editor = (CustomFieldGroupEditItemControl)page.TabPage.Controls[0];
                    editor.ReadOnly = ReadOnly;
                }
            }
        }

        /// <summary>
        /// Returns false with the group name for the first invalid editable group in tab order.
        /// Groups whose tab was never opened are skipped and count as valid. On success, info is
        /// null.
        /// </summary>
        public bool GetIsValid(out string info)
        {
            foreach (var page in tabMain.Tabs) {
                var group = page.Tag as CustomFieldGroup;
                if (group.EditorCreated && group.CanEdit) {
                    if (!((CustomFieldGroupEditItemControl)page.TabPage.Controls[0]).GetIsValid()) {
                        info = group.Name;
                        return false;
                    }
                }
            }
            info = null;
            return true;
        }

        /// <summary>
        /// Works in two passes so that every changed group's row is updated before any history is
        /// refreshed.
        /// </summary>
        public void Save()
        {
            foreach (var page in tabMain.Tabs) {
                var group = page.Tag as CustomFieldGroup;
                if (group.EditorCreated) {
                    var editor = (CustomFieldGroupEditItemControl)page.TabPage.Controls[0];
                    // The hash is taken before the editor saves. An unchanged group then leaves
                    // its SourceRow untouched, so it is neither validated nor reserialized.
                    var xmlVorher = CustomFieldFactory.ComputeHash(editor.Group.CustomFieldSet.GetResultSet());
                    editor.Save();
                    var set = editor.Group.CustomFieldSet.GetResultSet();
                    var xmlNacher = CustomFieldFactory.ComputeHash(set);
                    if (xmlVorher != xmlNacher) {
                        // Validity is recomputed only for changed results, and is stored next to
                        // the serialized XML.
                        set.isValid = set.Validate();
                        group.SourceRow["ResultSet"] = CustomFieldFactory.SerializeResultSet(set);
                        group.SourceRow["IsValid"] = set.isValid;
                    }
                }
            }

            foreach (var page in tabMain.Tabs) {
                var group = page.Tag as CustomFieldGroup;
                if (group.EditorCreated) {
                    var editor = (CustomFieldGroupEditItemControl)page.TabPage.Controls[0];
                    editor.RefreshHistory();
                }
            }
        }

        public void RefreshHistory()
        {
            foreach (var page in tabMain.Tabs) {
                var group = page.Tag as CustomFieldGroup;
                if (group.EditorCreated) {
                    var editor = (CustomFieldGroupEditItemControl)page.TabPage.Controls[0];
                    editor.RefreshHistory();
                }
            }
        }

        /// <summary>
        /// Each row must provide PK_CustomFieldSet, ForceNewIdOnSave, CanEdit, Name, Definition and
        /// ResultSet, and may have a null FK_CustomFieldResultSet.
        /// </summary>
        public void LoadGroups(IEnumerable<DataRow> rows)
        {
            groups.Clear();
            foreach (var row in rows) {
                Guid pk = (Guid)row["PK_CustomFieldSet"];
                bool forceNewId = (bool)row["ForceNewIdOnSave"];
                bool canEdit = (bool)row["CanEdit"];
                string name = row["Name"].ToString();
                Guid fk = Guid.Empty;
                if (!row.IsNull("FK_CustomFieldResultSet")) {
                    fk = (Guid)row["FK_CustomFieldResultSet"];
                }
                // Editable groups get a new comb id when forced or when no result exists yet.
                // AcceptChanges commits these writes, so the row does not show them as pending
                // changes. Example: with ForceNewIdOnSave true and an existing id X, the row gets
                // a new id and the flag becomes false. The group still records ForceNewIdOnSave as
                // true from the local variable. Read-only groups without a result keep Guid.Empty.
                if (canEdit) {
                    if (forceNewId || fk == Guid.Empty) {
                        fk = GuidEx.NewCombGuid();
                        row["FK_CustomFieldResultSet"] = fk;
                        row["FK_Objekt"] = FK_Objekt;
                        row["ForceNewIdOnSave"] = false;
                        row.AcceptChanges();
                    }
                }
                var group = new CustomFieldGroup {
                    PK_CustomFieldSet = pk,
                    PK_CustomFieldSetResult = fk,
                    FK_Objekt = FK_Objekt,
                    Name = name,
                    ForceNewIdOnSave = forceNewId,
                    CanEdit = canEdit,
                    SourceRow = row,
                };
                // The same row supplies both the definition and the stored result XML.
                group.CustomFieldSet = GetCustomFieldSetObject(row, row);
                groups.Add(group);
            }
            FillGroupTabs();
        }

        /// <summary>
        /// With no groups, the control is left with no tabs. Setting SelectedTab may also raise
        /// SelectedTabChanged. The EditorCreated check in InitializeEditor makes sure the first
        /// editor is built only once.
        /// </summary>
        private void FillGroupTabs()
        {
            tabMain.Tabs.Clear();
            if (groups.Any()) {
                foreach (var group in groups) {
                    var page = new UltraTabPageControl();
                    var tab = new UltraTab();
                    tab.Text = group.Name;
                    tab.Tag = group;
                    tab.TabPage = page;
                    tabMain.Controls.Add(page);

                    tabMain.Tabs.Add(tab);
                }
                tabMain.SelectedTab = tabMain.Tabs[0];
                InitializeEditor(tabMain.SelectedTab);
            }
        }

        /// <summary>
        /// The control subscribes here to the preview's FieldChanged; Dispose removes that
        /// subscription again.
        /// </summary>
        private CustomFieldGroupEditItemControl CreateEditorControl(UltraTab page)
        {
            var control = new CustomFieldGroupEditItemControl();
            page.TabPage.Controls.Add(control);
            control.Dock = DockStyle.Fill;
            control.PreviewControl.FieldChanged += new EventHandler(Editor_FieldChanged);
            return control;
        }

        /// <summary>
        /// EditorCreated is set right after the control is added, before Group, ReadOnly and Init
        /// are applied.
        /// </summary>
        private void InitializeEditor(UltraTab page)
        {
            var group = page.Tag as CustomFieldGroup;
            if (!group.EditorCreated) {
                var editor = CreateEditorControl(page);

                group.EditorCreated = true;

                editor.Group = group;
                editor.ReadOnly = ReadOnly;
                editor.Init();
            }
        }

        /// <summary>
        /// Returns null when the row has no definition, and throws when deserialization fails. A
        /// null rowResult passes null as the result XML.
        /// </summary>
        private CustomFieldSet GetCustomFieldSetObject(DataRow row, DataRow rowResult)
        {
            var definition = row["Definition"].ToString();
            var xmlResult = rowResult != null ? rowResult["ResultSet"].ToString() : null;
            if (!string.IsNullOrEmpty(definition)) {
                CustomFieldSet set;
                if (CustomFieldFactory.DeSerialize((Guid)row["PK_CustomFieldSet"], definition, Guid.Empty, xmlResult, out set)) {
                    return set;
                }
                else
                    throw new Exception("Failed to deserialize row!");
            }
            return null;
        }

        /// <summary>
        /// Raised with this control as the sender, so listeners never see the inner editor.
        /// </summary>
        private void Editor_FieldChanged(object sender, EventArgs e)
        {
            if (FieldChanged != null)
                FieldChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Detaches the preview handlers of every editor that was created, even when disposing is
        /// false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            foreach (var page in tabMain.Tabs) {
                if (page.Tag != null) {
                    var group = page.Tag as CustomFieldGroup;
                    if (group.EditorCreated) {
                        var editor = (CustomFieldGroupEditItemControl)page.TabPage.Controls[0];
                        editor.PreviewControl.FieldChanged -= new EventHandler(Editor_FieldChanged);
                    }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the editor when its tab is first opened; tabs without a group Tag are ignored.
        /// </summary>
        private void tabMain_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            var page = tabMain.SelectedTab;
            if (page.Tag == null) {
                return;
            }
            if (!(page.Tag as CustomFieldGroup).EditorCreated) {
                InitializeEditor(page);
            }
        }

        /// <summary>
        /// The tabs sit along the left side with horizontal text. This method also connects the
        /// tab-change handler that drives lazy editor creation.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance tabAppearance = new Infragistics.Win.Appearance();
            this.tabMain = new UltraTabControl();
            this.ultraTabSharedControlsPage1 = new UltraTabSharedControlsPage();
            ((ISupportInitialize)this.tabMain).BeginInit();
            this.tabMain.SuspendLayout();
            this.SuspendLayout();
            //
            // tabMain
            //
            this.tabMain.AllowTabClosing = false;
            tabAppearance.TextHAlignAsString = "Left";
            this.tabMain.Appearance = tabAppearance;
            this.tabMain.Controls.Add(this.ultraTabSharedControlsPage1);
            this.tabMain.Dock = DockStyle.Fill;
            this.tabMain.Location = new Point(0, 0);
            this.tabMain.Name = "tabMain";
            this.tabMain.SharedControlsPage = this.ultraTabSharedControlsPage1;
            this.tabMain.Size = new Size(921, 457);
            this.tabMain.TabIndex = 1;
            this.tabMain.TabOrientation = TabOrientation.LeftTop;
            this.tabMain.TextOrientation = TextOrientation.Horizontal;
            this.tabMain.SelectedTabChanged += new SelectedTabChangedEventHandler(this.tabMain_SelectedTabChanged);
            //
            // ultraTabSharedControlsPage1
            //
            this.ultraTabSharedControlsPage1.Location = new Point(20, 1);
            this.ultraTabSharedControlsPage1.Name = "ultraTabSharedControlsPage1";
            this.ultraTabSharedControlsPage1.Size = new Size(898, 453);
            //
            // CustomFieldGroupEditControl
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tabMain);
            this.Name = "CustomFieldGroupEditControl";
            this.Size = new Size(921, 457);
            ((ISupportInitialize)this.tabMain).EndInit();
            this.tabMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Holds the state for one group row. SourceRow is the row that Save writes into. EditorCreated
    /// is set once in InitializeEditor, and it controls every later access to the editor.
    /// </summary>
    public class CustomFieldGroup
    {
        public Guid PK_CustomFieldSet { get; set; }
        /// <summary>
        /// Filled from FK_CustomFieldResultSet, or from the new id assigned in LoadGroups.
        /// </summary>
        public Guid PK_CustomFieldSetResult { get; set; }
        public Guid FK_Objekt { get; set; }

        public string Name { get; set; }
        public bool EditorCreated { get; set; }
        public bool ForceNewIdOnSave { get; set; }
        public bool CanEdit { get; set; }
        
        public DataRow SourceRow { get; set; }
        public CustomFieldSet CustomFieldSet { get; set; }
    }
}
