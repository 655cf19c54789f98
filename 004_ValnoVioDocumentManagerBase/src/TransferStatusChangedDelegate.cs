namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Delegate, der bei einer Statusänderung des Transfers ausgelöst wird.</summary>
    /// <param name="transferStatus">Der neue Status</param>
    /// <param name="transferItem">TransferItem</param>
    public delegate void TransferStatusChangedDelegate(TransferStatus transferStatus, TransferItem transferItem);

    /// <summary>Funktion die bei einem zu transferierenden Package "lauert"</summary>
    public delegate void PackageTransferDelegate(TransferItem transferItem);

    /// <summary>
    /// Raised for a transfer of the given kind. TransferArt is a flags enum, so the handler may
    /// receive a combination of bits and should test with a mask rather than compare for equality.
    /// </summary>
    public delegate void TransferDelegate(TransferArt transferArt, TransferItem transferItem);
}
