/*
 * Supplies the building blocks for labelled form controls and two preset grids. CssLabel holds the
 * layout settings for one control, and CssRenderingHelper reads them while it writes the wrapping
 * divs. A caller runs renderBegin before writing its own control markup and renderEnd after it.
 * Both methods must see the same label state, because each writes nothing when the label has no
 * text and is not a spacer. ContextOption is a plain data holder with a user-setting flag, and the
 * two grid subclasses only preset NigGrid options in their constructors.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using GridType = WebApp.ControlModel.GridModel.GridType;

namespace WebApp.KnockoutControls
{
    /// <summary>
    /// Holds a text, command and key, plus an option name; AllowUserSetting starts true through its
    /// field initializer.
    /// </summary>
    [DataContract()]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ContextOption
    {
        [Bindable(true)]
        [Category("KoButtonContext")]
        [DefaultValue(true)]
        [Description("wenn false, ist es nicht möglich, UserSettings anzuwenden, Visible, Width und Sort wird dann laut Grid-Programmierung angewendet")]
        public bool AllowUserSetting { set { _allowUserSetting = value; } get { return _allowUserSetting; } }

        private bool _allowUserSetting = true;

        public ContextOption()
        {
        }

        /// <summary>
        /// Leaves OptionName null and AllowUserSetting at true.
        /// </summary>
        public ContextOption(string text, string command, string key)
        {
            Text = text;
            Command = command;
            Key = key;
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _optionName;
        public string OptionName
        {
            get { return _optionName; }
            set { _optionName = value; }
        }

        private string _command;
        public string Command
        {
            get { return _command; }
            set { _command = value; }
        }

        private string _key;
        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }
    }

    /// <summary>
    /// The constructor sets Position and Trenner so they match their DefaultValue attributes; every
    /// other member starts at its type default (null strings, empty units, false).
    /// </summary>
    [Serializable]
    public class CssLabel
    {
        public CssLabel()
        {
            Position = LabelPosition.Left;
            Trenner = true;
        }

        [DefaultValue(LabelPosition.Left)]
        public LabelPosition Position { set; get; }

        [DefaultValue((string)null)]
        public string Text { set; get; }

        /// <summary>
        /// Width of the label div; when it is empty, renderLabel writes no style attribute.
        /// </summary>
        public Unit Width { set; get; }

        [DefaultValue((string)null)]
        public string PostControlText { set; get; }

        /// <summary>
        /// ControlWidth and then ControlStyle are both added to the style attribute of the control
        /// div.
        /// </summary>
        public Unit ControlWidth { get; set; }

        [DefaultValue((string)null)]
        public string ControlClass { set; get; }

        [DefaultValue((string)null)]
        public string ControlStyle { get; set; }

        /// <summary>
        /// Makes renderBegin and renderEnd write the wrapper even when Text is empty, and puts a
        /// non-breaking space where the label text would go.
        /// </summary>
        [DefaultValue(false)]
        public bool EmptySpacer { set; get; }

        /// <summary>
        /// Suppresses only the label div; the outer div and the control div from renderBegin are
        /// still written.
        /// </summary>
        [DefaultValue(false)]
        public bool NoLabel { set; get; }

        [DefaultValue((string)null)]
        public string Class { set; get; }

        /// <summary>
        /// Adds a divider after renderEnd, but only when Text is also non-empty.
        /// </summary>
        [DefaultValue(true)]
        public bool Trenner { set; get; }
    }

    /// <summary>
    /// The divs nest as follows: an outer div (Inhalt Inhalt{Position}), then the label div, then
    /// the control div. The control div holds the caller's markup, then PostControlText, then the
    /// help icon.
    /// </summary>
    internal class CssRenderingHelper
    {
        /// <summary>
        /// The control must also be a Control, because it is cast to read the ClientID for the
        /// label's for attribute.
        /// </summary>
        internal static void renderLabel(INCSSRendering ctl, HtmlTextWriter output, string helpText, VisualBinding visibleBinding)
        {
            if (ctl.Label.NoLabel)
                return;

            // AdditionalClasses is appended directly to "Inhalt Ilbl" with no space added, so a
            // value of " req" gives "Inhalt Ilbl req".
            string addClassToInhalt = ctl.AdditionalClasses;

            output.WriteBeginTag("div");
            output.WriteAttribute("class", string.Concat("Inhalt Ilbl", addClassToInhalt));
            // Unlike the two opener methods, this writes the binding without checking
            // AllowUIsetVisible.
            if (visibleBinding != null && !string.IsNullOrEmpty(visibleBinding.Invoke()))
            {
                output.WriteAttribute("data-bind", visibleBinding.Invoke());
            }

            string attributes = "";
            if (!ctl.Label.Width.IsEmpty)
            {
                attributes += " width:" + ctl.Label.Width.ToString() + ";";
            }

            if (!string.IsNullOrEmpty(attributes))
            {
                output.WriteAttribute("style", attributes);
            }

            output.Write(" >");
            output.WriteBeginTag("label");
            output.WriteAttribute("for", ((Control)ctl).ClientID);
            output.Write(" >");
            if (ctl.Label.EmptySpacer)
            {
                output.Write("&nbsp;");
            }
            else if (!string.IsNullOrEmpty(ctl.Label.Text))
            {
                // The text is HTML-encoded, and then only the encoded form of a literal <br/> is
                // turned back into markup; "A<br/>B & C" becomes "A<br/>B &amp; C".
                output.Write(HttpUtility.HtmlEncode(ctl.Label.Text).Replace("&lt;br/&gt;", "<br/>"));
            }

            IWebAppControlModelView asIf = ctl as IWebAppControlModelView;
            // The asterisk needs ControlNeedsValidation to be true. On top of that, the control
            // must either not be a model view, be editable (not ReadOnly and Enabled), or have a
            // KoValidator with ForceForReadonly, which lets read-only or disabled controls
            // qualify.
            bool forceValidation = asIf != null && asIf.Validator is KoValidator && ((KoValidator)asIf.Validator).ForceForReadonly;
            if (asIf == null || forceValidation || (asIf.ReadOnly == false && asIf.Enabled == true))
            {
                if (ctl.ControlNeedsValidation == true)
                {
                    output.WriteBeginTag("span");
                    output.WriteAttribute("class", "validationLabelElement");
                    output.Write(">");
                    output.Write("&nbsp;*");
                    output.WriteEndTag("span");
                }
            }

            output.WriteEndTag("label");
            output.WriteEndTag("div");
        }

        internal static void renderDivContentOpener(HtmlTextWriter output)
        {
            output.WriteBeginTag("div");
            output.WriteAttribute("class", "Inhalt");
            output.Write(" >");
        }

        /// <summary>
        /// Opens the outer wrapper; for example, Position Left and Class "wide" give the class
        /// "Inhalt InhaltLeft wide", and a KoLabel or any subclass also gets " InhaltLabel".
        /// </summary>
        internal static void renderDivContentOpenerTop(HtmlTextWriter output, INCSSRendering ctl, VisualBinding visibleBinding)
        {
            output.WriteBeginTag("div");
            string labelClass = string.IsNullOrWhiteSpace(ctl.Label.Class) ? "" : " " + ctl.Label.Class;
            if(ctl is KoLabel)
                labelClass += " InhaltLabel";
            output.WriteAttribute("class", "Inhalt Inhalt" + ctl.Label.Position + labelClass);
            if (visibleBinding != null && !string.IsNullOrEmpty(visibleBinding.Invoke()))
            {
                // The visibility binding is written only for model views that allow UI-set
                // visibility.
                if (ctl is IWebAppControlModelView && ((IWebAppControlModelView)ctl).AllowUIsetVisible)
                    output.WriteAttribute("data-bind", visibleBinding.Invoke());
            }

            string attributes = "";

            if (!string.IsNullOrEmpty(attributes))
            {
                output.WriteAttribute("style", attributes);
            }

            output.Write(" >");
        }

        /// <summary>
        /// Opens the control div; attributes is inline style from the caller, and ControlWidth and
        /// then ControlStyle are appended to it word for word.
        /// </summary>
        internal static void renderDivContentOpener(HtmlTextWriter output, string attributes, INCSSRendering ctl, string helpText, VisualBinding visibleBinding)
        {
            output.WriteBeginTag("div");
            // The check uses the exact type, so only KoDate itself gets "ContainsHelp--Date";
            // subclasses of KoDate get plain "ContainsHelp".
            string classForHelptext = string.IsNullOrWhiteSpace(helpText) ? "" : "ContainsHelp";
            if (!string.IsNullOrWhiteSpace(classForHelptext) && ctl.GetType() == typeof(KoDate))
                classForHelptext += "--Date";
            // Trim removes only outer blanks: with no ControlClass and no help the class is
            // "Inhalt Ictl", but with help and no ControlClass a double space stays inside.
            output.WriteAttribute("class",
                string.Format("Inhalt Ictl {0} {1}", ctl.Label.ControlClass, classForHelptext).Trim());

            if (visibleBinding != null && !string.IsNullOrEmpty(visibleBinding.Invoke()))
            {
                if(ctl is IWebAppControlModelView && ((IWebAppControlModelView)ctl).AllowUIsetVisible)
                    output.WriteAttribute("data-bind", visibleBinding.Invoke());
            }

            if (!ctl.Label.ControlWidth.IsEmpty)
            {
                attributes += " width:" + ctl.Label.ControlWidth.ToString() + ";";
            }

            if (!string.IsNullOrWhiteSpace(ctl.Label.ControlStyle))
            {
                attributes += ctl.Label.ControlStyle;
            }

            if (!string.IsNullOrEmpty(attributes))
            {
                output.WriteAttribute("style", attributes);
            }

            output.Write(" >");
        }

        /// <summary>
        /// The help icon goes inside the div being closed, after its content.
        /// </summary>
        internal static void renderDivContentCloser(HtmlTextWriter output, string helpText)
        {
            renderDivContentHelpText(output, helpText, false);
            output.WriteEndTag("div");
        }

        /// <summary>
        /// Writes nothing for null or whitespace help. The title carries the HTML-encoded text. In
        /// renderEnd, the extra HelpIconInhaltTitle class is used for a KoLabel that has no label
        /// text.
        /// </summary>
        internal static void renderDivContentHelpText(HtmlTextWriter output, string helpText, bool isInhaltTitle)
        {
            if (string.IsNullOrWhiteSpace(helpText))
                return;

            output.WriteBeginTag("div");
            string cssClass = "HelpIcon";
            if (isInhaltTitle)
                cssClass += " HelpIconInhaltTitle";
            output.WriteAttribute("class", cssClass);
            output.WriteAttribute("title", HttpUtility.HtmlEncode(helpText));
            output.Write(">");
            output.WriteEndTag("div");
        }

        /// <summary>
        /// Gives the same output as renderDivContentHelpText, but as a span element.
        /// </summary>
        internal static void renderSpanContentHelpText(HtmlTextWriter output, string helpText, bool isInhaltTitle)
        {
            if (string.IsNullOrWhiteSpace(helpText))
                return;

            output.WriteBeginTag("span");
            string cssClass = "HelpIcon";
            if (isInhaltTitle)
                cssClass += " HelpIconInhaltTitle";
            output.WriteAttribute("class", cssClass);
            output.WriteAttribute("title", HttpUtility.HtmlEncode(helpText));
            output.Write(">");
            output.WriteEndTag("span");
        }

        /// <summary>
        /// Skips the divider when the label has no text or its Trenner flag is off.
        /// </summary>
        internal static void Trenner(INCSSRendering ctl, HtmlTextWriter output)
        {
            if (string.IsNullOrEmpty(ctl.Label.Text) || ctl.Label.Trenner == false)
                return;

            Trenner(output);
        }

        internal static void Trenner(HtmlTextWriter output)
        {
            output.WriteBeginTag("div");
            output.WriteAttribute("class", "Trenner");
            output.Write(">");
            output.WriteEndTag("div");
        }

        /// <summary>
        /// Returns without output when Text is empty and EmptySpacer is off. renderEnd applies the
        /// same test, so the divs stay balanced only if Text and EmptySpacer are not changed
        /// between the two calls.
        /// </summary>
        internal static void renderBegin(INCSSRendering ctl, HtmlTextWriter output, string helpText, string attributes, string localizedText = null, VisualBinding visibleBinding = null)
        {
            if (string.IsNullOrEmpty(ctl.Label.Text) && ctl.Label.EmptySpacer == false)
                return;
            // localizedText replaces Label.Text on the control itself, so the new text stays for
            // renderEnd and later renders. It cannot make an empty label render, because the check
            // above runs first.
            if (!String.IsNullOrWhiteSpace(localizedText))
            {
                ctl.Label.Text = localizedText;
            }
            renderDivContentOpenerTop(output, ctl, visibleBinding);
            renderLabel(ctl, output, helpText, visibleBinding);
            renderDivContentOpener(output, attributes, ctl, helpText, visibleBinding);
        }

        /// <summary>
        /// Closes the control div (with its help icon) and the outer div that renderBegin opened,
        /// then adds the divider.
        /// </summary>
        internal static void renderEnd(INCSSRendering ctl, HtmlTextWriter output, string helpText)
        {
            if ((string.IsNullOrEmpty(ctl.Label.Text) && ctl.Label.EmptySpacer == false))
            {
                // When there is no wrapper, a control of exactly the KoLabel type still shows its
                // help icon, using the title variant class.
                if (ctl.GetType() == typeof(KoLabel) && !String.IsNullOrEmpty(helpText))
                {
                    renderDivContentHelpText(output, helpText, true);
                }
                return;
            }

            if (string.IsNullOrEmpty(ctl.Label.PostControlText) == false)
            {
                // PostControlText is written raw, not encoded, after the control's own markup and
                // before the help icon.
                output.Write(ctl.Label.PostControlText);
            }

            CssRenderingHelper.renderDivContentCloser(output, helpText);
            CssRenderingHelper.renderDivContentCloser(output, null);
            CssRenderingHelper.Trenner(ctl, output);
        }
    }

    /// <summary>
    /// Preset for a dialog grid with user settings. It edits rows through an "Edit" column, allows
    /// adding rows (with event requests) and deleting them, and pages 10 rows with first/last links
    /// and an in-pager size drop-down. It also turns on sorting, filtering, hiding, column moving
    /// and resizing, starts with all columns disabled, and tracks dirty state per row. Dirty
    /// tracking casts _model to ControlModelBase, so any other model type fails here.
    /// </summary>
    [ToolboxData("<{0}:NigDialogEditGrid runat=server></{0}:NigDialogEditGrid>")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class NigDialogEditGrid : NigGrid
    {
        public NigDialogEditGrid()
        {
            Type = GridType.Dialog;
            UseUserSettings = true;

            ColumnMoving = true;
            Selection = true;
            Resizing = true;

            Paging = true;
            PagingPageSize = 10;
            Sorting = true;
            PagingShowFirstLastPages = true;
            PagingShowPageSizeDropDown = true;
            PagingPageSizeDropDownLocation = NigFeaturePaging.PageSizeDropDownLocationPosition.inpager;

            RowEditColumn = "Edit";

            EditingEnableAddRow = true;
            AutoRequestForRowAdding = AutoPostBackValue.WithEvents;
            EditingEnableDeleteRow = true;

            Selection = true;
            DisableAllColumns = true;
            Hiding = true;
            Filtering = true;
            Width = new Unit("100%");
            Height = Unit.Empty;

            ((ControlModelBase)_model).TrackDirty = TrackDirtyEnum.Rows;
        }
    }

    /// <summary>
    /// Differs from NigDialogEditGrid in a few ways. It edits single cells with Done/Cancel buttons
    /// and turns sorting off. It does not set RowEditColumn, AutoRequestForRowAdding, filtering,
    /// hiding, DisableAllColumns or dirty tracking.
    /// </summary>
    [ToolboxData("<{0}:NigEditGrid runat=server></{0}:NigEditGrid>")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class NigEditGrid : NigGrid
    {
        public NigEditGrid()
        {
            Type = GridType.Dialog;
            UseUserSettings = true;

            ColumnMoving = true;
            Selection = true;
            Resizing = true;

            Paging = true;
            PagingPageSize = 10;
            Sorting = false;
            PagingShowFirstLastPages = true;
            PagingShowPageSizeDropDown = true;
            PagingPageSizeDropDownLocation = NigFeaturePaging.PageSizeDropDownLocationPosition.inpager;

            EditingMode = NigFeatureUpdating.EditModeEnum.cell;
            EditingEnableAddRow = true;
            EditingEnableDeleteRow = true;
            EditingShowDoneCancelButtons = new bool?(true);

            Width = new Unit("100%");
            Height = Unit.Empty;
        }
    }
}
