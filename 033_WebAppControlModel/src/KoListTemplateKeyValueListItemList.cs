/*
 * List of dropdown items addressable by their Attribute.
 */
using System.Collections.Generic;
using System.Web.UI;

namespace WebApp.ControlModel
{
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class KoListTemplateKeyValueListItemList : List<KeyValueListItem>
    {
        /// <summary>
        /// Getting returns the first item whose Attribute equals name, or null; setting replaces
        /// that first match in place or appends value when none matches.
        /// </summary>
        public KeyValueListItem this[string name]
        {
            get
            {
                for (var i = 0; i < this.Count; i++)
                    if (this[i].Attribute == name)
                        return this[i];
                return null;
            }
            set
            {
                for (var i = 0; i < this.Count; i++)
                    if (this[i].Attribute == name)
                    {
                        this[i] = value;
                        return;
                    }

                this.Add(value);
            }
        }
    }
}
