/*
 * Places a signature image onto one page of a PDF and returns the changed PDF as a new memory
 * stream. AddManualSignature converts a point given in an outside width-by-height coordinate space
 * into page units, flipping the y axis. It then draws the image by adding save-state, transform,
 * draw and restore-state operators to that page's content stream. The constructor registers the
 * Aspose license, so it runs before any document is opened.
 */
using System.Drawing;
using System.IO;

using Aspose.Pdf;
using Aspose.Pdf.Text;

namespace DocumentManagerPrint.ManualSignature
{
    public class ManualSignature
    {
        public ManualSignature()
        {
            Aspose.Pdf.License lic = new Aspose.Pdf.License();
            lic.SetLicense(@"DocumentManagerPrint.PdfPrint.Aspose.Pdf.lic");
            lic.Embedded = true;
        }

        public Stream AddManualSignature(Stream pdfDocumentStream,
                                         byte[] manualSignatureImage,
                                         double xPosition,
                                         double yPosition,
                                         double totalJavascriptHeight,
                                         double totalJavascriptWidth,
                                         int pdfPageNumber)
        {
            // Stream zurückliefern
            MemoryStream pdfDocumentMemoryStream = new MemoryStream();

            Aspose.Pdf.Document pdf = new Aspose.Pdf.Document(pdfDocumentStream);


            Aspose.Pdf.Text.TextFragmentAbsorber textFragmentAbsorber =
                                    new Aspose.Pdf.Text.TextFragmentAbsorber();
            pdf.Pages.Accept(textFragmentAbsorber);




            double aspXPosition = 0;
            double aspYPosition = 0;

            // The conversion uses the document's PageInfo size, and the same size applies
            // whichever page is targeted.
            double pdfWidth = pdf.PageInfo.Width;
            double pdfHeight = pdf.PageInfo.Height;

            // Each coordinate is scaled by the page size over the outside size, and y is flipped
            // because the PDF origin is bottom-left. Example: page 595 x 842, space 850 x 1200,
            // point (425, 300) gives x = 297.5 and y = 842 - 210.5 = 631.5.
            aspXPosition = pdfWidth / totalJavascriptWidth * xPosition;
            aspYPosition = pdfHeight / totalJavascriptHeight * yPosition;
            aspYPosition = pdfHeight - aspYPosition;


            // Aspose page collections are 1-based, so pdfPageNumber 1 is the first page.
            Page pdfpage = pdf.Pages[pdfPageNumber];


            using (MemoryStream manualSignatureImageMemoryStream = new MemoryStream(manualSignatureImage))
            {
                // The image is decoded only to read its pixel size; half of each side is used,
                // e.g. 400 x 200 px gives 200 and 100.
                System.Drawing.Image sourceFileImage = System.Drawing.Image.FromStream(manualSignatureImageMemoryStream);

                double widthStart = sourceFileImage.Width / 2d;
                double heightStart = sourceFileImage.Height / 2d;

                // y is raised by half the image height, and yPositionMinus lowers it back, so the
                // rectangle runs from the converted point to half the image height above it.
                aspYPosition = aspYPosition + heightStart;

                pdfpage.Resources.Images.Add(manualSignatureImageMemoryStream);
                // The GSave here and the GRestore at the end keep the matrix below from affecting
                // anything drawn later on the page.
                pdfpage.Contents.Add(new Operator.GSave());


                double xPositionPlus = aspXPosition + widthStart;
                double yPositionMinus = aspYPosition - heightStart;
                

                Aspose.Pdf.Rectangle rectangle = new Aspose.Pdf.Rectangle(aspXPosition,
                                                                          aspYPosition,
                                                                          xPositionPlus,
                                                                          yPositionMinus);

                

                const double scale = 0.74;


                // In PDF, Do paints an image into the unit square of the current matrix, so [newx
                // 0 0 newy LLX LLY] stretches it to newx by newy and moves it to the lower-left
                // corner. A rectangle 200 wide gives newx = 148.
                double newx = (rectangle.URX - rectangle.LLX) * scale;
                double newy = (rectangle.URY - rectangle.LLY) * scale;

                Aspose.Pdf.Matrix m = new Aspose.Pdf.Matrix(new double[]
                                               {
                                                     newx,
                                                     0,
                                                     0,
                                                     newy,
                                                     rectangle.LLX,
                                                     rectangle.LLY
                                                });



                pdfpage.Contents.Add(new Operator.ConcatenateMatrix(m));
                
                
                // The Images collection is 1-based, so index Count is the image added just above.
                XImage img2 = pdfpage.Resources.Images[pdfpage.Resources.Images.Count];
                pdfpage.Contents.Add(new Operator.Do(img2.Name));


                pdfpage.Contents.Add(new Operator.GRestore());
            }

            pdf.Save(pdfDocumentMemoryStream);
            
            // The stream is rewound so the caller reads from the start.
            pdfDocumentMemoryStream.Position = 0;
            return pdfDocumentMemoryStream;

        }
    }
}
