/*
 * Supplies a name and its localizable properties keyed by string.
 */
using System.Collections.Generic;

namespace ValnoVio.Shared.CustomFields
{
    public interface ILocalizablePropertyProvider
    {
        string Name { get; }
        Dictionary<string, LocalizableProperty> GetLocalizableProperties();
    }
}
