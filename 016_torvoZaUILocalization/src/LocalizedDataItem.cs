using System.Collections.Generic;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// One translated item of a <see cref="LocalizationObject"/>: its texts and tooltips per language
    /// and whether the UI object is visible and enabled.
    /// </summary>
    public class LocalizedDataItem
    {
        Dictionary<string, LocalizedDataItemLangItem> m_texts = new Dictionary<string, LocalizedDataItemLangItem>();
        Dictionary<string, object> m_properties = new Dictionary<string, object>();
        bool m_isNew = true;

        public LocalizedDataItem()
        {
            this.Visible = true;
            this.Enabled = true;
        }

        public string Name { get; set; }

        public bool Visible { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Gets the texts keyed by language (culture name).
        /// </summary>
        public Dictionary<string, LocalizedDataItemLangItem> Texts
        {
            get { return m_texts; }
        }

        /// <summary>
        /// Gets the storage's own values (keys, time stamps).
        /// </summary>
        public Dictionary<string, object> Properties
        {
            get { return m_properties; }
        }

        /// <summary>
        /// Gets or sets whether the item is not yet stored; an item loaded with its storage key is
        /// not new.
        /// </summary>
        public bool IsNew
        {
            get { return m_isNew && !m_properties.ContainsKey("PK_Attribut"); }
            set { m_isNew = value; }
        }

        public void SetText(string language, string text)
        {
            GetLangItem(language).Text = text;
        }

        public void SetToolTip(string language, string tooltip)
        {
            GetLangItem(language).Tooltip = tooltip;
        }

        LocalizedDataItemLangItem GetLangItem(string language)
        {
            LocalizedDataItemLangItem item;
            if (!m_texts.TryGetValue(language, out item))
            {
                item = new LocalizedDataItemLangItem();
                item.Language = language;
                m_texts.Add(language, item);
            }

            return item;
        }
    }
}
