/*
 * Loads and saves the import product risk factor table, and builds two fixed lookup tables of
 * numbers. GetMetaDaten fills a Points table with 0 to 99 and a Frequency table with 1 to 10, in a
 * meta data set held statically for all instances. GetDaten loads the data table and sets its
 * column defaults, and Update writes it back in a transaction.
 */
using System;
using System.Data;
using Midetec.Core.Data;

namespace Midetec.eCLib.FenleVex.ImportProduct
{
    public class ImportProductRiskFactor : eCDataLib
    {
        public ImportProductRiskFactor()
        { }

        #region Table Names

        public const string DataTableName = "ImportProductRiskFactor";
        public const string DataTableNameMetaPoints = "Points";
        public const string DataTableNameMetaFrequency = "Frequency";

        #endregion

        #region Tables

        public DataTable DtImportProductRiskFactor
        {
            get
            {
                return GetDataTable(DataTableName);
            }
        }

        public DataTable DtMetaPoints
        {
            get
            {
                return GetDataTable(DataTableNameMetaPoints, true);
            }
        }

        public DataTable DtMetaFrequency
        {
            get
            {
                return GetDataTable(DataTableNameMetaFrequency, true);
            }
        }

        /// <summary>
        /// Static, so every instance shares the meta tables built by GetMetaDaten.
        /// </summary>
        private static DataSet _dsMeta;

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
            DataSet ds = DsMeta = new DataSet();

            DataTable dtMetaPoints = new DataTable(DataTableNameMetaPoints);

            AddColumnWithValuesToDataTable(dtMetaPoints, "Nr", typeof(Int32), 0, false);
            // 100 rows, Nr 0 to 99 inclusive.
            for (int i = 0; i <= 99; i++)
            {
                DataRow dr = dtMetaPoints.NewRow();
                dr.SetFieldI("Nr", i);
                dtMetaPoints.Rows.Add(dr);
            }

            ds.Tables.Add(dtMetaPoints);

            DataTable dtMetaFrequency = new DataTable(DataTableNameMetaFrequency);

            AddColumnWithValuesToDataTable(dtMetaFrequency, "Nr", typeof(Int32), 0, false);
            // 10 rows, Nr 1 to 10, so unlike Points there is no 0 row.
            for (int i = 1; i <= 10; i++)
            {
                DataRow dr = dtMetaFrequency.NewRow();
                dr.SetFieldI("Nr", i);
                dtMetaFrequency.Rows.Add(dr);
            }

            ds.Tables.Add(dtMetaFrequency);
        }

        #endregion

        #region Public Methods

        public void GetDaten()
        {
            FillDaten(DataTableName);
            // Done after FillDaten, because the table must exist first. New rows then start with
            // PointsFrom 0, PointsTo 0 and a value of 1 in the column named by
            // DataTableNameMetaFrequency, which is "Frequency".
            RegisterAutoSetPK(DtImportProductRiskFactor);
            DtImportProductRiskFactor.Columns["PointsFrom"].DefaultValue = 0;
            DtImportProductRiskFactor.Columns["PointsTo"].DefaultValue = 0;
            DtImportProductRiskFactor.Columns[DataTableNameMetaFrequency].DefaultValue = 1;
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(DataTableName, true);
            // On failure the transaction is rolled back, and the original exception is rethrown
            // with its stack trace intact.
            BeginnTran();
            try
            {
                dao.Update(DtImportProductRiskFactor);
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }
        #endregion
    }

    /// <summary>
    /// Role flags and person keys of one person. ImportProductSearch holds two of these, and
    /// Invalid makes it fall back from the context one to the main one when loading suppliers.
    /// </summary>
    public class ImportProduktInfo
    {
        public bool Invalid { get; set; }
        public bool IsImportAdmin { get; set; }

        public bool IsKontrollstelle { get; set; }
        public Guid PK_PersonKontrollstelle { get; set; }

        public bool IsExporteur { get; set; }
        public Guid PK_PersonExporteur { get; set; }

        public bool IsImporteur { get; set; }
        public Guid PK_PersonImporteur { get; set; }

        public Guid PK_PersonTarget { get; set; }
    }
}
