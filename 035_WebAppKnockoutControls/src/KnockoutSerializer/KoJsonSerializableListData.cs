using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    /// <summary>
    /// Base for list-shaped field values; the collections are only set by subclasses, and each null
    /// or false one is left out of the JSON.
    /// </summary>
    [DataContract(IsReference = false)]
    public class KoJsonSerializableListData<T> : KoJsonSerializableValueData
    {
        protected KoJsonSerializableListData(KoSerializableInfo info, Object value)
            :base(info, value)
        {
        }

        public static KoJsonSerializableListData<T> CreateDrp(KoSerializableInfo info, object value)
        {
            return new KoJsonSerializableListData<T>(info, value);
        }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "items")]
        public List<T> Items { get; protected set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "tplItems")]
        public List<T> TPLItems { get; protected set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "textItems")]
        public Dictionary<String, DataItem> TextItems { get; protected set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "kvListItems")]
        public Dictionary<String, KeyValueListItem> KeyValueListItems { get; protected set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "dataItems")]
        public Dictionary<String, DataItem> DataItems { get; protected set; }

        // Paging
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "paging")]
        public Boolean Paging { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "pageSize")]
        public Int32 PageSize { get; set; }

        /// <summary>
        /// Page index and counts are always sent, so a zero is sent as 0 rather than dropped.
        /// </summary>
        [DataMember(EmitDefaultValue = true, IsRequired = false, Name = "pageIndex")]
        public Int32 PageIndex { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "lazyLoading")]
        public Boolean LazyLoading { get; set; }
        
        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "virtualScrolling")]
        public Boolean VirtualScrolling { get; set; }

        [DataMember(EmitDefaultValue = false, IsRequired = false, Name = "scrollContainer")]
        public string ScrollContainer { get; set; }

        /// <summary>
        /// AllCount and ShowCount are sent even when zero so the page can show an empty list as
        /// zero items.
        /// </summary>
        [DataMember(EmitDefaultValue = true, IsRequired = false, Name = "allCount")]
        public Int32 AllCount { get; set; }

        [DataMember(EmitDefaultValue = true, IsRequired = false, Name = "showCount")]
        public Int32 ShowCount { get; set; }
    }
}
