using System;
using System.ComponentModel;
using System.Globalization;

namespace ValnoVio.Shared.CustomFields
{
    /// <summary>
    /// Shows a LocalizableProperty in the property grid as its default text, expandable to the
    /// default text and the languages.
    /// </summary>
    public class LocalizablePropertyObjectConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is LocalizableProperty)
            {
                return ((LocalizableProperty)value).DefaultText;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
