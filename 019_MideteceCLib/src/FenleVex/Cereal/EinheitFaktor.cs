namespace Midetec.eCLib.FenleVex.Cereal
{
    /// <summary>
    /// Keys of the unit table EinheitFaktor (loaded into the metadata by CerealTransactionMixedFeed).
    /// </summary>
    public enum EinheitFaktor
    {
        /// <summary>Kilogram (the weight unit 25 the ARM sales also default to).</summary>
        Kg = 25
    }
}
