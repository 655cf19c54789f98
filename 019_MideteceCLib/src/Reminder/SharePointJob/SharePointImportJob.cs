/*
 * Imports documents from SharePoint tables, read over an ODBC connector bridge, into the document
 * manager. The constructor loads the job settings, traces and throws when there is no job row or
 * all connector fields are empty, and builds the connection string. doJob collects changed file
 * rows from each configured table and maps their metadata to a subject and a file type. It skips
 * unmapped or unchanged files, downloads the rest in chunks and stores each one as a new document
 * or a new version. After a run marked as initial transfer it calls RevertAfterInitial for the
 * job.
 */
using Midetec.eCLib.Allgemein;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Midetec.Core;
using System.Data.Odbc;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using System.IO;

namespace Midetec.eCLib.Reminder.SharePointJob
{
    public class SharePointImportJob : BaseTimerJob
    {
        /// <summary>
        /// Loaded once by GetJobDaten in the constructor; every doJob run reuses the same job row
        /// and mapping tables.
        /// </summary>
        private SharePointSettings objSharePoint;
        private string ConnectBridgeConnectionString;

        public SharePointImportJob(ReminderSettingsInfo data) : base(data)
        {
            objSharePoint = new SharePointSettings();
            objSharePoint.GetJobDaten();



            // Without a job row a trace entry is saved and the constructor throws, so the job
            // cannot be created.
            if (objSharePoint.DtSharePointToModuleJob.Rows.Count == 0)
            {
                var ex = new Exception("SharePoint configuration not found. Can not set up SharePoint import Job.");
                Traces objTraces = new Traces();
                // Loads the Traces table into DsDaten; the row built next needs its schema.
                objTraces.GetDaten("%&%", DateTime.Now, DateTime.Now);

                DataRow drTraces = objTraces.DsDaten.Tables["Traces"].NewRow();
                drTraces["TraceDateTime"] = DateTime.Now;
                drTraces["TraceCategory"] = "Trader Group";
                // ex has not been thrown yet, so its StackTrace is null here.
                drTraces["TraceDescription"] = ex.Source;
                drTraces["StackTrace"] = ex.StackTrace;
                drTraces["DetailedErrorDescription"] = ex.Message;
                drTraces["Sprache"] = User.Sprache;
                objTraces.DsDaten.Tables["Traces"].Rows.Add(drTraces);
                objTraces.Update();
                throw ex;
            }

            var host = objSharePoint.DrSharePointToModuleJob["ConnectorBridgeHost"].ToString();
            var accountName = objSharePoint.DrSharePointToModuleJob["ConnectorBridgeAccountName"].ToString();
            var connUid = objSharePoint.DrSharePointToModuleJob["ConnectorBridgeUID"].ToString();
            var connPw = objSharePoint.DrSharePointToModuleJob["ConnectorBridgePassword"].ToString();

            // Rejected only when all four fields are empty; if any one is set, the others go into
            // the connection string empty.
            if (host == string.Empty && accountName == string.Empty && connUid == string.Empty && connPw == string.Empty)
            {
                var ex = new Exception("SharePoint configuration invalid. Can not set up SharePoint import Job.");
                Traces objTraces = new Traces();
                objTraces.GetDaten("%&%", DateTime.Now, DateTime.Now);

                DataRow drTraces = objTraces.DsDaten.Tables["Traces"].NewRow();
                drTraces["TraceDateTime"] = DateTime.Now;
                drTraces["TraceCategory"] = "Trader Group";
                drTraces["TraceDescription"] = ex.Source;
                drTraces["StackTrace"] = ex.StackTrace;
                drTraces["DetailedErrorDescription"] = ex.Message;
                drTraces["Sprache"] = User.Sprache;
                objTraces.DsDaten.Tables["Traces"].Rows.Add(drTraces);
                objTraces.Update();
                throw ex;
            }

            // The port is fixed at 8087; the password was decrypted by GetJobDaten.
            ConnectBridgeConnectionString = $"Driver={{Media Gateway ODBC Driver}};IMPL=CORBA;HOST='{host}';PORT='8087';ACC='{accountName}';UID='{connUid}'; PWD='{connPw}'";
        }

        /// <summary>
        /// doJob verarbeitet den Job.
        /// </summary>
        public bool doJob(out string msg)
        {
            MetaInfoParser metaInfoParser = new MetaInfoParser();
            // Decides between a full listing and a two-day window, and whether RevertAfterInitial
            // runs at the end.
            var initialTransfer = (bool) objSharePoint.DrSharePointToModuleJob["InitialTransfer"];
            var jobPk = (Guid)objSharePoint.DrSharePointToModuleJob["PK_SharePointToModule"];
            // Filled by every configured table in turn; Fill appends, so a document listed in two
            // tables is handled twice.
            DataTable documents = new DataTable();
            var dm = new ValnoVio.DocumentManager.DocumentManager();

            using (OdbcConnection connection = new OdbcConnection(ConnectBridgeConnectionString))
            {
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    // Only a failure to open is traced here and turned into false with "Connection
                    // error"; exceptions later in the run propagate to the caller.
                    Traces objTraces = new Traces();
                    objTraces.GetDaten("%&%", DateTime.Now, DateTime.Now);

                    DataRow drTraces = objTraces.DsDaten.Tables["Traces"].NewRow();
                    drTraces["TraceDateTime"] = DateTime.Now;
                    drTraces["TraceCategory"] = "Trader Group";
                    drTraces["TraceDescription"] = ex.Source;
                    drTraces["StackTrace"] = ex.StackTrace;
                    drTraces["DetailedErrorDescription"] = ex.Message;
                    drTraces["Sprache"] = User.Sprache;
                    objTraces.DsDaten.Tables["Traces"].Rows.Add(drTraces);
                    objTraces.Update();
                    msg = "Connection error";
                    return false;
                }
                //Get all files which have changed since 2 days ago
                foreach (DataRow tableRow in objSharePoint.DtSharePointToModuleToSharePointTable.Rows)
                {
                    GetChangedFiles(documents, connection, tableRow.Field<string>("SharePointTableName"), initialTransfer);
                }

                foreach (DataRow row in documents.Rows)
                {
                    // Guid.Parse throws on a malformed GUID, ending the whole run.
                    var docGuid = Guid.Parse(row.Field<string>("GUID"));
                    var modifiedExternally = row.Field<DateTime>("Modified");
                    var metaData = ExtractMetaData(row.Field<string>("MetaInfo"));
                    var documentSubject = metaInfoParser.BuildSubject(metaData, objSharePoint.DrSharePointToModuleJob["SubjectMappingFormat"].ToString());
                    var fileTypeFormats = metaInfoParser.BuildFileTypeMaps(metaData, objSharePoint.DrSharePointToModuleJob["FileTypeMappingFormat"].ToString());
                    // -1 marks an unmapped file under IgnoreUnmappedFiles; it is skipped before
                    // any download.
                    var fileType = GetFileType(fileTypeFormats);

                    if (fileType == -1)
                    {
                        continue;
                    }

                    Guid ecertIdentifier;
                    // ecertIdentifier is Guid.Empty when no document is linked to this SharePoint
                    // GUID; otherwise it is the linked document's key.
                    var docExistsAndUpToDate = FileExistsAndIsUpToDate(docGuid, modifiedExternally, out ecertIdentifier);

                    if (docExistsAndUpToDate)
                    {
                        continue;
                    }

                    var documentPath = row.Field<string>("FileRef");
                    var documentSize = row.Field<string>("File_x0020_Size");
                    var fileName = row.Field<string>("FileLeafRef");

                    // Reads the whole file into memory before the transfer.
                    var documentData = DownloadDocument(connection, documentPath, int.Parse(documentSize));

                    Stream upfile = new MemoryStream(documentData);

                    ValnoVio.DocumentManagerBase.Document doc;

                    // An unlinked file becomes a new document, and the link is stored only when
                    // Transfer returns a key; a linked file gets a new version of the existing
                    // document.
                    if (ecertIdentifier == Guid.Empty)
                    {
                        doc = dm.Transfer<ValnoVio.DocumentManagerBase.Document>(ValnoVio.DocumentManagerBase.TransferArt.Neuinsert, fileName, upfile, null, null, new Guid[] { }, fileType, documentSubject, DateTime.Now, String.Empty, modifiedExternally, DocumentManagerBase.FilemanagerFormKey.SharePointImport);
                        //copy to ecert_documentexternalIdentifier
                        if (doc.PK != null) objSharePoint.MapAlternativeCodeToDocument(docGuid, doc.PK.Value);
                    }
                    else
                    {
                        dm.Transfer(ValnoVio.DocumentManagerBase.TransferArt.VersionsUpdate, ecertIdentifier, ref upfile, null, null, new Guid[] { }, fileType, documentSubject, DateTime.Now, String.Empty, modifiedExternally, DocumentManagerBase.FilemanagerFormKey.SharePointImport);
                    }
                }
            }

            // Reached only when every document was handled without an exception.
            if (initialTransfer)
            {
                objSharePoint.RevertAfterInitial(jobPk);
            }

            msg = "Files processed";
            return true;
        }

        /// <summary>
        /// For each metadata mapping, takes the lines of metaInfo (split on Environment.NewLine)
        /// that start with MetaDataColumnName. It removes every occurrence of that name, splits the
        /// rest on ';' and keeps each piece up to its first '|' under VariableName. Mappings
        /// sharing a variable merge into one list, and a variable with no matching line keeps an
        /// empty list. Example: name "Cat:" and line "Cat:A|1;B|2" give A and B.
        /// </summary>
        private Dictionary<string, List<string>> ExtractMetaData(string metaInfo)
        {
            var metaDataColumns = new Dictionary<string, List<string>>();
            foreach (DataRow row in objSharePoint.DtSharePointToModuleToMetaData.Rows)
            {
                string metaDataColumnName = row.Field<string>("MetaDataColumnName");
                string variableName = row.Field<string>("VariableName");

                if (!metaDataColumns.ContainsKey(variableName))
                {
                    metaDataColumns.Add(variableName, new List<string>());
                }

                var metaDataInfos = metaInfo.Split(new[] { Environment.NewLine }, StringSplitOptions.None);

                foreach(var metaDataInfo in metaDataInfos)
                {
                    if(!metaDataInfo.StartsWith(metaDataColumnName))
                    {
                        continue;
                    }

                    var value = metaDataInfo.Replace(metaDataColumnName, "");
                    var technicalMetaDataValues = value.Split(';');

                    foreach (var values in technicalMetaDataValues)
                    {
                        metaDataColumns[variableName].Add(values.Split('|')[0]);
                    }
                }
            }

            return metaDataColumns;
        }


        /// <summary>
        /// Appends to documentTable instead of replacing its rows. The table name is placed into
        /// the SQL as configured. The cutoff is formatted as year-month-day hour:minute:second
        /// without zero padding, so 9 hours 7 minutes 3 seconds becomes 9:7:3.
        /// </summary>
        private void GetChangedFiles(DataTable documentTable, OdbcConnection connection, string tableName, bool isInitialUpload)
        {
            string sqlQuery = string.Empty;

            if (isInitialUpload)
            {
                sqlQuery = string.Format("SELECT File_x0020_Size, File_x0020_Type, FileRef, FileLeafRef, GUID, Modified, MetaInfo FROM {0};", tableName);
            }
            else
            {
                var twoDaysAgo = DateTime.Now.AddDays(-2);
                sqlQuery = string.Format("SELECT File_x0020_Size, File_x0020_Type, FileRef, FileLeafRef, GUID, Modified, MetaInfo FROM {0} WHERE Modified > '{1}-{2}-{3} {4}:{5}:{6}';", tableName, twoDaysAgo.Year, twoDaysAgo.Month, twoDaysAgo.Day, twoDaysAgo.Hour, twoDaysAgo.Minute, twoDaysAgo.Second);
            }

            using (OdbcDataAdapter adapter = new OdbcDataAdapter(sqlQuery, connection))
            {
                adapter.Fill(documentTable);
            }
        }

        /// <summary>
        /// True only when a linked document exists and its LastModifiedExternally equals Modified
        /// exactly; any difference, earlier or later, leads to a new version. Only the first
        /// returned row is consulted.
        /// </summary>
        private bool FileExistsAndIsUpToDate(Guid documentExternalId, DateTime modifiedExternally, out Guid EcertIdentfier)
        {
            var document = objSharePoint.LoadDocumentData(documentExternalId);

            if (document.Rows.Count == 0)
            {
                EcertIdentfier = Guid.Empty;
                return false;
            }
            else
            {
                EcertIdentfier = document.Rows[0].Field<Guid>("PK_Document");
                var lastModified = document.Rows[0].Field<DateTime>("LastModifiedExternally");

                if (lastModified != modifiedExternally) return false;
            }

            return true;
        }

        /// <summary>
        /// Starts the download with SP_START_FILE_DOWNLOAD, then calls SP_CONTINUE_FILE_DOWNLOAD
        /// with the DownloadId of the first row until the last row's Finished is true. Each Fill
        /// appends rows, so the Chunk values end up in arrival order and are concatenated into one
        /// array. Single quotes in the path are doubled for the SQL literal.
        /// </summary>
        private byte[] DownloadDocument(OdbcConnection connection, string documentPath, int documentSize)
        {
            DataTable downloadData = new DataTable();

            var sqlQuery = string.Format("EXEC SP_START_FILE_DOWNLOAD '{0}', {1};", documentPath?.Replace("'", "''"), 1048576);

            using (OdbcDataAdapter adapter = new OdbcDataAdapter(sqlQuery, connection))
            {
                adapter.Fill(downloadData);
            }
            // Needs at least one row; an empty result makes Rows.Count - 1 negative and throws.
            while (!(bool)downloadData.Rows[downloadData.Rows.Count - 1]["Finished"])
            {
                sqlQuery = string.Format("EXEC SP_CONTINUE_FILE_DOWNLOAD '{0}';", downloadData.Rows[0]["DownloadId"]);
                using (OdbcDataAdapter adapter = new OdbcDataAdapter(sqlQuery, connection))
                {
                    adapter.Fill(downloadData);
                }
            }

            var byteArrays = new List<byte[]>();
            foreach (DataRow row in downloadData.Rows)
            {
                byteArrays.Add((byte[])row["Chunk"]);
            }

            var byteArr = byteArrays.SelectMany(byteArr => byteArr).ToArray();
            return byteArr;
        }

        /// <summary>
        /// Returns FK_SystemFileArt of the first format, in list order, that matches a
        /// MetaInfoValue row; quotes are doubled for the Select filter. Without a match it returns
        /// -1 when IgnoreUnmappedFiles is set, and otherwise the fixed value 368.
        /// </summary>
        private int GetFileType(List<string> fileTypeFormats)
        {
            foreach (var format in fileTypeFormats)
            {
                var rows = objSharePoint.DtSharePointToModuleToFileTypeMapping.Select($"MetaInfoValue = '{format?.Replace("'", "''")}'");
                var mappedFileTypes = rows.FirstOrDefault();

                if (mappedFileTypes != null)
                {
                    return mappedFileTypes.Field<int>("FK_SystemFileArt");
                }
            }

            if ((bool) objSharePoint.DrSharePointToModuleJob["IgnoreUnmappedFiles"]) return -1;

            return 368;
        }
    }
}
