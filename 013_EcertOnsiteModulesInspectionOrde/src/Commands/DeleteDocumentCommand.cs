/*
 * Removes a locally added document from an inspection order and saves the order. Documents not
 * marked Added are left untouched.
 */
using System.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.DocumentBase;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
	using Document = Ecert.Onsite.Core.Data.Classes.Document;
	using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

	public class DeleteDocumentCommand : DocumentCommand
	{
		public DeleteDocumentCommand(InspectionOrder inspectionOrder, Document document)
		{
			this.inspectionOrder = inspectionOrder;
			this.document = document;
		}

		public override void Execute()
		{
			if (document.Added)
			{
				var rows = inspectionOrder.m_DataStorage.Dt_Documents.Select(string.Format(" PK_Document = '{0}'", document.ID));

				if (rows != null && rows.Length > 0)
				{
				    Document _doc = inspectionOrder.Documents.Find(doc => doc.ID == document.ID);
                    inspectionOrder.Documents.Remove(_doc);

					// AcceptChanges right after Delete drops the row from Dt_Documents outright,
					// so no pending deletion remains in the table when Save writes the order.
					rows[0].Delete();
					inspectionOrder.m_DataStorage.Dt_Documents.AcceptChanges();
					inspectionOrder.Save();
				}
			}
		}
	}
}
