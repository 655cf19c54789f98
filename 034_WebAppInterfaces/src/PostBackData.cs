using System.Runtime.Serialization;

namespace WebApp.Interfaces
{
    /// <summary>
    /// Chooses whether a postback sends only changed values or all values with the changes.
    /// </summary>
    [DataContract]
    public enum PostBackData
    {
        [EnumMember]
        OnlyChanged,
        [EnumMember]
        AllIncludeChanges,
        /// <summary>
        /// No post data is sent with the button.
        /// </summary>
        [EnumMember]
        None
    }
}
