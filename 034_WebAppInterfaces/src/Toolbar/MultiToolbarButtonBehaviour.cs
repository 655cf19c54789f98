/*
 * Lists twelve toolbar button behaviours, marked for data-contract serialisation with DataContract
 * and EnumMember. No values are set explicitly, so Javascript is 0 and each following member is
 * one higher; inserting or reordering members changes their integer values.
 */
using System.Runtime.Serialization;

namespace WebApp.Interfaces.Toolbar
{
    [DataContract]
    public enum MultiToolbarButtonBehaviour
    {
        [EnumMember]
        Javascript,
        [EnumMember]
        PageButton,
        [EnumMember]
        PostBack,
        [EnumMember]
        Attachement,
        [EnumMember]
        Default,
        [EnumMember]
        Standard,
        [EnumMember]
        Command,
        [EnumMember]
        Custom,
        [EnumMember]
        DirectServerEvent,
        [EnumMember]
        LookupModal,
        [EnumMember]
        Split,
        [EnumMember]
        NoSplit,
    }
}
