using System.Collections.Generic;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// Text and tooltip of a <see cref="LocalizedDataItem"/> in one language.
    /// </summary>
    public class LocalizedDataItemLangItem
    {
        Dictionary<string, object> m_properties = new Dictionary<string, object>();
        string m_text;
        string m_tooltip;

        public LocalizedDataItemLangItem()
        {
            this.IsNew = true;
        }

        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the text; changing the text of a stored item marks it changed.
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set
            {
                if (!this.IsNew && value != m_text)
                {
                    this.IsChanged = true;
                }

                m_text = value;
            }
        }

        /// <summary>
        /// Gets or sets the tooltip; changing the tooltip of a stored item marks it changed.
        /// </summary>
        public string Tooltip
        {
            get { return m_tooltip; }
            set
            {
                if (!this.IsNew && value != m_tooltip)
                {
                    this.IsChanged = true;
                }

                m_tooltip = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the text is not yet stored.
        /// </summary>
        public bool IsNew { get; set; }

        public bool IsChanged { get; set; }

        /// <summary>
        /// Gets the storage's own values (keys, time stamps).
        /// </summary>
        public Dictionary<string, object> Properties
        {
            get { return m_properties; }
        }
    }
}
