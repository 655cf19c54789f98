using System;
using System.Collections.Generic;
using torvoZa.UI.Localization.PathBuilder;
using torvoZa.UI.Localization.Resolver;
using torvoZa.UI.Localization.Tooltips;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// One localizable object (control, tool, column, ...) of the <see cref="LocalizationTree"/>
    /// with the properties to translate and the components that name and apply them.
    /// </summary>
    public class LocalizationTreeItem : LocalizationTreeItemContainer, IDisposable
    {
        List<LocalizableProperty> m_localizableProperties = new List<LocalizableProperty>();

        /// <summary>
        /// Builds an item with an empty name.
        /// </summary>
        public LocalizationTreeItem()
        {
            this.Name = String.Empty;
        }

        /// <summary>
        /// Gets or sets the name used as this item's path segment.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parent item; null for the root tree.
        /// </summary>
        public LocalizationTreeItem Parent { get; set; }

        /// <summary>
        /// Gets or sets the object (control, component, column) the item stands for.
        /// </summary>
        public object Source { get; set; }

        /// <summary>
        /// Gets the nearest <see cref="LocalizationTree"/>, starting with the item itself.
        /// </summary>
        public LocalizationTree Tree
        {
            get
            {
                for (LocalizationTreeItem item = this; item != null; item = item.Parent)
                {
                    if (item is LocalizationTree)
                    {
                        return (LocalizationTree)item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the properties of <see cref="Source"/> that receive translated values.
        /// </summary>
        public List<LocalizableProperty> LocalizableProperties
        {
            get { return m_localizableProperties; }
        }

        /// <summary>
        /// Gets whether the item has anything to translate.
        /// </summary>
        public bool IsLocalizable
        {
            get { return m_localizableProperties.Count > 0; }
        }

        public bool IsControlContainer { get; set; }

        public bool IsNamingContainer { get; set; }

        /// <summary>
        /// Gets or sets whether the item's name is a segment of its descendants' paths.
        /// </summary>
        public bool IncludePath { get; set; }

        public ILocalizationDataResolver Resolver { get; set; }

        public IPathBuilder PathBuilder { get; set; }

        /// <summary>
        /// Gets or sets the handler that shows translated tooltips on <see cref="Source"/>; null
        /// when the object has no tooltip.
        /// </summary>
        public ITooltipHandler ToolTipHandler { get; set; }

        /// <summary>
        /// Gets the dotted path of the item, built by its <see cref="PathBuilder"/>.
        /// </summary>
        public string LocalizationPath
        {
            get { return this.PathBuilder.GetLocalizationPath(this); }
        }

        /// <summary>
        /// Drops the references to the UI objects of this item and its descendants. Path builders,
        /// resolvers and handlers are shared between trees and stay alive.
        /// </summary>
        public void Dispose()
        {
            foreach (LocalizationTreeItem item in this.Items)
            {
                item.Dispose();
            }

            this.Items.Clear();
            this.Source = null;
        }
    }
}
