// Stand-in for Aspose.Pdf.Forms signatures (the licensed Aspose.Pdf library is not available here).
// PKCS1 opens the certificate with its password, so a wrong password fails as in the real library.
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace Aspose.Pdf.Forms
{
    public abstract class Signature
    {
        public string Reason { get; set; }
        public string ContactInfo { get; set; }
        public string Location { get; set; }
        public bool Visible { get; set; }
        public System.Drawing.Rectangle Rectangle { get; set; }
        public int Page { get; set; }
        public X509Certificate2 Certificate { get; protected set; }
    }

    public class PKCS1 : Signature
    {
        public PKCS1(Stream pfx, string password)
        {
            using (MemoryStream copy = new MemoryStream())
            {
                pfx.CopyTo(copy);
                Certificate = new X509Certificate2(copy.ToArray(), password);
            }
        }
    }
}
