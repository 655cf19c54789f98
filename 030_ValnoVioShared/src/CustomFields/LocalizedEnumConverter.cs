using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Globalization;

namespace ValnoVio.Shared.CustomFields
{
    /// <summary>
    /// EnumConverter with localization of the Enum values.
    /// </summary>
    public class LocalizedEnumConverter : EnumConverter
    {
        private class LookupTable : Dictionary<string, object>
        {
        }

        /// <summary>
        /// One lookup table per culture, built on first use; there is no locking, so the cache
        /// assumes single-threaded use such as the UI thread.
        /// </summary>
        private Dictionary<CultureInfo, LookupTable> _lookupTables = new Dictionary<CultureInfo, LookupTable>();
        private bool _isFlagEnum;
        private Array _flagValues;

        private LookupTable GetLookupTable(CultureInfo culture)
        {
            LookupTable lookupTable = null;

            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            if (!_lookupTables.TryGetValue(culture, out lookupTable))
            {
                // First time to be asked to convert for this culture.
                // Build lookup table correlating type values with strings.
                lookupTable = new LookupTable();
                // Built from the standard values, so a subclass that narrows GetStandardValues
                // also narrows which texts can be parsed back.
                foreach (object value in GetStandardValues())
                {
                    string text = GetValueText(culture, value);
                    if (text != null)
                    {
                        // Add throws if two values localize to the same text, so translations must
                        // be unique within one enum.
                        lookupTable.Add(text, value);
                    }
                }
                _lookupTables.Add(culture, lookupTable);
            }

            return lookupTable;
        }

        // Returns the localized text for the type value from the custom field data provider,
        // falling back on the resource key.
        private string GetValueText(CultureInfo culture, object value)
        {
            var type = value.GetType();
            // The key is "<EnumType>_<Name>", e.g. "FieldWidthEnum_Half".
            var resourceKey = string.Format("{0}_{1}", type.Name, value.ToString());
            string text = null;

            if (CustomFieldDataProvider.DataProvider != null)
            {
                // The fallback passed to the provider is the bare enum name, while the fallback
                // with no provider is the full resource key, so the two cases show different text.
                text = CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", resourceKey, value.ToString());
            }

            if (text == null)
            {
                // fall back on the resource key
                text = resourceKey;
            }

            return text;
        }

        private bool IsSingleBitValue(ulong value)
        {

            // single bit implies only one bit set
            switch (value)
            {
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    // Clears the lowest set bit; the result is zero only for a power of two, e.g.
                    // 4 & 3 == 0 but 6 & 5 == 4.
                    return (value & (value - 1)) == 0;
            }
        }

        private string GetFlagValueText(CultureInfo culture, object value)
        {
            // A value that is itself defined, including a named combination, is shown as one entry
            // instead of being split into bits.
            if (Enum.IsDefined(value.GetType(), value))
            {
                return GetValueText(culture, value);
            }

            // Convert.ToUInt32 limits flag enums to values that fit in 32 bits.
            ulong remainingFlags = Convert.ToUInt32(value);
            string flagText = null;
            foreach (object flagValue in _flagValues)
            {
                ulong iFlag = Convert.ToUInt32(flagValue);
                // Only single-bit flags are listed, so named multi-bit members are not repeated; a
                // value of 0 that is not defined gives null.
                if (IsSingleBitValue(iFlag) && ((iFlag & remainingFlags) == iFlag))
                {
                    string flagText2 = GetValueText(culture, flagValue);
                    if (flagText == null)
                    {
                        flagText = flagText2;
                    }
                    else
                    {
                        flagText = string.Format("{0}, {1}", flagText, flagText2);
                    }
                }
            }

            return flagText;
        }

        private object GetValue(CultureInfo culture, string text)
        {
            LookupTable lookupTable = GetLookupTable(culture);

            object value = null;
            lookupTable.TryGetValue(text, out value);
            return value;
        }

        private object GetFlagValue(CultureInfo culture, string text)
        {
            LookupTable lookupTable = GetLookupTable(culture);

            // Parses the ", " joined form from GetFlagValueText, e.g. "A, C" becomes A | C; one
            // unknown part makes the whole text fall back to the base converter.
            string[] values = text.Split(new char[] { ',' });
            ulong convertedValue = 0;
            foreach (string value in values)
            {
                object next = null;

                string trimmedValue = value.Trim();
                if (!lookupTable.TryGetValue(trimmedValue, out next))
                {
                    return null;
                }
                convertedValue |= Convert.ToUInt32(next);
            }

            return Enum.ToObject(EnumType, convertedValue);
        }

        ///<summary>
        ///Constructor.
        ///</summary>
        ///<param name="type">The type of the converter.</param>
        public LocalizedEnumConverter(Type type)
            : base(type)
        {
            // Flags handling is decided once per converter, from the enum type passed in.
            object[] attributes = type.GetCustomAttributes(typeof(FlagsAttribute), true);  // 'true' == include inherited
            _isFlagEnum = attributes.Length > 0;
            if (_isFlagEnum)
            {
                _flagValues = Enum.GetValues(type);
            }
        }

        /// <summary>
        /// this member converts a localized string into the value of the enum,
        /// falling back on the enum names.
        /// </summary>
        /// <param name="context">context info</param>
        /// <param name="culture">current Culture</param>
        /// <param name="value">The value to convert.</param>
        /// <returns></returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is String )
            {
                // use lookup table to convert strings to enum values
                object result = _isFlagEnum ? 
                    GetFlagValue(culture, ((string)value)) : 
                    GetValue(culture, ((string)value));
                // Text not found among the localized texts is still accepted as an enum name or
                // number through the base converter.
                if (result == null)
                {
                    // fall back on enum names
                    result = base.ConvertFrom(context, culture, value);
                }
                return result;
            }

            // fall back on enum values
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// this member converts the value of the enum into a string
        /// </summary>
        /// <param name="context">context info</param>
        /// <param name="culture">current Culture</param>
        /// <param name="value">The value of the enum.</param>
        /// <param name="destinationType">The type to convert this into.</param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string conversion is localized; other targets and null values go to the base
            // converter.
            if (value != null && destinationType == typeof(string))
                if (!_isFlagEnum)
                    return GetValueText(culture, value);
                else
                    return GetFlagValueText(culture, value);
            
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// helper member to convert enums into a string.
        /// </summary>
        /// <param name="value">value to convert.</param>
        /// <returns></returns>
        public static string ConvertToString(Enum value)
        {
            // Goes through TypeDescriptor, so the text comes from whichever converter is
            // registered for the enum type.
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(value);
        }

        /// <summary>
        /// helper member which returns a list of Enum values with the choice represetnaion (string).
        /// </summary>
        /// <param name="enumType">the enumerationtype.</param>
        /// <param name="culture">the culture (for localization).</param>
        /// <returns></returns>
        public static List<KeyValuePair<Enum, string>> GetValues(Type enumType, CultureInfo culture)
        {
            var values = new List<KeyValuePair<Enum, string>>();
            var converter = TypeDescriptor.GetConverter(enumType);

            // Lists every declared value, not just the standard values a converter may narrow.
            foreach (Enum value in Enum.GetValues(enumType))
            {
                var kvp = new KeyValuePair<Enum, string>(value, converter.ConvertToString(null, culture, value));
                values.Add(kvp);
            }
            return values;
        }
        /// <summary>
        /// helper member which returns a list of Enum values with the choice represetnaion (string).
        /// </summary>
        /// <param name="enumType">the enumerationtype.</param>
        /// <returns></returns>
        public static List<KeyValuePair<Enum, string>> GetValues(Type enumType)
        {
            return GetValues(enumType, CultureInfo.CurrentUICulture);
        }
    }
}
