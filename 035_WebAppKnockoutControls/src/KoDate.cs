/*
 * Renders a date, time or date-and-time picker backed by a DateTimeModel, with each public
 * property reading and writing straight through to the model. doRender has two paths. In TEXT mode
 * it writes a plain span holding the formatted value. Otherwise it writes one text input for each
 * flag set in DateTimeModus, each with a Knockout data-bind for the model entry under
 * CompositeKey, and wraps them in a div when the mode is exactly DateAndTime.
 * CreateSerializableData hands the model, Date, Time and the mode to the JSON serializer for the
 * client.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// DatePicker.
    /// </summary>
    [ToolboxData("<{0}:KoDate runat=server></{0}:KoDate>")]
    [DefaultProperty("Text")]
    public class KoDate : KoBaseControl<DateTimeModel, KoDateValidator>, INCSSRendering, IWebAppControlModelView
    {
        public KoDate() : base(ControlViewType.KoDate)
        {
            // The constructor picks Knockout rendering, so the TEXT branch of doRender runs only
            // if RenderMode is changed after construction.
            RenderMode = RenderModeEnum.KO;
        }

        [DefaultValue(DatePickerMode.Date)]
        public DatePickerMode DateTimeModus
        {
            get { return _model.DateTimeModus; }
            set { _model.DateTimeModus = value; }
        }

        /// <summary>
        /// KontrolleBisZeit and TimeAttribute both read and write the same model field, so setting
        /// either one changes both.
        /// </summary>
        public string KontrolleBisZeit
        {
            get { return _model.TimeAttribute; }
            set { _model.TimeAttribute = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? Date
        {
            get { return _model.Date; }
            set { _model.Date = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? Time
        {
            get { return _model.Time; }
            set { _model.Time = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? DateAndTime
        {
            get { return _model.DateAndTime; }
            set { _model.DateAndTime = value; }
        }
   
        public string TimeAttribute
        {
            get { return _model.TimeAttribute; }
            set { _model.TimeAttribute = value; }
        }

        [Bindable(true)]
        [DefaultValue(false)]
        [Category("KoControls")]
        public bool AutoRequestDelayed
        {
            get { return ModelData.AutoRequestDelayed; }
            set { ModelData.AutoRequestDelayed = value; }
        }

        protected override void doRender(HtmlTextWriter output)
        {
            var CompositeKey = ModelData.CompositeKey;

            if (RenderMode == RenderModeEnum.TEXT)
            {
                output.WriteBeginTag("span");
                output.Write(">");

                // s stays empty when neither Date nor DateAndTime has a value, which gives an
                // empty span. Date wins when both are set. The {0:g} format gives the culture's
                // short date plus short time; in other modes only the short date is shown.
                var s = "";
                if (Date.HasValue)
                {               
                    if (DateTimeModus == DatePickerMode.DateAndTime)
                    {
                        s = string.Format("{0:g}", Date.Value);
                    }
                    else
                    {
                        s = Date.Value.ToShortDateString();
                    }
                }
                else if (DateAndTime.HasValue)
                {
                    if (DateTimeModus == DatePickerMode.DateAndTime)
                    {
                        s = string.Format("{0:g}", DateAndTime.Value);
                    }
                    else
                    {
                        s = DateAndTime.Value.ToShortDateString();
                    }
                }
                // The text is HTML-encoded because it is written as element content.
                output.Write(System.Web.HttpUtility.HtmlEncode(s));
                output.WriteEndTag("span");
                return;
            }

            // The div wrapper is written only when the mode equals DateAndTime exactly, while the
            // inputs below test single flags. The closing tag at the end uses the same exact test
            // so the markup stays balanced.
            if (DateTimeModus == DatePickerMode.DateAndTime)
            {
                output.WriteBeginTag("div");
                output.WriteAttribute("class", "datetime");
                output.Write(">");
            }
            if (DateTimeModus.HasFlag(DatePickerMode.Date))
            {
                output.WriteBeginTag("input");
                output.WriteAttribute("autocomplete", "off");
                output.WriteAttribute("type", "text");
                var s = GetStandardDataBindings("datepicker", CompositeKey, "val", true, false, true);
                output.WriteAttribute("data-bind", s.ToString());

  
                    // The ' date' class is appended with a leading space unless it is already
                    // present, e.g. CssClass 'wide' becomes 'wide date' and a null CssClass
                    // becomes ' date'.
                    var cssClass = CssClass ?? string.Empty;
                    if (!cssClass.Contains(" date")) { cssClass += " date"; }
                    WriteCommonHtmlAttributes(output, ClientID, cssClass);
          

                output.Write("/>");
            }
            if (DateTimeModus.HasFlag(DatePickerMode.Time))
            {
                output.WriteBeginTag("input");
                output.WriteAttribute("type", "text");
                var s = GetStandardDataBindings("timepicker", CompositeKey, "time", true, false, true);
                output.WriteAttribute("data-bind", s.ToString());
                var cssClass = CssClass ?? string.Empty;
                if (!cssClass.Contains(" time")) { cssClass += " time"; }
                // When the date input is also rendered it already carries ClientID, so the time
                // input gets ClientID plus '_time' to keep the two ids distinct.
                var id = ClientID;
                if (DateTimeModus.HasFlag(DatePickerMode.Date))
                {
                    //#1711458: JS Fehler bei zwei Gliedchen => ID-Doppelbelegung bei DateTime
                    id += "_time";
                }
                WriteCommonHtmlAttributes(output, id, cssClass);

                output.Write("/>");
            }
            if (DateTimeModus == DatePickerMode.DateAndTime)
            {

                output.WriteEndTag("div");
            }
        }




        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // Date and Time are passed as separate arguments along with the model and the mode;
            // DateAndTime is not passed as its own argument.
            return new KoJsonSerializableDate(_model, this, Date, Time, DateTimeModus);
        }
    }
}
