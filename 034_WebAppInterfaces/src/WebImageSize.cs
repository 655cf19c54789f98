using System;
using System.Runtime.Serialization;

namespace WebApp.Interfaces
{
    /// <summary>
    /// Values equal the pixel edge length, so a cast to int gives the size; Custom is -1 since it
    /// has no fixed size.
    /// </summary>
    [Serializable]
    [DataContract]
    public enum WebImageSize
    {
        [EnumMember]
        _16x16 = 16,
        [EnumMember]
        _24x24 = 24,
        [EnumMember]
        _32x32 = 32,
        [EnumMember]
        Custom = -1,
        /// <summary>
        /// Old spellings used by the controls, by pixel size; Unknown is no size.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Size16 = 16,
        [EnumMember]
        SMALL_16 = 16,
        [EnumMember]
        ico16x16 = 16,
        [EnumMember]
        img16 = 16,
        [EnumMember]
        Size24 = 24,
        [EnumMember]
        img24 = 24,
        [EnumMember]
        img32 = 32
    }
}
