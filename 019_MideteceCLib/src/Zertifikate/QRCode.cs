/*
 * Holds a print record key together with its QR code, both as an image and as bytes.
 */
using System;

namespace Midetec.eCLib.Zertifikate
{
    public class QRCode
    {
        public Guid PK_ZertifizierungsDruck { get; set; }
        public System.Drawing.Image QRCodeImage { get; set; }
        public Byte[] QRCodeByte { get; set; }
    }

}
