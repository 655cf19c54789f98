/*
 * Renders an image bound to a Knockout model, either as a span styled with icon classes and a
 * background image, or as an img element. getSrc picks the source from a value-matched image list,
 * a predefined image type, an explicit URL, or the bound value itself, in that order. When the
 * source comes from the bound value, getSrc marks the image as custom, and doRender then writes an
 * img instead of a span. doRender calls getSrc before it chooses a branch, and
 * CreateSerializableData calls it again to pass the resolved source to the client data.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;


using WebApp.WebPageFramework;

using WebApp.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;


namespace WebApp.KnockoutControls {
    /// <summary>
    /// Represents a web control that displays an image on a Web page.
    /// </summary>
    [DefaultProperty("src")]
    [ToolboxData("<{0}:KoImage runat=server></{0}:KoImage>")]
    public class KoImage : KoBaseControl<SingleValue, KoValidator>{

        /// <summary>
        /// Entries map a value to image paths; one with SelectedVal "*" serves as the default.
        /// </summary>
        private ColumnImageList _imageList = new ColumnImageList();
        public KoImage() : base(ControlViewType.KoImage){
        }

        #region Properties

        /// <summary>
        /// Gets a collection of child controls of an XML or template control.
        /// </summary>
        [Category("KoImage")]
        [PersistenceModeAttribute(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoImage))]
        public ColumnImageList ImageList {
            get { return _imageList; }
        }

        /// <summary>
        /// Only ever set to true, by getSrc, when the source is the bound value; once set it keeps
        /// later renders on the img branch.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(false)]
        private bool isCustomImage { get; set; }

        /// <summary>
        /// Gets or sets the size of the Image box.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(WebImageSize.img16)]
        public WebImageSize ImageSize { get; set; }

        /// <summary>
        /// Gets or sets the type of image that will be used.
        /// If set to None then the url must be specified.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(WebImageTypes.None)]
        public WebImageTypes ImageType { get; set; }
        /// <summary>
        /// Used for the html image title and alt attributes, to provide a textual alternative of the image.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(null)]
        public string TitleAndAltText {
            // Stored in the model's ToolTip rather than in a field of this control.
            get { return ModelData.ToolTip; }
            set { ModelData.ToolTip = value; }
        }
        /// <summary>
        /// Gets or sets the url used to load the specified image.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(null)]
        public string ImageUrl {
            get;
            set;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Method that is responsible for rendering the control.
        /// Will output either a image control or a span with the relevant icon css classes.
        /// </summary>
        protected override void doRender(HtmlTextWriter output) {
            string _controlModelName = _model.CompositeKey;
            // Must run before the branch test, because it is the call that can set isCustomImage.
            string src = getSrc();
            if (!isCustomImage)
            {
                output.WriteBeginTag("span");
                output.WriteAttribute("id", this.ClientID);
                // Appended to any existing CssClass; e.g. "" with img24 and no source becomes "
                // ico ico-24 ico-null".
                CssClass += " ico";

                switch (ImageSize)
                {
                    case WebImageSize.img16:
                        CssClass += " ico-16";
                        break;

                    case WebImageSize.img24:
                        CssClass += " ico-24";
                        break;

                    case WebImageSize.img32:
                        CssClass += " ico-32";
                        break;

                    default:
                        break;
                }

                if (string.IsNullOrEmpty(src)) CssClass += " ico-null";

                WriteCommonHtmlAttributes(output);

                StringBuilder dataBinding = GetStandardDataBindings(null, _controlModelName, "val");

                //--- Style...
                var styleData = new StringBuilder();
                styleData.AppendFormat("attr: {{'title': {0}.alt}}, ", _controlModelName);
                // The span shows the image as a CSS background; src is called as a function here,
                // while the img branch binds it as an attribute.
                styleData.AppendFormat("style: {{backgroundImage: 'url(' + {0}.src() + ')'}}, ", _controlModelName);
                styleData.AppendFormat("'enable': {0}.e, ", _controlModelName);
                styleData.AppendFormat("'visible' : {0}.v", _controlModelName);

                output.WriteAttribute("data-bind", styleData.ToString());

                RenderEditModeAttributes(output);

                output.Write("></span>");
            }
            else
            {
                output.WriteBeginTag("img");
                output.WriteAttribute("id", this.ClientID);
                string imgClass = "";
                switch (ImageSize) {
                    case WebImageSize.img16:
                        imgClass = "img16";
                        break;

                    case WebImageSize.img24:
                        imgClass = "img24";
                        break;

                    case WebImageSize.img32:
                        imgClass = "img32";
                        break;

                    default:
                        break;
                }
                // Combines the size class with the user's classes, e.g. img24 and "big" gives
                // "img24 big"; with no known size only CssClass is used.
                if (!string.IsNullOrWhiteSpace(this.CssClass)) {
                    if (!string.IsNullOrEmpty(imgClass))
                        imgClass = string.Format("{0} {1}", imgClass, this.CssClass);
                    else
                        imgClass = this.CssClass;
                }
                // "imgNull" marks an img that has no resolved source.
                if (string.IsNullOrEmpty(src))
                    imgClass += " imgNull";

                WriteCommonHtmlAttributes(output, ClientID, imgClass);

                StringBuilder dataBinding = GetStandardDataBindings(null, _controlModelName, "val");

                //--- Style...
                var styleData = new StringBuilder();
                styleData.AppendFormat("attr: {{'src': {0}.src, 'alt': {0}.alt, 'title': {0}.alt}}, ", _controlModelName);
                styleData.AppendFormat("'enable': {0}.e, ", _controlModelName);
                styleData.AppendFormat("'visible' : {0}.v", _controlModelName);

                output.WriteAttribute("data-bind", styleData.ToString());

                RenderEditModeAttributes(output);

                output.Write(" />");
            }
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoJsonSerializableImageData(_model,this, getSrc());
        }

        private string getSrc()
        {
            string src = string.Empty;
            var selectedImageSize = WebImageSize.img16;
            // Unknown size falls back to img16, but only for the ImageType lookup; the image list
            // is queried with ImageSize as it stands.
            if (ImageSize != WebImageSize.Unknown) {
                selectedImageSize = ImageSize;
            }
            if ((ImageList != null) && (ImageList.Count > 0))
            {
                src = GetImagePathFromList();
            }
            // ImageType is used only when the list gave nothing; failing that, a non-empty
            // ImageUrl is taken; failing both, a non-empty bound value becomes the URL and the
            // image is flagged as custom.
            if (string.IsNullOrEmpty(src) && ImageType != WebImageTypes.None) {
                src = WebImages.getImagePath(ImageType).getFullImageName(selectedImageSize);
            } else if (!string.IsNullOrEmpty(ImageUrl)) {
                src = ImageUrl;
            } else if (string.IsNullOrEmpty(src) && !string.IsNullOrEmpty(DataMember) && !string.IsNullOrEmpty(string.Format("{0}", ModelData.Value))) {
                src = ModelData.Value.ToString();
                isCustomImage = true;
            }
            return src;
        }

        private string GetImagePathFromList()
        {
            NigImagePath defaultImagePath = null;
            // Returns the first entry whose SelectedVal equals the lowercased value and whose path
            // for ImageSize is not empty. For value "Open", the entries {"open" → x.png, "*" →
            // d.png} give x.png.
            for (int i = 0; i < ImageList.Count; i++)
            {
                var current = ImageList[i];
                // If several "*" entries exist, the last one seen becomes the default.
                if (current.SelectedVal == "*")
                {
                    defaultImagePath = current;
                }
                else if (ModelData.Value != null && ModelData.Value.ToString().ToLower() == current.SelectedVal)
                {
                    var path = current.GetImagePath(ImageSize);
                    if (!string.IsNullOrEmpty(path))
                    {
                        return path;
                    }
                }
            }

            // The default is used only when no entry for the value produced a path.
            if (defaultImagePath != null)
            {
                var path = defaultImagePath.GetImagePath(ImageSize);
                if (!string.IsNullOrEmpty(path))
                {
                    return path;
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
