/*
 * Reads and saves master-data table definitions and import/export orders, each with its module
 * assignments. GetDaten loads both main tables and hides flagged rows in one view. It then calls
 * the two assignment loaders with Guid.Empty, which makes the assignment tables exist with views
 * that show no real record. The assignment loaders fetch rows for one key at a time, only when
 * needed, and re-filter their views. Update writes all four tables in one transaction, so GetDaten
 * must have run first.
 */
#region

using System;
using System.Data;

#endregion

namespace Midetec.eCLib
{
    /// <summary>
    ///     Verwaltet Stammdatentabellen und Import-/Export-Reihenfolgen mit ihren Modulzuordnungen.
    /// </summary>
    public class OfflineVersionsOptionen : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        /// <summary>
        ///     Implementiert die Methoden von <see cref="IDataLib" /> zur Datenhaltung.
        /// </summary>
        public OfflineVersionsOptionen(
            )
        {
        }


        /// <summary>
        ///     Die MetaDaten für diesen Dataproducer aktualisieren
        /// </summary>
        public override void GetMetaDaten(
            )
        {
            DsMeta = new DataSet();
        }

        /// <summary>
        ///     Die Daten für diese Dataproducer-Instanz entsprechend den Parametern setzen
        /// </summary>
        public void GetDaten(
            string[] param)
        {
            DsDaten.Clear();



            IDataAccessLayerBase.IDataAccessObject daoStammDatenTabellen =
                getDataAccessObject("StammDatenTabellen");
            IDataAccessLayerBase.IDataAccessObject daoImportExportOrder =
                getDataAccessObject("ImportExportOrder");

            DsDaten.Merge(daoStammDatenTabellen.GetDaten());
            DsDaten.Merge(daoImportExportOrder.GetDaten());

            // Only DefaultView is filtered; rows with Del other than 0 stay in the table and are
            // still passed on in Update.
            DsDaten.Tables["StammDatenTabellen"].DefaultView.RowFilter = "Del = 0";



            // Guid.Empty makes both assignment tables appear in DsDaten before any record is
            // chosen, so the per-key calls and Update find them present.
            GetModuleZuStammdatenTabelle(Guid.Empty);
            GetModuleZuImportExportOrder(Guid.Empty);

        }

        /// <summary>
        /// Get Module to StammDatenTabelle
        /// </summary>
        /// <param name="PK_StammDatenTabellen">PK of StammDatenTabelle</param>
        public void GetModuleZuStammdatenTabelle(Guid PK_StammDatenTabellen)
        {


            // The query runs when the table is not in DsDaten yet, or when it holds no rows for
            // this key; rows already loaded for a key are reused and not fetched again.
            if (!DsDaten.Tables.Contains("StammDatenTabellenZuModule")
                 || DsDaten.Tables["StammDatenTabellenZuModule"].Select("FK_StammDatenTabellen = '" + PK_StammDatenTabellen.ToString() + "'").Length == 0)
            {
                IDataAccessLayerBase.IDataAccessObject daoStammDatenTabellenZuModule = getDataAccessObject("StammDatenTabellenZuModule");
                DsDaten.Merge(daoStammDatenTabellenZuModule.GetDaten(new string[] { PK_StammDatenTabellen.ToString() }));
            }
            DsDaten.Tables["StammDatenTabellenZuModule"].DefaultView.RowFilter = "FK_StammDatenTabellen = '" + PK_StammDatenTabellen.ToString() + "'";
            // For Guid.Empty the filter also requires PK_StammDatenTabellenZuModule to be the
            // empty Guid, giving "FK_StammDatenTabellen = '00000000-0000-0000-0000-000000000000'
            // and PK_StammDatenTabellenZuModule = '00000000-0000-0000-0000-000000000000'".
            if (PK_StammDatenTabellen == Guid.Empty) DsDaten.Tables["StammDatenTabellenZuModule"].DefaultView.RowFilter = DsDaten.Tables["StammDatenTabellenZuModule"].DefaultView.RowFilter + " and PK_StammDatenTabellenZuModule = '" + Guid.Empty.ToString() + "'";
        }

        /// <summary>
        /// Get module to importexportorder
        /// </summary>
        /// <param name="PK_Table"></param>
        public void GetModuleZuImportExportOrder(Guid PK_Table)
        {


            if (!DsDaten.Tables.Contains("ImportExportOrderModul")
                 || DsDaten.Tables["ImportExportOrderModul"].Select("FK_Table = '" + PK_Table.ToString() + "'").Length == 0)
            {
                IDataAccessLayerBase.IDataAccessObject daoStammDatenTabellenZuModule = getDataAccessObject("ImportExportOrderModul");
                DsDaten.Merge(daoStammDatenTabellenZuModule.GetDaten(new string[] { PK_Table.ToString() }));
            }
            DsDaten.Tables["ImportExportOrderModul"].DefaultView.RowFilter = "FK_Table = '" + PK_Table.ToString() + "'";
            // For Guid.Empty the filter is set again to the same FK_Table condition, so unlike the
            // master-data loader no extra key condition is added.
            if (PK_Table == Guid.Empty) DsDaten.Tables["ImportExportOrderModul"].DefaultView.RowFilter = "FK_Table= '" + Guid.Empty.ToString() + "'";
        }

        /// <summary>
        ///     Die Daten in die Datenbank schreiben.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject daoStammDatenTabellen = getDataAccessObject("StammDatenTabellen", true);
            IDataAccessLayerBase.IDataAccessObject daoStammDatenTabellenZuModule = getDataAccessObject("StammDatenTabellenZuModule", true);
            IDataAccessLayerBase.IDataAccessObject daoImportExportOrder = getDataAccessObject("ImportExportOrder", true);
            IDataAccessLayerBase.IDataAccessObject daoImportExportOrderModul = getDataAccessObject("ImportExportOrderModul", true);


            try
            {

                // Each parent table is written before its module table, all inside one
                // transaction; any failure rolls back every write and throws the exception again.
                BeginnTran();

                daoStammDatenTabellen.Update(DsDaten.Tables["StammDatenTabellen"]);
                daoStammDatenTabellenZuModule.Update(DsDaten.Tables["StammDatenTabellenZuModule"]);

                daoImportExportOrder.Update(DsDaten.Tables["ImportExportOrder"]);
                daoImportExportOrderModul.Update(DsDaten.Tables["ImportExportOrderModul"]);



                CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
