using System;
using System.Collections.Generic;

namespace torvoZa.UI.Localization.Resolver
{
    /// <summary>
    /// Resolver implementation using the raw information of the LocalizableProperty.
    /// </summary>
    public class DefaultLocalizationResolver : ILocalizationDataResolver
    {
        /// <summary>
        /// Builds the list of all non-empty names of the sub trees of the specified <see cref="LocalizationTree"/>.
        /// </summary>
        /// <param name="tree">The <see cref="LocalizationTree"/></param>
        /// <returns>String array containing the collected names</returns>
        public virtual string[] GetLocalizationObjects(LocalizationTree tree)
        {
            List<String> objectNames = new List<String>();
            // Sub trees with an empty name are left out, so they cannot be loaded.
            foreach (LocalizationTree t in tree.GetSubTrees())
            {
                if (t.Name != "")
                {
                    objectNames.Add(t.Name);
                }
            }

            return objectNames.ToArray();
        }

        /// <summary>
        /// Returns the name of the tree that contains the item of the specified LocalizableProperty.
        /// </summary>
        /// <param name="property">The <see cref="LocalizableProperty"/></param>
        /// <returns>The name of the tree containing the LocalizableProperty instance's item</returns>
        public virtual string GetLocalizationObject(LocalizableProperty property)
        {
            // Properties are stored under the name of the nearest enclosing tree, i.e. the form or
            // user control.
            return property.Item.Tree.Name;
        }

        /// <summary>
        /// Resolves the localization path of the specified LocalizableProperty using the path builder of its item.
        /// </summary>
        /// <param name="property">THe <see cref="LocalizableProperty"/></param>
        /// <returns>The localization path built for the property</returns>
        public virtual string GetLocalizationName(LocalizableProperty property)
        {
            // The item's own path builder decides the name, so map-level PathBuilder overrides
            // take effect here.
            return property.Item.PathBuilder.GetLocalizationPath(property);
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
