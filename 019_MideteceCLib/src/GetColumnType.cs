/*
 * Runs the "GetColumnType" query with the caller's parameters and stores the result in DsDaten.
 * Update writes that table back in one transaction. The meta set is static, shared by all
 * instances, and stays empty.
 */
using System;
using System.Data;
using Midetec.eCDal;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase.Authentication;

namespace Midetec.eCLib
{
    /// <summary>
    /// Objekt für den Ticketservice
    /// </summary>
    public class GetColumnType : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;

        #region Properties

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

        #endregion Properties

        public override void GetMetaDaten()
        {
            // The meta set is replaced by an empty DataSet; nothing else is loaded into it.
            DsMeta = new DataSet();

            try //Hilfsdaten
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
                IDataAccessObject myObject = getDataAccessObject("GetColumnType");
                ds.Tables.Add(myObject.GetDaten(param));

                // Clearing first drops the rows of earlier calls before the new result is merged.
                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// IDataLib: writes the loaded table back through the same "GetColumnType" object.
        /// </summary>
        public void Update()
        {
            IDataAccessObject myObject = getDataAccessObject("GetColumnType", true);
            try
            {
                BeginnTran();
                myObject.Update(DsDaten.Tables["GetColumnType"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                // The bare throw rethrows after the rollback and keeps the original stack trace.
                throw;
            }
        }
    }
}
