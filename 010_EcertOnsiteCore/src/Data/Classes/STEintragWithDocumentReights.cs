/*
 * Extends STEintrag with settable file-type flags, an integer RechtDR, and Visible and Upload
 * flags.
 */
namespace Ecert.Onsite.Core.Data.Classes
{
    public class STEintragWithDocumentReights : STEintrag
    {
        public bool UploadFileType { get; set; }
        public bool ShowFileType { get; set; }
        public int RechtDR { get; set; }

        public bool Visible { get; set; }
        public bool Upload { get; set; }
    }
}
