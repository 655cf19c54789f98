/*
 * Builds dotted localization paths: a property's path is its item's path plus its alias, and an
 * item's path joins the names of ancestors that opt into the path, ending with its own name.
 */
using System.Text;

namespace torvoZa.UI.Localization.PathBuilder
{
    public class DefaultPathBuilder : IPathBuilder
    {
        public string GetLocalizationPath(LocalizableProperty property)
        {
            return property.Item.LocalizationPath + "." + property.Alias;
        }

        public string GetLocalizationPath(LocalizationTreeItem item)
        {
            var stack = new StringBuilder();
            var parent = item.Parent;

            // The tree is the root, so its path is just its own name.
            if (!(item is LocalizationTree))
            {
                for (; parent != null; parent = parent.Parent)
                {
                    // A control container hands the walk to its Tree, and its own name is not
                    // added; if that is a LocalizationTree the walk stops there.
                    if (parent.IsControlContainer)
                    {
                        parent = parent.Tree;
                    }

                    if (parent is LocalizationTree)
                    {
                        break;
                    }

                    if (parent.IncludePath)
                    {
                        // Prepending keeps outer names first: with parents Panel (IncludePath)
                        // then the tree, item OK yields "Panel.OK".
                        stack.Insert(0, parent.Name + ".");
                    }
                }
            }

            stack.Append(item.Name);
            return stack.ToString();
        }

        public void Dispose()
        {
        }
    }
}
