/*
 * Renders a multi-line input bound to the model value with Knockout textInput, between two focus
 * buttons whose titles come from the "unexpand" and "expand" entries of StandardTexte. In
 * read-only mode it falls back to KoTextBox's rendering.
 */
using System.Text;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:KoTextArea runat=server></{0}:KoTextArea>"), DefaultProperty("Text")]
    public class KoTextArea : KoTextBox
    {
        public KoTextArea() : base() { }

        private int _rows;
        private int _cols;
        private bool _hideZoom;
        private bool _hideResize;

        [DefaultValue(0), Bindable(true), Category("Appearance")]
        public int Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }

        [DefaultValue(0), Bindable(true), Category("Appearance")]
        public int Cols
        {
            get
            {
                return _cols;
            }
            set
            {
                _cols = value;
            }
        }

        /// <summary>
        /// When set, only the open-focus button is left out; the close-focus button is written
        /// either way.
        /// </summary>
        [DefaultValue(false), Bindable(true), Category("Zoomable")]
        public bool HideZoom
        {
            get
            {
                return _hideZoom;
            }
            set
            {
                _hideZoom = value;
            }
        }

        [DefaultValue(false), Bindable(true), Category("Appearance")]
        public bool HideResize
        {
            get
            {
                return _hideResize;
            }
            set
            {
                _hideResize = value;
            }
        }


        protected override void doRender(HtmlTextWriter output)
        {
            // Read-only mode writes the fixed text of the text box instead of a bound textarea.
            if (RenderMode == RenderModeEnum.ReadOnly)
            {
                base.doRender(output);
                return;
            }
            string locCompositeKeyFocus;
            IBusinessLayerBase.ILocAttribute loc = IBusinessLayerBase.LocObjectStoreProvider.TryGetLocAttribute(new string[] { "unexpand" }, "StandardTexte", null, out locCompositeKeyFocus, IsEditMode);

            // The close-focus button is always written, even when HideZoom is set; its title is
            // added only when the localisation lookup returns non-empty text.
            output.WriteBeginTag("div");
            output.WriteAttribute("class", "btnLkp btnTextarea btnFocus btnCloseFocused dn");
            if (loc != null && !string.IsNullOrEmpty(loc.Text))
                output.WriteAttribute("title", loc.Text);
            output.Write(">");
            output.WriteEndTag("div");

            output.WriteBeginTag("textarea");
            if (HideResize)
                output.WriteAttribute("class", "noResize");

            // compose client side binding name
            string composite = ModelData.CompositeKey;

            StringBuilder bindings = GetStandardDataBindings("textInput", composite, "val", false, true, true);

            output.WriteAttribute("data-bind", bindings.ToString());
            // cols and rows are written only for non-zero values and formatted with the invariant
            // culture, so 0 leaves the browser default.
            if (Cols != 0)
                output.WriteAttribute("cols", Cols.ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (Rows != 0)
                output.WriteAttribute("rows", Rows.ToString(System.Globalization.CultureInfo.InvariantCulture));
            
            WriteCommonHtmlAttributes(output);

            output.Write(">");
            output.WriteEndTag("textarea");

            //now focus

            loc = IBusinessLayerBase.LocObjectStoreProvider.TryGetLocAttribute(new string[] { "expand" }, "StandardTexte", null, out locCompositeKeyFocus, IsEditMode);
            // The "expand" lookup above runs even when HideZoom leaves this button out.
            if (!HideZoom)
            {
                output.WriteBeginTag("div");
                output.WriteAttribute("class", "btnLkp btnTextarea btnFocus btnOpenFocus");
                if (loc != null && !string.IsNullOrEmpty(loc.Text))
                    output.WriteAttribute("title", loc.Text);

                output.Write(">");
                output.WriteEndTag("div");
            }
        }
    }
}
