/*
 * Builds a three-level export DataSet from three data-access objects and writes log and error
 * tables inside transactions. GetDaten names each table after its first column minus three
 * characters. It links each level's first column to the next level's second column. UpdateLog and
 * UpdateError save tables supplied by the caller, and Update saves nothing.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class eCertFlowWebSchnittstelle : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public eCertFlowWebSchnittstelle()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }
        public void GetDaten(string[] param)
        {
            // Reset drops all tables and relations, not just rows, so the fixed-index renaming and
            // relation names below start fresh.
            DsDaten.Reset();
            IDataAccessLayerBase.IDataAccessObject daoDaten = getDataAccessObject("SS_ExportFlowWeb1");
            IDataAccessLayerBase.IDataAccessObject daoDaten1 = getDataAccessObject("SS_ExportFlowWeb2");
            IDataAccessLayerBase.IDataAccessObject daoDaten2 = getDataAccessObject("SS_ExportFlowWeb3");

            //Zertifikatsdaten
            DsDaten.Tables.Add(daoDaten.GetDaten(param));
            DsDaten.Tables.Add(daoDaten1.GetDaten(param));
            DsDaten.Tables.Add(daoDaten2.GetDaten(param));

            // The name is the first column's name without its first three characters, e.g.
            // "PK_Cert" gives "Cert"; a name shorter than three characters makes Substring throw.
            DsDaten.Tables[0].TableName = (DsDaten.Tables[0].Columns[0].ColumnName).Substring(3);
            DsDaten.Tables[1].TableName = (DsDaten.Tables[1].Columns[0].ColumnName).Substring(3);
            DsDaten.Tables[2].TableName = (DsDaten.Tables[2].Columns[0].ColumnName).Substring(3);

            // Relations.Add with columns creates constraints by default, so every child value in
            // column 1 must exist in the parent's column 0, and that column must be unique, or the
            // add fails.
            DsDaten.Relations.Add("rel1", DsDaten.Tables[0].Columns[0], DsDaten.Tables[1].Columns[1]);
            DsDaten.Relations.Add("rel2", DsDaten.Tables[1].Columns[0], DsDaten.Tables[2].Columns[1]);

        }

        public void UpdateLog(DataTable dt)
        {
            // The caller supplies the table, and it is saved in its own transaction through the
            // log data-access object.
            IDataAccessLayerBase.IDataAccessObject daoLog = getDataAccessObject("eCertFlowWebSSLog", true);

            try
            {
                BeginnTran();
                daoLog.Update(dt);
                CommitTran();
            }
            catch (Exception e)
            { RollBackTran(); throw e; }

        }

        public void UpdateError(DataTable dt)
        {
            IDataAccessLayerBase.IDataAccessObject daoLog = getDataAccessObject("eCertFlowWebSSError", true);

            try
            {
                BeginnTran();
                daoLog.Update(dt);
                CommitTran();
            }
            catch (Exception e)
            { RollBackTran(); throw e; }

        }

        public void Update()
        {

        }
    }
}
