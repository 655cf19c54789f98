/*
 * Contract for an object that adds, removes and updates the status of documents, plus Show.
 */
#region

using Ecert.Onsite.DocumentBase;

#endregion

namespace Ecert.Onsite.Document
{
	public interface IDocumentManagerFormObject
	{
		void AddDocument(DocumentBase.Document document);
		void RemoveDocument(DocumentBase.Document document);
		void UpdateStatus(DocumentBase.Document document);
		void Show();
	}
}
