/*
 * Time-of-day custom field that stores an optional default TimeSpan. For XML the value goes
 * through a string property, because the XmlSerializer does not write TimeSpan as an attribute.
 * Results accept either a TimeSpan or a DateTime. The only validation rule is Required.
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
    //  Time Field
    //
    // --------------------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------------------

    [DataContract(Name = "Time")]
    [XmlSerializerFormat]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<CustomField_Time>))]
    public class CustomField_Time : CustomField
    {

        public CustomField_Time()
            : base(CustomFieldEnum.Time)
        {
        }

        /// <summary>
        /// Serialized directly only by DataContract. XmlIgnore routes XML through ValueXml.
        /// </summary>
        [DataMember(Name = "val", EmitDefaultValue = false)]
        [XmlIgnore]
        [DefaultValue(null)]
        [TypeConverter(typeof(ValueConverter<TimeSpan?>))]
        public TimeSpan? Value { get; set; }

        /// <summary>
        /// XML attribute "val" in xs:duration form from XmlConvert, for example 8 h 30 min becomes
        /// "PT8H30M". A null or empty string reads back as null.
        /// </summary>
        [XmlAttribute(AttributeName = "val")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string ValueXml
        {
            get { return Value.HasValue ? XmlConvert.ToString(Value.Value) : null; }
            set { Value = string.IsNullOrEmpty(value) ? (TimeSpan?)null : XmlConvert.ToTimeSpan(value); }
        }



        public override FieldWidthEnum[] GetFieldWidths()
        {
            return new FieldWidthEnum[] { FieldWidthEnum.Quarter, FieldWidthEnum.Half };
        }

        /// <summary>
        /// Returns the default time; a matrix column falls back to it when no default result is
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
            CustomFieldResult_Time result = new CustomFieldResult_Time(resultSet, this);
            result.SetResult(defaultResult != null ? defaultResult.GetResult() : null);
            return result;
        }

        /// <summary>
        /// Normalizes the stored result to a TimeSpan before checking Required.
        /// </summary>
        public override bool ValidateResult(IHaveACustomFieldResult result)
        {

            bool valid = true;

            object value = result.GetResult();
            TimeSpan? time;
            // A boxed null matches neither type test, so .Value on the DateTime branch only runs
            // on a real DateTime.
            if (value is TimeSpan?)
            {
                time = (TimeSpan?)value;
            }
            else if (value is DateTime?)
            {
                // A DateTime counts only by its time of day: 14:05 on any date gives 14:05.
                time = ((DateTime?)value).Value.TimeOfDay;
            }
            else
            {
                // Any other type, or null, is treated as no value, so it fails only when Required
                // is true.
                time = null;
            }
            if (Required)
            {
                valid &= time != null;
            }
            return valid;
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when the field is not required.
        /// </summary>
        public override Dictionary<string, object> GetValidatorDictionary()
        {
            Dictionary<string, object> attribs = new Dictionary<string, object>();
            if (Required == true) attribs.Add("required", true);

            return attribs.Count == 0 ? null : attribs;
        }
    }
}
