using System;
using System.Windows.Forms;
using ValnoVio.eCInterfaces.Controls;
using System.ComponentModel;

namespace Ecert.Onsite.UI.Controls
{
    /// <summary>
    /// DateTimePicker ergänz um ObjektProperties.
    /// Sorgt auch dafür, dass wenn das Control gecheckt ist, der Wert auch gesetzt bzw. beim DataBinding übernommen wird.
    /// Vereinfacht damit das DataBinding bei einem vorher eventuel ungesetzten DateTimePicker.
    /// </summary>
    public class NullableDateTimePicker : DateTimePicker, IHaveObjectProperties, INotifyPropertyChanged
    {
        private ObjektProperties cmd = new ObjektProperties();

        public NullableDateTimePicker()
        {
            Validating += new CancelEventHandler(NullableDateTimePicker_Validating);
            ValueChanged += new EventHandler(NullableDateTimePicker_ValueChanged);
        }

        void NullableDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Binding is told about ValueOrNull on every change, with or without the check box,
            // as a new date changes it too.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("ValueOrNull"));
            }
        }

        private void NullableDateTimePicker_Validating(object sender, CancelEventArgs e)
        {
        }

        #region Properties
        /// <summary>
        /// Read-only view of the same rule as ValueOrNull: unticked gives null.
        /// </summary>
        public Nullable<DateTime> ValueNullable
        {
            get
            {
                if (Checked)
                {
                    return Value;
                }
                return null;
            }
        }

        public object ValueOrNull
        {
            get
            {
                if (Checked)
                {
                    return Value;
                }
                return null;
            }
            set
            {
                // Null and DBNull both untick the control and leave Value untouched, so an earlier
                // date stays behind the unticked box.
                Checked = value != null && value != DBNull.Value;
                if (value != null && value != DBNull.Value)
                {
                    // Only a boxed DateTime is accepted here; any other non-null type throws
                    // InvalidCastException after Checked has already been set.
                    Value = (DateTime)value;
                }
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        #region IHaveObjectProperties Member
        [Bindable(false)]
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Category("MetaData")]
        [MergableProperty(true)]
        [TypeConverter(typeof(ValnoVio.eCInterfaces.Controls.ObjektPropertiesConverter))]
        [DefaultValue(typeof(ObjektProperties), "")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)] //entscheidend ist DesignerSerializationVisibility.Content
        public ObjektProperties ObjektProperties
        {
            get
            {
                return cmd;
            }
            set
            {
                // Null is stored as given and returned unchanged by the getter.
                cmd = value;
            }
        } 
        #endregion

        /// <summary>
        /// OnValueChanged wird nicht von außerhalb aufgerufen werden können.
        /// Damit aber z.B. die Ebene 4 eine ValidationChecked machen kann, gibt es diese Funktion.
        /// </summary>
        public void ManuallValueChanged()
        {
            // Raises ValueChanged from outside, which also runs
            // NullableDateTimePicker_ValueChanged and so notifies binding.
            this.OnValueChanged(EventArgs.Empty);
        }
    }
}
