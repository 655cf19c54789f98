/*
 * Runs one background loop that watches registered order items and calls each item's callback once
 * the item and, for downloads, all of its documents are complete. Synchonice stores the item and
 * callback by ID and hooks the events of the item and its documents, and every such event only
 * sets a shared AutoResetEvent. On that signal the loop copies the registry under its lock and
 * runs CheckDocuments on each entry. It then invokes the callbacks of finished items on the loop's
 * own thread and drops those entries. CreateInstance must be called to obtain the instance and
 * start the loop.
 */
using Ecert.Onsite.DocumentBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class DownloadOrderItemSynchronizer : OrderItemSynchronizer
    {
        /// <summary>
        /// The private constructor leaves CreateInstance as the only way to get an instance.
        /// </summary>
        private DownloadOrderItemSynchronizer() { }
        private static DownloadOrderItemSynchronizer downloadOrderItemSynchronizer;

        /// <summary>
        /// Keyed by order item ID; each value pairs the watched order item with the callback to run
        /// once it is ready and complete. Synchonice and Synchronize change it only while holding a
        /// lock on the dictionary itself.
        /// </summary>
        public Dictionary<Guid, Tuple<OrderItem, Action<OrderItem>>> orderItemSynchonizerObjects =
            new Dictionary<Guid, Tuple<OrderItem, Action<OrderItem>>>();
        

        public static DownloadOrderItemSynchronizer CreateInstance()
        {
            if (downloadOrderItemSynchronizer == null)
            {
                downloadOrderItemSynchronizer = new DownloadOrderItemSynchronizer();
                // The first call starts Synchronize as a pool task and stores it in loop; later
                // calls return the same instance without starting another loop.
                downloadOrderItemSynchronizer.loop = Task.Factory.StartNew(downloadOrderItemSynchronizer.Synchronize);
            }
            return downloadOrderItemSynchronizer;
        }

        /// <summary>
        /// Ends the loop of the instance, if one was started, as the program ends.
        /// </summary>
        public static void Quit()
        {
            if (downloadOrderItemSynchronizer != null)
                downloadOrderItemSynchronizer.Stop(autoResetEvent);
        }

        public override void Synchonice(OrderItem orderItem, Action<OrderItem> action)
        {
            var objects = new Tuple<OrderItem, Action<OrderItem>>(orderItem, action);
            lock (orderItemSynchonizerObjects)
            {
                // Registering an ID again replaces the earlier entry, so only the newest order
                // item object and callback are kept.
                if (orderItemSynchonizerObjects.ContainsKey(orderItem.ID))
                {
                    orderItemSynchonizerObjects.Remove(orderItem.ID);
                }

                orderItemSynchonizerObjects.Add(orderItem.ID, objects);
            }
            

            // Registration does not signal the loop itself; the first pass over this item happens
            // after one of these events fires.
            orderItem.orderItemEvent.ReadyChanged += orderItemEvent_ReadyChanged;
            orderItem.orderItemEvent.StatusChanged += orderItemEvent_StatusChanged;
            orderItem.orderItemEvent.Error += orderItemEvent_Error;

            // Document events are hooked only for download items, which is also the only case in
            // which CheckDocuments waits for documents.
            if (objects.Item1.Type == WorkerType.Download)
            {
                foreach (Ecert.Onsite.DocumentBase.Document doc in orderItem.Documents)
                {
                    doc.documentEvent.ReadyChanged += documentEvent_ReadyChanged;
                    doc.documentEvent.StatusChanged += documentEvent_StatusChanged;
                    doc.documentEvent.DocumentError += documentEvent_DocumentError;
                }
            }
        }

        public override bool CheckOrderItemWorking(OrderItem orderItem)
        {
            if (orderItemSynchonizerObjects.ContainsKey(orderItem.ID))
            {
                return true;
            }
            return false;
        }

        public override bool CheckOrderItemForErrorDocuments(OrderItem orderItem)
        {
            if (orderItemSynchonizerObjects.ContainsKey(orderItem.ID))
            {
                // Looks at the registered order item object, which can differ from the argument if
                // another object with the same ID was registered; a single document in Error makes
                // the result true.
                if (orderItemSynchonizerObjects[orderItem.ID].Item1.Documents.Where(doc => doc.Status == Status.Error).Count() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        private void documentEvent_DocumentError(object sender, ErrorEventArgs e)
        {
            autoResetEvent.Set();
        }

        private void documentEvent_StatusChanged(object sender, StatusEventArgs e)
        {
            autoResetEvent.Set();
        }

        private void documentEvent_ReadyChanged(object sender, StatusReadyEventArgs e)
        {
            autoResetEvent.Set();
        }

        private void orderItemEvent_StatusChanged(object sender, StatusEventArgs e)
        {
            autoResetEvent.Set();
        }

        private void orderItemEvent_Error(object sender, ErrorEventArgs e)
        {
            autoResetEvent.Set();
        }
        private void orderItemEvent_ReadyChanged(object sender, StatusReadyEventArgs e)
        {
            autoResetEvent.Set();
        }

        /// <summary>
        /// Static and auto-resetting: several Set calls before the loop reaches WaitOne wake it
        /// only once, which loses nothing because each pass checks every registered item.
        /// </summary>
        protected static AutoResetEvent autoResetEvent = new AutoResetEvent(false);

        /// <summary>
        /// Every order and document event triggers one full pass over the registered items; the
        /// dictionary is also changed from callers' threads under a lock on the dictionary.
        /// </summary>
        public override void Synchronize()
        {
            while (!quit)
            {
                try
                {
                    autoResetEvent.WaitOne();

                    List<Guid?> removeOrderItemIds = new List<Guid?>();

                    List<KeyValuePair<Guid, Tuple<OrderItem, Action<OrderItem>>>> snapshot;
                    lock (orderItemSynchonizerObjects)
                    {
                        // Iterating a copy lets callers register items, and lets callbacks run,
                        // without the lock being held.
                        snapshot = orderItemSynchonizerObjects.ToList();
                    }
                    try
                    {
                        foreach (var orderItemObject in snapshot)
                        {
                            OrderItem orderItem = orderItemObject.Value.Item1;
                            CheckDocuments(orderItem);

                            // Example: a download with three documents, two Complete and one
                            // Downloading, stays registered; once the third completes and its
                            // event fires, CheckDocuments sets Ready and Complete and the callback
                            // runs in that same pass.
                            if (orderItem.Ready && orderItem.Status == Status.Complete)
                            {
                                orderItemObject.Value.Item2.Invoke(orderItem);
                                removeOrderItemIds.Add(orderItem.ID);
                            }
                        }
                    }
                    finally
                    {
                        lock (orderItemSynchonizerObjects)
                        {
                            foreach (Guid? id in removeOrderItemIds)
                            {
                                Tuple<OrderItem, Action<OrderItem>> current;
                                // An entry is removed only if it is still the same tuple as in the
                                // snapshot, so an ID re-registered through Synchonice during the
                                // pass keeps its newer entry. Because this runs in finally, items
                                // already completed are removed even when a later callback throws.
                                if (orderItemSynchonizerObjects.TryGetValue(id.Value, out current)
                                    && current == snapshot.First(o => o.Key == id.Value).Value)
                                {
                                    orderItemSynchonizerObjects.Remove(id.Value);
                                }
                            }
                        }
                    }


                }
                catch (Exception e)
                {
                    // The exception is shown and the loop goes back to waiting for the next
                    // signal.
                    MessageBox.Show("DownloadOrderItemSynchronizer.Synchronize " + e.Message);
                }
            }
        }

        /// <summary>
        /// For non-download items done stays true, so they are marked Ready at once and their
        /// status is left unchanged; an item with no documents also counts as done.
        /// </summary>
        protected override void CheckDocuments(OrderItem orderItem)
        {
            bool done = true;
            foreach (Ecert.Onsite.DocumentBase.Document document in orderItem.Documents)
            {
                if (orderItem.Type == WorkerType.Download)
                {
                    if (document.Status != Status.Complete)
                    {
                        done = false;
                    }
                }
            }
            if (done)
            {
                orderItem.Ready = true;
                if (orderItem.Type == WorkerType.Download)
                {
                    orderItem.Status = Status.Complete;
                    
                }
            }
        }
    }
}
