/*
 * Timer job that turns pending quotation generation jobs into quotations and PDF reports. doJob
 * loads the pending jobs through QuotationGenJob; for each one it builds a uniquely named export
 * folder and walks the job items. A pending item without a quotation gets a new Order quotation
 * with one inspection service per service row; then the report callback produces a document, which
 * DocumentManager copies into the folder as a PDF. Success or the error message and a completion
 * time are written to the item row and saved after each item, so a later run skips completed items
 * and reuses an already stored quotation. Finally the folder is zipped and the job is marked
 * finished.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Collections;
using System.Configuration;
using BusinessLayerBase;
using ValnoVio.DocumentManager;
using ValnoVio.DocumentManagerBase;
using ValnoVio.eCLib;
using Midetec.eCLib.Quotation;

namespace Midetec.eCLib.Reminder.SAIQuotationGenerateJob
{
    public class SAIQuotationGenerateJob:BaseTimerJob
    {
        /// <summary>
        /// Argument bag for the report callback; doJob fills only fk_vorlage, PK_Quotation and
        /// alKeys, so the other properties reach the callback as null.
        /// </summary>
        public class GeneratePDFArgs
        {
            public Guid pk_Document { get; set; }
            public Guid PK_Quotation { get; set; }
            public String filename { get; set; }
            public Hashtable alKeys { get; set; }
            public string systemfileart { get; set; }
            public string betreff { get; set; }
            public string vorlage {get;set;}
            public string sprache {get;set;}
            public string fk_vorlage { get; set; }
        }

        /// <summary>
        /// Root folder for per-job export folders and zip files, read from the job settings; when
        /// it is empty no folder or zip is created.
        /// </summary>
        private string ExportPath { get; set; }


        //Constructor
        public SAIQuotationGenerateJob(ReminderSettingsInfo data)
            : base(data)
        {
            if (data.Properties.ContainsKey("ExportPath")) this.ExportPath = data.Properties["ExportPath"].ToString();
        }


        /// <summary>
        /// Processes every pending job and returns true with an empty msg whenever it reaches the
        /// end; item failures are recorded on the item rows instead, while exceptions outside the
        /// item try blocks, such as cast or folder errors, leave the method.
        /// </summary>
        public bool doJob(Func<GeneratePDFArgs, Guid> reportCreationFunction, out string msg)
        {
            var iJobMgr = new QuotationGenJob();
            var list = iJobMgr.GetPendingJobs();
            ValnoVio.DocumentManager.DocumentManager _DocumentManager = new ValnoVio.DocumentManager.DocumentManager();

            // The ReportFolder app setting is checked once per run; if it is missing or the
            // directory does not exist, every item processed in this run is marked as failed.
            var exportRootFolder = System.Configuration.ConfigurationManager.AppSettings["ReportFolder"];
            var exportFolderSet = !string.IsNullOrEmpty(exportRootFolder);
            var exportFolderFound = !string.IsNullOrEmpty(exportRootFolder) && Directory.Exists(exportRootFolder);
            Log.InfoFormat("Exporting report to directory {0}", exportRootFolder );
            foreach (System.Data.DataRow row in list.Rows)
            {
                // Reloads the job by key into the manager's DsDaten, so that UpdateJob later saves
                // this row; a job that has disappeared is skipped.
                var jobRow = iJobMgr.GetJob((Guid) row["PK_QuotationGenJob"]);
                if (jobRow == null) continue;
                var PK_QuotationGenJob = (Guid) jobRow["PK_QuotationGenJob"];

                var jobItemTable = iJobMgr.GetJobItems(PK_QuotationGenJob);

                var FK_QuotationBillingType = (Guid) jobRow["FK_Rechnungsvorlage"];
                var FK_ReportTemplate = (Guid)jobRow["FK_ReportTemplate"];

                var jobName = jobRow["Subject"].ToString();
                var timeStart = (DateTime)jobRow["TimeStampCreated"];
                // Folder name is the subject, an underscore and the creation time as
                // yyyyMMdd_HHmm.
                var jobfolderName = jobName + "_" + timeStart.ToString( "yyyyMMdd_HHmm");

                // Each invalid file-name character is replaced by an underscore, so a subject such
                // as "A/B" becomes "A_B" in the folder name.
                foreach (var c in Path.GetInvalidFileNameChars()) jobfolderName = jobfolderName.Replace( c , '_');
                string exportFolder = "";
                var exportFolderName = jobfolderName;
                if (!String.IsNullOrEmpty(ExportPath))
                {
                    var i = 1;
                    // Appends a suffix to the base name until the folder is free: if "X" exists it
                    // tries "X_1", then "X_2", and so on, so a rerun never writes into an earlier
                    // run's folder.
                    while (Directory.Exists(Path.Combine(ExportPath, exportFolderName)))
                    {
                        exportFolderName = $"{jobfolderName}_{i}";
                        i++;
                    }
                    exportFolder = Path.Combine( ExportPath , exportFolderName );
                    Directory.CreateDirectory(exportFolder);
                }

                // Forces a garbage collection after every 30 items to limit memory held by
                // quotation data sets and report generation.
                int counter = 0;
                int counterGCClear = 30;
                foreach (System.Data.DataRow itemRow in jobItemTable.Rows)
                {
                    var PK_QuotationGenJobItem = (Guid) itemRow["PK_QuotationGenJobItem"];
                    // An item with FK_Quotation already set had its quotation created in an
                    // earlier run; an item without TimeStampCompleted still needs work.
                    var alreadyCreated = !itemRow.IsNull("FK_Quotation");
                    var pendingItem = itemRow.IsNull("TimeStampCompleted");
                    var FK_Person = (Guid) itemRow["FK_Person"];
                    var FK_Kunde = (Guid) itemRow["FK_Kunde"];
                    var FK_Quotation = Guid.Empty;

                    Log.DebugFormat("Processing jobitem {0}", PK_QuotationGenJobItem );

                    // These configuration checks come before the pendingItem test, so they apply
                    // to every item of the job, not only pending ones.
                    if (exportFolderSet==false)
                    {
                        itemRow["Success"] = false;
                        itemRow["ErrorMessage"] = "ReportFolder not set in service config";
                        itemRow["TimeStampCompleted"] = DateTime.Now;
                        iJobMgr.UpdateItems();
                    }
                    else if (exportFolderFound == false)
                    {
                        itemRow["Success"] = false;
                        itemRow["ErrorMessage"] = "ReportFolder not found/accessible";
                        itemRow["TimeStampCompleted"] = DateTime.Now;
                        iJobMgr.UpdateItems();
                    }
                    else if (pendingItem)
                    {

                        // 1. Quotation generieren. ggf.
                        if (!alreadyCreated)
                        {
                            // With no service rows no quotation is created, FK_Quotation stays
                            // empty and no report is made, so the item keeps no completion time.
                            var dtKonzertDienstleistung = iJobMgr.GetJobItemServices(PK_QuotationGenJobItem);
                            // Nicht leer?
                            if (dtKonzertDienstleistung.Rows.Count > 0)
                            {
                                var iQuotation = new Quotation.Quotation();
                                try
                                {
                                    // Creates an Order quotation for the item's person with the
                                    // job's billing template.
                                    iQuotation.Create(QuotationType.Order, FK_Person, -1, FK_QuotationBillingType);
                                    var rowQuotation = iQuotation.GetRow();
                                    rowQuotation["Subject"] = jobName;
                                    // The owner is set only when the ticket user has a person key;
                                    // otherwise it stays as Create left it.
                                    if(!String.IsNullOrEmpty( BusinessBaseObject.Ticket.User.PK_Person ))
                                        rowQuotation["FK_PersonOwner"] = new Guid( BusinessBaseObject.Ticket.User.PK_Person );
                                    foreach (System.Data.DataRow rowServ in dtKonzertDienstleistung.Rows)
                                    {
                                        var fkDLEinDaten = (Guid)rowServ["FK_KonzertDienstleistung"];
                                        // A service without an inspection body throws, which skips
                                        // Update below and records the message as the item's
                                        // error.
                                        if (rowServ.IsNull("FK_KontrollStelle"))
                                            throw new Exception( "Inspection body not set on service" );
                                        var fkKontroll = (Guid) rowServ["FK_KontrollStelle"];
                                        var fkKonzertDaten = (Guid)rowServ["FK_KonzertSaison"];
                                        var saisonV = (DateTime) rowServ["KonzertSaisonVon"];

                                        // Adds one inspection service for the customer, season,
                                        // service and inspection body, then sets its start to the
                                        // season start.
                                        var rowInspection = iQuotation.AddInspectionService(FK_Kunde, fkKonzertDaten, fkDLEinDaten, "", fkKontroll, true);
                                        rowInspection["DienstleistungVon"] = saisonV;
                                    }
                                    // preise berechnen.
                                    iQuotation.RefreshQuotationPrices();
                                    iQuotation.Update();
                                    // The quotation key is stored on the item so a rerun treats it
                                    // as alreadyCreated and does not create a second quotation.
                                    FK_Quotation = (Guid) rowQuotation["PK_Quotation"];
                                    itemRow["FK_Quotation"] = FK_Quotation;
                                }
                                catch (Exception e)
                                {
                                    itemRow["Success"] = false;
                                    itemRow["ErrorMessage"] = e.Message;
                                    itemRow["TimeStampCompleted"] = DateTime.Now;
                                }
                                // Saves either the new FK_Quotation or the error, then disposes
                                // the quotation's data set to free memory before the next item.
                                iJobMgr.UpdateItems();
                                iQuotation.DsDaten.Dispose();
                                iQuotation = null;
                            }
                        }
                        else
                        {
                            // Quotation ist bereits generiert.
                            FK_Quotation = (Guid) itemRow["FK_Quotation"];
                        }
                        //---------------------
                        // Nicht leer.
                        //---------------------
                        if (FK_Quotation != Guid.Empty)
                        {
                            // PDF Report generieren.
                            try
                            {
                                var alKeys = new Hashtable();
                                // The person keys go into the Hashtable under the person key
                                // string, and that Hashtable is passed to the report callback.
                                var keyPerson = new PersonKeys();

                                keyPerson.FK_Person = FK_Person.ToString();
                                alKeys.Add(keyPerson.FK_Person, keyPerson);

                                Guid fk_Document = reportCreationFunction.Invoke(new GeneratePDFArgs
                                {
                                    fk_vorlage = FK_ReportTemplate.ToString(),
                                    PK_Quotation = FK_Quotation,
                                    alKeys = alKeys
                                });
                                Log.DebugFormat("Report generation done, PK_Document = {0}", fk_Document );
                                // The callback returns Guid.Empty to signal failure; that is
                                // turned into an exception so it is recorded on the item.
                                if (fk_Document == Guid.Empty)
                                {
                                    throw new Exception("Failed to create report");
                                }

                                // The PDF is named after the document Guid, so files of one job
                                // cannot collide.
                                var saveTarget = Path.Combine(exportFolder, fk_Document.ToString() + ".pdf");
                                _DocumentManager.Transfer(ValnoVio.DocumentManagerBase.TransferArt.DocumentManager, fk_Document,
                                    new SaveAs(saveTarget), DocumentManagerBase.FilemanagerFormKey.NoExport); //FilemanagerFormKey.NoExport == -1
                                // The transfer result is checked by testing that the file now
                                // exists, and a missing file is reported as an error.
                                if( !File.Exists(saveTarget) )
                                {
                                    throw new Exception("DocMgr Transfer to file " + saveTarget + " failed");
                                }
                                itemRow["Success"] = true;
                                itemRow["TimeStampCompleted"] = DateTime.Now;
                            }
                            catch (Exception e)
                            {
                                itemRow["Success"] = false;
                                itemRow["ErrorMessage"] = e.Message;
                                itemRow["TimeStampCompleted"] = DateTime.Now;
                            }
                            // Persists the success or error outcome of this item before moving to
                            // the next.
                            iJobMgr.UpdateItems();
                        }
                    }
                    counter++;
                    if (counter == counterGCClear)
                    {
                        counter = 0;
                        GC.Collect();
                    }
                }


                // Datei packen.
                if (!String.IsNullOrEmpty(ExportPath))
                {
                    // und zip
                    var zipFileName = Path.Combine( ExportPath, exportFolderName + ".zip");
                    if (File.Exists(zipFileName))
                        File.Delete(zipFileName);
                    ZipFile.CreateFromDirectory(exportFolder, zipFileName);
                }

                // The job is marked finished whatever its items' outcomes were.
                jobRow["IsFinished"] = true;
                iJobMgr.UpdateJob();
            }
            GC.Collect();
            msg = "";
            return true;
        }
    }
}
