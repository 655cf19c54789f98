using System;
using System.IO;

namespace Midetec.Core.IO
{
    /// <summary>
    /// FileStream, der beim Schreiben in eine temporäre Datei neben der Zieldatei schreibt und die
    /// Zieldatei erst beim erfolgreichen Dispose/Close ersetzt. Bricht das Schreiben ab (Fehler beim
    /// Schließen, kein Dispose), bleibt die Zieldatei unverändert. Zum Lesen wird die Datei direkt geöffnet.
    /// </summary>
    public class TransactionalFileStream : FileStream
    {
        private readonly string m_targetPath;
        private bool m_completed;

        public TransactionalFileStream(string path, FileMode mode, FileAccess access)
            : this(path, mode, access, FileShare.Read)
        {
        }

        public TransactionalFileStream(string path, FileMode mode, FileAccess access, FileShare share)
            : base(PrepareTempFile(path, mode, access), TempMode(mode, access), access, share)
        {
            m_targetPath = access == FileAccess.Read ? null : Path.GetFullPath(path);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_targetPath == null || m_completed)
            {
                base.Dispose(disposing);
                return;
            }

            m_completed = true;
            string tempPath = Name;
            try
            {
                base.Dispose(disposing);
            }
            catch
            {
                TryDelete(tempPath);
                throw;
            }

            // Ohne Dispose (nur Finalizer) gilt das Schreiben als abgebrochen.
            if (!disposing)
            {
                TryDelete(tempPath);
                return;
            }

            if (File.Exists(m_targetPath))
                File.Replace(tempPath, m_targetPath, null);
            else
                File.Move(tempPath, m_targetPath);
        }

        /// <summary>
        /// Prüft den Modus gegen die Zieldatei und legt die temporäre Datei an (bei Open/OpenOrCreate/Append
        /// mit dem bisherigen Inhalt). Liefert den Pfad, der tatsächlich geöffnet wird.
        /// </summary>
        private static string PrepareTempFile(string path, FileMode mode, FileAccess access)
        {
            if (access == FileAccess.Read)
                return path;

            string fullPath = Path.GetFullPath(path);
            bool exists = File.Exists(fullPath);
            if (!exists && (mode == FileMode.Open || mode == FileMode.Truncate))
                throw new FileNotFoundException("Datei nicht gefunden.", fullPath);
            if (exists && mode == FileMode.CreateNew)
                throw new IOException("Die Datei existiert bereits: " + fullPath);

            string tempPath = Path.Combine(Path.GetDirectoryName(fullPath),
                "." + Path.GetFileName(fullPath) + "." + Guid.NewGuid().ToString("N") + ".tmp");
            if (exists && (mode == FileMode.Open || mode == FileMode.OpenOrCreate || mode == FileMode.Append))
                File.Copy(fullPath, tempPath);
            else
                File.WriteAllBytes(tempPath, new byte[0]);
            return tempPath;
        }

        private static FileMode TempMode(FileMode mode, FileAccess access)
        {
            if (access == FileAccess.Read)
                return mode;
            return mode == FileMode.Append ? FileMode.Append : FileMode.Open;
        }

        private static void TryDelete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
