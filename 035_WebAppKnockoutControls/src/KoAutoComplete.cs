/*
 * Renders a text input whose Knockout data-bind adds an autocomplete binding on top of the
 * standard visible, enable and value bindings of the model's composite key. The control serializes
 * through the JSON value serializer.
 */
using System;
using System.Text;
using System.Web.UI;
using WebApp.ControlModel.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    public class KoAutoComplete : KoTextBox
    {
        protected override void doRender(HtmlTextWriter output)
        {
            output.WriteBeginTag("input");
            output.WriteAttribute("type", "text");
            output.WriteAttribute("autocomplete", "off");

            String compositeKey = ModelData.CompositeKey;

            System.Text.StringBuilder sb = GetStandardDataBindings("value", compositeKey);
            // Doubled braces emit literal ones, so for key c1 the suffix reads ko_autocomplete: {
            // source: c1Values, select: c1 }.
            sb.AppendFormat(", ko_autocomplete: {{ source: {0}Values, select: {0} }}", compositeKey);
            output.WriteAttribute("data-bind", sb.ToString());

            RenderEditModeAttributes(output);
            output.Write("/>");
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoJsonSerializableValueData(_model, this);
        }
    }
}
