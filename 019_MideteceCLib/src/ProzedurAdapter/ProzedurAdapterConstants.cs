/*
 * Holds three enums of fixed integer keys for the procedure adapter: module, variant (Auspraegung)
 * and category. Every member has an explicit number, so casting a member to int yields exactly
 * that number. Renaming a member keeps its number, but changing a number changes every value that
 * code casts or compares. The same name can carry different numbers in different enums.
 */
using Midetec.eCLib.ProzedurAdapter;

namespace Midetec.eCLib.ProzedurAdapter {
    /// <summary>
    /// No member here is 0, so a default or unset field of this type holds 0, which matches no
    /// name, and Enum.IsDefined returns false for it.
    /// </summary>
    public enum ProzedurAdapterModul { 
        FristenManagement = 3082888,
        SourceSafer = 3083759,
        Infoportal = 3083932,
        Kontrolleinteilung = 3085334,
        Korrespondenz = 3089979,
        PersonenSuche = 3095192,
        VerknuepfungZuPerson = 3097034,
        WSLogging = 3101028,
        AuditProject = 3102581,
        SCM = 3103092,
        Produkte = 3116528,
        KonZertDienstleistungZuKunde = 3116711,
        Zertifizierung = 3121413,
        Zertifikatssuche = 3126184

    };
    public enum ProzedurAdapterAuspraegung { 
        Standard = 3082892,
        Minimal = 3082893,
        Extended = 3082894,
        Kunde = 3082895,
        FristenManagementVerknuepfungZuPerson = 3083867,
        OhneVerantw = 3083868,
        OhneVerantwMitSaison = 3083869,
        VerrKonto = 3084902,
        VerrKontrolle = 3084903,
        VerrImport = 3084904,
    }

    /// <summary>
    /// Members are not in numeric order: KorrespondenzLink 3116713 stands before Zertifizierung
    /// 3083934, so sorting by value differs from declaration order.
    /// </summary>
    public enum ProzedurAdapterKategorie
    {
        InfoPortal = 3082889,
        Person = 3082890,
        WorkFlow = 3082891,
        Historisch = 3082896,
        KontrollStatus = 3082897,
        WorkflowKunde = 3083400,
        Kontrolle = 3083933,
        KorrespondenzLink = 3116713,
        /// <summary>
        /// ProzedurAdapterModul.Zertifizierung is 3121413, so casting that module member to this
        /// enum gives 3121413, which names no category.
        /// </summary>
        Zertifizierung = 3083934,
        Verrechnung = 3084813,
        FileManager = 3083760,
        Auftragssuche = 3085335,
        Kundensuche = 3085337,
        Posteingang = 3089980,
        Postausgang = 3089981,
        Telefonnotiz = 3093728,
        PersonenSuche = 3095193,
        VerknuepfungZuPerson = 3097035,

        WSLogging = 3101027,
        AuditProject = 3102580,
        FristManagementAuditProject = 3102898,
        DashboardPortalOTCO = 3108516,
        SCMBetriebssuche = 3103093,
        SCMListe = 3120019,
        SCMProfileCertDetails = 3120112,
        CertificationDenormReorg = 3119436,
        SCMPersonensuche = 3111462,
        ARM_Purchase_Search = 3124937,
        ARM_Sale_Search = 3124938,
        BackOffice = 3111678,

        ZertifizierungWFFreigabe = 3112856,
        ZertifizierungWFVerrechnung = 3112857,
        ZertifizierungWFZertifikatserstellung = 3112858,
        PersonSearchWeb = 3114784,
        FacilityZuPerson = 3122497,
        MSCSupplierSearch = 3124933,

        VerarbeitungsproduktSuche = 3116529,
        DienstleistungSuche = 3116712,

        ImportProductSearch = 3117693,

        Zertifikat = 3121414,
        Zertifikatssuche = 3126185
    }
}
