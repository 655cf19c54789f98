/*
 * Expands a grid's "Cols" navigation property into localization tree items. Each column of the
 * grid's first band, and of no other band, is passed to the builder's Process under the given
 * parent item. Any other property name throws.
 */
using System;
using System.Xml;

using torvoZa.UI.Localization.Navigator;

using Infragistics.Win.UltraWinGrid;

namespace torvoZa.UI.Localization.IG.Grid
{
    public class UltraGridColumnNavigator : ISubObjectNavigator
    {
        public void Navigate(LocalizationTreeBuilder builder, XmlNode node, String property, Object context, LocalizationTree tree, LocalizationTreeItem parentItem)
        {
            UltraGrid grid = (UltraGrid)context;

            if(property == "Cols")
            {
                foreach(UltraGridColumn col in grid.DisplayLayout.Bands[0].Columns)
                    builder.Process(tree, parentItem, col);
            }
            else
            {
                throw new Exception("Navigation property " + property + " is not supported!");
            }
        }
    }
}
