/*
 * Builds option objects for a grid's features, and Newtonsoft.Json serializes them into named
 * objects using the lower-camel keys given in each JsonProperty attribute. Each class reports a
 * fixed Name. Enum-valued options are marked JsonIgnore and exposed through string shadow
 * properties that return the enum member's name, or null when unset. Most features keep a
 * per-column NigColumnSetting list that is filled through addColumnSetting. Each call replaces any
 * earlier entry for the same column key, so the list holds at most one entry per key when it is
 * filled only this way.
 */
using System.Collections.Generic;

namespace WebApp.KnockoutControls
{
	/// <summary>
	/// Row selector options; the two function-name properties are written through
	/// NoValueQuoteConverter instead of the default string handling.
	/// </summary>
	public class NigFeatureRowSelectors : INigFeature
	{
		private const string _name = "RowSelectors";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return _name; }
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "rowNumberingSeed")]
		public int? RowNumberingSeed { get; set; }
		[Newtonsoft.Json.JsonProperty(PropertyName = "enableRowNumbering")]
		public bool EnableRowNumbering { get; set; }
		[Newtonsoft.Json.JsonProperty(PropertyName = "enableCheckBoxes")]
		public bool EnableCheckBoxes { get; set; }
		[Newtonsoft.Json.JsonProperty(PropertyName = "showCheckBoxesOnFocus")]
		public bool ShowCheckBoxesOnFocus { get; set; }
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonProperty(PropertyName = "rowSelectorColumnWidth")]
		public string RowSelectorColumnWidth { get; set; }
		/// <summary>
		/// Starts as an empty string rather than null, so an unassigned handler reads back as "".
		/// </summary>
		private string _rowSelectorClickedFunction = "";

		[Newtonsoft.Json.JsonProperty(PropertyName = "rowSelectorClicked")]
		[Newtonsoft.Json.JsonConverter(typeof(NoValueQuoteConverter))]
		public string RowSelectorClickedFunction
		{
			get { return _rowSelectorClickedFunction; }
			set { _rowSelectorClickedFunction = value; }
		}
		private string _checkBoxStateChangedFunction = "";

		[Newtonsoft.Json.JsonProperty(PropertyName = "checkBoxStateChanged")]
		[Newtonsoft.Json.JsonConverter(typeof(NoValueQuoteConverter))]
		public string CheckBoxStateChangedFunction
		{
			// The stored handler is hidden while check boxes are disabled. With EnableCheckBoxes
			// false the getter returns null even after a value was set, and turning the flag on
			// later exposes that stored value again, because the check happens at read time.
			get { return EnableCheckBoxes ? _checkBoxStateChangedFunction : null; }
			set { _checkBoxStateChangedFunction = value; }
		}
	}

	/// <summary>
	/// Sorting options; Mode, Type and FirstSortDirection reach JSON only through their string
	/// shadows _mode, _type and _firstSortDirection.
	/// </summary>
	public class NigFeatureSorting : INigFeature
	{
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return "Sorting"; }
		}
		public enum SortingMode
		{
			single,
			multi
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "mode")]
		public string _mode 
		{ 
			// ToString on a nullable that has a value yields the enum member's name, so Mode =
			// SortingMode.multi serializes as "multi". These names are lower-case because the enum
			// members are declared that way.
			get { return Mode.HasValue ? Mode.ToString() : null; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public SortingMode? Mode { get; set; }
		
		public enum SortingType
		{
			local,
			remote
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "type")]
		public string _type 
		{ 
			get { return Type.HasValue ? Type.ToString() : null; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public SortingType? Type { get; set; }

		public enum SortingDirection
		{
			ascending,
			descending
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "firstSortDirection")]
		public string _firstSortDirection 
		{ 
			get { return FirstSortDirection.HasValue ? FirstSortDirection.ToString() : null; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public SortingDirection? FirstSortDirection { get; set; }
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonProperty(PropertyName = "caseSensitive")]
		public bool CaseSensitive { get; set; }
		[System.ComponentModel.DefaultValue(false)]
		[Newtonsoft.Json.JsonProperty(PropertyName = "persist")]
		public bool Persist { get; set; }

		/// <summary>
		/// The field is readonly, but the getter hands out the live list, so entries added directly
		/// through ColumnSettings skip the per-key replacement in addColumnSetting.
		/// </summary>
		private readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSorting")]
		[Newtonsoft.Json.JsonConverter(typeof(NoValueQuoteConverter))]
		public string ColumnSorting
		{
			get
			{
				// A constant name rather than a settable value; the same string is emitted for
				// every instance.
				return "Nig.columnSorting";
			}
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSettings")]
		public List<NigColumnSetting> ColumnSettings
		{
			get { return _columnSettings; }
		}
		/// <summary>
		/// Any argument left out stays null on the new entry, so calling it twice for one column
		/// does not merge values. addColumnSetting("Price", true) followed by
		/// addColumnSetting("Price", currentSortDirection: SortingDirection.ascending) leaves
		/// AllowSorting null.
		/// </summary>
		public void addColumnSetting(string columnKey = null, bool? allowSorting = null, SortingDirection? currentSortDirection = null, SortingDirection? firstSortingDirection = null)
		{
			// String == compares by value, and a null key matches earlier null-keyed entries. A
			// replaced column moves to the end of the list, so list order follows the latest call
			// per key.
			_columnSettings.RemoveAll(item => item.ColumnKey == columnKey); // remove any old settings
			_columnSettings.Add(new NigColumnSetting
				{
					ColumnKey = columnKey,
					AllowSorting = allowSorting,
					CurrentSortDirection = currentSortDirection,
					FirstSortDirection = firstSortingDirection,
				});
		}
	}

	public class NigFeatureColumnMoving : INigFeature
	{
		private const string _name = "ColumnMoving";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name
		{
			get { return _name; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonProperty(PropertyName = "addMovingDropdown")]
		public bool AddMovingDropdown
		{
			// A getter-only constant, so column moving always sends false for the dropdown option
			// and callers cannot change it.
			get { return false; }
		}

		private readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSettings")]
		public List<NigColumnSetting> ColumnSettings
		{
			get { return _columnSettings; }
		}
		/// <summary>
		/// Same replace-by-key pattern as in sorting; only AllowMoving is set on the new entry.
		/// </summary>
		public void addColumnSetting(string columnKey = null, bool? allowMoving = null)
		{
			_columnSettings.RemoveAll(item => item.ColumnKey == columnKey); // remove any old settings
			_columnSettings.Add(new NigColumnSetting
				{
					ColumnKey = columnKey,
					AllowMoving = allowMoving,
				});
		}
	}
	
	public class NigFeatureHiding : INigFeature
	{
		private const string _name = "Hiding";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return _name; }
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnChooserClosed")]
		[Newtonsoft.Json.JsonConverter(typeof(NoValueQuoteConverter))]
		public string columnChooserClosed {
			// A fixed string emitted through NoValueQuoteConverter, like ColumnSorting.
			get { return "Nig.columnChooserClosed"; }
		}


		private readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSettings")]
		public List<NigColumnSetting> ColumnSettings
		{
			get { return _columnSettings; }
		}
		public void addColumnSetting(string columnKey = null, bool? allowHiding = null)
		{
			_columnSettings.RemoveAll(item => item.ColumnKey == columnKey); // remove any old settings
			_columnSettings.Add(new NigColumnSetting
				{
					ColumnKey = columnKey,
					AllowHiding = allowHiding,
				});
		}
	}
	
	/// <summary>
	/// Group-by options; Visibility and DefaultSortingDirection serialize through string shadows.
	/// InitialExpand is a nullable bool, so it can also be null.
	/// </summary>
	public class NigFeatureGroupBy : INigFeature
	{
		private const string _name = "GroupBy";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return _name; }
		}

		public enum GroupByAreaVisibility {
			top,
			hidden,
			bottom
		};

		[Newtonsoft.Json.JsonProperty(PropertyName = "groupByAreaVisibility")]
		public string _groupByAreaVisibility
		{
			// Visibility = GroupByAreaVisibility.bottom produces "bottom"; an unset value gives
			// null.
			get { return Visibility.HasValue ? Visibility.ToString() : null; }
		}

		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public GroupByAreaVisibility? Visibility { get; set; }

		/// <summary>
		/// A separate nested enum from NigFeatureSorting.SortingDirection. Here the names are asc
		/// and desc, so DefaultSortingDirection serializes as "asc" or "desc", not "ascending".
		/// </summary>
		public enum SortingDirection
		{
			asc,
			desc
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "defaultSortingDirection")]
		public string _defaultSortingDirection 
		{ 
			get { return DefaultSortingDirection.HasValue ? DefaultSortingDirection.ToString() : null; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public SortingDirection? DefaultSortingDirection { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "initialExpand")]
		public bool? InitialExpand { get; set; }

		private readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSettings")]
		public List<NigColumnSetting> ColumnSettings
		{
			get { return _columnSettings; }
		}

		/// <summary>
		/// groupLabelFormatter is stored as a plain string on the entry. Replacing an entry drops
		/// every earlier value for that column, including IsGroupBy.
		/// </summary>
		public void addColumnSetting(string columnKey = null, bool? allowGrouping = null, bool? isGroupBy = null, string groupLabelFormatter = null)
		{
			_columnSettings.RemoveAll(item => item.ColumnKey == columnKey); // remove any old settings
			_columnSettings.Add(new NigColumnSetting
				{
					ColumnKey = columnKey,
					AllowGrouping = allowGrouping,
					IsGroupBy = isGroupBy,
					GroupLabelFormatter = groupLabelFormatter,
				});
		}
	}
	
	/// <summary>
	/// Tooltip options; Style and Visibility each pass through a string shadow property.
	/// </summary>
	public class NigFeatureTooltips : INigFeature
	{
		private const string _name = "Tooltips";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return _name; }
		}

		public enum TooltipStyle
		{
			tooltip,
			popover
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "style")]
		public string _style
		{
			get { return Style.HasValue ? Style.ToString() : null; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public TooltipStyle? Style { get; set; }

		public enum TooltipVisibility
		{
			always, 
			never, 
			overflow
		}
		[Newtonsoft.Json.JsonProperty(PropertyName = "visibility")]
		public string _visibility 
		{ 
			// Visibility = TooltipVisibility.overflow yields "overflow".
			get { return Visibility.HasValue ? Visibility.ToString() : null; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public TooltipVisibility? Visibility { get; set; }

		private readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSettings")]
		public List<NigColumnSetting> ColumnSettings
		{
			get { return _columnSettings; }
		}
		public void addColumnSetting(string columnKey = null, bool? allowTooltips = null)
		{
			_columnSettings.RemoveAll(item => item.ColumnKey == columnKey); // remove any old settings
			_columnSettings.Add(new NigColumnSetting
				{
					ColumnKey = columnKey,
					AllowTooltips = allowTooltips,
				});
		}
	}
	
	/// <summary>
	/// Summary options; ShowDropDownButton is fixed, while the nullable properties can stay null.
	/// </summary>
	public class NigFeatureSummaries : INigFeature
	{
		private const string _name = "Summaries";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return _name; }
		}

		[Newtonsoft.Json.JsonProperty(PropertyName = "defaultDecimalDisplay")]
		public int? DefaultDecimalDisplay { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "showSummariesButton")]
		public bool? ShowSummariesButton { get; set; }

		[Newtonsoft.Json.JsonProperty(PropertyName = "showDropDownButton")]
		public bool ShowDropDownButton
		{
			// A getter-only constant: summaries always send false for the dropdown button.
			get { return false; }
		}

		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonProperty(PropertyName = "resultTemplate")]
		public string ResultTemplate { get; set; }

		private readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSettings")]
		public List<NigColumnSetting> ColumnSettings
		{
			get { return _columnSettings; }
		}
		/// <summary>
		/// Unlike the other features, allowSummaries is a non-nullable bool defaulting to false, so
		/// every new entry carries an explicit false unless true is passed. The summaryOperands
		/// list reference is assigned as given.
		/// </summary>
		public void addColumnSetting(string columnKey = null, bool allowSummaries = false, List<NigSettingsSummaryOperands> summaryOperands = null)
		{
			_columnSettings.RemoveAll(item => item.ColumnKey == columnKey); // remove any old settings
			_columnSettings.Add(new NigColumnSetting
				{
					ColumnKey = columnKey,
					AllowSummaries = allowSummaries,
					SummaryOperands = summaryOperands,
				});
		}
	}
	
	/// <summary>
	/// Multi-column header options, built only from per-column entries.
	/// </summary>
	public class NigFeatureMultiColumnHeaders : INigFeature
	{
		private const string _name = "MultiColumnHeaders";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return _name; }
		}

		private readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();
		[Newtonsoft.Json.JsonProperty(PropertyName = "columnSettings")]
		public List<NigColumnSetting> ColumnSettings
		{
			get { return _columnSettings; }
		}
		/// <summary>
		/// title goes into ColumnTitle and multiHeaderColumnsGroupChildren into
		/// MultiHeaderColumnsChildren. Both are plain strings, and the same replace-by-key rule
		/// applies.
		/// </summary>
		public void addColumnSetting(string columnKey = null, string title = null, string multiHeaderColumnsGroupChildren = null)
		{
			_columnSettings.RemoveAll(item => item.ColumnKey == columnKey); // remove any old settings
			_columnSettings.Add(new NigColumnSetting
				{
					ColumnKey = columnKey,
					ColumnTitle = title,
					MultiHeaderColumnsChildren = multiHeaderColumnsGroupChildren,
				});
		}
	}
	
	/// <summary>
	/// Cell merging options: only a name and an initial state, with no column settings list.
	/// </summary>
	public class NigFeatureCellMerging : INigFeature
	{
		private const string _name = "CellMerging";
		[Newtonsoft.Json.JsonProperty(PropertyName = "name")]
		public string Name {
			get { return _name; }
		}

		public enum CellMergingInitialState { regular, merged };
		[Newtonsoft.Json.JsonProperty(PropertyName = "initialState")]
		public string _initialState
		{
			// InitialState = CellMergingInitialState.merged serializes as "merged"; it is null
			// when left unset.
			get { return InitialState.HasValue ? InitialState.ToString() : null; }
		}
		[System.ComponentModel.DefaultValue(null)]
		[Newtonsoft.Json.JsonIgnore]
		public CellMergingInitialState? InitialState { get; set; }
	}
}
