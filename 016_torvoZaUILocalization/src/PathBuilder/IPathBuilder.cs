/*
 * Contract for computing the dotted localization path of a tree item or of a localizable property.
 */
using System;

namespace torvoZa.UI.Localization.PathBuilder
{
    public interface IPathBuilder : IDisposable
    {
        string GetLocalizationPath(LocalizationTreeItem item);

        string GetLocalizationPath(LocalizableProperty property);
    }
}
