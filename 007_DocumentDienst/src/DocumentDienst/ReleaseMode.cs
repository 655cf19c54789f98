/*
 * Serves existence checks, reads, streams and hashes from the release path first and the
 * productive path second, by forwarding to a ReleaseTestMode built for those two roots. Writes,
 * renames, copies, history operations and package reads are not overridden here, so they come from
 * Mode.
 */
using System.IO;

namespace DocumentDienst
{
    class ReleaseMode : Mode
    {
        private ReleaseTestMode releaseTestMode;
        
        /// <summary>
        /// Instanziert den Releasemodus.
        /// </summary>
        /// <param name="produktivPath"></param>
        /// <param name="releasePath"></param>
        public ReleaseMode(string produktivPath, string releasePath)
            : base(produktivPath, releasePath)
        {
            path = releasePath;
            // The argument order fixes the search order: the release root is preferred and the
            // productive root is the fallback.
            releaseTestMode = new ReleaseTestMode(releasePath, produktivPath);
        }

        /// <summary>
        /// Prüft, ob die abgefragte Datei vorhanden ist.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public override bool CheckFile(string filename)
        {
            // True when the file exists in either root.
            return this.releaseTestMode.CheckFile(filename);
        }

        /// <summary>
        /// Returns the release copy when one exists, else the productive copy, else null.
        /// </summary>
        public override byte[] ReadFile(string filename)
        {
            return this.releaseTestMode.ReadFile(filename);
        }

        public override byte[] ReadFile(string filename, int position)
        {
            return this.releaseTestMode.ReadFile(filename, position);
        }

        public override byte[] ReadCompressedFile(string filename)
        {
            return this.releaseTestMode.ReadCompressedFile(filename);
        }

        public override byte[] ReadCompressedFile(string filename, int position)
        {
            return this.releaseTestMode.ReadCompressedFile(filename, position);
        }

        public override Stream ReadFileStream(string filename)
        {
            return this.releaseTestMode.ReadFileStream(filename);
        }

        /// <summary>
        /// Hashes the release copy if present, otherwise the productive path.
        /// </summary>
        public override string Hashcode(string filename)
        {
            return this.releaseTestMode.Hashcode(filename);
        }

        public override bool FileExistsOnServer(string filename)
        {
            return this.releaseTestMode.FileExistsOnServer(filename);
        }
    }
}
