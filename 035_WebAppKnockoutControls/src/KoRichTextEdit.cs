/*
 * Renders a textarea that client script turns into a TinyMCE rich-text editor, tied to the model
 * through the rteText binding. OnInit registers the editor scripts plus a language file chosen
 * from the signed-in user's UI language. Text and Value are two views of the same model value.
 * Html converts between that value and normalized markup: it strips carriage returns, turns
 * newlines into br tags, replaces single quotes with backticks and removes conditional comments.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using IBusinessLayerBase.Authentication;
using Newtonsoft.Json;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.WebPageFramework;

namespace WebApp.KnockoutControls
{
    [DefaultProperty("Text"), ToolboxData("<{0}:KoRichTextEdit runat=server></{0}:KoRichTextEdit>")]
    public class KoRichTextEdit : KoBaseControl<RichTextModel, KoTextValidator>
    {
        /// <summary>
        /// Working buffer for Html. The getter and the setter both overwrite it before validateHtml
        /// edits it in place.
        /// </summary>
        private string _html = null;
        /// <summary>
        /// Height kept as text. The default 270 is not rendered; only other values produce an
        /// rteHeight attribute.
        /// </summary>
        private string _rteHeight = "270";

        public KoRichTextEdit() : base(ControlViewType.RichText)
        {
        }

        [Bindable(true), DefaultValue("270"), Category("Appearance")]
        public string RteHeight
        {
            get { return _rteHeight; }
            set { _rteHeight = value; }
        }
        
        protected override void OnInit(EventArgs e)
        {
            
            // Registration order puts the editor core before its jQuery adapter, then the control
            // script, then the language file.
            PageScriptStorage.registerFormScripts(ResolveUrl("~/Scripts/plugins/tinymce1/tinymce.min.js"));
            PageScriptStorage.registerFormScripts(ResolveUrl("~/Scripts/plugins/tinymce1/jquery.tinymce.min.js"));
            PageScriptStorage.registerFormScripts(ResolveUrl("~/Scripts/controls/KoRichTextEdit.js"));
            string i18nFile = getLanguage();

            PageScriptStorage.registerFormScripts(ResolveUrl("~/Scripts/plugins/tinymce1/langs/" + i18nFile+ ".js"));

            base.OnInit(e);
        }

        public string Text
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

        protected override void doRender(HtmlTextWriter output)
        {
            // The textarea id is the client ID plus Area, so it differs from the control's own
            // client ID.
            string name = this.ClientID + "Area";
            output.WriteBeginTag("textarea");
            output.WriteAttribute("id", name);
            output.WriteAttribute("HideResize", "true");
            output.WriteAttribute("class", "noResize");
            if (_rteHeight != "270")
            {
                output.WriteAttribute("rteHeight", _rteHeight);
            }

            string commandKey = ModelData.CompositeKey;
            // The textarea body stays empty; its content arrives through the rteText binding on
            // the model's val.
            var dataBindings = GetStandardDataBindings("rteText", commandKey, "val", false, true);
            output.WriteAttribute("data-bind", dataBindings.ToString());
            output.Write(">");
            output.WriteEndTag("textarea");
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            return new KoJsonSerializableValueData(_model, this);
        }

        private string getLanguage()
        {
            var language = "";

            // Requires the page to implement IVController_All with a ticket user. Dashes become
            // underscores so the name can match the switch labels.
            var currentCultureName = ((IVController_All)Page).Ticket.User.SpracheUI;
            currentCultureName = currentCultureName.Replace("-", "_");


            // Matching uses the lower-case name, but a listed culture keeps its original case, so
            // de-AT becomes de_AT. Any other name longer than two characters is cut to its first
            // two, so fr-CA gives fr. A name of two characters or fewer gives an empty result.
            switch (currentCultureName.ToLower())
            {
                case "ar_sa":
                case "bg_bg":
                case "bn_bd":
                case "de_at":
                case "en_ca":
                case "en_gb":
                case "fr_fr":
                case "he_il":
                case "hu_hu":
                case "is_is":
                case "ka_ge":
                case "km_kh":
                case "ko_kr":
                case "ml_in":
                case "mn_mn":
                case "pt_br":
                case "pt_pt":
                case "si_lk":
                case "sl_si":
                case "sv_se":
                case "ta_in":
                case "th_th":
                case "tr_tr":
                case "uk_ua":
                case "vi_vn":
                case "zh_cn":
                case "zh_tw":
                    language = currentCultureName;
                    break;
                default:
                    if (currentCultureName.Length > 2)
                    {
                        language = (currentCultureName.Substring(0, 2));
                    }
                    
                        break;
            }

            return language;
        }
        public string Html
        {
            get
            {
                // Plus signs are replaced before HTML decoding, so a plus produced by decoding,
                // such as from &#43;, is kept. Text has to be non-null here for Replace to run.
                _html = HttpUtility.HtmlDecode(this.Text.Replace("+", "<# #>"));
                validateHtml();
                return _html;
            }
            set
            {
                // The normalized markup is written back through Text, so the model holds the
                // validated form.
                _html = value;
                validateHtml();
                Text = _html;
            }
        }

        /// <summary>
        /// Order matters here: removing carriage returns first turns each CR LF pair into a single
        /// br tag.
        /// </summary>
        private void validateHtml()
        {
            // Step 1: Replace \r tags
            _html = _html.Replace("\r", "");

            // Step 2: Replace line breaks
            _html = _html.Replace("\n", "<br/>");

			// Step 3: JS Zeichenkette '
			_html = _html.Replace("'", "`");

            // Step 4: Remove Conditional Comment Statements
            removeHtmlComments();
        }

        /// <summary>
        /// Removes everything from the first &lt;!--[if through the end of the first endif]--&gt;
        /// and then recurses, with ix capping the work at 101 removals. If the end marker comes
        /// before the start marker, Remove throws, the exception is swallowed and the text stays as
        /// it was.
        /// </summary>
        private void removeHtmlComments(int ix = 0)
        {
            // Die HTML-Kommentare schienen jegliches Speichern von Texten nach Json-Deserialisierung zu verhindern.

            if (ix>100 || !_html.Contains("<!--[if")) return;
            var start = _html.IndexOf("<!--[if", StringComparison.Ordinal);
            var endIndex = _html.IndexOf("endif]-->", StringComparison.Ordinal);
            if (start == -1 || endIndex == -1) return;
            var end = endIndex + "endif]-->".Length;
            try
            {
                _html = _html.Remove(start, end - start);
                removeHtmlComments(++ix);
            }
            catch (Exception)
            {
            }
        }
    }
}
