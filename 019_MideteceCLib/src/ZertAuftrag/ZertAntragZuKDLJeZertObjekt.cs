/*
 * Loads and saves the per-KDL assignment rows of an application for one certification object type,
 * in a table whose name the caller chooses. The constructor fixes TableName and falls back to
 * ZertAntragZuKDLJeZertObjekt when none is given. GetDaten loads the master table, adds its child
 * table and a relation, and both are read back through TableName. Update saves the master table
 * and then its children in one transaction, rolled back and rethrown on failure.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;

using IBWerkzeuge = IBusinessLayerBase.Werkzeuge.Werkzeuge;
using System.Diagnostics;


namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAntragZuKDLJeZertObjekt : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region constants

        public const string _ZertAntragZuKDLJeZertObjekt = "ZertAntragZuKDLJeZertObjekt";

        #endregion


        #region table

        static DataSet _dsMeta;


        // constructors
        public ZertAntragZuKDLJeZertObjekt(ZertObjektInfo info, string tableName)
        {
            ZertObjekt = info;

            TableName = tableName;
            Debug.Assert(!string.IsNullOrEmpty(TableName));

            // Debug.Assert only fires in debug builds; in release, an empty name falls back to the
            // constant.
            if (string.IsNullOrEmpty(tableName))
                TableName = _ZertAntragZuKDLJeZertObjekt;


            if (TableName != info.ZertObjektType)
                CheckLanguage(info.ZertObjektType, "ZertAntrag");



        }
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public override void GetMetaDaten()
        {
            var dsMeta = DsMeta = new DataSet();

        }

        public string TableName { get; private set; }
        public ZertObjektInfo ZertObjekt { get; private set; }
        public DataTable DtZertAntragZuKDLJeZertObjekt { get { return DsDaten.Tables[TableName]; } }
        public DataTable DtZertAntragZuKDLJeZertObjektChild { get { return DsDaten.Tables[TableName + "Child"]; } }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {

        }

        #endregion

        #region get data

        public void GetDaten(ZertAntragKeys keys, Guid fk_KonZertSammelAuftrag)
        {
            DsDaten.EnforceConstraints = false;

            // Takes the application, order and version ids from keys, so these must already be
            // read. An empty collective-order id is passed as null.
            var dt = addDsTable(_ZertAntragZuKDLJeZertObjekt, TableName, true,
                                keys.FK_ZertAntrag.ToString(), keys.FK_ZertAuftrag.ToString(),
                                keys.FK_ZertAuftragVersion.ToString(),
                                ZertObjekt.getFK_ZertObjektType(),
                                fk_KonZertSammelAuftrag == Guid.Empty ? null : fk_KonZertSammelAuftrag.ToString());

            var dtChild = addDsTable(Zertauftrag.createChildTable(dt, "FK_MasterZertAuftragZuKDL", "PK_ZertAuftragZuKDL"));
            // Added only once, so repeated loads do not add a duplicate relation name.
            if (dt.ChildRelations.Count == 0)
                dt.ChildRelations.Add(dt.TableName + "Rel", dt.Columns["PK_ZertAuftragZuKDL"], dtChild.Columns["FK_MasterZertAuftragZuKDL"]);

            DsDaten.EnforceConstraints = true;
            mergeMetadatenToDsDaten();
        }
        #endregion

        #region update data


        public void Update()
        {
            var fdAntragZuKDLJeZertObjekt = getDataAccessObject(_ZertAntragZuKDLJeZertObjekt, true);


            try
            {
                BeginnTran();

                // The master table is saved, then its sub-line table.
                fdAntragZuKDLJeZertObjekt.Update(DtZertAntragZuKDLJeZertObjekt);
                // After the master table, each child table related to it is saved through the same
                // data access object, still inside the transaction.
                foreach (DataRelation rel in DtZertAntragZuKDLJeZertObjekt.ChildRelations)
                    fdAntragZuKDLJeZertObjekt.Update(rel.ChildTable);

                CommitTran();

            }
            catch
            {
                RollBackTran();

                throw;
            }

        }
        #endregion

        #region helpers

        #endregion
    }
}
