/*
 * Reads and writes trace entries. GetDaten and GetDatenLog load the "Traces" or "TracesLog" table
 * through addDsTable with a source filter and a date range, record that range, and then merge
 * metadata into DsDaten. Update saves the Traces table inside a transaction.
 * WriteExceptionToTraces loads the Traces table, adds one row describing an exception, saves it
 * and clears DsDaten. ClearDaten empties the loaded table and runs "ClearTraces" with the same
 * filters.
 */
using System;
using System.Data;
using BusinessLayerBase;
using IBusinessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.Allgemein
{
    public class Traces : eCDataLib, IDataLib
    {
        public const string _Traces = "Traces";
        public const string DataTableNameTracesLog = "TracesLog";
        private static DataSet _dsMeta;

        public Traces()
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
            DataSet _ds = DsMeta = new DataSet();
        }

        public DataTable DtTraces
        {
            get
            {
                return DsDaten.Tables[_Traces];
            }
        }


        public DataTable DtTracesLog
        {
            get => GetDataTable(DataTableNameTracesLog, false);
        }

        void IDataLib.GetDaten(string[] param)
        {
        }

        public DateTime? LastSearchDateFrom { get; private set; }
        public DateTime? LastSearchDateTo { get; private set; }

        public void GetDaten(string traceSource, DateTime? dateFrom, DateTime? dateTo)
        {
            LastSearchDateFrom = dateFrom;
            LastSearchDateTo = dateTo;

            // A null date, or an empty or whitespace source, is sent as null. Dates are sent as
            // ToShortDateString text in the current culture, without the time of day.
            DataTable _dt = addDsTable(_Traces,
                                                new String[] 
                                               { string.IsNullOrWhiteSpace(traceSource) ? null : traceSource,
                                                 dateFrom == null ? null : dateFrom.Value.ToShortDateString(),
                                                 dateTo == null ? null : dateTo.Value.ToShortDateString()});

            mergeMetadatenToDsDaten();
        }


        public void GetDatenLog(string traceSource, DateTime? dateFrom, DateTime? dateTo)
        {
            LastSearchDateFrom = dateFrom;
            LastSearchDateTo = dateTo;

            DataTable _dt = addDsTable(DataTableNameTracesLog,
                                                new String[]
                                               { string.IsNullOrWhiteSpace(traceSource) ? null : traceSource,
                                                 dateFrom == null ? null : dateFrom.Value.ToShortDateString(),
                                                 dateTo == null ? null : dateTo.Value.ToShortDateString()});

            mergeMetadatenToDsDaten();
        }

        public void ClearDaten(string traceSource, DateTime? dateFrom, DateTime? dateTo)
        {
            // The Traces table must already be loaded, since DtTraces is otherwise null. The
            // "ClearTraces" call goes through GetDaten, and the table it returns is disposed at
            // once without being read.
            DtTraces.Clear();

            using (var _dt = getDataAccessObject("ClearTraces").GetDaten(new String[] 
                                               { 
                                                  string.IsNullOrWhiteSpace(traceSource) ? null : traceSource,
                                                  dateFrom == null ? null : dateFrom.Value.ToShortDateString(),
                                                  dateTo == null ? null : dateTo.Value.ToShortDateString()}))
            {
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject _da = getDataAccessObject(_Traces, true);
            try
            {
                BeginnTran();
                _da.Update(DsDaten.Tables[_Traces]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }


        }

        public enum TraceCategory
        {
            Denorm,
            Error,
            Exception,
            Info,
            WebGridSettings,
        };

        public void WriteExceptionToTraces(string traceCategory, string pretext, Exception exception)
        {
            // This load creates the Traces table in DsDaten with its columns, which NewRow below
            // needs.
            GetDaten("%&%", DateTime.Now, DateTime.Now);

            DataRow _row = DsDaten.Tables[_Traces].NewRow();
            _row["TraceDateTime"] = DateTime.Now;
            _row["TraceCategory"] = traceCategory;
            _row["TraceDescription"] = string.Format("{0} {1}", pretext, exception.Source);
            _row["StackTrace"] = exception.StackTrace;
            _row["DetailedErrorDescription"] = exception.Message;
            // Sprache is set only when both a ticket and its user are present; otherwise the
            // column keeps its default.
            if (BusinessBaseObject.Ticket != null && BusinessBaseObject.Ticket.User != null)
                _row["Sprache"] = BusinessBaseObject.Ticket.User.Sprache;

            DsDaten.Tables[_Traces].Rows.Add(_row);

            Update();
            // Clearing removes the loaded rows and the one just written, so the instance starts
            // empty on the next call.
            DsDaten.Clear();
        }


        /// <summary>
        /// Each call creates a new Traces instance and passes the enum name as text, for example
        /// TraceCategory.Error as "Error".
        /// </summary>
        public static void WriteExceptionToTraces(TraceCategory category, string pretext, Exception exception)
        {
            Traces _tr = new Traces();
            _tr.WriteExceptionToTraces(category.ToString(), pretext, exception);
        }
    }
}
