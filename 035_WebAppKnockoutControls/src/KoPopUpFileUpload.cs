/*
 * Renders a plain button that carries, as data attributes, the command and post-back settings that
 * client script needs to act on a click. The target comes from NPage, resolved through the page
 * framework. When that lookup returns null or the control is disabled, the button is written
 * disabled and no command attributes are emitted. The framework is fetched by reflection on the
 * current HTTP handler each time it is read. Serialization sends only the model.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Web;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.Interfaces.Toolbar;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls
{
    [DefaultProperty("Text"), ToolboxData("<{0}:KoPopUpFileUpload runat=server></{0}:KoPopUpFileUpload>")]
    public class KoPopUpFileUpload : KoBaseControl<SingleValue, KoValidator>, INCSSRendering, IWebAppControlModelView
    {
        /// <summary>
        /// Location name passed to Framework.GetNext during rendering. A name that resolves to
        /// nothing disables the button.
        /// </summary>
        private string npage;

        [Bindable(true), Category("Appearance"), DefaultValue("")]
        public string NPage
        {
            get { return npage; }
            set { npage = value; }
        }

        public KoPopUpFileUpload() : base(ControlViewType.Link)
        {
            // This matches the DefaultValue attribute, so rendering writes no data-behaviour
            // attribute unless another behaviour is set.
            Behaviour = MultiToolbarButtonBehaviour.DirectServerEvent;
        }

        public string Text
        {
            get { return ModelData.Text; }
            set { ModelData.Text = value; }
        }

        [Bindable(true), Category("KoControls"), DefaultValue(typeof(PageButtonsEnum), "MaskAllButtons")]
        public PageButtonsEnum PageButtonType { get; set; }

        [Bindable(true), Category("KoControls"), DefaultValue(typeof(MultiToolbarButtonBehaviour), "DirectServerEvent")]
        public MultiToolbarButtonBehaviour Behaviour { get; set; }

        [Bindable(true), Category("KoControls"), DefaultValue("")]
        public string CommandValue { get; set; }

        [Bindable(true), Category("KoControls"), DefaultValue(null)]
        public string PostDataArea { get; set; }

        [Bindable(true), Category("KoControls"), DefaultValue(typeof(PostBackData), "None")]
        public PostBackData PostDataMode { get; set; }

        protected override void doRender(HtmlTextWriter output)
        {
            PathLocation page = Framework.GetNext(npage);
            Page aspWeb = Page;

            output.WriteBeginTag("button");
            output.WriteAttribute("type", "button");

            if (!Enabled || page == null)
            {
                output.WriteAttribute("disabled", "disabled");
            }
            else
            {
                // With MaskAllButtons, neither data-commandKey nor data-buttonKey is written. Any
                // other value writes both its integer form and its enum name.
                if (PageButtonType != PageButtonsEnum.MaskAllButtons)
                {
                    // verwende immer den integer, da die enums als eigene klasse im js existieren und so verwendet werden
                    string key = ((int)PageButtonType).ToString(CultureInfo.InvariantCulture);
                    output.WriteAttribute("data-commandKey", key);
                    output.WriteAttribute("data-buttonKey", Enum.GetName(typeof(PageButtonsEnum), PageButtonType));
                }

                // Without an explicit CommandValue, the client ID is sent, so each button still
                // carries a distinct command value.
                if (!String.IsNullOrEmpty(CommandValue))
                    output.WriteAttribute("data-commandValue", CommandValue);
                else
                {
                    output.WriteAttribute("data-commandValue", ClientID);
                }

                if (Behaviour != MultiToolbarButtonBehaviour.DirectServerEvent)
                {
                    output.WriteAttribute("data-behaviour", ((int)Behaviour).ToString()); // verwende den integer D.H. wird nicht für den ServerAdapter verwendet, wird nur für das Scripting genutzt
                }

                if (!String.IsNullOrEmpty(PostDataArea))
                {
                    output.WriteAttribute("data-postDataArea", PostDataArea);
                }

                // PostDataMode is written by enum name, unlike Behaviour and the command key,
                // which are written as integers.
                if (PostDataMode != PostBackData.None)
                {
                    output.WriteAttribute("data-postDataMode", Enum.GetName(typeof(PostBackData), PostDataMode));
                }
            }


            // The id and class are written in both the enabled and the disabled state.
            output.WriteAttribute("id", ClientID);

            if (!string.IsNullOrWhiteSpace(CssClass))
                output.WriteAttribute("class", CssClass);

            output.Write(">");
            output.Write(Text);
            output.WriteEndTag("button");
        }

        private PageFramework Framework
        {
            get
            {
                // Requires the current handler to be a Page with a public Framework property of
                // type PageFramework. Otherwise the cast throws, or the null returned by
                // GetProperty makes the GetValue call throw.
                Page page = (Page)HttpContext.Current.Handler;
                return (PageFramework)page.GetType().GetProperty("Framework").GetValue(page, null);
            }
        }

        private string GetKey(string url)
        {
            // Returns the key of the resolved location as a string, or null when the url resolves
            // to nothing.
            PathLocation p = Framework.GetNext(url);
            if (p == null)
                return null;
            else
                return p.Key.ToString();
        }
        
        private string pagePath;
        public string PagePath
        {
            get { return pagePath; }
            set
            {
                pagePath = value;
            }
        }

        /// <summary>
        /// Sends only the model; the button settings reach the client through the rendered
        /// attributes instead.
        /// </summary>
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoSerializableData(_model, this);
        }
    }
}
