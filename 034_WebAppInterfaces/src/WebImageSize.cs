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
        // Other spellings of the sizes used by the controls.
        Unknown = 0,
        Size16 = _16x16,
        SMALL_16 = _16x16,
        img16 = _16x16,
        ico16x16 = _16x16,
        Size24 = _24x24,
        img24 = _24x24,
        img32 = _32x32
    }
}
