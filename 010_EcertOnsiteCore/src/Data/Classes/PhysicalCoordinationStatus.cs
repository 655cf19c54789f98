using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Ecert.Onsite.Core.Data.Classes
{
    public enum PhysicalCoordinationStatus
    {
        LocalAdded,
        LocalExist,
        LocalExistsWrongHash,
        NotLocalExist,
        Downloading,
        DownloadingError,
        Uploading,
        UploadingError
    }
}
