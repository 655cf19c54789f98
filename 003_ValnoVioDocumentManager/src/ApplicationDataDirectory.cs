using System.IO;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// The local document cache (LocalStandardDocumentPath) that checked-out and downloaded files
    /// are written to.
    /// </summary>
    public static class ApplicationDataDirectory
    {
        /// <summary>
        /// Creates the cache folder; an existing folder is left as it is.
        /// </summary>
        public static void CreateApplicationDataDirectory()
        {
            Directory.CreateDirectory(LocalStandardDocumentPath.LocalPath);
        }
    }
}
