/*
 * Signs a PDF with a certificate using Aspose.Pdf and returns the signed document as a new stream.
 * SignDocument first writes the supplied document information into the PDF and saves it to memory.
 * It then reopens that copy and signs its last page with a PKCS#1 signature built from the
 * certificate file bytes and password. The X509CertificateData must first be filled by
 * X509CertificateDataLoader, because FileData is the certificate source.
 */
using System;
using System.Linq;
using System.IO;
using Aspose.Pdf;
using Aspose.Pdf.Facades;
using Aspose.Pdf.Forms;
using System.Drawing;

namespace ValnoVio.CypherLib.Signatur
{
    public class X509CertificateSignatur : Signatur
    {
        /// <summary>
        /// Applies the Aspose license from the named resource on every construction, before any
        /// document is processed.
        /// </summary>
        public X509CertificateSignatur()
            : base()
        {
            License license = new License();
            license.SetLicense("CypherLib.Signatur.Aspose.Pdf.lic");
            license.Embedded = true;
        }

        public override Stream SignDocument(Stream documentStream, X509CertificateData x509CertificateData, SignationInformation signationInformation, DocumentInformation documentInformation)
        {
            MemoryStream OutStream = new MemoryStream();
            MemoryStream processStream = new MemoryStream();

            // Zuerst die PDF die DokumentInformation neu Setzen 
            PdfFileSignature pdfSigns = new PdfFileSignature();

            // The metadata is changed on this first document and saved to processStream; signing
            // then works on the saved copy, which already carries the new information.
            using (Document pdfDocument = new Document(documentStream))
            {
                DocumentInfo asposeDocInfo = new DocumentInfo(pdfDocument);
                asposeDocInfo.Author = documentInformation.Author;
                asposeDocInfo.CreationDate = documentInformation.CreationDate;
                asposeDocInfo.Keywords = documentInformation.Keywords;
                asposeDocInfo.ModDate = documentInformation.ModDate;
                asposeDocInfo.Subject = documentInformation.Subject;
                asposeDocInfo.Title = documentInformation.Title;

                pdfDocument.Save(processStream);
                // Rewinds the buffer so that the next Document reads it from the start.
                processStream.Position = 0;
            }
            using (Document documentToSign = new Document(processStream))
            {
                double Pagewidth = documentToSign.PageInfo.Width;
                double Pageheight = documentToSign.PageInfo.Height;


                pdfSigns.BindPdf(documentToSign);

                System.Drawing.Rectangle signaturePosition;

                // Standard is die Signatur oben Rechts.
                if (!signationInformation.SignationRectangePosition.HasValue)
                    signaturePosition = new System.Drawing.Rectangle(Convert.ToInt32(Pagewidth) - 200, 1, 200, 60);
                else
                    signaturePosition = signationInformation.SignationRectangePosition.Value;


                using (MemoryStream certificateStream2 = new MemoryStream(x509CertificateData.FileData))
                {
                    // Stempel der Signatur 
                    string _Signationlocation = signationInformation.SignationLocation;

                    // Appends the current local time, formatted by the current culture, in
                    // parentheses after the location text.
                    if (signationInformation.IncludeTimeStamp)
                        _Signationlocation = string.Format("{0} ({1})", _Signationlocation, DateTime.Now);

                    // The certificate is reopened from the stored file bytes with its password,
                    // and a null FileData makes the MemoryStream constructor throw. Sign then
                    // targets page number Pages.Count, which is the last page in Aspose's
                    // one-based numbering.
                    Aspose.Pdf.Forms.Signature pkcs = new Aspose.Pdf.Forms.PKCS1(certificateStream2, x509CertificateData.CertificatePassword);

                    // Sign document
                    pdfSigns.Sign(documentToSign.Pages.Count, signationInformation.SignationReason, signationInformation.SignationContact,
                        _Signationlocation, signationInformation.Visible, signaturePosition, pkcs);
                    pdfSigns.Save(OutStream);
                }
            }


            // Rewinds the result so the caller reads the signed PDF from the start; the returned
            // stream is left for the caller to dispose.
            OutStream.Position = 0;
            return OutStream;
        }

    }
}
