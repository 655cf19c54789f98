/*
 * Writes the text of a document's local file into a new PDF at the given file name, as one
 * paragraph. When the local file does not exist, nothing is written and no PDF is created.
 */
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Ecert.Onsite.Core.Data.Classes;
using ValnoVio.DocumentManagerBase.ExtendedFile;
namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
	using Document = Ecert.Onsite.Core.Data.Classes.Document;
	using InspectionOrder = Ecert.Onsite.Core.Data.Classes.InspectionOrder;

	public class ExportDocumentCommand : DocumentCommand
	{
		private string filename;

		public ExportDocumentCommand(InspectionOrder inspectionOrder, Document document, string filename)
		{
			this.inspectionOrder = inspectionOrder;
			this.document = document;
			this.filename = filename;
		}

		public override void Execute()
		{
			string localPath = new LocalDocumentInspector().ConvertDocumentToFileName(document);
			IFileInfo fileInfo = FileInfoFactory.Create(localPath);

			if (fileInfo.Exists())
			{
				using (FileStream fileStream = fileInfo.Open(FileMode.Open, FileAccess.Read))
				{
					using (StreamReader streamReader = new StreamReader(fileStream))
					{
						iTextSharp.text.Document pdfDocument = new iTextSharp.text.Document();
						// FileMode.Create overwrites an existing output file. The whole source is
						// read into memory as text by ReadToEnd and added as a single Paragraph.
						using (FileStream output = new FileStream(filename, FileMode.Create))
						{
							PdfWriter.GetInstance(pdfDocument, output);
							pdfDocument.Open();
							pdfDocument.Add(new Paragraph(streamReader.ReadToEnd()));
							pdfDocument.Close();
						}
					}
				}
			}
		}
	}
}
