/*
 * Renders a Knockout-bound button element whose data-* attributes carry the page command,
 * behaviour, post data area and mode, and the validity and dirty checks. The button holds an
 * optional icon span and the HTML-encoded text. The constructor sets the Default behaviour, Size24
 * icons and client id rendering. Text and Tooltip read and write the model node directly, and the
 * control serializes through KoSerializableData.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.Interfaces.Toolbar;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    [DefaultProperty("Text"),
    DefaultEvent("Click"),
    ToolboxData("<{0}:KoButton runat=server></{0}:KoButton>")]
    public class KoButton : KoBaseControl<SingleValue, KoValidator>, INCSSRendering, IWebAppControlModelView
    {
        public KoButton()
            : base(ControlViewType.Button)
        {
            Behaviour = MultiToolbarButtonBehaviour.Default;
            ButtonImageSize = WebImageSize.Size24;
            RenderClientID = true;
        }

        public String Text
        {
            get { return ModelData.Text; }
            set { ModelData.Text = value; }
        }

        public String Tooltip
        {
            get { return ModelData.ToolTip; }
            set { ModelData.ToolTip = value; }
        }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue(PageButtonsEnum.Null)]
        public PageButtonsEnum PageButtonType { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue(MultiToolbarButtonBehaviour.Default)]
        public MultiToolbarButtonBehaviour Behaviour { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue("")]
        public String CommandValue { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue((string)null)]
        public String PostDataArea { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue(PostBackData.None)]
        public PostBackData PostDataMode { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue((string)null)]
        public bool CheckPageValid { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue((string)null)]
        public bool CheckTrackDirty { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue(WebImageTypes.None)]
        public WebImageTypes ButtonImage { get; set; }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue(WebImageSize.Size16)]
        public WebImageSize ButtonImageSize { get; set; }

        [DefaultValue(ImageAndTextRelation.ImageAndText)]
        public ImageAndTextRelation ImageAndText { get; set; }

        protected override void doRender(HtmlTextWriter output)
        {
            // Custom behaviour overrides any PageButtonType that was set, so the command
            // attributes below are written with the Custom type.
            if (Behaviour == MultiToolbarButtonBehaviour.Custom)
                PageButtonType = PageButtonsEnum.Custom;

            output.WriteBeginTag("button");
            output.WriteAttribute("type", "button");

            // Buttons whose class contains btnLanguage are taken out of the tab order.
            if (CssClass.Contains("btnLanguage"))
                output.WriteAttribute("tabindex", "-1");

            String compositeKey = ModelData.CompositeKey;

            // Gives visible, enable and value bindings on the key, e.g. visible : k.v, enable :
            // k.e, value : k.val.
            StringBuilder sb = GetStandardDataBindings("value", compositeKey);
            output.WriteAttribute("data-bind", sb.ToString());

            // btnIcon has to be added before WriteCommonHtmlAttributes writes the class. The title
            // falls back to the tooltip when Text is null or empty.
            if (ImageAndText == ImageAndTextRelation.ImageOnly)
            {
                CssClass = CssClass + " btnIcon";
                output.WriteAttribute("title", String.IsNullOrEmpty(Text) ? HttpUtility.HtmlEncode(Tooltip) : HttpUtility.HtmlEncode(Text));
            }

            if (PageButtonType != PageButtonsEnum.Null)
            {
                // The enum's numeric value is written as data-commandKey in invariant culture, and
                // its member name as data-buttonKey.
                String commandKey = ((int)PageButtonType).ToString(CultureInfo.InvariantCulture);
                output.WriteAttribute("data-commandKey", commandKey);
                output.WriteAttribute("data-buttonKey", Enum.GetName(typeof(PageButtonsEnum), PageButtonType));
            }

            if (!String.IsNullOrEmpty(CommandValue))
                output.WriteAttribute("data-commandValue", CommandValue);

            // Behaviour and PostDataMode are written only when they are not Default or None: the
            // behaviour as its integer value, the mode as its name.
            if (Behaviour != MultiToolbarButtonBehaviour.Default)
                output.WriteAttribute("data-behaviour", ((int)Behaviour).ToString());

            if (!String.IsNullOrEmpty(PostDataArea))
                output.WriteAttribute("data-postDataArea", PostDataArea);

            if (PostDataMode != PostBackData.None)
                output.WriteAttribute("data-postDataMode", Enum.GetName(typeof(PostBackData), PostDataMode));

            // The boolean checks are written only when true, so their attribute value is always
            // True.
            if (CheckPageValid)
                output.WriteAttribute("data-checkPageValid", CheckPageValid.ToString());

            if (CheckTrackDirty)
                output.WriteAttribute("data-checkTrackDirty", CheckTrackDirty.ToString());

            // Writes the id (RenderClientID is true from the constructor unless changed), the edit
            // mode marker and the class, including any btnIcon added above.
            WriteCommonHtmlAttributes(output);
            output.Write(">");

            if (ButtonImage != WebImageTypes.None)
            {
                output.WriteBeginTag("span");
                String iconClass = " ico ico-";
                // Size16 gives the class " ico ico-16", Size24 gives " ico ico-24", and every
                // other size gives " ico ico-32".
                if (ButtonImageSize == WebImageSize.Size16)
                    iconClass += "16";
                else if (ButtonImageSize == WebImageSize.Size24)
                    iconClass += "24";
                else
                    iconClass += "32";
                output.WriteAttribute("class", iconClass);

                // The background image is set only when the image type has a path and that path
                // yields a name for the chosen size.
                WebImagePath imagePath = WebImages.getImagePath(ButtonImage);
                if (imagePath != null)
                {
                    String imageName = imagePath.getFullImageName(ButtonImageSize);
                    if (!String.IsNullOrEmpty(imageName))
                        output.WriteAttribute("style", String.Format("background-image: url({0})", imageName));
                }
                output.Write(">");
                output.WriteEndTag("span");
            }

            // Text is written only in ImageAndText mode; ImageOnly buttons show their text through
            // the title attribute.
            if (ImageAndText == ImageAndTextRelation.ImageAndText)
                output.Write(HttpUtility.HtmlEncode(Text));

            output.WriteEndTag("button");
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoSerializableData(_model, this);
        }

        /// <summary>
        /// ImageAndText is 0, so it is the value of an unset ImageAndText property.
        /// </summary>
        public enum ImageAndTextRelation
        {
            ImageAndText = 0,
            ImageOnly = 1,
        }
    }
}
