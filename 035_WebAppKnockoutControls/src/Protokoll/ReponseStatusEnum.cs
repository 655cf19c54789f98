/*
 * Response status that Json.NET writes as its member name, NotSet, OK or Error, instead of a
 * number.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WebApp.KnockoutControls.Protokoll
{ 
    [DataContract]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ReponseStatusEnum
    {
        [EnumMember]
        NotSet,
        [EnumMember]
        OK,
        [EnumMember]
        Error
    }
}
