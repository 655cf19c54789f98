/*
 * Describes the grid's paging feature as JSON-named properties for Newtonsoft.Json, with the
 * paging type and the drop-down position written as their enum member names. The record-count key
 * and the two URL keys depend on Type: they carry fixed names only for remote paging and are null
 * otherwise. The page-size list and both page-index handler strings are fixed.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using static WebApp.KnockoutControls.NigColumnSetting.SettingsEditorOptions;

namespace WebApp.KnockoutControls
{
    public class NigFeaturePaging : INigFeature
    {
        #region Requireds

        private const string _name = "Paging";

        [JsonProperty(PropertyName = "name")]
        public string Name { get { return _name; } }

        [JsonProperty(PropertyName = "type")]
        public string _type { get { return Type.HasValue ? Type.ToString() : null; } }

        [DefaultValue(null)]
        [JsonIgnore]
        public PagingType? Type { get; set; }

        public enum PagingType
        {
            local,
            remote
        }
        #endregion Requireds

        #region Optionals

        [JsonProperty(PropertyName = "recordCountKey")]
        public string RecordCountKey { get { return Type.HasValue && Type == PagingType.remote ? "TotalRecordsCount" : null; } }

        [JsonProperty(PropertyName = "pageSizeUrlKey")]
        public string PageSizeUrlKey { get { return Type.HasValue && Type == PagingType.remote ? "PageSize" : null; } }

        [JsonProperty(PropertyName = "pageIndexUrlKey")]
        public string PageIndexUrlKey { get { return Type.HasValue && Type == PagingType.remote ? "Page" : null; } }

        /// <summary>
        /// Nullable like the other numeric options; nothing here checks it against PageSize or
        /// PageCountLimit.
        /// </summary>
        [JsonProperty(PropertyName = "currentPageIndex")]
        public int? CurrentPageIndex { get; set; }

        [JsonProperty(PropertyName = "pageCountLimit")]
        public int? PageCountLimit { get; set; }

        [JsonProperty(PropertyName = "pageSize")]
        public int? PageSize { get; set; }

        [JsonProperty(PropertyName = "showFirstLastPages")]
        public bool? ShowFirstLastPages { get; set; }

        [JsonProperty(PropertyName = "showPagerRecordsLabel")]
        public bool? ShowPagerRecordsLabel { get; set; }

        [JsonProperty(PropertyName = "showPageSizeDropDown")]
        public bool? ShowPageSizeDropDown { get; set; }

        [JsonProperty(PropertyName = "pageSizeDropDownLocation")]
        public string _pageSizeDropDownLocation { get { return PageSizeDropDownLocation.HasValue ? PageSizeDropDownLocation.ToString() : null; } }

        public enum PageSizeDropDownLocationPosition
        {
            inpager,
            above
        }

        [DefaultValue(null)]
        [JsonIgnore]
        public PageSizeDropDownLocationPosition? PageSizeDropDownLocation { get; set; }

        [JsonProperty(PropertyName = "pageSizeList")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string PageSizeList { get { return "[10, 25, 50, 100]"; } }

        [JsonProperty(PropertyName = "showPrevNextPages")]
        public bool? ShowPrevNextPages { get; set; }

        [JsonProperty(PropertyName = "visiblePageCount")]
        public int? VisiblePageCount { get; set; }

        [JsonProperty(PropertyName = "pageIndexChanged")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string PageIndexChanged { get { return "Nig.pageIndexChanged"; } }

        [JsonProperty(PropertyName = "pageIndexChanging")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string PageIndexChanging { get { return "Nig.pageIndexChanging"; } }

        #endregion Optionals
    }
}
