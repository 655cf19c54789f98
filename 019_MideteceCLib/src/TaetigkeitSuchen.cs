/*
 * Provides TaetigkeitSuchen data through the base class's addDsTable and has no rows of its own to
 * write. Update only opens and commits a transaction, so saving through this class changes nothing
 * in the database.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Summary description for TaetigkeitSuchen.
    /// </summary>
    public class TaetigkeitSuchen : eCDataLib, IDataLib
    {
        #region private
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        public TaetigkeitSuchen()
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
            try
            {
                addDsTable("TaetigkeitSuchen", param);
            }
            catch (Exception e)
            {
                throw e;
            }
        }


        public void Update()
        {
            try
            {
                // A failure while beginning or committing the empty transaction still leads to
                // RollBackTran and is rethrown.
                BeginnTran();
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
