/*
 * Exposes the Profiles element of this configuration section as an ApplicationProfilesCollection,
 * read through the base indexer so the configuration system fills it when the section loads.
 */
using System.Configuration;

namespace Ecert.Onsite.Core.Configuration
{
    public class ApplicationProfilesSection : ConfigurationSection
    {

        #region Properties

        #region public ApplicationProfilesCollection Profiles {get}

        [ConfigurationProperty("Profiles")]
        public ApplicationProfilesCollection Profiles
        {
            get
            {
                return ((ApplicationProfilesCollection)(base["Profiles"]));
            }
        }

        #endregion

        #endregion

    }
}
