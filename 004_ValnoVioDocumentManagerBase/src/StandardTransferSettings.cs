using System.Collections.Generic;

namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// Standard-Transfer-Einstellungen
    /// </summary>
    public static class StandardTransferSettings
    {
        private static TransferMode standardTransferMode;
        private static PackageAttitude standardPackageAttitude;
        private static long standardCompressionMinFileSize;
        private static List<string> standardNotCompressionContentTypes;
        private static CompressionMode standardCompressionMode;

        /// <summary>
        /// Standard-Übertragungsmodus,
        /// als Standard wird synchron verwendet
        /// </summary>
        public static TransferMode StandardTransferMode
        {
            get
            {
                return standardTransferMode;
            }

            set
            {
                standardTransferMode = value;
            }
        }

        /// <summary>
        /// Standard-Paketierverhalten, Paketgröße für die Übertragung,
        /// der Standardwert ist 64 KBytes
        /// </summary>
        public static PackageAttitude StandardPackageAttitude
        {
            get
            {
                return standardPackageAttitude;
            }

            set
            {
                standardPackageAttitude = value;
            }
        }

        /// <summary>
        /// ab welcher Dateigröße wird die Datei komprimiert, bei geringerer Dateigröße,
        /// wird die Datei ungepackt transferiert
        /// </summary>
        public static long StandardCompressionMinFileSize
        {
            get
            {
                return standardCompressionMinFileSize;
            }

            set
            {
                standardCompressionMinFileSize = value;
            }
        }

        /// <summary>
        /// Liste der standardmässigen nicht zu komprimierenden Filetypen
        /// </summary>
        public static List<string> StandardNotCompressionContentTypes
        {
            get
            {
                return standardNotCompressionContentTypes;
            }

            set
            {
                standardNotCompressionContentTypes = value;
            }
        }

        /// <summary>
        /// Standard-Kompressionsmodus für die Transferkompression.
        /// Intelligent: normal bis Dateigröße > 
        /// StandardCompressionMinFileSize, keine
        /// Kompression für die Dokumententypen, die in der Liste 
        /// der nicht zu komprimierenden ContentTypes stehenS
        /// </summary>
        public static CompressionMode StandardCompressionMode
        {
            get
            {
                return standardCompressionMode;
            }

            set
            {
                standardCompressionMode = value;
            }
        }

        /// <summary>
        /// Process-wide defaults shared by every caller. The getter returns the same list instance,
        /// so changes to it affect all users.
        /// </summary>
        static StandardTransferSettings()
        {
            standardTransferMode = TransferMode.Synchron;
            standardPackageAttitude = new PackageAttitude();
            // long.MaxValue means no file ever reaches the minimum size, so size-based compression
            // never applies by default.
            standardCompressionMinFileSize = long.MaxValue;
            // Content types are stored without a dot and in lower case.
            standardNotCompressionContentTypes = new List<string>(new string[] { "pdf", "jpg", "png" });
            // Compression is off by default, whatever the other compression settings say.
            standardCompressionMode = CompressionMode.None;
        }
    }
}
