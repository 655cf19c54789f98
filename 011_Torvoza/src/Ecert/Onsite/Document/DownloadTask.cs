using System.IO;
using System.Linq;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;

namespace Ecert.Onsite.Document
{
    /// <summary>
    /// Downloads the documents of an order through the DocumentQueue into the order's local
    /// folder. The job is saved before it starts and after every document, so an interrupted
    /// download can be resumed. Once every document is Complete the order item becomes Ready and
    /// Complete, which lets the download synchronizer run its callback.
    /// </summary>
    public class DownloadTask : DocumentTask
    {
        private readonly InspectionOrder inspectionOrder;

        public DownloadTask(OrderItem order, StatusUpdaterProxy statusUpdaterProxy, QueuePriority queuePriority, InspectionOrder inspectionOrder)
        {
            this.order = order;
            this.statusUpdaterProxy = statusUpdaterProxy;
            this.queuePriority = queuePriority;
            this.inspectionOrder = inspectionOrder;
            this.taskSerializer_ = new DocumentTaskSerializer();
        }

        public override void Execute()
        {
            // Orders picked in the order list come without a type; their job is a download.
            if (order.Type == WorkerType.Undefined)
            {
                order.Type = WorkerType.Download;
            }

            order.Ready = false;
            order.Status = Status.Running;
            var localPathBuilder = new LocalPathBuilder();
            foreach (var document in order.Documents)
            {
                if (document.LocalPath == null)
                {
                    document.LocalPath = localPathBuilder.BuildLocalPath(order);
                }

                statusUpdaterProxy.AddDocument(document);
            }

            taskSerializer_.Serialize(order);

            // Documents already at hand (the operator summary) need no transfer.
            foreach (var document in order.Documents.Where(d => d.Ready).ToList())
            {
                document.Status = Status.Complete;
            }

            FinishWhenDone();

            foreach (var document in order.Documents.Where(d => !d.Ready).ToList())
            {
                DocumentQueue.Queue().Enqueue(order, document, queuePriority, Download);
            }
        }

        private void Download(OrderItem orderItem, DocumentBase.Document document)
        {
            if (!CheckDocumentLocal(document))
            {
                throw new IOException("The document " + document.Name + " is open and can not be downloaded.");
            }

            string fileName = new LocalDocumentInspector().ConvertDocumentToFileName(document);
            using (var stream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            {
                new DocumentTransfer().ReceiveTransferInPeaces(document, stream, orderItem);
                // An older, longer copy must not keep its tail.
                stream.SetLength(document.Length);
            }

            document.Status = Status.Complete;
            document.Ready = true;
            taskSerializer_.Serialize(orderItem);

            // The order's own document row learns that its file is now here.
            var orderDocument = inspectionOrder == null ? null : inspectionOrder.Documents.FirstOrDefault(d => d.ID == document.Id);
            if (orderDocument != null)
            {
                orderDocument.OrderItem_ = orderItem;
                new DocumentCoordinator().CheckDocument(orderDocument);
            }

            FinishWhenDone();
        }

        private void FinishWhenDone()
        {
            lock (order)
            {
                if (order.Documents.All(d => d.Status == Status.Complete))
                {
                    order.Ready = true;
                    order.Status = Status.Complete;
                }
            }
        }
    }
}
