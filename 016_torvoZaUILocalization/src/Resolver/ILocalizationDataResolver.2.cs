/*
 * Contract for mapping a localizable property to its localization object and name, and for listing
 * every localization object a tree uses.
 */
using System;

namespace torvoZa.UI.Localization.Resolver
{
    public interface ILocalizationDataResolver : IDisposable
    {
        string GetLocalizationObject(LocalizableProperty property);

        string GetLocalizationName(LocalizableProperty property);
	
	    string[] GetLocalizationObjects(LocalizationTree tree);
    }
}
