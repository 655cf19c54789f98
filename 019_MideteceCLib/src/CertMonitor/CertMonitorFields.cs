/*
 * Column names of the certificate monitor tables as string constants, one static class per table
 * with its names in a nested Fields class. Each value equals its identifier. Because these are
 * const, their values are copied into every assembly that uses them, so changing a value means
 * rebuilding those callers.
 */
namespace Midetec.eCLib.CertMonitor
{
    // Column names of the certificate monitor tables (the field-name classes the typed data sets
    // generated), as the CertMonitor classes address the columns.
    public static class DstCertMonitorZuExportZuPerson_Base
    {
        public static class Fields
        {
            public const string FK_CertMonitorZuPerson = "FK_CertMonitorZuPerson";
            /// <summary>
            /// The Person table class below has its own JaNein. Each table's column is addressed
            /// through its own class, even where the names match.
            /// </summary>
            public const string JaNein = "JaNein";
        }
    }

    public static class DstCertMonitorZuExport_Base
    {
        public static class Fields
        {
            public const string AutoAssignForAllPersons = "AutoAssignForAllPersons";
            public const string Clients = "Clients";
            public const string Export = "Export";
            public const string ExportAnmerkung = "ExportAnmerkung";
            /// <summary>
            /// The Person table names its link to the monitor ID_CertMonitor, not FK_CertMonitor.
            /// The strings are used exactly as written, so each prefix must match its own table.
            /// </summary>
            public const string FK_CertMonitor = "FK_CertMonitor";
            public const string FK_ExportUser = "FK_ExportUser";
            public const string Monitoring = "Monitoring";
            public const string OverView = "OverView";
            public const string Supplier = "Supplier";
        }
    }

    public static class DstCertMonitorZuKDL_Base
    {
        public static class Fields
        {
            public const string DisplayDetails = "DisplayDetails";
            public const string Monitoring = "Monitoring";
        }
    }

    public static class DstCertMonitorZuKulturStamm_Base
    {
        public static class Fields
        {
            /// <summary>
            /// A column with the Vorgaenger suffix next to the table's PK column. The Produktstamm
            /// and Tierstamm classes repeat this same pattern.
            /// </summary>
            public const string FK_CertMonitorZuKulturStammVorgaenger = "FK_CertMonitorZuKulturStammVorgaenger";
            public const string PK_CertMonitorZuKulturStamm = "PK_CertMonitorZuKulturStamm";
        }
    }

    public static class DstCertMonitorZuPerson_Base
    {
        public static class Fields
        {
            public const string ID_CertMonitor = "ID_CertMonitor";
            public const string JaNein = "JaNein";
            public const string PK_CertMonitorZuPerson = "PK_CertMonitorZuPerson";
        }
    }

    public static class DstCertMonitorZuProduktstamm_Base
    {
        public static class Fields
        {
            public const string FK_CertMonitorZuProduktstammVorgaenger = "FK_CertMonitorZuProduktstammVorgaenger";
            public const string PK_CertMonitorZuProduktstamm = "PK_CertMonitorZuProduktstamm";
        }
    }

    public static class DstCertMonitorZuTierstamm_Base
    {
        public static class Fields
        {
            public const string FK_CertMonitorZuTierstammVorgaenger = "FK_CertMonitorZuTierstammVorgaenger";
            public const string PK_CertMonitorZuTierstamm = "PK_CertMonitorZuTierstamm";
        }
    }
}
