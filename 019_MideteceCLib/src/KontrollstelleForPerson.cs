/*
 * Reads the Kontrollstellen of one person for a given season into Daten with a GET search and
 * writes changes back in a transaction; the second constructor lets the table land in a DataSet
 * supplied by the caller.
 */
using System;
using System.Data;

using BusinessLayerBase;
using DataAccessLayerBase;

namespace Midetec.eCLib {
    /// <summary>Verwaltung der Kontrollstellen einer Person.</summary>
    public class KontrollstelleForPerson: eCDataLib {

        private const string DataTableName = "KontrollstelleForPerson";

        /// <summary>Default-Konstruktor.</summary>
        public KontrollstelleForPerson() {
        }

        public KontrollstelleForPerson(DataSet daten)
            : this() {
            // Sharing the caller's set means DtKontrollstelleForPerson reads from, and Update
            // saves, that set's table.
            Daten = daten;
        }

        /// <summary>Holen der Kontrollstellen einer Person.</summary>
        /// <param name="fkKonZertSaison">Wird hier mitgegeben um in der aktuellen BO</param>
        public void GetDaten(Guid pkPerson, Guid fkKonZertSaison = new Guid()) {
            FillDaten(DataTableName, new[] { pkPerson.ToString(), fkKonZertSaison.ToString() },BusinessBaseObject.SearchMethod.GET);
        }

        public DataTable DtKontrollstelleForPerson {
            get { return Daten.Tables[DataTableName]; }
        }

        /// <summary>Persistieren aller Änderungen.</summary>
        public void Update() {
            try {
                var dao = getDataAccessObject(DataTableName, true);

                BeginnTran();
                dao.Update(this.DtKontrollstelleForPerson);
                CommitTran();
            } catch {
                // Rolls back and rethrows on any failure.
                RollBackTran();
                throw;
            }
        }
    }
}
