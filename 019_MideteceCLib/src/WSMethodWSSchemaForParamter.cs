/*
 * Loads rows from the WSMethodWSSchemaForParameter data access object into DsDaten, replacing what
 * an earlier call loaded. GetMetaDaten creates an empty lookup DataSet. Update opens and commits a
 * transaction without passing any table to the data access object, so edits to the loaded rows
 * stay in memory.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class WSMethodWSSchemaForParamter : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the lookup DataSet is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region IDataLib Members
        public WSMethodWSSchemaForParamter()
            : base()
        {
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet hilfsDs = DsMeta;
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
            DataSet hilfsDs = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("WSMethodWSSchemaForParameter");
                hilfsDs.Tables.Add(dao.GetDaten(param));
                // Clear keeps the tables but drops their rows, and Merge refills them from the
                // helper set.
                DsDaten.Clear();
                DsDaten.Merge(hilfsDs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WSMethodWSSchemaForParameter");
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
