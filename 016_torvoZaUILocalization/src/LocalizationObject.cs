using System.Collections.Generic;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// The localization data of one object (form, user control), its items keyed by name.
    /// </summary>
    public class LocalizationObject
    {
        Dictionary<string, LocalizedDataItem> m_items = new Dictionary<string, LocalizedDataItem>();
        Dictionary<string, object> m_properties = new Dictionary<string, object>();
        bool m_isNew = true;

        public string Name { get; set; }

        public Dictionary<string, LocalizedDataItem> Items
        {
            get { return m_items; }
        }

        /// <summary>
        /// Gets the storage's own values (keys, time stamps).
        /// </summary>
        public Dictionary<string, object> Properties
        {
            get { return m_properties; }
        }

        /// <summary>
        /// Gets or sets whether the object is not yet stored; an object loaded with its storage key
        /// is not new.
        /// </summary>
        public bool IsNew
        {
            get { return m_isNew && !m_properties.ContainsKey("PK_Objekt"); }
            set { m_isNew = value; }
        }
    }
}
