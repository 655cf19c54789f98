/*
 * Renders a Knockout-bound text input whose value is held in a single-value model, or a plain
 * HTML-encoded span when the control is read-only. Text and Value both read and write the same
 * ModelData.Value, and the other settable options are stored either in ModelData or on the
 * control. doRender reads all of them to build the input's type, placeholder and data-bind
 * attributes. CreateSerializableData hands _model together with this control to a JSON value
 * serializer.
 */
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:KoTextBox runat=server></{0}:KoTextBox>")]
    [DefaultProperty("Text")]
    public class KoTextBox : KoBaseControl<SingleValue, KoTextValidator>
    {
        public enum InputType
        {
            Text,
            Hidden,
            Password
        }

        public enum RequestOn
        {
            ModelChanged, // default
            InputChanged
        }

        /// <summary>
        /// Lets derived controls pick their own view type; every instance starts with
        /// AutoRequestDelayed set to true, which is stored in ModelData.
        /// </summary>
        protected KoTextBox(ControlViewType cvt) : base(cvt)
        {
            AutoRequestDelayed = true;
        }

        /// <summary>
        /// Public parameterless constructor used by markup; it fixes the view type to
        /// EditFrameless.
        /// </summary>
        public KoTextBox() : this(ControlViewType.EditFrameless)
        {
        }

        public string Text
        {
            get
            {
                // A null model value gives null rather than an empty string, and a non-string
                // value is turned into text through ToString.
                return ModelData.Value != null ? ModelData.Value.ToString() : null;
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
                return ModelData.Value != null ? ModelData.Value.ToString() : null;
            }
            set
            {
                ModelData.Value = value;
            }
        }

        [Bindable(true)]
        [DefaultValue(null)]
        [Category(category: "KoTextBox")]
        public string DataPlaceholderText
        {
            get { return ModelData.DataPlaceholderText; }
            set { ModelData.DataPlaceholderText = value; }
        }

        [Bindable(true)]
        [DefaultValue(InputType.Text)]
        [Category(category: "KoTextBox")]
        public InputType InputTextType { get; set; }

        [Bindable(true)]
        [DefaultValue(false)]
        [Category(category: "KoTextBox")]
        public RequestOn SendRequestOn { get; set; }

        [Bindable(true)]
        [DefaultValue(false)]
        [Category(category: "KoControls")]
        public bool AutoRequestDelayed { get { return ModelData.AutoRequestDelayed; } set { ModelData.AutoRequestDelayed = value; } }
        
        protected override void doRender(HtmlTextWriter output)
        {
            // In read-only mode only the encoded text is written inside a span, with no bindings,
            // and the method returns before any input markup.
            if (RenderMode == RenderModeEnum.ReadOnly)
            {
                output.WriteBeginTag(tagName: "span");
                output.Write(s: ">");
                output.Write(HttpUtility.HtmlEncode(s: Text));
                output.WriteEndTag(tagName: "span");
                return;
            }
            output.WriteBeginTag(tagName: "input");
            // Starts from "text", so any InputType other than Hidden or Password renders as a text
            // input.
            string strType = "text";
            if (InputTextType == InputType.Hidden)
                strType = "hidden";
            else if (InputTextType == InputType.Password)
                strType = "password";
            output.WriteAttribute(name: "type", value: strType);
            string compKey = ModelData.CompositeKey;
            if (ModelData != null && !string.IsNullOrEmpty(value: ModelData.DataPlaceholderText))
            {
                output.WriteAttribute(name: "placeholder", value: ModelData.DataPlaceholderText);
            }
            // The composite key selects the model property that the textInput binding targets, and
            // the returned builder collects further binding options.
            var dataBindSb = GetStandardDataBindings(bindingType:"textInput", 
                                       compositeKey:compKey, attribute:"val");
            if (SendRequestOn == RequestOn.InputChanged)
            {
                // Makes Knockout push the value to the model after each key press instead of
                // waiting for the change event.
                dataBindSb.Append(value: ",valueUpdate: 'afterkeydown'");
            }
            output.WriteAttribute(name: "data-bind", value: dataBindSb.ToString());


            // WriteBeginTag leaves the tag open, so the remaining attributes are written here
            // before the self-closing "/>".
            WriteCommonHtmlAttributes(output: output);
            output.Write(s: "/>");
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoJsonSerializableValueData(_model: _model, view: this);
        }
    }
}
