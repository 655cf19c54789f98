/*
 * Searches projects. The metadata holds the project status lookup. GetDaten passes the instance's
 * language and user to the "ProjektSuche" access object and replaces the rows in DsDaten with its
 * result.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class ProjektSuche : eCDataLib, IDataLib
    {
        #region Eigenschaften

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion
        #region Konstruktor

        public ProjektSuche()
            : base()
        {
        }
        #endregion
        #region IDataLib Mitglieder

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDaten("ProjektStatus", eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject doProjekte = getDataAccessObject("ProjektSuche");
                // Both values are assigned before GetDaten runs, so the search query gets this
                // instance's language and user.
                doProjekte.Sprache = this.Sprache;
                doProjekte.User = this.User;
                ds.Tables.Clear();
                ds.Tables.Add(doProjekte.GetDaten(param));
                // Clear empties the rows of every table already in DsDaten, so only the new search
                // result remains after the merge.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
                BeginnTran();
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        #endregion
    }
}
