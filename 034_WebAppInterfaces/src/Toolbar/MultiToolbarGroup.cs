/*
 * Six toolbar groups, marked for data-contract serialisation, with implicit values from
 * PageButtons at 0 to Right at 5.
 */
using System.Runtime.Serialization;

namespace WebApp.Interfaces.Toolbar
{
    [DataContract]
    public enum MultiToolbarGroup
    {
        [EnumMember]
        PageButtons,
        [EnumMember]
        IndividualButtons,
        [EnumMember]
        ExportAndSystem,
        [EnumMember]
        Left,
        [EnumMember]
        Middle,
        [EnumMember]
        Right
    }
}
