/*
 * Holds optional validation constraints for a field, and GetValidatorDictionary flattens the ones
 * that are set into a map of rule names and values. With EmitDefaultValue false, the data contract
 * serializer leaves out each property that holds its default, so only active constraints are
 * written. An unset constraint produces no entry, and a validator with none set yields null rather
 * than an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace ValnoVio.Shared.CustomFields
{
    [DataContract]
    [XmlSerializerFormat]
    public class CustomFieldValidator
    {
        [DefaultValue(typeof(decimal?), null), DataMember(EmitDefaultValue = false)]
        public decimal? Min
        {
            get;
            set;
        }

        [DefaultValue(typeof(decimal?), null), DataMember(EmitDefaultValue = false)]
        public decimal? Max
        {
            get;
            set;
        }

        [DefaultValue(typeof(decimal?), null), DataMember(EmitDefaultValue = false)]
        public DateTime? MinDate
        {
            get;
            set;
        }

        [DefaultValue(typeof(decimal?), null), DataMember(EmitDefaultValue = false)]
        public DateTime? MaxDate
        {
            get;
            set;
        }

        [DefaultValue(typeof(decimal?), null), DataMember(EmitDefaultValue = false)]
        public TimeSpan? MinTime
        {
            get;
            set;
        }

        [DefaultValue(typeof(decimal?), null), DataMember(EmitDefaultValue = false)]
        public TimeSpan? MaxTime
        {
            get;
            set;
        }

        [DefaultValue(0), DataMember(EmitDefaultValue = false)]
        public int Step
        {
            get;
            set;
        }

        [DefaultValue(false), DataMember(EmitDefaultValue = false)]
        public bool Required
        {
            get;
            set;
        }

        [DefaultValue(null), DataMember(EmitDefaultValue = false)]
        public string Pattern
        {
            get;
            set;
        }

        [DefaultValue(null), DataMember(EmitDefaultValue = false)]
        public int? MinLength
        {
            get;
            set;
        }

        [DefaultValue(null), DataMember(EmitDefaultValue = false)]
        public int? MaxLength
        {
            get;
            set;
        }

        [DefaultValue(null), DataMember(EmitDefaultValue = false)]
        public string Equal
        {
            get;
            set;
        }

        [DefaultValue(null), DataMember(EmitDefaultValue = false)]
        public string NotEqual
        {
            get;
            set;
        }

        [DefaultValue(false), DataMember(EmitDefaultValue = false)]
        public bool EMail
        {
            get;
            set;
        }

        [DefaultValue(false), DataMember(EmitDefaultValue = false)]
        public bool Date
        {
            get;
            set;
        }

        [DefaultValue(false), DataMember(EmitDefaultValue = false)]
        public bool DateISO
        {
            get;
            set;
        }

        [DefaultValue(false), DataMember(EmitDefaultValue = false)]
        public bool Number
        {
            get;
            set;
        }

        [DefaultValue(false), DataMember(EmitDefaultValue = false)]
        public bool Digit
        {
            get;
            set;
        }

        /// <summary>
        /// Flags add true under their rule name, lengths add their number, and ranges add at most
        /// one min and one max entry. The keys are camel-case strings such as minLength and
        /// dateISO.
        /// </summary>
        public Dictionary<string, object> GetValidatorDictionary()
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();

            if (Required)
            {
                properties.Add("required", true);
            }

            if (Number)
            {
                properties.Add("number", true);
            }

            // HasValue is the test, so a MinLength of 0 is still emitted as minLength 0.
            if (MinLength.HasValue)
            {
                properties.Add("minLength", MinLength.Value);
            }

            if (MaxLength.HasValue)
            {
                properties.Add("maxLength", MaxLength.Value);
            }

            if (EMail)
            {
                properties.Add("email", true);
            }

            if (Date)
            {
                properties.Add("date", true);
            }

            if (DateISO)
            {
                properties.Add("dateISO", true);
            }

            // Only one max entry can appear: a numeric Max wins over MaxDate, which wins over
            // MaxTime. For example, Max 10 together with a MaxDate yields max 10, and the date is
            // dropped. The else chain also keeps Add from throwing on a duplicate key.
            if (Max != null)
            {
                properties.Add("max", Max.Value);
            }
            else if (MaxDate.HasValue)
            {
                properties.Add("max", MaxDate.Value);
            }
            else if (MaxTime.HasValue)
            {
                properties.Add("max", MaxTime.Value);
            }

            // The lower bound uses the same precedence: Min, then MinDate, then MinTime.
            if (Min != null)
            {
                properties.Add("min", Min.Value);
            }
            else if (MinDate.HasValue)
            {
                properties.Add("min", MinDate.Value);
            }
            else if (MinTime.HasValue)
            {
                properties.Add("min", MinTime.Value);
            }

            // A step of zero or less counts as unset.
            if (Step > 0)
            {
                properties.Add("step", Step);
            }

            // Null and empty strings both count as unset for equal and notEqual.
            if (!string.IsNullOrEmpty(Equal))
            {
                properties.Add("equal", Equal);
            }

            if (!string.IsNullOrEmpty(NotEqual))
            {
                properties.Add("notEqual", NotEqual);
            }

            if (Digit)
            {
                properties.Add("digit", true);
            }

            // Returns null when no constraint was active, so callers test for null instead of
            // checking for an empty dictionary.
            if (properties.Count == 0)
            {
                return null;
            }

            return properties;

        }
    }
}
