/*
 * Renders a button, plus a hidden dropdown list of named options, for a Knockout-bound page. Text
 * and Tooltip live on the model, and the options come from markup nested inside the control tag.
 * OnInit registers the client script file. doRender then writes a wrapper div that holds the bound
 * button, and RenderContextMenu appends the option list inside that same wrapper. When at least
 * one option exists, the button also gets a click binding.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel.Design;
using WebApp.KnockoutControls.KnockoutSerializer;
using System.Text;
using WebApp.Interfaces;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel;
using WebApp.ControlModel.Validation;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:KoButtonContext runat=server> </{0}:KoButtonContext>")]
    public class KoButtonContext : KoBaseControl<ButtonContextModel, KoValidator>, INCSSRendering, IWebAppControlModelView
    {
        /// <summary>
        /// Starts as an empty list, so a control declared without options still renders an empty
        /// menu list.
        /// </summary>
        private ContextOptionList _options = new ContextOptionList();

        public KoButtonContext() : base(ControlViewType.KoButtonContext) { }

        /// <summary>
        /// Has no field of its own: reads and writes go straight to ModelData.Text, so the text
        /// travels with the model.
        /// </summary>
        public string Text
        {
            get
            {
                return ModelData.Text;
            }
            set
            {
                ModelData.Text = value;
            }
        }

        public string Tooltip
        {
            get
            {
                return ModelData.ToolTip;
            }
            set
            {
                ModelData.ToolTip = value;
            }
        }

        /// <summary>
        /// InnerProperty means the options are declared as a nested element inside the control's
        /// markup, not as a tag attribute.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TemplateContainer(typeof(KoButtonContext))]
        [Category("KoButtonContext")]
        public ContextOptionList Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
            }
        }

        [ParseChildren(true)]
        [PersistChildren(false)]
        public class ContextOptionList : List<ContextOption>
        {
            /// <summary>
            /// Returns the first option whose OptionName equals name exactly (case-sensitive). With
            /// duplicate names, the later ones can't be reached this way. With no match, List.Find
            /// yields the default value of ContextOption.
            /// </summary>
            public ContextOption this[string name]
            {
                get
                {
                    var option = this.Find(item =>
                    {
                        return (item.OptionName == name);
                    });

                    return
                    (option);
                }
            }
        }

        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(WebImageTypes.None)]
        public WebImageTypes ButtonImage { get; set; }

        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(WebImageSize.SMALL_16)]
        public WebImageSize ButtonImageSize { get; set; }

        public enum ImageAndTextRelation
        {
            ImageAndText,
            ImageOnly
        }

        /// <summary>
        /// ImageOnly only suppresses the encoded Text inside the text span. The span itself is
        /// still written, empty.
        /// </summary>
        [DefaultValue(ImageAndTextRelation.ImageAndText)]
        public ImageAndTextRelation ImageAndText { get; set; }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoSerializableData(_model, (IWebAppControlModelView)this);
        }

        protected override void OnInit(EventArgs e)
        {
            // Calls base.OnInit first. The script path is resolved against the application root,
            // so it works from pages in any folder.
            base.OnInit(e);
            // Register scripts
            WebApp.WebPageFramework.PageScriptStorage.registerFormScripts(this.ResolveUrl("~/Scripts/controls/KoButtonContext.js"));
        }

        protected override void doRender(HtmlTextWriter output)
        {
            output.WriteBeginTag("div");
            output.WriteAttribute("class", "btn-context");
            output.WriteAttribute("id", this.ClientID);
            // WriteBeginTag leaves the tag open, so attributes must be written before the closing
            // ">" below.
            this.WriteCommonHtmlAttributes(output);
            output.Write(">");

            output.WriteBeginTag("button");
            output.WriteAttribute("type", "button");
            output.WriteAttribute("class", "btn-context__button");

            var key = ModelData.CompositeKey;
            // Produces the Knockout binding text for a "value" binding on this control's model
            // key.
            StringBuilder dataBindings = GetStandardDataBindings("value",key,"val",true,false,true);

            if (Options != null && Options.Count > 0)
            {
                // Inserting at position 0 puts "click: KoButtonContext.showOptions, " ahead of the
                // standard bindings. With zero options, the button gets no click binding, although
                // the empty menu is still rendered.
                dataBindings.Insert(0, "click: KoButtonContext.showOptions, ");
            }

            output.WriteAttribute("data-bind", dataBindings.ToString());
            this.WriteCommonHtmlAttributes(output);
            output.Write(">");

            output.WriteBeginTag("span");
            output.WriteAttribute("class", "btn-context__text");
            output.Write(">");
            if (ImageAndText == ImageAndTextRelation.ImageAndText)
            {
                // Text is HtmlEncoded here, so markup in the model's text shows as literal
                // characters.
                output.Write(HttpUtility.HtmlEncode(Text));
            }
            output.WriteEndTag("span");

            output.WriteBeginTag("span");
            output.WriteAttribute("class", "btn-context__icon");
            output.WriteAttribute("cssClass", CssClass);
            output.Write(">");
            output.WriteEndTag("span");
            output.WriteEndTag("button");
            RenderContextMenu(output);
            output.WriteEndTag("div");
        }

        private void RenderContextMenu(HtmlTextWriter output)
        {
            output.WriteBeginTag("div");
            // The menu id is ClientID followed directly by "contextmenu", with no separator:
            // ClientID "btnCtx1" gives "btnCtx1contextmenu".
            output.WriteAttribute("id", this.ClientID + "contextmenu");
            output.WriteAttribute("class", "js-btn-context drp-list btn-context__dropdown");
            // The menu starts hidden with an inline style, so it stays invisible until client code
            // changes that style.
            output.WriteAttribute("style", "display:none;");
            output.Write(">");

            output.WriteBeginTag("ul");
            output.WriteAttribute("class", "drp-list__list");
            output.Write(">");

            foreach (ContextOption contextOption in Options)
            {
                output.WriteBeginTag("li");
                // Each list item carries its option's name, command and key as data- attributes
                // for client-side handling.
                output.WriteAttribute("data-optionname", contextOption.OptionName);
                output.WriteAttribute("data-command", contextOption.Command);
                output.WriteAttribute("data-key", contextOption.Key);
                output.Write(">");

                output.WriteBeginTag("span");
                output.Write(">");
                // Only the visible option text is HtmlEncoded here.
                output.Write(HttpUtility.HtmlEncode(contextOption.Text));
                output.WriteEndTag("span");

                output.WriteEndTag("li");
            }

            output.WriteEndTag("ul");

            output.WriteEndTag("div");
        }
    }
}
