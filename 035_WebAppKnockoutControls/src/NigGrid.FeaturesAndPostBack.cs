/*
 * Exposes the grid's feature switches (filtering, paging, row selection, sorting, grouping,
 * tooltips, summaries, tree) as markup-settable properties, and handles the grid's part of a
 * postback and of data binding. processPostBack dispatches on the grid Type. A Save grid hands the
 * posted transactions string to the model, which applies it to the bound DataTable. A Search grid
 * merges posted, pipe-separated primary keys into the page data storage, keyed by the model's
 * CompositeKey, and mirrors them into _model.SelectedItem. ViewDataBind imports columns, binds
 * localization and security, attaches grid buttons to a KoPanel on the Core framework, and then
 * sets the column data types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Midetec.Core.Data;
using Midetec.Core;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.KnockoutControls.Protokoll;
using GridType = WebApp.ControlModel.GridModel.GridType;
using SelectionMode = WebApp.KnockoutControls.NigFeatureSelection.SelectionMode;
using WebApp.WebPageFramework;
using WebApp.Interfaces.WebExtentions;

namespace WebApp.KnockoutControls
{
    public partial class NigGrid : KoBaseControl<GridModel, KoValidator>, INControl
    {
        #region Filtering
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Empty und !Empty in Filterzeile, implizit false.")]
        public bool FilteringShowEmptyConditions { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Null und !null in Filterzeile, implizit false.")]
        public bool FilteringShowNullConditions { get; set; }

        #endregion Filtering

        #region Paging
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Paging (Clientseitig)")]
        public bool Paging { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Paging ")]
        public bool PagingRemote { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue("PagingTotalCount")]
        [Description("Paging ")]
        public string DBPagingTotalCountColumn
        {
            get { return _DBPagingTotalCountColumn; }
            set { _DBPagingTotalCountColumn = value; }
        }

        /// <summary>
        /// Used with remote paging. If rows 11-20 are requested and row 21 has the same value in
        /// this column as row 20, row 21 is shown as well, so a merged group is not split across
        /// pages.
        /// </summary>
        [Bindable(true), Category("NigGrid"), DefaultValue((string)null)]
        [Description("Bsp: Zeilen 11-20 sollen angezeigt werden; Zeile 21 hat den gleichen Wert in der Spalte CellMergeGroupingColumn => diese also mitanzeigen")]
        public string CellMergeGroupingColumn { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Row-Virtualization - alternativ zu paging (Clientseitig)")]
        public bool Virtualization { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(VirtualizationModeEnum.Fixed)]
        [Description("Row-Virtualization - alternativ zu paging (Clientseitig)")]
        public VirtualizationModeEnum VirtualizationMode
        {
            get { return _VirtualizationMode; }
            set { _VirtualizationMode = value; }
        }

        [Bindable(true), Category("NigGrid"), DefaultValue((string)null)]
        [Description("Paging geöffnete Page nach Load")]
        public int? PagingCurrentPageIndex { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue((string)null)]
        [Description("Paging Pages > X => dropdown")]
        public int? PagingPageCountLimit
        {
            get { return _pagingPageCountLimit; }
            set { _pagingPageCountLimit = value; }
        }

        public int PagingPageSize
        {
            get { return _pagingPageSize; }
            set { _pagingPageSize = value; }
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(true)]
        [Description("implizit true.")]
        public bool? PagingShowFirstLastPages { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(true)]
        [Description("show summary label for the currently rendered records, implizit true.")]
        public bool? PagingShowPagerRecordsLabel { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(true)]
        [Description("implizit false.")]
        public bool? PagingShowPageSizeDropDown
        {
            get { return _pagingShowPageSizeDropDown; }
            set { _pagingShowPageSizeDropDown = value; }
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(true)]
        [Description("implizit true.")]
        public bool? PagingShowPrevNextPages { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(0)]
        [Description("implizit 5.")]
        public int? PagingVisiblePageCount
        {
            get { return _pagingVisiblePageCount; }
            set { _pagingVisiblePageCount = value; }
        }

        [Bindable(true), Category("NigGrid"), DefaultValue(true)]
        [Description("implizit inpager.")]
        public NigFeaturePaging.PageSizeDropDownLocationPosition? PagingPageSizeDropDownLocation { get; set; }
        #endregion Paging

        #region Rowselector
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("row oder cell selection")]
        public bool Selection { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("PDS.PK wird selektiert wenn in Grid und page init")]
        public bool SelectionSetRowByPds { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("row implizt")]
        public SelectionMode SelectionMode { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        public bool SelectionMultipleSelection { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("If true multiple selection of cells is done as if CTRL is being held")]
        public bool SelectionMultipleCellSelectOnClick { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        public bool SelectionEnableRowNumbering { get; set; }

        /// <summary>
        /// The setter swaps in a fixed 35px selector width only while the width still equals the
        /// default. The getter returns the default while the backing field is Unit.Empty, so an
        /// unset width counts as default. Order matters: enabling checkboxes after setting a custom
        /// width keeps that width, and setting a width afterwards overrides the 35px. Turning
        /// checkboxes off does not restore the default width.
        /// </summary>
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        public bool SelectionEnableCheckBoxes
        {
            get { return _selectionEnableCheckboxes; }
            set
            {
                _selectionEnableCheckboxes = value;
                if (value && SelectionRowSelectorColumnWidth == _selectionRowSelectorColumnWidthDefault)
                {
                    // Bei CheckBoxen darf der Default Breite nicht hinzugefügt werden => Checkboxen sind verrutscht
                    // jetzt eine fixe Breite
                    _selectionRowSelectorColumnWidth = new Unit("35px");
                }
            }
        }

        [Bindable(true), Category("NigGrid"), DefaultValue("26px")]
        [Description("implizit 26px, erste (Row Selector) Spalte")]
        public Unit SelectionRowSelectorColumnWidth
        {
            // Falls back to the default whenever the stored width is Unit.Empty, so assigning
            // Unit.Empty restores the default width.
            get
            {
                // Width property stays empty
                if (!this._selectionRowSelectorColumnWidth.Equals(Unit.Empty))
                {
                    return this._selectionRowSelectorColumnWidth;
                }
                else
                {
                    return this._selectionRowSelectorColumnWidthDefault;
                }
            }
            set
            {
                this._selectionRowSelectorColumnWidth = value;
            }
        }

        /// <summary>
        /// Read-only and constant. It always yields the client function name with surrounding
        /// spaces, whatever is written in markup.
        /// </summary>
        [Bindable(true), Category("NigGrid"), DefaultValue(true)]
        [Description("Javascript: an RowSelected (=>row clicked) event anhängen. Implizit wird bereits geklickter PK(s) in SelectedItem gespeichert. function(evt, ui) verfügbar.")]
        public string SelectionOnRowSelected => " Nig.rowSelectionChanged ";

        /// <summary>
        /// Picks the client row-selected handler by priority. Any of the three key-change
        /// auto-request modes wins and yields the auto-request function. If not,
        /// AutoRequestAfterCellClicked yields null, so no row handler is attached. Otherwise the
        /// plain selection handler is used.
        /// </summary>
        private string GetRowFunctionAutoRequestOrSelectionChanged()
        {
            if (AutoRequestAfterValueChanged == AutoPostBackValue.OnChangeKeysNOnSelectionChange ||
                AutoRequestAfterValueChanged == AutoPostBackValue.NNoCurrencyValidation ||
                AutoRequestAfterValueChanged == AutoPostBackValue.OnChangeKeys)
                return "InfragisticsGrid.Grid.autoRequestAfterRowSelected ";
            if (AutoRequestAfterCellClicked)
                return null;
            return SelectionOnRowSelected;
        }

        [Bindable(true), DefaultValue((string)null)]
        public string CellClickFunktion { get; set; }

        [Bindable(true), DefaultValue("Nig.rowDeleting")]
        public string RowDeletingFunction { get { return _rowDeletingFunction; } set { _rowDeletingFunction = value; } }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Description("Wenn eine Row selected wird egal ob click, checkbox, selector wird __NPostBack(20) SearchButton aufgerufen.")]
        public bool SelectionSearchOnRowSelected { get; set; }
        #endregion Rowselector

        #region Sorting
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Column Sorting")]
        public bool Sorting { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Single oder Multicolumn, implizit single.")]
        public NigFeatureSorting.SortingMode SortingMode { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Specifies which direction to use on the first click / keydown, if the column hasn't been sorted before. Implizit Ascending.")]
        public NigFeatureSorting.SortingDirection SortingFirstSortDirection { get; set; }
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        public bool SortingCaseSensitive { get; set; }
        #endregion Sorting
        #region ColumnAttributes
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        public bool Hiding { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        public bool ColumnMoving { get; set; }
        #endregion ColumnAttributes
        #region Grouping
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        public bool Grouping { get; set; }

        [Bindable(true), Category("NigGrid")]
        [Description("implizit top.")]
        public NigFeatureGroupBy.GroupByAreaVisibility GroupingAreaVisibility { get; set; }

        [Bindable(true), Category("NigGrid")]
        [Description("Implizit Ascending.")]
        public NigFeatureGroupBy.SortingDirection GroupingFirstSortDirection { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("Implizit aufgeklappt.")]
        public bool GroupingInitialCollapsed { get; set; }
        #endregion Grouping
        #region Tooltips
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        public bool Tooltips { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit tooltip.")]
        public NigFeatureTooltips.TooltipStyle TooltipsStyle { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit always.")]
        public NigFeatureTooltips.TooltipVisibility TooltipsVisibility { get; set; }
        #endregion Tooltips
        #region Titles
        [Bindable(true), Category("NigGrid"), DefaultValue((string)null)]
        public string Title { get; set; }
        #endregion Title
        #region Summaries
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        public bool Summaries { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue((string)null)]
        [Description("implizit null.")]
        public int? SummariesDefaultDecimalDisplay { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue(true)]
        [Description("implizit true.")]
        public bool SummariesShowSummariesButtons { get; set; }

        [Bindable(true), Category("NigGrid"), DefaultValue((string)null)]
        [Description("implizit null.")]
        public string SummariesResultTemplate { get; set; }
        #endregion Summaries
        #region MultiColumnHeaders

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        private bool MultiColumnHeaders { get; set; }
        #endregion MultiColumnHeaders
        #region MergingCells
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description("implizit false.")]
        public bool MergingCells { get; set; }
        #endregion MergingCells
        #region Tree
        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        public bool DisableTree { get; set; }

        /// <summary>
        /// Stored on the model rather than on the control, so the build mode travels with _model.
        /// _model must exist when markup sets this.
        /// </summary>
        [Bindable(true), Category("NigGrid"), DefaultValue(TreeBuildStrategyEnum.None)]
        public TreeBuildStrategyEnum TreeBuildMode
        {
            get { return _model.TreeBuildMode; }
            set { _model.TreeBuildMode = value; }
        }

        /// <summary>
        /// Read-only. InnerProperty persistence lets markup fill the model's existing strategy
        /// object through nested elements instead of replacing it.
        /// </summary>
        [Bindable(true), Category("NigGrid")]
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(NigGrid))]
        public TreeReihungBuildStrategy TreeGereiht { get { return _model.TreeGereiht; } }

        [Bindable(true), Category("NigGrid")]
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(NigGrid))]
        public TreeVorgaengerBuildStrategy TreeFK_Parent { get { return _model.TreeFK_Parent; } }

        [Bindable(true), Category("NigGrid"), DefaultValue(false)]
        [Description(" ")]
        public bool TreeInitCollapsed { get; set; }
        #endregion Tree

        public static string CssCol { get { return _CssCol; } }

        /// <summary>
        /// The Core format string has six placeholders ({0} to {5}) and the other has five ({0} to
        /// {4}), so callers must pass arguments that match the framework. The cast throws if the
        /// page does not implement IVController_All.
        /// </summary>
        public string UsrsettingsFkt
        {
            get
            {
                if (((IVController_All)this.Page).FrameworkType == WebFrameworkType.Core)
                    return @"InfragisticsGrid.Grid.initUserSettings('Path={0}&PopUp=True&id={1}&pc={2}','{3}','{4}','{5}' );";
                else
                    return @"Nig.initUserSettings('Path={0}&PopUp=True&id={1}&pc={2}&grn={3}','{4}');";
            }
        }

        /// <summary>
        /// Chooses the user-settings page name with the same framework test as UsrsettingsFkt, so
        /// the two stay consistent.
        /// </summary>
        public string UsrsettingsPage
        {
            get
            {
                if (((IVController_All)this.Page).FrameworkType == WebFrameworkType.Core)
                    return "WucGridIgniteUserSettings";
                else
                    return "WucGridUserSettings";
            }
        }

        /// <summary>
        /// Searches top-level columns in order and looks one level into multi-header groups. The
        /// match is an exact, case-sensitive ColumnName comparison, and the first hit wins. A group
        /// whose own name matches is returned before its children are checked. Returns null when
        /// nothing matches.
        /// </summary>
        public NigColumn Column(string name)
        {
            foreach (NigColumn c in Columns)
            {
                if (c.ColumnName == name)
                    return c;

                if (c is NigColumnMultiHeaderColumnsGroup)
                    foreach (NigColumn p in ((NigColumnMultiHeaderColumnsGroup)c).ColumnGroup)
                        if (p.ColumnName == name) return p;
            }
            return null;
        }

        /// <summary>
        /// Grid types other than Save and Search are ignored on postback.
        /// </summary>
        public void processPostBack()
        {
            if (Type == GridType.Save)
            {
                processPostBackSave();
            }
            else if (Type == GridType.Search)
            {
                this.processPostBackSearch(null);
            }
        }

        /// <summary>
        /// The posted selection is a pipe-separated list of primary keys. It comes from PostData
        /// when present, otherwise from the grid's "Search" form field. All bookkeeping below runs
        /// only when a page data storage is passed in.
        /// </summary>
        void processPostBackSearch(IPageDataStorage pds = null)
        {
            var selectItem = (hasPostData) ? Convert.ToString(this.PostData.getValue()) : Page.Request.Form[getTableAttributeName("Search")];

            if (pds != null)
            {
                if (pds.GridSelectedPKs == null)
                    pds.GridSelectedPKs = new Dictionary<string, List<string>>();

                // For an Ajax request without post data, the master page's AjaxRequest property is
                // read by reflection. If it is a cell-click request aimed at this grid (Hint
                // equals the model key), its Key becomes the selection. Any other Ajax request
                // returns without touching the stored selection. If the master has no such
                // property, the form value is used.
                if (!hasPostData && Page.Request.IsAjaxRequest())
                {
                    var aPropI = Page.Master.GetType().GetProperty("AjaxRequest");
                    if (aPropI != null)
                    {
                        var aRequest = aPropI.GetValue(Page.Master, null) as AjaxRequest;
                        if (aRequest != null && aRequest.PageButtonEnum == PageButtonsEnum.AutoRequestAfterCellClicked && aRequest.Hint == _model.Key)
                        {
                            selectItem = aRequest.Key;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                // Once this grid has been bound before, its selection is merged across pages: the
                // current page's keys are removed from the stored list, and then the posted keys
                // are added. Example: stored [1,2,7], current page "1|2|3", posted "3" gives [7]
                // and then [7,3], so SelectedItem becomes "7|3".
                if (pds.GridLastDatabindOptions != null && pds.GridLastDatabindOptions.ContainsKey(_model.CompositeKey))
                {
                    // get the databindings for the grid the postback came from...
                    GetDataSourceOptions gridDatabindingOptions = (GetDataSourceOptions)pds.GridLastDatabindOptions[_model.CompositeKey];

                    // Remove all PK references that are part of this grid.
                    if (pds.GridSelectedPKs != null && pds.GridSelectedPKs.ContainsKey(_model.CompositeKey) && pds.GridSelectedPKs[_model.CompositeKey].Count > 0 && gridDatabindingOptions != null && gridDatabindingOptions.GridCurrentPagePKs != null && gridDatabindingOptions.GridCurrentPagePKs.Length > 0)
                    {
                        // IndexOf/RemoveAt removes one occurrence per page key, so a key stored
                        // twice keeps one copy.
                        foreach (string pk in gridDatabindingOptions.GridCurrentPagePKs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            int r = pds.GridSelectedPKs[_model.CompositeKey].IndexOf(pk);
                            if (r >= 0)
                            {
                                pds.GridSelectedPKs[_model.CompositeKey].RemoveAt(r);
                            }
                        }
                    }

                    // At this point the current page's keys are already removed, so only other
                    // pages' keys remain stored; _model.SelectedItem keeps its previous value.
                    if (string.IsNullOrEmpty(selectItem))
                    {
                        // If no selection was made, don't add nulls...
                        PostData = null;
                        return;
                    }

                    // Add the selected items from this page...
                    string[] pagePks = selectItem.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    // The key can be missing when the removal block was skipped, for example when
                    // no list had been stored for this grid yet.
                    if (!pds.GridSelectedPKs.ContainsKey(_model.CompositeKey))
                        pds.GridSelectedPKs[_model.CompositeKey] = new List<string>();
                    if (pagePks != null && pagePks.Length > 0)
                    {
                        pds.GridSelectedPKs[_model.CompositeKey].AddRange(pagePks);
                    }

                    // Null entries are dropped before joining, so the model receives a clean
                    // pipe-separated key list.
                    _model.SelectedItem = String.Join("|", pds.GridSelectedPKs[_model.CompositeKey].FindAll(key => key != null).ToArray());

                    PostData = null;
                }
                else
                {
                    // New selection for this grid, so set it to what is being posted back up...
                    string[] selectedItems = (selectItem ?? string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    pds.GridSelectedPKs[_model.CompositeKey] = new List<string>(selectedItems);
                    _model.SelectedItem = selectItem;
                }
            }
        }

        private void processPostBackSave()
        {
            // The client posts pending row changes in a form field named after the grid's
            // "transactions" attribute.
            string transactions =  Page.Request.Form[getTableAttributeName("transactions")];
            // Without a dataset, a data object name or posted transactions there is nothing to
            // apply, so the method returns quietly.
            if (_model.GridModelDataSet == null || string.IsNullOrEmpty(_model.DataObjekt) || String.IsNullOrEmpty(transactions))
                return;

            if (this.Type != GridType.Save)
                return;

            // The target table is looked up by the model's DataObjekt name, and the model applies
            // the transactions string to it.
            DataTable dataTable = DataSetExtentions.GetTable(_model.GridModelDataSet, _model.DataObjekt);
            _model.PostBackData(dataTable, transactions);
        }

        public override void ViewDataBind(DataSet daten, DataSet dsMetaDaten)
        {
            DataTable dataTable;
            // The table is assigned inside the condition. Binding stops when there is no dataset,
            // the named table is not found, or the control is not visible.
            if (_model.GridModelDataSet == null || (dataTable = DataSetExtentions.GetTable(_model.GridModelDataSet, _model.DataObjekt)) == null || !ControlVisible)
                return;

            // Column import runs before column data types are set at the end, so imported columns
            // get their types too.
            if (this.AutoImportColumns != AutoImportEnum.None)
                autoImportColumns(dataTable);

            LocSecBind(_model.LocObjekt, _model.LocObjektModus);

            // Buttons are attached only on the Core framework, and only when at least one of user
            // settings, Excel export or row deletion is enabled.
            if (((IVController_All)Page).FrameworkType == WebFrameworkType.Core && (UseUserSettings || ExportExcel || EditingEnableDeleteRow))
            {
                switch (GridButtonTarget)
                {
                    case GridButtonsTarget.KeinButtons:
                        break;

                    case GridButtonsTarget.FirstPanel:
                        // Walks up the model tree to the nearest KoPanel that shows its label.
                        // Panels with DoNotShowLabel are skipped and the walk continues upward.
                        // The break ends the walk after the first match, so buttons are added
                        // once.
                        for (IWebAppControlModelNode sourceNode = _model.ParentModelNode; sourceNode != null; sourceNode = sourceNode.ParentModelNode)
                            if (sourceNode.WebControl != null && sourceNode.WebControl.ViewType == ControlViewType.KoPanel)
                            {
                                KoPanel tmpPanel = (KoPanel)sourceNode.WebControl;
                                if (!tmpPanel.DoNotShowLabel)
                                {
                                    checkGridButtons(tmpPanel);
                                    break;
                                }
                            }
                        break;

                    case GridButtonsTarget.PanelByID:
                        // Finds the nearest node whose control ID equals GridButtonPanelID.
                        // Buttons are added only if that control is a KoPanel; otherwise nothing
                        // happens.
                        IWebAppControlModelNode panelnodeID = _model.FindNearestNodes(node => node.WebControl != null && node.WebControl.ID == this.GridButtonPanelID, false, true).FirstOrDefault();
                        if (panelnodeID != null && panelnodeID.WebControl is KoPanel)
                            checkGridButtons(panelnodeID.WebControl as KoPanel);
                        break;
                    default:
                        break;
                }
            }

            // Runs whether or not buttons were attached, as long as the early-return checks
            // passed.
            setDataTypeColumns(dataTable);
        }

        /// <summary>
        /// Checks only the direct children of the collection, not nested controls, using an exact
        /// ID comparison.
        /// </summary>
        private bool ContainsControl(ControlCollection col, string id)
        {
            foreach (Control ctrl in col)
            {
                if (ctrl.ID == id) return true;
            }
            return false;
        }
    }
}
