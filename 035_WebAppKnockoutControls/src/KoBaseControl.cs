/*
 * Base for Knockout-bound web controls. Each control owns a model node of type T and a validator
 * of type TV, both created in the constructor, and exposes the model's fields as designer
 * properties. Render wraps the subclass's doRender between CssRenderingHelper begin and end calls
 * when the control is visible, after adding column-width and read-only label classes. The
 * Get...Binding helpers build data-bind strings from the model's composite key, and
 * WriteCommonHtmlAttributes writes the id, attributes, style, class and edit mode marker.
 * Visibility and enabled state combine the WebControl flags with the model's LocVisible and
 * LocEnabled unless IgnoreLocalizationRights is set.
 */
using ValnoVio.eCInterfaces.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApp.ControlModel.Interfaces;
using WebApp.ControlModel.Validation;
using WebApp.Interfaces;
using WebApp.KnockoutControls.Protokoll;

namespace WebApp.KnockoutControls
{
    [ToolboxData("<{0}:KoBaseControl runat=server></{0}:KoBaseControl>")]
    public abstract class KoBaseControl<T, TV> : WebControl, INCSSRendering, IWebAppControlModelView
        where T : IWebAppControlModelNode, new()
        where TV : KoValidatorBase, new()
    {
        /// <summary>
        /// Cache for IsEditMode: the controller is asked once, on first read. Later reads return
        /// the stored value even if the controller's state changes.
        /// </summary>
        private bool? _isEditMode;
        protected bool IsEditMode
        {
            get
            {
                if (!_isEditMode.HasValue)
                    _isEditMode = getController().IsEditMode;
                return _isEditMode.Value;
            }
        }

        private bool? _isTestMode;

        /// <summary>
        /// Cached like IsEditMode. When true, WriteCommonHtmlAttributes writes the id attribute
        /// even if RenderClientID is false.
        /// </summary>
        protected bool IsTestMode
        {
            get
            {
                if (!_isTestMode.HasValue)
                    _isTestMode = getController().IsTestMode;
                return _isTestMode.Value;
            }
        }

        protected readonly T _model;

        private readonly TV validator;

        private readonly CssLabel label = new CssLabel();

        int _CssColumnWidth;
        public Boolean _readOnly;
        private bool _ignoreLocalizationRights;

        /// <summary>
        /// Creates the model node and validator this control owns. Both fields are readonly, so
        /// ModelData, Validation and the interface properties return these same instances for the
        /// control's lifetime.
        /// </summary>
        protected KoBaseControl(ControlViewType viewType)
        {
            AllowUIsetEditable = false;
            ViewType = viewType;
            _model = new T();
            validator = new TV();
            ClientIDMode = ClientIDMode.Inherit;
        }


        protected KoBaseControl(ControlViewType viewType, IWebAppControlModelNode b, KoValidatorBase c)
        {
            AllowUIsetEditable = false;
            ViewType = viewType;
            _model = new T();
            validator = new TV();
            ClientIDMode = ClientIDMode.Inherit;
        }

        protected abstract void doRender(HtmlTextWriter writer);

        /// <summary>
        /// True only when the validator is a KoValidator whose Required compares equal to true. Any
        /// other validator type gives false.
        /// </summary>
        public bool ControlNeedsValidation
        {
            get
            {
                bool rv = false;
                var v = validator as KoValidator;
                if (v != null)
                {
                    if (v.Required == true)
                        rv = true;
                }
                return rv;
            }
        }

        public abstract IWebAppSerializableData CreateSerializableData(IWebAppSerializableDataEventArgs eventArgs);

        /// <summary>
        /// gibt die Art des Viewtyps wieder [Single, MultiGrid, MultiList]
        /// </summary>
        public ControlViewType ViewType { get; protected set; }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        IWebAppControlModelNode IWebAppControlModelView.Model
        {
            get { return _model; }
        }

        [Category("Data"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.Attribute)]
        public T ModelData
        {
            get { return _model; }
        }

        [Bindable(true),
        Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.Attribute)]
        public CssLabel Label
        {
            get { return label; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        IControlModelValidator IWebAppControlModelView.Validator
        {
            get { return validator; }
        }

        [Bindable(true),
        Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.Attribute)]
        public TV Validation
        {
            get { return validator; }
        }

        [Bindable(true),
        DefaultValue(false),
        Category("Appearance")]
        public bool AllowUIsetEditable { get; set; }

        [Bindable(true),
        DefaultValue(false),
        Category("Appearance")]
        public bool AllowUIsetEnabled { get; set; }

        /// <summary>
        /// setzt UIsetVisible, kann zur Laufzeit dann via Response.Steuerbefehle[] über Wert false gesteuert werden, 
        /// im Responseblock <FelderDisable Liste="UIsetVisible_KoButton0" /> rendert das Element trotz Responsewert false an
        /// </summary>
        [Bindable(true),
        DefaultValue(false),
        Category("Appearance")]
        public bool AllowUIsetVisible { get; set; }

        [Bindable(true),
        DefaultValue(false),
        Category("KoControls")]
        public int ChangeDelay { get; set; }

        [Bindable(true),
        DefaultValue(false),
        Category("KoControls")]
        public bool IgnoreSetReadOnly { get; set; }

        [Bindable(true),
        DefaultValue(false),
        Category("Appearance")]
        public bool AutoFocus { get; set; }

        [Bindable(true),
        DefaultValue(false),
        Category("KoControls"),
        Description("gibt an, ob die ClientID mit gerendert werden soll")]
        public bool RenderClientID { get; set; }

        [Bindable(true),
        DefaultValue(false),
        Category("KoControls"),
        Description("The amount of columns in the Css Framework. (Integer between 1 to 12)")]
        public int CssColumnWidth
        {
            get { return _CssColumnWidth; }
            // Values outside 1 to 12 are ignored and the previous width is kept, so setting 0 or
            // 13 changes nothing. The starting width is 0, which Render treats as no column class.
            set
            {
                if (value > 0 && value <= 12)
                    _CssColumnWidth = value;
            }
        }


        [Bindable(true),
        DefaultValue(false),
        Category("Appearance")]
        public Boolean ReadOnly
        {
            // A disabled control always reports read-only. Enabled itself also returns false while
            // _readOnly is set, so the two flags feed each other.
            get { return !Enabled || _readOnly; }
            set
            {
                _readOnly = value;
            }
        }

        [Bindable(true), Category("KoControls"), DefaultValue(false), Description("bei IgnoreLocalizationRights=true werden Visible und Enabled über die Rechteeinstellung ignoriert")]
        public bool IgnoreLocalizationRights
        {
            get { return _ignoreLocalizationRights; }
            set
            {
                _ignoreLocalizationRights = value;
            }
        }

        [Bindable(true),
        Category("KoControls"),
        DefaultValue(true)]
        public override bool Enabled
        {
            // Unless localization rights are ignored, the model's LocEnabled must also be true. In
            // either case a set _readOnly makes the control report disabled. The setter changes
            // only the WebControl flag.
            get
            {
                if (!_ignoreLocalizationRights)
                {
                    return ModelData.LocEnabled && base.Enabled && !_readOnly;
                }
                else
                {
                    return base.Enabled && !_readOnly;
                }
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// eine Möglichkeit für das Rendering zu schauen, ob das Control sichtbar ist oder nicht.
        /// Standardmäßig wird hier das in der Oberklasse definierte "Visible" geliefert, kann aber
        /// überschrieben werden.
        /// </summary>
        public virtual Boolean ControlVisible
        {
            get { return base.Visible; }
        }



        [Bindable(true), Category("Appearance"), DefaultValue(true)]
        public override Boolean Visible
        {
            // AllowUIsetVisible forces true regardless of the WebControl flag and LocVisible.
            // LocVisible is left out of the check when IgnoreLocalizationRights is set.
            get
            {
                if (_ignoreLocalizationRights)
                    return base.Visible || AllowUIsetVisible;
                else
                    return (ModelData.LocVisible && base.Visible) || AllowUIsetVisible;
            }
            set { base.Visible = value; }
        }


        [Bindable(true),
        DefaultValue(RenderModeEnum.InputField),
        Category("Appearance")]
        public RenderModeEnum RenderMode { get; set; }


        [Bindable(true),
        DefaultValue(TrackDirtyEnum.DontTrackDirty),
        Category("KoControls")]
        public TrackDirtyEnum TrackDirty
        {
            get
            {
                // The value lives on the model node, not in the control.
                T d = _model;
                return d.TrackDirty;
            }
            set
            {
                T d = _model;
                d.TrackDirty = value;
            }
        }

        [Bindable(true),
        DefaultValue((string)null),
        Category("KoControls"),
        Description("Format: DataObjekt.DataAttribute")]
        public virtual String DataMember
        {
            // Returns null when no DataObjekt is set and the object alone when there is no
            // attribute; otherwise it returns Object.Attribute, e.g. Order and Total give
            // Order.Total.
            get
            {
                T d = _model;
                if (String.IsNullOrEmpty(d.DataObjekt))
                    return null;

                var key = "{0}.{1}";
                d = _model;
                String objectName = d.DataObjekt;
                d = _model;
                if (String.IsNullOrEmpty(d.DataAttribute))
                {
                    d = _model;
                    return d.DataObjekt;
                }
                else
                {
                    d = _model;
                    String attributeName = d.DataAttribute;
                    return String.Format(key, objectName, attributeName);
                }
            }
            set
            {
                T d;

                // Null or empty clears both fields. Otherwise the value is split on dots and empty
                // parts are dropped: Order.Total sets both fields, Order sets only DataObjekt and
                // keeps the current DataAttribute, and three or more parts change nothing.
                if (String.IsNullOrEmpty(value))
                {
                    d = _model;
                    d.DataObjekt = null;
                    d = _model;
                    d.DataAttribute = null;
                    return;
                }
                String[] a = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                switch (a.Length)
                {
                    case 1:
                        d = _model;
                        d.DataObjekt = a[0];
                        break;
                    case 2:
                        d = _model;
                        d.DataObjekt = a[0];
                        d = _model;
                        d.DataAttribute = a[1];
                        break;
                }
            }
        }

        [Bindable(true),
        DefaultValue(false),
        Category("KoControls")]
        public AutoPostBackValue AutoRequestAfterValueChanged
        {
            get
            {
                // Like TrackDirty, read from and written to the model node.
                T d = _model;
                return d.AutoRequestAfterValueChanged;
            }
            set
            {
                T d = _model;
                d.AutoRequestAfterValueChanged = value;
            }
        }

        [Bindable(true),
        DefaultValue((string)null),
        Category("KoControls"),
        Description("Format: LocObjet.LocAttribut")]
        public virtual String LocSecMember
        {
            // Builds LocObjekt.LocAttribute the same way DataMember does, returning null when
            // LocObjekt is empty.
            get
            {
                T d = _model;
                if (String.IsNullOrEmpty(d.LocObjekt))
                    return null;

                var key = "{0}.{1}";
                d = _model;
                String objectName = d.LocObjekt;
                d = _model;
                if (String.IsNullOrEmpty(d.LocAttribute))
                {
                    d = _model;
                    return d.LocObjekt;
                }
                else
                {
                    d = _model;
                    String attributeName = d.LocAttribute;
                    return String.Format(key, objectName, attributeName);
                }
            }
            set
            {
                T d;
                

                // Parses like the DataMember setter: two parts set both fields, one part sets only
                // LocObjekt, other counts leave both unchanged, and empty input clears both.
                if (String.IsNullOrEmpty(value))
                {
                    d = _model;
                    d.LocObjekt = null;
                    d = _model;
                    d.LocAttribute = null;
                    return;
                }

                String[] array = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                if (array.Length == 2)
                {
                    d = _model;
                    d.LocObjekt = array[0];
                    d = _model;
                    d.LocAttribute = array[1];
                }
                else if (array.Length == 1)
                {
                    d = _model;
                    d.LocObjekt = array[0];
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool LabelLocalisationEmpty { get; set; }

        /// <summary>
        /// Magic Property.<BR>
        /// do not modify!
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public IValidationResults ValidationResults { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public bool hasPostData
        {
            get
            {
                return PostData != null;
            }
        }

        /// <summary>
        /// wird beim Request gesetzt für spätere Behandlung
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public IWebAppSerializableData PostData { get; set; }

        public virtual String AdditionalClasses { get; set; }

        /// <summary>
        /// Appends className after a space unless CssClass already contains it as a substring, so
        /// checkClassAdded("btn") adds nothing to "btnIcon". A null or empty CssClass is replaced
        /// outright.
        /// </summary>
        protected void checkClassAdded(String className)
        {
            if (CssClass == null || CssClass == String.Empty)
            {
                CssClass = className;
            }
            else if (CssClass.Contains(className) == false)
            {
                CssClass = CssClass + " " + className;
            }
        }


        /// <summary>
        /// Combines the standard bindings with a Knockout template binding. For key k, template row
        /// and attribute items, the tail is template: { name: 'row', foreach: k.items }.
        /// </summary>
        protected StringBuilder GetTemplateBinding(string compositeKey, string templateName, string attribute, string type = "foreach", bool enable = true, bool readOnly = false, bool visible = true)
        {
            System.Text.StringBuilder sb = GetStandardDataBindings(compositeKey, enable, readOnly, visible);
            if (sb.Length > 0)
                sb.Append(", ");
            sb.AppendFormat("template: {{ name: '{0}', {1}: {2}.{3} }}", templateName, type, compositeKey, attribute);
            return sb;
        }

        /// <summary>
        /// Like GetTemplateBinding, but binds the type directly without a template name, e.g.
        /// foreach: k.items.
        /// </summary>
        protected StringBuilder GetForeachBinding(string compositeKey, string attribute, string type = "foreach", bool enable = true, bool readOnly = false, bool visible = true)
        {
            System.Text.StringBuilder sb = GetStandardDataBindings(compositeKey, enable, readOnly, visible);
            if (sb.Length > 0)
                sb.Append(", ");
            sb.AppendFormat("{0}: {1}.{2}", type, compositeKey, attribute);
            return sb;
        }

        /// <summary>
        /// Adds bindingType : key.attribute after the standard bindings. With the defaults,
        /// GetStandardDataBindings("value", "k") yields visible : k.v, enable : k.e, value : k.val.
        /// </summary>
        protected StringBuilder GetStandardDataBindings(string bindingType, string compositeKey, string attribute = "val", bool enable = true, bool readOnly = false, bool visible = true)
        {
            System.Text.StringBuilder sb = GetStandardDataBindings(compositeKey, enable, readOnly, visible);
            if (sb.Length > 0)
                sb.Append(", ");
            sb.AppendFormat("{0} : {1}.{2}", bindingType, compositeKey, attribute);
            return sb;
        }

        /// <summary>
        /// Each set flag adds a clause ending in ", ", and the last two characters are cut off at
        /// the end, so the defaults give visible : k.v, enable : k.e. With all flags false the
        /// result stays empty and is not trimmed, and callers then add no separating comma.
        /// </summary>
        protected StringBuilder GetStandardDataBindings(string compositeKey, bool enable = true, bool readOnly = false, bool visible = true)
        {
            System.Text.StringBuilder sb = new StringBuilder();
            if (visible)
                sb.AppendFormat("visible : {0}.v, ", compositeKey);
            if (readOnly)
                sb.AppendFormat("readOnly : {0}.r, ", compositeKey);
            if (enable)
                sb.AppendFormat("enable : {0}.e, ", compositeKey);
            if (sb.Length > 0)
                sb.Length -= 2;
            return sb;
        }


        /// <summary>
        /// Virtual hook that does nothing here.
        /// </summary>
        public virtual void ViewDataBind(DataSet daten, DataSet dsMetaDaten)
        {
        }

        /// <summary>
        /// True means enabled and editable, false means disabled and read-only. The read-only flag
        /// alone already makes Enabled report false.
        /// </summary>
        public void SetEnabledAndReadonlyState(bool enabled)
        {
            Enabled = enabled;
            ReadOnly = !enabled;
        }


        /// <summary>
        /// Jede Methode die das Visible besitzt, muss das Rendering überschreiben.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Nothing at all is written when neither Visible nor AllowUIsetVisible holds. The
            // subclass's doRender runs only inside this block, between the helper's begin and end
            // markup.
            if (Visible || AllowUIsetVisible)
            {
                // With a width such as 4, " col4-12" goes on the label class when a label is shown
                // (text set with NoLabel off, or an empty spacer). Otherwise it goes on the
                // control's CssClass.
                if (CssColumnWidth > 0)
                {
                    if (!Label.NoLabel && Label.Text != null || Label.EmptySpacer)
                        Label.Class = Label.Class + " col" + CssColumnWidth.ToString() + "-12";
                    else
                        CssClass = CssClass + " col" + CssColumnWidth.ToString() + "-12";
                }

                // Read-only render mode adds InhaltLabel to the label class, and also
                // readonly--label when the control is read-only or disabled.
                if (ReadOnly && RenderMode == RenderModeEnum.ReadOnly)
                    Label.Class += " readonly--label";

                if (RenderMode == RenderModeEnum.ReadOnly)
                    Label.Class += " InhaltLabel";

                CssRenderingHelper.renderBegin(this, writer, ModelData.HelpText, "", ModelData.Text, getVisualBinding);

                doRender(writer);

                CssRenderingHelper.renderEnd(this, writer, ModelData.HelpText);
            }

            return;
        }


        /// <summary>
        /// Returns the visible binding of the model key with a trailing comma and space, e.g.
        /// "visible : k.v, ". Render passes this method to renderBegin as a delegate.
        /// </summary>
        public string getVisualBinding()
        {
            return string.Format("visible : {0}.v, ", ModelData.CompositeKey);
        }

        protected void WriteCommonHtmlAttributes(HtmlTextWriter output)
        {
            WriteCommonHtmlAttributes(output, ClientID, CssClass);
        }

        /// <summary>
        /// The AutoFocus class goes only into the written class attribute; the CssClass property is
        /// not changed. Style is written only when it has entries and class only when it is not
        /// blank, while every entry of Attributes is copied as it is.
        /// </summary>
        protected void WriteCommonHtmlAttributes(HtmlTextWriter output, string clientID, string cssClass)
        {
            if (RenderClientID || IsTestMode)
                output.WriteAttribute("id", clientID);

            foreach (String k in Attributes.Keys)
            {
                output.WriteAttribute(k, Attributes[k]);
            }

            if (AutoFocus)
            {
                if (string.IsNullOrEmpty(cssClass))
                    cssClass = "focusElem";
                else
                    cssClass += " focusElem";
            }

            if (Style.Count > 0)
                output.WriteAttribute("style", Style.Value);

            if (!string.IsNullOrWhiteSpace(cssClass))
                output.WriteAttribute("class", cssClass);

            RenderEditModeAttributes(output);
        }

        /// <summary>
        /// Runs the validator and returns its results. The DataSet argument is not read here.
        /// </summary>
        public virtual IValidationResults ReadPostData(DataSet daten)
        {
            return validator.Validate();
        }

        /// <summary>
        /// In edit mode writes data-editmodeobjekt as LocSecDoneObjekt|LocSecDoneAttribute from the
        /// model. Outside edit mode nothing is written.
        /// </summary>
        protected void RenderEditModeAttributes(HtmlTextWriter writer)
        {
            if (IsEditMode)
            {
                writer.WriteAttribute("data-editmodeobjekt", string.Format("{0}|{1}", _model.LocSecDoneObjekt, _model.LocSecDoneAttribute));
            }
        }

        /// <summary>
        /// Prefers the model's text and falls back to the label text when the model's text is null
        /// or empty.
        /// </summary>
        string IWebAppControlModelView.GetLabelText()
        {
            if (!String.IsNullOrEmpty(ModelData.Text))
                return ModelData.Text;

            return Label.Text;
        }

        /// <summary>
        /// Yields the direct child controls one at a time, lazily; nested children are not
        /// included.
        /// </summary>
        public virtual IEnumerable<System.Web.UI.Control> GetControls()
        {
            foreach (System.Web.UI.Control c in Controls)
            {
                yield return c;
            }
        }

        /// <summary>
        /// Without a Page, the current HTTP handler is used. Either one is cast with as, so a
        /// handler or page that does not implement IVController_All yields null.
        /// </summary>
        protected IVController_All getController()
        {
            if (Page == null)
                return HttpContext.Current.Handler as IVController_All;

            return Page as IVController_All;
        }
    }
}
