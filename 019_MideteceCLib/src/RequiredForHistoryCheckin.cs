/*
 * Reads offline inspection details and offline check-in history for one bulk order and merges them
 * into DsDaten. Update writes the history table back. Each read merges into DsDaten without
 * clearing it first.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class RequiredForHistoryCheckin : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public void CheckDaten(Guid pk_KonZertSammelauftrag)
        {
            var instance = getDataAccessObject("IsOfflineInspection");
            // The order id is passed as a string. The resulting table is merged, so calling
            // CheckDaten and GetDaten both leaves two tables in DsDaten.
            var locTable = instance.GetDaten(pk_KonZertSammelauftrag.ToString());
            DsDaten.Merge(locTable);
        }

        public void GetDaten(Guid pk_KonZertSammelauftrag)
        {
            var instance = getDataAccessObject("OfflineCheckinHistory");
            var locTable = instance.GetDaten(pk_KonZertSammelauftrag.ToString());
            DsDaten.Merge(locTable);
        }

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public void Update()
        {
            var instance = getDataAccessObject("OfflineCheckinHistory");
            // Needs the OfflineCheckinHistory table that GetDaten merged in earlier. The update is
            // not wrapped in BeginnTran.
            instance.Update(this.DsDaten.Tables["OfflineCheckinHistory"]);
        }
    }
}
