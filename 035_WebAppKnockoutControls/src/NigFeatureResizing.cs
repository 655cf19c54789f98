/*
 * Describes the grid's resizing feature as JSON-named properties and keeps one NigColumnSetting
 * per column key, added through addColumnSetting.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;

namespace WebApp.KnockoutControls
{
    public class NigFeatureResizing : INigFeature
    {
        private const string _name = "Resizing";

        /// <summary>
        /// Backs DeferredResizing, so a new instance reports true until it is set otherwise, unlike
        /// AllowDoubleClickToResize, which starts false.
        /// </summary>
        private bool _deferredResizing = true;

        [JsonProperty(PropertyName = "name")]
        public string Name { get { return _name; } }

        [JsonProperty(PropertyName = "allowDoubleClickToResize")]
        public bool AllowDoubleClickToResize { get; set; }

        [JsonProperty(PropertyName = "deferredResizing")]
        public bool DeferredResizing { get { return _deferredResizing; } set { _deferredResizing = value; } }

        [DefaultValue(null)]
        [JsonProperty(PropertyName = "handleTreshold")]
        public int? HandleTreshold { get; set; }

        readonly List<NigColumnSetting> _columnSettings = new List<NigColumnSetting>();

        [JsonProperty(PropertyName = "columnSettings")]
        public List<NigColumnSetting> ColumnSettings
        {
            get { return _columnSettings; }
        }

        public void addColumnSetting(string columnKey = null, bool? allowResizing = null, int? maximumWidth = null, int? minimumWidth = null, int? columnIndex = null)
        {
            // Replaces any earlier entry for the same key, with null matching null, and appends
            // the new one at the end, so repeated calls never duplicate a column.
            _columnSettings.RemoveAll((item) => item.ColumnKey == columnKey);

            // Only the given values are copied; parameters left out stay null on the setting.
            _columnSettings.Add(new NigColumnSetting { ColumnKey = columnKey, AllowResizing = allowResizing, MaximumWidth = maximumWidth, ColumnIndex = columnIndex, MinimumWidth = minimumWidth });
        }
    }
}
