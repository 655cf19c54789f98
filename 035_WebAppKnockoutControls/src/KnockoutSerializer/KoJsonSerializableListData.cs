/*
 * Generic list data holding a value, a list of items of type T, optional dictionaries of text,
 * key-value and data items, paging and scrolling settings, and two counts. The short model
 * constructor copies the items and sets both counts to their number. The long one calls it first,
 * then fills the dictionaries and settings and replaces the overall count. CreateDrp builds an
 * instance from client info only, with no items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WebApp.ControlModel;
using WebApp.ControlModel.Interfaces;

namespace WebApp.KnockoutControls.KnockoutSerializer
{
    [DataContract(IsReference = false)]
    public class KoJsonSerializableListData<T> : KoJsonSerializableValueData
    {
        protected KoJsonSerializableListData(KoSerializableInfo info, Object value)
            :base(info, value)
        {
        }

        /// <summary>
        /// Model data of a list: the value of the model and its items.
        /// </summary>
        public KoJsonSerializableListData(IWebAppControlModelNode model, IWebAppControlModelView view, IEnumerable<T> items)
            : base(model, view)
        {
            // Items is a new list, so later changes to the passed sequence do not show here; a
            // null sequence gives null Items, which is left out of the JSON, and both counts 0.
            Items = items == null ? null : new List<T>(items);
            ShowCount = Items == null ? 0 : Items.Count;
            AllCount = ShowCount;
        }

        /// <summary>
        /// Model data of a list template: items, text, key-value and data items by their attribute key,
        /// paging state and counts (allCount is the calculated match count when there is one).
        /// </summary>
        public KoJsonSerializableListData(IWebAppControlModelNode model, IWebAppControlModelView view, IEnumerable<T> items,
            IEnumerable<DataItem> textItems, bool paging, int pageSize, int pageIndex, bool lazyLoading, bool virtualScrolling,
            string scrollContainer, IEnumerable<KeyValueListItem> keyValueListItems, IEnumerable<DataItem> dataItems, int? calculatedMatchCount)
            : this(model, view, items)
        {
            // Each dictionary is keyed by AttributeKey(). ToDictionary throws ArgumentException
            // when two items share a key, and a null collection leaves its dictionary null.
            if (textItems != null)
                TextItems = textItems.ToDictionary(i => i.AttributeKey());
            if (keyValueListItems != null)
                KeyValueListItems = keyValueListItems.ToDictionary(i => i.AttributeKey());
            if (dataItems != null)
                DataItems = dataItems.ToDictionary(i => i.AttributeKey());
            Paging = paging;
            PageSize = pageSize;
            PageIndex = pageIndex;
            LazyLoading = lazyLoading;
            VirtualScrolling = virtualScrolling;
            ScrollContainer = scrollContainer;
            // allCount is the calculated match count when one is given, otherwise the number of
            // items. For example, 20 items with a count of 135 send showCount 20 and allCount 135;
            // with no count, both are 20.
            AllCount = calculatedMatchCount ?? ShowCount;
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
        /// pageIndex is written even when it is 0, whereas pageSize, paging and the other flags are
        /// left out at their default values.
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
        /// Both counts are always written, including when they are 0.
        /// </summary>
        [DataMember(EmitDefaultValue = true, IsRequired = false, Name = "allCount")]
        public Int32 AllCount { get; set; }

        [DataMember(EmitDefaultValue = true, IsRequired = false, Name = "showCount")]
        public Int32 ShowCount { get; set; }
    }
}
