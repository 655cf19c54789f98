/*
 * Loads web export lists. GetDaten and the string-parameter GetDatenSuche replace the contents of
 * DsDaten with one result table plus the metadata. The typed GetDatenSuche adds a named search
 * result through addDsTable. Both GetDatenSuche overloads store the table name that DtWebExport
 * reads.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;


namespace Midetec.eCLib
{
    public class WebExport : eCDataLib, IDataLib
    {
        #region Members
        public const string _WebExport = "WebExport";
        public const string _WebExportSuche = "WebExportSuche";
        #endregion

        #region MemberTables
        /// <summary>
        /// Set by both GetDatenSuche overloads; GetDaten leaves it unchanged.
        /// </summary>
        private string _tablename;
        #endregion

        #region ZugriffAufInClass

        public DataTable DtWebExport { get { return DsDaten.Tables[_tablename]; } }

        #endregion
       
        #region MetaDaten
        /// <summary>
        /// Static, so all instances share one metadata DataSet.
        /// </summary>
        private static DataSet _dsMeta = null;
        /// <summary>
        /// Metadaten-Dataset
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set
            {
                _dsMeta = value;
            }
        }
        #endregion

        /// <summary>
        /// Konstruktor der Klasse [WebExport]
        /// </summary>
        public WebExport()
        {
        }
        /// <summary>
        /// liest die Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
        }
        /// <summary>
        /// liest Daten
        /// fk_womtomc = param[0]
        /// fk_womtopn = param[1] 
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dalWebConformationAccess = getDataAccessObject(_WebExport);

            DsDaten.Clear();
            DataTable dt = dalWebConformationAccess.GetDaten(param);
            DsDaten.Merge(dt);

            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(Guid pk_PageZuContext, int systemFileArt, Guid fk_CertMonitorUser, Guid fk_CertMonitor, bool overView, bool supplier, bool clients, bool monitoring, string tableName)
        {
            _tablename = tableName;

            DataTable dt = getDataAccessObject(_WebExportSuche).GetDaten(
                new string[]{pk_PageZuContext.ToString()
                , systemFileArt > 0 ? systemFileArt.ToString(): null
                , fk_CertMonitorUser.ToString()
                , fk_CertMonitor.ToString()
                , overView.ToString()
                , supplier.ToString()
                , clients.ToString()
                , monitoring.ToString()});
            dt.TableName = tableName;
            // The first column becomes the primary key before the table is added, so its rows can
            // be found by key.
            dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
           
            addDsTable(dt);
        }

        public void GetDatenSuche(string[] param, string  pk = "PK", string tableName = _WebExport)
        {
            _tablename = tableName;
            IDataAccessLayerBase.IDataAccessObject dalWebConformationAccess = getDataAccessObject(_WebExport);

            DsDaten.Clear();
            DataTable dt = dalWebConformationAccess.GetDatenSuche(param);
            // The key is the column named by pk, "PK" by default, and the table is renamed before
            // it is merged. The rows of the previous result were cleared above.
            dt.PrimaryKey = new DataColumn[] { dt.Columns[pk] };
            dt.TableName = tableName;
            DsDaten.Merge(dt);

            DsDaten.Merge(DsMetaDaten);
        }

        public void Update()
        {

        }

    }
}
