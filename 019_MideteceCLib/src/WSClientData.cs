/*
 * Loads WSClientData rows into DsDaten, saves them in a transaction and supplies the
 * WSClientDataStatus lookup. GetDaten loads into a helper DataSet, then clears DsDaten and merges
 * the result in, so each call replaces what was loaded before. Update writes the WSClientData
 * table back and rolls the transaction back before it rethrows on failure.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class WSClientData : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so one lookup DataSet serves every instance of this class, apart from the
        /// lookups that other classes declare for themselves.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet hilfsDs = DsMeta;
            try
            {
                hilfsDs.Tables.Add(GetHilfsDaten("WSClientDataStatus", StDeletedRow.Show));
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
                IDataAccessObject dao = getDataAccessObject("WSClientData");
                hilfsDs.Tables.Add(dao.GetDaten(param));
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
            IDataAccessObject dao = getDataAccessObject("WSClientData", true);
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["WSClientData"]);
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
