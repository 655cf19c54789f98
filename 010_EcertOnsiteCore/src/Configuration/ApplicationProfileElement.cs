using System.Configuration;

namespace Ecert.Onsite.Core.Configuration
{
    /// <summary>
    /// One profile of the "Profiles" collection: a name, which is the collection key and names the
    /// profile's data folder, and the address of the inspection order service it works with.
    /// </summary>
    public class ApplicationProfileElement : ConfigurationElement
    {
        [ConfigurationProperty("Name", IsKey = true, IsRequired = true)]
        public string Name
        {
            get { return (string)base["Name"]; }
            set { base["Name"] = value; }
        }

        [ConfigurationProperty("InspectionOrderUrl", IsRequired = true)]
        public string InspectionOrderUrl
        {
            get { return (string)base["InspectionOrderUrl"]; }
            set { base["InspectionOrderUrl"] = value; }
        }
    }
}
