namespace ValnoVio.DocumentManagerBase
{
    using System.IO;

    /// <summary>Schnittstelle zur benutzerspezifischen Verschlüsselung eines Streams (endet an der Zieldatei)</summary>
    public interface IStreamAccess
    {
        /// <summary>Methode kann überschrieben werden um auf dem Stream vor dem schreiben in die verschlüsselische Datei einen Zugriff zu ermöglichen</summary>
        /// <param name="stream">Der Datenstrom für den Zugriff</param>
        void Access(ref Stream stream, Document document);
    }
}
