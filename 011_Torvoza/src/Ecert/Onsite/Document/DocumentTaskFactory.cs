/*
 * Chooses the concrete task for a transfer direction: Download yields a DownloadTask that also
 * gets the inspection order, and any other type yields an UploadTask, which gets no inspection
 * order.
 */
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;
using Ecert.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Document
{
    public class DocumentTaskFactory
    {
        public static DocumentTask CreateTask(
            DocumentTaskType documentTaskType, 
            OrderItem order, 
            StatusUpdaterProxy statusUpdateProxy, 
            QueuePriority queuePriority = QueuePriority.MiddleFocusedInspection, 
            InspectionOrder inspectionOrder = null)
        {
            if (documentTaskType == DocumentTaskType.Download)
                return new DownloadTask(order, statusUpdateProxy, queuePriority, inspectionOrder);
            else
                return new UploadTask(order, statusUpdateProxy, queuePriority);
        }
    }
}
