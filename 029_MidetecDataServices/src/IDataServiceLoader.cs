using System;

namespace Midetec.DataServices
{
    // Provides a service with everything it needs to get started
    public interface IDataServiceLoader
    {
        /// <summary>
        /// Lists the available services, each of which LoadService can then fetch by its Guid.
        /// </summary>
        DataServiceInfo[] LoadServices();
        DataService LoadService(Guid identifier);
    }
}
