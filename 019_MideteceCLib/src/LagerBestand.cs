/*
 * Loads LagerBestand rows into DsDaten and loads the journal of one stock entry on demand.
 * LagerBestand changes are written back in a transaction, and the empty meta set sits in a static
 * field shared by all instances.
 */
using System;
using System.Linq;
using System.Data;

namespace Midetec.eCLib
{
    public class LagerBestand : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        
        public LagerBestand()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            try
            {
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            // Return Dataset
            DataSet ds = new DataSet();
            
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LagerBestand");
                ds.Tables.Add(dao.GetDaten(param));
                // Cleared only after the load succeeds, so a failed load keeps the old rows.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }


        /// <summary>
        /// Replaces the rows of an earlier journal with those for FK_LagerBestand. The table is
        /// named LagerBestandsJournal explicitly so the Contains check and the merge meet the same
        /// table.
        /// </summary>
        public void GetJournal(string FK_LagerBestand)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LagerBestandsJournal");
            DataTable dt = dao.GetDaten(new string[] { FK_LagerBestand });
            dt.TableName = "LagerBestandsJournal";
            if (DsDaten.Tables.Contains("LagerBestandsJournal")) DsDaten.Tables["LagerBestandsJournal"].Clear();
            DsDaten.Merge(dt);
        }

        public void Update()
        {
            // Created outside the try and before BeginnTran, so a failure here needs no rollback.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LagerBestand", true);
            
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables[0]);
                CommitTran();

            }
            catch (Exception ex)
            {
                RollBackTran();
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }
    }
}
