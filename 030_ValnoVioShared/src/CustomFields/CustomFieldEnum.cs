/*
 * Numbers the kinds of custom field, from text input to list entries, for data contract
 * serialization.
 */
namespace ValnoVio.Shared.CustomFields
{
    using System.Runtime.Serialization;

    [DataContract]
    public enum CustomFieldEnum
    {
        [EnumMember]
        TextInput = 1,
        [EnumMember]
        TextArea = 2,
        [EnumMember]
        Checkbox = 3,
        [EnumMember]
        Dropdown = 4,
        [EnumMember]
        MultiDropdown = 5,
        [EnumMember]
        Matrix = 6,
        [EnumMember]
        Numeric = 7,
        [EnumMember]
        Date = 8,
        [EnumMember]
        Time = 9,
        /// <summary>
        /// Values jump from 9 to 11, so 10 matches no member.
        /// </summary>
        [EnumMember]
        File = 11,
        [EnumMember]
        Label = 12,
        [EnumMember]
        Line = 13,
        [EnumMember]
        Break = 14,
        [EnumMember]
        Spacer = 15,
        // Names the Knockout custom-field set uses.
        Decimal = Numeric,
        /// <summary>
        /// Decimal above shares 7 with Numeric and has no EnumMember attribute, so equality cannot
        /// tell the two apart; Reserved continues at 16.
        /// </summary>
        [EnumMember]
        Reserved = 16,
        [EnumMember]
        Vbe = 17,
        [EnumMember]
        Lov = 18
    }
}
