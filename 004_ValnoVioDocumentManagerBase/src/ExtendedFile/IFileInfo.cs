namespace ValnoVio.DocumentManagerBase.ExtendedFile
{
    using System;
    using System.IO;

    /// <summary>
    /// Abstraction over a file so that callers can work against something other than the local file
    /// system.
    /// </summary>
    public interface IFileInfo
    {
        /// <summary>Überprüft die Existens der Datei</summary>
        /// <returns>True wenn die Datei exisitiert, ansonsten false</returns>
        bool Exists();

        /// <summary>Status ob Datei schreibgeschützt ist</summary>
        bool IsReadOnly { get; }

        /// <summary>Größe der Datei</summary>
        long Length { get; }

        /// <summary>Name der Datei</summary>
        string Name { get; }

        /// <summary>Versucht die Datei mit FileMode und FileAccess zu öffnen</summary>
        /// <param name="fileMode">Öffnungsmodus</param>
        /// <param name="fileAccess">Zugriffsmodus</param>
        /// <returns>Erfolgsstatus der Dateioperation</returns>
        bool TryOpen(FileMode fileMode, FileAccess fileAccess);

        /// <summary>
        /// Opens the file and returns the stream; unlike TryOpen it reports failure by throwing
        /// rather than by returning false.
        /// </summary>
        FileStream Open(FileMode fileMode, FileAccess fileAccess);

        /// <summary>
        /// Copies the file and returns an IFileInfo for the new copy, not for the source.
        /// </summary>
        IFileInfo CopyTo(string destFileName);

        IFileInfo CopyTo(string destFileName, bool overwrite);

        void MoveTo(string destFileName);

        void Delete();

        void SetAttributes(FileAttributes fileAttributes);

        FileAttributes GetAttributes();

        /// <summary>
        /// Time at which the file was created.
        /// </summary>
        DateTime CreationTime { get; }

        /// <summary>
        /// Time at which the file was last written.
        /// </summary>
        DateTime LastWriteTime { get; }

        string Extension { get; }

        string FullName { get; }
    }
}
