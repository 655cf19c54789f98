/*
 * Line field: a layout-only custom field with a fixed half width that never holds a value and can
 * never be marked required.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Data.SqlClient;
using Midetec.Core;

namespace ValnoVio.Shared.CustomFields
{
    // --------------------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------------------
    //
    //  Line Field
    //
    // --------------------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------------------

    [DataContract(Name = "Line")]
    [XmlSerializerFormat]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<CustomField_Line>))]
    public class CustomField_Line : CustomField
    {

        /// <summary>
        /// Passes CustomFieldEnum.Line to the base, which is how a field of this kind is
        /// identified.
        /// </summary>
        public CustomField_Line()
            : base(CustomFieldEnum.Line)
        {
        }


        /// <summary>
        /// Half is the only width offered to the layout.
        /// </summary>
        public override FieldWidthEnum[] GetFieldWidths()
        {
            return new FieldWidthEnum[] { FieldWidthEnum.Half };
        }

        /// <summary>
        /// Getter always returns false and the setter discards its input. The attributes hide it
        /// from the property grid and leave it out of both serializers.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [IgnoreDataMember]
        [XmlIgnore]
        public override bool Required { get { return false; } set { } }
    }
}
