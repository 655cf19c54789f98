/*
 * Two formats for offline files: plain XML or a Zip archive.
 */
namespace Ecert.Onsite.Core.IO
{
    public enum OfflineFileFormat
    {
        Xml,
        Zip
    }
}
