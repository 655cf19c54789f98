/*
 * Bundles what the adapter library needs from this layer. The constructor creates a new cache,
 * factory and settings provider for each instance and takes the data loader from the caller.
 */
using Midetec.ProzedurAdapter;
using Midetec.ProzedurAdapter.Cache;
using Midetec.ProzedurAdapter.DataLoader;
using Midetec.ProzedurAdapter.Settings;

namespace BusinessLayerBase.PA
{
    public class ProzedurAdapterSupport
    {
        public ProzedurAdapterSupport(IProzedurAdapterDataLoader loader)
        {
            Cache = new ProzedurAdapterCache();
            Factory = new ProzedurAdapterFactory();
            Settings = new ProzedurAdapterSettingsProvider();

            this.Loader = loader;
        }

        public IProzedurAdapterCache Cache
        {
            get;
            private set;
        }

        public IProzedurAdapterFactory Factory
        {
            get;
            private set;
        }

        public IProzedurAdapterSettingsProvider Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// Only Loader has a public setter, so it can be replaced after construction while the
        /// other three stay fixed.
        /// </summary>
        public IProzedurAdapterDataLoader Loader
        {
            get;
            set;
        }
    }
}
