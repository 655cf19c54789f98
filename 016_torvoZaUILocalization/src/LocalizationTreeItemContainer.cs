using System.Collections.Generic;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// Holds the child items of a node of the <see cref="LocalizationTree"/>; builders add the items
    /// they create for the child objects here.
    /// </summary>
    public abstract class LocalizationTreeItemContainer
    {
        List<LocalizationTreeItem> m_items = new List<LocalizationTreeItem>();

        /// <summary>
        /// Gets the child items.
        /// </summary>
        public List<LocalizationTreeItem> Items
        {
            get { return m_items; }
        }
    }
}
