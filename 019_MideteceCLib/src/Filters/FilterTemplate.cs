/*
 * Holds a template's settings and its items. AddItem sets each item's Parent back-link, and Items
 * returns a copy, so the item list changes only through AddItem.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Midetec.eCLib.Filters
{
    public class FilterTemplate
    {
        public FilterTemplate()
        {
            ItemList = new List<FilterTemplateItem>();
        }

        #region Summary: Initialization
        private List<FilterTemplateItem> ItemList { get; set; }
        public Guid ID { get; set; }
        public string Name { get; set; }
        public string Objekt { get; set; }
        public string ProcedureName { get; set; }
        public bool SimpleExtendedMode { get; set; }
        #endregion

        public FilterTemplateItem[] Items { get { return ItemList.ToArray(); } }

        public void AddItem(FilterTemplateItem item)
        {
            item.Parent = this;
            ItemList.Add(item);
        }
    }
}
