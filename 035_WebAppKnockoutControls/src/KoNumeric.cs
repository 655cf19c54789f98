/*
 * Renders a numeric input whose client-side value and formatting come from Knockout bindings keyed
 * by the model's composite key. EhFaktor, EhText, MinValue and MaxValue are kept on the model,
 * while DecimalDigits and HideSeperator are kept on the control. On serialization, setEinheit may
 * first replace the factor, digit count and text with values from the model data. The stored value
 * is then divided by the factor and sent together with the formatting options and the current
 * culture's separators. Because of this, setEinheit has to run before the division.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using Midetec.Core;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
	[DefaultProperty("Text"), ToolboxData("<{0}:KoNumeric runat=server></{0}:KoNumeric>")]
	public class KoNumeric : KoBaseControl<NumericModel, KoNumericValidator>, INCSSRendering, IWebAppControlModelView
	{
	    /// <summary>
	    /// Digits shown after the decimal separator. setEinheit may overwrite this with
	    /// ModelData.EhStellen during serialization.
	    /// </summary>
	    private int _decimalDigits = 2;

	    public enum InputType { Text, Hidden }

        public enum RequestOn { ModelChanged, InputChanged }

	    [Bindable(true), DefaultValue(InputType.Text), Category("KoTextBox")]
        public InputType InputTextType { get; set; }

        [Bindable(true), DefaultValue(false), Category("KoTextBox")]
        public RequestOn SendRequestOn { get; set; }

        [Bindable(true), DefaultValue(2), Category("Appearance")]
	    public int DecimalDigits
	    {
	        get { return _decimalDigits; }
	        set { _decimalDigits = value; }
	    }

        [Bindable(true), DefaultValue(false), Category("Appearance")]
        public bool HideSeperator { get; set; }
        
        [Bindable(true), DefaultValue(1), Category("Appearance")]
        public decimal EhFaktor
        {
            get { return _model.EhFaktor; }
            set { _model.EhFaktor = value; }
        }

        [Bindable(true), DefaultValue(""), Category("Appearance")]
        public string EhText { get { return _model.EhText; }
            set { _model.EhText = value; }
        }

        [Bindable(true), DefaultValue(null), Category("Appearance")]
        public decimal? MinValue
	    {
	        get { return _model.MinValue; }
	        set { _model.MinValue = value; }
	    }

        [Bindable(true), DefaultValue(null), Category("Appearance")]
        public decimal? MaxValue
        {
            get { return _model.MaxValue; }
            set { _model.MaxValue = value; }
        }

        [Bindable(true), Category("Nutri"), DefaultValue(null)]
        public string DataEhFaktor
        {
            get { return ModelData.DataEhFaktor; }
            set { ModelData.DataEhFaktor = value; }
        }

        [Bindable(true), Category("Nutri"), DefaultValue(null)]
        public string DataEhText
        {
            get { return ModelData.DataEhText; }
            set { ModelData.DataEhText = value; }
        }

        [Bindable(true), Category("Nutri"), DefaultValue(null)]
        public string DataEhStellen
        {
            get { return ModelData.DataEhStellen; }
            set { ModelData.DataEhStellen = value; }
        }

        public KoNumeric() : base(ControlViewType.NumericTextBox)
		{
        }


        public decimal Value
        {
            get
            {
                // Reads the raw stored value, not divided by EhFaktor. Convert.ToDecimal returns
                // zero for null, and a value it cannot convert, such as DBNull or a non-numeric
                // string, throws; the catch reports that as zero too.
                try
                {
                    return Convert.ToDecimal(ModelData.Value);
                }
                catch (Exception)
                {
                    return decimal.Zero;
                }
            }
            set
            {
                ModelData.Value = value;
            }
        }

        protected override void doRender(HtmlTextWriter output)
		{
			output.WriteBeginTag("input");
            var type = "text";
            if (InputTextType == InputType.Hidden)
            {
                type = "hidden";
            }
            output.WriteAttribute("type", type);

            string commandKey = ModelData.CompositeKey;
            // The numeric binding targets the nval member of the model under commandKey, and the
            // appended numericOptions refers to the nOpt member under the same key.
            StringBuilder dataBindings = GetStandardDataBindings("numeric", commandKey, "nval", false, true);
            dataBindings.AppendFormat(", numericOptions: {0}.nOpt ", commandKey);
            output.WriteAttribute("data-bind", dataBindings.ToString());

            WriteCommonHtmlAttributes(output);
			output.Write("/>");
		}

		public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
		{
            // Runs first so that the division below uses a factor taken from the model data
            // whenever one applies.
            setEinheit();
		    decimal? koValue;

            // Null, DBNull and values whose string form is empty all serialize as null. Anything
            // else is converted and divided; for example, a stored 1500 with EhFaktor 1000 gives
            // 1.5.
            if (_model.Value != null && _model.Value != DBNull.Value && _model.Value.ToString() != "")
            {
                koValue = Convert.ToDecimal(_model.Value) / EhFaktor;
            }
		    else
		    {
                koValue = null;
		    }

		    // Separators come from the culture of the thread handling this request, so the client
		    // formats numbers the way this request's culture does.
		    var decSep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var grpSep = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator;
            return new KoJsonSerializableNumericData(_model, this, koValue, EhFaktor, EhText, DecimalDigits, MinValue, MaxValue, HideSeperator, grpSep, decSep);
		}

        private void setEinheit()
        {
            // The factor is copied only when the switch is set and the model factor is above zero,
            // so this step never hands a zero divisor to CreateSerializableData.
            if (!string.IsNullOrEmpty(DataEhFaktor) && ModelData.EhFaktor.IsNotNull() && ModelData.EhFaktor > decimal.Zero)
            {
                EhFaktor = ModelData.EhFaktor;
            }

            // Zero digits are accepted here, unlike a zero factor, so a model can switch the
            // display to whole numbers.
            if (!string.IsNullOrEmpty(DataEhStellen) && ModelData.EhStellen.IsNotNull() && ModelData.EhStellen >= 0)
            {
                DecimalDigits = ModelData.EhStellen;
            }

            if (!string.IsNullOrEmpty(DataEhText) && !string.IsNullOrEmpty(ModelData.EhText))
            {
                EhText = ModelData.EhText;
            }
        }
	}
}
