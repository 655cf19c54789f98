/*
 * Typed list of NItem built on CollectionBase; items can be added only from within the assembly.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace WebApp.KnockoutControls
{
    public class NItemCollection : CollectionBase
    {
        public NItem this[int index] { get { return (NItem)List[index]; } }


        internal int Add(NItem item)
        {
            return List.Add(item);
        }

        public NItem Find(string key)
        {
            // Exact key match; returns the first hit or null.
            return this.Cast<NItem>().FirstOrDefault(item => item.Key == key);
        }

        internal bool HasGroupColumn { get; set; }
    }
}
