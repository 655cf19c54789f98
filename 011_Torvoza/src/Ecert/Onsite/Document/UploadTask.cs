using System.IO;
using System.Linq;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;

namespace Ecert.Onsite.Document
{
    /// <summary>
    /// Uploads the documents of an order through the DocumentQueue. An uploaded document is
    /// TemporaryNotSuccessfull until the server sets the order's documents online; the upload
    /// synchronizer waits for all of them. The job is saved before it starts and after every
    /// document, so an interrupted upload can be resumed.
    /// </summary>
    public class UploadTask : DocumentTask
    {
        public UploadTask(OrderItem order, StatusUpdaterProxy statusUpdaterProxy, QueuePriority queuePriority)
        {
            this.order = order;
            this.statusUpdaterProxy = statusUpdaterProxy;
            this.queuePriority = queuePriority;
            this.taskSerializer_ = new DocumentTaskSerializer();
        }

        public override void Execute()
        {
            order.Type = WorkerType.Upload;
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

            foreach (var document in order.Documents.Where(d => d.Status != Status.TemporaryNotSuccessfull).ToList())
            {
                DocumentQueue.Queue().Enqueue(order, document, queuePriority, Upload);
            }
        }

        private void Upload(OrderItem orderItem, DocumentBase.Document document)
        {
            if (!CheckDocumentLocal(document))
            {
                throw new IOException("The document " + document.Name + " is open and can not be uploaded.");
            }

            string fileName = new LocalDocumentInspector().ConvertDocumentToFileName(document);
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                new DocumentTransfer().SendTransferInPeaces(document, stream, orderItem);
            }

            document.Status = Status.TemporaryNotSuccessfull;
            document.Ready = true;
            taskSerializer_.Serialize(orderItem);

            // The order is ready once all its documents are up: the upload synchronizer, which
            // only listens to the order when the job was registered before the task set its type,
            // then ends the job.
            lock (orderItem)
            {
                if (orderItem.Documents.All(d => d.Status == Status.TemporaryNotSuccessfull))
                {
                    orderItem.Ready = true;
                }
            }
        }
    }
}
