using System.Drawing;
using QRCoder;

namespace Midetec.Core.Drawing.QRCode
{
    /// <summary>
    /// Erzeugt QR-Codes als Bitmap (über QRCoder).
    /// </summary>
    public class QRCodeGenerator
    {
        private const int PixelsPerModule = 4;

        /// <summary>
        /// QR-Version 1-40; 0 wählt die kleinste passende Version.
        /// </summary>
        public int QRCodeVersion { get; set; }

        /// <summary>
        /// QR-Code für den Text, schwarz auf weiß mit Ruhezone, Fehlerkorrektur M.
        /// </summary>
        public Bitmap Encode(string text)
        {
            using (QRCoder.QRCodeGenerator generator = new QRCoder.QRCodeGenerator())
            using (QRCodeData data = generator.CreateQrCode(text, QRCoder.QRCodeGenerator.ECCLevel.M, false, false,
                QRCoder.QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (QRCoder.QRCode code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(PixelsPerModule);
            }
        }
    }
}
