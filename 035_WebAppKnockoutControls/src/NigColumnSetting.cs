/*
 * Describes one column of a client-side grid as an object that Newtonsoft.Json turns into that
 * column's settings JSON. Nested types hold the editor options, the combo multi-selection block
 * and the validator options. Most members pair [DefaultValue(null)] with
 * DefaultValueHandling.Ignore, so a setting left null is left out of the output and the client
 * keeps its own default. Enum-typed settings sit behind [JsonIgnore] and are written through
 * get-only string twins that call ToString, so the member names themselves are the words sent to
 * the client. Several get-only members compute their value on every read from other properties, so
 * the JSON reflects the object's state when it is serialized, not when values were assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls
{
    public class NigColumnSetting
    {
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "columnIndex", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? ColumnIndex
        {
            // The key takes precedence over the index. When ColumnKey has any text, the stored
            // index is hidden, and as null it is dropped from the JSON. Example: ColumnKey "Price"
            // with index 3 gives null, while ColumnKey null or "" with index 3 gives 3. The setter
            // always stores the value, so clearing the key later brings the index back.
            get { return (string.IsNullOrEmpty(this.ColumnKey)) ? this._columnIndex : null; }
            set { this._columnIndex = value; }
        }
        private int? _columnIndex;

        /// <summary>
        /// Unlike its neighbours, this attribute sets no DefaultValueHandling, so whether a null
        /// key is written follows the serializer's own setting.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "columnKey")]
        public string ColumnKey { get; set; }


        [DefaultValue(null)]
        [JsonProperty(PropertyName = "allowResizing", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowResizing { get; set; }

        /// <summary>
        /// Nothing here compares MaximumWidth with MinimumWidth; both are passed through exactly as
        /// assigned.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "maximumWidth", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? MaximumWidth { get; set; }



        [DefaultValue(null)]
        [JsonProperty(PropertyName = "minimumWidth", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? MinimumWidth { get; set; }


        /// <summary>
        /// Typed as object, so the JSON token written depends on the runtime type of whatever value
        /// is assigned, such as a number, string or bool.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "defaultValue", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public object DefaultValue { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "readOnly", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? ReadOnly { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "validation", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? Validation { get; set; }

        /// <summary>
        /// These column-level ReadOnly and Required flags are separate from the same-named members
        /// of EditorOptions; only EditorOptions.Required feeds ValidatorOptions.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "required", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? Required { get; set; }


        /// <summary>
        /// JSON form of EditorType. It is null when unset, so Ignore drops it; otherwise it is the
        /// enum member name, so EditorType = currency writes "editorType": "currency".
        /// </summary>
        [JsonProperty(PropertyName = "editorType", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string _editorType
        {
            get { return (EditorType == null) ? null : EditorType.ToString(); }
        }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "ssCb", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? SingleSelectionCheckbox { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "ssGC", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string SingleSelectionGroupingColumn { get; set; }


        // ( artificial:) this gets only factual rendered
        [DefaultValue(null)]
        [JsonIgnore]
        public igGridEditorType? EditorType { get; set; }
        /// <summary>
        /// Member names are written verbatim through _editorType, so renaming or recasing a member
        /// changes the editor name the client receives.
        /// </summary>
        public enum igGridEditorType
        {
            text,
            mask,
            date,
            datepicker,
            numeric,
            currency,
            percent,
            combo,
        }

        /// <summary>
        /// No DefaultValueHandling is set here, so a null EditorOptions follows the serializer's
        /// default handling rather than being dropped by this attribute.
        /// </summary>
        [JsonProperty(PropertyName = "editorOptions")]
        public SettingsEditorOptions EditorOptions { get; set; }
        /// <summary>
        /// Editor settings of the column. Besides plain values it emits computed members: the
        /// multiSelection block, validatorOptions built from Required and the min/max bounds, and
        /// fixed handler names for value events.
        /// </summary>
        public class SettingsEditorOptions
        {
            [DefaultValue(null)]
            [JsonProperty(PropertyName = "buttonType", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string Button { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "required", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public bool? Required { get; set; }

            [JsonIgnore]
            public bool ThresholdZero { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "readOnly", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public bool? ReadOnly { get; set; }

            /// <summary>
            /// Setting either bound also makes ValidatorOptions non-null, and the same number is
            /// then written twice: here as minValue/maxValue and inside the validator as min/max.
            /// </summary>
            [DefaultValue(null)]
            [JsonProperty(PropertyName = "minValue", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public decimal? minValue { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "maxValue", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public decimal? maxValue { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "minDecimals", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int? MinDecimals { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "maxDecimals", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int? MaxDecimals { get; set; }

            /// <summary>
            /// Only copied into the validator. A length limit on its own does not create
            /// ValidatorOptions; see the condition there.
            /// </summary>
            [DefaultValue(null)]
            [JsonProperty(PropertyName = "minLength", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int? MinLength { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "maxLength", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int? MaxLength { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "displayFactor", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public int? DisplayFactor { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "groupSeparator", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string GroupSeparator { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "decimalSeparator", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string DecimalSeparator { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "enableUTCDates", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public bool? EnableUtcDates { get; set; }


            /// <summary>
            /// Built fresh on each read from MultiSelection. Only onWithCheckboxes yields an
            /// object; off, on and unset all give null, so the key is omitted. The nested object
            /// has only constant getters and always serializes as enabled true, showCheckboxes true
            /// and itemSeparator ",".
            /// </summary>
            [DefaultValue(null)]
            [JsonProperty(PropertyName = "multiSelection", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public MultiSelectionOption MultiSelectionOptions
            {
                get
                {
                    if (this.MultiSelection != null)
                    {
                        if (this.MultiSelection == igGridEditorComboMultiSelection.onWithCheckboxes)
                        {
                            return new MultiSelectionOption();
                        }
                    }
                    return null;
                }
            }
            /// <summary>
            /// off is a value distinct from unset, yet both give null from MultiSelectionOptions
            /// and DropDownClosed, so neither writes any multi-selection key.
            /// </summary>
            public enum igGridEditorComboMultiSelection
            {
                off,
                on,
                onWithCheckboxes,
            }
            public class MultiSelectionOption
            {
                [DefaultValue(null)]
                [JsonProperty(PropertyName = "enabled")]
                public bool Enabled
                {
                    get { return true; }
                }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "showCheckboxes")]
                public bool ShowCheckboxes
                {
                    get { return true; }
                }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "itemSeparator")]
                public string ItemSeperator
                {
                    get { return ","; }
                }
            }

            /// <summary>
            /// Created only when Required is true or a min/max bound is set. Required false or null
            /// with no bounds gives null and drops the key, even if MinLength or MaxLength is set.
            /// Each read returns a new ValidatorOption copying the current values, so edits to the
            /// returned object are lost, and later changes here show up on the next read.
            /// </summary>
            [DefaultValue(null)]
            [JsonProperty(PropertyName = "validatorOptions", DefaultValueHandling = DefaultValueHandling.Ignore)]
            [DataMember(EmitDefaultValue = false)]
            public ValidatorOption ValidatorOptions
            {
                get
                {
                    if (this.Required == true || this.minValue != null || this.maxValue != null)
                        return new ValidatorOption()
                        {
                            ThresholdZero = this.ThresholdZero,
                            Required = this.Required,
                            minValue = this.minValue,
                            maxValue = this.maxValue,
                            MaxLength = this.MaxLength,
                            MinLength = this.MinLength
                        };
                    return null;
                }
            }


            /// <summary>
            /// String form of TextMode, null when unset. For example, TextMode = multiline writes
            /// "textMode": "multiline".
            /// </summary>
            [JsonProperty(PropertyName = "textMode", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string _textMode
            {
                get { return (TextMode == null) ? null : TextMode.ToString(); }
            }

            [DefaultValue(null)]
            [JsonIgnore]
            public igGridEditorTextMode? TextMode { get; set; }
            /// <summary>
            /// Member names are the exact words written to textMode. multiline and textarea are
            /// separate members and are passed as given.
            /// </summary>
            public enum igGridEditorTextMode
            {
                text,
                password,
                multiline,
                textarea
            }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "listAutoComplete", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public bool? ListAutoComplete { get; set; }

            /// <summary>
            /// Serialized through NoValueQuoteConverter instead of the default string writer, as
            /// are the other properties in this file that carry it. A null value is still dropped
            /// by Ignore.
            /// </summary>
            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "listItems", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string ListItems { get; set; }

            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "dataSource", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string DataSource { get; set; }

            [JsonProperty(PropertyName = "textKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string TextKey { get; set; }

            [JsonProperty(PropertyName = "valueKey", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string ValueKey { get; set; }


            // ( artificial:) this gets only factual rendered
            [DefaultValue(null)]
            [JsonIgnore]
            public igGridEditorComboMultiSelection? MultiSelection { get; set; }


            //https://www.igniteui.com/api/ignite.ui.editors.html#event:ValueChanged
            //https://www.igniteui.com/api/ignite.ui.editors.html#event:DropDownClosed
            //https://www.igniteui.com/js-grid/editors-validation
            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "dropDownClosed", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string DropDownClosed
            {
                // Returns the handler name for both on and onWithCheckboxes, unlike
                // MultiSelectionOptions, which reacts only to onWithCheckboxes. off or unset gives
                // null and no key.
                get { return (MultiSelection == igGridEditorComboMultiSelection.on || MultiSelection == igGridEditorComboMultiSelection.onWithCheckboxes ? "Nig.dropDownClosed" : null); }
            }

            /// <summary>
            /// Constant and never null, so valueChanged here and valueChanging below are written
            /// for every editor options object, whatever the editor type.
            /// </summary>
            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "valueChanged", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string ValueChanged
            {
                get { return "Nig.editorValueChanged"; }
            }

            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "valueChanging", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string ValueChanging
            {
                get { return "Nig.editorValueChanging"; }
            }

            /// <summary>
            /// Unlike the fixed handler names around it, this one is settable and is omitted while
            /// null.
            /// </summary>
            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "selectionChanged", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string SelectionChanged { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "autoComplete", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public bool? AutoComplete { get; set; }

            /// <summary>
            /// Always null, so Ignore keeps filteringType out of the JSON in every case.
            /// </summary>
            [DefaultValue(null)]
            [JsonProperty(PropertyName = "filteringType", DefaultValueHandling = DefaultValueHandling.Ignore)]
            public string FilteringType { get { return null; } }

            /// <summary>
            /// Validator settings, created only by ValidatorOptions from the editor's current
            /// values. The members with constant getters contribute the same values on every
            /// serialization.
            /// </summary>
            public class ValidatorOption
            {
                [JsonIgnore]
                public bool ThresholdZero { get; set; }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "threshold", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public int? Threshold
                {
                    get
                    {
                        // Only a required field gets a threshold. Required true with ThresholdZero
                        // false gives 0, and with ThresholdZero true gives 1. Required false or
                        // null gives null, and the key is dropped whatever ThresholdZero is.
                        if (Required.HasValue && Required.Value && ThresholdZero == false)
                            return 0;
                        else if (Required.HasValue && Required.Value && ThresholdZero == true)
                            return 1;

                        return null;
                    }
                }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "required", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public bool? Required { get; set; }

                /// <summary>
                /// Same bound as the editor's minValue, written under the shorter key min; max
                /// below works the same way.
                /// </summary>
                [DefaultValue(null)]
                [JsonProperty(PropertyName = "min", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public decimal? minValue { get; set; }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "max", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public decimal? maxValue { get; set; }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "enableTargetErrorCss", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public bool enableTargetErrorCss
                {
                    get { return true; }
                }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "keepFocus", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public int keepFocus
                {
                    get { return 0; }
                }


                [DefaultValue(null)]
                [JsonProperty(PropertyName = "minLength", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public int? MinLength { get; set; }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "maxLength", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public int? MaxLength { get; set; }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "onchange", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public bool onchange
                {
                    get { return true; }
                }

                [DefaultValue(null)]
                [JsonProperty(PropertyName = "onblur", DefaultValueHandling = DefaultValueHandling.Ignore)]
                public bool onblur
                {
                    get { return true; }
                }


                /// <summary>
                /// Fixed handler names routed through NoValueQuoteConverter. These two set no
                /// DefaultValueHandling, but as constant strings they are never null.
                /// </summary>
                [JsonConverter(typeof(NoValueQuoteConverter))]
                [JsonProperty(PropertyName = "errorShowing")]
                public string errorShowing
                {
                    get { return "Nig.validatorErrorShowing"; }
                }

                [JsonConverter(typeof(NoValueQuoteConverter))]
                [JsonProperty(PropertyName = "errorShown")]
                public string errorShown
                {
                    get { return "Nig.validatorErrorShown"; }
                }
            }
        }


        /// <summary>
        /// Chosen by key prefix alone. A ColumnKey such as "MultiSelect__Tags" yields the provider
        /// constructor text, while "Tags" or a null key yields null and no key. It does not look at
        /// EditorOptions.MultiSelection; the two are set independently.
        /// </summary>
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [JsonProperty(PropertyName = "editorProvider", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string EditorProvider
        {
            get
            {
                if (this.ColumnKey != null && this.ColumnKey.StartsWith("MultiSelect__"))
                {
                    return "new $.ig.ComboEditorProviderCustom()";
                }
                return null;
            }
        }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "allowFiltering", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowFiltering { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "condition", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Condition
        {
            get
            {
                // Emits nothing when ConditionType is null or NotSet. Otherwise the first letter
                // of the enum name is lowered, so a member named Contains would be written as
                // "contains". A value with no named member makes Enum.GetName return null, and the
                // result is null too.
                if (ConditionType != null && ConditionType != NigFeatureFiltering.FilteringConditionTypeEnum.NotSet)
                {
                    var conditionType = Enum.GetName(typeof(NigFeatureFiltering.FilteringConditionTypeEnum), ConditionType);
                    return (conditionType != null) ? (Char.ToLowerInvariant(conditionType[0]) + conditionType.Substring(1)) : null;
                }

                return null;
            }
        }

        [DefaultValue(null)]
        [JsonIgnore]
        public NigFeatureFiltering.FilteringConditionTypeEnum? ConditionType { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "defaultExpressions", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<NigFeatureFiltering.NigFilteringTypeWithExpression> DefaultExpressions { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "customConditions", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public NigFeatureFiltering.NigFilteringCustomConditions CustomConditions { get; set; }

        /// <summary>
        /// A null list is dropped, but an empty list differs from the null default and is written
        /// as [].
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "conditionList", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<string> ConditionList { get; set; }

        [JsonProperty(PropertyName = "allowSorting", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowSorting { get; set; }



        /// <summary>
        /// Writes CurrentSortDirection by member name, or null when unset; _firstSortDirection
        /// below does the same for FirstSortDirection.
        /// </summary>
        [JsonProperty(PropertyName = "currentSortDirection", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string _currentSortDirection
        {
            get { return (CurrentSortDirection == null) ? null : CurrentSortDirection.ToString(); }
        }

        [DefaultValue(null)]
        [JsonIgnore]
        public NigFeatureSorting.SortingDirection? CurrentSortDirection { get; set; }


        [JsonProperty(PropertyName = "firstSortDirection", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string _firstSortDirection
        {
            get { return (FirstSortDirection == null) ? null : FirstSortDirection.ToString(); }
        }

        [DefaultValue(null)]
        [JsonIgnore]
        public NigFeatureSorting.SortingDirection? FirstSortDirection { get; set; }

        [JsonProperty(PropertyName = "allowHiding", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowHiding { get; set; }

        [JsonProperty(PropertyName = "allowMoving", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowMoving { get; set; }

        [JsonProperty(PropertyName = "allowGrouping", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowGrouping { get; set; }

        [JsonProperty(PropertyName = "isGroupBy", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? IsGroupBy { get; set; }

        [JsonConverter(typeof(NoValueQuoteConverter))]
        [JsonProperty(PropertyName = "groupLabelFormatter", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string GroupLabelFormatter { get; set; }


        [JsonProperty(PropertyName = "allowTooltips", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowTooltips { get; set; }



        // NigGridSettingFeature
        [JsonProperty(PropertyName = "allowSummaries", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? AllowSummaries { get; set; }

        /// <summary>
        /// Plain backing field for SummaryOperands. The property adds no logic, so it holds the
        /// assigned list by reference, and a null list is omitted.
        /// </summary>
        private List<NigSettingsSummaryOperands> _summaryOperands;

        [JsonProperty(PropertyName = "summaryOperands", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public List<NigSettingsSummaryOperands> SummaryOperands
        {
            get { return _summaryOperands; }
            set { _summaryOperands = value; }
        }

        // NigHeaderProperties
        [DefaultValue(null)]
        [JsonProperty(PropertyName = "columnTitle", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ColumnTitle { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "multiHeaderColumnsChildren", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string MultiHeaderColumnsChildren { get; set; }
    }
}
