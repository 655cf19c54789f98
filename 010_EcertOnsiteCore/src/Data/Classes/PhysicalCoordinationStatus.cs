using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Ecert.Onsite.Core.Data.Classes
{
    public enum PhysicalCoordinationStatus
    {
        /// <summary>
        /// No member has an explicit number, so inserting or reordering members shifts the integer
        /// value of every later member.
        /// </summary>
        LocalAdded,
        LocalExist,
        LocalExistsWrongHash,
        NotLocalExist,
        Downloading,
        DownloadingError,
        Uploading,
        UploadingError,
        // States the document pages and the server name (stored and parsed by name).
        None,
        Waiting,
        InProcessing,
        CreatedLocal,
        NotYetUploaded,
        TechnicalUploaded,
        CustomerDownload,
        Delivered,
        DownLoaded,
        NoDocument,
        CheckedIn,
        CheckedOut
    }
}
