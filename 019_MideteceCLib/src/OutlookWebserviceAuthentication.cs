/*
 * Reads and writes a single table of authentication data through the data-access object named
 * OutlookWebserviceAuthentication. GetDaten must run before Update, because Update writes the
 * first table of DsDaten back inside a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class OutlookWebserviceAuthentication : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("OutlookWebserviceAuthentication");

                dsDaten.Tables.Add(dao.GetDaten(param));
                // DsDaten is replaced outright rather than cleared and merged, so the loaded table
                // is always at index 0, which Update relies on.
                DsDaten = dsDaten;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the table loaded by GetDaten back through its data-access object.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("OutlookWebserviceAuthentication", true);
            try
            {
                BeginnTran();
                // Writes whatever table sits first in DsDaten, so this only works after GetDaten
                // has replaced it.
                dao.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
