// Stand-in for Aspose.Pdf.Facades (the licensed Aspose.Pdf library is not available here).
// DocumentInfo keeps the metadata it is given; PdfFileSignature records the signature request.
// This stand-in writes no PDF signature: the document is saved as bound.
using System;
using System.IO;

namespace Aspose.Pdf.Facades
{
    public class DocumentInfo
    {
        public DocumentInfo(Document document)
        {
            Document = document;
        }

        public Document Document { get; private set; }
        public string Author { get; set; }
        public DateTime CreationDate { get; set; }
        public string Keywords { get; set; }
        public DateTime ModDate { get; set; }
        public string Subject { get; set; }
        public string Title { get; set; }
    }

    public class PdfFileSignature
    {
        private Document document;

        public Forms.Signature Signature { get; private set; }

        public void BindPdf(Document document)
        {
            this.document = document;
        }

        public void Sign(int page, string reason, string contact, string location, bool visible, System.Drawing.Rectangle annotRect, Forms.Signature signature)
        {
            if (document == null)
                throw new InvalidOperationException("No document is bound.");
            if (page < 1 || page > document.Pages.Count)
                throw new ArgumentOutOfRangeException("page");
            signature.Reason = reason;
            signature.ContactInfo = contact;
            signature.Location = location;
            signature.Visible = visible;
            signature.Rectangle = annotRect;
            signature.Page = page;
            Signature = signature;
        }

        public void Save(Stream output)
        {
            if (document == null)
                throw new InvalidOperationException("No document is bound.");
            document.Save(output);
        }
    }
}
