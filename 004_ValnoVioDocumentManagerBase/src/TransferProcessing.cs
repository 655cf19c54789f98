namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Art Verarbeitung (Filtern)</summary>
    public enum TransferProcessing
    {
        /// <summary>Lokale Visualisierung</summary>
        Local = 0, 
        /// <summary>Globale Visualisierung</summary>
        Global = 1,
        /// <summary>Lokale Warteschlange: nacheinander</summary>
        Sequence = Local,
        /// <summary>Globale Warteschlange</summary>
        Parallel = Global
    }
}
