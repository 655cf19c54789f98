/*
 * Loads and saves a user's rights to exports and their columns, held in three tables: ExportUser,
 * ExportUserZuExport and ExportUserZuSpalten. GetDaten replaces DsDaten with all three for the
 * given parameters. GetSpaltenZuExport loads the column rows for one ExportUserZuExport on demand
 * and filters the column view to it. Update writes the three tables back in one transaction.
 */
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Die Verwaltung der Rechte eines Users auf einzelne Exporte...
    /// </summary>
    public class ExportUserManagement : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all ExportUserManagement instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta;

        #region Properties
        /// <summary>
        /// DataSet der Metadaten
        /// </summary>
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
        #endregion

        #region Methoden
        #region Konstruktor
        /// <summary>
        /// Default Konstruktor
        /// </summary>
        public ExportUserManagement()
        {
        }

        #endregion
        public override void GetMetaDaten()
        {
            // The metadata is an empty DataSet; nothing is loaded into it.
            DsMeta = new DataSet();
            DataSet dataSetMeta = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Daten vom Backend holen
        /// </summary>
        /// <param name="param">Export_ID</param>
        public void GetDaten(string[] param)
        {
            // The three tables are first collected in a local DataSet, so DsDaten is cleared only
            // after every load has succeeded; a failing load leaves the previous data in place.
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject daoExportUser = getDataAccessObject("ExportUser");
                IDataAccessObject daoExportUserZuExport = getDataAccessObject("ExportUserZuExport");
                IDataAccessObject daoExportUserZuSpalten = getDataAccessObject("ExportUserZuSpalten");

                ds.Tables.Add(daoExportUser.GetDaten(param));
                ds.Tables.Add(daoExportUserZuExport.GetDaten(param));
                ds.Tables.Add(daoExportUserZuSpalten.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Holt die zum ausgewählten Benutzer auf der ExportUserZuExport liegenden ausgewählten und noch im EXportUserZuSpalten liegenden
        /// Spalten, auch die noch nicht ausgewählten eines erweiterten tabellengestützten Exports.
        /// </summary>
        public void GetSpaltenZuExport(string[] param)
        {
            String FK_ExportUserZuExport;
            DataTable dt;
            DataRow[] rows;
            System.Guid EmptyGuid = System.Guid.Empty;
            // Without param, the filter uses the text of the empty Guid, and param becomes a
            // one-element array holding null, which is then passed as the load parameter.
            FK_ExportUserZuExport = EmptyGuid.ToString();

            if (param != null) FK_ExportUserZuExport = param[0];
            else
                param = new string[1];

            dt = DsDaten.Tables["ExportUserZuSpalten"];
            rows = dt.Select("FK_ExportUserZuExport = '" + FK_ExportUserZuExport + "'");
            
            // Columns are fetched only when none are held yet for this key; otherwise the cached
            // rows are reused.
            if (rows.Length == 0)
            {
                IDataAccessObject daoExportUserZuSpalten = getDataAccessObject("ExportUserZuSpalten");
                DataTable newDataTableExportUserZuSpalten = daoExportUserZuSpalten.GetDaten(param);
                DsDaten.Merge(newDataTableExportUserZuSpalten);
            }
            // The view filter is reset on every call, so the view always shows the columns for the
            // key passed last.
            DsDaten.Tables["ExportUserZuSpalten"].DefaultView.RowFilter = "FK_ExportUserZuExport = '" + FK_ExportUserZuExport.ToString() + "'";
        }

        /// <summary>
        /// Daten ins Backend schreiben
        /// </summary>
        public void Update()
        {
            IDataAccessObject daoExportUser = getDataAccessObject("ExportUser", true);
            IDataAccessObject daoExportUserZuExport = getDataAccessObject("ExportUserZuExport", true);
            IDataAccessObject daoExportUserZuSpalten = getDataAccessObject("ExportUserZuSpalten", true);
            try
            {
                BeginnTran();
                // BatchSize is set only on the column data access object, before its Update runs.
                daoExportUserZuSpalten.BatchSize = 1;
                // ExportUser goes first, then ExportUserZuExport, then the column rows, all in one
                // transaction that a failure rolls back before the exception is rethrown.
                daoExportUser.Update(DsDaten.Tables["ExportUser"]);           
                daoExportUserZuExport.Update(DsDaten.Tables["ExportUserZuExport"]);
                daoExportUserZuSpalten.Update(DsDaten.Tables["ExportUserZuSpalten"]);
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
