/*
 * Flags for the image sizes that are available, one bit per size starting at 2, so bit 1 stays
 * unused. All combines them: 2 | 4 | 8 = 14.
 */
using System;
using System.Runtime.Serialization;

namespace WebApp.Interfaces
{
    [Serializable]
    [DataContract]
    [Flags]
    public enum WebImageSizeAvailable
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        _16x16 = 1 << 1, //2
        [EnumMember]
        _24x24 = 1 << 2, //4
        [EnumMember]
        _32x32 = 1 << 3, //8
        All = _16x16 | _24x24 | _32x32
    }
}
