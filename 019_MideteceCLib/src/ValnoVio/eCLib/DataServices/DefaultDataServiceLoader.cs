using System;
using System.Data;
using System.Linq;
using BusinessLayerBase;

namespace ValnoVio.eCLib.DataServices
{
    /// <summary>
    /// Lädt einen Data-Service aus seiner gespeicherten Konfiguration: die Zeile aus DataServices
    /// (FK_DataServiceType, Configuration als XML, wie DataService.UpdateTableImportServiceConfig sie
    /// schreibt). Der Dienst ist die Klasse der Laufzeitbibliothek Midetec.DataServices, deren
    /// Typ-GUID FK_DataServiceType ist; sie wird mit der Konfiguration gebaut.
    /// </summary>
    public class DefaultDataServiceLoader
    {
        /// <returns>Das Dienstobjekt oder null, falls der Datensatz nicht existiert bzw. der Dienst
        /// für die persistierte Konfiguration nicht zur Verfügung steht.</returns>
        public Midetec.DataServices.DataService LoadService(Guid identifier, string connectionString)
        {
            DataTable dt = new DataBaseObjectWrapper(connectionString, "eCert", "DataServices").GetDaten(new[] { identifier.ToString() });
            if (dt.Rows.Count == 0)
                return null;
            DataRow row = dt.Rows[0];
            Guid serviceType = (Guid)row["FK_DataServiceType"];
            Type type = typeof(Midetec.DataServices.DataService).Assembly.GetTypes()
                .FirstOrDefault(t => !t.IsAbstract && t.IsSubclassOf(typeof(Midetec.DataServices.DataService)) && t.GUID == serviceType);
            if (type == null)
                return null;
            var service = (Midetec.DataServices.DataService)Activator.CreateInstance(type);
            service.Build(row["Configuration"].ToString());
            return service;
        }
    }
}
