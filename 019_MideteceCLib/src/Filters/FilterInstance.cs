/*
 * Holds one configured filter: its template, one item per template item created through
 * FilterFactory.CreateItem, and an optional tree of child instances each joined to its parent by
 * an operand. The constructor creates and attaches the items in template order and applies dynamic
 * overrides as each item is made. FilterFactory then fills in IDs, stored values and row flags.
 * Items returns a copy, so the item list changes only through AddItem and RemoveItem.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Midetec.eCLib.Filters
{
    public class FilterInstance
    {
        /// <summary>
        /// Throws, through FilterFactory.CreateItem, when a template item's definition has no
        /// matching filter class.
        /// </summary>
        public FilterInstance(FilterTemplate filterTemplate, Dictionary<string, object> dynamicItemValueOverrides = null)
        {
            Template = filterTemplate;
            itemList = new List<FilterInstanceItem>();
            children = new List<FilterInstance>();
            foreach (FilterTemplateItem templateItem in filterTemplate.Items)
            {
                FilterInstanceItem newItem = FilterFactory.CreateItem(templateItem);
                AddItem(newItem);

                // KIND INJECTED
                InjectDynamicValue(dynamicItemValueOverrides, newItem);

            }
        }

        /// <summary>
        /// Overrides are matched by the template item's Name. With item given, only that item is
        /// checked; otherwise every current item is.
        /// </summary>
        public void InjectDynamicValue(Dictionary<string, object> dynamicItemValueOverrides, FilterInstanceItem item = null)
        {
            if (dynamicItemValueOverrides == null)
                return;

            List<FilterInstanceItem> ilist = this.itemList;
            if (item != null)
            {
                ilist = new List<FilterInstanceItem>();
                ilist.Add(item);
            }
            
            foreach (FilterInstanceItem instanceItem in ilist)
            {
                object dynamicValue = null;
                if (dynamicItemValueOverrides.TryGetValue(instanceItem.TemplateItem.Name, out dynamicValue))
                {
                    instanceItem.SetDynamicValue(dynamicValue);
                }
            }
        }

        #region Initialisation & Ego
        private List<FilterInstanceItem> itemList { get; set; }
        private List<FilterInstance> children { get; set; }
        public FilterTemplate Template { get; private set; }
        public FilterInstance ParentInstance { get; private set; }
        public FilterInstanceChildOperand ParentOperand { get; set; }
        public Guid ID { get; set; }
        /// <summary>
        /// Non-empty marks a copy; FilterFactory then reads item rows and children under this
        /// original ID and leaves the original's item rows unsaved.
        /// </summary>
        public Guid IDOrigin { get; set; }
        public Guid IDPersonOwner { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsPinned { get; set; }
        public bool IsPublic { get; set; }
        public bool IsStandard { get; set; }
        public FilterMetaData MetaData { get; private set; }
        #endregion

        public bool HasChildren { get { return children.Any(); } }
        /// <summary>
        /// Returns the live list, so adding to it directly skips AddChildInstance and leaves the
        /// child without a ParentInstance. A child's index here becomes its stored SortOrder.
        /// </summary>
        public List<FilterInstance> Children { get { return this.children; } }

        /// <summary>
        /// A fresh array on each call; changing it does not change the instance.
        /// </summary>
        public FilterInstanceItem[] Items { get { return itemList.ToArray(); } }

        /// <summary>
        /// Rejects null metadata or a null BusinessObject before storing it, then hands it to every
        /// current item.
        /// </summary>
        public void InitMetaData(FilterMetaData metaData)
        {
            if (metaData == null)
                throw new ArgumentNullException("metaData");

            if (metaData.BusinessObject == null)
                throw new ArgumentNullException("metaData.BusinessObject");
            MetaData = metaData;

            foreach (FilterInstanceItem instanceItem in Items)
            {
                instanceItem.InitMetaData(metaData);
            }
        }

        /// <summary>
        /// Only DateRangeFilterItem items receive the offset; all other items are left unchanged.
        /// </summary>
        public void SetClientTimeZoneOffset(int hours)
        {
            foreach (FilterInstanceItem instanceItem in Items)
            {
                if (instanceItem is Types.DateRangeFilterItem)
                {
                    ((Types.DateRangeFilterItem)instanceItem).TimeZoneOffset = (double)hours;
                }
            }
        }

        #region Summary: Adding and Removing Items
        public void RemoveItem(FilterInstanceItem item)
        {
            itemList.Remove(item);
        }

        public void AddItem(FilterInstanceItem item)
        {
            item.Parent = this;
            itemList.Add(item);
        }

        /// <summary>
        /// Sets the back-link and operand that UpdateFilterInstance needs to write the parent key,
        /// operand and sort order.
        /// </summary>
        public void AddChildInstance(FilterInstance child, FilterInstanceChildOperand operand = FilterInstanceChildOperand.None)
        {
            child.ParentInstance = this;
            child.ParentOperand = operand;
            children.Add(child);
        }

        /// <summary>
        /// The child keeps its ParentInstance. Its row is deleted on the parent's next
        /// UpdateFilterInstance because it is no longer in Children.
        /// </summary>
        public void RemoveChildInstance(FilterInstance child)
        {
            children.Remove(child);
        }
        #endregion

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(Name))
                return Name;
            else if (Template != null)
                return Template.Name;
            else
                return base.ToString();
        }
    }
}
