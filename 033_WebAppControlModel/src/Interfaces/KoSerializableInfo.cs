/*
 * Control metadata sent with ajax model data under short member names such as id and typ. Only id
 * and typ are required; every other member is left out when it holds its default, so a false flag,
 * a zero delay or a null validator is absent from the output rather than sent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WebApp.ControlModel.Interfaces
{
    [DataContract(IsReference = false)]
    public class KoSerializableInfo
    {
        [DataMember(IsRequired = true, Name = "id")]
        public string ClientID { get; set; }

        [DataMember(IsRequired = true, Name = "typ")]
        public ControlViewType ControlType { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "setEdit")]
        public bool AllowUIsetEditable { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "setEnable")]
        public bool AllowUIsetEnabled { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "setVisible")]
        public bool AllowUIsetVisible { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "validator")]
        public Dictionary<string, object> Validator { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "classes")]
        public string Classes { get; set; }

        /// <summary>
        /// A delay of 0 is left out, so the client sees no delay member rather than 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "delay")]
        public int ChangeDelay { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "delayed")]
        public bool AutoRequestDelayed { get; set; }

        [DataMember(IsRequired = false, EmitDefaultValue = false, Name = "track")]
        public bool TrackDirty { get; set; }
    }
}
