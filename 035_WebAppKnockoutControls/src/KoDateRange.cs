/*
 * Renders a date-range text input that a client-side daterangepicker plugin turns into a range
 * picker, plus a clear button and, when validation requires it, an error span. DateFrom and DateTo
 * wrap the model's dates, treat MinValue and dates before 1753 as empty, and let an empty end date
 * read back as the start date. doRender first reads the shared per-language metadata through
 * getMetaDaten, builds the picker options as JSON text and registers a document-ready script. It
 * then writes the input, whose displayed value is derived from the two dates and stored on the
 * model before the data-bind is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Control der Art "datum von bis" / DatumVon
    /// </summary>
    [ToolboxData("<{0}:KoDateRange runat=server></{0}:KoDateRange>")]
    [DefaultProperty("Text")]
    public class KoDateRange : KoBaseControl<DateRangeModel, KoDateValidator>, INCSSRendering, IWebAppControlModelView
    {
        public KoDateRange() : base(ControlViewType.KoDateVonBis)
        {
            RenderClientID = true;
        }

        /// <summary>
        /// Datum "VON"
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? DateFrom
        {
            // Both the exact MinValue and anything earlier than the 1753 cutoff read as null. A
            // null model value fails both comparisons and is returned as null.
            get
            {
                var d = ModelData.DateFrom;
                if (d == DateTime.MinValue || d < new DateTime(1753, 1, 1))
                {
                    return null;
                }

                return d;
            }
            set
            {
                // MinValue is stored as null, so this setter never puts MinValue into the model.
                if (value == null || value == DateTime.MinValue)
                {
                    ModelData.DateFrom = null;
                    return;
                }
                ModelData.DateFrom = value;
            }
        }

        /// <summary>
        /// Datum "BIS"
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? DateTo
        {
            get
            {
                if (ModelData.DateTo == DateTime.MinValue || ModelData.DateTo < new DateTime(1753, 1, 1))
                {
                    return null;
                }

                // An open end falls back to the start date, so a range with only DateFrom set
                // reads as a single day: DateFrom D with no DateTo gives DateTo D. The MinValue
                // and 1753 checks above run first and still return null.
                if (ModelData.DateTo == null)
                {
                    if (DateFrom != null)
                    {
                        return DateFrom;
                    }
                }

                return ModelData.DateTo; 
            }
            set
            {
                if (value == null || value == DateTime.MinValue)
                {
                    ModelData.DateTo = null;
                    return;
                }
                ModelData.DateTo = value;
            }
        }

        /// <summary>
        /// Datenattribut für das Datum "BIS"
        /// </summary>
        [Bindable(true)]
        [Category("KoControls")]
        [DefaultValue(null)]
        public string DataAttributeDateTo
        {
            get { return ModelData.DataAttributeDateTo; }
            set { ModelData.DataAttributeDateTo = value; }
        }

        /// <summary>
        /// Liste der Sprachen in denen ein Meta-Eintrag zum DateRangePicker vorhanden ist und ob diese Sprache Projekt/Systemweit aktiv ist und zeigen soll/darf (==true oder false)
        /// </summary>
        public static Dictionary<string, Tuple<bool, List<Tuple<string, string, string>>, Dictionary<string, string>>> RangeMetaDaten = new Dictionary<string, Tuple<bool, List<Tuple<string, string, string>>, Dictionary<string, string>>>();

        /// <summary>
        /// Liefert das MetaDatum der aktuellen Sprache, sonst der ersten aktiven Sprache, sonst EN-GB oder den ersten Eintrag.
        /// </summary>
        /// <returns>Tuple(Aktiviert [JA/NEIN], Liste von (Beschriftung,DateFrom,DateTo), Zusatztext-Eigenschaften )</returns>
        private static Tuple<bool, List<Tuple<string, string, string>>, Dictionary<string, string>> getMetaDaten()
        {
            // Keys are compared in upper case, so culture de-DE is looked up as DE-DE. The
            // dictionary uses the default case-sensitive comparer, so only upper-case keys give a
            // direct hit.
            var currentLanguage = Thread.CurrentThread.CurrentCulture.Name.ToUpper();

            if (RangeMetaDaten.ContainsKey(currentLanguage))
            {
                return RangeMetaDaten[currentLanguage];
            }

            //Fallback: erste aktive Sprache
            if (RangeMetaDaten.Any(d => d.Value.Item1))
            {
                // Item1 is the active flag; the first active entry in the dictionary's enumeration
                // order is returned.
                return RangeMetaDaten.Where(d => d.Value.Item1).Select(d => d.Value).First();
            }

            //Letztes Mittel: EN-GB, sonst der erste Eintrag
            if (RangeMetaDaten.ContainsKey("EN-GB"))
                return RangeMetaDaten["EN-GB"];

            // Reached only when no entry matches the culture, none is active and EN-GB is absent.
            // An empty table yields null here and leads to the exception below.
            var z = RangeMetaDaten.Select(d => d.Value).FirstOrDefault();

            if (z == null)
                throw new Exception("RangeMetaDaten leer: ist eine ProgDefault Sprache gesetzt und wurde danach der Application Pool recycled?");

            return z;
        }

        private static string getLocalisedString(IDictionary<string, string> dictionary, string key, string defaultText)
        {
            // Missing keys fall back to the given English text. Either way the result is
            // JavaScript-string-encoded because it is placed inside double quotes in the option
            // script.
            return HttpUtility.JavaScriptStringEncode(dictionary.ContainsKey(key) ? dictionary[key] : defaultText);
        }

        protected override void doRender(HtmlTextWriter output)
        {
            //Bestimme die Culture, rendere den String für Meta, und DateRangePicker-Script
            var culture = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToLower().Replace("yyyy", "yy");
            // culture holds the short date pattern lowercased, with yyyy shortened to yy, e.g.
            // dd.MM.yyyy becomes dd.mm.yy; it is sent as dateFormat.
            var presetRanges = new System.Text.StringBuilder();
            var metaTupel = getMetaDaten();
            foreach (var preset in metaTupel.Item2) //Schleife der Tuple in den Meta-Daten
            {
                presetRanges.Append("{");
                // Each preset becomes an object with text, dateStart and dateEnd. The label is
                // quoted, but Item2 and Item3 are inserted unquoted, so they reach the browser as
                // script expressions rather than strings.
                presetRanges.Append(string.Format("\"text\": \"{0}\", \"dateStart\": {1}, \"dateEnd\": {2}", preset.Item1, preset.Item2, preset.Item3));
                presetRanges.Append("},");
            }
            // Every preset leaves a trailing comma, which TrimEnd removes; with no presets the
            // array body is empty.
            var presetRangesAsCSV = presetRanges.ToString().TrimEnd(",".ToCharArray());
            var presets = new System.Text.StringBuilder();
            // The first brace pair closes right after dateRange. When this text is inserted after
            // "presets":, only dateRange ends up inside the presets object, and the remaining five
            // keys become top-level options beside dateFormat and presetRanges.
            presets.Append("{");
            presets.Append(string.Format("\"dateRange\":\"{0}\"", getLocalisedString(metaTupel.Item3, "DateRange", "Date Range")));
            presets.Append("},");
            presets.Append(string.Format("\"rangeStartTitle\":\"{0}\",", getLocalisedString(metaTupel.Item3, "RangeStartTitle", "Start date")));
            presets.Append(string.Format("\"rangeEndTitle\":\"{0}\",", getLocalisedString(metaTupel.Item3, "RangeEndTitle", "End date")));
            presets.Append(string.Format("\"nextLinkText\":\"{0}\",", getLocalisedString(metaTupel.Item3, "NextLinkText", "Next")));
            presets.Append(string.Format("\"prevLinkText\":\"{0}\",", getLocalisedString(metaTupel.Item3, "PrevLinkText", "Prev")));
            presets.Append(string.Format("\"doneButtonText\":\"{0}\"", getLocalisedString(metaTupel.Item3, "DoneButtonText", "Done")));

            var sDateRangePickerOptions = "{" + string.Format("\"dateFormat\" : \"{0}\",\"presetRanges\":[{1}],\"presets\":{2}"
                                                , culture, presetRangesAsCSV, presets) + "}";
            // The plugin is attached by ClientID, while the client-side list of rendered special
            // controls receives the server-side ID.
            var sScript = string.Format("$('#{0}').daterangepicker({1});", this.ClientID, sDateRangePickerOptions);
            sScript = sScript + string.Format("MidetecKo.SpecialControlsRendered.push('{0}');", this.ID);
            // Wrapping the script in document ready makes it run only after the input written
            // below exists in the page.
            PageScriptStorage.registerScript("$(document).ready(function(){" + sScript + "});"); //Scripting zum Seitenrendering hinzufügen

            output.WriteBeginTag("input");
            output.WriteAttribute("autocomplete", "off");
            output.WriteAttribute("type", "text");
            checkClassAdded("dateRangePicker");
            WriteCommonHtmlAttributes(output);
            var CompositeKey = ModelData.CompositeKey;
            var value = "";
            // The displayed value is 'D1 - D2', or just D1 when both days print the same or DateTo
            // reads back as DateFrom. With no DateFrom the value stays empty even if DateTo is
            // set.
            if (DateFrom.HasValue)
            {
                var df = DateFrom.Value.ToShortDateString();
                value += df;
                if (DateTo.HasValue)
                {
                    var dt = DateTo.Value.ToShortDateString();
                    if (df != dt)
                    {
                        value += " - " + dt;
                    }
                }
            }
            // The value is stored on the model before GetStandardDataBindings builds the value
            // binding for CompositeKey.
            ModelData.Value = value;
            var s = GetStandardDataBindings("value", CompositeKey, "val", true, false, true);

            output.WriteAttribute("data-bind", s.ToString());
            WriteCommonHtmlAttributes(output);
            output.Write("/>");


            output.WriteBeginTag("button");
            output.WriteAttribute("type", "button");
            // The clear button's id is ClientID plus 'btnClear'. clickBubble: false keeps the
            // click from reaching parent handlers, and the button is enabled through the .e member
            // of the model entry.
            output.WriteAttribute("id", this.ClientID + "btnClear");
            output.WriteAttribute("data-bind", "click: Midetec.UI.resetDateRangePicker, clickBubble: false, enable: " + CompositeKey + ".e");
            output.WriteAttribute("class", "btnDateRangeClear");
            output.Write(">");
            output.WriteBeginTag("span");

            var css = "ico ico-16";
            output.WriteAttribute("class", css);
            // The icon gets an inline background image only when an image path and a non-empty
            // 16x16 file name are found; otherwise the span carries just the ico classes.
            WebImagePath iPath = WebImages.getImagePath(WebImageTypes.ICO_PublicDelete_General);
            if (iPath != null)
            {
                var image = iPath.getFullImageName(WebImageSize.ico16x16);
                if (!String.IsNullOrEmpty(image))
                {
                    output.WriteAttribute("style", string.Format("background-image: url({0})", image));
                }

            }
            output.Write(">");
            output.WriteEndTag("span");




            output.WriteEndTag("button");

            // With a Required validator, this span is visible while the model entry reports no
            // entered date and shows the Knockout Validation required-rule message.
            if (Validation != null && Validation.Required)
            {
                output.WriteBeginTag("span");
                output.WriteAttribute("class", "validationErrorMessage");

                output.WriteAttribute("data-bind", "visible: !" + CompositeKey + ".dateIsEntered(), text: ko.validation.rules.required.message");
                output.Write(">");
                output.WriteEndTag("span");
            }
        }
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // DateTo here is the property value, so an open end is serialised as the start date.
            return new KoJsonSerializableDateRangeData(_model, this, DateFrom, DateTo);
        }
    }
}
