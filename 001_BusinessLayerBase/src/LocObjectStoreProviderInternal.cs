using IBusinessLayerBase;

namespace BusinessLayerBase
{
    internal class LocObjectStoreProviderInternal : ILocObjectStoreProviderInternal
    {
        private static ILocObjectStore m_instance;

        /// <summary>
        /// In the web app each ticket has its own store and null is returned without a ticket; the
        /// desktop app shares one lazily created store, created without locking.
        /// </summary>
        public ILocObjectStore GetInstance()
        {
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp) // Kopie aus Ticket (webspezifisch)
            {
                if (BusinessBaseObject.Ticket != null) // im WEB nur Kopie aus Ticket als Instanz
                {
                    return BusinessBaseObject.Ticket.LocObjectStoreWeb;
                }
                return null;
            }
                   // Nur für lokale APP

            if (m_instance == null)
                m_instance = new LocObjectStore();

            return m_instance;
        }
    }
}
