namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Package und Blockmodus des Transfer</summary>
    public enum PackageMode
    {
        /// <summary>Nicht blockweise und transferweise (Größe wird auf der Station bestimmt).</summary>
        None = 0,
        /// <summary>Blockweise und transferweise (Größe wird auf der Station bestimmt).</summary>
        Block = 1,
        NoPackage = None,
        Blocksize = Block
    }
}
