/*
 * Runs the LeitfadenReihungSuche query with the caller's Sprache and User into DsDaten and writes
 * the first table back in a transaction. The meta set is empty and shared by all instances through
 * a static field.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class LeitfadenReihungSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public LeitfadenReihungSuche()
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
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LeitfadenReihungSuche");
                dao.Sprache = Sprache;
                dao.User = this.User;

                ds.Tables.Add(dao.GetDaten(param));

                // Cleared only after the query succeeds, so a failed query leaves the previous
                // result in place.
                DsDaten.Clear();
                DsDaten.Merge(ds);

            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void Update()
        {

            // Created before the try and before BeginnTran, so a failure here leaves no
            // transaction to roll back.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("LeitfadenReihungSuche", true);

            try
            {
                BeginnTran();
                // Only Tables[0] is written; any failure calls RollBackTran and passes the
                // exception on.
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
