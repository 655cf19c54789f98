/*
 * Describes one slot of a filter template: the definition that picks its item class, the key used
 * in parameter names, its order, and a string-to-string property map stored as JSON.
 */
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.Filters
{
    public class FilterTemplateItem
    {
        public FilterTemplateItem()
        {
            Properties = new Dictionary<string, string>();
        }

        #region Summary: Initialization

        public FilterTemplate Parent { get; set; }
        public Guid FilterDefinitionID { get; set; }
        public Guid ID { get; set; }
        public string Key { get; set; }
        public bool IgnoreKey { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }

        /// <summary>
        /// Properties are used to shape the behavior of the filter
        /// </summary>
        public Dictionary<string, string> Properties { get;private set; }

        /// <summary>
        /// Parses the map with JavaScriptSerializer. Null or empty text, or a JSON null, leaves an
        /// empty map rather than null, so readers of Properties need no null check. Malformed JSON
        /// throws from Deserialize.
        /// </summary>
        public void LoadProperties(string json)
        {
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            Properties = String.IsNullOrEmpty(json) ? null : serializer.Deserialize<Dictionary<string, string>>(json);

            if (Properties == null)
                Properties = new Dictionary<string, string>();
        }

        public string SaveProperties()
        {
            var serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
            return serializer.Serialize(Properties);
        }

        #endregion

        public override string ToString()
        {
            if (!String.IsNullOrEmpty(Name))
                return Name;
            else
                return base.ToString();
        }
    }
}
