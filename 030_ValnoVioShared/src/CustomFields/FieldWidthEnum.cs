/*
 * Widths for a custom field. The RowWidth names reuse values 1 to 3, with ThirdOfRowWidth sharing
 * 1 with Quarter; only ThreeFourthsOfRowWidth adds a new value, 4.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ValnoVio.Shared.CustomFields
{
    [DataContract, TypeConverter(typeof(LocalizedEnumConverter))]
    public enum FieldWidthEnum
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Quarter = 1,
        [EnumMember]
        Half = 2,
        [EnumMember]
        Full = 3,
        ThirdOfRowWidth = Quarter,
        HalfOfRowWidth = Half,
        FullRowWidth = Full,
        [EnumMember]
        ThreeFourthsOfRowWidth = 4
    }
}
