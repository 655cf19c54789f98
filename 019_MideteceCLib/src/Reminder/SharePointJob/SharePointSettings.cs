/*
 * Holds the SharePoint import configuration in DsDaten: the main row, the SharePoint tables to
 * read, the file type mappings and the metadata mappings, the last three loaded by the main row's
 * PK_SharePointToModule. GetJobDaten loads it for the import job from SharePointToModuleJob.
 * GetDaten loads it per module and mode for editing and adds an unsaved row when none exists. The
 * connector password is kept decrypted in memory and encrypted only while Update saves it. Three
 * stored-procedure wrappers serve the import job.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.CypherLib;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.ProzedurAdapter;

namespace Midetec.eCLib.Reminder.SharePointJob
{
    public class SharePointSettings : eCDataLib, IDataLib
    {
        // IDataLib: param[0] is the module, param[1] the mode.
        void IDataLib.GetDaten(string[] param) { GetDaten(param[0], Convert.ToInt32(param[1])); }

        #region Configuration Tables

        public DataTable DtSharePointToModule
        {
            get
            {
                return GetDataTable("SharePointToModule");
            }
        }
        public DataTable DtSharePointToModuleJob
        {
            get
            {
                return GetDataTable("SharePointToModuleJob");
            }
        }
        public DataTable DtSharePointToModuleToSharePointTable
        {
            get
            {
                return GetDataTable("SharePointToModuleToSharePointTable");
            }
        }
        public DataTable DtSharePointToModuleToFileTypeMapping
        {
            get
            {
                return GetDataTable("SharePointToModuleToFileTypeMapping");
            }
        }
        public DataTable DtSharePointToModuleToMetaData
        {
            get
            {
                return GetDataTable("SharePointToModuleToMetaData");
            }
        }
        #endregion

        #region DataRow
        public DataRow DrSharePointToModule
        {
            get
            {
                return GetDataRow("SharePointToModule");
            }
        }
        /// <summary>
        /// Read by SharePointImportJob for connector settings, flags and mapping formats.
        /// </summary>
        public DataRow DrSharePointToModuleJob
        {
            get
            {
                return GetDataRow("SharePointToModuleJob");
            }
        }
        #endregion

        public override void GetMetaDaten()
        {
            // Checked by the name hilSystemfilekategorien before the helper table is requested, so
            // it is fetched only when that table is missing.
            if (!DsMetaDaten.Tables.Contains("hilSystemfilekategorien"))
            {
                DataTable dt = this.GetHilfsDatenLeer("Systemfilekategorien", StDeletedRow.Show);
                DsMetaDaten.Tables.Add(dt);
            }
        }

        /// <summary>
        /// GetJobDaten holt die Daten aus der Datenbank.
        /// </summary>
        public void GetJobDaten()
        {
            // Loads the job table, decrypts its password in memory and loads the three child
            // tables by the job key; with no job row the key stays Guid.Empty and is passed as
            // such.
            IDataAccessObject daoSharePointToModuleJob = getDataAccessObject("SharePointToModuleJob");
            IDataAccessObject daoSharePointToModuleFileTypeMapping = getDataAccessObject("SharePointToModuleToFileTypeMapping");
            IDataAccessObject daoSharePointToModuleMetaData = getDataAccessObject("SharePointToModuleToMetaData");
            IDataAccessObject daoSharePointToModuleToSharePointTable = getDataAccessObject("SharePointToModuleToSharePointTable");

            var dtSharePointToModuleJob = daoSharePointToModuleJob.GetDaten();
            var SharePointToModuleJobPk = Guid.Empty;

            addDsTable(dtSharePointToModuleJob, true, false, false);
            if (DsDaten.Tables["SharePointToModuleJob"].Rows.Count > 0)
            {
                var cypher = new Cypher();
                // Empty passwords are left as they are, since only non-empty values are decrypted.
                if (!string.IsNullOrEmpty(DrSharePointToModuleJob["ConnectorBridgePassword"].ToString()))
                    DrSharePointToModuleJob["ConnectorBridgePassword"] = cypher.Decrypt((string)DrSharePointToModuleJob["ConnectorBridgePassword"]);
                SharePointToModuleJobPk = (Guid)DrSharePointToModuleJob["PK_SharePointToModule"];
            }
            
            // Children are loaded after the job row because their query needs its key.
            addDsTable(daoSharePointToModuleToSharePointTable.GetDaten(SharePointToModuleJobPk.ToString()), true, false, false);
            addDsTable(daoSharePointToModuleFileTypeMapping.GetDaten(SharePointToModuleJobPk.ToString()), true, false, false);
            addDsTable(daoSharePointToModuleMetaData.GetDaten(SharePointToModuleJobPk.ToString()), true, false, false);
        }

        public void GetDaten(string fk_module, int mode)
        {
            IDataAccessObject daoSharePointToModule = getDataAccessObject("SharePointToModule");
            IDataAccessObject daoSharePointToModuleFileTypeMapping = getDataAccessObject("SharePointToModuleToFileTypeMapping");
            IDataAccessObject daoSharePointToModuleMetaData = getDataAccessObject("SharePointToModuleToMetaData");
            IDataAccessObject daoSharePointToModuleToSharePointTable = getDataAccessObject("SharePointToModuleToSharePointTable");

            var dtSharePointToModule = daoSharePointToModule.GetDaten(fk_module, mode.ToString());
            var sharePointToModulePk = Guid.Empty;

            addDsTable(dtSharePointToModule, true, false, false);
            // With no row for this module, a new one is added with a comb GUID key, the module and
            // the mode, and stays unsaved until Update; Guid.Parse throws if fk_module is not a
            // GUID. The children are then queried with Guid.Empty.
            if (DsDaten.Tables["SharePointToModule"].Select($"FK_Module = '{fk_module}'").Count() == 0)
            {
                DataRow row = DsDaten.Tables["SharePointToModule"].NewRow();
                row["PK_SharePointToModule"] = GuidEx.NewCombGuid();
                row["FK_Module"] = Guid.Parse(fk_module);
                row["Mode"] = mode;
                DsDaten.Tables["SharePointToModule"].Rows.Add(row);
            }
            else
            {
                var cypher = new Cypher();
                // Decrypts the row the DrSharePointToModule property returns, the same row the key
                // is read from.
                if (DrSharePointToModule != null && !string.IsNullOrEmpty(DrSharePointToModule["ConnectorBridgePassword"].ToString()))
                DrSharePointToModule["ConnectorBridgePassword"] = cypher.Decrypt((string)DrSharePointToModule["ConnectorBridgePassword"]);
                sharePointToModulePk = (Guid)DrSharePointToModule["PK_SharePointToModule"];
            }

            
            addDsTable(daoSharePointToModuleToSharePointTable.GetDaten(sharePointToModulePk.ToString()), true, false, false);
            addDsTable(daoSharePointToModuleFileTypeMapping.GetDaten(sharePointToModulePk.ToString()), true, false, false);
            addDsTable(daoSharePointToModuleMetaData.GetDaten(sharePointToModulePk.ToString()), true, false, false);
        }

        /// <summary>
        /// Update
        /// </summary>
        public void Update()
        {
            // The main table is saved before the three child tables, in that order.
            IDataAccessObject daoSharePointToModule = getDataAccessObject("SharePointToModule", true);
            IDataAccessObject daoSharePointToModuleToSharePointTable = getDataAccessObject("SharePointToModuleToSharePointTable", true);
            IDataAccessObject daoSharePointToModuleToMetaData = getDataAccessObject("SharePointToModuleToMetaData", true);
            IDataAccessObject daoSharePointToModuleToFileTypeMapping = getDataAccessObject("SharePointToModuleToFileTypeMapping", true);
            var cypher = new Cypher();
            

            // Encrypts the password just for the save and decrypts it straight after, so DsDaten
            // keeps it in plain text between calls; if the save throws, the row is left holding
            // the encrypted value.
            if (DrSharePointToModule != null && !string.IsNullOrEmpty(DrSharePointToModule["ConnectorBridgePassword"].ToString()))
                DrSharePointToModule["ConnectorBridgePassword"] = cypher.Encrypt((string)DrSharePointToModule["ConnectorBridgePassword"]);
            daoSharePointToModule.Update(DsDaten.Tables["SharePointToModule"]);
            if (DrSharePointToModule != null && !string.IsNullOrEmpty(DrSharePointToModule["ConnectorBridgePassword"].ToString()))
                DrSharePointToModule["ConnectorBridgePassword"] = cypher.Decrypt((string)DrSharePointToModule["ConnectorBridgePassword"]);


            daoSharePointToModuleToSharePointTable.Update(DsDaten.Tables["SharePointToModuleToSharePointTable"]);
            daoSharePointToModuleToMetaData.Update(DsDaten.Tables["SharePointToModuleToMetaData"]);
            daoSharePointToModuleToFileTypeMapping.Update(DsDaten.Tables["SharePointToModuleToFileTypeMapping"]);
        }

        public DataTable LoadDocumentData(Guid documentExternalId)
        {
            var param = new ProzedurParameterCollection
            {
                { "@ExternalIdentifier", documentExternalId }
            };

            return ExecuteProcedur("eCert_GetDocumentbyExternalIdentifier@Sel", param);
        }

        /// <summary>
        /// Records the link from a SharePoint GUID to a newly inserted document; the import job
        /// ignores the returned table.
        /// </summary>
        public DataTable MapAlternativeCodeToDocument(Guid documentExternalId, Guid ecertDocumentId)
        {
            var param = new ProzedurParameterCollection
            {
                { "@ExternalIdentifier", documentExternalId },
                { "@EcertIdentifier", ecertDocumentId }
            };

            return ExecuteProcedur("eCert_GetDocumentbyExternalIdentifier@Ins", param);
        }

        /// <summary>
        /// Called by the import job with the job key after an initial-transfer run finishes.
        /// </summary>
        public void RevertAfterInitial(Guid pkSharePointToModule)
        {
            var param = new ProzedurParameterCollection
            {
                { "@PkSharePointToModule", pkSharePointToModule }
            };

            ExecuteProcedur("eCert_RevertAfterInitialSharePointUpload@Upd", param);
        }
    }
}
