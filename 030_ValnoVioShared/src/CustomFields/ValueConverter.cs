/*
 * Parses strings into T for property editing and formats values back into strings, leaving the
 * actual conversion to ConvertEx. For a nullable T, an empty string becomes null. A failed parse
 * surfaces as a FormatException that carries a localized message.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace ValnoVio.Shared.CustomFields
{
  /// <summary>
  /// Converts string input into values of type T.
  /// </summary>
  public class ValueConverter<T> : TypeConverter
  {
    /// <summary>
    /// Fetched on the first string conversion and then kept for this converter instance; it falls
    /// back to "Invalid value" when no data provider is set.
    /// </summary>
    private string invalidValueMessage;


    public ValueConverter()
      : base()
    { }



    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return (sourceType == typeof(string)) || base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (!(value is string))
      {
        return base.ConvertFrom(context, culture, value);
      }

      if (invalidValueMessage == null)
      {
        if (CustomFieldDataProvider.DataProvider != null)
          invalidValueMessage = CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", "ERROR.InvalidValue", "Invalid value");
        else
          invalidValueMessage = "Invalid value";
      }

      var t = typeof(T);
      // Example: for int?, "" or null returns null straight away; for int, "" goes on to
      // ConvertEx.
      if (Nullable.GetUnderlyingType(typeof(T)) != null) //Nullable<T> -> trims any empty string to null
      {
        t = Nullable.GetUnderlyingType(typeof(T)); // get underlying type (='real' T)
        if (string.IsNullOrEmpty((string)value))
          return null;
      }
      
      var returnVal = default(T);
      try
      {
        var convertSuccessful = true;
        // Failure can arrive as a false flag or as a FormatException from ToType. Both become a
        // FormatException with invalidValueMessage, so callers always see the same message. Other
        // exception types are not caught.
        returnVal = Midetec.Core.ConvertEx.ToType<T>(value, out convertSuccessful);
        if (!convertSuccessful)
          throw new FormatException(invalidValueMessage);
      }
      catch (System.FormatException)
      {
        throw new System.FormatException(invalidValueMessage);
      }

      return returnVal;
    }


    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
      // A null destinationType is rejected before any conversion is tried.
      if (destinationType == null)
        throw new ArgumentNullException("destinationType");

      // string: NULL -> String.Empty
      if (destinationType == typeof(string))
      {
        // For a nullable T, a null value is passed to the base converter; every other value is
        // formatted by ConvertEx.ToString.
        if (Nullable.GetUnderlyingType(typeof(T)) != null) //Nullable<T>
        {
          var t = Nullable.GetUnderlyingType(typeof(T)); // get underlying type (='real' T)
          if (Midetec.Core.CompareEx.IsNull(value))
            return base.ConvertTo(context, culture, value, destinationType);
        }
        return Midetec.Core.ConvertEx.ToString(value);
      }
      
      return base.ConvertTo(context, culture, value, destinationType);
    }



  }

}
