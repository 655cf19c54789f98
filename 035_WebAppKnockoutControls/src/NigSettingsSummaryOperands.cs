/*
 * Holds one summary operand of a grid column and is serialized with Newtonsoft.Json into
 * NigColumnSetting's summaryOperands list. Optional values are left out when null, and the Web
 * Forms attributes govern how it is parsed from page markup.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using Newtonsoft.Json;

namespace WebApp.KnockoutControls
{
    [Serializable]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class NigSettingsSummaryOperands
    {
        [JsonProperty(PropertyName = "decimalDisplay", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? DecimalDisplay { get; set; }

        /// <summary>
        /// Always written. Type is a non-nullable enum, so ToString never returns null and Ignore
        /// never drops it. An unassigned Type is custom, the member with value 0, and writes
        /// "type": "custom".
        /// </summary>
        [JsonProperty(PropertyName = "type", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string _type { get { return Type.ToString(); } }

        [DefaultValue(null)]
        [JsonIgnore]
        [Bindable(true)]
        [Category("NigGrid")]
        public igGridSummaryOperandsType Type { get; set; }
        public enum igGridSummaryOperandsType
        {
            custom,
            sum,
            count,
            min,
            max,
            avg
        }


        [DefaultValue(null)]
        [JsonProperty(PropertyName = "rowDisplayLabel", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string RowDisplayLabel { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "summaryDecimalDisplay", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? SummaryDecimalDisplay { get; set; }

        [DefaultValue(null)]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        [JsonProperty(PropertyName = "summaryCalculator", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string SummaryCalculator { get; set; }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "order", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Order { get; set; }
    }
}
