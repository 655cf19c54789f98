/*
 * Downloads the files of given documents for an inspection order in the background, after a login
 * check. It opens the document manager window, registers a completion callback with a download
 * synchronizer, raises the download counter for the order item and starts a DOWNLOAD task. The
 * callback marks the documents available and lowers the counter again.
 */
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Document;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.DocumentBase.PriorityQueue;
using Ecert.Onsite.UI;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
	using Document = Ecert.Onsite.Core.Data.Classes.Document;
	using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

	/// <summary>
	/// A command to instantiate the DownloadDocumentTask.
	/// </summary>
	public class DownloadDocumentCommand : DocumentsCommand
	{
		private OrderItem orderItem;

		public DownloadDocumentCommand(InspectionOrder inspectionOrder, Document[] documents, OrderItem orderItem)
		{
			this.inspectionOrder = inspectionOrder;
			this.documents = documents;
			this.orderItem = orderItem;
		}

		public override void Execute()
		{
			IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

			// A null login result ends the command before any window, counter or task is created.
			if (runtimeService.RequestLogin() == null)
			{
				return;
			}

			IDocumentManagerFormObject documentManagerFormObject = DocumentManagerFormObject.CreateInstance(ClosingBehaviour.ClosingTimer);
			StatusUpdaterProxy eventProxy = new StatusUpdaterProxy(documentManagerFormObject);
			OrderItemSynchronizer downloadSynch = DownloadOrderItemSynchronizer.CreateInstance();
			#region hook
			// The order item gets its priority and status lookup tables from the order's data set
			// before the synchronizer and the task use it.
			orderItem.LocalizedPriorityDataTable = inspectionOrder.m_DataStorage.Data.Tables["STOnsiteQueuePriority"];
			orderItem.LocalizedStatusDataTable = inspectionOrder.m_DataStorage.Data.Tables["STOnsiteDocumentStatus"];
			// The callback is registered before the task starts, so completion marks every passed
			// document as downloaded, deletes the serialized task tuple and lowers the counter
			// raised below.
			downloadSynch.Synchonice(orderItem, tupel => 
			{
				foreach (Document document in documents)
				{
					document.PhysicalAvailable = true;
					document.PhysicalCoordinationStatus_ = PhysicalCoordinationStatus.CustomerDownload;
				}
				new DocumentTaskSerializerBase(runtimeService.ActiveProfile.Name).Delete(tupel);

				UploadDownloadCounter.RemoveDownload(this.orderItem.ID);
			});
			#endregion
			runtimeService.ShowAsMdiChildWithoutEvents(DocumentManagerFormObject.documentManager);
			UploadDownloadCounter.AddDownload(this.orderItem.ID);
			DocumentTaskFactory.CreateTask(DocumentTaskType.DOWNLOAD, orderItem, eventProxy, QueuePriority.INTERMEDIATE, inspectionOrder).Execute();
		}
	}

}
