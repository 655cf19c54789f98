using ICSharpCode.SharpZipLib.Zip;

namespace DocumentManager
{
    /// <summary>
    /// Zip helpers beside FileNameCounter (the import jobs unpack downloaded archives with them).
    /// </summary>
    public static class HelpFunctionsZip
    {
        /// <summary>
        /// Unpacks every entry of the archive into outFolder, keeping the archive's folders; a null
        /// password opens an archive without one.
        /// </summary>
        public static void ExtractZipFile(string archiveFilename, string password, string outFolder)
        {
            new FastZip { Password = password }.ExtractZip(archiveFilename, outFolder, null);
        }
    }
}
