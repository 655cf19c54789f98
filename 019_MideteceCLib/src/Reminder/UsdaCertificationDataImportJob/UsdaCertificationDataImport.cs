/*
 * Downloads a zip of operation data from a configured URL, extracts it and loads its single XML
 * file into the staging tables UsdaImportOperation and UsdaImportOperationItem. Rows are staged by
 * comparing the new file against the stored history, then a database check procedure runs, persons
 * are imported and a service-broker request is queued. StartImport drives every step in order, and
 * each step reports through WriteLogEntry, which writes a journal row and can also update the
 * shared XmlImport record. ObjXmlImport and ObjXmlImportJournal are created at the start of
 * StartImport and must exist before WriteLogEntry or any step runs. The failure paths shown after
 * the download attempt call Cleanup with isError and then PostImportAfterCleanup, while the
 * success path calls Cleanup and then StartServiceBrokerImport. All file paths are fixed in the
 * constructor from one timestamp, so an instance serves a single run.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

using Midetec.Core;
using Midetec.Core.Data;

using ValnoVio.DocumentManager;

using Midetec.eCLib.TypedObjects.Tables;
using Midetec.eCLib.XmlImport;
using static Midetec.eCLib.XmlImport.XmlUpload;

namespace Midetec.eCLib.Reminder.UsdaCertificationDataImportJob
{
    /// <summary>
    /// USDA import for operations for certification
    /// </summary>
    public class UsdaCertificationDataImport : eCDataLib
    {
        #region Properties

        /// <summary>
        /// Base folder read from a setting; the Error and Processed folders and the zip path are
        /// built by plain string concatenation, so with a base of C:\Usda\ the error folder becomes
        /// C:\Usda\Error.
        /// </summary>
        private readonly string _downloadPath;
        /// <summary>
        /// Timestamp of instance creation in yyyyMMdd_HHmmss form; it names both the downloaded zip
        /// and the extraction folder.
        /// </summary>
        private readonly string _processingDateString;
        private readonly string _zipFileName;
        private readonly string _downloadUrl;
        private readonly string _unzipFolderName;
        private readonly string _processedPath;
        private readonly string _errorPath;

        /// <summary>
        /// Full path of the downloaded zip; Cleanup moves this file to the Error or Processed
        /// folder.
        /// </summary>
        private string _downloadZipFileName;
        public Guid PkXmlImport { get; private set; }
        public XmlImport.XmlImport ObjXmlImport { get; set; }
        public XmlImportJournal ObjXmlImportJournal { get; set; }

        public UsdaCertificationDataImport()
        {
            _downloadPath = LoadEinstellung("UsdaXmlImportDownloadPath");
            _errorPath = _downloadPath + "Error";
            _processedPath = _downloadPath + "Processed";

            _downloadUrl = LoadEinstellung("UsdaXmlImportDownloadUrl");

            // Each part is zero-padded to two digits (the year is left as is), so month 3 becomes
            // "03" and the stamp always has a fixed length of 15 characters.
            _processingDateString = DateTime.Now.Year + DateTime.Now.Month.ToString().PadLeft(2, '0') +
               DateTime.Now.Day.ToString().PadLeft(2, '0') + "_" + DateTime.Now.Hour.ToString().PadLeft(2, '0') +
               DateTime.Now.Minute.ToString().PadLeft(2, '0') + DateTime.Now.Second.ToString().PadLeft(2, '0');
            _zipFileName = string.Format("Operations{0}.zip", _processingDateString);

            _downloadZipFileName = _downloadPath + _zipFileName;
            // Per-run extraction folder named by the stamp, with a trailing backslash; Cleanup
            // deletes it recursively.
            _unzipFolderName = _downloadPath + _processingDateString + "\\";

            PkXmlImport = GuidEx.NewCombGuid();
        }

        #endregion Properties

        public void StartImport()
        {
            // The import record is created and saved with status Started and progress 0 before
            // anything else, because WriteLogEntry and every later step read
            // DrXmlImport.PK_XmlImport from it.
            ObjXmlImport = new XmlImport.XmlImport();
            ObjXmlImport.NewDaten();
            ObjXmlImport.DrXmlImport.SetStatus(XmlImportStatus.Started);
            ObjXmlImport.DrXmlImport.SetImportType(XmlImportType.UsdaXmlImport);
            ObjXmlImport.DrXmlImport.PercentFinished = 0;
            ObjXmlImport.DrXmlImport.SetServiceBrokerStep(ServiceBrokerImportStep.InProgress);
            ObjXmlImport.Update();

            ObjXmlImportJournal = new XmlImportJournal();
            // Loads the journal for this import's key; it has to happen before the first
            // WriteLogEntry call, which writes into this object.
            ObjXmlImportJournal.GetDaten(Guid.Empty, ObjXmlImport.DrXmlImport.PK_XmlImport, Guid.Empty);
            WriteLogEntry(XmlImportStatus.Started, XmlImportMessageType.Success, setStatusToXmlImport: true);

            // Runs after this run's own record is saved; on a clash it returns without Cleanup or
            // PostImportAfterCleanup, and nothing has been downloaded yet.
            if (ObjXmlImport.CheckOtherImportIsRunning(XmlImportType.UsdaXmlImport))
            {                            
                WriteLogEntry(XmlImportStatus.Stopped, XmlImportMessageType.Error, statusText: "Import is already running.", setStatusToXmlImport: true, stopImport: true);
                return;
            }

            // Null means the download or extraction failed, and that failure has already been
            // logged as stopping the import.
            FileInfo[] fdFILES = DownloadZipAndExtractFiles();
            if (fdFILES == null)
            {
                Cleanup(isError: true);
                PostImportAfterCleanup(); return;
            }
            // Exactly one extracted file is required, so an empty zip also stops here.
            if (fdFILES.Length != 1)
            {
                // "Zip file must contain only a single xml file."
                WriteLogEntry(XmlImportStatus.Uploaded, XmlImportMessageType.Error, statusText: "Zip file must contain only a single xml file.", setStatusToXmlImport: true, stopImport: true);
                Cleanup(isError: true);
                PostImportAfterCleanup(); return;
            }
            // Log number of files and filenames.
            if (fdFILES.Length >= 1)
            {
                string statusText = ""; string fileFullNames = "";
                foreach (FileInfo file in fdFILES)
                {
                    if (!string.IsNullOrEmpty(statusText)) statusText += ", ";
                    if (!string.IsNullOrEmpty(fileFullNames)) fileFullNames += ", ";
                    fileFullNames += file.FullName;
                    // Size in MB to two decimals: 3,145,728 bytes / 1024 / 1024 gives "ops.xml
                    // (3.00 MB)".
                    statusText = statusText + file.Name + " (" + (file.Length / 1024d / 1024d).ToString("N2") + " MB)";
                }
                statusText = "Number of files: " + fdFILES.Length + "; " + statusText;
                WriteLogEntry(XmlImportStatus.Uploaded, XmlImportMessageType.Success, statusText: statusText, setStatusToXmlImport: true);

                // The joined path list is cut to its first 255 characters before it is stored on
                // the import record.
                if (fileFullNames.Length > 255)
                    fileFullNames = fileFullNames.Substring(0, 255);
                ObjXmlImport.DrXmlImport.FileName = fileFullNames;
                ObjXmlImport.Update();
            }

            // Given the single-file check, this loop runs once; a failing file stops the run with
            // the error cleanup.
            foreach (FileInfo fiCurrentImportFile in fdFILES)
            {
                if (!ImportFile(fiCurrentImportFile))
                {
                    Cleanup(isError: true);
                    PostImportAfterCleanup(); return;
                }
            }

            // Runs only after ImportFile has committed the staging rows, because the check
            // procedure works on this import's key.
            if (!PrepareImport())
            {
                Cleanup(isError: true);
                PostImportAfterCleanup(); return;
            }

            // After persons are imported, Cleanup moves the zip to Processed, and only then is the
            // service-broker request queued.
            ImportPersons();
            Cleanup();
            StartServiceBrokerImport();
        }

        /// <summary>
        /// PREPARE CALL OF UsdaImportOperationRowsForImportCheck
        /// </summary>
        /// <returns></returns>
        private bool PrepareImport()
        {
            // One-row table carrying only FK_XmlImport; it is the whole input that the
            // UsdaImportOperationRowsForImportCheck data access object receives through Update.
            DataTable tbl = new DataTable();
            tbl.Columns.Add("FK_XmlImport", typeof(Guid));
            DataRow drArchive = tbl.NewRow();
            drArchive.SetFieldI("FK_XmlImport", ObjXmlImport.DrXmlImport.PK_XmlImport, false);
            tbl.Rows.Add(drArchive);
            tbl.AcceptChanges();

            SetMod(tbl);

            // The procedure call runs inside its own transaction; on error it is rolled back and
            // the run is marked stopped, so StartImport takes the error path.
            BeginnTran();
            try
            {
                var objDataAccessMod_UsdaImportOperationRowsForImportCheck = getDataAccessObject("UsdaImportOperationRowsForImportCheck", true);
                objDataAccessMod_UsdaImportOperationRowsForImportCheck.Update(tbl);

                CommitTran();

                return true;
            }
            catch (Exception ex)
            {
                RollBackTran();
                WriteLogEntry(XmlImportStatus.Stopped, XmlImportMessageType.Error, statusText: "Error procedure UsdaImportOperationRowsForImportCheck.", ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }
        }

        /// <summary>
        /// MERGE IMPORT DATA TO ACTUAL USAD TABLES
        /// </summary>
        /// <returns></returns>
        private bool ImportPersons()
        {
            UsdaImportPerson All = new UsdaImportPerson(this);
            bool success = All.ImportPersonData();
            return success;
        }

        /// <summary>
        /// START SB CALL OF UsdaImportOperation_ImportRequest
        /// </summary>
        /// <returns></returns>
        private bool StartServiceBrokerImport()
        {
            // Same one-row pattern, but the column is PK_XmlImport, the row goes through SetAdd
            // and no transaction is opened.
            DataTable tbl = new DataTable();
            tbl.Columns.Add("PK_XmlImport", typeof(Guid));
            DataRow drArchive = tbl.NewRow();
            drArchive.SetFieldI("PK_XmlImport", ObjXmlImport.DrXmlImport.PK_XmlImport, false);
            tbl.Rows.Add(drArchive);
            tbl.AcceptChanges();

            SetAdd(tbl);
            try
            {
                var objDataAccessMod_XmlImportArchive = getDataAccessObject("UsdaImportOperation_ImportRequest", true);
                objDataAccessMod_XmlImportArchive.Update(tbl);                
                return true;
            }
            catch (Exception ex)
            {
                WriteLogEntry(XmlImportStatus.Stopped, XmlImportMessageType.Error, statusText: "Error procedure UsdaImportOperation_PostImport.", ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }
        }
        /// <summary>
        /// CALL OF Sproc_UsdaImportOperation_PostImport FOR CLEANUP
        /// </summary>
        /// <returns></returns>
        private bool PostImportAfterCleanup()
        {
            // Called on each error path shown after the download attempt, after Cleanup;
            // StartImport does not look at its result, so a failure here only adds a journal entry
            // and a stop status.
            DataTable tbl = new DataTable();
            tbl.Columns.Add("FK_XmlImport", typeof(Guid));
            DataRow drArchive = tbl.NewRow();
            drArchive.SetFieldI("FK_XmlImport", ObjXmlImport.DrXmlImport.PK_XmlImport, false);
            tbl.Rows.Add(drArchive);
            tbl.AcceptChanges();

            SetMod(tbl);

            BeginnTran();
            try
            {
                var objDataAccessMod_UsdaImportOperation_PostImport = getDataAccessObject("UsdaImportOperation_PostImport", true);
                objDataAccessMod_UsdaImportOperation_PostImport.Update(tbl);
                CommitTran();                
                return true;
            }
            catch (Exception ex)
            {
                RollBackTran();
                WriteLogEntry(XmlImportStatus.Stopped, XmlImportMessageType.Error, statusText: "Error procedure UsdaImportOperation_PostImport.", ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }
        }

        /// <summary>
        /// Read file from harddrive and
        /// add the data to the database tables OperationFile.
        /// </summary>
        /// <param name="fi"></param>
        /// <returns>True on success</returns>
        private bool ImportFile(FileInfo fi)
        {
            // Parses the extracted XML into an OperationFile tied to this import's key; a read
            // error is logged at the StructureCheck stage.
            OperationFile objDataDownload = new OperationFile(ObjXmlImport.DrXmlImport.PK_XmlImport);
            try
            {
                objDataDownload.GetDataByFileName(fi.FullName);
            }
            catch (Exception ex)
            {
                string message = "Error reading XML file " + fi.FullName;
                WriteLogEntry(XmlImportStatus.StructureCheck, XmlImportMessageType.Error, statusText: message, ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }

            OperationFile objFileOld = new OperationFile(ObjXmlImport.DrXmlImport.PK_XmlImport);
            try
            {
                // Loads the previously stored data so the comparison can find new, changed and
                // deleted operations.
                objFileOld.GetDataByHistory(null);
            }
            catch (Exception ex)
            {
                string message = "Error objFileOld.GetDataByHistory";
                WriteLogEntry(XmlImportStatus.StructureCheck, XmlImportMessageType.Error, statusText: message, ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }

            // The comparison builds the operation and item change lists and the list of deleted
            // operations used below.
            OperationComparison objComparison = new OperationComparison(objFileOld, objDataDownload);
            try
            {
                objComparison.CompareData();
            }
            catch (Exception ex)
            {
                string message = "Error objComparison.CompareData";
                WriteLogEntry(XmlImportStatus.StructureCheck, XmlImportMessageType.Error, statusText: message, ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }
            WriteLogEntry(XmlImportStatus.StructureCheck, XmlImportMessageType.Success, setStatusToXmlImport: true);
            DataTable tblDeleteBackup = null;
            DataTable opsTable;
            DataTable opsItemsTable;
            try
            {
                // The loaded table gives the target schema; CopyToDataTable then fills it from the
                // change list with OverwriteChanges, and SetAdd marks the rows for insertion.
                opsTable = FillDatenTable("UsdaImportOperation", "UsdaImportOperation", new string[] { Guid.NewGuid().ToString() });
                opsTable = Midetec.ActiveDirectoryAccess.LinqExtentions.LinqExtentions.CopyToDataTable(objComparison.OperationImportChangeList, opsTable, LoadOption.OverwriteChanges);
                SetAdd(opsTable);

                opsItemsTable = FillDatenTable("UsdaImportOperationItem", "UsdaImportOperationItem", new string[] { Guid.NewGuid().ToString() });
                opsItemsTable = Midetec.ActiveDirectoryAccess.LinqExtentions.LinqExtentions.CopyToDataTable(objComparison.ItemImportChangeList, opsItemsTable, LoadOption.OverwriteChanges);
                SetAdd(opsItemsTable);

                // Deleted operations reuse the operations schema through Clone, are marked with
                // setDel and are sent through the same UsdaImportOperation access object inside
                // the transaction.
                if (objComparison.DeletedOperations.Count > 0)
                {
                    tblDeleteBackup = opsTable.Clone();
                    tblDeleteBackup = Midetec.ActiveDirectoryAccess.LinqExtentions.LinqExtentions.CopyToDataTable(objComparison.DeletedOperations, tblDeleteBackup, LoadOption.OverwriteChanges);
                    setDel(tblDeleteBackup);
                }
            }
            catch (Exception ex)
            {
                string message = "Error prepare different rows";
                WriteLogEntry(XmlImportStatus.DataTransformation, XmlImportMessageType.Error, statusText: message, ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }
            // Operations, items and deletions are written in one transaction, so any failure rolls
            // back all three and no partial staging data stays behind.
            BeginnTran();
            try
            {
                var objDataAccessMod = getDataAccessObject("UsdaImportOperation", true);
                objDataAccessMod.Update(opsTable);

                var objDataAccessMod_Item = getDataAccessObject("UsdaImportOperationItem", true);
                objDataAccessMod_Item.Update(opsItemsTable);

                if (tblDeleteBackup != null)
                {
                    objDataAccessMod.Update(tblDeleteBackup);
                }

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                string message = "Error inserting different rows to db";
                WriteLogEntry(XmlImportStatus.DataTransformation, XmlImportMessageType.Error, statusText: message, ex: ex, setStatusToXmlImport: true, stopImport: true);
                return false;
            }
            // Logs the inserted row counts, for example "Operations:120, Items:340".
            WriteLogEntry(XmlImportStatus.DataTransformation, XmlImportMessageType.Success, statusText: string.Format("Operations:{0}, Items:{1}", opsTable.Rows.Count, opsItemsTable.Rows.Count), setStatusToXmlImport: true);

            return true;

        }

        /// <summary>
        /// Removes the extraction folder, moves the zip to Error or Processed and then purges old
        /// files from Processed. A failure on one old file is logged as a warning and the loop goes
        /// on, while any other failure skips the remaining steps. In both cases the closing success
        /// entry is suppressed.
        /// </summary>
        private void Cleanup(bool isError = false)
        {
            bool success = true;
            try
            {
                if (Directory.Exists(_unzipFolderName))
                    Directory.Delete(_unzipFolderName, true);

                if (File.Exists(_downloadZipFileName))
                {
                    var downloadFile = new FileInfo(_downloadZipFileName);
                    if (isError)
                        downloadFile.MoveTo(_errorPath + "\\" + downloadFile.Name);
                    else
                        downloadFile.MoveTo(_processedPath + "\\" + downloadFile.Name);
                }

                DirectoryInfo di = new DirectoryInfo(_processedPath);
                FileInfo[] arr = di.GetFiles();
                // Walks the files in reverse, each inside its own try, so one locked file does not
                // stop the others from being removed.
                for (int i = arr.Length - 1; i >= 0; i--)
                {
                    try
                    {
                        FileInfo file = arr[i];
                        // The cutoff is midnight thirty days before today, not thirty times 24
                        // hours from now: a file written 31 days ago is deleted, one written 29
                        // days ago stays.
                        if (file.LastWriteTime < DateTime.Today.AddDays(-30))
                            file.Delete();
                    }
                    catch (Exception ex)
                    {
                        string message = "Error deleting old file";
                        success = false;
                        WriteLogEntry(XmlImportStatus.Cleanup, XmlImportMessageType.Warning, statusText: message, ex: ex, setStatusToXmlImport: true);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = "Error deleting old files";
                success = false;
                WriteLogEntry(XmlImportStatus.Cleanup, XmlImportMessageType.Warning, statusText: message, ex: ex, setStatusToXmlImport: true);
                return;
            }
            if (success) WriteLogEntry(XmlImportStatus.Cleanup, XmlImportMessageType.Success, setStatusToXmlImport: true);
        }

        private FileInfo[] DownloadZipAndExtractFiles()
        {
            // download zip to local
            try
            {
                // The three folders are created first so the zip can be written here and later
                // moved into Processed or Error.
                if (!Directory.Exists(_downloadPath)) Directory.CreateDirectory(_downloadPath);
                if (!Directory.Exists(_processedPath)) Directory.CreateDirectory(_processedPath);
                if (!Directory.Exists(_errorPath)) Directory.CreateDirectory(_errorPath);
                using (var myWebClient = new WebClient()) myWebClient.DownloadFile(_downloadUrl, _downloadZipFileName);

                // extract zip and list files
                if (!Directory.Exists(_unzipFolderName)) Directory.CreateDirectory(_unzipFolderName);
                // Extracts into the per-run folder; GetFiles without arguments lists only
                // top-level files, so files inside subfolders are not counted.
                DocumentManager.HelpFunctionsZip.ExtractZipFile(_downloadZipFileName, null, _unzipFolderName);
                DirectoryInfo d = new DirectoryInfo(_unzipFolderName);
                FileInfo[] fdFiles = d.GetFiles();
                return fdFiles;
            }
            catch (Exception ex)
            {
                string message = "Error DownloadZipAndExtractFiles";
                WriteLogEntry(XmlImportStatus.Uploaded, XmlImportMessageType.Error, statusText: message, ex: ex, setStatusToXmlImport: true, stopImport: true);
                return null;
            }
        }

        public string ErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Always writes and saves a journal entry. With setStatusToXmlImport it sets Error when an
        /// exception is given, and with stopImport it also sets the step to Finished, the status to
        /// Stopped and progress to 100, then saves the record. Passing stopImport without
        /// setStatusToXmlImport leaves the record untouched.
        /// </summary>
        public void WriteLogEntry(XmlImportStatus status, XmlImportMessageType messageType, string referenceNumber = null, string statusTextCode = null, string statusText = null, Exception ex = null, bool setStatusToXmlImport = false, bool stopImport = false)
        {            
            // Used only when stopImport is set, so a stopped run always shows as 100 percent
            // finished.
            int percentFinished = 100;
            ObjXmlImportJournal.WriteNewJournalEntry(ObjXmlImport.DrXmlImport.PK_XmlImport, status, messageType, referenceNumber, statusTextCode, statusText, ex);
            ObjXmlImportJournal.Update();
            if (setStatusToXmlImport)
            {
                if (ex != null)
                    ObjXmlImport.DrXmlImport.Error = true;
                if (stopImport)
                {
                    ObjXmlImport.DrXmlImport.SetServiceBrokerStep(ServiceBrokerImportStep.Finished);
                    ObjXmlImport.DrXmlImport.SetStatus(XmlImportStatus.Stopped);
                    ObjXmlImport.DrXmlImport.PercentFinished = percentFinished;
                }
                ObjXmlImport.Update();                
            }
        }

    }
}
