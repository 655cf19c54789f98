/*
 * Renders a span holding static, HTML-encoded Text and, when a DataMember is set or ForceTextValue
 * is on, a Knockout text or html binding to the model's value. When neither is set but the UI may
 * toggle visibility, only a visibility binding is written. A trailing asterisk span can mark the
 * field as required. CreateSerializableData prepares the value before the client data is built: it
 * copies Text into an empty value when forced, sanitizes it for html binding, and picks a
 * value-carrying serializer only when something is bound.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Midetec.Core;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls {
    /// <summary>
    /// The label Web control displays a text on an ASP.NET Web page.
    /// </summary>
    [ToolboxData("<{0}:KoLabel runat=server></{0}:KoLabel>")]
    [DefaultProperty("Text")]
    [DefaultEvent("Click")]
    public class KoLabel : KoBaseControl<SingleValue, KoValidator>,INCSSRendering, IWebAppControlModelView {

        #region Properties
        private BindingType binding;

        /// <summary>
        /// Gets or sets whether the value is bound as text or as html.
        /// </summary>
        [Bindable(true)]
        [DefaultValue(BindingType.text)]
        public BindingType Binding {
            get { return this.binding; }
            set {
                binding = value; }
        }

        /// <summary>
        /// When on, the label binds and serializes a value even without a DataMember, using Text if
        /// no value is set.
        /// </summary>
        public bool ForceTextValue { get; set; }

        public string Text
        {
            get { return ModelData.Text; }
            set { ModelData.Text = value; }
        }
        /// <summary>
        /// Gets or sets the value displayed in the label
        /// </summary>
        public string TextValue {
            // Converts the model value to a string; null when there is none.
            get { return _model.Value != null ? _model.Value.ToString() : null; }
            set { ModelData.Value = (object)value; }
        }
        #endregion

        public KoLabel()
            : base(ControlViewType.KoLabel){}

        #region Protected Methods

        protected override void doRender(HtmlTextWriter output) {

            output.WriteBeginTag("span");

            WriteCommonHtmlAttributes(output);

            if (!string.IsNullOrWhiteSpace(DataMember) || ForceTextValue) {
                //--- Write Value
                StringBuilder dataBinding = null;
                string _controlModelName = _model.CompositeKey;
                // Set the span value to be bound
                if (this.Binding == BindingType.text){
                    // The span's content is bound as text, so on the client Knockout replaces the
                    // static Text written below.
                    dataBinding = this.GetStandardDataBindings("text", _controlModelName, "val");
                }
                else if (Binding == BindingType.html ){
                    dataBinding = this.GetStandardDataBindings("html", _controlModelName, "val");
                    // Html binding inserts markup; the value is sanitized in
                    // CreateSerializableData before it is sent.
                    output.WriteAttribute("class", "html-style");
                }

                if(!string.IsNullOrWhiteSpace(_model.HelpText)){
                    //Help-Popup
                    dataBinding.Append("");
                }

                output.WriteAttribute("data-bind", dataBinding.ToString());

            } else if (AllowUIsetVisible) {
                output.WriteAttribute("data-bind", getVisualBinding());
            }

            output.Write(">");

            if (!string.IsNullOrEmpty(Text)){
                // Text is encoded, then the encoded form of exactly "<br/>" is turned back, so
                // only that tag survives. For example "a<br/>b<i>" becomes "a<br/>b&lt;i&gt;".
                output.Write(HttpUtility.HtmlEncode(Text).Replace("&lt;br/&gt;", "<br/>"));
            }


            if (ShowValidationRequiredAsterix) {
                output.WriteBeginTag("span");
                output.WriteAttribute("class", "validationLabelElement");
                output.Write(">");
                output.Write("&nbsp;*");
                output.WriteEndTag("span");
            }

            output.WriteEndTag("span");

        }

        public bool ShowValidationRequiredAsterix { get; set; }

        #endregion

        public enum BindingType{
            text,
            html
        }
        #region IKnockoutControl Members

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // Copying Text into the value keeps a forced label from showing an empty binding.
            if (ForceTextValue && _model.Value == null) {
                _model.Value = Text;
            }

            if(binding == BindingType.html)
            {
                _model.Value = HtmlUtility.SanitizeHtml(ConvertEx.ToString(_model.Value));
            }
            // Labels that are not bound get the plain data object; bound or forced ones get the
            // serializer that carries the value.
            if (string.IsNullOrWhiteSpace(DataMember) && !ForceTextValue)
                return new KoSerializableData(_model,this); 
            else
                return new KoJsonSerializableValueData(_model, this);
        }

        #endregion
    }
}
