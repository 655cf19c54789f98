/*
 * Uploads selected inspection orders to the server and passes orders with documents on to
 * background document uploads. Execute shows a progress form and creates the document manager with
 * a closing timer. It then filters the orders: any order whose local documents are still open is
 * dropped and its storage item is marked Modified. Orders without documents pass straight through.
 * UploadOrders runs on a worker task. It may first check the web inspection service, registers
 * every order in UploadDownloadCounter, and uploads each order's data and end marker. Orders with
 * documents then go on to UploadOrderDocuments on a further task. Each counter entry is removed
 * when its order finishes, fails or is skipped by cancellation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ecert.Onsite.Core;
using Ecert.Onsite.UI;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.DocumentBase;
using ValnoVio.Shared;
using System.Linq;
using Ecert.Onsite.DocumentBase.PriorityQueue;
using Ecert.Onsite.Document;
using Ecert.Onsite.Modules.InspectionOrder.Classes;
using System.Data;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    public class UploadOrderCommand : Command
    {
        #region command implementation

        /// <summary>
        /// Returns null at once; the upload continues on a worker task after Execute returns.
        /// </summary>
        public override CommandResult Execute(CommandArgument args)
        {
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            UploadOrderCommandArgument arg = (UploadOrderCommandArgument)args;
            OrderItem[] orderItems = arg.Items;
            InspectionOrderStorageItem[] allItems = arg.SelectedItems;
            // An empty selection ends the command before the progress form is created.
            if (orderItems.Length == 0)
            {
                return null;
            }

            ProgressForm uploadProgress = new ProgressForm();
            uploadProgress.ProgressStep = 0;
            uploadProgress.ShowProgressAll = false;
            uploadProgress.Title = "Uploading orders...";
            uploadProgress.OperationStep = "Starting operation...";
            uploadProgress.StartupLocation = ProgressFormLocation.Center;
            uploadProgress.Show((Form)runtimeService);
            uploadProgress.Refresh();

            // This instance is handed to every document upload through UploadOrders.
            var documentManagerFormObject = DocumentManagerFormObject.CreateInstance(ClosingBehaviour.ClosingTimer);

            var localOrderItems = new List<OrderItem>();
            foreach (var item in orderItems)
            {
                // Only orders with documents need the open-document check; it may also leave them
                // out of the upload.
                if (item.Documents.Count > 0)
                {
                    CheckforOpenDocuments(localOrderItems, item, allItems);
                }
                else
                {
                    localOrderItems.Add(item);
                }
            }


            // The list is copied with ToArray before the task starts. The upload runs on the
            // thread pool, which is why the progress form is closed through Invoke later.
            Task.Factory.StartNew(() =>
            {
                UploadOrders(localOrderItems.ToArray(), uploadProgress, documentManagerFormObject);
            });
            

            return null;
        }

        private void UploadOrders(OrderItem[] orderItems, ProgressForm uploadProgress, IDocumentManagerFormObject documentManagerForm)
        {
            var runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
            var loader = runtimeService.Loader;
            

            try
            {
                #region Abfrage ob eCert Web Inspection Service gestartet ist / mehrere Zugriffe erlaubt..

                var systemSettings = ServiceManager.Current.GetService<ISystemSettingsService>();

                // AB-88 Sprachunabhängige Fehlermeldung einblenden

                bool checkEcertWebIsConnected = true;

                // The check runs unless the "CheckoutAllowedBySeveralUsers" setting equals
                // "false", which is also its default. If the settings service is missing, the
                // check does run.
                if (systemSettings != null &&
                    systemSettings.GetSetting<string>("CheckoutAllowedBySeveralUsers", "false") == "false")
                {
                    checkEcertWebIsConnected = false;
                }


                if (checkEcertWebIsConnected)
                {
                    // The service is queried with a fixed "en-GB" culture.
                    var ecertWebConnectionResult =
                        loader.EcertWebInspectionServiceCheckValid("en-GB");
                    // The upload is refused when the call failed, or when several users may check
                    // out and the web application is not connected. For example, Success true,
                    // CheckoutAllowedBySeveralUsers true and EcertWebIsConnected false throws.
                    if (!ecertWebConnectionResult.Success ||
                        (ecertWebConnectionResult.CheckoutAllowedBySeveralUsers
                         && !ecertWebConnectionResult.EcertWebIsConnected)
                        )
                    {
                        string localizedErrorMessage = "eCertWeb not connected with service!";
                        if (!string.IsNullOrEmpty(ecertWebConnectionResult.Message))
                        {
                            localizedErrorMessage = ecertWebConnectionResult.Message;
                        }
                        // No counters have been added yet, so the outer catch has nothing to undo.
                        throw new Exception(localizedErrorMessage);
                    }
                }

                #endregion

                // Every order is registered before the loop, so the cancel and failure paths can
                // remove the entries of orders that never ran.
                foreach (OrderItem item in orderItems)
                {
                    UploadDownloadCounter.AddUpload(item.ID);
                }

                for (int i = 0; i < orderItems.Length; i++)
                {
                    uploadProgress.OperationStep = string.Format("Uploading {0}/{1} ({2})", i + 1, orderItems.Length,
                        orderItems[i].CustomerName);

                    if (uploadProgress.Canceled)
                    {
                        // Cancellation removes the current order and every later one, because none
                        // of them has started.
                        for (int j = i; j < orderItems.Length; j++)
                        {
                            UploadDownloadCounter.RemoveUpload(orderItems[j].ID);
                        }
                        break;
                    }

                    OrderItem orderItem = orderItems[i];

                    try
                    {
                        Ecert.Onsite.Core.Data.Classes.InspectionOrder order = InspectionOrderStorage.Instance.Load(orderItems[i].ID);

                        // The negated flag is passed to both the upload and the end call, so they
                        // know whether documents will follow.
                        bool haveDocuments = orderItem.Documents.Count > 0;

                        UploadResult result = runtimeService.Loader.UploadOrder(order.IDKonzertSammelauftrag,
                            order.Storage.Data, false, !haveDocuments);

                        if (!result.Success)
                        {
                            throw result.Error;
                        }
                        
                        result = runtimeService.Loader.UploadOrderEnd(order.IDKonzertSammelauftrag, false, !haveDocuments);
                        if (!result.Success)
                        {
                            throw result.Error;
                        }

                        // The server's merge-conflict flag from the end call is kept on the order.
                        order.MergeConflict = result.MergeConflict;

                        // Orders without documents are finished here. For orders with documents,
                        // the status update and counter removal happen later in
                        // UploadOrderDocuments.
                        if (orderItem.Documents.Count == 0)
                        {
                            StatusUpdater.Upload(order, InspectionOrderStorage.Instance.Refresh);
                            UploadDownloadCounter.RemoveUpload(orderItem.ID);
                        }

                        else
                        {
                            // The priority and status tables from the order's data are put on the
                            // item for the document upload task.
                            orderItem.LocalizedPriorityDataTable =
                                order.m_DataStorage.Data.Tables["STOnsiteQueuePriority"];

                            orderItem.LocalizedStatusDataTable =
                                order.m_DataStorage.Data.Tables["STOnsiteDocumentStatus"];

                            // The document upload is started and not awaited, so the next order
                            // begins at once. orderItem is declared inside the loop, so each task
                            // captures its own item.
                            Task.Factory.StartNew(() =>
                            {
                                UploadOrderDocuments(orderItem, order, documentManagerForm);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        UploadDownloadCounter.RemoveUpload(orderItem.ID);
                        Exceptions.Handle(ex, "Error uploading order (UploadOrders) " + orderItems[i].CustomerName);
                        // The first failing order stops the rest. Their counters were added above
                        // and are removed here.
                        for (int j = i + 1; j < orderItems.Length; j++)
                        {
                            UploadDownloadCounter.RemoveUpload(orderItems[j].ID);
                        }
                        return;
                    }

                    // For example, with 4 orders the step reaches 25 after the first and 100 after
                    // the last.
                    uploadProgress.ProgressStep = ((i + 1) * 100) / orderItems.Length;
                }

                

             }
            catch (Exception ex)
            {
                // This handles failures outside the per-order loop, such as the web service check.
                Exceptions.Handle(ex, "Error uploading orders (UploadOrders) ");
            }
            finally
            {

                // The worker thread cannot touch the form directly, so ForceClose runs on the
                // form's UI thread; it runs whatever the outcome.
                uploadProgress.Invoke(new Action(() =>
                {
                    uploadProgress.ForceClose();
                }));
            }
        }

        /// <summary>
        /// Wenn sich herrausgestellt hat, dass der Auftrag noch ungesicherte Dokumente enthält muss der Prozess also unterbrochen werden.
        /// Möglichkeit zur Sicherung wird deshlab gegeben
        /// </summary>
        /// <param name="localOrderItems"></param>
        /// <param name="orderItem"></param>
        /// <param name="allItems"></param>
        private void CheckforOpenDocuments(List<OrderItem> localOrderItems, OrderItem orderItem, InspectionOrderStorageItem[] allItems)
        {
            // The order is loaded to reach its document list, and its local folder is built from
            // the item.
            var order = InspectionOrderStorage.Instance.Load(orderItem.ID);
            var localDirectory = new LocalPathBuilder().BuildLocalPath(orderItem);

            var documentCheckResult = CheckDocumentsLocal(order.Documents, localDirectory);

            // When the first tuple item is false, the second is put into the warning as the list
            // of open documents.
            if (!documentCheckResult.Item1)
            {
                Utils.ShowWarn(String.Format(ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common").GetText("CloseDocument", "The document(s) {0} are open and can not be checked in, please close the document(s)."), documentCheckResult.Item2), MessageBoxButtons.OK);
                // First needs an item in allItems with the same ID and throws otherwise. Marking
                // it Modified keeps the order flagged as not uploaded, since it is not added to
                // the upload list.
                var item = (allItems.Where(inspectionOrderStorageItem => inspectionOrderStorageItem.ID == orderItem.ID).First().Status = StorageItemStatus.Modified);
                return;
            }

            localOrderItems.Add(orderItem);

            // The document manager window is shown once for each order that passes the check.
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChildWithoutEvents(DocumentManagerFormObject.documentManager);
        }

        /// <summary>
        /// Uploads one order's documents and completes the order's status when the synchronizer
        /// reports that the upload is done. The counter entry is removed in that callback, or in
        /// either catch block on failure.
        /// </summary>
        private void UploadOrderDocuments(OrderItem orderItem, Ecert.Onsite.Core.Data.Classes.InspectionOrder order, IDocumentManagerFormObject documentManagerFormObject)
        {
            try
            {
                StatusUpdaterProxy statusUpdaterProxy = new StatusUpdaterProxy(documentManagerFormObject);
                OrderItemSynchronizer orderItemSynchronizer = UploadOrderItemSynchronizer.CreateInstance();
                IRuntimeService service = ServiceManager.Current.GetService<IRuntimeService>();
                // UploadOrders calls this only for orders with documents, so this branch is the
                // normal path.
                if (orderItem.Documents.Count() > 0)
                {
                    StatusUpdater.Uploading(order);
                    try
                    {
                        // The callback sets the order's documents online on the server, deletes
                        // the saved document task for the item, updates the order status and
                        // removes the upload counter entry.
                        orderItemSynchronizer.Synchonice(orderItem, delegate(OrderItem tupel)
                        {
                            service.Loader.UploadDocumentsEndSetOnline(tupel.ID, tupel.FK_KontrollorPerson);
                            new DocumentTaskSerializerBase(service.ActiveProfile.Name).Delete(tupel);
                            StatusUpdater.Upload(order, InspectionOrderStorage.Instance.Refresh);
                            UploadDownloadCounter.RemoveUpload(orderItem.ID);
                        });
                        // The upload task is created with normal queue priority and run, with the
                        // proxy reporting status to the document manager.
                        DocumentTaskFactory.CreateTask(DocumentTaskType.Upload, orderItem, statusUpdaterProxy, QueuePriority.Normal, null).Execute();
                        return;
                    }
                    catch (Exception ex)
                    {
                        UploadDownloadCounter.RemoveUpload(orderItem.ID);
                        Exceptions.Handle(ex, "Error uploading document (UploadOrderDocuments) " + orderItem.CustomerName);
                        return;
                    }
                }
            }
            catch (Exception ex2)
            {
                UploadDownloadCounter.RemoveUpload(orderItem.ID);
                Exceptions.Handle(ex2, "Error uploading document (UploadOrderDocuments) " + orderItem.CustomerName);
            }
        }
        #endregion

        #region overrides
        public override Type ArgumentType
        {
            get { return null; }
        }

        public override Type ResultType
        {
            get { return null; }
        }
        #endregion
    }

   
}
