/*
 * Renders one radio input with the fixed value 1, tied by Knockout's checked binding to the
 * model's val. Value maps a chosen sentinel integer to a null model value and back, so callers can
 * work with a plain int while the model holds null.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    [DefaultProperty("Text"), ToolboxData("<{0}:KoRadioButtons runat=server></{0}:KoRadioButtons>")]
    public class KoRadioButtons : KoBaseControl<SingleValue, KoValidator>, INCSSRendering, IWebAppControlModelView
    {
        public KoRadioButtons() : base(ControlViewType.RadioButton)
        {
        }

        public string Text
        {
            get { return ModelData.Text; }
            set { ModelData.Text = value; }
        }

        /// <summary>
        /// Sentinel meaning no selection; it is -1 unless set otherwise.
        /// </summary>
        private int _nullValue = -1;
        [DefaultValue(0)]
        public int NullValue
        {
            get { return _nullValue; }
            set { _nullValue = value; }
        }
        
        public int Value
        {
            get 
            { 
                // Null and DBNull both read back as the sentinel. For example, with NullValue -1
                // an empty model yields -1.
                if (ModelData.Value == null || ModelData.Value == DBNull.Value)
                {
                    return _nullValue;
                }

                // Unboxing needs the stored object to be a boxed int. Any other type, such as a
                // long or a string, throws InvalidCastException.
                return (int)ModelData.Value; 
            }

            set
            {
                // Writing the sentinel clears the model to null instead of storing it, so the
                // sentinel number never reaches the model.
                if (value == _nullValue)
                {
                    ModelData.Value = null;
                    return;
                }

                ModelData.Value = value;
            }
        }

        protected override void doRender(HtmlTextWriter output)
        {
            output.WriteBeginTag("input");
            output.WriteAttribute("type", "radio");
            output.WriteAttribute("value", "1");

            string commandKey = ModelData.CompositeKey;
            StringBuilder dataBindings = GetStandardDataBindings("checked", commandKey, "val", true, false);
            output.WriteAttribute("data-bind", dataBindings.ToString());

            RenderEditModeAttributes(output);
            output.Write("/>");
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoJsonSerializableValueData(_model, this);
        }
    }
}
