/*
 * Same add, remove and status-update members as the form-object contract, but without Show.
 */
#region

using Ecert.Onsite.DocumentBase;

#endregion

namespace Ecert.Onsite.Document
{
	public interface IStatusUpdater
	{
		void AddDocument(DocumentBase.Document document);
		void RemoveDocument(DocumentBase.Document document);
		void UpdateStatus(DocumentBase.Document document);
	}
}
