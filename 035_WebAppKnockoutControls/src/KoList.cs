/*
 * Renders a Knockout-bound unordered list. The ul carries a foreach template binding that points
 * at a text/html script block emitted right after it. Each li in that template binds its text to
 * v, and can also bind its class and a data-pk attribute. The item source is configured through
 * the combined DataItemMember string or through the separate DataItemObjekt, ValueMember,
 * DisplayMember and CssClassMember properties, all of which read and write the same _model fields.
 * CreateSerializableData hands the model and the items from ModelData to the JSON list serializer,
 * and the render bindings are built around ModelData.CompositeKey.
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
    [ToolboxData("<{0}:KoList runat=server></{0}:KoList>")]
    public class KoList : KoBaseControl<ListModel, KoValidator>
    {
        public KoList() :
            base(ControlViewType.KnockoutList)
        {
        }
        
        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoControls")]
        [Description("Format: {0}.{1},{2} DataItemObjekt.ValueMember,DisplayMember")]
        public string DataItemMember
        {
            get
            {
                // The combined form is produced only when both the object and the display member
                // are set, otherwise the getter returns null even if ValueMember is set. For
                // "Orders", "Id", "Name" and CssClassMember "Css" it returns "Orders.Id,Name,Css".
                if (!string.IsNullOrEmpty(_model.DataItemObjekt) && !string.IsNullOrEmpty(_model.DisplayMember))
                {
                    return string.Format("{0}.{1},{2},{3}", _model.DataItemObjekt, _model.ValueMember, _model.DisplayMember, _model.CssClassMember);
                }
                return null;
            }
            set
            {
                // Splitting on the dot drops empty pieces, so "Orders.Id,Name" gives ["Orders",
                // "Id,Name"], and the second piece is then split on commas into ["Id", "Name"].
                string[]    strings = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                string[]    strings2 = null;
                if (strings.Length > 1)
                    strings2 = strings[1].Split(",".ToCharArray());
                // The object name is stored even when the rest does not parse, so "Orders" alone
                // sets only DataItemObjekt and leaves the member fields as they were.
                _model.DataItemObjekt = strings[0];
                // Members are taken only with exactly two dot pieces, exactly two comma parts and
                // a non-empty display part. "Orders.Id,Name,Css" has three comma parts and changes
                // no member.
                if (strings.Length == 2 && strings2 != null && strings2.Length == 2 && !string.IsNullOrEmpty(strings[0]) && !string.IsNullOrEmpty(strings2[1]))
                {
                    _model.DataItemObjekt = strings[0];
                    // An empty value part, as in "Orders.,Name", keeps the current ValueMember
                    // while DisplayMember becomes "Name".
                    if (!string.IsNullOrEmpty(strings2[0]))
                        _model.ValueMember = strings2[0];
                    _model.DisplayMember = strings2[1];
                }
            }
        }

        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoList")]
        public string DataItemObjekt
        {
            get
            {
                return _model.DataItemObjekt;
            }
            set
            {
                _model.DataItemObjekt = value;
            }
        }

        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoList")]
        public string ValueMember
        {
            get
            {
                return _model.ValueMember;
            }
            set
            {
                _model.ValueMember = value;
            }
        }

        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoList")]
        public string DisplayMember
        {
            get
            {
                return _model.DisplayMember;
            }
            set
            {
                _model.DisplayMember = value;
            }
        }

        [Bindable(true)]
        [DefaultValue(null)]
        [Category("KoList")]
        public string CssClassMember
        {
            get
            {
                return _model.CssClassMember;
            }
            set
            {
                _model.CssClassMember = value;
            }
        }

        protected override void doRender(HtmlTextWriter output)
        {
            // The script template id derives from ClientID, so each list on a page points at its
            // own template block.
            string  tID = ClientID + "bdtmplt";
            string  key = ModelData.CompositeKey;
            output.WriteBeginTag("ul");
            WriteCommonHtmlAttributes(output);
            // The ul stays empty in the markup. Knockout fills it by repeating the script template
            // with id tID over the items collection under the composite key.
            StringBuilder   sb = GetTemplateBinding(key, tID, "items", "foreach", true, false, true);
            output.WriteAttribute("data-bind", sb.ToString());
            RenderEditModeAttributes(output);
            output.Write(">");
            output.WriteEndTag("ul");
            output.WriteBeginTag("script");
            output.WriteAttribute("type", "text/html");
            output.WriteAttribute("id", tID);
            output.Write(">");
            output.WriteBeginTag("li");
            // The attr binding is written only when a class or key member is configured. With both
            // set it reads "attr : { 'class' : css,'data-pk' : k}".
            string  cls = !string.IsNullOrWhiteSpace(_model.CssClassMember) ? "'class' : css," : null;
            string  val = !string.IsNullOrWhiteSpace(_model.ValueMember) ? "'data-pk' : k" : null;
            if (cls != null || val != null)
                output.WriteAttribute("data-bind", "attr : { " + cls + val + "}");
            output.Write(">");
            output.WriteBeginTag("span");
            output.WriteAttribute("data-bind", "text : v");
            output.Write(">");
            output.WriteEndTag("span");
            output.WriteEndTag("li");
            output.WriteEndTag("script");
        }
        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            // The items come from ModelData and are serialized alongside the model and this
            // control.
            return new KoJsonSerializableListData<ListListItem>(_model, this, ModelData.GetItems());
        }
    }
}
