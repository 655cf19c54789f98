using System;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace ValnoVio.Shared.CustomFields
{
    ///<summary>
    ///TypeDescriptor for custom field localization.
    ///</summary>
    public sealed class LocalizedCustomTypeDescriptor : CustomTypeDescriptor
    {
        ICustomTypeDescriptor parent;
        object instance;

        /// <summary>
        /// Wraps the default descriptor of a CustomField (or other instance) so property grids show
        /// localized names and categories and hide properties that do not apply.
        /// </summary>
        public LocalizedCustomTypeDescriptor(ICustomTypeDescriptor parent, object instance)
            : base(parent)
        {
            this.parent = parent;
            this.instance = instance;
        }

        /// <summary>
        ///Returns the localized property descriptors of the instance.
        ///</summary>
        ///<returns>The collection of <see cref="LocalizedPropertyDescriptor" />.</returns>
        public override PropertyDescriptorCollection GetProperties()
        {
            return GetProperties(null);
        }

        ///<summary>
        ///Creates LocalizedPropertyDescriptor descriptors for the user interface.
        ///</summary>
        ///<returns>The collection of <see cref="LocalizedPropertyDescriptor" />.</returns>
        ///<param name="attributes">The attributes used to filter the properties.</param>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // A new collection is built rather than filtering in place, so every surviving
            // property is wrapped in a LocalizedPropertyDescriptor.
            var localizedProperties = new PropertyDescriptorCollection(null);

            //invoke the base GetProperties
            var properties = base.GetProperties(attributes);
            foreach (PropertyDescriptor propertyDescriptor in properties)
            {
                // DefaultText is hidden for every instance, template or not.
                if (propertyDescriptor.Name == "DefaultText")
                    continue;

                // Template fields hide their identity and layout properties (Label, Name,
                // FieldWidth) and Required.
                if (instance is CustomField && ((CustomField)instance).IsTemplate)
                {
                    if (propertyDescriptor.Name == "Label" || propertyDescriptor.Name == "Name" || propertyDescriptor.Name == "FieldWidth")
                        continue;

                    if (propertyDescriptor.Name == "Required")
                        continue;
                }


                // Value is shown only on templates; a non-template CustomField hides it.
                if (instance is CustomField && !((CustomField)instance).IsTemplate && propertyDescriptor.Name == "Value")
                    continue;

                // Wrapping keeps the original attributes, so editors and converters declared on
                // the property still apply.
                var localizedProperty = new LocalizedPropertyDescriptor(propertyDescriptor);
                localizedProperties.Add(localizedProperty);
            }                
            return localizedProperties;
        }
    }

    ///<summary>
    ///PropertyDescriptor for custom field localization.
    ///</summary>
    internal class LocalizedPropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor defaultDescriptor;

        ///<summary>
        ///Constructor.
        ///</summary>
        ///<param name="defaultDescriptor">The default PropertyDescriptor to use.</param>
        public LocalizedPropertyDescriptor(PropertyDescriptor defaultDescriptor)
            : base(defaultDescriptor.Name, GetAttributes(defaultDescriptor))
        {
            this.defaultDescriptor = defaultDescriptor;
        }

        /// <summary>
        /// Copies the wrapped descriptor's attributes so the base PropertyDescriptor sees the same
        /// attribute set.
        /// </summary>
        private static Attribute[] GetAttributes(PropertyDescriptor descriptor)
        {
            return descriptor.Attributes.Cast<Attribute>().ToArray();
        }

        ///<summary>
        ///Gets the localized for the display name for the propertyDescriptors property.
        ///</summary>
        public override string DisplayName
        {
            get
            {
                // Without a data provider the unlocalized name is shown, so the grid still works
                // before localization is set up.
                if (CustomFieldDataProvider.DataProvider == null)
                    return defaultDescriptor.DisplayName;
                
                // The resource key is "<ComponentType>_<Property>", e.g. "CustomField_Label"; the
                // key itself is the fallback text, so a missing translation shows the key rather
                // than nothing.
                return CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", defaultDescriptor.ComponentType.Name + "_" + defaultDescriptor.Name, defaultDescriptor.ComponentType.Name + "_" + defaultDescriptor.Name);
            }
        }

        /// <summary>
        ///Computes a value that indicates whether resetting should occur, based on the current value of the property.
        ///</summary>
        /// <returns>true the reset should occur, otherwise false.</returns>
        ///<param name="component">The instance of the component to be tested.</param>
        public override bool CanResetValue(object component)
        {
            // Every behaviour except DisplayName and Category is delegated unchanged to the
            // wrapped descriptor.
            return defaultDescriptor.CanResetValue(component);
        }

        ///<summary>
        ///Gets the type of the component.
        ///</summary>
        public override Type ComponentType
        {
            get { return defaultDescriptor.ComponentType; }
        }

        ///<summary>
        ///Returns the value of the component.
        ///</summary>
        ///<returns>The value.</returns>
        ///<param name="component">The instance of the component to be tested.</param>
        public override object GetValue(object component)
        {
            return defaultDescriptor.GetValue(component);
        }

        ///<summary>
        ///Gets a value to determine whether this property is read-only.
        ///</summary>
        ///<returns>
        ///true is the propertyes text box should be set to read-only, otherwise false.
        ///</returns>
        public override bool IsReadOnly
        {
            get { return defaultDescriptor.IsReadOnly; }
        }

        ///<summary>
        ///Gets the type of the component this property is bound to.
        ///</summary>
        ///<returns>
        ///A <see cref="T:System.type"/> representing the type of component this property is bound to. When the <see cref="M:System.ComponentModel.PropertyDescriptor.GetValue(System.Object)"/> or <see cref="M:System.ComponentModel.PropertyDescriptor.SetValue(System.Object,System.Object)"/> methods are invoked, the object specified might be an instance of this type.
        ///</returns>
        public override Type PropertyType
        {
            get { return defaultDescriptor.PropertyType; }
        }

        ///<summary>
        ///Resets the value for this property of the component.
        ///</summary>
        ///<param name="component">The instance of the component to be tested.</param>
        public override void ResetValue(object component)
        {
            this.defaultDescriptor.ResetValue(component);
        }

        ///<summary>
        ///Sets the value of the component to a different value.
        ///</summary>
        ///<param name="value">The new value.</param>
        ///<param name="component">The instance of the component.</param>
        public override void SetValue(object component, object value)
        {
            defaultDescriptor.SetValue(component, value);
        }

        ///<summary>
        ///Determines a value indicating whether the value of the propertyDescriptor should be persisted.
        ///</summary>
        ///<returns>True if value should be persisted, otherwise false.</returns>
        ///<param name="component">The instance of the component to be tested.</param>
        public override bool ShouldSerializeValue(object component)
        {
            return defaultDescriptor.ShouldSerializeValue(component);
        }

        ///<summary>
        ///Gets the category name of this member.
        ///</summary>
        ///<returns>
        ///The localized category name of this member.
        ///</returns>
        public override string Category
        {
            get
            {
                if (CustomFieldDataProvider.DataProvider == null)
                    return defaultDescriptor.Category;
                // Categories use the key "Category_<category>", with the key as fallback, so
                // properties sharing a category still group under one localized heading.
                return CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", "Category_" + defaultDescriptor.Category , "Category_" + defaultDescriptor.Category);
            }
        }
    }

    ///<summary>
    ///Settings for collection editors.
    ///</summary>
    public class CollectionEditorSettings
    {
        /// <summary>
        /// When set, the collection editor opens with all its controls disabled.
        /// </summary>
        public bool IsReadOnly { get; set; }
    }

    ///<summary>
    ///CollectionEditor with localized properties.
    ///</summary>
    public class ExtendedCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// These are the control names used inside the framework's CollectionForm; lookups by name
        /// fail if they do not match.
        /// </summary>
        const string CTRL_listbox = "listbox";
        const string CTRL_downButton = "downButton";
        const string CTRL_upButton = "upButton";
        const string CTRL_okButton = "okButton";
        const string CTRL_cancelButton = "cancelButton";
        const string CTRL_addButton = "addButton";
        const string CTRL_removeButton = "removeButton";
        const string CTRL_propertyBrowser = "propertyBrowser";
        const string CTRL_overArchingTableLayoutPanel = "overArchingTableLayoutPanel";
        const string CTRL_addRemoveTableLayoutPanel = "addRemoveTableLayoutPanel";
        const string CTRL_okCancelTableLayoutPanel = "okCancelTableLayoutPanel";
        const string CTRL_propertiesLabel = "propertiesLabel";
        const string CTRL_membersLabel = "membersLabel";

        /// <summary>
        /// Static, so subscribers hear about every ExtendedCollectionEditor closing, whatever
        /// instance raised it.
        /// </summary>
        public static event EventHandler EditorClosed;
        
        #region construction
        ///<summary>
        ///Constructor.
        ///</summary>
        ///<param name="type">The type of the collection to edit.</param>
        public ExtendedCollectionEditor(Type type)
            : base(type)
        {
            
        }
        #endregion

        protected override CollectionForm CreateCollectionForm() 
        {
            // Only instances implementing ICollectionEditorController can mark a list read-only;
            // any other instance gets an editable list.
            var controller = Context.Instance as ICollectionEditorController;
            
            var form = base.CreateCollectionForm();

            //Check list is readonly
            if (controller != null)
            {
                // Settings are looked up per property name, so one instance can hold read-only and
                // editable lists side by side.
                var settings = controller.GetSettings(Context.PropertyDescriptor.Name);
                // Disabling the overarching panel disables everything in it (list, buttons,
                // property grid) in one step.
                if (settings != null && settings.IsReadOnly)
                    GetControlByName(form.Controls, CTRL_overArchingTableLayoutPanel).Enabled = false;
            }

            // Unlike the descriptor, this reads CustomFieldDataProvider.DataProvider without a
            // null check, so a data provider must exist before the editor opens.
            form.Text = CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", "CollectionEditor_Caption", "Liste bearbeiten");
            form.HelpButton = false;
            // GetControlByName returns null when a name is not found, so each of these lines needs
            // the named control to exist in the form.
            GetControlByName(form.Controls, CTRL_propertiesLabel).Visible = false;
            GetControlByName(form.Controls, CTRL_membersLabel).Visible = false;
            
            Control control = GetControlByName(form.Controls, CTRL_addButton);
            // The button's current text is the fallback, so a missing translation keeps the
            // framework's own caption.
            control.Text = CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", "CollectionEditor_Add", control.Text);

            control = GetControlByName(form.Controls, CTRL_removeButton);
            control.Text = CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", "CollectionEditor_Remove", control.Text);

            control = GetControlByName(form.Controls, CTRL_okButton);
            control.Text = CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", "CollectionEditor_OK", control.Text);

            control = GetControlByName(form.Controls, CTRL_cancelButton);
            control.Text = CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", "CollectionEditor_Cancel", control.Text);

            // The handler removes itself when the form closes, so reopening does not stack
            // duplicate handlers.
            form.FormClosed += Frm_FormClosed;

            return form;
        }

        private void Frm_FormClosed(object sender, FormClosedEventArgs e)
        {
            ((Form)sender).FormClosed -= Frm_FormClosed;

            if (EditorClosed != null)
                EditorClosed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Searches child controls recursively and returns the first match, or null when none is
        /// found.
        /// </summary>
        private Control GetControlByName(Control.ControlCollection controls, string name)
        {
            Control[] resultControls = controls.Find(name, true);
            if (resultControls.Any())
                return resultControls[0];
            return null;
        }


    }
}
