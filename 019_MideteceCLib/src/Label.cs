/*
 * Loads Label rows for the given parameters, with the caller's Sprache and User, into DsDaten and
 * writes edits back in a transaction. GetMetaDaten builds a meta set with no tables, kept in a
 * static field shared by all Label instances.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class Label : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Label()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta= new DataSet();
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
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Label");
                dao.Sprache = Sprache;
                dao.User = this.User;
                ds.Tables.Add(dao.GetDaten(param));

                // Replaces the rows loaded earlier. DsMetaDaten is then merged back in because
                // Clear also emptied any meta tables in DsDaten.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                // Only Tables[0] of DsDaten is written; on failure RollBackTran is called before
                // the exception is rethrown.
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Label", true);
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
