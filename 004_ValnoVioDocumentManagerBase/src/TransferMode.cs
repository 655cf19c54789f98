namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Um was für einen Dokumententransfer handelt es sich?</summary>
    public enum TransferMode
    {
        /// <summary>Ein synchroner Dokumententransfer</summary>
        Synchron = 0, 
        /// <summary>Ein asynchroner Dokumententransfer</summary>
        Asynchron = 1,
        ecSynchron = Synchron,
        Synchonous = Synchron,
        ecAsynchron = Asynchron
    }
}
