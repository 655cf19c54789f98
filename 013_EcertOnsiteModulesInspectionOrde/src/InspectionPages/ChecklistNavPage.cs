/*
 * Shows a checklist as a navigation tree and keeps it in step with the FilterData object held by
 * ChecklistenDaten. User actions all write into that FilterData and end in ApplyfilterData:
 * picking a LeitfadenReihung, ticking results, searching, selecting a node, or stepping next and
 * back. ApplyfilterData raises BeforeTreeChange, lets ChecklistenDaten rebuild the tree data, then
 * raises AfterTreeFilterChanged, and this page's own handler refills the TreeView when a reload is
 * requested. Node names hold PK_Tree GUID strings, so every key lookup and HandleSelect depend on
 * that. Initialize must run before the other public members, because it sets the data object, the
 * tree helper and the event handlers they use.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.InspectionPages
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using eCert.Resources;
    using Ecert.Onsite.Core.Services;

    using Midetec.Core;
    using Midetec.Core.Data;

    using Ecert.Onsite.UI;
    using Ecert.Onsite.UI.Styles;
    using Ecert.Onsite.UI.Controls;

    using ValnoVio.Shared.Checkliste;
    using ValnoVio.Shared.Checkliste.View;

    public class ChecklistNavPage : UserControl
    {
        #region Member

        #region KonZert
        private KonZertChecklistPage checklistPage;
        /// <summary>
        /// Helper that fills, expands and searches the TreeView; created in Initialize and used by
        /// fillTree, expandAll, RelaodAfterChange and the search to find nodes by PK_Tree.
        /// </summary>
        private ChecklisteTreeView clTreeView;
        /// <summary>
        /// Data and filter state behind the tree; every filter change made on this page is written
        /// to its FilterData.
        /// </summary>
        private ChecklistenDaten objKonZertCheckliste;
        #endregion

        private Font hiddenFont;

        // Speichert die inaktiven Nodes
        Dictionary<Guid, bool> inaktiveNodes = new Dictionary<Guid, bool>();
        #endregion

        #region Constructor
        public ChecklistNavPage()
        {
            // Only builds the designer controls; data, images and most event wiring wait for
            // Initialize.
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Setzt die angezeigten Texte in der aktuellen Sprache.
        /// </summary>
        public void Localize()
        {
            LocalizedObject localization = ServiceManager.Current.GetService<ILocalizationService>().GetObject("KontrolleCheckListe");
            // Maps each control's Name to its key in that localization object, so only these four
            // controls receive localized texts here.
            Dictionary<string, string> controlNames = new Dictionary<string, string>();

            controlNames.Add(chkKontrolleCheckliste_ExcludeResults.Name, "ExcludeResults");
            controlNames.Add(chkKontrolleCheckliste_IncludeDeviations.Name, "IncludeDeviations");
            controlNames.Add(btnKontrolleCheckliste_Search.Name, "Search");
            controlNames.Add(txtKontrolleCheckliste_SearchText.Name, "SearchText");

            LocalizationHelper.Localize(this, localization, controlNames);
        }

        /// <summary>
        /// Initial Schritte, Daten in der KonZert ChecklistenDaten Logik sind hier schon komplett
        /// </summary>
        /// <param name="checklist"></param>
        /// <param name="clDaten"></param>
        public void Initialize(KonZertChecklistPage checklist, ChecklistenDaten clDaten)
        {
            // Both fields must be set first, because InitData, ApplyfilterData and fillTree all
            // read objKonZertCheckliste.
            this.objKonZertCheckliste = clDaten;
            this.checklistPage = checklist;

            clTreeView = new ChecklisteTreeView(ServiceManager.Current.
                GetService<ISystemSettingsService>());

            // init data
            InitData(clDaten);

            hiddenFont = new Font(this.tvKontrolleCheckliste_Nav.Font.FontFamily, 0.00001f);

            // Dynamic Images
            ImageList il = new ImageList();
            // 0
            il.Images.Add("offen", Checklist.result_offen_16x16);
            // 1
            il.Images.Add("1", Checklist.result_temp1_16x16);
            // 2
            il.Images.Add("2", Checklist.result_temp2_16x16);
            // 3
            il.Images.Add("ja", Checklist.result_ja_16x16);
            // 4
            il.Images.Add("4", Checklist.result_temp4_16x16);
            // 5
            il.Images.Add("nein", Checklist.result_nein_16x16);
            // 6
            il.Images.Add("6", Checklist.result_temp6_16x16);
            // 7
            il.Images.Add("nicht relevant", Checklist.result_nr_16x16);
            // 8
            il.Images.Add("nicht kontrolliert", Checklist.result_nk_16x16);
            // 9
            il.Images.Add("9", Checklist.result_temp9_16x16);
            // 10
            il.Images.Add("10", Checklist.result_temp10_16x16);
            // 11
            il.Images.Add("11", Checklist.result_temp11_16x16);
            // 12
            il.Images.Add("neutrale abweichung", Checklist.result_neutr1_16x16);
            // 13
            il.Images.Add("neutrale abweichung", Checklist.result_neutr2_16x16);
            // 14
            il.Images.Add("customfield", Checklist.customfield_16x16);

            // Image indices follow insertion order, 0 to 14 as marked; RelaodAfterChange copies a
            // row's ImageIndex column straight into node.ImageIndex, so reordering these entries
            // changes which icon each result shows.
            tvKontrolleCheckliste_Nav.ImageList = il;

            // EventHandler
            tvKontrolleCheckliste_Nav.AfterSelect += new TreeViewEventHandler(tvChecklisteMerge_AfterSelect);
            // The result picker and LeitfadenReihung combo end in ApplyfilterData, while the
            // search text and the three checkboxes all go through the search handler, which
            // refills the tree.
            cmbErgebnis_Ergebnis.OnUserSelectionChanged += new MidetecToolbarCheckedList.UserSelectionChanged(this.cmbErgebnis_ErgebnisCL_OnUserSelectionChanged);
            txtKontrolleCheckliste_SearchText.KeyDown += new KeyEventHandler(this.txtKontrolleCheckliste_SearchText_KeyDown);
            chkKontrolleCheckliste_ExcludeResults.CheckedChanged += new EventHandler(this.chkKontrolleCheckliste_ExcludeResults_CheckedChanged);
            chkKontrolleCheckliste_IncludeDeviations.CheckedChanged += new EventHandler(this.chkKontrolleCheckliste_IncludeDeviations_CheckedChanged);
            chkKontrolleCheckliste_ShowCustomBoolValueResults.CheckedChanged += ChkKontrolleCheckliste_ShowCustomBoolValueResults_CheckedChanged;

            // Limits the result table's default view to rows with PK_KontrollErgebnis >= 0, so the
            // result picker filled next offers only those.
            clDaten.Storage.Dt_STKontrollergebnisse.DefaultView.RowFilter = "PK_KontrollErgebnis >= 0";

            // Fills the multi-select from that view, with PK_KontrollErgebnis as key, Ergebnis as
            // display text and an extra "---" entry.
            cmbErgebnis_Ergebnis.InitListItems(clDaten.Storage.Dt_STKontrollergebnisse.DefaultView,
                                                   "PK_KontrollErgebnis",
                                                   "Ergebnis",
                                                   new string[] { "---" });


            // The combo is bound to KeyValuePair items, so SelectedValue is the Guid key and the
            // shown text is the Bezeichnung.
            cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.DisplayMember = "Value";
            cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.ValueMember = "Key";
            updateLFRCombo(clDaten);

            // Wichtig!!
            BeforeTreeChange += new System.EventHandler<FilterDataEventArgs>(cntKonZertChecklisteNav_BeforeTreeChange);
            // Both events get a handler before the first ApplyfilterData below, which invokes them
            // directly; the AfterTreeFilterChanged handler is what refills the tree when a reload
            // is needed.
            AfterTreeFilterChanged += new System.EventHandler<FilterDataEventArgs>(cntKonZertChecklisteNav_AfterTreeFilterChanged);

            // When FK_LeitfadenReihungMerge is not Guid.Empty its value is kept and the combo is
            // disabled; otherwise the checklist's FK_LeitfadenReihung is preselected.
            Guid? pk_lfr = clDaten.FK_LeitfadenReihungMerge;
            if (pk_lfr != Guid.Empty)
            {
                pk_lfr = clDaten.FK_LeitfadenReihungMerge;
                cmbLeitfadenReihungZuCheckliste_Bezeichnung.Enabled = false;
            }
            else
            {
                pk_lfr = clDaten.FK_LeitfadenReihung;
            }

            // set item selected 
            if (pk_lfr.HasValue)
                cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedValue = pk_lfr;

            // Reads the value back from the combo, so the check below can tell whether pk_lfr
            // matched one of the bound items.
            object val = cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedValue;

            // when the combobox contains pk_f_lfr set it to null 
            if (pk_lfr.HasValue && val != null && val != DBNull.Value)
            {
                Guid pk = (Guid)val;

                // A different value means the wanted key was not selected, so pk_lfr is dropped
                // and the fallback below decides.
                if (pk != pk_lfr.Value)
                {
                    // set pk_fk_lfr to null
                    pk_lfr = null;
                }
            }

            // Fallback selection: index 0 is always the "---" entry added in updateLFRCombo. With
            // autoselect and items ["---", A, B], index 1 picks A; without autoselect "---" is
            // chosen.
            if (pk_lfr == null)
            {
                ///
                /// wenn IsSelected am LFR gesetzt auswahl, ansonsten rstes Item
                /// 

                if (clDaten.FK_LeitfadenReihung_Autoselect &&
                    cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.Items.Count > 1)
                {
                    cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedIndex = 1;
                }
                else
                {
                    if (cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.Items.Count > 0)
                    {
                        cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedIndex = 0;
                    }
                }
            }

            // filterdata initialisieren
            KonZertChecklisteFilterData data = clDaten.FilterData;

            // initial FK_LeitfadenReihung setzen
            val = cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedValue;
            // Copies the combo's final choice into the shared filter; both "---" and no selection
            // give Guid.Empty.
            if (val != null && val != DBNull.Value)
            {
                data.FK_LeitfadenReihung = (Guid)val;
            }
            else
            {
                data.FK_LeitfadenReihung = Guid.Empty;
            }

            // First pass through the filter pipeline; its AfterTreeFilterChanged handler may
            // already fill the tree.
            ApplyfilterData(data);

            // When that pass left the tree empty it is filled now from the full tree source;
            // otherwise only the default expand state is applied.
            if (this.tvKontrolleCheckliste_Nav.Nodes.Count == 0)
            {
                fillTree(clDaten.GetTreeSource());
            }
            else
            {
                expandAll(false);
            }

            // Applies the shared toolbar style to both toolbars once the controls are set up.
            StyleManager.ApplyStyle(this.tooKontrolleCheckliste_Nav);
            StyleManager.ApplyStyle(this.tooKontrolleCheckliste_Filter);
        }

        /// <summary>
        /// Rebuilds the combo items: a "---" entry keyed Guid.Empty first, then every
        /// LeitfadenReihungZuCheckliste row sorted by Signifikanz descending. The commit handler is
        /// removed before and added after the rebind, so repeated calls leave it attached exactly
        /// once.
        /// </summary>
        private void updateLFRCombo(ChecklistenDaten clDaten)
        {
            cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectionChangeCommitted -= cmbLeitfadenReihungZuCheckliste_SelectionChangeCommitted;

            List<KeyValuePair<Guid, string>> lDataSource = new List<KeyValuePair<Guid, string>>();
            System.Data.DataRow[] rows = clDaten.Storage.Dt_LeitfadenReihungZuCheckliste.Select("", "Signifikanz Desc");

            lDataSource.Add(new KeyValuePair<Guid, string>(Guid.Empty, "---"));

            for (int i = 0; i < rows.Length; i++)
            {
                // Each PK_LeitfadenReihung value is cast to Guid, so a row with a null key throws
                // here.
                lDataSource.Add(new KeyValuePair<Guid, string>((Guid)rows[i]["PK_LeitfadenReihung"], rows[i]["Bezeichnung"].ToString()));
            }

            cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.DataSource = lDataSource;
            cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectionChangeCommitted += cmbLeitfadenReihungZuCheckliste_SelectionChangeCommitted;
        }

        public void GoTo(Guid pk)
        {
            // um die Node des Trees zu finden wird ein PK_Tree benötigt, es kann aber sein, dass wir mit einer PK_Checkliste arbeiten
            // darum wird hier der PK_Tree ermittelt

            Guid pk_tree = this.objKonZertCheckliste.GetPK_Tree(pk);

            // Looks the key up in the data-side tree, not in the TreeView; when no node is found
            // GoTo changes nothing.
            KontrolleNavTreeNode n = this.objKonZertCheckliste.KontrolleChecklisteTree.ParentTree.find(pk_tree);

            if (n != null)
            {
                // das node auswählen
                this.objKonZertCheckliste.FilterData.PK_Tree = n.PK_Tree;
                // The filter's PK_Tree is set and the pipeline runs, which may rebuild the tree,
                // before the TreeView is searched.
                ApplyfilterData(this.objKonZertCheckliste.FilterData);

                // TreeView nodes are keyed by the PK_Tree string, and Find with searchAllChildren
                // true searches every depth; when the current filter hides the node, the selection
                // is cleared.
                TreeNode[] nodes = this.tvKontrolleCheckliste_Nav.Nodes.Find(n.PK_Tree.ToString(), true);

                if (nodes.Length > 0)
                {
                    // Setting SelectedNode raises AfterSelect and so HandleSelect, but
                    // FilterData.PK_Tree already holds this key, so no second ApplyfilterData
                    // follows.
                    this.tvKontrolleCheckliste_Nav.SelectedNode = nodes[0];
                }
                else
                {
                    this.tvKontrolleCheckliste_Nav.SelectedNode = null;
                }
            }
        }

        /// <summary>
        /// Central filter step used by every action on this page. A BeforeTreeChange handler may
        /// set e.Cancel; the filter is then rolled back with ResetToLastState and neither the combo
        /// nor the tree changes.
        /// </summary>
        public void ApplyfilterData(KonZertChecklisteFilterData data)
        {
            FilterDataEventArgs e = new FilterDataEventArgs(data);
            BeforeTreeChange(this, e);

            if (e.Cancel)
            {
                data.ResetToLastState();
                return;
            }

            // Brings the combo in line with the filter when they differ, for example after GoTo or
            // a next/back step; a programmatic SelectedValue does not raise
            // SelectionChangeCommitted, so this does not loop back.
            if (data.FK_LeitfadenReihung != ConvertEx.GuidFromValue(cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedValue))
            {
                cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedValue = data.FK_LeitfadenReihung;
            }

            // SetUpNavTree builds the new tree data from the filter; the result travels to the
            // after handlers in the event args.
            e.NewFilteredData = objKonZertCheckliste.SetUpNavTree(data, ServiceManager.Current.
                GetService<ISystemSettingsService>());

            // Only when PK_KonZertSammelAuftrag is not Guid.Empty is the chosen LeitfadenReihung
            // written back to the data object.
            if (objKonZertCheckliste.PK_KonZertSammelAuftrag != Guid.Empty)
            {
                objKonZertCheckliste.FK_LeitfadenReihung = data.FK_LeitfadenReihung;
            }

            AfterTreeFilterChanged(this, e);
        }


        /// <summary>
        /// Subscribed in Initialize so BeforeTreeChange has a handler when ApplyfilterData invokes
        /// it; this one never cancels.
        /// </summary>
        private void cntKonZertChecklisteNav_BeforeTreeChange(object sender, FilterDataEventArgs e)
        {
        }

        /// <summary>
        /// Refills the TreeView only when the filter reports a needed reload, then clears
        /// TreeReload so the next pass does not reload unless it is set again.
        /// </summary>
        private void cntKonZertChecklisteNav_AfterTreeFilterChanged(object sender, FilterDataEventArgs e)
        {
            if (e.FilterData.requiresTreeReload())
            {
                // The tree source table is disposed as soon as the tree has been filled from it.
                using (System.Data.DataTable dt = objKonZertCheckliste.GetTreeSource())
                {
                    fillTree(dt);
                }
                e.FilterData.TreeReload = false;
            }
        }


        /// <summary>
        /// Initialisiert
        /// </summary>
        public void InitData(ChecklistenDaten clDaten)
        {
            // Lets the data object create its initial filter and mirrors its result keys and
            // LeitfadenReihung into the two pickers, then updates the custom bool checkbox.
            KonZertChecklisteFilterData data = clDaten.InitFilterData();

            this.cmbErgebnis_Ergebnis.SelectItem(data.FK_KontrollErgebnis);
            this.cmbLeitfadenReihungZuCheckliste_Bezeichnung.ComboBox.SelectedValue = data.FK_LeitfadenReihung;

            SetCustomValueBoolText();
        }

        /// <summary>
        /// Updates icons, tooltips and active state in place when the tree source has exactly as
        /// many rows as the TreeView has nodes, counted over all levels. For example, 40 rows and
        /// 40 nodes update in place, while 41 rows trigger a full fillTree.
        /// </summary>
        public void RelaodAfterChange()
        {
            using (System.Data.DataTable dt = objKonZertCheckliste.GetTreeSource())
            {
                if (dt.Rows.Count == tvKontrolleCheckliste_Nav.GetNodeCount(true))
                {
                    bool changedNodes = false;

                    // BeginUpdate and EndUpdate hold back repainting until all nodes are updated.
                    tvKontrolleCheckliste_Nav.BeginUpdate();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        System.Data.DataRow row = dt.Rows[i];
                        Guid pkTree = (Guid)row["PK_Tree"];
                        // Rows whose PK_Tree has no node in the TreeView are skipped.
                        TreeNode node = clTreeView.FindNode(pkTree);

                        if (node != null)
                        {
                            int imageIndex = row.FieldI<int>("ImageIndex", 0);
                            node.ImageIndex = imageIndex;
                            // The same index for the selected image keeps a node's icon unchanged
                            // when it is selected.
                            node.SelectedImageIndex = imageIndex;
                            node.ToolTipText = clTreeView.GetNodeToolTipText(row);
                            // The |= collects whether any node's active state changed;
                            // inaktiveNodes is handed to the helper for this check.
                            changedNodes |= clTreeView.CheckNodeAktiv(tvKontrolleCheckliste_Nav, row, pkTree, node, inaktiveNodes);
                        }
                    }

                    tvKontrolleCheckliste_Nav.EndUpdate();

                    if (changedNodes)
                    {
                        // Raised once after the loop, and only when at least one node changed its
                        // active state.
                        AktiveRowsChanged(this, EventArgs.Empty);
                    }
                }
                else
                {
                    fillTree(dt);
                }
            }
        }

        #region Event Handler
        /// <summary>
        /// Handler wird aufgerufen wenn die LeitfadenReihung in der Auswahl verändert wurde.
        /// </summary>
        void cmbLeitfadenReihungZuCheckliste_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Turns the committed combo value into a Guid; "---" and a missing value both give
            // Guid.Empty.
            Guid pk_lfr = Guid.Empty;

            ComboBox comboLfrZuCheck = (ComboBox)sender;
            object val = comboLfrZuCheck.SelectedValue;
            if (val != null && val != DBNull.Value)
            {
                pk_lfr = (Guid)comboLfrZuCheck.SelectedValue;
            }

            KonZertChecklisteFilterData data = this.objKonZertCheckliste.FilterData;

            // Only a real change opens a change, clears PK_Tree so the old node is not kept, and
            // reruns the filter; choosing the same entry again only refreshes the custom bool
            // checkbox.
            if (data.FK_LeitfadenReihung != pk_lfr)
            {
                data.BeginChange();
                data.FK_LeitfadenReihung = pk_lfr;
                data.PK_Tree = Guid.Empty;

                ApplyfilterData(data);
            }

            SetCustomValueBoolText();
        }

        /// <summary>
        /// Called after init, after a LeitfadenReihung commit and after toggling the search panel,
        /// so the checkbox follows the data object's current label; an empty label hides it.
        /// </summary>
        private void SetCustomValueBoolText()
        {
            string lp = this.objKonZertCheckliste.GetCustomBoolValueText();
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Visible = !string.IsNullOrEmpty(lp);
            if (this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Visible)
            {
                this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Text = lp;
            }
        }

        /// <summary>
        /// Handler wird aufgerufen wenn sich die Auswahl der Ergebnisse ändert.
        /// </summary>
        void cmbErgebnis_ErgebnisCL_OnUserSelectionChanged(Dictionary<int, string> selectedItems)
        {
            KonZertChecklisteFilterData data = this.objKonZertCheckliste.FilterData;

            // The selected keys are PK_KontrollErgebnis values, because InitListItems used that
            // column as key.
            List<Int32> li = selectedItems.Keys.ToList<Int32>();

            if (data.FK_KontrollErgebnis == li)
                return;

            // Opens a change, stores the new result list and clears PK_Tree, so the selection is
            // chosen again after filtering.
            data.BeginChange();

            data.FK_KontrollErgebnis = li;
            data.PK_Tree = Guid.Empty;

            ApplyfilterData(data);
        }

        /// <summary>
        /// Reruns the filter only when the key differs from the current PK_Tree; this guard stops a
        /// programmatic selection that raises AfterSelect from starting another pass.
        /// </summary>
        public void HandleSelect(Guid pk)
        {
            // Raise selected id 
            KonZertChecklisteFilterData data = objKonZertCheckliste.FilterData;

            if (pk != data.PK_Tree)
            {
                data.BeginChange();
                data.PK_Tree = pk;
                ApplyfilterData(data);
            }
        }
        /// <summary>
        /// Node names hold PK_Tree strings, and a node without a name maps to Guid.Empty; a name
        /// that is not a GUID makes new Guid throw FormatException.
        /// </summary>
        public void HandleSelect(TreeNode node)
        {
            if (node == null)
                return;
            string sname = node.Name;
            Guid pk = string.IsNullOrEmpty(sname) ? Guid.Empty : new Guid(sname);
            HandleSelect(pk);
        }
        private void tvChecklisteMerge_AfterSelect(object sender, TreeViewEventArgs e)
        {
            HandleSelect(e.Node);
        }

        /// <summary>
        /// Selektiert die gewünschte Node.
        /// </summary>
        /// <param name="PK_Tree">PK_Tree's</param>
        public void SelectNode(Guid PK_Tree)
        {
            // EventHandling abnehmen
            tvKontrolleCheckliste_Nav.AfterSelect -= new TreeViewEventHandler(tvChecklisteMerge_AfterSelect);

            // Node finden und selektieren
            TreeNode[] nodes = tvKontrolleCheckliste_Nav.Nodes.Find(PK_Tree.ToString(), true);

            // AfterSelect was removed above, so this selection does not reach HandleSelect and the
            // filter's PK_Tree stays unchanged; an unknown key leaves the selection as it is.
            if (nodes.Length > 0)
            {
                tvKontrolleCheckliste_Nav.SelectedNode = nodes[0];
                tvKontrolleCheckliste_Nav.SelectedNode.EnsureVisible();
            }

            // EventHandling neu setzen
            tvKontrolleCheckliste_Nav.AfterSelect += new TreeViewEventHandler(tvChecklisteMerge_AfterSelect);
        }

        /// <summary>
        /// Reaktion auf Clicken der Aktionsbuttons auf der Toolbar
        /// </summary>
        private void tooKontrolleCheckliste_Nav_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Both toolbars send their clicks here, and each case matches the designer item's
            // Name, so renaming an item means its case no longer matches.
            switch (e.ClickedItem.Name)
            {
                case "tbbKontrolleCheckliste_ExpandNav":
                    // true toggles between fully expanded and collapsed.
                    expandAll(true);
                    break;

                case "tbbKontrolleCheckliste_Refresh":
                    // Refresh and layout reset are left to the host through these events.
                    RefreshCheckliste(this, EventArgs.Empty);
                    break;

                case "tbbKontrolleCheckliste_ResetLayout":
                    ResetWindowLayout(this, EventArgs.Empty);
                    break;

                case "tbbKontrolleCheckliste_ShowSearch":
                    pnlSearchFilter.Visible = !(tbbKontrolleCheckliste_ShowSearch.Checked);

                    // Hiding the panel clears the search: the filter text, the text box and the
                    // match marks. The tree is then rebuilt and its first root is handed to
                    // HandleSelect, so the filter's PK_Tree follows it.
                    if (!pnlSearchFilter.Visible)
                    {
                        // ResetSearchfilter
                        objKonZertCheckliste.FilterData.FilterText = null;
                        txtKontrolleCheckliste_SearchText.Text = "";
                        objKonZertCheckliste.ResetFilterMatch();

                        using (System.Data.DataTable dt = objKonZertCheckliste.GetTreeSource())
                        {
                            fillTree(dt);
                            if (this.tvKontrolleCheckliste_Nav.Nodes.Count > 0)
                                HandleSelect(this.tvKontrolleCheckliste_Nav.Nodes[0]);
                        }
                    }
                    else
                    {
                        this.txtKontrolleCheckliste_SearchText.Focus();
                    }

                    // Refreshes the custom bool checkbox after the search panel is shown or
                    // hidden.
                    SetCustomValueBoolText();

                    break;
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the TreeView through the helper with AfterSelect removed, so selections made
        /// while filling do not each rerun the filter. A node the helper leaves selected is synced
        /// through HandleSelect; otherwise the first root is selected without syncing. The handler
        /// is added back at the end.
        /// </summary>
        private void fillTree(System.Data.DataTable dt)
        {
            tvKontrolleCheckliste_Nav.AfterSelect -= tvChecklisteMerge_AfterSelect;

            clTreeView.FillTree(dt, tvKontrolleCheckliste_Nav, inaktiveNodes, objKonZertCheckliste.FilterData,
                objKonZertCheckliste.PK_KonZertSammelAuftrag);
            expandAll(false);

            if (tvKontrolleCheckliste_Nav.SelectedNode != null)
            {
                HandleSelect(tvKontrolleCheckliste_Nav.SelectedNode);
            }
            if (tvKontrolleCheckliste_Nav.SelectedNode == null)
            {
                if (tvKontrolleCheckliste_Nav.Nodes.Count > 0)
                    tvKontrolleCheckliste_Nav.SelectedNode = tvKontrolleCheckliste_Nav.Nodes[0];
            }

            if (tvKontrolleCheckliste_Nav.SelectedNode != null)
            {
                tvKontrolleCheckliste_Nav.SelectedNode.EnsureVisible();
            }

            tvKontrolleCheckliste_Nav.AfterSelect += tvChecklisteMerge_AfterSelect;
        }

        /// <summary>
        /// The helper reports whether the tree is now expanded; the button then shows the opposite
        /// action, collapse when expanded.
        /// </summary>
        private void expandAll(bool toggle)
        {
            bool expanded = clTreeView.ExpandAll(toggle, tvKontrolleCheckliste_Nav);

            this.tbbKontrolleCheckliste_ExpandNav.Image = expanded ? Common.collapse_16x16 : Common.expand_16x16;
        }

        #region Methoden für den Filter
        private void chkKontrolleCheckliste_IncludeDeviations_CheckedChanged(object sender, EventArgs e)
        {
            // Each of the three checkboxes reruns the search at once, so the filter follows the
            // box without pressing Search.
            btnKontrolleCheckliste_Search_Click(sender, e);
        }

        private void chkKontrolleCheckliste_ExcludeResults_CheckedChanged(object sender, EventArgs e)
        {
            btnKontrolleCheckliste_Search_Click(sender, e);
        }

        private void ChkKontrolleCheckliste_ShowCustomBoolValueResults_CheckedChanged(object sender, EventArgs e)
        {
            btnKontrolleCheckliste_Search_Click(sender, e);
        }

        private void txtKontrolleCheckliste_SearchText_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the search box runs the same search as the button.
            if (e.KeyCode == Keys.Enter)
            {
                this.btnKontrolleCheckliste_Search_Click(sender, e);
            }
        }

        /// <summary>
        /// Copies all search inputs into the filter and clears PK_Tree and PK_TreeSel so no earlier
        /// selection survives, then refills the tree.
        /// </summary>
        private void btnKontrolleCheckliste_Search_Click(object sender, EventArgs e)
        {
            this.objKonZertCheckliste.FilterData.FilterText = txtKontrolleCheckliste_SearchText.Text;
            this.objKonZertCheckliste.FilterData.IncludeDeviationsInFilter = chkKontrolleCheckliste_IncludeDeviations.Checked;
            this.objKonZertCheckliste.FilterData.ExcludeFilterNotMatching = chkKontrolleCheckliste_ExcludeResults.Checked;
            this.objKonZertCheckliste.FilterData.ShowCustomBoolValueResults = chkKontrolleCheckliste_ShowCustomBoolValueResults.Checked;

            this.objKonZertCheckliste.FilterData.PK_Tree = Guid.Empty;
            this.objKonZertCheckliste.FilterData.PK_TreeSel = Guid.Empty;

            using (System.Data.DataTable dt = objKonZertCheckliste.GetTreeSource())
            {
                // The wait cursor covers the tree rebuild and is reset once a node has been
                // selected.
                Cursor.Current = Cursors.WaitCursor;
                fillTree(dt);

                // Matching rows (FilterMatch > 0) sorted by EintragIndex; the first one whose node
                // exists is selected. Rows at EintragIndex 3 with match 1 and 7 with match 2
                // select the node for 3.
                System.Data.DataRow[] rows = dt.Select("FilterMatch > 0", "EintragIndex");
                bool foundSelNode = false;
                if (rows.Length > 0)
                {
                    foreach (System.Data.DataRow row in rows)
                    {
                        TreeNode node = clTreeView.FindNode((Guid)row["PK_Tree"]);

                        if (node != null)
                        {
                            tvKontrolleCheckliste_Nav.SelectedNode = node;
                            foundSelNode = true;
                            if ((int)row["FilterMatch"] == 2) // Hard match
                                break;
                            else
                                break;
                        }
                    }
                }
                // With no matching node the first root is chosen. The explicit HandleSelect covers
                // the case where fillTree had already selected it and no AfterSelect is raised;
                // otherwise the PK_Tree guard makes it a no-op.
                if (!foundSelNode && tvKontrolleCheckliste_Nav.Nodes.Count > 0)
                {
                    tvKontrolleCheckliste_Nav.SelectedNode = tvKontrolleCheckliste_Nav.Nodes[0];
                    HandleSelect(tvKontrolleCheckliste_Nav.SelectedNode);
                }

                tvKontrolleCheckliste_Nav.Focus();
                Cursor.Current = Cursors.Default;
            }
        }
        #endregion

        #region Methoden für den Footer
        /// <summary>
        /// MoveDown moves the filter's PK_Tree in the data object. The pipeline reruns, and the
        /// matching node is then selected with AfterSelect removed, so HandleSelect does not run
        /// the filter again.
        /// </summary>
        public void NavigationNext()
        {
            this.objKonZertCheckliste.MoveDown(ServiceManager.Current.
                GetService<ISystemSettingsService>());
            ApplyfilterData(this.objKonZertCheckliste.FilterData);

            // EventHandling abnehmen
            tvKontrolleCheckliste_Nav.AfterSelect -= new TreeViewEventHandler(tvChecklisteMerge_AfterSelect);

            // Node finden und selektieren
            TreeNode[] nodes = tvKontrolleCheckliste_Nav.Nodes.Find(this.objKonZertCheckliste.FilterData.PK_Tree.ToString(), true);

            if (nodes.Length > 0)
            {
                tvKontrolleCheckliste_Nav.SelectedNode = nodes[0];
            }

            // EventHandling neu setzen
            tvKontrolleCheckliste_Nav.AfterSelect += new TreeViewEventHandler(tvChecklisteMerge_AfterSelect);
        }

        public void NavigationBack()
        {
            // Same steps as NavigationNext, with MoveUp moving PK_Tree the other way.
            this.objKonZertCheckliste.MoveUp(ServiceManager.Current.
                GetService<ISystemSettingsService>());
            ApplyfilterData(this.objKonZertCheckliste.FilterData);

            // EventHandling abnehmen
            tvKontrolleCheckliste_Nav.AfterSelect -= new TreeViewEventHandler(tvChecklisteMerge_AfterSelect);

            // Node finden und selektieren
            TreeNode[] nodes = tvKontrolleCheckliste_Nav.Nodes.Find(this.objKonZertCheckliste.FilterData.PK_Tree.ToString(), true);

            if (nodes.Length > 0)
            {
                tvKontrolleCheckliste_Nav.SelectedNode = nodes[0];
            }

            // EventHandling neu setzen
            tvKontrolleCheckliste_Nav.AfterSelect += new TreeViewEventHandler(tvChecklisteMerge_AfterSelect);
        }

        /// <summary>
        /// Selects the last root node, not the deepest last node; AfterSelect stays attached, so
        /// HandleSelect moves the filter's PK_Tree to it.
        /// </summary>
        public void NavigationEnd()
        {
            if (tvKontrolleCheckliste_Nav.Nodes.Count > 0)
            {
                tvKontrolleCheckliste_Nav.SelectedNode = tvKontrolleCheckliste_Nav.Nodes[tvKontrolleCheckliste_Nav.Nodes.Count - 1];
            }
        }

        /// <summary>
        /// Selects the first root node; AfterSelect stays attached, so HandleSelect moves the
        /// filter's PK_Tree to it.
        /// </summary>
        public void NavigationStart()
        {
            if (tvKontrolleCheckliste_Nav.Nodes.Count > 0)
            {
                tvKontrolleCheckliste_Nav.SelectedNode = tvKontrolleCheckliste_Nav.Nodes[0];
            }
        }
        #endregion

        /// <summary>
        /// Raised by ApplyfilterData before and after the tree data is rebuilt; BeforeTreeChange
        /// handlers can stop the change through e.Cancel.
        /// </summary>
        public event EventHandler<FilterDataEventArgs> BeforeTreeChange;
        public event EventHandler<FilterDataEventArgs> AfterTreeFilterChanged;
        /// <summary>
        /// Raised by RelaodAfterChange when node active states changed; the next two are raised by
        /// the refresh and reset layout toolbar buttons.
        /// </summary>
        public event EventHandler AktiveRowsChanged;
        public event EventHandler RefreshCheckliste;
        public event EventHandler ResetWindowLayout;

        /// <summary>
        /// Disposes the designer components along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Komponenten-Designer
        private System.ComponentModel.IContainer components = null;
        private MidetecPanel PanelChecklist;
        private TreeView tvKontrolleCheckliste_Nav;
        private ToolStrip tooKontrolleCheckliste_Nav;
        private MidetecPanel pnlSearchFilter;
        private MidetecTextBox txtKontrolleCheckliste_SearchText;
        private FlowLayoutPanel flowLayoutPanel1;
        private CheckBox chkKontrolleCheckliste_IncludeDeviations;
        private CheckBox chkKontrolleCheckliste_ExcludeResults;
        private Button btnKontrolleCheckliste_Search;
        private ToolStripButton tbbKontrolleCheckliste_ExpandNav;
        private ToolStripComboBox cmbLeitfadenReihungZuCheckliste_Bezeichnung;
        private ToolStripSeparator toolStripSeparator1;
        private MidetecToolbarCheckedList cmbErgebnis_Ergebnis;
        private ToolStripButton tbbKontrolleCheckliste_ShowSearch;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tbbKontrolleCheckliste_ResetLayout;
        private Panel pnlFilterText;
        private Panel pnlTree;
        private ToolStrip tooKontrolleCheckliste_Filter;
        private CheckBox chkKontrolleCheckliste_ShowCustomBoolValueResults;

        /// <summary>
        /// Designer layout: the tree fills the area under the navigation toolbar, the filter
        /// toolbar and the initially hidden search panel, which all dock at the top. Both toolbars
        /// share one ItemClicked handler, and the search button's Click runs the search.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChecklistNavPage));
            this.PanelChecklist = new MidetecPanel();
            this.pnlTree = new Panel();
            this.tvKontrolleCheckliste_Nav = new TreeView();
            this.pnlSearchFilter = new MidetecPanel();
            this.pnlFilterText = new Panel();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.chkKontrolleCheckliste_IncludeDeviations = new CheckBox();
            this.chkKontrolleCheckliste_ExcludeResults = new CheckBox();
            this.txtKontrolleCheckliste_SearchText = new MidetecTextBox();
            this.btnKontrolleCheckliste_Search = new Button();
            this.tooKontrolleCheckliste_Filter = new ToolStrip();
            this.cmbErgebnis_Ergebnis = new MidetecToolbarCheckedList();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.tbbKontrolleCheckliste_ShowSearch = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.tbbKontrolleCheckliste_ResetLayout = new ToolStripButton();
            this.tooKontrolleCheckliste_Nav = new ToolStrip();
            this.tbbKontrolleCheckliste_ExpandNav = new ToolStripButton();
            this.cmbLeitfadenReihungZuCheckliste_Bezeichnung = new ToolStripComboBox();
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults = new CheckBox();
            this.PanelChecklist.SuspendLayout();
            this.pnlTree.SuspendLayout();
            this.pnlSearchFilter.SuspendLayout();
            this.pnlFilterText.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tooKontrolleCheckliste_Filter.SuspendLayout();
            this.tooKontrolleCheckliste_Nav.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelChecklist
            // 
            this.PanelChecklist.BorderStyle = BorderStyle.FixedSingle;
            this.PanelChecklist.Controls.Add(this.pnlTree);
            this.PanelChecklist.Controls.Add(this.pnlSearchFilter);
            this.PanelChecklist.Controls.Add(this.tooKontrolleCheckliste_Filter);
            this.PanelChecklist.Controls.Add(this.tooKontrolleCheckliste_Nav);
            this.PanelChecklist.Dock = DockStyle.Fill;
            this.PanelChecklist.Location = new Point(0, 0);
            this.PanelChecklist.Name = "PanelChecklist";
            this.PanelChecklist.Size = new Size(306, 438);
            this.PanelChecklist.TabIndex = 7;
            // 
            // pnlTree
            // 
            this.pnlTree.Controls.Add(this.tvKontrolleCheckliste_Nav);
            this.pnlTree.Dock = DockStyle.Fill;
            this.pnlTree.Location = new Point(0, 124);
            this.pnlTree.Name = "pnlTree";
            this.pnlTree.Size = new Size(306, 314);
            this.pnlTree.TabIndex = 11;
            // 
            // tvKontrolleCheckliste_Nav
            // 
            this.tvKontrolleCheckliste_Nav.BorderStyle = BorderStyle.None;
            this.tvKontrolleCheckliste_Nav.Dock = DockStyle.Fill;
            this.tvKontrolleCheckliste_Nav.HideSelection = false;
            this.tvKontrolleCheckliste_Nav.Location = new Point(0, 0);
            this.tvKontrolleCheckliste_Nav.Name = "tvKontrolleCheckliste_Nav";
            this.tvKontrolleCheckliste_Nav.Size = new Size(306, 314);
            this.tvKontrolleCheckliste_Nav.TabIndex = 5;
            // 
            // pnlSearchFilter
            // 
            this.pnlSearchFilter.AutoSize = true;
            this.pnlSearchFilter.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlSearchFilter.BackColor = Color.White;
            this.pnlSearchFilter.Controls.Add(this.pnlFilterText);
            this.pnlSearchFilter.Dock = DockStyle.Top;
            this.pnlSearchFilter.Location = new Point(0, 46);
            this.pnlSearchFilter.Name = "pnlSearchFilter";
            this.pnlSearchFilter.Size = new Size(306, 78);
            this.pnlSearchFilter.TabIndex = 10;
            this.pnlSearchFilter.Visible = false;
            // 
            // pnlFilterText
            // 
            this.pnlFilterText.AutoSize = true;
            this.pnlFilterText.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlFilterText.Controls.Add(this.flowLayoutPanel1);
            this.pnlFilterText.Controls.Add(this.txtKontrolleCheckliste_SearchText);
            this.pnlFilterText.Controls.Add(this.btnKontrolleCheckliste_Search);
            this.pnlFilterText.Dock = DockStyle.Top;
            this.pnlFilterText.Location = new Point(0, 0);
            this.pnlFilterText.Name = "pnlFilterText";
            this.pnlFilterText.Size = new Size(306, 78);
            this.pnlFilterText.TabIndex = 6;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.chkKontrolleCheckliste_IncludeDeviations);
            this.flowLayoutPanel1.Controls.Add(this.chkKontrolleCheckliste_ExcludeResults);
            this.flowLayoutPanel1.Controls.Add(this.chkKontrolleCheckliste_ShowCustomBoolValueResults);
            this.flowLayoutPanel1.Location = new Point(3, 29);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(221, 46);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // chkKontrolleCheckliste_IncludeDeviations
            // 
            this.chkKontrolleCheckliste_IncludeDeviations.AutoSize = true;
            this.chkKontrolleCheckliste_IncludeDeviations.Location = new Point(3, 3);
            this.chkKontrolleCheckliste_IncludeDeviations.Name = "chkKontrolleCheckliste_IncludeDeviations";
            this.chkKontrolleCheckliste_IncludeDeviations.Size = new Size(112, 17);
            this.chkKontrolleCheckliste_IncludeDeviations.TabIndex = 5;
            this.chkKontrolleCheckliste_IncludeDeviations.Text = "Include deviations";
            this.chkKontrolleCheckliste_IncludeDeviations.UseVisualStyleBackColor = true;
            // 
            // chkKontrolleCheckliste_ExcludeResults
            // 
            this.chkKontrolleCheckliste_ExcludeResults.AutoSize = true;
            this.chkKontrolleCheckliste_ExcludeResults.Location = new Point(121, 3);
            this.chkKontrolleCheckliste_ExcludeResults.Name = "chkKontrolleCheckliste_ExcludeResults";
            this.chkKontrolleCheckliste_ExcludeResults.Size = new Size(97, 17);
            this.chkKontrolleCheckliste_ExcludeResults.TabIndex = 6;
            this.chkKontrolleCheckliste_ExcludeResults.Text = "Exclude results";
            this.chkKontrolleCheckliste_ExcludeResults.UseVisualStyleBackColor = true;
            // 
            // txtKontrolleCheckliste_SearchText
            // 
            this.txtKontrolleCheckliste_SearchText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtKontrolleCheckliste_SearchText.Location = new Point(3, 3);
            this.txtKontrolleCheckliste_SearchText.Name = "txtKontrolleCheckliste_SearchText";
            this.txtKontrolleCheckliste_SearchText.Size = new Size(277, 20);
            this.txtKontrolleCheckliste_SearchText.TabIndex = 5;
            // 
            // btnKontrolleCheckliste_Search
            // 
            this.btnKontrolleCheckliste_Search.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnKontrolleCheckliste_Search.FlatStyle = FlatStyle.Flat;
            this.btnKontrolleCheckliste_Search.ForeColor = Color.Transparent;
            this.btnKontrolleCheckliste_Search.Image = (Image)resources.GetObject("btnKontrolleCheckliste_Search.Image");
            this.btnKontrolleCheckliste_Search.Location = new Point(276, 0);
            this.btnKontrolleCheckliste_Search.Name = "btnKontrolleCheckliste_Search";
            this.btnKontrolleCheckliste_Search.Size = new Size(28, 26);
            this.btnKontrolleCheckliste_Search.TabIndex = 4;
            this.btnKontrolleCheckliste_Search.Text = "Search";
            this.btnKontrolleCheckliste_Search.UseVisualStyleBackColor = true;
            this.btnKontrolleCheckliste_Search.Click += new EventHandler(this.btnKontrolleCheckliste_Search_Click);
            // 
            // tooKontrolleCheckliste_Filter
            // 
            this.tooKontrolleCheckliste_Filter.Items.AddRange(new ToolStripItem[] {
                this.cmbErgebnis_Ergebnis,
                this.toolStripSeparator1,
                this.tbbKontrolleCheckliste_ShowSearch,
                this.toolStripSeparator2,
                this.tbbKontrolleCheckliste_ResetLayout});
            this.tooKontrolleCheckliste_Filter.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.tooKontrolleCheckliste_Filter.Location = new Point(0, 23);
            this.tooKontrolleCheckliste_Filter.Name = "tooKontrolleCheckliste_Filter";
            this.tooKontrolleCheckliste_Filter.Size = new Size(306, 23);
            this.tooKontrolleCheckliste_Filter.TabIndex = 12;
            this.tooKontrolleCheckliste_Filter.Text = "toolStrip1";
            this.tooKontrolleCheckliste_Filter.ItemClicked += new ToolStripItemClickedEventHandler(this.tooKontrolleCheckliste_Nav_ItemClicked);
            // 
            // cmbErgebnis_Ergebnis
            // 
            this.cmbErgebnis_Ergebnis.Alignment = ToolStripItemAlignment.Right;
            this.cmbErgebnis_Ergebnis.AutoSize = false;
            this.cmbErgebnis_Ergebnis.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.cmbErgebnis_Ergebnis.Name = "cmbErgebnis_Ergebnis";
            this.cmbErgebnis_Ergebnis.Size = new Size(121, 19);
            this.cmbErgebnis_Ergebnis.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 23);
            // 
            // tbbKontrolleCheckliste_ShowSearch
            // 
            this.tbbKontrolleCheckliste_ShowSearch.CheckOnClick = true;
            this.tbbKontrolleCheckliste_ShowSearch.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tbbKontrolleCheckliste_ShowSearch.Image = (Image)resources.GetObject("tbbKontrolleCheckliste_ShowSearch.Image");
            this.tbbKontrolleCheckliste_ShowSearch.Name = "tbbKontrolleCheckliste_ShowSearch";
            this.tbbKontrolleCheckliste_ShowSearch.Size = new Size(23, 20);
            this.tbbKontrolleCheckliste_ShowSearch.Text = "show Search";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 23);
            // 
            // tbbKontrolleCheckliste_ResetLayout
            // 
            this.tbbKontrolleCheckliste_ResetLayout.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tbbKontrolleCheckliste_ResetLayout.Image = (Image)resources.GetObject("tbbKontrolleCheckliste_ResetLayout.Image");
            this.tbbKontrolleCheckliste_ResetLayout.Name = "tbbKontrolleCheckliste_ResetLayout";
            this.tbbKontrolleCheckliste_ResetLayout.Size = new Size(23, 20);
            this.tbbKontrolleCheckliste_ResetLayout.Text = "reset Layout";
            // 
            // tooKontrolleCheckliste_Nav
            // 
            this.tooKontrolleCheckliste_Nav.Items.AddRange(new ToolStripItem[] {
                this.tbbKontrolleCheckliste_ExpandNav,
                this.cmbLeitfadenReihungZuCheckliste_Bezeichnung});
            this.tooKontrolleCheckliste_Nav.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.tooKontrolleCheckliste_Nav.Location = new Point(0, 0);
            this.tooKontrolleCheckliste_Nav.Name = "tooKontrolleCheckliste_Nav";
            this.tooKontrolleCheckliste_Nav.Size = new Size(306, 23);
            this.tooKontrolleCheckliste_Nav.TabIndex = 9;
            this.tooKontrolleCheckliste_Nav.Text = "toolStrip1";
            this.tooKontrolleCheckliste_Nav.ItemClicked += new ToolStripItemClickedEventHandler(this.tooKontrolleCheckliste_Nav_ItemClicked);
            // 
            // tbbKontrolleCheckliste_ExpandNav
            // 
            this.tbbKontrolleCheckliste_ExpandNav.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.tbbKontrolleCheckliste_ExpandNav.Image = (Image)resources.GetObject("tbbKontrolleCheckliste_ExpandNav.Image");
            this.tbbKontrolleCheckliste_ExpandNav.Name = "tbbKontrolleCheckliste_ExpandNav";
            this.tbbKontrolleCheckliste_ExpandNav.Size = new Size(23, 20);
            this.tbbKontrolleCheckliste_ExpandNav.Text = "toolStripButton1";
            // 
            // cmbLeitfadenReihungZuCheckliste_Bezeichnung
            // 
            this.cmbLeitfadenReihungZuCheckliste_Bezeichnung.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLeitfadenReihungZuCheckliste_Bezeichnung.Name = "cmbLeitfadenReihungZuCheckliste_Bezeichnung";
            this.cmbLeitfadenReihungZuCheckliste_Bezeichnung.Size = new Size(121, 23);
            // 
            // chkKontrolleCheckliste_ShowCustomBoolValueResults
            // 
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.AutoSize = true;
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Location = new Point(3, 26);
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Name = "chkKontrolleCheckliste_ShowCustomBoolValueResults";
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Size = new Size(84, 17);
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.TabIndex = 7;
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Text = "Custom bool";
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.UseVisualStyleBackColor = true;
            this.chkKontrolleCheckliste_ShowCustomBoolValueResults.Visible = false;
            // 
            // ChecklistNavPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.PanelChecklist);
            this.Name = "ChecklistNavPage";
            this.Size = new Size(306, 438);
            this.PanelChecklist.ResumeLayout(false);
            this.PanelChecklist.PerformLayout();
            this.pnlTree.ResumeLayout(false);
            this.pnlSearchFilter.ResumeLayout(false);
            this.pnlSearchFilter.PerformLayout();
            this.pnlFilterText.ResumeLayout(false);
            this.pnlFilterText.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tooKontrolleCheckliste_Filter.ResumeLayout(false);
            this.tooKontrolleCheckliste_Filter.PerformLayout();
            this.tooKontrolleCheckliste_Nav.ResumeLayout(false);
            this.tooKontrolleCheckliste_Nav.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
