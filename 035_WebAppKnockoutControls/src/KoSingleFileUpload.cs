/*
 * Renders a text input, wrapped in nested div elements, that Knockout's value binding ties to the
 * model's val. It also registers the Dropzone script for client code. Text and Value read and
 * write the same model value. FileTypes is not rendered; it reaches the client only through the
 * serialized data.
 */
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls
{
    [DefaultProperty("Text"), ToolboxData("<{0}:KoSingleFileUpload runat=server></{0}:KoSingleFileUpload>")]
    public class KoSingleFileUpload : KoBaseControl<SingleValue, KoValidator>, INCSSRendering, IWebAppControlModelView
    {
        public KoSingleFileUpload() : base(ControlViewType.SingleFileUpload)
        {
        }

        /// <summary>
        /// Adds the Dropzone script to the page's form scripts before the base init runs.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            PageScriptStorage.registerFormScripts(ResolveUrl("~/Scripts/dropzone/dropzone.js"));

            base.OnInit(e);
        }

        public string Text
        {
            get
            {
                // Text and Value return null for a null model value and the value's string form
                // otherwise, so DBNull comes back as an empty string.
                if (ModelData.Value != null)
                {
                    return ModelData.Value.ToString();
                }

                return null;
            }

            set
            {
                ModelData.Value = value;
            }
        }

        public string Value
        {
            get
            {
                if (ModelData.Value != null)
                {
                    return ModelData.Value.ToString();
                }

                return null;
            }
            set
            {
                ModelData.Value = value;
            }
        }

        /// <summary>
        /// Passed unchanged to the serializer; it stays null when never set.
        /// </summary>
        public string FileTypes { get; set; }


        protected override void doRender(HtmlTextWriter output)
        {
            Page aspWeb = Page;

            output.WriteBeginTag("div"); // <div>
            output.WriteAttribute("class", string.IsNullOrEmpty(CssClass) ? CssClass + " SingleFileUpload" : "");
            output.Write(">");

            {
                output.WriteBeginTag("div"); // <div>
                output.WriteAttribute("class", "Inhalt InhaltLeft");
                output.Write(">");

                output.WriteBeginTag("div"); // <div>
                output.WriteAttribute("class", "SingleFileUpload");
                output.Write(">");


            {
                output.WriteBeginTag("input");
                output.WriteAttribute("type", "text");

                string commandKey = ModelData.CompositeKey;
                // The value binding targets the same key's val that Text and Value reach on the
                // server.
                StringBuilder dataBindings = GetStandardDataBindings("value", commandKey, "val", true, false);
                output.WriteAttribute("data-bind", dataBindings.ToString());

                output.WriteAttribute("id", ClientID);

                if (!string.IsNullOrWhiteSpace(CssClass))
                    output.WriteAttribute("class", CssClass);

                output.Write(">");

                // The text goes into the element body HTML-encoded, after an input tag that is
                // not self-closed; the value shown comes from the binding.
                output.Write(HttpUtility.HtmlEncode(Text));
                output.WriteEndTag("input");
                output.WriteEndTag("div"); // </div>
            }
            output.WriteEndTag("div"); // </div>
            }

            output.WriteEndTag("div"); // </div>
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // Adds FileTypes to the serialized model data.
            return new KoJsonSerializableSingleFileupload(_model, this, FileTypes);
        }
    }
}
