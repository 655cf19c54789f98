/*
 * Puts the document's local file path on the clipboard as a one-entry file-drop list, so it can be
 * pasted as a file.
 */
using System.Collections.Specialized;
using System.Windows.Forms;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.DocumentBase;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
	using Document = Ecert.Onsite.Core.Data.Classes.Document;
	using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

	public class ClipboardDocumentCommand : DocumentCommand
	{
		public ClipboardDocumentCommand(InspectionOrder inspectionOrder, Document document)
		{
			this.inspectionOrder = inspectionOrder;
			this.document = document;
		}

		public override void Execute()
		{
			string localPath = new Ecert.Onsite.Core.Data.Classes.LocalDocumentInspector().ConvertDocumentToFileName(document);

			// WinForms clipboard calls must run on an STA thread and throw ThreadStateException
			// otherwise.
			Clipboard.SetFileDropList(new StringCollection() { localPath });
		}
	}
}
