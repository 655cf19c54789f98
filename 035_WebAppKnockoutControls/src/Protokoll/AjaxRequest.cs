/*
 * Holds what the browser posts with an Ajax call: a required transfer key, optional action, key
 * and id strings, a key dictionary, the clicked page button as a number, and posted Knockout data.
 * AjaxResponse copies the transfer key into its reply and reads the page button to decide whether
 * dirty states are reset.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WebApp.ControlModel;

namespace WebApp.KnockoutControls.Protokoll
{
    [DataContract(IsReference = false)]
    public class AjaxRequest
    {
        [DataMember(Name = "transferKey", IsRequired = true)]
        public string TransferKey { get; set; }

        [DataMember(Name = "action", EmitDefaultValue = false, IsRequired = false)]
        public string Action { get; set; }

        [DataMember(Name = "hint", EmitDefaultValue = false, IsRequired = false)]
        public string Hint { get; set; }

        [DataMember(Name = "key", EmitDefaultValue = false, IsRequired = false)]
        public string Key { get; set; }

        [DataMember(Name = "pathKey", EmitDefaultValue = false, IsRequired = false)]
        public string PathKey { get; set; }

        [DataMember(Name = "id", EmitDefaultValue = false, IsRequired = false)]
        public string ID { get; set; }

        /// <summary>
        /// Looks up key in KeyDict and returns defaultRet when the dictionary is null or lacks the
        /// key, so callers need no null check on KeyDict.
        /// </summary>
        public string GetDictKey(string key, string defaultRet = null)
        {
            if (KeyDict != null && KeyDict.ContainsKey(key))
            {
                return this.KeyDict[key];
            }
            return defaultRet;
        }

        [DataMember(Name = "keyDict", EmitDefaultValue = false, IsRequired = false)]
        public Dictionary<string, string> KeyDict { get; set; }

        [DataMember(Name = "pageButton", EmitDefaultValue = false, IsRequired = false)]
        public int? PageButton { get; set; }

        /// <summary>
        /// Casts the nullable PageButton to the enum; when no page button was posted the result is
        /// the enum value 0.
        /// </summary>
        [IgnoreDataMember]
        public Interfaces.PageButtonsEnum PageButtonEnum
        {
            get
            {
                var btnVal = PageButton;
                if (btnVal != null)
                {
                    return (Interfaces.PageButtonsEnum)btnVal.GetValueOrDefault();
                }
                return 0;
            }
        }

        [DataMember(Name = "postBackKey", EmitDefaultValue = false, IsRequired = false)]
        public string PostBackKey { get; set; }

        [DataMember(Name = "data", EmitDefaultValue = false, IsRequired = false)]
        public KnockoutSerializer.KoJsonSerializableContainer PostBackData { get; set; }

        [DataMember(Name = "storageKey", EmitDefaultValue = false, IsRequired = false)]
        public string StorageKey { get; set; }

        [DataMember(Name = "activeTabs", EmitDefaultValue = false, IsRequired = false)]
        public string ActiveTabs { get; set; }
    }
}
