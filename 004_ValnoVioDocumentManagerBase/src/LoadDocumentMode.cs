namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Soll beim Herunterladen  eines Dokuments bzw. dessen Inhaltes auch die alten Versionen berücksichtigt werden?</summary>
    public enum LoadDocumentMode
    {
        /// <summary>Standard-Herunterladen</summary>
        Standard = 0,
        /// <summary>Alle Dokumentenversionen</summary>
        History = 1,
        Document = Standard
    }
}
