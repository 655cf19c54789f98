/*
 * Serves existence checks, reads, streams and hashes from the test path first and the productive
 * path second, by forwarding to a ReleaseTestMode for those two roots. The release path goes to
 * the base class but these lookups never search it. Writes, renames, copies, history operations
 * and package reads are inherited from Mode.
 */
using System.IO;

namespace DocumentDienst
{
    class TestMode : Mode
    {
        /// <summary>
        /// Built once in the constructor, and every override below delegates to it.
        /// </summary>
        ReleaseTestMode releaseTestMode;

        /// <summary>
        /// Instanziert den Testmodus.
        /// </summary>
        /// <param name="produktivPath"></param>
        /// <param name="releasePath"></param>
        /// <param name="testPath"></param>
        public TestMode(string produktivPath, string releasePath, string testPath)
            : base(produktivPath, releasePath, testPath)
        {
            path = testPath;
            // The argument order makes the test root the preferred one and the productive root the
            // fallback.
            releaseTestMode = new ReleaseTestMode(testPath, produktivPath);
        }

        /// <summary>
        /// Prüft ob die abgefragte Datei vorhanden ist.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public override bool CheckFile(string filename)
        {
            // True when the file exists in the test root or the productive root.
            return releaseTestMode.CheckFile(filename);
        }

        public override byte[] ReadFile(string filename)
        {
            return releaseTestMode.ReadFile(filename);
        }

        public override byte[] ReadFile(string filename, int position)
        {
            return releaseTestMode.ReadFile(filename, position);
        }

        public override byte[] ReadCompressedFile(string filename)
        {
            return releaseTestMode.ReadCompressedFile(filename);
        }

        public override byte[] ReadCompressedFile(string filename, int position)
        {
            return releaseTestMode.ReadCompressedFile(filename, position);
        }

        public override Stream ReadFileStream(string filename)
        {
            return releaseTestMode.ReadFileStream(filename);
        }

        public override string Hashcode(string filename)
        {
            return releaseTestMode.Hashcode(filename);
        }

        public override bool FileExistsOnServer(string filename)
        {
            return this.releaseTestMode.FileExistsOnServer(filename);
        }
    }
}
