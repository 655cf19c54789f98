using System;
using System.Collections.Generic;
using System.Threading;
using Ecert.Onsite.DocumentBase.PriorityQueue;

namespace Ecert.Onsite.DocumentBase
{
    /// <summary>
    /// The one queue of document transfers of the application. Each worker type (download,
    /// upload, file transfer, ...) has its own background worker thread, which runs its documents
    /// one after the other, highest priority (lowest QueuePriority value) first and in arrival
    /// order within a priority. Every document that passed through the queue stays in
    /// DocumentHistories, so late listeners can bind to the live instance.
    /// </summary>
    public class DocumentQueue
    {
        private static readonly object createLock = new object();
        private static DocumentQueue queue;

        private readonly object syncRoot = new object();
        private readonly Dictionary<WorkerType, SortedDictionary<QueuePriority, Queue<QueueEntry>>> waiting =
            new Dictionary<WorkerType, SortedDictionary<QueuePriority, Queue<QueueEntry>>>();

        private DocumentQueue()
        {
            this.DocumentHistories = new Dictionary<Guid, Document>();
        }

        public static DocumentQueue Queue()
        {
            lock (createLock)
            {
                if (queue == null)
                {
                    queue = new DocumentQueue();
                }

                return queue;
            }
        }

        /// <summary>
        /// Every queued document by Id; a document queued again replaces the earlier instance.
        /// </summary>
        public Dictionary<Guid, Document> DocumentHistories { get; private set; }

        /// <summary>
        /// Queues the transfer of one document of an order item. The document is Waiting (upload)
        /// or Paused (download) until its turn, then Uploading or Downloading while work runs.
        /// work does the transfer and sets the final status. If it throws, the document gets
        /// Status Error and the message as its Error, and the order item raises Error.
        /// </summary>
        public void Enqueue(OrderItem orderItem, Document document, QueuePriority priority, Action<OrderItem, Document> work)
        {
            document.Priority = priority;
            document.Status = IsUpload(orderItem) ? Status.Waiting : Status.Paused;

            lock (this.syncRoot)
            {
                this.DocumentHistories[document.Id] = document;

                SortedDictionary<QueuePriority, Queue<QueueEntry>> byPriority;
                if (!this.waiting.TryGetValue(orderItem.Type, out byPriority))
                {
                    byPriority = new SortedDictionary<QueuePriority, Queue<QueueEntry>>();
                    this.waiting.Add(orderItem.Type, byPriority);

                    WorkerType workerType = orderItem.Type;
                    var worker = new Thread(() => Work(workerType));
                    worker.IsBackground = true;
                    worker.Name = "DocumentQueue " + Enum.GetName(typeof(WorkerType), workerType);
                    worker.Start();
                }

                Queue<QueueEntry> entries;
                if (!byPriority.TryGetValue(priority, out entries))
                {
                    entries = new Queue<QueueEntry>();
                    byPriority.Add(priority, entries);
                }

                entries.Enqueue(new QueueEntry { OrderItem = orderItem, Document = document, Work = work });
                Monitor.PulseAll(this.syncRoot);
            }
        }

        private static bool IsUpload(OrderItem orderItem)
        {
            return orderItem.Type == WorkerType.Upload;
        }

        private void Work(WorkerType workerType)
        {
            while (true)
            {
                QueueEntry entry;
                lock (this.syncRoot)
                {
                    while (!TryTake(this.waiting[workerType], out entry))
                    {
                        Monitor.Wait(this.syncRoot);
                    }
                }

                try
                {
                    entry.Document.Status = IsUpload(entry.OrderItem) ? Status.Uploading : Status.Downloading;
                    entry.Work(entry.OrderItem, entry.Document);
                }
                catch (Exception ex)
                {
                    entry.Document.Status = Status.Error;
                    entry.Document.Error = new Error(ex.Message);
                    entry.OrderItem.OnError(ex.Message);
                }
            }
        }

        private static bool TryTake(SortedDictionary<QueuePriority, Queue<QueueEntry>> byPriority, out QueueEntry entry)
        {
            foreach (var pair in byPriority)
            {
                if (pair.Value.Count > 0)
                {
                    entry = pair.Value.Dequeue();
                    return true;
                }
            }

            entry = null;
            return false;
        }

        private class QueueEntry
        {
            public OrderItem OrderItem;
            public Document Document;
            public Action<OrderItem, Document> Work;
        }
    }
}
