#region

using Ecert.Onsite.DocumentBase;

#endregion

namespace Ecert.Onsite.Document
{
	/// <summary>
	/// Hands the documents of the transfer tasks to the document manager. Tasks of several
	/// orders and worker threads share one manager, whose list and table are not thread-safe, so
	/// every call goes through one lock.
	/// </summary>
	public class StatusUpdaterProxy : IStatusUpdater
	{
		private static readonly object lockObject = new object();
		private readonly IDocumentManagerFormObject documentManagerFormObject;

		public StatusUpdaterProxy(IDocumentManagerFormObject documentManagerFormObject)
		{
			this.documentManagerFormObject = documentManagerFormObject;
		}

		public void AddDocument(DocumentBase.Document document)
		{
			lock (lockObject)
			{
				this.documentManagerFormObject.AddDocument(document);
			}
		}

		public void RemoveDocument(DocumentBase.Document document)
		{
			lock (lockObject)
			{
				this.documentManagerFormObject.RemoveDocument(document);
			}
		}

		public void UpdateStatus(DocumentBase.Document document)
		{
			lock (lockObject)
			{
				this.documentManagerFormObject.UpdateStatus(document);
			}
		}
	}
}
