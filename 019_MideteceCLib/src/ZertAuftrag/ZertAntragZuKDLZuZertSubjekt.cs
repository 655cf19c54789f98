/*
 * Loads and saves the per-KDL rows that link an application to a trainer or exam-supervisor
 * subject, held as master rows with child rows beneath them. The constructor picks the subject
 * table name from the object type. GetDaten loads that table only when it is missing or lacks rows
 * for the requested subject, then filters both default views to that subject. Update writes the
 * master and child tables in one transaction, rolled back and rethrown on failure.
 */
using System;
using System.Data;
using System.Linq;

using ValnoVio.eCInterfaces;
using DataAccessLayerBase;


using IBWerkzeuge = IBusinessLayerBase.Werkzeuge.Werkzeuge;



namespace Midetec.eCLib.ZertAuftrag
{
    public class ZertAntragZuKDLZuZertSubjekt : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {


        #region constants

        public const string _ZertAntragZuKDLZuZertSubjekt = "ZertAntragZuKDLZuZertSubjekt";

        public const string _ZertAntragZuZertTrainerZuKDL = "ZertAntragZuZertTrainerZuKDL";
        public const string _ZertAntragZuZertPrueferZuKDL = "ZertAntragZuZertPrueferZuKDL";

        #endregion

        #region table

        static DataSet _dsMeta;


        // constructors
        public ZertAntragZuKDLZuZertSubjekt(ZertObjektInfo info)
        {
            ZertObjekt = info;

            // Only Trainer and PruefungsAufsicht are accepted; any other type throws before a
            // table name is set.
            switch (info.FK_ZertObjektType)
            {
                case ZertObjektTypen.Trainer:
                    SubjektTableName = _ZertAntragZuZertTrainerZuKDL;
                    break;
                case ZertObjektTypen.PruefungsAufsicht:
                    SubjektTableName = _ZertAntragZuZertPrueferZuKDL;
                    break;

                default:
                    throw new InvalidOperationException("unknown objectname");
            }


            AddLanguage(SubjektTableName);





        }
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
        public override void GetMetaDaten()
        {
            var dsMeta = DsMeta = new DataSet();

        }

        public string SubjektTableName { get; private set; }
        public ZertObjektInfo ZertObjekt { get; private set; }
        public DataTable DtZertAntragZuKDLZuZertSubjekt { get { return DsDaten.Tables[SubjektTableName]; } }
        public DataTable DtZertAntragZuKDLZuZertSubjektChild { get { return DsDaten.Tables[SubjektTableName + "Child"]; } }

        void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
        {

        }

        #endregion

        #region get data

        public void GetDaten(ZertAntragKeys keys, Guid fk_ZertSubjektTable, Guid fk_ZertSubjekt, Guid fk_KonZertSammelAuftrag)
        {
            DsDaten.EnforceConstraints = false;


            // kann schon da sein
            var selectStateMant = String.Format("{0} = '{1}' and {2} = '{3}' and {4} = '{5}'",
                                                   "FK_ZertAuftragVersion", keys.FK_ZertAuftragVersion.ToString(),
                                                   "FK_ZertSubjektTable", fk_ZertSubjektTable.ToString(),
                                                   "FK_ZertSubjekt", fk_ZertSubjekt.ToString()
                                                );


            var dt = DtZertAntragZuKDLZuZertSubjekt;
            var dtChild = DtZertAntragZuKDLZuZertSubjektChild;

            // For example, the first call finds no table and loads it. A later call for a subject
            // already present, or with an empty fk_ZertSubjektTable, keeps the loaded rows and
            // only changes the filter. A subject with no matching rows triggers a load.
            bool needLoad = (dt == null) || ((fk_ZertSubjektTable != Guid.Empty) && (dt.Select(selectStateMant).Length == 0));
            if (needLoad)
            {

                dt = addDsTable(_ZertAntragZuKDLZuZertSubjekt, SubjektTableName, 
                                true,true,keys.FK_ZertAntrag.ToString(), keys.FK_ZertAuftrag.ToString(),
                                keys.FK_ZertAuftragVersion.ToString(), fk_ZertSubjektTable.ToString(),
                                ZertObjekt.ZertObjektType, ZertObjekt.getFK_ZertObjektType(), fk_ZertSubjekt.ToString(), fk_KonZertSammelAuftrag == Guid.Empty ? null : fk_KonZertSammelAuftrag.ToString());

                // Child rows hang below master rows, with FK_Vorgaenger referring to PK_Tree.
                dtChild = addDsTable(Zertauftrag.createChildTable(dt, "FK_Vorgaenger", "PK_Tree"),true,true,false);
                if (dt.ChildRelations.Count == 0)
                    dt.ChildRelations.Add(dt.TableName + "Rel", dt.Columns["PK_Tree"], dtChild.Columns["FK_Vorgaenger"]);

            }

            // The filters apply only to the default views; the tables keep all rows, and Update
            // passes the whole tables.
            dtChild.DefaultView.RowFilter = selectStateMant;
            dt.DefaultView.RowFilter = selectStateMant;

            

            DsDaten.EnforceConstraints = true;

            mergeMetadatenToDsDaten();
        }

        #endregion

        #region update data


        public void Update()
        {
            var fdZertAntragZuKDLZuZertSubjekt = getDataAccessObject(_ZertAntragZuKDLZuZertSubjekt, true);


            try
            {
                BeginnTran();

                // The master table is saved before the child table.
                fdZertAntragZuKDLZuZertSubjekt.Update(DtZertAntragZuKDLZuZertSubjekt);
                fdZertAntragZuKDLZuZertSubjekt.Update(DtZertAntragZuKDLZuZertSubjektChild);

                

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
