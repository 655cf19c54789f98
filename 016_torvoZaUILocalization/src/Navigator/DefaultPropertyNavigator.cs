/*
 * Reads a named property from the context object by reflection and passes its value to the
 * builder, element by element when the value is enumerable.
 */
using System.Xml;

namespace torvoZa.UI.Localization.Navigator
{
    public class DefaultPropertyNavigator : ISubObjectNavigator
    {
        public void Navigate(LocalizationTreeBuilder builder, XmlNode node, string property, object context, LocalizationTree tree, LocalizationTreeItem parentItem)
        {
            // The property must exist on the context's runtime type; GetProperty gives null for an
            // unknown name and this call then throws.
            var target = context.GetType().GetProperty(property).GetValue(context, null);

            if (target == null)
            {
                // A null value adds nothing under the parent item.
                return;
            }

            if (target is System.Collections.IEnumerable)
            {
                foreach (var item in (System.Collections.IEnumerable)target)
                {
                    builder.Process(tree, parentItem, item);
                }
            }
            else
            {
                builder.Process(tree, parentItem, target);
            }
        }
    }
}
