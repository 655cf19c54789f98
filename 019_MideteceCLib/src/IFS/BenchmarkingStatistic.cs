/*
 * Loads the data behind a benchmarking statistic for one person and scopes it by store or by
 * retailer. The constructor fills the selection lists for stores, inspection bodies, activities
 * and inspectors through FillDaten, always keyed by the person in context. After that, callers
 * reload single lists, such as inspectors for chosen inspection bodies or process steps for a
 * checklist, and call GetData to fill the statistic table. Lookup tables for countries, regions,
 * groups, inspection types, categories and result reasons go into a static metadata DataSet, which
 * every instance of the class shares.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.IFS
{

    public class BenchmarkingStatistic : eCDataLib
    {
        public enum StatisticBenchmarkingType
        {
            Store,
            Retailer
        }

        /// <summary>
        /// The numeric value of the chosen member is cast to int and sent as the first positional
        /// argument of the statistic query in GetData.
        /// </summary>
        public enum LoadingType
        {
            NoData = 0,
            GlobalScores = 3122757,
            StandardizedScores = 3122758,
            Findings = 3122759,
            Inspectiondata = 3122760,
        }

        public const string DataTableName = "IFS_BenchmarkingStatistic";
        public const string DataTableNameFacilities = "IFS_BenchmarkingStoreSelection";
        public const string DataTableNameInspectionBody = "IFS_BenchmarkingInspectionBody";
        public const string DataTableNameInspector = "IFS_BenchmarkingInspector";
        public const string DataTableNameActivity = "IFS_BenchmarkingActivitySelection";
        public const string DataTableNameProcessStep = "IFS_BenchmarkingProcessStepSelection";
        public const string FilterRestrictionDataTable = "Filter";

        /// <summary>
        /// Static, so the metadata loaded by GetMetaDaten is held once for the class rather than
        /// once per instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        private Guid _fkPersonInContext;
        private readonly StatisticBenchmarkingType _benchmarkingType;

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            ds.Tables.Add(GetLaender("StLaender"));
            ds.Tables.Add(getDataAccessObject("RegionenCmb").GetDaten(new string[0], "hilRegion"));
            ds.Tables.Add(getDataAccessObject("IFS_BenchmarkingGroups").GetDaten(new string[0], "hilGroup"));
            ds.Tables.Add(GetHilfsDaten("ScoringStatisticInspectionType",
                eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("BenchmarkingGroupsIFS",
                eCDataLib.StDeletedRow.Show));
            ds.Tables.Add(getDataAccessObject("IFS_BenchmarkingCategory")
                .GetDaten(new string[0], "hilChecklisteKategorie"));
            ds.Tables.Add(GetHilfsDaten("ErgebnisBegruendung",
                eCDataLib.StDeletedRow.Show));
        }

        /// <summary>
        /// The order matters here: the person and the scope type must be stored first, because each
        /// FillDaten call and GetData later read them.
        /// </summary>
        public BenchmarkingStatistic(Guid fkPersoninContext, StatisticBenchmarkingType benchmarkingType)
        {
            _fkPersonInContext = fkPersoninContext;
            _benchmarkingType = benchmarkingType;
            FillDaten(DataTableNameFacilities, _fkPersonInContext);
            FillDaten(DataTableNameInspectionBody, _fkPersonInContext);
            FillDaten(DataTableNameActivity, _fkPersonInContext);
            // Passing null for the inspection-body list loads inspectors without naming any
            // inspection body.
            GetInspectionBodyInspectors(null);
            LoadRestrictionDataTable();
        }

        private void LoadRestrictionDataTable()
        {
            DataTable restrictions = new DataTable(FilterRestrictionDataTable);
            restrictions.Columns.Add(new DataColumn("DateFrom", typeof(DateTime)));
            restrictions.Columns.Add(new DataColumn("DateTo", typeof(DateTime)));
            restrictions.Columns.Add(new DataColumn("Countries", typeof(string)));
            restrictions.Columns.Add(new DataColumn("StoreTypes", typeof(string)));            
        }

        /// <summary>
        /// kontrollstellen is passed unchanged as the second positional argument after the person
        /// id. The inspector table is refilled on every call.
        /// </summary>
        public void GetInspectionBodyInspectors(string kontrollstellen)
        {
            FillDaten(DataTableNameInspector, new[] { _fkPersonInContext.ToString(), kontrollstellen });
        }

        public void GetProcessStepsForActivity(Guid pkCheckliste)
        {
            FillDaten(DataTableNameProcessStep, new[] { _fkPersonInContext.ToString(), pkCheckliste.ToString() });
        }

        /// <summary>
        /// Calls the full overload with LoadingType.NoData, null dates and strings, Guid.Empty ids
        /// and zero numbers.
        /// </summary>
        public void GetData()
        {
            GetData(LoadingType.NoData, null, null, Guid.Empty, null, null, null, null, null, 0, Guid.Empty, 0);
        }

        public void GetData(LoadingType loadingType, DateTime? dateFrom, DateTime? dateTo, Guid fkPersonStore, string countries, string regions, string groups,
            string kontrollstellen, string kontrollore, int fkInspectionType, Guid fkChecklisteActivity, int fkWave)
        {
            // The scope chosen at construction decides this flag, which is sent as the string
            // "True" or "False".
            bool byStore = _benchmarkingType == StatisticBenchmarkingType.Store;

            // The fourteen arguments are positional, so their order has to match what the
            // statistic data access object expects. A null date is sent as null rather than as
            // text. Other dates use DateTime.ToString, so their text depends on the current
            // culture.
            FillDaten(DataTableName, new[] { 
                    ((int)loadingType).ToString(), 
                    byStore.ToString(), 
                    dateFrom == null ? null : dateFrom.ToString(), 
                    dateTo == null ? null : dateTo.ToString(), 
                    _fkPersonInContext.ToString(), 
                    fkPersonStore.ToString(),
                    countries, 
                    regions, 
                    groups,
                    kontrollstellen,
                    kontrollore,
                    fkInspectionType.ToString(),
                    fkChecklisteActivity.ToString(),
                    fkWave.ToString()});
        }
    }
}
