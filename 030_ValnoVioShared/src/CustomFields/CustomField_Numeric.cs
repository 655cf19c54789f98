/*
 * Numeric custom field with an optional default, a minimum, a maximum, a number of decimals, a
 * unit text and a grouping-separator flag. The min and max setters keep the range ordered by
 * collapsing it to a single value when a new bound would cross the other. ValidateResult and
 * GetValidatorDictionary apply the same Required, min and max rules, one for server-side checking
 * and one to describe them as attributes. Two properties, UseGroupSeparator and
 * HideGroupSeparator, share one backing flag, and only the hide form is serialized.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data.SqlClient;
using Midetec.Core;

namespace ValnoVio.Shared.CustomFields
{
    // --------------------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------------------
    //
    //  Decimal Field
    //
    // --------------------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------------------

    [DataContract(Name = "Numeric")]
    [XmlSerializerFormat]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<CustomField_Numeric>))]
    public class CustomField_Numeric : CustomField
    {

        public CustomField_Numeric()
            : base(CustomFieldEnum.Numeric)
        {
            // Copies the static default once, at construction, so changing the static later does
            // not affect fields that already exist.
            this._hideGroupSep = HideGroupSeperatorDefaultSetting;
        }


        /// <summary>
        /// Process-wide default for new instances. It is a mutable static field shared by all
        /// callers.
        /// </summary>
        public static bool HideGroupSeperatorDefaultSetting = false;

        /// <summary>
        /// Backing flag for both separator properties: true means the separator is hidden.
        /// </summary>
        bool _hideGroupSep;

        [DefaultValue(true)]
        [XmlIgnore]
        [IgnoreDataMember]
        public bool UseGroupSeparator
        {
            get
            {
                return !_hideGroupSep;
            }
            set
            {
                _hideGroupSep = !value;
            }
        }

        [Browsable(false)]
        [DataMember(Name = "hideSep")]
        [XmlAttribute(AttributeName = "hideSep", DataType = "bool")]
        [DefaultValue(false)]
        public bool HideGroupSeparator
        {
            get
            {
                return _hideGroupSep;
            }
            set
            {
                _hideGroupSep = value;
            }
        }

        [DataMember(Name = "decimals")]
        [XmlAttribute(AttributeName = "decimals", DataType = "int")]
        [DefaultValue(0)]
        [TypeConverter(typeof(ValueConverter<int>))]
        public int Decimals { get; set; }

        [DataMember(Name = "unitText")]
        [XmlAttribute(AttributeName = "unitText", DataType = "string")]
        [DefaultValue(null)]
        public string UnitText { get; set; }

        [DataMember(Name = "val", EmitDefaultValue = false)]
        [XmlAttribute(AttributeName = "val", DataType = "decimal")]
        [DefaultValue(null)]
        [TypeConverter(typeof(ValueConverter<decimal?>))]
        public decimal? Value { get; set; }

        private decimal? minValue;
        [DataMember(Name = "minval")]
        [XmlAttribute(AttributeName = "minval", DataType = "decimal")]
        [DefaultValue(null)]
        [TypeConverter(typeof(ValueConverter<decimal?>))]
        public decimal? MinValue
        {
            get
            {
                return minValue;
            }
            set
            {
                // Accepts the new minimum when either bound is null or the range stays ordered.
                // Otherwise both bounds collapse to the new value: with a max of 10, setting the
                // min to 15 gives min = max = 15.
                if (!value.HasValue || !maxValue.HasValue || value <= maxValue)
                {
                    minValue = value;
                }
                else
                {
                    // reset max/min, if min > max
                    maxValue = value;
                    minValue = value;
                }

            }
        }

        private decimal? maxValue;
        [DataMember(Name = "maxval")]
        [XmlAttribute(AttributeName = "maxval", DataType = "decimal")]
        [DefaultValue(null)]
        [TypeConverter(typeof(ValueConverter<decimal?>))]
        public decimal? MaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                // Mirrors the min setter. With a min of 5, setting the max to 3 gives min = max =
                // 3. A null max always clears only the max.
                if (!value.HasValue || !minValue.HasValue || value >= minValue)
                {
                    maxValue = value;
                }
                else
                {
                    // reset max/min, if min > max
                    maxValue = value;
                    minValue = value;
                }
            }
        }

        public override FieldWidthEnum[] GetFieldWidths()
        {
            return new FieldWidthEnum[] { FieldWidthEnum.Quarter, FieldWidthEnum.Half };
        }

        /// <summary>
        /// Returns the default value; a matrix column falls back to it when no default result is
        /// given.
        /// </summary>
        public override object GetValue()
        {
            return Value;
        }

        /// <summary>
        /// The starting value comes from defaultResult if one is supplied, otherwise null; Value is
        /// not used here.
        /// </summary>
        public override CustomFieldResult CreateResult(CustomFieldResultSet resultSet, CustomFieldResult defaultResult)
        {
            CustomFieldResult_Decimal result = new CustomFieldResult_Decimal(resultSet, this);
            result.SetResult(defaultResult != null ? defaultResult.GetResult() : null);
            return result;
        }

        /// <summary>
        /// Checks Required first, then the bounds. Each check runs only if the earlier ones passed.
        /// A null value is never compared with the bounds, so an empty optional field passes. With
        /// min 0 and max 100, 150 fails and 100 passes.
        /// </summary>
        public override bool ValidateResult(IHaveACustomFieldResult result)
        {

            bool valid = true;

            decimal? value = (decimal?)result.GetResult();

            if (Required)
            {
                valid &= value != null;
            }
            if (valid && MinValue != null && value != null)
            {
                valid &= value >= MinValue;
            }
            if (valid && MaxValue != null && value != null)
            {
                valid &= value <= MaxValue;
            }

            return valid;
        }

        /// <summary>
        /// Adds "required", "max" and "min" only where they apply. Returns null when none apply.
        /// </summary>
        public override Dictionary<string, object> GetValidatorDictionary()
        {
            Dictionary<string, object> attribs = new Dictionary<string, object>();
            if (Required == true) attribs.Add("required", true);
            if (MaxValue != null) attribs.Add("max", MaxValue.Value);
            if (MinValue != null) attribs.Add("min", MinValue.Value);

            return attribs.Count == 0 ? null : attribs;
        }
    }
}
