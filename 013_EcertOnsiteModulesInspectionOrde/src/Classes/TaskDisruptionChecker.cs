/*
 * Finds upload and download tasks that were left behind as serialized XML files in the general
 * local path and restarts them from a two-second WinForms timer. CreateInstance builds a single
 * shared instance. Its constructor, and later CheckStartDisruptionCheckerTimer, scan the task
 * files, delete download tasks of orders whose header row parses HasUploaded as true, and ask the
 * user whether to restart the rest. The timer starts only after OK, with a non-null loader that
 * reports a valid session, and when no timer exists yet. Each tick runs CheckDisruptedTasks, which
 * counts restart attempts per order in a dictionary and stops and releases the timer once nothing
 * is left to check.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.Classes
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    using Ecert.Onsite.Core.Data.Classes;
    using Ecert.Onsite.Core.Services;
    using Ecert.Onsite.Document;
    using Ecert.Onsite.DocumentBase;
    using Ecert.Onsite.DocumentBase.PriorityQueue;
    using Ecert.Onsite.UI;

    using Timer = System.Windows.Forms.Timer;

    /// <summary>
    /// The task disruption checker.
    /// </summary>
    public class TaskDisruptionChecker
    {
        /// <summary>
        /// The timer.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// The timer started.
        /// </summary>
        public bool TimerStarted { get; private set; }

        /// <summary>
        /// The max counter.
        /// </summary>
        private readonly int MAXCOUNTER = 8;


        /// <summary>
        /// The dictionary upload download adepts.
        /// </summary>
        private Dictionary<Guid, UploadDownloadAdept> dictionaryUploadDownloadAdepts = new Dictionary<Guid, UploadDownloadAdept>();

        /// <summary>
        /// The document manager form object.
        /// </summary>
        private DocumentManagerFormObject documentManagerFormObject;

        /// <summary>
        /// The task disruption checker.
        /// </summary>
        private static TaskDisruptionChecker taskDisruptionChecker;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskDisruptionChecker"/> class.
        /// </summary>
        /// <param name="documentManagerFormObject">
        /// The document manager form object.
        /// </param>
        private TaskDisruptionChecker(DocumentManagerFormObject documentManagerFormObject)
        {
            this.documentManagerFormObject = documentManagerFormObject;

            // The scan and the message box run inside the constructor, so the first CreateInstance
            // call can block on user input.
            if (this.CheckTimerStarting())
            {
                // TimerStarted records only the user's consent; the timer itself also depends on
                // the session check below.
                this.TimerStarted = true;
                var service = ServiceManager.Current.GetService<IRuntimeService>();
                if (service.Loader != null && service.Loader.IsSessionValid() && this.timer == null)
                {
                    this.StartDisruptionCheckerTimer();
                    // The attempt counts start empty for each new timer.
                    this.dictionaryUploadDownloadAdepts = new Dictionary<Guid, UploadDownloadAdept>();
                }
            }
        }

        /// <summary>
        /// The create instance.
        /// </summary>
        /// <param name="documentManagerFormObject">
        /// The document manager form object.
        /// </param>
        /// <returns>
        /// The <see cref="TaskDisruptionChecker"/>.
        /// </returns>
        public static TaskDisruptionChecker CreateInstance(DocumentManagerFormObject documentManagerFormObject)
        {
            // Later calls return the first instance and ignore their argument, so the form object
            // passed first is the one kept.
            if (taskDisruptionChecker == null)
            {
                taskDisruptionChecker = new TaskDisruptionChecker(documentManagerFormObject);
            }

            return taskDisruptionChecker;
        }

        /// <summary>
        /// The check timer starting.
        /// </summary>
        /// <returns>
        /// Returns if timer should be seted.
        /// </returns>
        private bool CheckTimerStarting()
        {
            // The general path must exist here: DirectoryInfo.GetFiles throws
            // DirectoryNotFoundException otherwise, and this method does not catch it.
            DirectoryInfo di = new DirectoryInfo(new LocalPathBuilder().BuildGeneralPath());

            FileInfo[] rgFiles = di.GetFiles("*.xml");
            List<FileInfo> toCheck = new List<FileInfo>();

            foreach (FileInfo item in rgFiles)
            {
                var serviceState = ServiceManager.Current.GetService<IRuntimeService>();
                var dtserializer = new DocumentTaskSerializer();
                OrderItem orderItem = null;
                orderItem = dtserializer.Deserialize(item.Name);
                Guid orderId = orderItem.ID;
                var istore = InspectionOrderStorage.Instance.Load(orderId);

                // An order with no local storage is neither deleted nor counted, so such task
                // files alone never trigger the prompt.
                if (istore != null)
                {
                    var neverUploadedBefore = false;

                    // HasUploaded is read only when the header table has exactly one row;
                    // otherwise the flag stays false.
                    if (istore.Storage.Dt_HeaderData.Rows.Count == 1)
                    {
                        // bool.TryParse accepts "True" or "False" in any case and returns false
                        // for anything else, including an empty cell. For example, a cell holding
                        // "True" sets the flag, and the download task below is deleted.
                        bool.TryParse(istore.Storage.Dt_HeaderData.Rows[0]["HasUploaded"].ToString(), out neverUploadedBefore);
                    }

                    // Download tasks of such orders are deleted instead of offered for restart;
                    // every other task with stored order data is kept for the prompt.
                    if (orderItem.Type == WorkerType.Download && neverUploadedBefore)
                    {
                        new DocumentTaskSerializerBase(serviceState.ActiveProfile.Name).Delete(orderItem);
                    }
                    else
                    {
                        toCheck.Add(item);
                    }
                }
            }

            if (toCheck.Count() > 0)
            {
                LocalizedObject localizedObject = ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common");
                // A hidden top-most owner form keeps the question above other windows; the using
                // block disposes it after the answer.
                using (Form topMostForm = new Form { TopMost = true })
                {
                    // The localized text falls back to the English default. Only OK returns true;
                    // Cancel or closing the box returns false.
                    if (MessageBox.Show(
                        topMostForm,
                        localizedObject.GetText("CheckBrokenUploadDownloadQuestion", "Onsite found broken Download/Upload Tasks do you want to restart them?"),
                        System.Windows.Forms.Application.ProductName,
                        MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                        return true;
                    }
                }

                return false;

            }

            // With no task files left to restart, the user is not asked.
            return false;
        }

        /// <summary>
        /// The check start disruption checker timer.
        /// </summary>
        public void CheckStartDisruptionCheckerTimer()
        {
            var service = ServiceManager.Current.GetService<IRuntimeService>();
            // CheckTimerStarting runs first in the chain, so the scan, the deletions and the
            // prompt happen even when the session is invalid or a timer is already running. Unlike
            // the constructor, this path does not update TimerStarted.
            if (this.CheckTimerStarting() && service.Loader != null && service.Loader.IsSessionValid() && this.timer == null)
            {
                this.StartDisruptionCheckerTimer();
                this.dictionaryUploadDownloadAdepts = new Dictionary<Guid, UploadDownloadAdept>();
            }
        }

        /// <summary>
        /// The start disruption checker timer.
        /// </summary>
        private void StartDisruptionCheckerTimer()
        {
            this.timer = new Timer();
            // The interval is 2000 ms. The WinForms timer raises Tick on the UI thread, so slow
            // file or server work in CheckDisruptedTasks blocks the UI while it runs.
            this.timer.Interval = 2000;
            this.timer.Tick += this.timer_Tick;
            this.timer.Start();
        }

        /// <summary>
        /// The timer_ tick.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            this.CheckDisruptedTasks();
        }

        /// <summary>
        /// The check disrupted tasks.
        /// </summary>
        public void CheckDisruptedTasks()
        {
            LocalPathBuilder pathbuilder = new LocalPathBuilder();

            DirectoryInfo di = new DirectoryInfo(pathbuilder.BuildGeneralPath());

            // If the directory is missing, nothing happens and the timer keeps running.
            if (di.Exists)
            {
                IRuntimeService serviceState = ServiceManager.Current.GetService<IRuntimeService>();
                // The first pass only decides whether any work remains. needCheck is set by a file
                // that yields no order item, by an item whose ID has no dictionary entry, or by an
                // entry whose count is at most MAXCOUNTER. With MAXCOUNTER 8, counts 1 to 8 still
                // set it and 9 does not.
                bool needCheck = false;
                FileInfo[] rgFiles = di.GetFiles("*.xml");
                foreach (FileInfo item in rgFiles)
                {
                    var dtserializer = new DocumentTaskSerializer();
                    OrderItem orderItem = null;
                    orderItem = dtserializer.Deserialize(item.Name);

                    if (orderItem != null && this.dictionaryUploadDownloadAdepts.ContainsKey(orderItem.ID))
                    {
                        if (this.dictionaryUploadDownloadAdepts[orderItem.ID].Count <= MAXCOUNTER)
                        {
                            needCheck = true;
                        }
                    }
                    else
                    {
                        needCheck = true;
                    }
                }

                // Both operands are bool, so & gives the same result as && here. If any file
                // qualifies, every file is processed, not just the qualifying ones; otherwise the
                // timer is shut down.
                if (rgFiles.Count() > 0 & needCheck)
                {
                    foreach (FileInfo item in rgFiles)
                    {
                        // Each file gets its own try block, so one failing task does not stop the
                        // others on this tick.
                        try
                        {
                            var dtserializer = new DocumentTaskSerializer();
                            pathbuilder.BuildGeneralPath();

                            #pragma warning disable S1481
                            XmlSerializer xslt = new XmlSerializer(typeof(OrderItem));
                            #pragma warning restore S1481
                            OrderItem orderItem = null;
                            orderItem = dtserializer.Deserialize(item.Name);
                            Guid orderId = orderItem.ID;
                            // If no storage is loaded, the header access below throws and the
                            // catch moves on to the next file.
                            InspectionOrder inspectionOrder = InspectionOrderStorage.Instance.Load(orderId);
                            var neverUploadedBefore = false;
                            if (inspectionOrder.Storage.Dt_HeaderData.Rows.Count == 1)
                            {
                                bool.TryParse(inspectionOrder.Storage.Dt_HeaderData.Rows[0]["HasUploaded"].ToString(), out neverUploadedBefore);
                            }

                            if (orderItem != null)
                            {
                                if (orderItem.Status != Status.Running || orderItem.Status != Status.Undefined)
                                {
                                    // Downloads are restarted only when HasUploaded did not parse
                                    // as true; uploads are restarted regardless of it.
                                    if ((orderItem.Type == WorkerType.Download && !neverUploadedBefore) || orderItem.Type == WorkerType.Upload)
                                    {
                                        OrderItemSynchronizer downloadOrderItemSynchronizer;
                                        OrderItemSynchronizer uploadOrderItemSynchronizer;

                                        foreach (Ecert.Onsite.DocumentBase.Document document in orderItem.Documents)
                                        {
                                            // Documents in these statuses that stopped part-way
                                            // have their local hash compared with the server's
                                            // hash. A mismatch sets the transfer position back to
                                            // 0 rather than continuing from the stored offset.
                                            if (document.Status == Status.Error || document.Status == Status.Finished || document.Status == Status.Modified || document.Status == Status.Obsolete || document.Status == Status.Paused || document.Status == Status.RightLess)
                                            {
                                                if (document.TransferPositionInDocument > 0)
                                                {
                                                    // The local hash is computed only when missing, and
                                                    // it is stored on the document for later passes.
                                                    if (document.HashCode == null)
                                                    {
                                                        Ecert.Onsite.Core.Data.Classes.LocalDocumentInspector di2 = new Ecert.Onsite.Core.Data.Classes.LocalDocumentInspector();
                                                        document.HashCode = di2.GenerateHashCode(document);
                                                    }
                                                    // This is one server call per partly transferred
                                                    // document, with "DE-DE" passed as the second
                                                    // argument.
                                                    if (!serviceState.Loader.GetDocumentInformation(document.Id, "DE-DE").HashCode.SequenceEqual(document.HashCode))
                                                    {
                                                        document.TransferPositionInDocument = 0;
                                                    }
                                                }

                                            }
                                        }

                                        downloadOrderItemSynchronizer = DownloadOrderItemSynchronizer.CreateInstance();
                                        uploadOrderItemSynchronizer = UploadOrderItemSynchronizer.CreateInstance();
                                        // The order storage is reloaded before its localized
                                        // priority and status tables are taken; a missing table
                                        // name yields null from DataTableCollection.
                                        inspectionOrder = InspectionOrderStorage.Instance.Load(orderItem.ID);

                                        orderItem.LocalizedPriorityDataTable = inspectionOrder.m_DataStorage.Data.Tables["STOnsiteQueuePriority"];
                                        orderItem.LocalizedStatusDataTable = inspectionOrder.m_DataStorage.Data.Tables["STOnsiteDocumentStatus"];

                                        // Attempts are keyed by IDKonzertSammelauftrag. The first
                                        // pass creates the entry with Count 1 and registers the
                                        // item once with UploadDownloadCounter; later passes only
                                        // increment Count. The matching Remove call happens in the
                                        // completion callbacks below.
                                        if (this.dictionaryUploadDownloadAdepts.ContainsKey(inspectionOrder.IDKonzertSammelauftrag) == false)
                                        {
                                            this.dictionaryUploadDownloadAdepts.Add(inspectionOrder.IDKonzertSammelauftrag, new UploadDownloadAdept { ID = inspectionOrder.IDKonzertSammelauftrag, Count = 1 });
                                            
                                            if (orderItem.Type == WorkerType.Download)
                                            {
                                                UploadDownloadCounter.AddDownload(orderItem.ID);
                                            }
                                            else if (orderItem.Type == WorkerType.Upload)
                                            {
                                                UploadDownloadCounter.AddUpload(orderItem.ID);
                                            }
                                        }
                                        else
                                        {
                                            var upDownTmp = this.dictionaryUploadDownloadAdepts[inspectionOrder.IDKonzertSammelauftrag];
                                            if (upDownTmp != null)
                                            {
                                                upDownTmp.Count++;
                                            }
                                        }
                                        
                                        // Items already marked Ready are still counted above but
                                        // are not restarted.
                                        if (orderItem.Ready == false)
                                        {
                                            // Wenn ein Auftrag einen Fehler beim Upload/Download meldet wird hier der Download oder der Upload erneut angestossen.
                                            // Aber erst wenn der Download oder der Upload abgeschlossen ist. Sonst wiederholt sich der Fehler.
                                            if (orderItem.Type == WorkerType.Download)
                                            {
                                                // A download is restarted when the synchronizer does
                                                // not report the item as working, or, while it is
                                                // working, when the synchronizer reports error
                                                // documents. Both cases also require a valid
                                                // session.
                                                if (downloadOrderItemSynchronizer.CheckOrderItemWorking(orderItem) == false)
                                                {
                                                    if (serviceState.Loader.IsSessionValid())
                                                    {
                                                        // The callback receives the order item as tupel. It
                                                        // deletes its task file, refreshes the order's
                                                        // download status and removes the item from the
                                                        // download counter. A download task at Queue512 is
                                                        // then created and executed.
                                                        downloadOrderItemSynchronizer.Synchonice(orderItem, tupel =>
                                                        {
                                                            new DocumentTaskSerializerBase(serviceState.ActiveProfile.Name).Delete(tupel);
                                                            StatusUpdater.Download(inspectionOrder, null);
                                                            UploadDownloadCounter.RemoveDownload(orderItem.ID);
                                                        });

                                                        DocumentTask dt = DocumentTaskFactory.CreateTask(DocumentTaskType.Download, orderItem, new StatusUpdaterProxy(this.documentManagerFormObject), QueuePriority.Queue512, inspectionOrder);
                                                        dt.Execute();
                                                    }
                                                }
                                                else
                                                {
                                                    // Ich muss prüfen ob Dokumente einen Fehler haben der nicht da sein sollte.
                                                    if (downloadOrderItemSynchronizer.CheckOrderItemForErrorDocuments(orderItem))
                                                    {
                                                        if (serviceState.Loader.IsSessionValid())
                                                        {
                                                            downloadOrderItemSynchronizer.Synchonice(orderItem, tupel =>
                                                            {
                                                                new DocumentTaskSerializerBase(serviceState.ActiveProfile.Name).Delete(tupel);
                                                                StatusUpdater.Download(inspectionOrder, null);
                                                                UploadDownloadCounter.RemoveDownload(orderItem.ID);
                                                            });
                                                            DocumentTask dt = DocumentTaskFactory.CreateTask(DocumentTaskType.Download, orderItem, new StatusUpdaterProxy(this.documentManagerFormObject), QueuePriority.Queue512, inspectionOrder);
                                                            dt.Execute();
                                                        }
                                                    }

                                                }

                                            }
                                            else
                                            {
                                                if (uploadOrderItemSynchronizer.CheckOrderItemWorking(orderItem) == false)
                                                {
                                                    if (serviceState.Loader.IsSessionValid())
                                                    {
                                                        // Unlike the download callback, this one first calls
                                                        // UploadDocumentsEndSetOnline with the item's ID and
                                                        // FK_KontrollorPerson. It then deletes the task
                                                        // file, reloads the order for the status update and
                                                        // removes the item from the upload counter.
                                                        uploadOrderItemSynchronizer.Synchonice(orderItem, tupel =>
                                                        {
                                                            serviceState.Loader.UploadDocumentsEndSetOnline(tupel.ID, tupel.FK_KontrollorPerson);
                                                            new DocumentTaskSerializerBase(serviceState.ActiveProfile.Name).Delete(tupel);
                                                            StatusUpdater.Upload(InspectionOrderStorage.Instance.Load(orderItem.ID), null);
                                                            UploadDownloadCounter.RemoveUpload(orderItem.ID);
                                                        });
                                                        DocumentTask dt = DocumentTaskFactory.CreateTask(DocumentTaskType.Upload, orderItem, new StatusUpdaterProxy(this.documentManagerFormObject), QueuePriority.Queue512, inspectionOrder);
                                                        dt.Execute();
                                                    }
                                                }
                                                else
                                                { // Ich muss prüfen ob Dokumente einen Fehler haben der nicht da sein sollte.
                                                    if (downloadOrderItemSynchronizer.CheckOrderItemForErrorDocuments(orderItem))
                                                    {
                                                        if (serviceState.Loader.IsSessionValid())
                                                        {
                                                            downloadOrderItemSynchronizer.Synchonice(orderItem, tupel =>
                                                            {
                                                                serviceState.Loader.UploadDocumentsEndSetOnline(tupel.ID, tupel.FK_KontrollorPerson);
                                                                new DocumentTaskSerializerBase(serviceState.ActiveProfile.Name).Delete(tupel);
                                                                StatusUpdater.Upload(InspectionOrderStorage.Instance.Load(orderItem.ID), null);
                                                                UploadDownloadCounter.RemoveUpload(orderItem.ID);
                                                            });
                                                            DocumentTask dt = DocumentTaskFactory.CreateTask(DocumentTaskType.Download, orderItem, new StatusUpdaterProxy(this.documentManagerFormObject), QueuePriority.Queue512, inspectionOrder);
                                                            dt.Execute();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The same rule as in CheckTimerStarting applies: a download task
                            // whose order parses HasUploaded as true is deleted after the pass.
                            if (orderItem.Type == WorkerType.Download && neverUploadedBefore)
                            {
                                new DocumentTaskSerializerBase(serviceState.ActiveProfile.Name).Delete(orderItem);
                            }
                        }
                        catch (Exception ex)
                        {
                                #pragma warning disable S108 // Nested blocks of code should not be left empty
                                // ignored, we will retry later
                                #pragma warning restore S108 // Nested blocks of code should not be left empty
                            }
                    }
                }
                else
                {
                    // The timer is set back to null so CheckStartDisruptionCheckerTimer can create
                    // a new one later. The attempt dictionary is kept until that restart replaces
                    // it.
                    this.timer.Enabled = false;
                    this.timer.Stop();
                    this.timer.Dispose();
                    this.timer = null;
                }
            }
        }
    }
}
