/*
 * Renders a FullCalendar widget as an empty div plus a document-ready script that calls
 * fullCalendar on that div with the serialized options. OnInit registers the calendar scripts, its
 * stylesheet and, when getLanguage maps the user's UI language to a known code, a matching locale
 * file. doRender copies the model's events into the shared options object and turns off selecting
 * and editing when the control is disabled. It then serializes those options as a JavaScript
 * object literal into the script it registers. CalendarEvents and GetEventsJSON both read the same
 * event list held in the model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using IBusinessLayerBase.Authentication;
using Midetec.Core;
using Newtonsoft.Json;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Represents a web control that displays a calendar with events.
    /// </summary>
    [ToolboxData("<{0}:KoCalendar runat=server></{0}:KoCalendar>")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class KoCalendar : KoBaseControl<CalendarModel, KoDateValidator>,INCSSRendering, IWebAppControlModelView
    {

        #region Properties

        /// <summary>
        /// A single options instance filled from the inner markup property; doRender changes it
        /// before serializing, so changes made there also show in later reads of Options.
        /// </summary>
        private readonly KoCalendarOptions _options = new KoCalendarOptions();

        public KoCalendar() : base(ControlViewType.KoCalendar)
        {
        }

        /// <summary>
        /// Gets the options of the calendar.
        /// </summary>
        [Category("KoCalendar")]
        [PersistenceModeAttribute(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoCalendar))]
        public KoCalendarOptions Options
        {
            get { return _options; }
        }


        /// <summary>
        /// Gets the events shown in the calendar.
        /// </summary>
        [Category("KoCalendar")]
        [PersistenceModeAttribute(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoCalendar))]
        public List<KoCalendarEvent> CalendarEvents
        {
            // Returns the model's own list, so events added through this property are the ones
            // doRender serializes.
            get { return ModelData.CalendarEvents; }
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            // Order matters: fullcalendar needs moment loaded first, and a locale file extends
            // fullcalendar, so it is registered after the core script.
            PageScriptStorage.registerFormScripts(ResolveUrl(@"~/Scripts/moment.min.js"));
            PageScriptStorage.registerFormScripts(ResolveUrl(@"~/Scripts/plugins/tippy/tippy.all.min.js"));
            PageScriptStorage.registerFormScripts(ResolveUrl(@"~/Scripts/plugins/fullcalendar/fullcalendar.min.js"));

            string locale = getLanguage();
            // A null locale means no locale script is registered at all.
            if (locale != null)
            {
                PageScriptStorage.registerFormScripts(ResolveUrl(@"~/Scripts/plugins/fullcalendar/locale/" + locale + ".js"));
            }
               
            PageScriptStorage.registerFormStyles(ResolveUrl(@"~/Scripts/plugins/fullcalendar/fullcalendar.min.css"));
            base.OnInit(e);
        }

        private string getLanguage()
        {
		// Builds a lowercase culture text such as "de-at" from the ticket user's UI language and
		// uses its first two characters to pick a branch; the value must have at least two
		// characters or Substring throws.
		string uiLanguage = ((Page as IVController_All).Ticket.User as IUserLight).SpracheUI.ToString().ToLowerInvariant();
		string languageCode = uiLanguage.Substring(0, 2);
		switch (languageCode)
		{
			// Regional codes are kept only where a region-specific locale file is listed, e.g.
			// "ar-sa" stays "ar-sa" but "ar-eg" falls back to "ar".
			case "ar":
				switch (uiLanguage){
					case "ar-ma":
                        return uiLanguage;
					case "ar-sa":
                        return uiLanguage;
					case "ar-tn":
                        return uiLanguage;
					default:
                        return languageCode;
				}
			case "bg":
                return languageCode;
			case "ca":
                return languageCode;
			case "cs":
                return languageCode;
			case "da":
                return languageCode;
			case "de":
				if (uiLanguage == "de-at"){
                    return uiLanguage;
				}
                return languageCode;
			case "el":
				return languageCode;
			case "en":
				// Only these English regions return a code; any other "en" value breaks out and
				// ends in null, so no locale file is loaded.
				if (uiLanguage == "en-au" || uiLanguage == "en-ca" || uiLanguage == "en-gb" || uiLanguage == "en-ie" || uiLanguage == "en-nz"){
                    return uiLanguage;
				}
                break;
			case "es":
			case "eu":
			case "fa":
			case "fi":
                return languageCode;
			case "fr":
				if (uiLanguage == "fr-ca" || uiLanguage == "fr-ch"){
                    return uiLanguage;
				}
                return languageCode;
			case "gl":
			case "he":
			case "hi":
			case "hr":
			case "hu":
			case "id":
			case "is":
			case "it":
			case "ja":
			case "ko":
			case "lb":
			case "lt":
			case "lv":
			case "nb":
			case "nl":
			case "pl":
                return languageCode;
			case "pt":
				if (uiLanguage == "pt-br"){
                    return uiLanguage;
				}
                return languageCode;
			case "ro":
			case "ru":
			case "sk":
			case "sl":
                return languageCode;
			case "sr":
				if (uiLanguage == "sr-cyrl"){
                    return uiLanguage;
				}
                return languageCode;
			case "sv":
			case "th":
			case "tr":
			case "uk":
			case "vi":
                return languageCode;
			case "zh":
				if (uiLanguage == "zh-cn" || uiLanguage == "zh-tw"){
                    return uiLanguage;
				}
                return "zh-zn";
			default:
                break;
		}

		return null;
        }
        /// <summary>
        /// Gets the events of the Calendar as JSON
        /// </summary>

        public string GetEventsJSON()
        {
            return Options.GetEventsJSON(ModelData.CalendarEvents);
        }


        protected override void doRender(HtmlTextWriter output)
        {
            #region GetDataStructure

            // Events are copied into the options so they are serialized with them as one object.
            Options.CalendarEvents = ModelData.CalendarEvents;

            // Set before serialization so that a disabled calendar renders read-only on the
            // client.
            if (!this.Enabled)
            {
                Options.Selectable = false;
                Options.Editable = false;
            }

            string _controlModelName = _model.CompositeKey;
            StringBuilder dataBindStmt = this.GetStandardDataBindings(_controlModelName, false, false, true);
            if (dataBindStmt.Length > 0)
                dataBindStmt.Append(", ");


            #endregion
            // Null options are dropped from the output, and HTML characters in strings are escaped
            // because the JSON is embedded inside a script block.
            var _jsonSerializer = new JsonSerializer
            {
                NullValueHandling = NullValueHandling.Ignore,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                MissingMemberHandling = MissingMemberHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                StringEscapeHandling = StringEscapeHandling.EscapeHtml
            };

            var _statement = new StringBuilder();
            // The braces are doubled for AppendFormat; the output begins
            // "$(document).ready(function(){ $('#id').fullCalendar(".
            _statement.AppendFormat("$(document).ready(function(){{ $('#{0}').fullCalendar(",ClientID);
            // The StringWriter writes straight into the same builder, so the JSON lands right
            // after the opening call and before the closing ")});".
            using (var _stringWriter = new StringWriter(_statement))
            {
                using (var _jsonWriter = new JsonTextWriter(_stringWriter)
                {
                    QuoteName = false,
                    QuoteChar = '"'
                })
                {
                    _jsonWriter.Formatting = Formatting.None;
                    _jsonSerializer.Serialize(_jsonWriter, Options);
                }
            }
            _statement.Append(")});");

            // The script finds the element by '#' plus ClientID, so the id flag is set before the
            // common attributes are written.
            base.RenderClientID = true;
            output.WriteBeginTag("div");
            output.WriteAttribute("class", "calendar");
            WriteCommonHtmlAttributes(output);
            output.WriteAttribute("data-bind", dataBindStmt.ToString());
            output.Write(">");

            output.WriteEndTag("div");

            PageScriptStorage.registerScript(_statement.ToString());
        }

        #region IKnockoutControl Members
        /// <summary>
        ///  IKnockoutControl Members
        /// </summary>
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoSerializableData(_model,this);
        }


        #endregion
    }

 }
