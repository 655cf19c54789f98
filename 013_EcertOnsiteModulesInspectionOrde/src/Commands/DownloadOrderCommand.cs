/*
 * Downloads inspection orders from the server and imports them into local storage. Execute checks
 * login and takes the orders from the argument or from a selection dialog. It drops orders whose
 * local documents are open, shows a progress form and hands the rest to DownloadOrders on a
 * background task. DownloadOrders fetches each order's data set, reconciles the operator summary
 * document, imports the XML and then starts DownloadOrderDocuments on its own task for the
 * document files. A per-order download counter is raised for all orders up front. It is lowered
 * again on document completion, for an order without documents, on failure and on cancel.
 */
using ICSharpCode.SharpZipLib.Zip;
using ValnoVio.Shared;
using ValnoVio.CypherLib;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;
using Ecert.Onsite.Document;
using Ecert.Onsite.UI;
using OrderItem = Ecert.Onsite.DocumentBase.OrderItem;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    /// <summary>
    /// Kommand zum Download von neuen Auftraegen
    /// </summary>
    public class DownloadOrderCommand : Command
    {
        /// <summary>
        /// No argument or result type is declared; Execute casts its argument itself and returns
        /// null.
        /// </summary>
        public override Type ArgumentType
        {
            get { return null; }
        }

        public override Type ResultType
        {
            get { return null; }
        }

        public override CommandResult Execute(CommandArgument args)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

            if (runtimeService.RequestLogin() == null)
            {
                return null;
            }

            // The cast throws InvalidCastException for any other argument type. A null argument
            // passes the cast and fails on Items.
            var dlCmdArgs = (DownloadOrderCommandArgument)args;
            OrderItem[] items = dlCmdArgs.Items;

            // With ShowOrderSelection set, the dialog's selection replaces Items, and cancelling
            // the dialog ends the command.
            if (dlCmdArgs.ShowOrderSelection)
            {
                using (var form = new SelectOrderForm())
                {
                    if (ServiceManager.Current.GetService<IRuntimeService>().ShowAsModalDialog(form) == DialogResult.OK)
                    {
                        items = form.SelectedOrders;
                    }
                    else
                    {
                        return null; // Do not proceed if the user canceled the selection
                    }
                }
            }

            if (items == null || items.Length == 0)
            {
                return null;
            }

            // The progress form is shown on the calling thread here, then updated from the
            // background task and closed there through Invoke.
            ProgressForm downloadProgress = new ProgressForm();
            downloadProgress.ProgressStep = 0;
            downloadProgress.ShowProgressAll = false;
            downloadProgress.Title = "Downloading orders...";
            downloadProgress.OperationStep = "Starting operation...";
            downloadProgress.StartupLocation = ProgressFormLocation.PARENT;
            downloadProgress.Show(runtimeService as Form);
            downloadProgress.Refresh();

            DocumentManagerFormObject documentManagerFormObject = DocumentManagerFormObject.CreateInstance(ClosingBehaviour.ClosingTimer);

            List<OrderItem> localOrderItems = new List<OrderItem>();
            // Orders without documents go straight through. Orders with documents are added only
            // when none of their local files is locked; otherwise a warning lists the locked names
            // and the order is skipped.
            foreach (OrderItem orderItem in items)
            {
                if (orderItem.Documents.Count > 0)
                {
                    CheckforOpenDocuments(localOrderItems, orderItem);

                }
                else
                {
                    localOrderItems.Add(orderItem);
                }
            }

            // The work runs on a thread-pool task, so Execute returns null at once while downloads
            // continue.
            Task.Factory.StartNew(() => { DownloadOrders(localOrderItems.ToArray(), downloadProgress, documentManagerFormObject); });
            return null;
        }

        private void DownloadOrders(OrderItem[] orderItems, ProgressForm downloadProgress, IDocumentManagerFormObject documentManagerFormObject)
        {
            IRuntimeService service = ServiceManager.Current.GetService<IRuntimeService>();

            // Counters are raised for all orders before the loop. The cancel and error branches
            // below lower the ones not yet handled.
            orderItems.ToList().ForEach(item => UploadDownloadCounter.AddDownload(item.ID));

            try
            {
                for (int i = 0; i < orderItems.Length; i++)
                {
                    downloadProgress.OperationStep = string.Format("Downloading {0}/{1} ({2})", i + 1, orderItems.Length, orderItems[i].CustomerName);

                    // Cancel is checked before order i starts, so counters from i to the end are
                    // lowered. Orders already done keep their document tasks.
                    if (downloadProgress.Canceled)
                    {
                        for (int j = i; j < orderItems.Length; j++)
                        {
                            UploadDownloadCounter.RemoveDownload(orderItems[j].ID);
                        }
                        break;
                    }

                    OrderItem orderItem = orderItems[i];
                    try
                    {
                        using (var dataSet = service.Loader.DownloadOrder_MKII(orderItems[i].ID, orderItems[i].Language))
                        {
                            using (MemoryStream stream = new MemoryStream())
                            {
                                // A local operator summary is replaced by the server's row. The
                                // local Document takes the server ID, its file is rewritten with
                                // freshly downloaded bytes, and the new row gets length, hash and
                                // encrypted key.
                                Ecert.Onsite.DocumentBase.Document document = orderItem.Documents.FirstOrDefault(d => d.IsOperatorSummary == true);
                                if (document != null)
                                {
                                    orderItem.Documents.Remove(document);
                                    var documentRow = dataSet.Tables["Dokumente"].Select("IsOperatorSummary = true").FirstOrDefault();
                                    if (documentRow != null)
                                    {
                                        Ecert.Onsite.Core.Data.Classes.Document newDoc = new Ecert.Onsite.Core.Data.Classes.Document(documentRow);
                                        newDoc.Document_ = document;
                                        document.Id = newDoc.ID;

                                        Ecert.Onsite.Core.Data.Classes.LocalDocumentInspector localDocumentInspector = new Ecert.Onsite.Core.Data.Classes.LocalDocumentInspector();

                                        Cypher encryptor = new Cypher();

                                        IFileInfo fileInfo = FileInfoFactory.Create(localDocumentInspector.ConvertDocumentToFileName(document));

                                        byte[] content = service.Loader.DownloadOperatorSummary(orderItems[i].ID, orderItems[i].Language);

                                        // File.WriteAllBytes fails on a read-only file, so that
                                        // attribute is cleared first.
                                        if (fileInfo.Exists() && (fileInfo.GetAttributes() & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                        {
                                            fileInfo.SetAttributes(FileAttributes.Normal);
                                        }

                                        File.WriteAllBytes(fileInfo.FullName, content);

                                        newDoc.Length = content.Length;
                                        newDoc.KB = newDoc.Length / 1024;

                                        // The hash is computed from the local Document after its
                                        // file was rewritten, so it matches the new content.
                                        newDoc.HashCode = localDocumentInspector.GenerateHashCode(document);
                                        newDoc.EncryptedPK = encryptor.Encrypt(newDoc.ID.ToString());
                                        newDoc.Added = true;
                                        document.Status = Status.AVAILABLE;
                                        document.Ready = true;
                                        newDoc.AcceptChanges();

                                    }
                                }
                                else
                                {
                                    // Without a local operator summary, the server's summary row
                                    // and its DocumentGruppe rows are deleted from the data set,
                                    // so they are not imported.
                                    var documentRow = dataSet.Tables["Dokumente"].Select("IsOperatorSummary = true").FirstOrDefault();
                                    if (documentRow != null)
                                    {
                                        var groupRows = dataSet.Tables["DocumentGruppe"].Select("FK_Document = '" + documentRow["PK_Document"].ToString() + "'");
                                        documentRow.Delete();
                                        foreach (var gr in groupRows)
                                        {
                                            gr.Delete();
                                        }
                                    }
                                }

                                //extract order
                                DataSetWriter.WriteXml(dataSet, stream, XmlWriteMode.WriteSchema);
                                // The stream was just written to its end; without rewinding,
                                // Import would read nothing.
                                stream.Position = 0;
                                string xmlPath = orderItems[i].ID + ".xml";
                                // Import happens only when the server confirms the download end.
                                // Otherwise the data set is discarded, but the document task still
                                // starts below.
                                if (service.Loader.DownloadOrderEnd(orderItems[i].ID))
                                {
                                    InspectionOrderStorage.Instance.Import(xmlPath, stream);
                                }
                            }
                        }

                        //Refresh
                        InspectionOrderStorage.Instance.Refresh();

                        // Document files download on a separate task, which lowers this order's
                        // counter when done. The loop moves on without waiting.
                        Task.Factory.StartNew(() => { DownloadOrderDocuments(orderItem, documentManagerFormObject); });
                    }
                    catch (Exception ex)
                    {
                        // This order's counter is lowered here because its document task is not
                        // started.
                        UploadDownloadCounter.RemoveDownload(orderItem.ID);

                        Core.Exceptions.Handle(ex, "Error downloading order (DownloadOrders) " + orderItems[i].CustomerName);

                        // One failed order stops the rest; their counters, already raised, are
                        // lowered here.
                        for (int j = i + 1; j < orderItems.Length; j++)
                        {
                            UploadDownloadCounter.RemoveDownload(orderItems[j].ID);
                        }
                        break;
                    }

                    // Integer percentage: with 3 orders, the steps are 33, 66 and 100.
                    int progress = (i + 1) * 100 / orderItems.Length;
                    downloadProgress.ProgressStep = progress;
                }
            }
            catch (Exception ex)
            {
                Core.Exceptions.Handle(ex, "Error downloading orders (DownloadOrders) ");
            }
            finally
            {
                // ForceClose is marshalled to the form's thread through Invoke because this method
                // runs on a background task. The storage is refreshed whether the batch finished,
                // was cancelled or failed.
                downloadProgress.Invoke(new Action(() =>
                {
                    downloadProgress.ForceClose();
                }));

                InspectionOrderStorage.Instance.Refresh();
            }
        }

        /// <summary>
        /// The order is queued only when every document passes the open check. The document manager
        /// is shown if any document is not an operator summary.
        /// </summary>
        private void CheckforOpenDocuments(List<OrderItem> localOrderItems, OrderItem orderItem)
        {
            LocalPathBuilder builder = new LocalPathBuilder();
            string localPath = builder.BuildLocalPath(orderItem);

            // Item1 is false when any document is locked, and Item2 holds their names for the
            // warning.
            var checkDocumentLocal = CheckDocumentsLocal(orderItem.Documents, localPath);
            if (!checkDocumentLocal.Item1)
            {
                Core.Utils.ShowWarn(string.Format(ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common").GetText("CloseDocumentCheckOut", "The document(s) {0} are open and can not be checked out, please close the document(s)."), checkDocumentLocal.Item2), MessageBoxButtons.OK);
                return;
            }
            localOrderItems.Add(orderItem);
            if (orderItem.Documents.Any(d => d.IsOperatorSummary == false))
            {
                ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChildWithoutEvents(DocumentManagerFormObject.documentManager);
            }
        }

        /// <summary>
        /// A document counts as usable when no local file exists or when the file can be opened.
        /// Only an existing file that TryOpen rejects returns false.
        /// </summary>
        private bool CheckDocumentLocal(Ecert.Onsite.DocumentBase.Document document)
        {
            Ecert.Onsite.Document.LocalDocumentInspector inspector = new Ecert.Onsite.Document.LocalDocumentInspector();
            if (inspector.CheckLocalExists(document))
            {
                return inspector.TryOpen(document);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Documents lacking a LocalPath get the order's path before the check. Names of failing
        /// documents are joined with ', ' and the trailing separator is cut, so a.pdf and b.doc
        /// give 'a.pdf, b.doc'.
        /// </summary>
        private Tuple<bool, string> CheckDocumentsLocal(List<Ecert.Onsite.DocumentBase.Document> documents, string localPath)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder(string.Empty);
            bool check = true;
            foreach (Ecert.Onsite.DocumentBase.Document d in documents)
            {
                if (d.LocalPath == null)
                {
                    d.LocalPath = localPath;
                }
                var localStatus = CheckDocumentLocal(d);
                if (!localStatus)
                {
                    builder.Append(d.Name + ", ");
                    check = false;
                }
            }
            if (builder.ToString().Length > 2)
            {
                builder.Remove(builder.Length - 2, 2);
            }
            return new Tuple<bool, string>(check, builder.ToString());
        }

        /// <summary>
        /// Runs after an order's import. For an order with documents, it loads the stored order
        /// (falling back to the first stored order when Load returns null), registers a completion
        /// callback and starts a DOWNLOAD task. For an order without documents, it only lowers the
        /// counter.
        /// </summary>
        private void DownloadOrderDocuments(OrderItem orderItem, IDocumentManagerFormObject documentManagerFormObject)
        {
            try
            {
                StatusUpdaterProxy eventProxy = new StatusUpdaterProxy(documentManagerFormObject);
                OrderItemSynchronizer downloadSynch = DownloadOrderItemSynchronizer.CreateInstance();
                IRuntimeService service = ServiceManager.Current.GetService<IRuntimeService>();
                if (orderItem.Documents.Count > 0)
                {
                    Ecert.Onsite.Core.Data.Classes.InspectionOrder inspectionOrder = InspectionOrderStorage.Instance.Load(orderItem.ID);

                    if (inspectionOrder == null)
                        inspectionOrder = InspectionOrderStorage.Instance.LoadFirst();

                    orderItem.LocalizedPriorityDataTable = inspectionOrder.m_DataStorage.Data.Tables["STOnsiteQueuePriority"];
                    orderItem.LocalizedStatusDataTable = inspectionOrder.m_DataStorage.Data.Tables["STOnsiteDocumentStatus"];
                    // On completion, the serialized task tuple is deleted and the counter is
                    // lowered, also when the deletion throws. The storage item's Status is then
                    // reset to Normal.
                    downloadSynch.Synchonice(orderItem, tupel =>
                    {
                        try
                        {
                            new DocumentTaskSerializerBase(service.ActiveProfile.Name).Delete(tupel);
                            UploadDownloadCounter.RemoveDownload(orderItem.ID);
                        }
                        catch (Exception ex)
                        {
                            UploadDownloadCounter.RemoveDownload(orderItem.ID);

                            Core.Exceptions.Handle(ex, "Error downloading document (DownloadOrderDocuments) " + orderItem.CustomerName);
                        }

                        InspectionOrderStorageItem storageItem = InspectionOrderStorage.Instance.Items.Where(it => it.ID == orderItem.ID).FirstOrDefault();
                        if (storageItem != null)
                        {
                            storageItem.Status = StorageItemStatus.Normal;
                        }
                    });

                    DocumentTaskFactory.CreateTask(DocumentTaskType.DOWNLOAD, orderItem, eventProxy, QueuePriority.DEFAULT, inspectionOrder).Execute();
                }
                else UploadDownloadCounter.RemoveDownload(orderItem.ID);
            }
            catch (Exception ex)
            {
                // Failures while loading the order or starting the task lower the counter here.
                UploadDownloadCounter.RemoveDownload(orderItem.ID);

                Core.Exceptions.Handle(ex, "Error downloading document (DownloadOrderDocuments) " + orderItem.CustomerName);
            }
        }
    }
}
