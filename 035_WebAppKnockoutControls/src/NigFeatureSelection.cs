/*
 * Describes the grid's selection feature as JSON-named properties. Mode is written as its member
 * name, and a settable row-selection-changed handler sits next to a fixed row-selection-changing
 * one.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using static WebApp.KnockoutControls.NigColumnSetting.SettingsEditorOptions;

namespace WebApp.KnockoutControls
{
    public class NigFeatureSelection : INigFeature
    {
        private const string _name = "Selection";

        [JsonProperty(PropertyName = "name")]
        public string Name { get { return _name; } }

        [JsonProperty(PropertyName = "mode")]
        public string _mode { get { return Mode.HasValue ? Mode.ToString() : null; } }

        public enum SelectionMode
        {
            row,
            cell,
            /// <summary>
            /// SingleRow has row's underlying value, so once assigned the two cannot be told apart
            /// and serialize as one value.
            /// </summary>
            SingleRow = row
        }

        [DefaultValue(null)]
        [JsonIgnore]
        public SelectionMode? Mode { get; set; }

        [JsonProperty(PropertyName = "multipleCellSelectOnClick")]
        public bool MultipleCellSelectOnClick { get; set; }

        [JsonProperty(PropertyName = "multipleSelection")]
        public bool MultipleSelection { get; set; }

        /// <summary>
        /// Starts null, so rowSelectionChanged carries no handler until one is assigned.
        /// </summary>
        private string _rowSelectionChangedFunction;

        [JsonProperty(PropertyName = "rowSelectionChanged")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RowSelectionChangedFunction { get { return _rowSelectionChangedFunction; } set { _rowSelectionChangedFunction = value; } }

        [JsonProperty(PropertyName = "rowSelectionChanging")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RowSelectionChangingFunction { get { return "Nig.rowSelectionChanging"; } }
    }
}
