/*
 * Builds a minimal one-page PDF in memory and runs the watermark and manual signature stampers on
 * it without their licensing constructors. It checks that each stamper keeps the original bytes as
 * a prefix and appends an incremental update. The test then looks for the expected objects and
 * drawing operators as text in that update.
 */
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Xunit;

namespace Tests.DocumentManagerPrintTests
{
    /// <summary>
    /// Both stampers apply the Aspose licence in their constructor, which has no key here: the
    /// tests begin behind that call.
    /// </summary>
    public class StampTests
    {
        /// <summary>
        /// Latin-1 maps each character to one byte, so a StringBuilder length equals a byte offset,
        /// which the cross-reference table needs.
        /// </summary>
        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>One A4 page (size inherited from the page tree) showing "Hello".</summary>
        static byte[] OnePagePdf()
        {
            string content = "BT /F1 12 Tf 72 720 Td (Hello) Tj ET";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 /MediaBox [0 0 595 842] >>",
                "<< /Type /Page /Parent 2 0 R /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var xref = new StringBuilder("xref\n0 6\n0000000000 65535 f \n");
            for (int i = 0; i < objects.Length; i++)
            {
                // The offset is taken before the object is appended, because each xref entry gives
                // the byte where its object begins, padded to ten digits.
                xref.Append(pdf.Length.ToString("0000000000")).Append(" 00000 n \n");
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            // start is the byte offset of the xref table, which startxref must point to.
            int start = pdf.Length;
            pdf.Append(xref).Append("trailer\n<< /Size 6 /Root 1 0 R >>\nstartxref\n").Append(start).Append("\n%%EOF\n");
            return Latin1.GetBytes(pdf.ToString());
        }

        static T BehindLicence<T>()
        {
            // Creates the instance without running any constructor, so the licence call is skipped
            // and every field keeps its default value.
            return (T)FormatterServices.GetUninitializedObject(typeof(T));
        }

        static string Update(byte[] original, Stream stamped)
        {
            // The stampers' result is read as a MemoryStream. Comparing its first bytes with the
            // input shows that the original file is left unchanged and only an update is appended.
            byte[] all = ((MemoryStream)stamped).ToArray();
            Assert.Equal(original, all.Take(original.Length));
            return Latin1.GetString(all, original.Length, all.Length - original.Length);
        }

        [Fact]
        public void WatermarkIsWrittenBehindThePageContentOfEachPage()
        {
            byte[] pdf = OnePagePdf();
            var watermark = BehindLicence<DocumentManagerPrint.Watermark.Watermark>();

            // 150 reappears as the font size in "/AspF1 150 Tf".
            string update = Update(pdf, watermark.AddWatermark(new MemoryStream(pdf), 150, true, "DRAFT"));

            // Background stamp: its stream comes before the page's own content (4 0 R).
            Assert.Contains("/Contents [7 0 R 4 0 R 8 0 R]", update);
            Assert.Contains("/F1 5 0 R /AspF1 6 0 R", update);
            Assert.Contains("/BaseFont /Arial,Italic", update);
            // 421 is half the page height of 842.
            Assert.Contains("0.9608 0.9608 0.9608 rg\nBT\n/AspF1 150 Tf\n40 421 Td\n(DRAFT) Tj", update);
            // 397 is start in OnePagePdf: the 9-byte header plus the five objects of 49, 81, 102,
            // 86 and 70 bytes. This lets the update's trailer link back to the original xref
            // table.
            Assert.Contains("/Root 1 0 R /Prev 397", update);
        }

        [Fact]
        public void ManualSignatureImageIsPlacedWhereTheClientClicked()
        {
            byte[] pdf = OnePagePdf();
            byte[] png;
            using (var bitmap = new Bitmap(200, 100))
            using (var ms = new MemoryStream())
            {
                using (var g = Graphics.FromImage(bitmap))
                    g.DrawLine(Pens.Blue, 0, 50, 199, 50);
                bitmap.Save(ms, ImageFormat.Png);
                png = ms.ToArray();
            }
            // The call passes the view height 800 before its width 600, then page 1. The x of
            // 297.5 is 300/600 of 595, and the y of 421 is 400/800 of 842.
            var signature = BehindLicence<DocumentManagerPrint.ManualSignature.ManualSignature>();

            // Click at (300, 400) of a 600 x 800 client view of the 595 x 842 page.
            string update = Update(pdf, signature.AddManualSignature(new MemoryStream(pdf), png, 300, 400, 800, 600, 1));

            // Lower left corner at (297.5, 421), drawn at 74% of half the pixel size.
            Assert.Contains("q\n74 0 0 37 297.5 421 cm\n/AspIm1 Do\nQ", update);
            // The size comes from the 200 x 100 bitmap. /SMask shows that the PNG's alpha channel
            // is kept as a separate soft mask.
            Assert.Contains("/Width 200 /Height 100 /ColorSpace /DeviceRGB /BitsPerComponent 8 /SMask", update);
            Assert.Contains("/XObject << /AspIm1 ", update);
        }
    }
}
