/*
 * Column types of a matrix custom field, numbered from 0. Dropdown is an alias sharing 2 with
 * DropDown and has no EnumMember attribute.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ValnoVio.Shared.CustomFields
{
    [DataContract, TypeConverter(typeof(LocalizedEnumConverter))]
    public enum MatrixColumnType
    {
        [EnumMember]
        TextInput = 0,
        [EnumMember]
        Checkbox = 1,
        [EnumMember]
        DropDown = 2,
        Dropdown = DropDown,
        [EnumMember]
        Numeric = 3,
        [EnumMember]
        Date = 4,
        [EnumMember]
        Time = 5
    }
}
