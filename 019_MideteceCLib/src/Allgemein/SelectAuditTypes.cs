/*
 * Loads audit type rows for a given Guid key through the "SelectAuditTypes" data access object and
 * adds the resulting table via addDsTable. Update writes the Daten table of that name back inside
 * a transaction. The string-array GetDaten does nothing.
 */
using System;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Allgemein
{
    public class SelectAuditTypes : eCDataLib, IDataLib
    {
        public void GetDaten(Guid fk_KonZertDienstleistung)
        {
            IDataAccessLayerBase.IDataAccessObject _da = getDataAccessObject("SelectAuditTypes");
            var table = _da.GetDaten(new String[] { fk_KonZertDienstleistung.ToString() });

            addDsTable(table);
        }

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject _da = getDataAccessObject("SelectAuditTypes", true);

            // The update runs inside a transaction, which is rolled back if it fails.
            try
            {
                BeginnTran();
                _da.Update(Daten.Tables["SelectAuditTypes"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
