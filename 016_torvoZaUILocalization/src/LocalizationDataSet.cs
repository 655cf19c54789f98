using System.Collections.Generic;

namespace torvoZa.UI.Localization
{
    /// <summary>
    /// Localization data: the objects (forms, user controls) by name, each with its translated items.
    /// </summary>
    public class LocalizationDataSet
    {
        Dictionary<string, LocalizationObject> m_objects = new Dictionary<string, LocalizationObject>();

        public Dictionary<string, LocalizationObject> Objects
        {
            get { return m_objects; }
        }
    }
}
