namespace Midetec.eCLib
{
    /// <summary>
    /// Status keys of account items (KontoPosition.FK_Status), the PK_ST values of the "StatiKonto"
    /// lookup. A constant, not an enum: ZubuchenDirekt takes it as an int default.
    /// </summary>
    public static class eC_Status_Konto
    {
        /// <summary>
        /// Open, not yet invoiced (PK_ST 1004527, see AuswertungFinanzen).
        /// </summary>
        public const int offen = 1004527;
    }
}
