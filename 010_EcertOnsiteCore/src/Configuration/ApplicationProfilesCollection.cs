/*
 * Configuration collection of ApplicationProfileElement entries keyed by their Name, so elements
 * sharing a name share one key.
 */
using System.Configuration;


namespace Ecert.Onsite.Core.Configuration
{
    [ConfigurationCollection(typeof(ApplicationProfileElement))]
    public class ApplicationProfilesCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new ApplicationProfileElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((ApplicationProfileElement)element).Name;
        }

        /// <summary>
        /// Reads an element by position and casts it from BaseGet.
        /// </summary>
        public ApplicationProfileElement this[int idx]
        {
            get
            {
                return (ApplicationProfileElement)BaseGet(idx);
            }
        }
    }
}
