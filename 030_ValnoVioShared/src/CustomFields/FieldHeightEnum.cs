/*
 * Heights a custom field may take. Each LargeN name is an alias with the value of the matching
 * N-lines member and has no EnumMember attribute.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ValnoVio.Shared.CustomFields
{
    [DataContract, TypeConverter(typeof(LocalizedEnumConverter))]
    public enum FieldHeightEnum
    {
        [EnumMember]
        Default = 0,
        [EnumMember]
        ThreeLines = 3,
        [EnumMember]
        FiveLines = 5,
        [EnumMember]
        SevenLines = 7,
        [EnumMember]
        TenLines = 10,
        Large3 = ThreeLines,
        Large5 = FiveLines,
        Large7 = SevenLines,
        Large10 = TenLines,
    }
}
