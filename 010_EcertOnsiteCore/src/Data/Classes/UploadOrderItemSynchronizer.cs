/*
 * Keeps a single, lazily created synchronizer that tracks upload order items and runs each item's
 * callback once all of its documents are done. Synchonice registers an item with its callback,
 * hooks its events and signals a shared AutoResetEvent. Every event handler only sets that signal.
 * A background loop in Synchronize waits on the signal, rechecks every registered item through
 * CheckDocuments, runs the callbacks of finished items and then unregisters them. Registration and
 * removal lock the dictionary itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ecert.Onsite.DocumentBase;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class UploadOrderItemSynchronizer : OrderItemSynchronizer
    {
        /// <summary>
        /// Created on the first CreateInstance call; later calls return this same object and its
        /// running loop.
        /// </summary>
        private static UploadOrderItemSynchronizer uploadOrderItemSynchronizer = null;
        /// <summary>
        /// AutoResetEvent lets one WaitOne through for each Set. Several Sets made while a pass is
        /// running collapse into a single further pass, which is enough because every pass rescans
        /// all registered items.
        /// </summary>
        protected static AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Keyed by OrderItem.ID. Each entry pairs the item with the callback to run when it
        /// completes, and writers lock this dictionary.
        /// </summary>
        public Dictionary<Guid, Tuple<OrderItem, Action<OrderItem>>> orderItemSynchonizerObjects = new Dictionary<Guid, Tuple<OrderItem, Action<OrderItem>>>();

        private UploadOrderItemSynchronizer()
        {
        }

        public static UploadOrderItemSynchronizer CreateInstance()
        {
            if (uploadOrderItemSynchronizer == null)
            {
                uploadOrderItemSynchronizer = new UploadOrderItemSynchronizer();
                // The loop is started only when the instance is created, so each process has at
                // most one Synchronize loop for this class.
                uploadOrderItemSynchronizer.loop = Task.Factory.StartNew(uploadOrderItemSynchronizer.Synchronize);
            }

            return uploadOrderItemSynchronizer;
        }

        /// <summary>
        /// Ends the loop of the instance, if one was started, as the program ends.
        /// </summary>
        public static void Quit()
        {
            if (uploadOrderItemSynchronizer != null)
                uploadOrderItemSynchronizer.Stop(autoResetEvent);
        }

        public override void Synchonice(OrderItem orderItem, Action<OrderItem> action)
        {
            lock (orderItemSynchonizerObjects)
            {
                // Registering an ID again replaces the earlier item and callback, so only the
                // newest callback runs.
                if (orderItemSynchonizerObjects.ContainsKey(orderItem.ID))
                {
                    orderItemSynchonizerObjects.Remove(orderItem.ID);
                }

                var setObject = new Tuple<OrderItem, Action<OrderItem>>(orderItem, action);
                orderItemSynchonizerObjects.Add(orderItem.ID, setObject);
            }

            orderItem.orderItemEvent.ReadyChanged += new EventHandler<StatusReadyEventArgs>(orderItemEvent_ReadyChanged);
            orderItem.orderItemEvent.StatusChanged += new EventHandler<StatusEventArgs>(orderItemEvent_StatusChanged);
            orderItem.orderItemEvent.Error += new EventHandler<ErrorEventArgs>(orderItemEvent_Error);
            
            // Document events are hooked only for upload workers, matching CheckDocuments, which
            // judges documents only for that type.
            if(orderItem.Type == WorkerType.UploadWorker)
            { 
                foreach (var item in orderItem.Documents)
                {
                    item.documentEvent.ReadyChanged += new EventHandler<StatusReadyEventArgs>(documentEvent_ReadyChanged);
                    item.documentEvent.StatusChanged += new EventHandler<StatusEventArgs>(documentEvent_StatusChanged);
                    item.documentEvent.DocumentError += new EventHandler<ErrorEventArgs>(documentEvent_DocumentError);
                }
            }

            // Wake the loop once so a job that is already complete is handled without waiting for
            // another event.
            autoResetEvent.Set();
        }

        public override bool CheckOrderItemWorking(OrderItem orderItem)
        {
            // Returns true while the item is registered; entries leave the dictionary only after
            // their callback has run in Synchronize.
            if (orderItemSynchonizerObjects.ContainsKey(orderItem.ID))
                return true;
            else
                return false;
        }

        public override bool CheckOrderItemForErrorDocuments(OrderItem orderItem)
        {
            if (orderItemSynchonizerObjects.ContainsKey(orderItem.ID))
            {
                // Returns true only if the item is registered and at least one of its documents
                // has Status.Error; an unregistered item gives false.
                if (this.orderItemSynchonizerObjects[orderItem.ID].Item1.Documents.Where(doc => doc.Status == Status.Error).Count() > 0)
                    return true;
            }

            return false;
        }

        void documentEvent_DocumentError(object sender, ErrorEventArgs e)
        {
            autoResetEvent.Set();
        }

        void documentEvent_StatusChanged(object sender, StatusEventArgs e)
        {
            autoResetEvent.Set();   
        }

        void documentEvent_ReadyChanged(object sender, StatusReadyEventArgs e)
        {
            autoResetEvent.Set();
        }

        void orderItemEvent_StatusChanged(object sender, StatusEventArgs e)
        {
            autoResetEvent.Set();
        }

        void orderItemEvent_Error(object sender, ErrorEventArgs e)
        {
            autoResetEvent.Set();
        }

        void orderItemEvent_ReadyChanged(object sender, StatusReadyEventArgs e)
        {
            autoResetEvent.Set();
        }

        public override void Synchronize()
        {
            // The inherited quit flag is checked only after WaitOne returns, so ending the loop
            // needs the event to be signalled.
            while (!quit)
            {
                try
                {
                    autoResetEvent.WaitOne();

                    var removeOrderItemIds = new List<Guid?>();

                    List<KeyValuePair<Guid, Tuple<OrderItem, Action<OrderItem>>>> snapshot;
                    lock (orderItemSynchonizerObjects)
                    {
                        // The copy is taken under the lock so that callbacks and CheckDocuments
                        // run without holding it, and Synchonice can register new items during a
                        // pass.
                        snapshot = orderItemSynchonizerObjects.ToList();
                    }

                    try
                    {
                        foreach (var item in snapshot)
                        {
                            OrderItem orderItem = item.Value.Item1;

                            CheckDocuments(orderItem);

                            if (orderItem.Ready)
                            {
                                // For example, an upload item with three documents, all of them
                                // TemporaryNotSuccessfull, is set Ready with that status by
                                // CheckDocuments in the same pass. Its callback runs here and its
                                // ID is queued for removal.
                                if (orderItem.Status == Status.TemporaryNotSuccessfull)
                                {
                                    item.Value.Item2(orderItem);
                                    removeOrderItemIds.Add(orderItem.ID);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The finally block still unregisters items whose callback already ran if
                        // a later item throws, so those callbacks do not run twice.
                        lock (orderItemSynchonizerObjects)
                        {
                            foreach (var item in removeOrderItemIds)
                            {
                                orderItemSynchonizerObjects.Remove(item.Value);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error ends only the current pass; the loop goes back to waiting for the
                    // next signal.
                    MessageBox.Show("UploadOrderItemSynchronizer.Synchronize " + ex.Message);
                }
            }
        }

        protected override void CheckDocuments(OrderItem orderItem)
        {
            // Starts true, so an item with no documents counts as finished at once.
            bool allDocumentsFinished = true;

            foreach (var item in orderItem.Documents)
            {
                // Only upload workers can clear the flag. Other types are marked Ready without a
                // change of status, so the callback in Synchronize runs for them only if their
                // status is already TemporaryNotSuccessfull.
                if (orderItem.Type == WorkerType.UploadWorker)
                {
                    if (item.Status != Status.TemporaryNotSuccessfull)
                        allDocumentsFinished = false;
                }
            }

            if (allDocumentsFinished)
            {
                orderItem.Ready = true;
                
                if (orderItem.Type == WorkerType.UploadWorker)
                { 
                    orderItem.Status = Status.TemporaryNotSuccessfull;
                }
            }
        }
    }
}
