/*
 * Loads the ComponentLicenses table, adds new rows to it and saves it in a transaction. Metadata
 * holds the ComponentLicenseType lookup table in a static DataSet that all instances share.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ComponentLicenses : eCDataLib, IDataLib
    {

        public DataTable DT_ComponentLicenses
        {
            get
            {
                return this.DsDaten.Tables[DataTableNameComponentLicenses];
            }
        }

        public const string DataTableNameComponentLicenses = "ComponentLicenses";

        #region META DATEN

        // Hinweis: Für eine uebergreifende Nutzung und evtl Optimierung sollten die MetaDaten im ein
        // DataSet Instanz liegen (und nicht in jedem Objekt einzeln vorhanden sein).

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get => _dsMeta;
            set => _dsMeta = value;
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            var dsMeta = DsMeta;

            try
            {
                // StDeletedRow.Show is passed, so the lookup table is requested including deleted
                // entries.
                var dt = GetHilfsDaten("ComponentLicenseType", StDeletedRow.Show);
                dsMeta.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region IDataLib


        public void GetDaten()
        {
            // Only this load registers the table with RegisterAutoSetPK; GetDatenWeb loads the
            // same table without it.
            this.RegisterAutoSetPK(this.addDsTable("ComponentLicenses"));
        }


        /// <summary>
        /// leere Instanz holen
        /// </summary>
        /// <param name="param">wird aktuell nicht unterstützt</param>
        public void GetDaten(string[] param)
        {
        }

        public void GetDatenWeb(Guid newGuid)
        {
            // The Guid argument plays no part in the load.
            this.addDsTable("ComponentLicenses");
        }

        #endregion

        #region IDataUpdater


        public void Update()
        {
            var dao = getDataAccessObject(DataTableNameComponentLicenses);
            try
            {
                // All changes to DT_ComponentLicenses are written in one transaction; on failure
                // it is rolled back and the exception is rethrown.
                BeginnTran();

                dao.Update(this.DT_ComponentLicenses);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }


        public void NewData()
        {
            // Loads the table first so that newRow has a DT_ComponentLicenses to add the row to.
            this.GetDatenWeb(Guid.NewGuid());
            newRow(DT_ComponentLicenses);
        }


        #endregion
    }
}
