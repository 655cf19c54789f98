namespace Midetec.eCLib.SupplierManagement
{
    /// <summary>
    /// Lookup keys the supply-chain transactions set as defaults.
    /// </summary>
    public static class BBEnum
    {
        /// <summary>
        /// Weight units (FK_WeightUnit); Transaction gives its lines 8 for kg as well.
        /// </summary>
        public enum Weight
        {
            Kilogramm = 8
        }
    }
}
