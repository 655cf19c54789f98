using System.ComponentModel;
using System.Windows.Forms;
using ValnoVio.eCInterfaces.Controls;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// Check box carrying designer-editable object settings (object name and attribute it is bound
    /// to), like MidetecTextBox and MidetecComboBox.
    /// </summary>
    public class MidetecCheckBox : CheckBox, IHaveObjectProperties
    {
        private ObjektProperties cmd = new ObjektProperties();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("MetaData"), MergableProperty(true)]
        [TypeConverter(typeof(ObjektPropertiesConverter))]
        [DefaultValue(typeof(ObjektProperties), "")]
        [Bindable(false)]
        public ObjektProperties ObjektProperties
        {
            get { return cmd; }
            set { cmd = value; }
        }
    }
}
