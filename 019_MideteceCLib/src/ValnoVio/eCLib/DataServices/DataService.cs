/*
 * Manages stored data-service configurations: a DataServices row whose Configuration column holds
 * a serialized string, its per-language rows, a search over services and service types, and an
 * XML-backed table-import configuration. DataService.GetDaten loads or creates the configuration
 * row, UpdateTableImportServiceConfig writes a TableImportServiceConfig dataset into that column
 * as XML, and GetTableImportServiceConfig parses it back. DataService and DataServiceSuche each
 * keep metadata in a static field shared by all their instances.
 */
using System;
using ValnoVio.eCInterfaces;

using System.Data;
using System.Xml;
using Midetec.DataServices;
using DataRow = System.Data.DataRow;

namespace ValnoVio.eCLib.DataServices
{
    /// <summary>
    /// Datenobjekt für einen Data-Service
    /// </summary>
    public class DataService : Midetec.eCLib.eCDataLib, IDataLib
    {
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

        public DataService()
        {

        }

        public override void GetMetaDaten()
        {

            DsMeta = new DataSet();
            DataSet p_DsMeta = this.DsMeta;

            #region Hilfsdaten

            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
            #endregion
            
        }

        /// <summary>
        /// Adds a row in Added state to the already loaded DataServices table under a fresh key; it
        /// reaches the database only when Update runs.
        /// </summary>
        private Guid CreateConfiguration(Guid serviceType, string pattern)
        {
            Guid pkGuid = Guid.NewGuid();
            DataRow newRow = this.DsDaten.Tables["DataServices"].NewRow();
            newRow["PK_DataService"] = pkGuid;
            newRow["FK_DataServiceType"] = serviceType;
            newRow["Configuration"] = pattern;
            this.DsDaten.Tables["DataServices"].Rows.Add(newRow);
            return pkGuid;
        }

        /// <summary>
        /// Dienst abrufen
        /// </summary>
        /// <param name="PK_Dataservice">Schlüssel des abzurufenden Datensatzes</param>
        /// <param name="serviceType">Typ des Dienstes für eine neue Konfiguration</param>
        /// <param name="pattern">Konfiguration für eine neue Konfiguration</param>
        public void GetDaten(Guid PK_Dataservice, Guid serviceType, string pattern)
        {
            try
            {
                // Loading first ensures the DataServices table exists even for an empty key, so
                // CreateConfiguration can add to it.
                base.addDsTable("DataServices", new string[] { PK_Dataservice.ToString() });
                // Guid.Empty means a new configuration: a key is generated, and the language table
                // is then queried with that new key.
                if (PK_Dataservice == Guid.Empty)
                    PK_Dataservice = this.CreateConfiguration(serviceType, pattern);
                base.addDsTable("DataServicesZuSprache", new string[] { PK_Dataservice.ToString() });
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
        }
        /// <summary>
        /// Überträgt eine CLib TableImportServiceConfig in ein DataService-Dataset
        /// </summary>
        /// <param name="data"></param>
        public void UpdateTableImportServiceConfig(TableImportServiceConfig data)
        {
            // Writes the whole source dataset with its schema so TableImportServiceConfig.GetDaten
            // can rebuild it with ReadSchema. The stream is rewound before it is read as text.
            // Only row 0 of DataServices is set, so a configuration must already be loaded.
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                data.DsDaten.WriteXml(ms, System.Data.XmlWriteMode.WriteSchema);
                ms.Position = 0;
                using (System.IO.StreamReader r = new System.IO.StreamReader(ms))
                {
                    this.DsDaten.Tables["DataServices"].Rows[0]["Configuration"] = r.ReadToEnd();
                }
            }
        }

        public TableImportServiceConfig GetTableImportServiceConfig()
        {
            TableImportServiceConfig retVal = new TableImportServiceConfig();
            // Hands the stored XML text to the config object as its only parameter.
            retVal.GetDaten(new string[] { this.DsDaten.Tables["DataServices"].Rows[0]["Configuration"].ToString() });
            return retVal;
        }

        #region Update

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao;
            IDataAccessLayerBase.IDataAccessObject daoZuSprache;

            // Both tables are written in one transaction; a failure in either rolls back both and
            // rethrows.
            dao = getDataAccessObject("DataServices", true);
            daoZuSprache = getDataAccessObject("DataServicesZuSprache", true);
            try
            {
                BeginnTran();
                
                dao.Update(this.DsDaten.Tables["DataServices"]);
                daoZuSprache.Update(this.DsDaten.Tables["DataServicesZuSprache"]);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
        #endregion

        /// <summary>
        /// Holt einen Data-Service aus der Laufzeitbibliothek.
        /// </summary>
        /// <param name="identifier">Die Identifikationsnummer des Dienstes.</param>
        /// <returns>Das Dienstobjekt oder null, falls der Datensatz nicht existiert
        /// bzw. der Dienst für die Unterstützung der persistierten Konfiguration nicht zur Verfügung steht.</returns>
        public static Midetec.DataServices.DataService LoadService(Guid identifier)
        {
            return new DefaultDataServiceLoader().LoadService(identifier, IDataAccessLayerBase.DBConnectionInfo.ConnectionString);
        }
    }

    /// <summary>
    /// Holds an import configuration parsed from XML; its Update does nothing, so changes are
    /// stored through DataService.UpdateTableImportServiceConfig and DataService.Update.
    /// </summary>
    public class TableImportServiceConfig : Midetec.eCLib.eCDataLib, IDataLib
    {
        public void Update()
        {
            
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();

            XmlDocument doc = new XmlDocument();

            // param[0] must be XML text that carries an inline schema; it is saved to a stream and
            // read with ReadSchema to rebuild typed tables.
            doc.LoadXml(param[0]);
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                doc.Save(ms);
                ms.Position = 0;
                ds.ReadXml(ms, XmlReadMode.ReadSchema);
            }
            // An empty configuration gets one blank Configuration row plus a TableDefinition row
            // linked to it. SetParentRow needs a relation between these tables in the read schema.
            if (ds.Tables["Configuration"].Rows.Count == 0)
            {
                ds.Tables["Configuration"].Rows.Add(ds.Tables["Configuration"].NewRow());
                DataRow rowDefinition = ds.Tables["TableDefinition"].NewRow();
                rowDefinition.SetParentRow(ds.Tables["Configuration"].Rows[0]);
                ds.Tables["TableDefinition"].Rows.Add(rowDefinition);
            }
            this.DsDaten = ds;
        }
    }

    /// <summary>
    /// Datenobjekt für die Suche nach DataServices
    /// </summary>
    public class DataServiceSuche : Midetec.eCLib.eCDataLib, IDataLib
    {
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
            DsMeta = new DataSet();
        }

        /// <summary>
        /// Data-Services Suche
        /// </summary>
        /// <param name="param">Suchkriterien</param>
        public void GetDaten(string[] param)
        {
            // Both results are first collected in a temporary dataset, and DsDaten is cleared only
            // afterwards, so a failing query leaves earlier results untouched.
            DataSet dsTmp = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject daoDataServiceSuche = getDataAccessObject("DataServicesSuche");
                IDataAccessLayerBase.IDataAccessObject daoDataServiceType = getDataAccessObject("DataServiceType");
                dsTmp.Tables.Add(daoDataServiceSuche.GetDaten(param));
                dsTmp.Tables.Add(daoDataServiceType.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(dsTmp);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            // Only the search table is written back; DataServiceType rows are not updated.
            IDataAccessLayerBase.IDataAccessObject daoFas = getDataAccessObject("DataServicesSuche");
            try
            {
                BeginnTran();

                daoFas.Update(this.DsDaten.Tables["DataServicesSuche"]);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
