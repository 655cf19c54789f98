/*
 * Converts a PackageSize value into bytes, each size being its kilobyte count times 1024; for
 * example, _64kb gives 64 × 1024 = 65536.
 */
namespace ValnoVio.DocumentManagerBase
{
    public static class PackageSizeTranslator
    {
        /// <summary>
        /// gibt die Größe des Paketes in Bytes zurück
        /// </summary>
        /// <param name="packageSize"></param>
        /// <returns></returns>
        public static int Translate(PackageSize packageSize)
        {
            switch (packageSize)
            {
                case PackageSize._8kb:
                    return 8192;

                case PackageSize._16kb:
                    return 16384;

                case PackageSize._32kb:
                    return 32768;

                case PackageSize._64kb:
                    return 65536;

                case PackageSize._128kb:
                    return 131072;

                case PackageSize._256kb:
                    return 262144;

                case PackageSize._512kb:
                    return 524288;

                // Any other value, including an undefined enum value, falls back to the smallest
                // size, 8192 bytes.
                default:
                    return 8192;
            }
        }
    }
}
