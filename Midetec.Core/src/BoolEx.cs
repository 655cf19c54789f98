namespace Midetec.Core
{
    /// <summary>
    /// bool-Hilfen für SP-Parameter.
    /// </summary>
    public static class BoolEx
    {
        /// <summary>
        /// "1" für true, "0" für false (Bit-Parameter).
        /// </summary>
        public static string ToBitStr(this bool value)
        {
            return value ? "1" : "0";
        }
    }
}
