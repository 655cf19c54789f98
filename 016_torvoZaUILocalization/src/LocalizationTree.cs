using System;
using System.Collections.Generic;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// Root of the localization metadata of a form or user control. Nested forms and user controls
    /// are sub trees; their names are the object names the resolvers use.
    /// </summary>
    public class LocalizationTree : LocalizationTreeItem
    {
        /// <summary>
        /// Returns this tree and every tree below it.
        /// </summary>
        public LocalizationTree[] GetSubTrees()
        {
            List<LocalizationTree> trees = new List<LocalizationTree>();
            CollectSubTrees(this, trees);
            return trees.ToArray();
        }

        static void CollectSubTrees(LocalizationTreeItem item, List<LocalizationTree> trees)
        {
            if (item is LocalizationTree)
            {
                trees.Add((LocalizationTree)item);
            }

            foreach (LocalizationTreeItem child in item.Items)
            {
                CollectSubTrees(child, trees);
            }
        }

        /// <summary>
        /// Writes the texts of the given culture, the tooltips and the visible/enabled flags of the
        /// data set into the objects of the tree. An object without data keeps its values.
        /// </summary>
        /// <param name="data">The localization data</param>
        /// <param name="culture">The culture name the texts are keyed by, e.g. "de-CH"</param>
        /// <param name="overrides">Item name to the data item name looked up instead; may be null</param>
        public void Apply(LocalizationDataSet data, string culture, Dictionary<string, string> overrides)
        {
            Apply(this, data, culture, overrides);
        }

        static void Apply(LocalizationTreeItem item, LocalizationDataSet data, string culture, Dictionary<string, string> overrides)
        {
            foreach (LocalizableProperty property in item.LocalizableProperties)
            {
                string objectName = item.Resolver.GetLocalizationObject(property);
                string name = item.Resolver.GetLocalizationName(property);

                if (overrides != null && overrides.ContainsKey(item.Name))
                {
                    name = overrides[item.Name];
                }

                LocalizationObject obj;
                LocalizedDataItem dataItem;

                if (objectName == null || name == null
                    || !data.Objects.TryGetValue(objectName, out obj)
                    || !obj.Items.TryGetValue(name, out dataItem))
                {
                    continue;
                }

                LocalizedDataItemLangItem langItem;
                if (dataItem.Texts.TryGetValue(culture, out langItem))
                {
                    // Empty texts leave the designer text in place.
                    if (!String.IsNullOrEmpty(langItem.Text))
                    {
                        property.SetValue(property.Name, langItem.Text);
                    }

                    if (!String.IsNullOrEmpty(langItem.Tooltip) && item.ToolTipHandler != null)
                    {
                        item.ToolTipHandler.SetTooltip(item.Source, langItem.Tooltip);
                    }
                }

                // Like the rest of the UI localization, the data only switches objects off.
                if (!dataItem.Visible)
                {
                    property.SetValue("Visible", false);
                }

                if (!dataItem.Enabled)
                {
                    property.SetValue("Enabled", false);
                }
            }

            foreach (LocalizationTreeItem child in item.Items)
            {
                Apply(child, data, culture, overrides);
            }
        }
    }
}
