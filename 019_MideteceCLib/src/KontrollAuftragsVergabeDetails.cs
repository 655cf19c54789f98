/*
 * Loads and saves one table through the data access object named KontrollAuftragsVergabeDetails.
 * GetDaten replaces the rows in DsDaten with the rows returned for the given parameters, and
 * Update writes the first table of DsDaten back inside a base class transaction, rolling back and
 * rethrowing on error.
 */
using System;
using System.Web.UI;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class KontrollAuftragsVergabeDetails : eCDataLib, IDataLib
    {
        #region Properties
        /// <summary>
        /// Static, so every instance shares one meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion

        #region IDataLib Members

        public KontrollAuftragsVergabeDetails()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {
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

                IDataAccessLayerBase.IDataAccessObject objDAL = getDataAccessObject("KontrollAuftragsVergabeDetails");
                objDAL.Sprache = Sprache;
                objDAL.User = User;

              

                // The returned table goes into a new DataSet; DsDaten is then cleared and merged
                // with it, so its earlier rows give way to this result.
                ds.Tables.Add(objDAL.GetDaten(param));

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
                IDataAccessLayerBase.IDataAccessObject objDAL = getDataAccessObject("KontrollAuftragsVergabeDetails",true);
                BeginnTran();
                // Relies on GetDaten having filled DsDaten, since Tables[0] is the table it
                // loaded. With no tables the indexer throws, which leads to the rollback.
                objDAL.Update(DsDaten.Tables[0]);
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
