/*
 * Limits the field widths offered in a property grid to a list of standard values, with
 * LocalizedEnumConverter supplying the FieldWidthEnum display texts. Without a context, Quarter,
 * Half and Full are all offered; otherwise the edited CustomField supplies its own widths.
 */
using System;
using System.ComponentModel;

namespace ValnoVio.Shared.CustomFields
{
    public class FieldWidthConverter : LocalizedEnumConverter
    {
        public FieldWidthConverter()
            : base(typeof(FieldWidthEnum))
        {
            
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (context == null)
            {
                return new StandardValuesCollection(new[] { FieldWidthEnum.Quarter, FieldWidthEnum.Half, FieldWidthEnum.Full });
            }
            else
            {
                // context.Instance must be a CustomField.
                return new StandardValuesCollection((context.Instance as CustomField).GetFieldWidths());
            }
        }
    }
}
