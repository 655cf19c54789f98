/*
 * Seven toolbar button sizes, marked for data-contract serialisation; values are implicit, so
 * Image is 0 and Large is 6.
 */
using System.Runtime.Serialization;

namespace WebApp.Interfaces.Toolbar
{
    [DataContract]
    public enum MultiToolbarButtonSize
    {
        [EnumMember]
        Image,
        [EnumMember]
        ImageAndText,
        [EnumMember]
        Text,
        [EnumMember]
        Mini,
        [EnumMember]
        Small,
        [EnumMember]
        Medium,
        [EnumMember]
        Large
    }
}
