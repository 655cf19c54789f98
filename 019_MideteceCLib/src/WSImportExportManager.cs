using System;
using System.Data;
using System.Data.Common;
using System.IO.Compression;

using DataAccessLayerBase;
using IDataAccessLayerBase;

using BusinessLayerBase;


namespace Midetec.eCLib
{
    /// <summary>
    /// Business Layer Klasse für den Import und den Export von eCert Daten.
    /// </summary>
    ///
    public class WSImportExportManager : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Globaler Datastore ImportExport
        /// </summary>
        private DataTable _dtImportExportData;
        
        /// <summary>
        /// Statisches Feld, das sämtliche Metadaten aller Listen in einem DataSet hält.
        /// </summary>
        private static DataSet _dsMeta;
        
        /// <summary>
        /// Ueberschriebene Eigenschaft zur Sicherstellung von statischen
        /// Metadaten für Steuerelemente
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
        
        #region Konstruktor und Destruktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public WSImportExportManager()
        {
        }
        #endregion

        #region Methoden der IDataLib

        /// <summary>
        /// Methode zur Abfrage der Metadaten
        /// </summary>
        public override void GetMetaDaten()
        {
            // Only resets the shared static metadata; this class loads no lookup tables.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        
        /// <summary>
        /// Methode zur Datenabfrage; es werden keine Daten geladen.
        /// <param name="param">Abfrageparameter</param>
        /// </summary>
        public void GetDaten(string[] param)
        {
            // Loads nothing; the import and export data come from SetImportExportDatatable
            // instead.
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public void Update()
        {
        }

        /// <summary>
        /// Saves the table the caller passes in, not a table from DsDaten, inside a transaction.
        /// </summary>
        public void UpdateImport(DataTable dataTableImport)
        {
            IDataAccessObject dao = getDataAccessObject("WSImportExportManagerImport", true);
            try
            {
                this.BeginnTran();
                dao.Update(dataTableImport);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }

        public void UpdateExport(DataTable dataTableExport)
        {
            IDataAccessObject dao = getDataAccessObject("WSImportExportManagerExport", true);
            try
            {
                this.BeginnTran();
                dao.Update(dataTableExport);
                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
        /// <summary>
        /// Stellt die angegebene Datatable als Datenquelle für den Import bzw. den Export zur Verfügung.
        /// </summary>
        /// <param name="dtImportExport">Veraarbeitungsdatenquelle.</param>
        public void SetImportExportDatatable(DataTable dtImportExport)
        {
            // Works on a copy, so the caller's table is never changed.
            DataTable dtTemp = dtImportExport.Copy();
            dtTemp.TableName = "ImportExportData";
            
            // A "Checked" column is added only when the table has rows and does not already have
            // one; an empty table is used without it.
            if ((dtTemp.Rows.Count > 0) && (!dtTemp.Columns.Contains("Checked")))
            {
                dtTemp.Columns.Add(new DataColumn("Checked", typeof(bool)));
                dtTemp.Columns["Checked"].DefaultValue = false;
                // Moves the selection column to the first position, e.g. columns A,B become
                // Checked,A,B.
                dtTemp.Columns["Checked"].SetOrdinal(0);
                foreach ( DataRow dR in dtTemp.Rows )
                    dR["Checked"] = false;
            }
                
            // On later calls the previous table is cleared and replaced in DsDaten by the new copy.
            if ( _dtImportExportData != null ) {
                _dtImportExportData.Clear();
                if ( DsDaten.Tables.CanRemove(_dtImportExportData) )
                    DsDaten.Tables.Remove(_dtImportExportData);
                _dtImportExportData = dtTemp;
                DsDaten.Tables.Add(dtTemp);
            } else {
                _dtImportExportData = dtTemp;
                // The first call adds the copy to DsDaten under the name "ImportExportData".
                DsDaten.Tables.Add(dtTemp);
            }
        }
        /// <summary>
        /// Returns the current import/export table, or null until SetImportExportDatatable has been
        /// called.
        /// </summary>
        public DataTable dtImportExportData { 
            get { return this._dtImportExportData; } 
            private set { this._dtImportExportData = value; } 
        }
        #endregion
    }
}
