/*
 * List of list items that gives each item lacking a value a new value one above the current
 * maximum. It does this when the item is added or inserted through the non-generic IList
 * interface, the path a collection editor uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Midetec.Core;

namespace ValnoVio.Shared.CustomFields
{
    public class CustomListItemCollection : List<CustomListItem>, IList
    {
        private Boolean isReadOnly;

        /// <summary>
        /// Assigns a value before adding, then returns the new index as IList.Add requires.
        /// </summary>
        int IList.Add(object value)
        {

            SetValue((CustomListItem)value);

            this.Add((CustomListItem)value);
            return Count - 1;
        }

        void IList.Insert(Int32 index, object value)
        {
            SetValue((CustomListItem)value);
            this.Insert(index, (CustomListItem)value);
        }

        /// <summary>
        /// Reports the flag set by SetReadOnly. List&lt;T&gt; itself does not check it.
        /// </summary>
        Boolean IList.IsReadOnly
        {
            get {  return isReadOnly;  }
        }

        /// <summary>
        /// Leaves items with a value untouched, even if the value duplicates another item's.
        /// </summary>
        private void SetValue(CustomListItem item)
        {

            if (!item.Value.HasValue)
            {
                if (this.Any())
                {
                    // Items without a value count as 0. With existing values 1 and 4, the new item
                    // gets 5. With an empty list, the next branch gives 1.
                    item.Value = this.Max(i => i.Value.GetValueOrDefault()) + 1;
                }
                else
                {
                    item.Value = 1;
                }
            }
        }

        public void SetReadOnly(bool readOnly)
        {
            this.isReadOnly = readOnly;
        }

    }

}
