/*
 * Describes one column of a NigGrid, either declared as markup inside the grid or built in code.
 * Some of its state goes to the client-side grid as JSON: the members marked with DataMember or
 * JsonProperty, such as headerText, key, width, template, format and formatter. The rest carries
 * server-side combo, editing, filtering, sorting and grouping settings. applyUserSettings merges a
 * user's stored grid layout into Status and Width, and CompareTo then orders columns by those
 * stored settings. Several setters change other members (Status, Type, DecimalPlaces,
 * ShowColumnByRenderType), so the order of assignment decides the final state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;
using IBusinessLayerBase;
using Newtonsoft.Json;
using WebApp.ControlModel.Validation;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// With DataContract on the class, Newtonsoft serializes only the members marked DataMember or
    /// JsonProperty; everything else stays server-side. ParseChildren(true) makes nested markup
    /// elements set properties of this column rather than become child controls.
    /// </summary>
    [DataContract]
    [ParseChildren(true), PersistChildren(false)]
    public class NigColumn
    {
        /// <summary>
        /// The lowercase member left shares its value with Left, so both spellings give the same
        /// alignment.
        /// </summary>
        public enum ColumnAlignment { Auto, Left, Center, Right, left = Left }
        /// <summary>
        /// Choosing Image also changes other members: the Type setter forces EditingReadOnly, and
        /// the Formatter getter supplies an empty formatter.
        /// </summary>
        public enum TypeEnum { Default, Image, Combo, ComboAutoSuggest, Button, ComboMultiSelect, SingleSelectCheckbox }

        // 1*geholt 2*unsichtbar, kann aber geholt werden 3* disabled sichtbar
        public enum TypeStatus { Visible = 1, Hidden, Disabled, NoRender, AdminHidden, AlwaysEnabled, HiddenRequired }
        /// <summary>
        /// None is an alias of NotSet, so the two compare equal.
        /// </summary>
        public enum ComboAbhTypEnum { NotSet, EinsZuN, NzuN, NzuEins, None = NotSet }

        /// <summary>
        /// Starts as NigGrid.NigColumnUserSetting.Notset and is replaced on each applyUserSettings
        /// call; CompareTo reads it.
        /// </summary>
        internal NigGrid.NigColumnUserSetting UsrSetting => _usrSetting;

        private NigGrid.NigColumnUserSetting _usrSetting = NigGrid.NigColumnUserSetting.Notset;

        /// <summary>
        /// Defaults to true; when false, applyUserSettings still records the user setting but
        /// changes neither Status nor Width.
        /// </summary>
        private bool _allowUserSetting = true;
        /// <summary>
        /// wenn false, ist es nicht möglich, UserSettings anzuwenden, Visible, Width und Sort wird dann laut Grid-Programmierung angewendet
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(true)]
        [Description("wenn false, ist es nicht möglich, UserSettings anzuwenden, Visible, Width und Sort wird dann laut Grid-Programmierung angewendet")]
        public bool AllowUserSetting
        {
            get { return _allowUserSetting; }
            set { _allowUserSetting = value; }
        }

        /// <summary>
        /// The order is fixed: promote Hidden to AdminHidden, decide whether the column is hidden
        /// anyway, record the user setting, and only then apply visibility and width. A user can
        /// therefore hide a visible column or resize it, but never show one hidden by code or
        /// missing from the data. For a non-visible user setting, a RequiredDataColumn becomes
        /// AdminHidden, so it stays hidden rather than NoRender; any other column becomes NoRender.
        /// A null dt skips the data-column check.
        /// </summary>
        internal void applyUserSettings(IGridEinstellungenWebObject sobject, int idx, DataTable dt, bool changingUserSettingsAllowed, int defaultWidth, NigGrid grid)
        {
            // Going through the Status setter also sets Hiding to false, which takes the column
            // out of the user's hide/show choice.
            if (Status == TypeStatus.Hidden) { Status = TypeStatus.AdminHidden; } // NigColumn.TypeStatus.Hidden kann der User nicht auf sichtbar stellen
            var hidden = Status == TypeStatus.NoRender || Status == TypeStatus.AdminHidden || !ShowColumnByRenderType.HasFlag(NigGrid.RenderType.Grid);
            // A ColumnName with no match in the DataTable hides the column unless one of three
            // exceptions applies. The first is a two-character prefix plus underscore: "ab_Price"
            // is kept when the table has "Price". The others are Unbound == true and multi-header
            // group columns, which have no data column of their own.
            if (!hidden && dt != null && !String.IsNullOrEmpty(ColumnName) && !dt.Columns.Contains(ColumnName))
            {
	            hidden = true;
	            if (ColumnName.Length > 3 && ColumnName[2] == '_' && dt.Columns.Contains(ColumnName.Substring(3))) {
	                hidden = false;
	            } else if (Unbound == true) {
	                hidden = false;
	            } else if (this is NigColumnMultiHeaderColumnsGroup) {
	                hidden = false; 
	            }
            }

            // Runs before the early returns, so every column gets a stored setting, even a hidden
            // one or one that disallows user settings, and CompareTo can order all columns.
            _usrSetting = NigGrid.NigColumnUserSetting.ApplyToCol(sobject, this, idx, defaultWidth, grid);

            if (!AllowUserSetting) { return; }
            if (hidden) { return; }
            if (!_usrSetting.IsVisible)
            {
                if (RequiredDataColumn) { Status = TypeStatus.AdminHidden; } else { Status = TypeStatus.NoRender; }           
            }
            // A stored width of 0 or less keeps the width from markup or code; 150 becomes a 150px
            // Unit.
            if (_usrSetting.Width > 0) { Width = new Unit(_usrSetting.Width, UnitType.Pixel); }
        }

        /// <summary>
        /// When either column has a null setting, the order falls back to an ordinal comparison of
        /// ColumnName, so "B" sorts before "a". Otherwise the order comes from the stored user
        /// settings.
        /// </summary>
        public int CompareTo(NigColumn other)
        {
            if (_usrSetting == null || other._usrSetting == null)
                return String.CompareOrdinal(ColumnName, other.ColumnName);
            return _usrSetting.CompareTo(other._usrSetting);
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public string Relation { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("auf Parent setzen, Erklärung siehe beim Property in NigColumn")]
        public ComboAbhTypEnum ComboAbhTyp { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Spalte im Parenttable in der der Text steht.")]
        public string ComboItemText { get; set; }

        /// <summary>
        /// The ComboParentTable setter turns "" into null, so null checks elsewhere also treat an
        /// empty markup attribute as unset.
        /// </summary>
        private string _comboParentTable;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Parent Datatable mit Werteliste")]
        public string ComboParentTable
        {
            get { return _comboParentTable; }
            set { _comboParentTable = value == "" ? null : value; }
        }

        /// <summary>
        /// ComboValueColumn, like ComboParentTable, stores "" as null.
        /// </summary>
        private string _comboValueColumn;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Optionale Angabe der Wert-Column der Parent-Table")]
        public string ComboValueColumn
        {
            get { return _comboValueColumn; }
            set { _comboValueColumn = value == "" ? null : value; }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Der ColumnName der Parent-Combo.")]
        public string ComboLinkToParent { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Der ColumnName der Child Combo")]
        public string ComboLinkToChild { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("In Combo mit N-Beziehung zu setzen.")]
        public string ComboFKColumn { get; set; }

        /// <summary>
        /// ComboValueKey and ComboTextKey are plain public fields with no designer or serialization
        /// attributes.
        /// </summary>
        public string ComboValueKey;
        public string ComboTextKey;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("DataColumn wird in Combo DS geschrieben.")]
        public string ComboValue2Column { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Wenn 1. Combo kein Wert gewählt, werden alle angezeigt.")]
        public bool ComboLinkedShowAllIfNull { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Filter der Combo Metadaten")]
        public string ComboItemRowFilter { get; set; }


        private TypeEnum _type;

        /// <summary>
        /// Setting Image forces EditingReadOnly to true; switching Type back does not clear it. A
        /// later Status assignment of Visible or Disabled overwrites it again.
        /// </summary>
        public TypeEnum Type
        {
            get { return _type; }
            set
            {
                _type = value;
                if (value == TypeEnum.Image)
                {
                    EditingReadOnly = true;
                }
            }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("ein Cell Click führt automatisch einen Ajax Request aus")]
        public bool AutoRequestAfterCellClicked { get; set; }

        private bool _cellMergeGroupingActive = true;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(true)]
        [Description("wenn aktiviert, dann werden alle Zellen über mehrere Zeilen innerhalb der CellMergeGroupingColumn zusammengefasst")]
        public bool CellMergeGroupingActive
        {
            get { return _cellMergeGroupingActive; }
            set { _cellMergeGroupingActive = value; }
        }

        private NigGrid.RenderType _showColumnByRenderType = NigGrid.RenderType.All;
        /// <summary>
        /// Only the exact Excel value sets Optional; a combined flag value containing Excel does
        /// not. Optional stays true after a later change. applyUserSettings hides the column when
        /// this value lacks the Grid flag.
        /// </summary>
        public NigGrid.RenderType ShowColumnByRenderType
        {
            get { return _showColumnByRenderType; }
            set
            {
                if (value == NigGrid.RenderType.Excel) { Optional = true; }
                _showColumnByRenderType = value;
            }
        }

        /// <summary>
        /// Title reads Validation.Required, so marking a column required also changes its header
        /// text.
        /// </summary>
        private GridValidator _validation = new GridValidator();

        [Bindable(true)]
        [Category("NigGrid")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.Attribute)]
        public virtual GridValidator Validation
        {
            get { return _validation; }
            set { _validation = value; }
        }

        /// <summary>
        /// Serialized as headerText.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember]
        [JsonProperty(PropertyName = "headerText")]
        public string Title
        {
            get
            {
                // The getter writes to _title: on the first read of a required column it appends
                // "&nbsp;*". The EndsWith check stops a second star on later reads, but a title
                // that already ends in "*" gets nothing added. For example, "Name" becomes
                // "Name&nbsp;*".
                if (Validation.Required && !String.IsNullOrEmpty(_title))
                {
                    if (!_title.EndsWith('*'.ToString(CultureInfo.InvariantCulture))) { _title += "&nbsp;" + '*'.ToString(CultureInfo.InvariantCulture); }
                }
                return _title;
            }
            set
            {
                // Assigning a new title drops any star added earlier; the getter adds it again on
                // the next read if the column is required.
                _title = value;
            }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember]
        [JsonProperty(PropertyName = "key")]
        public string ColumnName { get; set; }

        /// <summary>
        /// The Format getter compares this to "number" before it turns "0" into "int".
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember(Name = "dataType", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "dataType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DataType { get; set; }

        /// <summary>
        /// Private and written only by the Status setter. NoRender, AlwaysEnabled and
        /// HiddenRequired leave it unchanged, so it keeps whatever an earlier Status set.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [DataMember(Name = "hidden", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "hidden", DefaultValueHandling = DefaultValueHandling.Ignore)]
        private bool? Hidden { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [DataMember(Name = "allowMoving", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "allowMoving", DefaultValueHandling = DefaultValueHandling.Ignore)]
        private bool? AllowMoving { get; set; }

        /// <summary>
        /// Excluded from serialization; besides direct assignment, the ShowColumnByRenderType
        /// setter sets it for Excel-only columns.
        /// </summary>
        [Category("NigGrid")]
        [DefaultValue(false)]
        [IgnoreDataMember]
        public bool Optional { get; set; }


        /// <summary>
        /// Excluded from serialization; the client receives it through WidthStr.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue("")]
        [IgnoreDataMember]
        public Unit Width { get; set; }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "width", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string WidthStr
        {
            // Trace: default(Unit), which the full constructor uses when no width is given, is
            // Unit.Empty, so the getter returns null and Ignore drops the width. A non-empty zero
            // such as new Unit(0, UnitType.Pixel) becomes "*". A width of 120px becomes "120px"
            // through Unit.ToString.
            get
            {
                if (Width == Unit.Empty) return null;
                if (Width.Value == 0) return "*";
                return Width.ToString();
            }
        }

        /// <summary>
        /// Uses Replace, not string.Format, so the doubled braces stay literal and only the inner
        /// "{0}" is swapped. For ColumnName "Mail", "${{0}}" becomes "${Mail}". The result shows a
        /// clickable mailto link when the value is present and the plain value otherwise.
        /// </summary>
        private string _templateEmail => "{{if ${{0}} }}<a style='text-decoration:underline;' href='mailto:${{0}}'>${{0}}</a>{{else}}${{0}}{{/if}}".Replace("{0}", ColumnName);

        public bool TemplateEmailAsLink { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember(EmitDefaultValue = false, Name = "template")]
        [JsonProperty(PropertyName = "template", NullValueHandling = NullValueHandling.Ignore)]
        public string Template
        {
            get
            {
                // While TemplateEmailAsLink is true, any assigned template is ignored but kept,
                // and it comes back once the flag is cleared.
                if (!TemplateEmailAsLink) { return _template; }
                return _templateEmail;
            }
            set
            {
                _template = value;
            }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember]
        [JsonProperty(PropertyName = "formula", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string Formula { get; set; }

        /// <summary>
        /// Apart from serialization, applyUserSettings also checks this: Unbound == true keeps a
        /// column visible when the DataTable has no matching column.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember]
        [JsonProperty(PropertyName = "unbound", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? Unbound { get; set; }

        private string _format;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember]
        [JsonProperty(PropertyName = "format", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Format
        {
            // Trace: DecimalPlaces = 0 stores "0"; with DataType "number" this getter then returns
            // "int". With another DataType, or once Format is set to something else, the stored
            // value is returned unchanged.
            get
            {
                if (_decimalPlaces.HasValue && (_decimalPlaces.Value == 0) && (DataType == "number") && (_format == "0"))
                { return "int"; }
                return _format;
            }
            set { _format = value; }
        }

        private string _formatter;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [DataMember]
        [JsonProperty(PropertyName = "formatter", DefaultValueHandling = DefaultValueHandling.Ignore)]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string Formatter
        {
            // An Image column without its own formatter gets a function that renders an empty
            // string. An assigned formatter replaces it.
            get
            {
                if (Type == TypeEnum.Image && String.IsNullOrEmpty(_formatter))
                {
                    return "function(){return ''}";
                }
                return _formatter;
            }
            set { _formatter = value; }
        }

        private bool _resizing = true;

        [Bindable(true)]
        [Category("NigGrid")]
        [Description("Wenn Spaltenresizen auf Tabelle ein, kann resizen einer Spalte weggeschalten werden.")]
        [DefaultValue(true)]
        public bool Resizing
        {
            get { return _resizing; }
            set { _resizing = value; }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public int? ResizingMaximumWidth { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public int? ResizingMinimumWidth { get; set; }

        /// <summary>
        /// Besides direct assignment, the Type setter (Image) and the Status setter (Visible and
        /// Disabled) write this, and the last assignment wins.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public bool? EditingReadOnly { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Text implizit.")]
        public NigColumnSetting.igGridEditorType? EditingType { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("null")]
        public string EditingGroupSeparator { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("null")]
        public string EditingDecimalSeparator { get; set; }

        /// <summary>
        /// EditingListAutoComplete and EditingListItems carry no designer attributes.
        /// </summary>
        public bool? EditingListAutoComplete { get; set; }

        public string EditingListItems { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("JSON Array mit DropDown und Autocomplete Werten")]
        public string EditingDataSource { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("dropdown clear spin ")]
        public string EditingButton { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("EditingType Text implizit => TextMode setzen [text (implizit), password, multiline, textarea].")]
        public NigColumnSetting.SettingsEditorOptions.igGridEditorTextMode? EditingTextMode { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public string DefaultValue { get; set; }

        /// <summary>
        /// The backing field is read directly by the Format getter, besides through DecimalPlaces.
        /// </summary>
        private int? _decimalPlaces;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public int? DecimalPlaces
        {
            get { return _decimalPlaces; }
            // Trace: 2 gives Format "0.00" because "".PadRight(2, '0') is "00", and 0 gives "0".
            // Null or a negative value keeps the current Format. Setting Format after
            // DecimalPlaces overrides the generated pattern.
            set
            {
                _decimalPlaces = value;
                if (_decimalPlaces.HasValue && _decimalPlaces >= 0)
                {
                    Format = _decimalPlaces.Value == 0
                        ? "0"
                        : "0." + "".PadRight(_decimalPlaces.Value, '0');
                }
            }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public bool? EditorReadOnly { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        public string EditingSelectionChanged { get; set; }

        /// <summary>
        /// Defaults to true, so a column allows filtering unless it is switched off.
        /// </summary>
        private bool _filtering = true;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(true)]
        [Description("Wenn Filtering des Grid ein kann Column ausgeschalten werden.")]
        public bool Filtering
        {
            get { return _filtering; }
            set { _filtering = value; }
        }

        /// <summary>
        /// Unset, both condition fields hold the enum's default value.
        /// </summary>
        private NigFeatureFiltering.FilteringConditionTypeEnum _filteringCondition;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("default filtering condition for the column.")]
        public NigFeatureFiltering.FilteringConditionTypeEnum FilteringCondition
        {
            get { return _filteringCondition; }
            set { _filteringCondition = value; }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Initial filtering expressions - if set they will be applied on initialization.")]
        public string FilteringDefaultExpressionsExpression { get; set; }

        private NigFeatureFiltering.FilteringConditionTypeEnum _filteringDefaultExpressionsCondition;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Initial filtering expressions - if set they will be applied on initialization.")]
        public NigFeatureFiltering.FilteringConditionTypeEnum FilteringDefaultExpressionsCondition
        {
            get { return _filteringDefaultExpressionsCondition; }
            set { _filteringDefaultExpressionsCondition = value; }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Wenn Sorting des Grid ein kann Column ausgeschalten werden.")]
        public bool? Sorting { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Ascending oder Descending. The current (or default) sort direction. If this setting is specified, the column will be rendered sorted according to this option.")]
        public NigFeatureSorting.SortingDirection? SortingFirstSortDirection { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Ascending oder Descending. Wird beim rendern so sortiert.")]
        public NigFeatureSorting.SortingDirection? SortingCurrentSortDirection { get; set; }

        /// <summary>
        /// Defaults to true; the Status setter sets it to false for AdminHidden.
        /// </summary>
        private bool _hiding = true;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("implizit true, wenn Grid Hiding True ist.")]
        public bool Hiding
        {
            get { return _hiding; }
            set { _hiding = value; }
        }

        /// <summary>
        /// Defaults to true even though the DefaultValue attribute says false.
        /// </summary>
        private bool _columnMoving = true;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("implizit true, wenn Grid Hiding True ist.")]
        public bool ColumnMoving
        {
            get { return _columnMoving; }
            set { _columnMoving = value; }
        }

        /// <summary>
        /// Defaults to true even though the DefaultValue attribute says false.
        /// </summary>
        private bool _grouping = true;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("implizit true, wenn Grid Grouping True ist.")]
        public bool Grouping
        {
            get { return _grouping; }
            set { _grouping = value; }
        }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("implizit false.")]
        public bool GroupingIsGroupBy { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("Um nach anderer Spalte Gruppieren und dann die Bezeichner Umbenennen zu können")]
        public string GroupingLabelFormatter { get; set; }

        /// <summary>
        /// Defaults to true even though the DefaultValue attribute says false.
        /// </summary>
        private bool _tooltips = true;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("implizit true, wenn Grid Tooltips True ist.")]
        public bool Tooltips
        {
            get { return _tooltips; }
            set { _tooltips = value; }
        }

        /// <summary>
        /// Named list type so that markup can fill summary operands as nested elements.
        /// </summary>
        [ParseChildren(true), PersistChildren(false)]
        public class NigSettingsSummaryOperandsList : List<NigSettingsSummaryOperands>
        {
            public NigSettingsSummaryOperandsList() : base()
            {
            }
        }

        /// <summary>
        /// Has only a getter over a readonly field, so markup and code add items to the one
        /// existing list and never replace it.
        /// </summary>
        [Category("NigGrid")]
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateContainer(typeof(NigColumn))]
        public NigSettingsSummaryOperandsList SummariesSettingsSummaryOperandsList
        {
            get { return _summariesSettingsSummaryOperandsList; }
        }

        private readonly NigSettingsSummaryOperandsList _summariesSettingsSummaryOperandsList = new NigSettingsSummaryOperandsList();

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("implizit false, wenn Grid Summaries True ist.")]
        public bool SummariesAllowSummaries { get; set; }

        // ---- Custom

        public bool IsHidden => Status == TypeStatus.Hidden ||
                                Status == TypeStatus.NoRender ||
                                Status == TypeStatus.AdminHidden;

        /// <summary>
        /// Holds the raw value; the Status setter also changes other members.
        /// </summary>
        private TypeStatus _status;

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(TypeStatus.Visible)]
        public TypeStatus Status
        {
            get { return _status; }
            // Only Hidden, AdminHidden, Visible and Disabled have side effects; NoRender,
            // AlwaysEnabled and HiddenRequired change only the stored value. Order matters:
            // setting Visible after Type = Image, or after Disabled, sets EditingReadOnly back to
            // false.
            set
            {
                _status = value;
                switch (value)
                {
                    case TypeStatus.Hidden:
                        Hidden = true;
                        break;

                    // AdminHidden also turns off Hiding, which applyUserSettings relies on to keep
                    // such columns out of user control.
                    case TypeStatus.AdminHidden:
                        Hidden = true;
                        Hiding = false;
                        break;

                    case TypeStatus.Visible:
                        Hidden = false;
                        EditingReadOnly = false;
                        break;

                    case TypeStatus.Disabled:
                        Hidden = false;
                        EditingReadOnly = true;
                        break;
                }
            }
        }

        [Bindable(true)]
        [DefaultValue(ColumnAlignment.Auto)]
        public ColumnAlignment Alignment { get; set; }

        private string _title;
        private string _template;

        [Bindable(true)]
        [Category("NigGrid")]
        [Description("Lokalisierungsattribut")]
        public string LocAttribut { get; set; }

        public bool DisableHelp { get; set; }
        public bool HelpExist { get; set; }
        public string HelpText { get; set; }

        /// <summary>
        /// Read by applyUserSettings: a required column the user hides becomes AdminHidden and not
        /// NoRender.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [Description("Gibt an ob diese Spalte in der DataSource vorhanden sein muss")]
        public bool RequiredDataColumn { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [Description("CSS für gesamte Column.")]
        public string CssClass { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [Description("CSS für gesamte Column. wird serialisiert")]
        [DefaultValue(null)]
        [DataMember]
        [JsonProperty(PropertyName = "columnCssClass", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ColumnCssClass { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("Triggert diesen Event nachdem eine Zelle fertig editiert (verändert!) wurde. für gesamte Column.")]
        public string ActionAfterCellChangedEventName { get; set; }

        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(false)]
        [Description("Triggert diesen Event nachdem eine Zelle fertig editiert (verändert!) wurde. für gesamte Sub-Columns im Tree.")]
        public bool EnableTreeSesamAfterCellChangedEvent { get; set; }

        /// <summary>
        /// The column named here supplies per-row bool values that decide whether cells are
        /// read-only or disabled.
        /// </summary>
        [Bindable(true)]
        [Category("NigGrid")]
        [DefaultValue(null)]
        [Description("! Status=TypeStatus.AdminHidden auf BOOL Spalte setzen! Spalte in DataTable angeben, deren Bool Werte das ReadOnly/Disable der Zellen steuert.")]
        public string EnableConditionColumn { get; set; }

        /// <summary>
        /// Going through the Status setter starts the column with Hidden and EditingReadOnly both
        /// false.
        /// </summary>
        public NigColumn()
        {
            Status = TypeStatus.Visible;
            Alignment = ColumnAlignment.Auto;
        }

        /// <summary>
        /// A call to new NigColumn() with no arguments resolves to the parameterless constructor,
        /// not this one. Status is assigned through its setter, so its side effects apply. A width
        /// left at default(Unit) is Unit.Empty, so WidthStr returns null.
        /// </summary>
        public NigColumn(string title = null, string columnName = null, TypeStatus status = TypeStatus.Visible, ColumnAlignment alignment = ColumnAlignment.Auto, Unit width = default(Unit), string dataType = null)
        {
            Title = title;
            ColumnName = columnName;
            Status = status;
            Alignment = alignment;
            Width = width;
            DataType = dataType;
        }
    }
}
