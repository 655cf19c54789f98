/*
 * Models the options of a grid and the images shown in its columns. NigSettings collects the
 * settings that carry DataMember or JsonProperty names for JSON serialization. Some of its members
 * are fixed constants, some derive their output from related members, and the callback members
 * return names of Nig script functions. NigImagePath describes one image, either by an explicit
 * URL or by an image type looked up through WebImages, and it adjusts its CSS class from its
 * enabled and clickable flags. ColumnImageList is a serializable list of such images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.Adapters;
using Newtonsoft.Json;
using WebApp.ControlModel.Interfaces;
using WebApp.Interfaces;
using System.Runtime.Serialization;

namespace WebApp.KnockoutControls
{
    public class NigImagePath
    {
        private WebImageTypes _selectedImage;
        private string _imageUrl;
        private string _selectedVal;
        private string _cssClass = "";
        private bool _enabled = true;
        private bool _clickable;
        private string _locAttribut;


        public WebImageTypes SelectedImage
        {
            get { return _selectedImage; }
            set { _selectedImage = value; }
        }

        [DefaultValue((string)null)]
        public string ImageUrl
        {
            get { return _imageUrl; }
            set { _imageUrl = value; }
        }

        [DefaultValue((string)null)]
        public string SelectedVal
        {
            get { return _selectedVal; }
            set { _selectedVal = value; }
        }

        /// <summary>
        /// Reading this while Enabled is false appends " igimgDisabled" to the stored value, and
        /// the Contains check stops it from being added twice. Re-enabling does not remove it: with
        /// "a" stored and Enabled false, the getter returns and keeps "a igimgDisabled".
        /// </summary>
        [DefaultValue("")]
        public string CssClass
        {
            get
            {
                if (_enabled == false && _cssClass.Contains("igimgDisabled") == false)
                {
                    _cssClass += " igimgDisabled";
                }
                return _cssClass;
            }
            set
            {
                _cssClass = value;
            }
        }

        public bool Clickable
        {
            get
            {
                return _clickable;
            }
            // Each set to true appends " btnIcon" again, and setting false removes nothing. A
            // later CssClass assignment overwrites it, so CssClass must be set before Clickable.
            set
            {
                _clickable = value;
                if (_clickable)
                {
                    _cssClass += " btnIcon";
                }
            }
        }

        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        [DefaultValue((string)null)]
        public string LocAttribut
        {
            get { return _locAttribut; }
            set
            {
                _locAttribut = value;
            }

        }

        /// <summary>
        /// Casts the number straight to WebImageSize without checking its range.
        /// </summary>
        public string GetImagePath(int imageSize)
        {
            return GetImagePath((WebImageSize)imageSize);
        }

        /// <summary>
        /// A non-blank ImageUrl takes priority; otherwise the path is looked up for SelectedImage
        /// at the requested size.
        /// </summary>
        public string GetImagePath(WebImageSize imageSize)
        {
            if (!string.IsNullOrWhiteSpace(_imageUrl))
                return _imageUrl;

            return WebImages.getImagePath(SelectedImage).getFullImageName(imageSize);
        }

    }

    /// <summary>
    /// A concrete list of NigImagePath with no members of its own.
    /// </summary>
    [Serializable, ParseChildren(true), PersistChildren(false)]
    public class ColumnImageList : System.Collections.Generic.List<NigImagePath>
    {
        public ColumnImageList() : base()
        { }
    }

    /// <summary>
    /// Because of DataContract, Json.NET writes only members marked DataMember or JsonProperty. The
    /// public _cellClickFunktion field is therefore not written itself; CellClickFunktion emits it
    /// instead.
    /// </summary>
    [DataContract()]
    [ParseChildren(true)]
    public class NigSettings
    {
        private string _VirtualizationMode;

        /// <summary>
        /// The list is created once and has no setter, so callers add features to it instead of
        /// replacing it.
        /// </summary>
        private readonly List<INigFeature> _features = new List<INigFeature>();
        private bool? _renderCheckboxes = true;
        private bool _aggregateTransactions = true;
        private bool _enableHoverStyles = true;
        private bool _fixedHeaders = true;
        private Unit _defaultColumnWidth = new Unit(100, UnitType.Pixel);
        private bool _autoAdjustHeight = true;
        public string _cellClickFunktion;
        private bool _autoFitLastColumn = true;

        public NigSettings()
            : base()
        {
            // EnableUtcDates is an auto-property, so it is set here to match its DefaultValue of
            // true.
            EnableUtcDates = true;
        }

        [JsonProperty(PropertyName = "dataSource")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string DataSource { set; get; }

        /// <summary>
        /// Always "json" with no setter. AutoCommit, AutoFormat, localSchemaTransform and
        /// alternateRowStyles are fixed in the same way and cannot be changed.
        /// </summary>
        [JsonProperty(PropertyName = "dataSourceType")]
        public string DataSourceType
        {
            get { return "json"; }
        }

        [JsonProperty(PropertyName = "dataSourceUrl")]
        public string DataSourceUrl { set; get; }

        [JsonProperty(PropertyName = "requestType")]
        public string RequestType { set; get; }

        [JsonProperty(PropertyName = "responseDataKey")]
        public string ResponseDataKey { set; get; }

        [DataMember(Name = "autoGenerateColumns")]
        public bool AutoGenerateColumns { set; get; }

        /// <summary>
        /// Null until it is assigned; it is hidden from designer serialization.
        /// </summary>
        [DataMember(Name = "columns")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<NigColumn> Columns { set; get; }

        [DataMember(Name = "features")]
        public List<INigFeature> Features
        {
            get { return _features; }
        }

        [DefaultValue((string)null)]
        [DataMember(Name = "primaryKey")]
        public string PrimaryKey { set; get; }

        [DefaultValue(true)]
        [DataMember(Name = "renderCheckboxes")]
        public bool? RenderCheckboxes
        {
            set { this._renderCheckboxes = value; }
            get { return _renderCheckboxes; }
        }

        [DefaultValue((string)null)]
        [DataMember(Name = "aggregateTransactions")]
        public bool AggregateTransactions
        {
            set { _aggregateTransactions = value; }
            get { return _aggregateTransactions; }
        }

        [DefaultValue(true)]
        [DataMember(Name = "enableHoverStyles")]
        [Description("Bei Mouseover wird Zeile markiert, implizit true.")]
        public bool EnableHoverStyles
        {
            set { _enableHoverStyles = value; }
            get { return _enableHoverStyles; }
        }

        [DefaultValue(true)]
        [DataMember(Name = "enableUTCDates")]
        public bool EnableUtcDates { set; get; }

        [DefaultValue(false)]
        [DataMember(Name = "fixedFooters")]
        [Description("Fixed Table Footer, implizit false.")]
        public bool FixedFooters { set; get; }

        [DefaultValue(true)]
        [DataMember(Name = "fixedHeaders")]
        [Description("Fixed Table Header, implizit true.")]
        public bool FixedHeaders
        {
            set { _fixedHeaders = value; }
            // Reported true only when the flag is set and Height is not null. An empty string
            // counts as set, while a null Height gives false even after FixedHeaders = true.
            get { return (Height != null && _fixedHeaders == true); }
        }

        [DefaultValue((string)null)]
        [DataMember(Name = "height")]
        public string Height { set; get; }

        [DefaultValue((string)null)]
        [DataMember(Name = "width")]
        public string Width { set; get; }

        [DefaultValue((string)null)]
        [DataMember(Name = "autoCommit")]
        public bool AutoCommit { get { return true; } }

        [DefaultValue("100px")]
        [DataMember(Name = "defaultColumnWidth")]
        [Description("Default Spalten Breite. Spaltenbreite notwendig damit horizontales Grid Scrollen greift.")]
        public Unit DefaultColumnWidth
        {
            set { _defaultColumnWidth = value; }
            // Starts at 100 pixels through the field initializer.
            get { return _defaultColumnWidth; }
        }

        [DefaultValue(false)]
        [DataMember(Name = "autoAdjustHeight")]
        public bool AutoAdjustHeight
        {
            set { _autoAdjustHeight = value; }
            get { return _autoAdjustHeight; }
        }

        [DataMember(Name = "autofitLastColumn")]
        public bool AutoFitLastColumn { get { return _autoFitLastColumn; } set { _autoFitLastColumn = value; } }

        [DataMember(Name = "autoFormat")]
        public bool AutoFormat { get { return true; } }

        [DefaultValue(false)]
        [DataMember(Name = "virtualization")]
        [Description("Bessere Performance, Height muss gesetzt sein, kein Paging, implizit false.")]
        public bool Virtualization { set; get; }

        [DataMember(Name = "virtualizationMode")]
        public string VirtualizationMode
        {
            // Returns null while Virtualization is off, "fixed" when it is on with no mode stored,
            // and the stored mode otherwise; for example, Virtualization true and a stored "x"
            // returns "x".
            get
            {
                if (Virtualization == false)
                    return null;
                else
                {
                    if (string.IsNullOrEmpty(_VirtualizationMode))
                    {
                        return "fixed";
                    }
                    return _VirtualizationMode;
                }
            }
            set { this._VirtualizationMode = value; }
        }

        /// <summary>
        /// This and the callbacks below return fixed names of Nig script functions, not code, and
        /// use NoValueQuoteConverter like DataSource.
        /// </summary>
        [DataMember(Name = "rendered")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RenderedFunction
        {
            get { return "Nig.Rendered"; }
        }

        [DataMember(Name = "dataRendered")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string DataRenderedFunction
        {
            get { return "Nig.dataRenderedFunction"; }
        }

        [DataMember(Name = "rowsRendered")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string RowsRendered
        {
            get { return "Nig.RowsRendered"; }
        }

        [DataMember(Name = "dataBound")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string DataBound
        {
            get { return "Nig.DataBound"; }
        }

        [DataMember(Name = "created")]
        [JsonConverter(typeof(NoValueQuoteConverter))]
        public string CreatedFunction
        {
            get { return "Nig.Created"; }
        }

        [DefaultValue(true)]
        [DataMember(Name = "localSchemaTransform")]
        public bool localSchemaTransform
        {
            get { return true; }
        }

        [Bindable(true),
        DefaultValue((string)null),
        JsonConverter(typeof(NoValueQuoteConverter)), DataMember(Name = "cellClick")]
        public string CellClickFunktion
        {
            // A non-blank body is wrapped as an inline handler, so "save(ui)" becomes
            // "function(evt,ui){ save(ui); }". The doubled braces in the format string stand for
            // literal braces. Null or whitespace falls back to Nig.cellClickDefaultFunction.
            get
            {
                if (!string.IsNullOrWhiteSpace(_cellClickFunktion))
                {
                    return string.Format("function(evt,ui){{ {0}; }}", _cellClickFunktion);
                }
                else
                {
                    return "Nig.cellClickDefaultFunction";
                }
            }
            set
            {
                _cellClickFunktion = value;
            }
        }

        [DefaultValue(true)]
        [DataMember(Name = "alternateRowStyles")]
        public bool alternateRowStyles { get { return false; } }

    }
}
