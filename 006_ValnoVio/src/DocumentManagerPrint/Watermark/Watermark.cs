/*
 * Stamps one text label, "DRAFT" by default, onto every page of a PDF and returns the result as a
 * new memory stream rewound to position 0. A single TextStamp is set up once and added to each
 * page in turn. The constructor registers the Aspose license, so it runs before AddWatermark.
 */
using System.IO;

using Aspose.Pdf;
using Aspose.Pdf.Text;

namespace DocumentManagerPrint.Watermark
{
    public class Watermark
    {
        public Watermark()
        {
            Aspose.Pdf.License lic = new Aspose.Pdf.License();
            lic.SetLicense(@"DocumentManagerPrint.PdfPrint.Aspose.Pdf.lic");
            lic.Embedded = true;
        }

        public Stream AddWatermark(Stream pdfDocumentStream,
                                   float fontSize = 150,
                                   bool background = true,
                                   string draftBezeichnung = "DRAFT")
        {
            // Stream zurückliefern
            MemoryStream pdfDocumentMemoryStream = new MemoryStream();


            Aspose.Pdf.Document pdf = new Aspose.Pdf.Document(pdfDocumentStream);

            // Text Stamp initialisieren
            TextStamp draftTextStamp = new TextStamp(draftBezeichnung);


            // With background true the stamp goes behind the page content instead of over it.
            draftTextStamp.Background = background;
            draftTextStamp.Rotate = Rotation.on0;
            

            double width = pdf.PageInfo.Width;
            double height = pdf.PageInfo.Height;
            

            draftTextStamp.XIndent = 40; // mit den Seiten im Ausdruck kompatibel
            // The vertical offset is half the document's page height, e.g. 421 on an 842-high
            // page. The horizontal offset stays fixed at 40.
            draftTextStamp.YIndent = height / 2;

            
            // Schriftart
            draftTextStamp.TextState.Font = FontRepository.FindFont("Arial");
            // Schriftgröße
            draftTextStamp.TextState.FontSize = fontSize;
            draftTextStamp.TextState.FontStyle = FontStyles.Bold;


            draftTextStamp.TextState.FontStyle = FontStyles.Italic;


            draftTextStamp.TextState.ForegroundColor = Aspose.Pdf.Color.FromRgb(
                                            System.Drawing.Color.FromArgb(0, 245, 245, 245));


            // The same stamp object goes onto each page, so position, font and color are identical
            // on all pages.
            foreach (Page page in pdf.Pages)
            {
                page.AddStamp(draftTextStamp);
            }

            pdf.Save(pdfDocumentMemoryStream);
            pdfDocumentMemoryStream.Position = 0;
            return pdfDocumentMemoryStream;
        }
    }




}
