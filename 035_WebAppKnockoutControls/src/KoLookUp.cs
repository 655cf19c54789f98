/*
 * Renders a lookup field as a hidden key input plus a visible text box, with an optional delete
 * button and an optional lookup button. Both inputs bind under ModelData.CompositeKey: the hidden
 * one to val and the text box to tval. Texteingabe and Enabled decide whether the text box is
 * fixed read-only or locks itself once a key is present. The buttons carry data-commandKey,
 * data-buttonKey, data-commandValue and related attributes for client-side toolbar handling. The
 * lookup button is enabled only when PageName resolves to a page through the controller.
 * CreateSerializableData passes the model, the control and TextValue to the lookup serializer.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Web;
using System.Web.UI;
using Midetec.Core;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.Interfaces.Toolbar;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:KoLookUp runat=server></{0}:KoLookUp>")]
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class KoLookUp : KoBaseControl<LookUpModel, KoValidator>
    {
        /// <summary>
        /// The fields back the plain properties below. Within the shown code, pageName decides
        /// whether the lookup button is enabled, while pageKey is read only in
        /// CheckAndGetForwardUrl.
        /// </summary>
        bool allowEditText = false;
        bool _showButton;
        bool _showDeleteButton = true;
        bool sameDataStorage = true;
        bool samePersonContext = true;
        string pageKey;
        string pageName;

        /// <summary>
        /// The constructor sets the starting values for the button behaviour, the icon size and the
        /// page button type.
        /// </summary>
        public KoLookUp() :
            base(ControlViewType.KnockoutLookUp)
        {
            Behaviour = MultiToolbarButtonBehaviour.LookupModal;
            ButtonImageSize = WebImageSize.Size16;
            PageButtonType = PageButtonsEnum.Lookup;
        }
  
        [DefaultValue(false)]
        [Bindable(true)]
        [Category("KoLookUp")]
        public bool AllowEditText
        {
            get { return allowEditText; }
            set { allowEditText = value; }
        }

        [Bindable(true)]
        [DefaultValue(false)]
        [Category("KoLookUp")]
        public bool ShowButton
        {
            get { return _showButton; }
            set { _showButton = value; }
        }

        [Bindable(true)]
        [DefaultValue(false)]
        [Category("KoLookUp")]
        public bool ShowDeleteButton
        {
            get { return _showDeleteButton; }
            set { _showDeleteButton = value; }
        }

        [Bindable(true)]
        [DefaultValue(null)]
        [Category("Data")]
        public string TextAttribute
        {
            get { return _model.TextAttribute; }
            set { _model.TextAttribute = value; }
        }

        /// <summary>
        /// TextValue is hidden from the property grid and is not written into page markup. It reads
        /// and writes the model's text, which is handed to the serializer.
        /// </summary>
        [DefaultValue(null)]
        [Browsable(false)]
        [Category("Data")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TextValue
        {
            get
            {
                return _model.TextValue;
            }
            set
            {
                _model.TextValue = value;
            }
        }

        [Bindable(true)]
        [DefaultValue(true)]
        [Category("KoLookUp")]
        public bool SameDatastorage
        {
            get { return sameDataStorage; }
            set { sameDataStorage = value; }
        }

        [Bindable(true)]
        [DefaultValue(true)]
        [Category("KoLookUp")]
        public bool SamePersonContext
        {
            get { return samePersonContext; }
            set { samePersonContext = value; }
        }

        [DefaultValue(null)]
        [Bindable(true)]
        [Category("KoLookUp")]
        public string PageKey
        {
            get
            {
                return pageKey;
            }
            set
            {
                pageKey = value;
            }
        }
        [DefaultValue(null)]
        [Bindable(true)]
        [Category("KoLookUp")]
        public string PageName
        {
            get
            {
                return pageName;
            }
            set
            {
                pageName = value;
            }
        }
       
        [Bindable(true)]
        [Category("KoControls")]
        [Description("Lookup ist entweder nur Lookup oder Textbox und Lookup in einem. wenn kein Value/PK gesetzt ist, dann darf man den TextValue (der eingegeben wurde) zurückschreiben und muss den PK entfernen aus DT (wenn einer drinnen ist)")]
        [DefaultValue(null)]
        public bool Texteingabe
        {
            get;
            set;
        }
        #region LinkButton
        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(PageButtonsEnum.Null)]
        public PageButtonsEnum PageButtonType
        {
            get;
            set;
        }

        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(MultiToolbarButtonBehaviour.LookupModal)]
        public MultiToolbarButtonBehaviour Behaviour
        {
            get;
            set;
        }

        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue("")]
        public string CommandValue
        {
            get;
            set;
        }

        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(null)]
        public string PostDataArea
        {
            get;
            set;
        }

        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(PostBackData.None)]
        public PostBackData PostDataMode
        {
            get;
            set;
        }
        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(WebImageTypes.None)]
        public WebImageTypes ButtonImage
        {
            get;
            set;
        }

        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(WebImageSize.Size16)]
        public WebImageSize ButtonImageSize
        {
            get;
            set;
        }
        #endregion

        protected override void doRender(HtmlTextWriter output)
        {
            // The hidden input holding the key value sits inside a div with class dn. It has id
            // ClientID and binds value to val under the composite key.
            output.WriteBeginTag("div");
            output.Write(" class=\"dn\">");
            output.WriteBeginTag("input");
            output.WriteAttribute("type", "hidden");

            output.WriteAttribute("id", ClientID);
            string key = ModelData.CompositeKey;
            StringBuilder sb = GetStandardDataBindings("value", key, "val", true, false, true);
            output.WriteAttribute("data-bind", sb.ToString());
            WriteCommonHtmlAttributes(output);
            output.Write("/>");
            output.WriteEndTag("div");
            // The visible text box has id ClientID plus "txt" and binds textInput to tval.
            output.WriteBeginTag("input");
            output.WriteAttribute("type", "text");

            //READONLY
            var cls = string.Empty;
            // When Texteingabe is off or the control is disabled, the box is statically readonly
            // and cls stays empty. Otherwise readOnly and the valueset class are bound, so the box
            // locks as soon as val holds a non-empty value.
            if (!Texteingabe || !Enabled)
                output.WriteAttribute("readonly", "readonly");
            else
                cls =
                    string.Format(
                        ", attr: {{ 'readOnly':  {0}.val() != undefined && {0}.val() != null && {0}.val() != '' }}, css: {{ valueset: {0}.val() != undefined && {0}.val() != null && {0}.val() != ''  }}",
                        key);

            output.WriteAttribute("id", ClientID + "txt");
            sb = GetStandardDataBindings("textInput", key, "tval", true, false, true);
            output.WriteAttribute("data-bind", sb.ToString() + cls);
            string  cs = (string.IsNullOrEmpty(CssClass) ? "" : CssClass + " ") + "txtLkp";
            // An empty cls means the static readonly case, so valueset is added directly. CssClass
            // "wide" gives "wide txtLkp valueset ", and no CssClass gives "txtLkp valueset ".
            cs += cls == string.Empty ? " valueset " : string.Empty;
            output.WriteAttribute("class", cs);
            RenderEditModeAttributes(output);
            output.Write("/>");
            // The delete button requires both the model's AllowDelete and ShowDeleteButton, whose
            // field starts as true. Its enabled and visible state bind to e and v.
            if (ModelData.AllowDelete && ShowDeleteButton)
            {
                output.WriteBeginTag("button");
                output.WriteAttribute("type", "button");
                output.WriteAttribute("id", ClientID + "btn");
                output.WriteAttribute("data-bind", string.Format("enable: {0}.e, visible: {0}.v", key));
                output.WriteAttribute("class", "btnLkpDel");
                // The "d" format gives the numeric value of DeleteKo as an invariant string.
                // data-buttonKey carries the member name, and data-commandValue is this control's
                // ClientID.
                string sID = PageButtonsEnum.DeleteKo.ToString("d", CultureInfo.InvariantCulture);
                output.WriteAttribute("data-commandKey", sID);
                output.WriteAttribute("data-buttonKey", Enum.GetName(typeof(PageButtonsEnum), PageButtonsEnum.DeleteKo));
                output.WriteAttribute("data-commandValue", ClientID);
                output.WriteAttribute("title", ModelData.DeleteToolTip);
                output.WriteAttribute("data-behaviour", Convert.ToInt32(MultiToolbarButtonBehaviour.LookupModal).ToString());
                if (!string.IsNullOrEmpty(PostDataArea))
                {
                    output.WriteAttribute("data-postDataArea", PostDataArea);
                }
                if (PostDataMode != PostBackData.None)
                {
                    output.WriteAttribute("data-postDataMode", Enum.GetName(typeof(PostBackData), PostDataMode));
                }
                output.Write(">");
                output.WriteBeginTag("span");
                // The delete icon class is fixed at size 16, while the image file is chosen by
                // ButtonImageSize.
                string  bi = "ico ico-16";
                output.WriteAttribute("class", bi);
                WebImagePath    ip = WebImages.getImagePath(WebImageTypes.Delete_13000030);
                // A missing image path or an empty image name leaves the span without a background
                // style.
                if (ip != null)
                {
                    var strBackgroundImg = ip.getFullImageName(ButtonImageSize);
                    if (!string.IsNullOrEmpty(strBackgroundImg))
                    {
                        output.WriteAttribute("style", string.Format(@"background-image: url({0})", strBackgroundImg));
                    }
                }
                output.Write(">");
                output.WriteEndTag("span");
                output.WriteEndTag("button");
            }
            if (ShowButton)
            {
                output.WriteBeginTag("button");
                output.WriteAttribute("type", "button");
                output.WriteAttribute("id", ClientID + "btn");
                output.WriteAttribute("data-bind", string.Format("enable: {0}.e, visible: {0}.v", key));
                output.WriteAttribute("class", "btnLkp");
                if (ButtonImage == WebImageTypes.None)
                    output.WriteAttribute("value", "...");
               
                // The button is enabled only when PageName is set and the controller returns a
                // non-empty Guid for it. Without PageName, or with the control disabled, it is
                // rendered disabled.
                bool pageExist = false;
                if (!string.IsNullOrEmpty(pageName))
                {
                    var pageGuid = getController().GetPageKey(pageName);
                    if ((pageGuid ?? Guid.Empty) != Guid.Empty)
                        pageExist = true;
                }

                if (!Enabled || !pageExist)
                {
                    output.WriteAttribute("disabled", "disabled");
                }
                // The command attributes are written only when PageButtonType is not Null. The
                // constructor starts it at Lookup, so they appear unless it is cleared.
                if (PageButtonType != PageButtonsEnum.Null)
                {
                    string  sID = ((int)PageButtonType).ToString(CultureInfo.InvariantCulture);
                    output.WriteAttribute("data-commandKey", sID);
                    output.WriteAttribute("data-buttonKey", Enum.GetName(typeof(PageButtonsEnum), PageButtonType));
                }
                // An empty CommandValue falls back to ClientID, the same value the delete button
                // sends.
                if (!string.IsNullOrEmpty(CommandValue))
                    output.WriteAttribute("data-commandValue", CommandValue);
                else
                    output.WriteAttribute("data-commandValue", ClientID);
                
                // data-behaviour is omitted for LookupModal and written as the integer value for
                // every other behaviour. The delete button, by contrast, always writes the
                // LookupModal value.
                if (Behaviour != MultiToolbarButtonBehaviour.LookupModal)
                {
                    int     i = Convert.ToInt32(Behaviour);
                    string  s = i.ToString(CultureInfo.InvariantCulture);
                    output.WriteAttribute("data-behaviour", s);
                }
                if (!string.IsNullOrEmpty(PostDataArea))
                {
                    output.WriteAttribute("data-postDataArea", PostDataArea);
                }
                if (PostDataMode != PostBackData.None)
                {
                    output.WriteAttribute("data-postDataMode", Enum.GetName(typeof(PostBackData), PostDataMode));
                }
                output.Write(">");
                // Size16 gives "ico ico-16", Size24 gives "ico ico-24", and every other size gives
                // "ico ico-32".
                if (ButtonImage != WebImageTypes.None)
                {
                    output.WriteBeginTag("span");
                    string  bi = "ico ico-";
                    switch (ButtonImageSize)
                    {
                        case WebImageSize.Size16:
                            bi += "16";
                            break;
                        case WebImageSize.Size24:
                            bi += "24";
                            break;
                        default:
                            bi += "32";
                            break;
                    }
                    output.WriteAttribute("class", bi);
                    WebImagePath    ip = WebImages.getImagePath(ButtonImage);
                    if (ip != null)
                    {
                        var strBackgroundImg = ip.getFullImageName(ButtonImageSize);
                        if (!string.IsNullOrEmpty(strBackgroundImg))
                        {
                            output.WriteAttribute("style", string.Format(@"background-image: url({0})", strBackgroundImg));
                        }
                    }
                    output.Write(">");
                    output.WriteEndTag("span");
                }
                output.WriteEndTag("button");
            }
        }
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // The serializer receives the model, this control and the current TextValue. Url is
            // set from CheckAndGetForwardUrl.
            return new KoJsonSerializableLookupData(_model, this, TextValue) { Url = CheckAndGetForwardUrl() };
        }

        private string CheckAndGetForwardUrl()
        {
            ConvertEx.GuidFromString(pageKey);
            return "";
        }
    }
}
