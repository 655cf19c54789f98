/*
 * Describes the grid's updating feature as JSON-named properties for Newtonsoft.Json: edit mode,
 * labels and tooltips, add and delete switches, and a set of handler strings, most of them fixed.
 * The edit mode falls back to cell when unset, and that effective mode also decides whether the
 * cell-ended handler is written. addColumnSetting builds one NigColumnSetting per column key
 * together with its SettingsEditorOptions. It derives a display factor, a UTC-date flag and a
 * threshold flag from the editor type, and passes the required flag on only when editing
 * validation is on. The new setting is stored in ColumnSettings and returned to the caller.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using static WebApp.KnockoutControls.NigColumnSetting.SettingsEditorOptions;
using static WebApp.KnockoutControls.NigColumnSetting;

namespace WebApp.KnockoutControls
{
    public class NigFeatureUpdating : INigFeature
    {
        #region Requireds
        /// <summary>
        /// Start as empty strings rather than null; with DefaultValueHandling.Ignore only a value
        /// equal to null is skipped, so an unset tooltip is still written as an empty string.
        /// </summary>
        private string _cancelTooltip = "";
        private string _doneTooltip = "";

        [JsonProperty(PropertyName = "name")]
        public string Name { get { return "Updating"; } }

        [JsonProperty(PropertyName = "editMode")]
        public string _editMode { get { return EditMode.HasValue ? EditMode.ToString() : EditModeEnum.cell.ToString(); } }

        [DefaultValue("cell")]
        [JsonIgnore]
        public EditModeEnum? EditMode { get; set; }

        public enum EditModeEnum
        {
            cell,
            row,
            none,
            dialog
        }

        #endregion Requireds
        #region Optionals

        /// <summary>
        /// Ignore leaves this key out of the JSON when the value equals its type's default, here
        /// null, so unset options are omitted.
        /// </summary>
        [JsonProperty(PropertyName = "showDoneCancelButtons", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? ShowDoneCancelButtons { get; set; }

        [JsonProperty(PropertyName = "addRowLabel", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string AddRowLabel { get; set; }

        [JsonProperty(PropertyName = "addRowTooltip", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string AddRowTooltip { get; set; }

        [JsonProperty(PropertyName = "cancelLabel", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CancelLabel { get; set; }

        [JsonProperty(PropertyName = "cancelTooltip", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CancelTooltip { get { return _cancelTooltip; } set { _cancelTooltip = value; } }

        [JsonProperty(PropertyName = "doneLabel", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DoneLabel { get; set; }

        [JsonProperty(PropertyName = "doneTooltip", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DoneTooltip { get { return _doneTooltip; } set { _doneTooltip = value; } }

        [JsonProperty(PropertyName = "deleteRowTooltip", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DeleteRowTooltip { get; set; }

        [JsonProperty(PropertyName = "validation", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? Validation { get; set; }

        /// <summary>
        /// Include writes the flag even when it is false, so the grid always receives an explicit
        /// add-row and delete-row setting.
        /// </summary>
        [JsonProperty(PropertyName = "enableAddRow", DefaultValueHandling = DefaultValueHandling.Include)]
        public bool EnableAddRow { get; set; }

        [JsonProperty(PropertyName = "enableDeleteRow", DefaultValueHandling = DefaultValueHandling.Include)]
        public bool EnableDeleteRow { get; set; }

        /// <summary>
        /// Always false, because the property has no setter.
        /// </summary>
        [JsonProperty(PropertyName = "enableDataDirtyException")]
        public bool EnableDataDirtyException { get { return false; } }

        /// <summary>
        /// Every instance writes these fixed names whatever EditMode is; editCellEnded below is the
        /// one handler that depends on it.
        /// </summary>
        [JsonProperty(PropertyName = "dataDirty")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string DataDirtyFunction { get { return "Nig.TransactionsIsDirty"; } }

        [JsonProperty(PropertyName = "editRowEnded")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditRowEndedFunction { get { return "Nig.editRowEnded"; } }

        [JsonProperty(PropertyName = "editRowEnding")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditRowEndingFunction { get { return "Nig.editRowEnding"; } }

        [JsonProperty(PropertyName = "editCellEnded")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditCellEndedFunction { get { return (EditMode ?? NigFeatureUpdating.EditModeEnum.cell) == NigFeatureUpdating.EditModeEnum.cell ? "Nig.editCellEnded" : null; } }

        [JsonProperty(PropertyName = "editCellEnding")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditCellEndingFunction { get { return "Nig.editCellEnding"; } }

        /// <summary>
        /// Settable handler names with non-null starting values, and assigning null clears them;
        /// RowDeletingFunction, by contrast, starts null.
        /// </summary>
        private string _rowDeleted = "Nig.rowDeleted";

        [JsonProperty(PropertyName = "rowDeleted")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RowDeletedFunction { get { return _rowDeleted; } set { _rowDeleted = value; } }

        [JsonProperty(PropertyName = "rowDeleting")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RowDeletingFunction { get; set; }

        string _RowAddedFunction = "Nig.rowAdded";
        [JsonProperty(PropertyName = "rowAdded")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RowAddedFunction { get { return _RowAddedFunction; } set { _RowAddedFunction = value; } }

        string _rowAddingFunction = "Nig.rowAdding";

        [JsonProperty(PropertyName = "rowAdding")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RowAddingFunction { get { return _rowAddingFunction; } set { _rowAddingFunction = value; } }

        [JsonProperty(PropertyName = "generatePrimaryKeyValue")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string GeneratePrimaryKeyValueFunction { get { return "Nig.generatePrimaryKeyValue"; } }

        [JsonProperty(PropertyName = "editRowStarting")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditRowStartingFunction { get { return "Nig.editRowStarting"; } }

        [JsonProperty(PropertyName = "editRowStarted")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditRowStartedFunction { get { return "Nig.editRowStarted"; } }

        [JsonProperty(PropertyName = "editCellStarting")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditCellStartingFunction { get { return "Nig.editCellStarting"; } }

        [JsonProperty(PropertyName = "editCellStarted")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string EditCellStartedFunction { get { return "Nig.editCellStarted"; } }

        /// <summary>
        /// Filled only through addColumnSetting, which replaces an earlier entry that has the same
        /// key.
        /// </summary>
        readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();

        [JsonProperty(PropertyName = "columnSettings")]
        public List<NigColumnSetting> ColumnSettings
        {
            get { return _columnSettings; }
        }

        #endregion Optionals

        /// <summary>
        /// columnKey is required here, unlike in the other features' addColumnSetting; most
        /// parameters are copied as they are, and only required, editorType and editingValidation
        /// affect derived values.
        /// </summary>
        public NigColumnSetting addColumnSetting(
            string columnKey,
            igGridEditorType? editorType = null,
            bool? readOnly = null,
            igGridEditorTextMode? TextMode = null,
            string defaultValue = null,
            bool? validation = null,
            bool? required = null,
            decimal? minValue = null,
            decimal? maxValue = null,
            bool? listAutocomplete = null,
            string listItem = null,
            string button = null,
            string dataSource = null,
            string textKey = null,
            string valueKey = null,
            string selectionChanged = null,
            bool? comboAutoComplete = null,
            bool? editorReadOnly = null,
            int? minDecimals = null,
            bool editingValidation = true,
            int? maxDecimals = null,
            igGridEditorComboMultiSelection? multiSelection = null,
            int? minLength = null,
            int? maxLength = null,
            string groupSeparator = null,
            string decimalSeparator = null,
            bool? singleSelection = null,
            string singleSelectionGrouping = null
            )
        {
            // Removes any earlier setting for this column key, so a repeated call replaces it and
            // the new one lands at the end of the list.
            _columnSettings.RemoveAll((item) => item.ColumnKey == columnKey);

            // Required is passed on only as true or null: with editingValidation on, its default,
            // required true gives true, while false, null, or editingValidation off all give null.
            bool? _required = null;

            if (editingValidation)
            {
                if (required == true)
                {
                    _required = true;
                }
            }

            // Derived editor options; they stay null, null and false when editorType is null or
            // matches none of the cases below.
            int? displayfactor = null;
            bool? enableUTC = null;
            bool thresholdZero = false;
            if (editorType != null)
            {
                // percent gets a display factor of 100; date and datepicker instead enable UTC
                // dates.
                if ((editorType == igGridEditorType.percent))
                {
                    displayfactor = 100;
                }
                else if ((editorType == igGridEditorType.date) || (editorType == igGridEditorType.datepicker))
                {
                    enableUTC = true;
                }

                // Checked separately from the chain above, so datepicker gets both enableUTC and
                // thresholdZero, while combo gets only thresholdZero.
                if ((editorType == igGridEditorType.combo) || (editorType == igGridEditorType.datepicker))
                {
                    thresholdZero = true;
                }
            }

            // readOnly and editorReadOnly are distinct: the first goes on the column setting and
            // the second on its editor options; likewise validation goes only on the column,
            // independent of editingValidation.
            NigColumnSetting.SettingsEditorOptions obj = new NigColumnSetting.SettingsEditorOptions
            {
                TextMode = TextMode,
                ListAutoComplete = listAutocomplete,
                ListItems = listItem,
                Required = _required,
                minValue = minValue,
                maxValue = maxValue,
                Button = button,
                DataSource = dataSource,
                TextKey = textKey,
                ValueKey = valueKey,
                SelectionChanged = selectionChanged,
                AutoComplete = comboAutoComplete,
                ReadOnly = editorReadOnly,
                MinDecimals = minDecimals,
                MaxDecimals = maxDecimals,
                MultiSelection = multiSelection,
                MinLength = minLength,
                MaxLength = maxLength,
                GroupSeparator = groupSeparator,
                DecimalSeparator = decimalSeparator,
                DisplayFactor = displayfactor,
                EnableUtcDates = enableUTC,
                ThresholdZero = thresholdZero,
            };

            // The same derived required value is set on both the column and its editor options, so
            // the two agree.
            NigColumnSetting obj2 = new NigColumnSetting
            {
                ColumnKey = columnKey,
                EditorType = editorType,
                ReadOnly = readOnly,
                DefaultValue = defaultValue,
                Validation = validation,
                Required = _required,
                EditorOptions = obj,
                SingleSelectionCheckbox = singleSelection,
                SingleSelectionGroupingColumn = singleSelectionGrouping
            };

            _columnSettings.Add(obj2);

            // The caller receives the new setting; any later call with the same key removes it
            // from ColumnSettings again.
            return obj2;
        }
    }
}
