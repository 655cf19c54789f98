/*
 * Spacer field: an empty layout filler that can take any width and never holds a value or a
 * required flag.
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
    //  Spacer
    //
    // --------------------------------------------------------------------------------------------------------
    // --------------------------------------------------------------------------------------------------------

    [DataContract(Name = "Spacer")]
    [XmlSerializerFormat]
    [TypeDescriptionProvider(typeof(LocalizedTypeDescriptionProvider<CustomField_Spacer>))]
    public class CustomField_Spacer : CustomField
    {

        /// <summary>
        /// Passes CustomFieldEnum.Spacer to the base, which is how a field of this kind is
        /// identified.
        /// </summary>
        public CustomField_Spacer()
            : base(CustomFieldEnum.Spacer)
        {
        }


        /// <summary>
        /// Offers all three widths, so a spacer can fill a full, half or quarter slot.
        /// </summary>
        public override FieldWidthEnum[] GetFieldWidths()
        {
            return new FieldWidthEnum[] { FieldWidthEnum.Full, FieldWidthEnum.Half, FieldWidthEnum.Quarter };
        }

        /// <summary>
        /// Getter always returns false and the setter discards its input. The attributes keep it
        /// out of the property grid and both serializers.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [IgnoreDataMember]
        [XmlIgnore]
        public override bool Required { get { return false; } set { } }
    }
}
