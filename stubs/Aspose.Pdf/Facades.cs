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

namespace Aspose.Pdf.Facades
{
    // Stand-in for the Aspose.Pdf.Facades PdfViewer (the licensed Aspose.Pdf library is not
    // available here). It drives a System.Drawing print job with one sheet per PDF page and asks
    // PdfQueryPageSettings for each page's settings; it cannot render PDF pages, so the sheets
    // stay blank.
    public delegate void PdfQueryPageSettingsEventHandler(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e, PdfPrintPageInfo currentPageInfo);

    public class PdfPrintPageInfo
    {
        internal PdfPrintPageInfo(int pageNumber)
        {
            PageNumber = pageNumber;
        }

        public int PageNumber { get; private set; }
    }

    public class PdfViewer : IDisposable
    {
        private readonly Document document;

        public PdfViewer(Document document)
        {
            this.document = document;
        }

        public event PdfQueryPageSettingsEventHandler PdfQueryPageSettings;

        public void PrintDocumentWithSettings(System.Drawing.Printing.PrinterSettings settings)
        {
            int page = 1;
            using (System.Drawing.Printing.PrintDocument print = new System.Drawing.Printing.PrintDocument())
            {
                print.PrinterSettings = settings;
                print.QueryPageSettings += (s, e) =>
                {
                    if (PdfQueryPageSettings != null)
                        PdfQueryPageSettings(this, e, new PdfPrintPageInfo(page));
                };
                print.PrintPage += (s, e) => e.HasMorePages = ++page <= document.Pages.Count;
                print.Print();
            }
        }

        public void Dispose()
        {
        }
    }
}
