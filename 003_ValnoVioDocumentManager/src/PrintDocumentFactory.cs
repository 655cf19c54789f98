/*
 * Chooses the print document type from the document's content type. The comparison is
 * case-insensitive: "pdf" maps to Pdf, "doc" and "docx" map to Msword, and every other value,
 * including an empty one, maps to Image. For example, "PDF" gives Pdf and "png" gives Image.
 */
using ValnoVio.DocumentManager.DocumentManagerPrint;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class PrintDocumentFactory
    {
        public static ValnoVio.DocumentManager.DocumentManagerPrint.Document Create(ValnoVio.DocumentManagerBase.Document document)
        {
            ValnoVio.DocumentManager.DocumentManagerPrint.Document result = null;

            if (document.ContentType.ToLower() == "pdf")
            {
                result = ValnoVio.DocumentManager.DocumentManagerPrint.DocumentFactory.Create(DocumentManagerPrint.DocumentTypeEnum.Pdf);
                // DocumentType is set again right after creation, so the returned object always
                // carries the type that was chosen here.
                result.DocumentType = DocumentManagerPrint.DocumentTypeEnum.Pdf;
            }
            else if (document.ContentType.ToLower() == "doc" || document.ContentType.ToLower() == "docx") 
            {
                result = ValnoVio.DocumentManager.DocumentManagerPrint.DocumentFactory.Create(DocumentManagerPrint.DocumentTypeEnum.Msword);
                result.DocumentType = DocumentManagerPrint.DocumentTypeEnum.Msword;
            }
            else
            {
                result = ValnoVio.DocumentManager.DocumentManagerPrint.DocumentFactory.Create(DocumentManagerPrint.DocumentTypeEnum.Image);
                result.DocumentType = DocumentManagerPrint.DocumentTypeEnum.Image;
            }

            return result;
        }
    }
}
