using System.Web.UI;
using System.Web.UI.WebControls;
using ValnoVio.Shared.CustomFields;
using Midetec.Core;
using System.ComponentModel;
using WebApp.ControlModel;
using WebApp.ControlModel.Validation;
using WebApp.KnockoutControls.KnockoutSerializer;
using WebApp.ControlModel.Interfaces;
using WebApp.Interfaces;
using IBusinessLayerBase.Authentication;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:KoCustomFields runat=server></{0}:KoCustomFields>")]
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class KoCustomFieldSet : KoBaseControl<CustomFieldsModel, KoDateValidator>, INCSSRendering, IWebAppControlModelView
    {
        /// <summary>
        /// Defaults to a div wrapper, a template binding and a div repeater element.
        /// </summary>
        public KoCustomFieldSet() : base(ControlViewType.KoCustomFields) 
        {
            this.RenderMode = RenderModeEnum.GenerateDivElement;
            this.BindingType = BindingTypeEnum.TemplateBinding;
            this.RepeaterElementType = RepeaterElementTypeEnum.Div;
        }

        public enum BindingTypeEnum
        {
            /// foreach with commentnodes
            /// configures the html that could only be used within the templates
            TemplateBinding,
            /// foreachbinidng that in fact don't need an attached template
            /// configures the html that will be cloned for each iteration of the collection
            ForeachBinding,
            /// high perfomance foreachbinidng that in fact don't need an attached template
            /// configures the html that will be cloned for each iteration of the collection
            /// (special behavior for arrays)
            FastForeachBinding
        }
        [DefaultValue(BindingTypeEnum.TemplateBinding)]
        public BindingTypeEnum BindingType { get; set; }

        /// <summary>
        /// This and the column name properties pass straight through to the model, so they share
        /// its state.
        /// </summary>
        [DefaultValue(null)]
        public string RowFilter
        {
            get { return _model.RowFilter; }
            set { _model.RowFilter = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public CustomFieldSet FieldSet
        {
            get { return _model.FieldSet; }
            set { _model.FieldSet = value; }
        }

        [DefaultValue(null)]
        public string IDFieldSetColName
        {
            get { return _model.IDFieldSetColName; }
            set { _model.IDFieldSetColName = value; }
        }

        [DefaultValue(null)]
        public string FieldSetColName
        {
            get { return _model.FieldSetColName; }
            set { _model.FieldSetColName = value; }
        }

        [DefaultValue(null)]
        public string IDResultSetColName
        {
            get { return _model.IDResultSetColName; }
            set { _model.IDResultSetColName = value; }
        }

        [DefaultValue(null)]
        public string ResultSetColName
        {
            get { return _model.ResultSetColName; }
            set { _model.ResultSetColName = value; }
        }

        [DefaultValue(null)]
        public string isValidColName
        {
            get { return _model.isValidColName; }
            set { _model.isValidColName = value; }
        }

        public enum RepeaterElementTypeEnum { Div, Ul, Select }
        [DefaultValue(RepeaterElementTypeEnum.Div)]
        public RepeaterElementTypeEnum RepeaterElementType { get; set; }

        ///<summary>
        /// Template can be used in the case of a template binding required by the {0}BindingType set including hmtl code to be rendered. 
        ///</summary>
        private string template;
        /// <summary>
        /// The same template markup either goes inline as foreach content or into a script block
        /// for the template binding.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(KoCustomFieldSet))]
        [Category("KoCustomFields")]
        public string Template
        {
            get { return template; }
            set { template = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            if (!Visible && !AllowUIsetVisible) { return; }

            doRender(writer);
        }

        protected override void doRender(HtmlTextWriter output)
        {
            var TemplateID = this.ClientID + "tmpl";
            var key = ModelData.CompositeKey;

            output.WriteBeginTag("div");

            // The outer div gets the standard bindings plus the label class as its class
            // attribute.
            var dataBindings = GetStandardDataBindings(key,false,false,true);

            output.WriteAttribute("data-bind", dataBindings.ToString());
            output.WriteAttribute("class", Label.Class);
            output.Write(">");

            // The enum name, such as Div, Ul or Select, is used directly as the tag name; HTML tag
            // names are case-insensitive.
            output.WriteBeginTag(RepeaterElementType.ToString());
            output.WriteAttribute("id", this.ClientID);
            // The default binding name "foreach" applies to ForeachBinding and is also passed to
            // the template binding.
            var bindingName = "foreach";
            bool isForeach = false;
            switch (this.BindingType)
            {
                case BindingTypeEnum.ForeachBinding:
                    isForeach = true;
                    break;

                case BindingTypeEnum.FastForeachBinding:
                    //for on optimized binding try with fastforeach binding
                    // has some side effects to the data array maybe update requests are not responsed with the result in the view
                    bindingName = "fastForEach";
                    isForeach = true;
                    break;

                case BindingTypeEnum.TemplateBinding:
                default:
                    break;
            }

            if (isForeach)
            {
                // Foreach binds the "fields" collection and clones the inline content once for
                // each item.
                dataBindings = GetForeachBinding(key,"fields", bindingName,false,false,true);
            }
            else
            {
                // The template is looked up by TemplateID, which must match the id of the script
                // block below.
                dataBindings = GetTemplateBinding(key, TemplateID, "fields", "foreach", false, false, true);
            }
            output.WriteAttribute("data-bind", dataBindings.ToString());
            this.WriteCommonHtmlAttributes(output);
            output.Write(">");

            //  Render html only in case that we use a foreach binding
            if (isForeach) { output.Write(this.template); }
            output.WriteEndTag(RepeaterElementType.ToString());

            //  Render Template only in case that we use a template binding
            if (!isForeach)
            {
                // A script of type text/html is not run by the browser, so Knockout can read it as
                // a template.
                output.WriteBeginTag("script");
                output.WriteAttribute("type", "text/html");
                output.WriteAttribute("id", TemplateID);
                output.Write(">");
                output.Write(this.template);
                output.WriteEndTag("script");
            }

            output.WriteEndTag("div");
        }


        public override IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs)
        {
            var serializableData = new KoSerializableCustomFieldSet(this._model, (IWebAppControlModelView)this);
            // The page must implement IVController_All with a logged-in Ticket.User, or the casts
            // throw; the UI and system languages of that user are passed on.
            KoCustomFieldSetData.Generate(serializableData, this.FieldSet, ((IUserLight)((IVController_All)this.Page).Ticket.User).SpracheUI, ((IVController_All)this.Page).Ticket.User.SpracheSystem, false);
            return serializableData;
        }
    }
}
