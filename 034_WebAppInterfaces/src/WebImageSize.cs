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
        Unknown = 0,
        Size16 = 16,
        SMALL_16 = 16,
        ico16x16 = 16,
        img16 = 16,
        Size24 = 24,
        img24 = 24,
        img32 = 32
    }
}
