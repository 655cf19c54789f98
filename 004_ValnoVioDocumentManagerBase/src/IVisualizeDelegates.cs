namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Delegate zur Visualisierung: Es wurde ein Package gesendet oder empfangen und ist über das TransferItem zugreifbar.</summary>
    /// <param name="packageAttitude">Ensteht erst bei der Kommunikation (Kann Lowlevel Exceptions enthalten).</param>
    /// <param name="transferItem">Diese Daten werden im Schneeballprinzip erhöht.</param>
    public delegate void PackageTransfered(PackageAttitude packageAttitude, TransferItem transferItem);

    /// <summary>Delegate zur Visualisierung: Es soll aber NACH dem angegebenen Schritt ausgeführt werden.</summary>
    /// <param name="action">Ein 32-Bit-Zahl, der einen speziellen Schritt im TransferArt-Ablauf bezeichnet.</param>
    /// <param name="transferItem">Im Schneeballprinzip angereicherte Transfer-Informationen.</param>
    public delegate void PostActionDelegate(Action action, TransferItem transferItem);

    /// <summary>Delegate zur Visualisierung: Eine PostAction wurde ausgeführt.</summary>
    /// <param name="action">Ein 32-Bit-Zahl, der einen speziellen Schritt im TransferArt-Ablauf bezeichnet.</param>
    /// <param name="transferItem">Im Schneeballprinzip angereicherte Transfer-Informationen.</param>
    public delegate void PostActionExecuted(Action action, TransferItem transferItem);

    /// <summary>Delegate zur Visualisierung: Teilinformation des Transfers wird erweitert (z.B. Position im Transfer)</summary>
    /// <param name="packageAttitude">Ensteht erst bei der Kommunikation (Kann Lowlevel Exceptions enthalten).</param>
    public delegate void TransferPositionChanged(PackageAttitude packageAttitude);
}
