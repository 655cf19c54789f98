/*
 * Reads error log rows through the "ErrorLog" data access object into the inherited DsDaten, and
 * builds metadata holding a "TraceCategories" table. GetDatenInit merges a load whose first
 * parameter is "1" on top of whatever is already loaded. GetDaten clears DsDaten first and passes
 * "0" followed by the filter values. Metadata lives in a static field shared by all instances.
 */
using System;
using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using System.Data;


namespace Midetec.eCLib.Allgemein
{
    public class ErrorLog : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;


        public ErrorLog()
        {

        }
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

        public override void GetMetaDaten()
        {
            DataSet _ds = new DataSet();
            DsMeta = _ds;
            _ds.Tables.Add(GetAlleTracecategories("TraceCategories", true));
        }

        void IDataLib.GetDaten(string[] param)
        {

        }

        void IDataLib.Update()
        {

        }

        DataSet IDataLib.DsDaten
        {
            get
            {
                return DsDaten;
            }
            set
            {
            }
        }

        DataSet IDataLib.DsMetaDaten
        {
            get
            {
                return DsMetaDaten;
            }
            set
            {
            }
        }


        public void GetDatenInit()
        {
            IDataAccessLayerBase.IDataAccessObject _da = getDataAccessObject("ErrorLog");

            DsDaten.Merge(_da.GetDaten(new String[] { "1" }));
        }

        /// <summary>
        /// A null date or ID, and an empty or whitespace user, text or category, is sent as null.
        /// dateFrom is sent as a short date string without the time of day, while dateTo keeps the
        /// full date and time text from ToString; both use the current culture.
        /// </summary>
        public void GetDaten(DateTime? dateFrom, DateTime? dateTo, int? traceID, string user, string text, string traceCat)
        {
            DsDaten.Clear();

            IDataAccessLayerBase.IDataAccessObject _da = getDataAccessObject("ErrorLog");

            DsDaten.Merge(_da.GetDaten(new String[] { "0", dateFrom == null ? null : dateFrom.Value.ToShortDateString(),
                                                             dateTo == null ? null : dateTo.Value.ToString(),
                                                             traceID == null ? null : traceID.Value.ToString(),
                                                             string.IsNullOrWhiteSpace(user) ? null : user,
                                                             string.IsNullOrWhiteSpace(text) ? null : text,
                                                             string.IsNullOrWhiteSpace(traceCat) ? null : traceCat}));
        }
    }
}
