namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Datenspiegelungsaktion von/ins Serververzeichnis/Clientverzeichnis</summary>
    public enum ServerClientType
    {
        /// <summary>Umkopieraktion Verzeichnis auf der Fileservicestation: Zielverzeichnis</summary>
        Client = 0,
        /// <summary>Umkopieraktion Verzeichnis: auf der Fileservicestation: Quellverzeichnis</summary>
        Server = 1
    }
}
