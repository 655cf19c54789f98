/*
 * Date custom field. It holds an optional default date, creates date results from it, and checks
 * only the required rule. The value is serialized as an xs:date attribute, so only the date part
 * is written.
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
    //  Date Field
    //
    // --------------------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------------------

    [DataContract(Name = "Date")]
    [XmlSerializerFormat]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<CustomField_Date>))]
    public class CustomField_Date : CustomField
    {

        public CustomField_Date()
            : base(CustomFieldEnum.Date)
        {
        }

        /// <summary>
        /// DataType "date" makes the XmlSerializer write and read only the calendar date; any time
        /// of day in the value is not kept in XML. EmitDefaultValue false omits it from
        /// DataContract output when it is null.
        /// </summary>
        [DataMember(Name = "val", EmitDefaultValue = false)]
        [XmlAttribute(AttributeName = "val", DataType = "date")]
        [DefaultValue(null)]
        [TypeConverter(typeof(ValueConverter<DateTime?>))]
        public DateTime? Value { get; set; }



        public override FieldWidthEnum[] GetFieldWidths()
        {
            return new FieldWidthEnum[] { FieldWidthEnum.Quarter, FieldWidthEnum.Half };
        }

        /// <summary>
        /// Returns the default date as an object; a matrix column falls back to this when no
        /// default result is given.
        /// </summary>
        public override object GetValue()
        {
            return Value;
        }

        /// <summary>
        /// The new result's value is taken from defaultResult if one is supplied, otherwise null;
        /// the field's own Value is not used here.
        /// </summary>
        public override CustomFieldResult CreateResult(CustomFieldResultSet resultSet, CustomFieldResult defaultResult)
        {
            CustomFieldResult_Date result = new CustomFieldResult_Date(resultSet, this);
            result.SetResult(defaultResult != null ? defaultResult.GetResult() : null);
            return result;
        }

        /// <summary>
        /// The only rule is Required: a null value fails only when Required is true, so an empty
        /// optional date is always valid.
        /// </summary>
        public override bool ValidateResult(IHaveACustomFieldResult result)
        {

            bool valid = true;

            DateTime? value = (DateTime?)result.GetResult();

            if (Required)
            {
                valid &= value != null;
            }

            return valid;
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when there is nothing to validate.
        /// </summary>
        public override Dictionary<string, object> GetValidatorDictionary()
        {
            Dictionary<string, object> attribs = new Dictionary<string, object>();
            if (Required == true) attribs.Add("required", true);

            return attribs.Count == 0 ? null : attribs;
        }
    }
}
