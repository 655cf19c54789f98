/*
 * Describes the grid's filtering feature as an object whose JSON-named properties are written out
 * by Newtonsoft.Json. Enum choices are written through string-valued companion properties that
 * hold their member names, and some handler strings are fixed. Per-column options are collected
 * through addColumnSetting, which keeps at most one NigColumnSetting per column key in
 * ColumnSettings and attaches custom-condition keys and a default expression when they are given.
 * NigFilteringTypeWithExpression turns a condition enum value into a camel-cased key. Its IsCombo
 * flag decides whether FilteringComboColumnName appends the combo suffix to a column name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace WebApp.KnockoutControls
{
    public class NigFeatureFiltering : INigFeature
    {
        #region Requireds

        private const string _name = "Filtering";

        /// <summary>
        /// Public and not read-only, so reassigning it changes the name that every later
        /// FilteringComboColumnName call produces.
        /// </summary>
        public static string ColumnComboBezeichnungSuffix = "ComboFilterBez";

        [JsonProperty(PropertyName = "name")]
        public string Name { get { return _name; } }

        [JsonProperty(PropertyName = "mode")]
        public string _mode { get { return Mode.HasValue ? Mode.ToString() : null; } }

        [DefaultValue(null)]
        [JsonIgnore]
        public FilteringMode? Mode { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string _type { get { return Type.HasValue ? Type.ToString() : null; } }

        [DefaultValue(null)]
        [JsonIgnore]
        public FilteringType? Type { get; set; }

        #region Decoration necessary to perform filtering on the combo columns

        /// <summary>
        /// Defines an extension of the column name to allow for filtering on a Combo Column
        /// </summary>
        /// <param name="columnName">The name of the column to extend</param>
        /// <param name="ftwe">The fitlering type with expression with which to determine filtering type</param>
        /// <returns>The extended column name if the filtering type requires it, else the non-extended column name</returns>
        public static string FilteringComboColumnName(string columnName, NigFilteringTypeWithExpression ftwe)
        {
            // ftwe must not be null, since IsCombo is read from it; e.g. column "Amount" with
            // IsCombo true gives "AmountComboFilterBez", and with IsCombo false just "Amount".
            return string.Format("{0}{1}", columnName, ftwe.IsCombo ? ColumnComboBezeichnungSuffix : string.Empty);
        }

        #endregion Decoration necessary to perform filtering on the combo columns

        public enum FilteringConditionTypeEnum
        {
            NotSet,
            /// <summary>
            /// None shares NotSet's value, so Condition treats both as no condition.
            /// </summary>
            None = NotSet,

            // empty
            Empty,

            NotEmpty,

            // null
            Null,

            NotNull,

            // strings
            Equals,

            DoesNotEqual,

            StartsWith,

            Contains,

            DoesNotContain,

            EndsWith,

            // strings && numbers
            GreaterThan,

            LessThan,

            GreaterThanOrEqualTo,

            LessThanOrEqualTo,

            // Boolean
            True,

            False,

            // Date
            On,

            NotOn,

            Before,

            After,

            Today,

            Yesterday,

            ThisMonth,

            LastMonth,

            NextMonth,

            ThisYear,

            NextYear,

            LastYear,

            /// <summary>
            /// Condition turns these into "containsC" and "doesNotContainC".
            /// </summary>
            ContainsC,

            DoesNotContainC
        }

        /// <summary>
        /// Holds up to two custom conditions; addColumnSetting adds the key of each non-null one to
        /// the column's ConditionList.
        /// </summary>
        public class NigFilteringCustomConditions
        {
            [DefaultValue(null)]
            [JsonProperty(PropertyName = "containsC")]
            public NigFilteringCustomCondition Contains { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "notContainsC")]
            public NigFilteringCustomCondition NotContains { get; set; }
        }

        public class NigFilteringCustomCondition
        {
            [DefaultValue(null)]
            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "labelText")]
            public string LabelText { get; set; }

            [DefaultValue(null)]
            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "expressionText")]
            public string ExpressionText { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "requireExpr")]
            public bool RequireExpr { get; set; }

            [JsonConverter(typeof(NoValueQuoteConverter))]
            [JsonProperty(PropertyName = "filterFunc")]
            public string FilterFunc { get; set; }
        }

        #endregion Requireds

        #region Optionals

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "showEmptyConditions")]
        public bool? ShowEmptyConditions { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "showNullConditions")]
        public bool? ShowNullConditions { get; set; }

        [DefaultValue(false)]
        [JsonProperty(PropertyName = "persist")]
        public bool Persist { get; set; }

        /// <summary>
        /// Always false whatever is configured, because the property has no setter.
        /// </summary>
        [DefaultValue(false)]
        [JsonProperty(PropertyName = "renderFC")]
        public bool RenderFC { get { return false; } }

        [JsonProperty(PropertyName = "dataFiltering")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string DataFiltering { get { return "Nig.dataFiltering"; } }

        /// <summary>
        /// Created once and exposed without a setter, so entries arrive through addColumnSetting or
        /// through the returned list itself.
        /// </summary>
        readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();

        [JsonProperty(PropertyName = "columnSettings")]
        public List<NigColumnSetting> ColumnSettings
        {
            get { return _columnSettings; }
        }

        public enum FilteringMode
        {
            simple,
            advanced
        }

        /// <param name="columnKey">This is the column key</param>
        public void addColumnSetting(string columnKey = null, bool? allowfiltering = null, FilteringConditionTypeEnum? conditionType = null, NigFilteringTypeWithExpression defaultExpression = null, NigFilteringCustomConditions customConditions = null)
        {
            // Drops any earlier setting with the same key, with null matching null, so the list
            // holds at most one entry per key and a repeated call replaces it; the new entry goes
            // to the end.
            _columnSettings.RemoveAll((item) => item.ColumnKey == columnKey);

            NigColumnSetting newCol = new NigColumnSetting
            {
                ColumnKey = columnKey,
                AllowFiltering = allowfiltering,
                ConditionType = conditionType,
                CustomConditions = customConditions
            };

            //add conditionList to column for custom items
            if (newCol.CustomConditions != null)
            {
                // Only built when custom conditions exist; it holds "containsC" then
                // "notContainsC" for whichever are set, and stays an empty list if neither is.
                newCol.ConditionList = new List<string>();

                if (newCol.CustomConditions.Contains != null)
                {
                    newCol.ConditionList.Add("containsC");
                }

                if (newCol.CustomConditions.NotContains != null)
                {
                    newCol.ConditionList.Add("notContainsC");
                }
            }

            //expressions for editing Multiple Conditions and Operators
            if (defaultExpression != null)
            {
                // The single default expression becomes a one-item list; without it
                // DefaultExpressions is left unset.
                newCol.DefaultExpressions = new List<NigFilteringTypeWithExpression>();
                newCol.DefaultExpressions.Add(defaultExpression);
            }

            _columnSettings.Add(newCol);
        }

        public class NigFilteringTypeWithExpression
        {
            /// <summary>
            /// Read by FilteringComboColumnName to decide whether the combo suffix is appended.
            /// </summary>
            public bool IsCombo { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "cond")]
            public string Condition
            {
                get
                {
                    // Null, NotSet, or its alias None all yield null, so only a real condition
                    // produces a cond value.
                    if (!(ConditionType.HasValue && ConditionType != FilteringConditionTypeEnum.NotSet))
                    {
                        return null;
                    }

                    // GetName returns null for a value that is not a defined member, e.g. a cast
                    // integer, which then yields null; otherwise the first letter is lowered, so
                    // GreaterThanOrEqualTo becomes "greaterThanOrEqualTo".
                    string conditionName = System.Enum.GetName(typeof(FilteringConditionTypeEnum), ConditionType);
                    return conditionName == null
                             ? null
                             : char.ToLowerInvariant(conditionName[0]).ToString() + conditionName.Substring(1);
                }
            }

            public FilteringConditionTypeEnum? ConditionType { get; set; }

            [DefaultValue(null)]
            [JsonProperty(PropertyName = "expr")]
            public string Expression { get; set; }
        }

        public enum FilteringType
        {
            local,
            remote
        }

        #endregion Optionals
    }
}
