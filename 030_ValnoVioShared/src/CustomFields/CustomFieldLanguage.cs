/*
 * Holds one language name for a custom field, written as the attribute or member "lang" by both
 * XmlSerializer and DataContract serialization; Name defaults to null.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace ValnoVio.Shared.CustomFields {
    [Serializable]
    [XmlInclude(typeof(CustomFieldLanguage))]
    [DataContract()]
    public class CustomFieldLanguage {

        public CustomFieldLanguage() { }

        public CustomFieldLanguage(string name) {
            this.Name = name;
        }

        [DataMember(Name = "lang")]
        [XmlAttribute("lang", DataType = "string")]
        [System.ComponentModel.DefaultValue(null)]
        public string Name { get; set; }
    }
}
