/*
 * Prints a document by building a print document for it through PrintDocumentFactory. It hands
 * over the printer settings captured at construction and the document's local file path, then
 * calls PrintInstance. The same settings object is reused for every document this action prints.
 */
using ValnoVio.DocumentManagerBase;
using Document = ValnoVio.DocumentManagerBase.Document;

namespace ValnoVio.DocumentManager
{
    public class Print : Action
    {
        private DocumentManagerPrint.DocumentPrinterSettings documentPrinterSettings;

        public Print(DocumentManagerPrint.DocumentPrinterSettings documentPrinterSettings)
        {
            this.documentPrinterSettings = documentPrinterSettings;
        }

        public override void Execute(Document document)
        {
            DocumentManagerPrint.Document viewDocument = PrintDocumentFactory.Create(document);
            viewDocument.DocPrinterSettings = documentPrinterSettings;
            viewDocument.DocumentPath = document.LocalFileNameWithPath;
            viewDocument.PrintInstance();
        }
    }
}
