using System;

namespace torvoZa.UI.Localization.Resolver
{
    /// <summary>
    /// Classes implementing the <see cref="ILocalizationDataResolver"/> interface provide a component for
    /// resolution of localization names 
    /// </summary>
    public interface ILocalizationDataResolver : IDisposable
    {
        /// <summary>
        /// Resolves the list of objects required to build localization names of the specified 
        /// <see cref="LocalizationTree"/> instance. 
        /// </summary>
        /// <param name="tree">The <see cref="LocalizationTree"/></param>
        /// <returns>String array containing the object names</returns>
        String[] GetLocalizationObjects(LocalizationTree tree);

        /// <summary>
        /// Resolves the Object name for the specified <see cref="LocalizableProperty"/> instance.
        /// </summary>
        /// <param name="property">The <see cref="LocalizableProperty"/> required to build the object name.</param>
        /// <returns>The data object name that references the value of the specified <see cref="LocalizableProperty"/></returns>
        String GetLocalizationObject(LocalizableProperty property);
        
        /// <summary>
        /// Resolves the map name for the specified <see cref="LocalizableProperty"/> instance.
        /// </summary>
        /// <param name="property">The <see cref="LocalizableProperty"/> required to build the map name.</param>
        /// <returns>The data map name that references the value of the specified <see cref="LocalizableProperty"/></returns>
        String GetLocalizationName(LocalizableProperty property);
    }
}
