/*
 * Contract for following a context object's named property into child objects and feeding them to
 * the tree builder under a parent item.
 */
using System.Xml;

namespace torvoZa.UI.Localization.Navigator
{
    public interface ISubObjectNavigator
    {
        void Navigate(LocalizationTreeBuilder builder, XmlNode node, string property, object context, LocalizationTree tree, LocalizationTreeItem parentItem);
    }
}
