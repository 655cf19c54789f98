/*
 * Shows one inspection order in a window. A docked navigation bar on the left chooses which page
 * the InspectionFormFactory puts into PageContainer. Navigation runs through the bar's events:
 * SelectedGroupChanging asks whether to save pending edits (CheckChanges, then HandleChanges),
 * SelectedGroupChanged loads the group's page through LoadGroup, and ActiveItemChanged loads an
 * item's page through SelectItem. Every page works on the same loaded InspectionOrder, and Save
 * ends their edits, validates them, writes the order and refreshes InspectionOrderStorage.
 * Localize reads that order to prune and fill the navigation groups from its workflow menu, so it
 * needs the storage-item constructor to have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.InspectionOrder.Commands;
using Ecert.Onsite.Modules.InspectionOrder.Documents;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
using Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline;
using Ecert.Onsite.UI;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Outlook = Ecert.Onsite.UI.Controls;
using Infragistics.Win.Touch;
using eCert.Resources;
using ValnoVio.eCInterfaces.Controls;
using System.Configuration;
using ValnoVio.Shared.Controls;
using System.Xml.Serialization;

namespace Ecert.Onsite.Modules.InspectionOrder
{
    public partial class InspectionOrderForm : OfflineFormBase, IContextualCommandTarget, IHaveMyOwnToolStripItems
    {
        #region Declarations

        /// <summary>
        /// Toolbar items the host shows for this form, in display order. They are built once in
        /// createToolbarButtons and emptied again in Dispose.
        /// </summary>
        private List<ToolStripItem> m_FormToolStripItems = new List<ToolStripItem>();
        /// <summary>
        /// Hands out the page for a navigation key, placing it in PageContainer, and reports the
        /// current page through CurrentForm. The font buttons, CheckChanges and HandleChanges all
        /// act on that current page.
        /// </summary>
        private readonly InspectionFormFactory formFactory = new InspectionFormFactory();
        private ToolStripButton tbbFontLess;
        private ToolStripButton tbbFontMore;
        private ToolStripLabel lblFontSize;

        private ToolStripButton tbbInspectionInfo;
        /// <summary>
        /// The order every page edits. It stays null when only the parameterless constructor runs,
        /// which is why HandleChanges checks it first.
        /// </summary>
        private Ecert.Onsite.Core.Data.Classes.InspectionOrder m_inspectionOrder;
        /// <summary>
        /// Source of the order. OrderID and both print commands read it.
        /// </summary>
        private InspectionOrderStorageItem m_storageItem;

        #endregion //Declarations

        #region Constructors

        public InspectionOrderForm()
        {
            // InitializeComponent must run before the touch provider and toolbar code, because
            // they use controls it creates.
            InitializeComponent();

            // Touch support follows the user's tablet-mode setting and is off when the setting is
            // absent.
            ultraTouchProvider.Enabled = ServiceManager.Current.GetService<IUserSettingsService>().GetSetting<bool>("IsTabletMode", false);

            createToolbarButtons();

            // Debug mode is switched on only by an app setting equal to "true", in any letter
            // case. A missing or empty value leaves the shared flag unchanged.
            string DebugMode = ConfigurationManager.AppSettings.Get("DebugMode");
            if (!string.IsNullOrEmpty(DebugMode) &&
                DebugMode.ToLower() == "true")
            {
                SharedControlProperties.IsDebugModeAllowed = true;
            }

        }

        #endregion //Constructors

        #region Properties

        public Guid OrderID
        {
            // Throws if the form was built without a storage item, because m_storageItem is then
            // null.
            get { return m_storageItem.ID; }
        }

        public InspectionOrderForm(InspectionOrderStorageItem storageItem)
            : this()
        {
            // Chains to the parameterless constructor, so controls and toolbar buttons exist
            // before the order is loaded.
            m_storageItem = storageItem;
            m_inspectionOrder = storageItem.Load();
        }

        /// <summary>
        /// Gibt das angezeigte Kontrollauftrag zurück
        /// </summary>
        public Core.Data.Classes.InspectionOrder InspectionOrder
        {
            get { return m_inspectionOrder; }
        }


        #endregion //Properties

        #region Methods

        /// <summary>
        /// Returns false and writes nothing when any page fails validation, so the caller can keep
        /// the form open for input. Every control in PageContainer is cast to InspectionPageBase;
        /// any other control type throws, lands in the catch block and also gives false.
        /// </summary>
        public override bool Save()
        {
            try
            {
                // Speicherung der derzeit aktiven Controls abschliessen
                foreach (var page in PageContainer.Controls)
                {
                    ((InspectionPageBase)page).EndEdit();
                }

                // Prüfen ob aktive Seiten Validierungen (z.B. Pflichtfelder) enthalten
                // und ggf. Speicherung abbrechen, damit der Benutzer die Daten eingeben kann (Überleitung ecert)
                foreach (var page in PageContainer.Controls)
                {
                    // The first page that fails validation stops the loop, so later pages are not
                    // validated.
                    if (!((InspectionPageBase)page).ValidateData())
                    {
                        return false;
                    }
                }

                // Pushes pending edits from bound controls into the order before it is written.
                BindingContext[m_inspectionOrder].EndCurrentEdit();

                m_inspectionOrder.Save();
                // Refreshes the shared storage list so other views see the saved state.
                InspectionOrderStorage.Instance.Refresh();

                return true;
            }
            catch (Exception ex)
            {
                Exceptions.Handle(ex, "Error saving order");
                return false;
            }
        }

        internal void SelectKontrolle(Guid ID)
        {
            // The Guid argument is not read; only the group is switched. If Localize removed the
            // group, SelectGroup returns false and nothing happens.
            SelectGroup("Status / Journal");
        }

        /// <summary>
        /// Opens the CustomFields group and highlights the item whose Tag equals the given custom
        /// field set id.
        /// </summary>
        internal void SelectCustomFieldSchemeSpecificData(Guid pkCustomFieldSet)
        {
            if (!SelectGroup("CustomFields"))
            {
                return;
            }
            // Only a custom field page can show a set, so any other current page ends the call
            // here.
            if (!(formFactory.CurrentForm is CustomFieldPage))
            {
                return;
            }

            if (NavigationBar == null ||
                NavigationBar.SelectedGroup == null ||
                NavigationBar.SelectedGroup.Items == null)
            {
                return;
            }

            // All items are deactivated, then the matching one is activated. Guid.ToString gives
            // lower-case hex and both sides are lower-cased, so an upper-case Tag string for the
            // same id still matches.
            foreach (UltraExplorerBarItem uitem in NavigationBar.SelectedGroup.Items)
            {
                uitem.Active = false;
                object oTag = uitem.Tag;

                if (oTag != null && 
                    !string.IsNullOrEmpty(oTag.ToString()) && 
                    oTag.ToString().ToLower() == pkCustomFieldSet.ToString().ToLower())
                {
                    // Activating the item lets the ActiveItemChanged handler reach SelectItem,
                    // which reloads the CustomFieldPage for this tag.
                    uitem.Active = true;
                }
            }

            return;
        }

        internal void SelectChecklistPoint(Guid ID)
        {
            // Uses `as`, so the current page is expected to be the checklist page once the
            // "Checkliste" group is selected.
            if (SelectGroup("Checkliste"))
            {
                (formFactory.CurrentForm as KonZertChecklistPage).Goto(ID);
            }
        }

        internal bool SelectValidation()
        {
            return SelectGroup("Validierung");
        }

        /// <summary>
        /// Returns false when Localize has removed the key's group. True only means the key exists:
        /// an already selected group is left as it is, and a switch vetoed by SelectedGroupChanging
        /// still returns true.
        /// </summary>
        internal bool SelectGroup(string key)
        {
            if (!NavigationBar.Groups.Exists(key))
            {
                return false;
            }
            if (NavigationBar.SelectedGroup != NavigationBar.Groups[key])
            {
                // Setting SelectedGroup raises SelectedGroupChanging (save prompt) and
                // SelectedGroupChanged (LoadGroup).
                NavigationBar.SelectedGroup = NavigationBar.Groups[key];
                NavigationBar.ActiveGroup = NavigationBar.SelectedGroup;
                // The click handler is called by hand because choosing a group in code is not a
                // user click.
                NavigationBar_GroupClick(this, new GroupEventArgs(NavigationBar.SelectedGroup));
            }
            return true;
        }

        private void NavigationBar_GroupClick(object sender, GroupEventArgs e)
        {
            // Only the "Vorbereitung" group reacts: it becomes active and its first item, if there
            // is one, is activated, which loads that item's page through ActiveItemChanged.
            if (NavigationBar.SelectedGroup.Key == "Vorbereitung")
            {
                NavigationBar.SelectedGroup.Active = true;
                if (NavigationBar.SelectedGroup.Items.Count > 0)
                {
                    NavigationBar.SelectedGroup.Items[0].Active = true;
                }
            }
        }

        /// <summary>
        /// Depth-first walk that collects names of expanded nodes at every level. It also descends
        /// into collapsed nodes, so for A expanded, child B collapsed and grandchild C expanded the
        /// result is A, C.
        /// </summary>
        private void GetExpandedNodeNames(List<string> names, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.IsExpanded)
                {
                    names.Add(node.Name);
                }
                GetExpandedNodeNames(names, node.Nodes);
            }
        }

        private TreeNode CreateNodeKontrolle(Kontrolle kontrolle)
        {
            // The format string comes from system settings and receives an empty string as {0},
            // the cleaned guide name as {1} and the name as {2}. The default "{1}" shows only the
            // guide name.
            TreeNode node = new TreeNode(string.Format(ServiceManager.Current.GetService<ISystemSettingsService>().GetSetting<string>("KontrolleCheckliste.Tree.TextLeitfaden", "{1}"), "", kontrolle.LeitfadenNameClean, kontrolle.Name));
            // The node name is the order's ID text, so names collected by GetExpandedNodeNames
            // identify records.
            node.Name = kontrolle.ID.ToString();
            node.ImageKey = node.SelectedImageKey = "KDL";
            node.Tag = kontrolle;
            return node;
        }

        private TreeNode CreateNodeChecklist(ChecklistPoint point)
        {
            ISystemSettingsService settings = ServiceManager.Current.GetService<ISystemSettingsService>();
            string TreeText = "";
            // Questions default to the description alone, other node types to code plus
            // description. For code "1.2" and description "Hygiene", a question shows "Hygiene"
            // and a category shows "1.2 Hygiene".
            if (point.Type == ValnoVio.eCInterfaces.Checkliste.LeitfadenKnotenType.Frage)
            {
                TreeText = settings.GetSetting<string>("KontrolleCheckliste.TreeTextCheckpunkt", "{1}");
            }
            else
            {
                TreeText = settings.GetSetting<string>("KontrolleCheckliste.TreeTextKategorie", "{0} {1}");
            }
            TreeNode node = new TreeNode(string.Format(TreeText, point.Code, point.Bezeichnung));
            node.Name = point.ID.ToString();
            // The icon is set before Tag, from the point passed in directly.
            RefreshChecklistPoint(node, point);
            node.Tag = point;
            return node;
        }

        private void RefreshChecklistPoint(TreeNode node, ChecklistPoint point)
        {
            // Categories always get the category icon. Other points show the generic checklist
            // icon until a KO result exists, and then the result's own image index.
            if (point.Type == ValnoVio.eCInterfaces.Checkliste.LeitfadenKnotenType.Kategorie)
            {
                node.ImageKey = node.SelectedImageKey = "Category";
            }
            else if (point.ResultKO == null)
            {
                node.ImageKey = node.SelectedImageKey = "Checklist";
            }
            else
            {
                node.ImageIndex = node.SelectedImageIndex = point.ResultKO.ImageIndex;
            }
        }

        /// <summary>
        /// Updates the document pages (normal and splitted documents)
        /// </summary>
        public void RefreshDocumentPages()
        {
            // Refreshes every document page the factory holds, the plain ones and then the split
            // ones, not only the visible page.
            foreach (Documents.Documents docs in formFactory.GetPages<Documents.Documents>())
            {
                docs.RefreshDocuments();
            }

            foreach (DocumentsSplit docs2 in formFactory.GetPages<DocumentsSplit>())
            {
                docs2.RefreshDocuments();
            }
        }

        private void finishPage_OrderClosed(object sender, EventArgs e)
        {
            // Save's result is ignored. Close still raises FormClosing, and HandleChanges there
            // asks again if changes remain, for example after a failed validation.
            Save();

            Close();
        }

        private void InspectionOrderForm_Load(object sender, EventArgs e)
        {
            // With no groups left, no page is loaded.
            if (NavigationBar.Groups.Count > 0)
            {
                NavigationBar.SelectedGroup = NavigationBar.Groups[0];
                // The handler is called directly so LoadGroup runs for the first group when the
                // form opens.
                this.NavigationBar_SelectedGroupChanged(this, new GroupEventArgs(NavigationBar.SelectedGroup));
            }
        }

        #endregion //Methods

        #region ILocalizationHandler Implementation

        /// <summary>
        /// Needs m_inspectionOrder, because it reads the customer data and the workflow menu of the
        /// loaded order.
        /// </summary>
        public override void Localize()
        {
            ILocalizationService localizer = ServiceManager.Current.GetService<ILocalizationService>();
            LocalizedObject locObj = localizer.GetObject("KontrollWorkFlow");
            LocalizationHelper.Localize(this, locObj);

            // Kundennummer wird im Navigator nicht mehr angezeigt, daher wird sie zu der Form-Ueberschrift hinzugefügt
            if (!string.IsNullOrEmpty(m_inspectionOrder.ClientNumber1))
            {
                // Appends to the localized caption, so the window title ends with the client
                // number and customer, or just the customer when there is no client number.
                this.Text += " " + m_inspectionOrder.ClientNumber1 + " " + m_inspectionOrder.Customer;
            }
            else
            {
                this.Text += " " + m_inspectionOrder.Customer;
            }

            // Only pages that implement ILocalizationHandler are localized; the others are
            // skipped.
            foreach (Control page in PageContainer.Controls)
            {
                if (page is ILocalizationHandler)
                {
                    ((ILocalizationHandler)page).Localize();
                }
            }

            // Keys to remove are collected and removed after the loop, because removing groups
            // while iterating NavigationBar.Groups would break the enumeration.
            List<string> deleteItems = new List<string>();
            LocalizedObject locObjMenu = localizer.GetObject("InfoPortalMenu");

            foreach (UltraExplorerBarGroup group in NavigationBar.Groups)
            {
                string groupKey = group.Key;
                group.Text = locObjMenu.GetText(groupKey, group.Text);
                group.Visible = locObjMenu.GetVisible(groupKey);
                // Items under "Vorbereitung" come from level-1 rows of the order's workflow menu.
                // Only rows whose key passes HasWorkflowMenu appear, labelled from the
                // InfoPortalMenu texts.
                if (groupKey.ToLower() == "vorbereitung")
                {
                    bool MenuOk = false;
                    DataRow[] dr = m_inspectionOrder.WorkflowMenuEbene("vorbereitung", 1).ToArray();
                    foreach (DataRow r in dr)
                    {
                        string Key = r["ItemName"].ToString();
                        string Text = locObjMenu.GetText(Key, Key);
                        bool Visible = locObjMenu.GetVisible(Key);
                        if (m_inspectionOrder.HasWorkflowMenu(Key))
                        {
                            bool TaskNotInGroup = true;
                            foreach (UltraExplorerBarItem Item in group.Items)
                            {
                                // An item whose key already exists, in any case, only gets new
                                // text and is not added twice.
                                if (Item.Key.Equals(Key, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    Item.Text = Text;
                                    TaskNotInGroup = false;
                                    break;
                                }
                            }

                            if (TaskNotInGroup)
                            {
                                AddItem(Key, Text, Visible, Key, group);
                                // The new item's key also goes on the removal list. The final loop
                                // only removes groups with that key, so adding the "Notizen" item
                                // here removes the separate hidden "Notizen" group defined in the
                                // designer.
                                deleteItems.Add(Key);
                            }

                            MenuOk = true;
                        }
                    }
                    // A preparation group with no permitted row is removed.
                    if (!MenuOk)
                    {
                        deleteItems.Add(group.Key);
                    }
                }
                else if (groupKey.ToLower() == "customfields")
                {
                    bool MenuOk = false;
                    DataRow[] dr = m_inspectionOrder.WorkflowMenuEbene("customfields", 1).ToArray();
                    foreach (DataRow r in dr)
                    {
                        string Key = r["ItemName"].ToString();
                        string Text = r["Bezeichnung"].ToString();
                        string Tag = r["Tag"].ToString();
                        bool Visible = locObjMenu.GetVisible(Key);
                        if (m_inspectionOrder.HasWorkflowMenu(Key))
                        {
                            bool TaskNotInGroup = true;
                            foreach (UltraExplorerBarItem Item in group.Items)
                            {
                                string itemTag = null;
                                //.Tag wird explizit auf Null abgefragt
                                if (Item.Tag != null)
                                {
                                    // Items without a Tag are never matched and cannot block
                                    // adding a new item.
                                    itemTag = Item.Tag.ToString();
                                    if (Key.Equals(Item.Key, StringComparison.InvariantCultureIgnoreCase) && itemTag == Tag)
                                    {
                                        TaskNotInGroup = false;
                                        Item.Text = Text;
                                        break;
                                    }
                                }

                            }

                            if (TaskNotInGroup)
                            {
                                AddItem(Key, Text, Visible, Tag, group);
                            }

                            MenuOk = true;
                        }
                    }
                    if (!MenuOk)
                    {
                        deleteItems.Add(group.Key);
                    }
                }
                else
                {
                    // Every other group stays only if the workflow menu allows its key.
                    if (!m_inspectionOrder.HasWorkflowMenu(groupKey))
                    {
                        deleteItems.Add(group.Key);
                    }
                }
            }

            foreach (string groupKey in deleteItems)
            {
                // Exists is checked because a key can appear on the list twice, or be an item key
                // with no group of that name.
                if (NavigationBar.Groups.Exists(groupKey))
                {
                    NavigationBar.Groups.Remove(NavigationBar.Groups[groupKey]);
                }
            }
        }

        #endregion //ILocalizationHandler Implementation

        #region Form Operations

        /// <summary>
        /// Every page ends its edit so the change check below sees its data. Only visible pages
        /// store their settings.
        /// </summary>
        private void InspectionOrderForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Aktuelle Änderungen werden im Datensatz zwischengespeichert
            foreach (Control page in PageContainer.Controls)
            {
                ((InspectionPageBase)page).EndEdit();

                if (page.Visible)
                {
                    SettingsManager.SaveSettings(page, true);
                }
            }

            // Nachfrage bei Änderungen
            e.Cancel = HandleChanges() == DialogResult.Cancel;
        }
        #endregion //Form Operations

        #region Notizen

        /// <summary>
        /// Does nothing unless both the "Vorbereitung" group and its "Notizen" item exist after
        /// Localize.
        /// </summary>
        public void OpenNotizen()
        {
            if (NavigationBar.Groups.IndexOf("Vorbereitung") < 0)
            {
                return;
            }
            UltraExplorerBarGroup uebGruppeVorbereitung = NavigationBar.Groups["Vorbereitung"];
            if (uebGruppeVorbereitung.Items.IndexOf("Notizen") < 0)
            {
                return;
            }

            // Selecting the group raises the group-change events, which may show the save prompt
            // and load the group's page before the notes page is shown.
            NavigationBar.SelectedGroup = uebGruppeVorbereitung;

            bool existingPage;
            InspectionPageBase pageNotizen = null;
            pageNotizen = formFactory.ShowPage("Notizen", PageContainer, m_inspectionOrder, out existingPage);

            // When ShowPage reports existingPage and the page has a side control, the group
            // becomes a container that hosts that control filling it.
            if (existingPage && pageNotizen.HasSideControl)
            {
                uebGruppeVorbereitung.Settings.Style = GroupStyle.ControlContainer;
                UserControl ctl = pageNotizen.GetSideControl();
                uebGruppeVorbereitung.Container.Controls.Add(ctl);
                ctl.Dock = DockStyle.Fill;
            }

            IFontSizeChange fssc = pageNotizen as IFontSizeChange;
            if (fssc != null)
            {
                // The font buttons are updated again whenever this page changes its font size.
                fssc.FontSizeChagned += new EventHandler<FontSizeChangedEventArgs>(fssc_FontSizeChagned);
            }
            UpdateFontButtons();

            NavigationBar.SelectedGroup = uebGruppeVorbereitung;
            // Making "Notizen" the active item raises ActiveItemChanged, which runs SelectItem for
            // the same key.
            NavigationBar.ActiveItem = uebGruppeVorbereitung.Items["Notizen"];
        }

        #endregion

        #region Document Management

        /// <summary>
        /// Always asks the user; see the overload.
        /// </summary>
        public DialogResult HandleChanges()
        {
            return HandleChanges(false);
        }

        /// <summary>
        /// Returns No when there is no order or nothing changed. Yes means the order was saved.
        /// Cancel means the user cancelled or Save failed, for example on validation. Callers treat
        /// Cancel as "stop what you were doing".
        /// </summary>
        public DialogResult HandleChanges(bool forceSave)
        {
            if (m_inspectionOrder == null)
            {
                return DialogResult.No;
            }

            // Pending bound edits must reach the order before HasChanges can see them.
            BindingContext[m_inspectionOrder].EndCurrentEdit();

            if (m_inspectionOrder.HasChanges())
            {
                string question = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.InspectionOrderForm").GetText("String.SaveMessage", "Do you want to save changes?");
                DialogResult result = DialogResult.Yes;
                // A forced save skips the dialog and behaves as if the user answered Yes.
                if (!forceSave)
                {
                    result = MessageBox.Show(this.Text + "\n\n" + question, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                }

                // A Yes whose Save fails turns into Cancel, so closing or switching pages stops
                // and the user can fix the data.
                if (result == DialogResult.Yes &&
                    !Save())
                {
                    result = DialogResult.Cancel;
                }
                if (result == DialogResult.No)
                {
                    // Before the rejected data is reverted, the page is dropped from the factory:
                    // the one under the active item's key, or under the selected group's key when
                    // no item is active.
                    if (formFactory.CurrentForm != null)
                    {
                        if (NavigationBar.ActiveItem != null)
                        {
                            formFactory.Remove(NavigationBar.ActiveItem.Key);
                        }
                        else
                        {
                            formFactory.Remove(NavigationBar.SelectedGroup.Key);
                        }
                    }
                    // Reverts every pending row change in the order's data set, not just those of
                    // the current page.
                    m_inspectionOrder.m_DataStorage.Data.RejectChanges();
                }
                return result;
            }
            return DialogResult.No;
        }

        #endregion //Document Management

        #region IContextualCommandTarget Implementation

        public bool AcceptsContext(CommandContext context)
        {
            // Only the two print commands are accepted; ExecuteContext handles the same two
            // values.
            return context.Data == "PRINT" ||
                context.Data == "PRINTONLINE";
        }

        public void ExecuteContext(CommandContext context)
        {
            // Both print cases first force a save, return when it yields Cancel, and then run a
            // print command for this single order's storage item. Any other value does nothing.
            ICommandProviderService results = ServiceManager.Current.GetService<ICommandProviderService>();

            switch (context.Data)
            {
                case "PRINTONLINE":
                    {
                        // speichern wird erzwungen, da durch speichern Daten erst in view o_IOR_Daten_SE_Kontrolle aktualisiert werden.
                        // Daten werden beim Drucken aus view geholt
                        if (HandleChanges(forceSave: true) == DialogResult.Cancel)
                        {
                            return;
                        }

                        results.Execute(
                            "PrintOnlineInspectionReport",
                            new PrintInspectionReportCommandArgument(new[] { m_storageItem })
                        );
                    }
                    return;

                case "PRINT":
                    {
                        // speichern wird erzwungen, da durch speichern Daten erst in view o_IOR_Daten_SE_Kontrolle aktualisiert werden.
                        // Daten werden beim Drucken aus view geholt
                        if (HandleChanges(forceSave: true) == DialogResult.Cancel)
                        {
                            return;
                        }

                        results.Execute(
                            "PrintInspectionReport",
                            new PrintInspectionReportCommandArgument(new[] { m_storageItem })
                        );
                    }
                    return;
            }
        }

        #endregion //IContextualCommandTarget Implementation

        #region ToolStripButton

        /// <summary>
        /// Runs from the constructor, before any order is loaded, so it relies only on
        /// localization. The size label shows "---" until UpdateFontButtons writes a percentage.
        /// </summary>
        private void createToolbarButtons()
        {
            LocalizedObject locObj = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrollWorkFlow");

            tbbFontLess = new ToolStripButton(Common.font_smaller_16x16);
            tbbFontLess.Name = "tsbFontLess";
            tbbFontLess.ToolTipText = locObj.GetTooltip("tbbFontLess", "decrease font size");
            tbbFontLess.Click += new EventHandler(tsbFontLess_Click);
            tbbFontMore = new ToolStripButton(Common.font_bigger_16x16);
            tbbFontMore.Name = "tsbFontMore";
            tbbFontMore.ToolTipText = locObj.GetTooltip("tbbFontMore", "increase font size");
            tbbFontMore.Click += new EventHandler(tsbFontMore_Click);
            lblFontSize = new ToolStripLabel("---");

            tbbInspectionInfo = new ToolStripButton(Common.info_16x16);
            tbbInspectionInfo.Name = "tsbInspectionInfo";
            tbbInspectionInfo.ToolTipText = locObj.GetTooltip("tbbInspectionInfo", "info");
            // The info button's visibility comes from localization and is read again in every
            // UpdateFontButtons call.
            tbbInspectionInfo.Visible = locObj.GetVisible("tbbInspectionInfo");

            tbbInspectionInfo.Click += new EventHandler(tbbInspectionInfo_Click);

            // Display order: separator, smaller, larger, size label, separator, info.
            m_FormToolStripItems.Add(new ToolStripSeparator());
            m_FormToolStripItems.Add(tbbFontLess);
            m_FormToolStripItems.Add(tbbFontMore);
            m_FormToolStripItems.Add(lblFontSize);
            m_FormToolStripItems.Add(new ToolStripSeparator());
            m_FormToolStripItems.Add(tbbInspectionInfo);
        }

        /// <summary>
        /// The host reads this to show the form's own buttons. The list is empty after Dispose.
        /// </summary>
        public IEnumerable<ToolStripItem> FormToolStripItems
        {
            get { return m_FormToolStripItems; }
        }

        private void tbbInspectionInfo_Click(object sender, EventArgs e)
        {
            List<RTFTextFormItem> items = new List<RTFTextFormItem>();
            // Select without a filter returns all rows. Each row becomes one line of the form
            // "Bezeichnung - KontrollArt".
            DataRow[] foundRows = m_inspectionOrder.m_DataStorage.Dt_Kontrolle.Select();
            foreach (DataRow dr in foundRows)
            {
                items.Add(new RTFTextFormItem(string.Empty, string.Empty, string.Empty, string.Format("{0} - {1}", dr["Bezeichnung"], dr["KontrollArt"])));
            }

            // Opens a popup without window chrome, titled with the customer, kept on top and
            // closed when it loses focus.
            RTFTextForm frmRTF = new RTFTextForm(items);
            frmRTF.Text = m_inspectionOrder.Customer;
            frmRTF.CloseOnLostFocus = true;
            frmRTF.ControlBox = false;
            frmRTF.TopMost = true;
            frmRTF.ShowInTaskbar = false;
            frmRTF.MaximizeBox = false;
            frmRTF.MinimizeBox = false;
            frmRTF.ShowIcon = false;
            frmRTF.Show();

        }

        private void tsbFontMore_Click(object sender, EventArgs e)
        {
            // The font buttons act only when the current page implements IFontSizeChange;
            // otherwise a click does nothing.
            IFontSizeChange fsc = formFactory.CurrentForm as IFontSizeChange;
            if (fsc != null)
            {
                fsc.IncreaseFont();
            }
        }

        private void tsbFontLess_Click(object sender, EventArgs e)
        {
            IFontSizeChange fsc = formFactory.CurrentForm as IFontSizeChange;
            if (fsc != null)
            {
                fsc.DecreaseFont();
            }
        }

        /// <summary>
        /// Pages raise this after their font size changes, so the button states and the percentage
        /// label stay current.
        /// </summary>
        private void fssc_FontSizeChagned(object sender, FontSizeChangedEventArgs e)
        {
            UpdateFontButtons();
        }

        /// <summary>
        /// Pages without font support hide the size controls. Otherwise each control needs both the
        /// page's ability (CanDecrease or CanIncrease) and the localization flag to be enabled. A
        /// FontProzent of 120 shows as "120%".
        /// </summary>
        public void UpdateFontButtons()
        {
            IFontSizeChange fsc = formFactory.CurrentForm as IFontSizeChange;
            LocalizedObject locObj = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrollWorkFlow");
            if (fsc == null)
            {
                tbbFontLess.Visible = false;
                tbbFontMore.Visible = false;
                lblFontSize.Visible = false;
            }
            else
            {
                tbbFontLess.Visible = locObj.GetVisible("FontLess");
                tbbFontMore.Visible = locObj.GetVisible("FontMore");
                lblFontSize.Visible = locObj.GetVisible("FontSize");

                tbbFontLess.Enabled = fsc.CanDecrease() && locObj.GetEnabled("FontLess");
                lblFontSize.Text = string.Format("{0}%", fsc.FontProzent);
                tbbFontMore.Enabled = fsc.CanIncrease() && locObj.GetEnabled("FontMore");
            }
            tbbInspectionInfo.Visible = locObj.GetVisible("tbbInspectionInfo");
        }

        #endregion

        #region ExplorerBar Operations

        private void NavigationBar_ActiveGroupChanged(object sender, GroupEventArgs e)
        {
        }

        #endregion //ExplorerBar Operations

        #region Loader

        /// <summary>
        /// Shows the page for the group's key, wires its side control and font events, and then
        /// runs the per-key initialisation according to ShowPage's existingPage flag.
        /// </summary>
        private void LoadGroup(UltraExplorerBarGroup group)
        {
            string key = group.Key;
            bool existingPage;
            InspectionPageBase page = null;

            page = formFactory.ShowPage(key, PageContainer, m_inspectionOrder, out existingPage);

            // When ShowPage reports existingPage and the page has a side control, the navigation
            // group becomes a container for that control.
            if (existingPage && page.HasSideControl)
            {
                group.Settings.Style = GroupStyle.ControlContainer;
                UserControl ctl = page.GetSideControl();
                group.Container.Controls.Add(ctl);
                ctl.Dock = DockStyle.Fill;
            }

            IFontSizeChange fssc = page as IFontSizeChange;
            if (fssc != null)
            {
                fssc.FontSizeChagned += new EventHandler<FontSizeChangedEventArgs>(fssc_FontSizeChagned);
            }

            switch (key)
            {
                case "Checkliste":
                    // The two flag values lead to different calls. With existingPage the checklist
                    // is initialised from the order; without it the checklist refreshes, keeping
                    // the selection and forcing its data to reset.
                    KonZertChecklistPage cp = (KonZertChecklistPage)page;
                    if (existingPage)
                    {
                        cp.InitCheckliste(m_inspectionOrder);
                    }
                    else
                    {
                        cp.RefreshCheckliste(saveSelection: true, forceResetData: true);
                    }
                    break;

                case "Sanktions u. Fristenmanagement":
                    // The sanction page reloads only when the flag is false.
                    if (!existingPage)
                    {
                        ((SanctionDeadlinePage)page).Reload();
                    }
                    break;

                case "Status / Journal":
                    // With existingPage the form subscribes to OrderClosed, which saves and closes
                    // the form.
                    if (existingPage)
                    {
                        ((FinishPage)page).OrderClosed += new EventHandler(finishPage_OrderClosed);
                    }
                    break;

                case "CustomFields":
                    // Uses the Tag of the group's first item as the custom field set id. That Tag
                    // must parse as a Guid or Guid.Parse throws, and the group needs at least one
                    // item.
                    if (existingPage)
                    {
                        ((CustomFieldPage)page).Reload(Guid.Parse(group.Items[0].Tag.ToString()));
                    }
                    break;

                case "AZKontrolle":
                    ((AZPage)page).RefreshData();
                    break;
                case "Einstiegsseite":
                    break;
                case "Historische Sanktionen u. Fristen":
                    break;
                default:
                    break;
            }
            UpdateFontButtons();

            // Assigning the group that is already selected leaves the selection as it is.
            NavigationBar.SelectedGroup = group;
        }

        #endregion //Loader

        #region Visual Helper

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="caption"></param>
        /// <param name="visible"></param>
        /// <param name="tag"></param>
        private void AddItem(string key, string caption, bool visible, string tag, UltraExplorerBarGroup currGroup)
        {
            UltraExplorerBarItem item = new UltraExplorerBarItem(key);
            item.Text = caption.ToUpper();
            item.Visible = visible;
            item.Tag = tag;
            item.Settings.AllowEdit = DefaultableBoolean.False;
            item.Settings.AllowDragMove = ItemDragStyle.None;
            item.Settings.AllowDragCopy = ItemDragStyle.None;
            item.Settings.UseDefaultImage = DefaultableBoolean.False;

            item.Settings.HotTrackBorderStyle = UIElementBorderStyle.Solid;
            item.Settings.HotTracking = DefaultableBoolean.True;
            item.Settings.HotTrackStyle = ItemHotTrackStyle.Style3D;
            item.Settings.AppearancesSmall.ActiveAppearance.FontData.Bold = DefaultableBoolean.True;
            //Bordercolor 3D die gleiche Farbe wie Active
            item.Settings.AppearancesSmall.ActiveAppearance.BorderColor = item.Settings.AppearancesSmall.EditAppearance.BorderColor;
            item.Settings.AppearancesSmall.ActiveAppearance.BorderColor2 = item.Settings.AppearancesSmall.EditAppearance.BorderColor2;
            item.Settings.AppearancesSmall.ActiveAppearance.BorderColor3DBase = item.Settings.AppearancesSmall.EditAppearance.BorderColor3DBase;

            if (currGroup != null)
            {
                currGroup.Items.Add(item);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="key"></param>
        /// <param name="tag"></param>
        private void SelectItem(string key, object tag)
        {
            bool existingPage;
            // Shows the page for the clicked item's key and subscribes to its font changes. Key
            // matching below ignores case.
            InspectionPageBase freshPage = formFactory.ShowPage(key, PageContainer, m_inspectionOrder, out existingPage);
            IFontSizeChange fssc = freshPage as IFontSizeChange;
            if (fssc != null)
            {
                fssc.FontSizeChagned += new EventHandler<FontSizeChangedEventArgs>(fssc_FontSizeChagned);
            }

            // bei Historischen Sanktionen/Fristen werden die Daten für die Seite bei jedem Link-Click neu geladen
            switch (key.ToLower())
            {
                case "historische sanktionen u. fristen":
                    // The historical sanctions page reloads only when ShowPage's existingPage flag
                    // is false.
                    if (!existingPage)
                    {
                        ((SanctionDeadlinePage)freshPage).Reload();
                    }
                    break;

                case "customfields":
                        ((CustomFieldPage)freshPage).Reload(Guid.Parse(tag.ToString()));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Wird duch Benutzerauwahl ausgeloest
        /// </summary>
        private void NavigationBar_ItemClick(object sender, ItemEventArgs e)
        {
        }

        private void NavigationBar_ActiveGroupChanging(object sender, CancelableGroupEventArgs e)
        {
        }

        private void NavigationBar_ActiveItemChanging(object sender, CancelableItemEventArgs e)
        {
        }

        /// <summary>
        /// Speicherung der derzeit aktiven Controls abschliessen
        /// </summary>
        private bool CheckChanges()
        {
            // For an order that cannot be edited, nothing is checked and navigation always goes
            // ahead.
            if (this.InspectionOrder.CanEdit)
            {
                //Änderungen speichern
                if (formFactory.CurrentForm != null)
                {
                    // Ending the current page's edit first puts its data into the order before
                    // HandleChanges checks for changes.
                    formFactory.CurrentForm.EndEdit();
                }
                // Nachfragen und ggf. Speichern
                DialogResult resultSaveAnswer = HandleChanges();
                if (resultSaveAnswer == DialogResult.Cancel)
                {
                    // Aktuellen Vorgang abbrechen
                    return false;
                }
            }
            return true;
        }

        private void NavigationBar_ActiveItemChanged(object sender, ItemEventArgs e)
        {
            string key = e.Item.Key;
            object tag = e.Item.Tag;

            // The item's key picks the page and its Tag picks the custom field set.
            SelectItem(key, tag);
        }

        private void NavigationBar_SelectedGroupChanged(object sender, GroupEventArgs e)
        {
            LoadGroup(e.Group);
        }

        private void NavigationBar_SelectedGroupChanging(object sender, CancelableGroupEventArgs e)
        {
            // The group switch is cancelled when the user cancels the save prompt or the save
            // fails.
            e.Cancel = !CheckChanges();
        }

        #endregion

        #region Overrides

        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The font button handlers are detached and the toolbar list cleared only on an
                // explicit dispose with a components container.
                if (tbbFontLess != null) tbbFontLess.Click -= new EventHandler(tsbFontLess_Click);
                if (tbbFontMore != null) tbbFontMore.Click -= new EventHandler(tsbFontMore_Click);
                tbbFontLess = null;
                tbbFontMore = null;
                lblFontSize = null;
                m_FormToolStripItems.Clear();
                components.Dispose();
            }

            if (m_inspectionOrder != null)
            {
                // The order is disposed even when disposing is false, and before the base form is
                // disposed.
                m_inspectionOrder.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
