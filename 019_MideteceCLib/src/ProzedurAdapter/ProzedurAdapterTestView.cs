/*
 * Collects procedure adapter test results for display and can rerun a single test. InitDaten must
 * come first, because it creates the results table and the parameter table that AddResult writes
 * into. AddResult keeps each result object in a private list and adds one row per result, plus one
 * row per parameter linked by FK_Result. setToTestResult narrows the parameter view to one result.
 * LoadResult looks up the kept result object and runs its adapter again with the stored parameter
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValnoVio.eCInterfaces;
using Midetec.eCLib;
using DataAccessLayerBase;
using Midetec.eCLib.ProzedurAdapter;
using BusinessLayerBase.PA;

namespace Midetec.eCLib.ProzedurAdapter
{
    public class ProzedurAdapterTestView : eCDataLib, IDataLib
    {
        #region Constants
        public const string _ProzedurAdapterTestView    = "ProzedurAdapterTestView";
        public const string _ProzedurAdapterTestResults = "ProzedurAdapterTestResults";
        public const string _TestParameter              = "TestParameter"; 
        #endregion

        /// <summary>
        /// Keeps the live result objects, which hold the adapters. LoadResult depends on this list,
        /// because the DataTables store only display values.
        /// </summary>
        private List<ProzedurAdapterTestResult> results;

        public ProzedurAdapterTestView()
        {
            results = new List<ProzedurAdapterTestResult>();
        }

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
        }

        public DataTable Dt_ProzedurAdapterTestResults
        {
               get { return DsDaten.Tables[_ProzedurAdapterTestResults]; }
        }

        public DataTable Dt_TestParameter
        {
            get { return DsDaten.Tables[_TestParameter]; }
        }

        #region IDataLib Members
        public void GetDaten(string[] param)
        {
        }
        #endregion

        public void InitDaten()
        {
            DataTable dt = new DataTable(_ProzedurAdapterTestResults);
            // Columns.Add returns the new column, so PK_Result is created and made the primary key
            // in one step.
            dt.PrimaryKey = new DataColumn[] { dt.Columns.Add("PK_Result", typeof(Guid)) };
            dt.Columns.Add("OK",     typeof(bool));
            dt.Columns.Add("Kategorie", typeof(string));
            dt.Columns.Add("Prozedur", typeof(string));
            dt.Columns.Add("Adapter", typeof(string));
            dt.Columns.Add("CustomAdapter", typeof(string));
            dt.Columns.Add("RowsReturned", typeof(int));
            dt.Columns.Add("Dauer", typeof(string));
            dt.Columns.Add("ErrorMessage", typeof(string));

            addDsTable(dt);

            DataTable dtParam= new DataTable(_TestParameter);
            dtParam.Columns.Add("ParamName", typeof(string));
            dtParam.Columns.Add("Type"     , typeof(string));
            dtParam.Columns.Add("Value"    , typeof(string));
            // Links each parameter row to its result. There is no DataRelation, so the link works
            // only through setToTestResult's filter.
            dtParam.Columns.Add("FK_Result", typeof(Guid));

            addDsTable(dtParam);
        }


        /// <summary>
        /// Addes results to the View and returns the view´s number of results. 
        /// </summary>
        /// <param name="newResults">The results to be added.</param>
        public int AddResult(List<ProzedurAdapterTestResult> newResults)
        {
            DataTable dt = Dt_ProzedurAdapterTestResults;
            DataTable dtParam = Dt_TestParameter;

            // BeginLoadData suspends notifications, index upkeep and constraints until
            // EndLoadData. If a PK_Result is added twice, the duplicate is reported only when
            // EndLoadData runs, as a ConstraintException.
            dt.BeginLoadData();
            dtParam.BeginLoadData();
            for (int j = 0; j < newResults.Count; j++)
			{
                ProzedurAdapterTestResult result = newResults[j];
                // The object is added to the list before its row, so it stays in the list even if
                // building the row throws.
                this.results.Add(result);
                DataAccessProzedurAdapter adapter = result.Adapter;
                DataRow dr = dt.NewRow();
                dr["PK_Result"] = result.PK_Result;
                dr["OK"] = result.OK;
                dr["Kategorie"] = adapter.Config.FK_HaupKategorie.ToString("G");
                dr["Prozedur"] = adapter.Config.HauptProzedur;
                dr["Adapter"] = adapter.Config.AdapterProzedur;
                dr["CustomAdapter"] = adapter.Config.AdapterProzedurCustom;
                dr["RowsReturned"] = result.RowsReturned;
                // For example, a duration of 1.5 seconds becomes "1.5 sec", with the decimal
                // separator of the current culture.
                dr["Dauer"] = string.Format("{0} sec", result.Dauer.TotalSeconds);
                dr["ErrorMessage"] = result.Error;

                dt.Rows.Add(dr);

                // Parameter names and values are paired by position. The i-th entry of ParamNames,
                // in enumeration order, gets ParamValues[i].
                int i = 0;

                foreach (KeyValuePair<string, SqlDbType> entry in result.ParamNames)
                {
                    DataRow drParam = dtParam.NewRow();
                    drParam["ParamName"] = entry.Key;
                    drParam["Type"] = entry.Value.ToString("G");
                    drParam["Value"] = result.ParamValues[i];
                    drParam["FK_Result"] = result.PK_Result;
                    dtParam.Rows.Add(drParam);
                    i++;
                }
                

			}

            // AcceptChanges marks the new rows as unchanged. Nothing here is meant to be saved,
            // and Update has no body.
            dtParam.AcceptChanges();
            dtParam.EndLoadData();
            dt.AcceptChanges();
            dt.EndLoadData();
            // The count covers every call so far, not just this batch.
            return results.Count;
        }

        public void Update()
        {
        }

        public void setToTestResult(Guid fk_Result)
        {
                // The Guid is quoted so the filter compares it as a value of the Guid column.
                // Without InitDaten, Dt_TestParameter is null.
                Dt_TestParameter.DefaultView.RowFilter = string.Format("FK_Result = '{0}'", fk_Result);
        }

        /// <summary>
        /// Linear search by PK_Result. The adapter runs again with the stored parameter values, so
        /// the data is queried fresh. Returns null when the id is unknown.
        /// </summary>
        public DataTable LoadResult(Guid pk)
        {
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].PK_Result == pk)
                    return results[i].Adapter.GetDaten(results[i].ParamValues);
            }

            return null;
        }
    }
}
