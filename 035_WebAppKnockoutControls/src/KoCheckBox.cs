/*
 * Renders a single boolean model value as a Knockout-bound checkbox input in one of six visual
 * styles, chosen by ShowAs. Render picks the style and writes the wrapper markup. For most styles
 * it frames the output with label and help text through CssRenderingHelper.renderBegin and
 * renderEnd. It then calls doRender to emit the input itself, which carries a "checked" binding on
 * the model's composite key. Checked and Text read and write the model directly, and
 * CreateSerializableData hands the model to a JSON value serializer. Render appends classes to
 * CssClass and Label.Class as it runs, so later reads of those properties see the additions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WebApp.KnockoutControls.KnockoutSerializer;
using System.Text;
using WebApp.Interfaces;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel;
using WebApp.ControlModel.Validation;
using WebApp.WebPageFramework;
using IBusinessLayerBase;

namespace WebApp.KnockoutControls
{
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:KoCheckbox runat=server></{0}:KoCheckBox>")]
    public class KoCheckBox : KoBaseControl<SingleValue, KoValidator>, INCSSRendering, IWebAppControlModelView
    {
        /// <summary>
        /// Selects the branch used by Render. Checkbox, and any value no other branch matches,
        /// falls into the final else branch.
        /// </summary>
        [Bindable(true)]
        [Category("KoCheckBox")]
        [DefaultValue(Appearance.Checkbox)]
        [Description("sets appearance of Checkbox")]
        public Appearance ShowAs { get; set; }

        public KoCheckBox() : base(ControlViewType.KoCheckboxForm) { }

        [Bindable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                return ModelData.Text;
            }
            set
            {
                ModelData.Text = value;
            }
        }

        /// <summary>
        /// Read only by the Radio branch, which writes it as data-attr-grouping when non-empty and
        /// embeds it in the registered ready script.
        /// </summary>
        public string GroupingForRadio { get; set; }

        /// <summary>
        /// Null and DBNull both count as unchecked. Anything else goes through Convert.ToBoolean,
        /// which throws for strings other than "True" or "False" (case-insensitive), so a stored
        /// "1" throws rather than reading as true. The setter stores the bool itself.
        /// </summary>
        public bool Checked
        {
            get
            {
                return (ModelData.Value != null) && (ModelData.Value != DBNull.Value) && (Convert.ToBoolean(ModelData.Value));
            }
            set
            {
                ModelData.Value = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Output is skipped only when the control is hidden and AllowUIsetVisible is false.
            // Otherwise the markup is written even for a hidden control.
            if (!Visible && !AllowUIsetVisible) { return; }

            // The help-icon container class is added only when the label sits on the right.
            if (!string.IsNullOrEmpty(ModelData.HelpText) && Label.Position == LabelPosition.Right)
            {
                Label.Class += " HelpIconContainer";
            }

            // Used for the column class: a width of 6 gives the suffix " col6-12". Widths of 0 or
            // less add nothing, because of the CssColumnWidth > 0 test.
            string cssClassAddition = CssColumnWidth.ToString();

            if (ShowAs == Appearance.ToggleIcon)
            {
                CssClass = CssClass + " chk-toggle-icon";
                writer.WriteBeginTag("div");
                // The binding string is the visual binding followed by an enable binding. For key
                // "m.c1" it ends with "enable : m.c1.e, ".
                writer.WriteAttribute("data-bind", getVisualBinding() + " " + string.Format("enable : {0}.e, ", ModelData.CompositeKey));
                // The title uses Text, falling back to ToolTip when Text is empty. Both are
                // HtmlEncoded before going into the attribute.
                writer.WriteAttribute("title", string.IsNullOrEmpty(ModelData.Text) ? HttpUtility.HtmlEncode(ModelData.ToolTip) : HttpUtility.HtmlEncode(ModelData.Text));
                writer.WriteAttribute("class", CssClass);
                RenderEditModeAttributes(writer);
                writer.Write(">");

                // CssClass is cleared after being written on the wrapper, so doRender, which runs
                // next, sees an empty CssClass.
                CssClass = "";

                doRender(writer);
                // The empty label's for points at ClientID, so clicking the label toggles the
                // input that doRender wrote just before it.
                writer.WriteBeginTag("label");
                writer.WriteAttribute("for", this.ClientID);
                writer.WriteAttribute("unselectable", "on");
                writer.Write(" >");
                writer.WriteEndTag("label");

                writer.WriteEndTag("div");
            }
            else if (ShowAs == Appearance.ToggleButton)
            {
                // In this branch the column class goes onto CssClass, the wrapper div's class, not
                // onto Label.Class as in the branches below.
                CssClass = CssClass + " chk-toogle-button";
                if (!string.IsNullOrEmpty(cssClassAddition.Trim()) && this.CssColumnWidth > 0)
                {
                    this.CssClass = this.CssClass + " col" + cssClassAddition + "-12";
                }

                writer.WriteBeginTag("div");
                writer.WriteAttribute("data-bind", getVisualBinding() + " " + string.Format("enable : {0}.e, ", ModelData.CompositeKey));
                writer.WriteAttribute("class", CssClass);
                RenderEditModeAttributes(writer);
                writer.Write(">");
                doRender(writer);
                writer.WriteBeginTag("label");
                writer.WriteAttribute("for", this.ClientID);
                writer.WriteAttribute("unselectable", "on");
                writer.Write(" >");
                // ModelData.Text is written encoded here, and so is the Label.Text fallback.
                writer.Write(!string.IsNullOrEmpty(ModelData.Text) ? HttpUtility.HtmlEncode(ModelData.Text) : HttpUtility.HtmlEncode(this.Label.Text));
                writer.WriteEndTag("label");
                writer.WriteEndTag("div");
            }
            else if (ShowAs == Appearance.SwitchSlider)
            {
                // The input sits inside the label and is followed by empty "label" and "handle"
                // spans for the slider's styling. renderBegin and renderEnd supply the outer label
                // and help text.
                this.Label.Class += " Switch";
                if (!string.IsNullOrEmpty(cssClassAddition.Trim()) && this.CssColumnWidth > 0)
                {
                    this.Label.Class = this.Label.Class + " col" + cssClassAddition + "-12";
                }

                CssRenderingHelper.renderBegin(this, writer, this.ModelData.HelpText, "", this.ModelData.Text, this.getVisualBinding);
                writer.WriteBeginTag("div");
                writer.WriteAttribute("data-bind", getVisualBinding() + " " + string.Format("enable : {0}.e, ", ModelData.CompositeKey));
                writer.WriteAttribute("class", "chk-switch-slider CheckboxControl");
                RenderEditModeAttributes(writer);
                writer.Write(">");
                writer.WriteBeginTag("label");
                writer.WriteAttribute("for", this.ClientID);
                writer.WriteAttribute("unselectable", "on");
                writer.Write(" >");
                doRender(writer);
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "label");
                writer.Write(">");
                writer.WriteEndTag("span");
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "handle");
                writer.Write(">");
                writer.WriteEndTag("span");
                writer.WriteEndTag("label");
                writer.WriteEndTag("div");

                CssRenderingHelper.renderEnd(this, writer, this.ModelData.HelpText);
            }
            else if (ShowAs == Appearance.SwitchSliderWithLabel)
            {
                // Measures the localized On and Off texts, so the switch label is at least as wide
                // as the wider of the two.
                this.Label.Class += " SwitchLabel";
                string labelTextOn = "";
                string labelTextOff = "";
                string tempSwitchLabelWidth;
                int switchLabelWidthMin = 10;

                // The bitmap is only a surface that gives MeasureString a Graphics object. Nothing
                // is drawn on it.
                Bitmap objBitmap = new Bitmap(500, 200);
                Graphics objGraphics = Graphics.FromImage(objBitmap);
                Font objFont = new Font("Arial", 12);

                // Looks up the "On" text in the "StandardTexte" group. If the lookup is null or
                // its text empty, the literal "On" is used.
                var labeltext = LocObjectStoreProvider.TryGetLocAttribute(new string[]{"On"}, "StandardTexte", null, out tempSwitchLabelWidth, this.IsEditMode);
                labelTextOn = labeltext != null && !String.IsNullOrEmpty(labeltext.Text) ? HttpUtility.HtmlEncode(labeltext.Text) : "On";
                // Measured upper-cased in Arial 12 and rounded up, with a minimum of 10 px. A
                // measured width of 23.4 becomes 24.
                var labelCalcSize = objGraphics.MeasureString(labelTextOn.ToUpper(), objFont);
                switchLabelWidthMin = (int)(Math.Ceiling((double)labelCalcSize.Width) > switchLabelWidthMin ? Math.Ceiling((double)labelCalcSize.Width) : switchLabelWidthMin); 

                labeltext = LocObjectStoreProvider.TryGetLocAttribute(new string[] { "Off" }, "StandardTexte", null, out tempSwitchLabelWidth, this.IsEditMode);
                labelTextOff = labeltext != null && !String.IsNullOrEmpty(labeltext.Text) ? HttpUtility.HtmlEncode(labeltext.Text) : "Off";
                labelCalcSize = objGraphics.MeasureString(labelTextOff.ToUpper(), objFont);
                // A wider Off measurement replaces the width only when the Off lookup returned an
                // object. With On at 24 and Off at 28, the result is 28. With a null lookup, the
                // On-based width stands.
                switchLabelWidthMin = (int)(labeltext != null && Math.Ceiling((double)labelCalcSize.Width) > switchLabelWidthMin ? Math.Ceiling((double)labelCalcSize.Width) : switchLabelWidthMin); 

                // The bitmap and graphics are released before any markup is written. Only the
                // computed integer width is kept.
                objBitmap.Dispose();
                objGraphics.Dispose();

                CssRenderingHelper.renderBegin(this, writer, this.ModelData.HelpText, "", this.ModelData.Text, this.getVisualBinding);
                writer.WriteBeginTag("div");
                writer.WriteAttribute("data-bind", getVisualBinding() + " " + string.Format("enable : {0}.e, ", ModelData.CompositeKey));
                writer.WriteAttribute("class", "chk-switch-button CheckboxControl");
                RenderEditModeAttributes(writer);
                writer.Write(">");
                writer.WriteBeginTag("label");
                writer.WriteAttribute("for", this.ClientID);
                writer.WriteAttribute("unselectable", "on");
                writer.Write(" >");
                doRender(writer);
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "label");
                writer.Write(">");
                writer.WriteEndTag("span");
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "handle");
                writer.Write(">");
                writer.WriteEndTag("span");
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "switch-label");
                // Both state texts are written as data attributes, and the same pixel width
                // applies to both states.
                writer.WriteAttribute("data-on", labelTextOn);
                writer.WriteAttribute("data-off", labelTextOff);
                writer.WriteAttribute("style", "width: "+ switchLabelWidthMin + "px" );
                writer.Write(">");
                writer.WriteEndTag("span");
                writer.WriteEndTag("label");
                writer.WriteEndTag("div");

                CssRenderingHelper.renderEnd(this, writer, this.ModelData.HelpText);
            }
            else if (ShowAs == Appearance.Radio)
            {
                // Forces the client id to be rendered, so the label's for attribute has a matching
                // id.
                this.RenderClientID = true;

                // Each radio-styled control registers its own document-ready call carrying its
                // group name. A null group name becomes an empty string literal in the script.
                PageScriptStorage.registerScript("$(document).ready(function(){ Midetec.UI.createRadioCheckbox('" + GroupingForRadio + "') });");
                this.Label.Class += " Radio";
                if (!string.IsNullOrEmpty(cssClassAddition.Trim()) && this.CssColumnWidth > 0)
                {
                    this.Label.Class = this.Label.Class + " col" + cssClassAddition + "-12";
                }

                CssRenderingHelper.renderBegin(this, writer, this.ModelData.HelpText, "", this.ModelData.Text, this.getVisualBinding);
                writer.WriteBeginTag("div");
                writer.WriteAttribute("data-bind", getVisualBinding() + " " + string.Format("enable : {0}.e, ", ModelData.CompositeKey));
                writer.WriteAttribute("class", "chk-radio");
                if (!string.IsNullOrEmpty(GroupingForRadio))
                {
                    writer.WriteAttribute("data-attr-grouping", GroupingForRadio);
                }
                RenderEditModeAttributes(writer);
                writer.Write(">");
                writer.WriteBeginTag("label");
                writer.WriteAttribute("for", this.ClientID);
                writer.WriteAttribute("unselectable", "on");
                writer.Write(" >");
                doRender(writer);
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "label");
                writer.Write(">");
                writer.WriteEndTag("span");
                writer.WriteEndTag("label");
                writer.WriteEndTag("div");

                CssRenderingHelper.renderEnd(this, writer, this.ModelData.HelpText);
            }
            else
            {
                // The default branch, also taken for Appearance.Checkbox: the input is wrapped in
                // a label followed by an empty "label" span for styling.
                this.Label.Class += " Checkbox";
                if (!string.IsNullOrEmpty(cssClassAddition.Trim()) && this.CssColumnWidth > 0)
                {
                    this.Label.Class = this.Label.Class + " col" + cssClassAddition + "-12";
                }

                CssRenderingHelper.renderBegin(this, writer, this.ModelData.HelpText, "", this.ModelData.Text, this.getVisualBinding);
                writer.WriteBeginTag("div");
                writer.WriteAttribute("data-bind", getVisualBinding() + " " + string.Format("enable : {0}.e, ", ModelData.CompositeKey));
                writer.WriteAttribute("class", "chk-checkbox CheckboxControl");
                RenderEditModeAttributes(writer);
                writer.Write(">");
                writer.WriteBeginTag("label");
                writer.WriteAttribute("for", this.ClientID);
                writer.WriteAttribute("unselectable", "on");
                writer.Write(" >");
                doRender(writer);
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "label");
                writer.Write(">");
                writer.WriteEndTag("span");
                writer.WriteEndTag("label");
                writer.WriteEndTag("div");

                CssRenderingHelper.renderEnd(this, writer, this.ModelData.HelpText);
            }
        }

        protected override void doRender(HtmlTextWriter output)
        {

            // Always an HTML checkbox input, whatever ShowAs is. Only the surrounding markup
            // differs between styles.
            output.WriteBeginTag("input");
            output.WriteAttribute("type", "checkbox");


            var key = ModelData.CompositeKey;
            // Builds the "checked" binding on the model's composite key, so the client checkbox
            // state follows the model value.
            StringBuilder dataBindings = GetStandardDataBindings("checked",key,"val",true,false,true);

            output.WriteAttribute("data-bind", dataBindings.ToString());



            RenderEditModeAttributes(output);
            // Set before WriteCommonHtmlAttributes, so the input is written with its client id,
            // which the label's for attribute refers to.
            RenderClientID = true;
            this.WriteCommonHtmlAttributes(output);
            output.Write("/>");
        }

        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // Passes the model to a JSON value serializer, so the client receives the model value
            // for the "checked" binding.
            return new KoJsonSerializableValueData(this._model, (IWebAppControlModelView)this);
        }

        /// <summary>
        /// Checkbox is the first member and so the zero value, which matches the declared
        /// DefaultValue of ShowAs.
        /// </summary>
        public enum Appearance
        {
            Checkbox,
            Radio,
            SwitchSlider,
            SwitchSliderWithLabel,
            ToggleButton,
            ToggleIcon
        }
    }
}
