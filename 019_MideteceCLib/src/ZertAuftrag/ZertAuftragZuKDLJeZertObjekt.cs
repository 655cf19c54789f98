/*
 * Loads and saves the KDL assignments of one ZertObjekt type for a Zertauftrag, split into master
 * and sub-line tables. The constructor fixes the table name, and GetDaten loads the table by
 * ZertAuftragKeys and object type and links the two tables with a DataRelation. Update saves both
 * tables through one data access object, so GetDaten must run first.
 */
#region Using Directives

using System.Data;

using eCI = ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using Midetec.eCDal;
using BusinessLayerBase;
using System.Diagnostics;

#endregion Using Directives

namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAuftragZuKDLJeZertObjekt : eCDataLib, eCI.IDataLib
    {
        public const string _ZertAuftragZuKDLJeZertObjekt = "ZertAuftragZuKDLJeZertObjekt";
        #region Meta-Daten
        /// <summary>
        /// Static, so the metadata set is shared by every instance of this class.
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
        public string  TableName { get; private set; }
       public ZertObjektInfo ZertObjekt { get; private set; }


        public DataTable DtZertAuftragZuKDLJeZertObjekt
        {
            get
            {
                return DsDaten.Tables[TableName];
            }
        }
        #endregion Data Layer

        #region Load
        public ZertAuftragZuKDLJeZertObjekt(ZertObjektInfo info,string tableName) {
            ZertObjekt = info;
            TableName = tableName;
            // The assert only acts in debug builds. In release, an empty name falls back to
            // _ZertAuftragZuKDLJeZertObjekt.
            Debug.Assert(!string.IsNullOrEmpty(TableName));
            if (string.IsNullOrEmpty(tableName))
                TableName = _ZertAuftragZuKDLJeZertObjekt;
            this.AddLanguage(new string[] { TableName });
        }
    
        void eCI.IDataLib.GetDaten(string[] param)
        { }

        public void GetDaten(ZertAuftragKeys keys) {
            // Constraints are off while the table is loaded and split into master and child rows.
            DsDaten.EnforceConstraints = false;
            DataTable dt = addDsTable(_ZertAuftragZuKDLJeZertObjekt, this.TableName, true,
            new string[] { keys.FK_ZertAuftrag.ToString(), keys.FK_ZertAuftragVersion.ToString(), ZertObjekt.getFK_ZertObjektType() });

            var dtChild = this.addDsTable(Zertauftrag.createChildTable(dt, "FK_MasterZertAuftragZuKDL", "PK_ZertAuftragZuKDL"));
            // The relation is added only once, since a reload reuses the table and a duplicate
            // name would throw.
            if (dt.ChildRelations.Count == 0)
                dt.ChildRelations.Add(new DataRelation(dt.TableName + "Rel", dt.Columns["PK_ZertAuftragZuKDL"], dtChild.Columns["FK_MasterZertAuftragZuKDL"]));

            DsDaten.EnforceConstraints = true;
            this.mergeMetadatenToDsDaten();
        }
        #endregion Load

        #region Update
        /// <summary>
        /// Saves the master table and its sub-line table, in one transaction; on failure it rolls back and rethrows.
        /// </summary>
        public void Update() {
            var dao = this.getDataAccessObject(_ZertAuftragZuKDLJeZertObjekt, true);
            try {
                this.BeginnTran();
                // Masters are written before their child tables, all within the one transaction.
                dao.Update(this.DtZertAuftragZuKDLJeZertObjekt);
                foreach (DataRelation rel in this.DtZertAuftragZuKDLJeZertObjekt.ChildRelations)
                    dao.Update(rel.ChildTable);
                this.CommitTran();
            } catch {
                this.RollBackTran();
                throw;
            }
        }
        #endregion 
    }
}
