/*
 * Loads and saves the ZertAuftragDokumente table for one object key. GetDaten adds the table to
 * DsDaten by fk_Objekt and merges the metadata. Update writes the table's pending changes in a
 * transaction, rolling back and rethrowing on failure, so GetDaten must run first.
 */
#region Using Directives

using System;
using System.Data;

using DocumentManagerBase;
using DataAccessLayerBase;

using Midetec.eCDal;
using eCI = ValnoVio.eCInterfaces;

using DocUtil;

#endregion Using Directives

namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAuftragDokumente : eCDataLib, eCI.IDataLib
    {
        public const string _ZertAuftragDokumente = "ZertAuftragDokumente";
        #region Meta-Daten
        /// <summary>
        /// Static, so every instance of this class shares the metadata set.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten() {
            var dsMeta = DsMeta = new DataSet();
        }
        #endregion Meta-Daten
        #region Data Layer
        public DataTable DtZertAuftragDokumente
        {
            get
            {
                return DsDaten.Tables[_ZertAuftragDokumente];
            }
        }
        #endregion Data Layer

        #region Load
        
        void eCI.IDataLib.GetDaten(string[] param)
        { }

        public void GetDaten(Guid fk_Objekt) {
            DataTable dt = addDsTable(_ZertAuftragDokumente
               , new string[] { fk_Objekt.ToString() });
            // Merges the metadata after the load so the loaded table and DsMeta sit in one
            // DsDaten.
            this.mergeMetadatenToDsDaten();
        }
        #endregion Load

        #region Update
        /// <summary>
        /// Aktualisiert die Dokumente der Zertifizierungsaufträge und speichert diese in der Datenbank.
        /// </summary>
        public void Update() {
            var dao = this.getDataAccessObject(_ZertAuftragDokumente, true);
            try {
                this.BeginnTran();
                // Reads the same table as DtZertAuftragDokumente. If GetDaten never ran, the table
                // is null here.
                dao.Update(this.DsDaten.Tables[_ZertAuftragDokumente]);
                this.CommitTran();
            } catch {
                this.RollBackTran();
                throw;
            }
        }
        #endregion 
    }
}
