/*
 * Declares the library's shared enumerations. Many members carry fixed, non-sequential numbers, so
 * each member is defined by its explicit value, not its position, and members can be reordered
 * without changing any value. Enums with no zero member, such as AktStandortArten, Personenart or
 * PostPrioritaet, have a default value that matches no name, so an unassigned field of such a type
 * holds no named member.
 */
namespace Midetec.eCLib
{
    public enum AktStandortArten
    {
        Person = 3042523,
        Gruppe = 3042524,
        Standard = 3042525
    }

    /// <summary>
    /// Member names are lower case; standard is zero and therefore the default.
    /// </summary>
    public enum AlternvativeMode
    {
        standard = 0,
        alternative = 1
    }

    /// <summary>
    /// After None, the values 1 to 13 run without gaps, then RabattArtikelMitPreisStaffel jumps to
    /// 21, so code must not treat the values as a contiguous range.
    /// </summary>
    public enum BerechnungsArtenArtikel
    {
        None = 0,
        Zeit = 1,
        Tierstamm = 2,
        Kulturen = 3,
        ErtragsmengeTiere = 4,
        ErtragsmengeKulturen = 5,
        Spesen = 6,
        LohnverarbeiterArtikel = 7,
        AlmArtikel = 8,
        SanktionenUndFristen = 9,
        Meldungsservice = 10,
        Lizenzgebühr = 11,
        RabattArtikel = 12,
        Lizenznehmer = 13,
        RabattArtikelMitPreisStaffel = 21
    }

    /// <summary>
    /// Edit is 2 and Read is 0 with nothing at 1, so default(CheckOutArt) is Read and a cast of 1
    /// gives an unnamed value.
    /// </summary>
    public enum CheckOutArt
    {
        Edit = 2,
        Read = 0
    }

    public enum DatenKontextEnum
    {
        Filemanager = 3084922,
        Memos = 3146765
    }

    /// <summary>
    /// Only Weight is declared, at 2; the values 0 and 1 have no names here.
    /// </summary>
    public enum EinheitArt
    {
        Weight = 2
    }

    /// <summary>
    /// None (0) is distinct from OK; the codes from OK to Unknown are consecutive.
    /// </summary>
    public enum FileDatenImportErrorCodes
    {
        None = 0,
        OK = 3051481,
        DatatypeMissmatch = 3051482,
        ColumnRequired = 3051483,
        NullNotAllowed = 3051484,
        ValidationError = 3051485,
        FileNotFound = 3051486,
        Unknown = 3051487
    }

    /// <summary>
    /// NotSet is zero, so an unassigned field of this type reads as NotSet.
    /// </summary>
    public enum FileImportType
    {
        NotSet = 0,
        FenleVex = 3051445,
        SELRORELQuickbooks = 3052726,
        PPP = 3093689
    }

    /// <summary>
    /// Values 0 to 4 without gaps; EingeCheckt is zero and therefore the default.
    /// </summary>
    public enum FileStatus
    {
        EingeCheckt = 0,
        LocalAdded = 1,
        ExklusivAusgecheckt = 2,
        InBearbeitungVonFremdUser = 3,
        ExklusivAusgechecktOffline = 4
    }

    /// <summary>
    /// ClearDataSet is zero and therefore the default when none is given.
    /// </summary>
    public enum GetTableEnum
    {
        ClearDataSet = 0,
        ClearTable = 1,
        MergeTable = 2
    }

    /// <summary>
    /// smtp is zero and therefore the default.
    /// </summary>
    public enum MailTypeEnum
    {
        smtp = 0,
        outlook = 1,
        office365 = 2
    }

    public enum Personenart
    {
        Person = 3060898,
        Kontaktperson = 3059593,
        Firma = 3059594
    }

    /// <summary>
    /// Values rise from Deny 0 to Owner 3, so relational operators on them follow that order.
    /// </summary>
    public enum PostAccessMode
    {
        Deny = 0,
        Read = 1,
        Write = 2,
        Owner = 3
    }

    public enum PostPrioritaet
    {
        High = 50660,
        Normal = 50662,
        Low = 50664
    }

    /// <summary>
    /// Byte-backed, so any value lies between 0 and 255; Person is the only named one.
    /// </summary>
    public enum PosteintragRecipientObjekt : byte
    {
        Person = 0
    }

    /// <summary>
    /// Byte-backed. An and To both equal 0, so Enum.ToString of that value may return either name,
    /// and parsing either name gives 0.
    /// </summary>
    public enum PosteintragRecipientTyp : byte
    {
        An = 0,
        /// <summary>The English name callers use for An.</summary>
        To = An,
        Cc = 1,
        Bcc = 2,
        Link = 3
    }

    /// <summary>
    /// Object type of a recipient of a turnover-declaration rule (UmsatzDeklarationAutomation
    /// stores it in ObjektTyp). The code sets only Kategorie and shows no number for it.
    /// </summary>
    public enum VerantwortlichkeitObjektTyp
    {
        Kategorie = 0
    }

    /// <summary>
    /// Index of each choice in the flag array of Voraudits.letzteKontrolleDnieWasAusgewaehltSindUebernehmen,
    /// in the order setVorauditFlags takes them.
    /// </summary>
    public enum VorauditCheckBox
    {
        /// <summary>
        /// Indices run from 0 to 11 without gaps, so a flag array of length 12 covers every member.
        /// </summary>
        KontrollErgebnis = 0,
        AnmerkungKontrollPunkt = 1,
        AnmerkungKontrollPunkt2 = 2,
        Massnahmen = 3,
        AbweichungText = 4,
        MassnahmenText = 5,
        AnmerkungZuMassnahme = 6,
        SanktionUndFrist = 7,
        Betraege = 8,
        MultiplierItems = 9,
        ResponsiblePerson = 10,
        ContactPerson = 11
    }

    /// <summary>
    /// Row action of the web selection list (WebAuswahlListe compares the "Action" column with
    /// it). The code uses only New and shows no number for it.
    /// </summary>
    public enum CertMonitorDALMode
    {
        /// <summary>
        /// New is 1, so default(CertMonitorDALMode), which is 0, does not equal New.
        /// </summary>
        New = 1
    }

    public enum PosteintragTyp
    {
        Mail = 50677,
        Post = 50679,
        Fax = 50681,
        TelefonNotiz = 3022658,
        Postsammelausgang = 3068131
    }

    /// <summary>
    /// None is zero; NotSent, ReadyToSend and Sent are the consecutive values 792 to 794.
    /// </summary>
    public enum Poststatus
    {
        None = 0,
        NotSent = 792,
        ReadyToSend = 793,
        Sent = 794
    }

    public enum ProduktStammArten
    {
        Tiere = 3019447,
        Kulturen = 3019449,
        Produkte = 3019451
    }

    /// <summary>
    /// Starts at 1, so the default 0 matches none of the three results.
    /// </summary>
    public enum ScanStatus
    {
        OK = 1,
        NichtGefunden = 2,
        SchonVorhanden = 3
    }

    /// <summary>
    /// Default is zero, so an unassigned field reads as Default.
    /// </summary>
    public enum SubCategory
    {
        Default = 0,
        Invoice = 1
    }

    /// <summary>
    /// NotSet is zero. Declaration order is not numeric order: Pruefungsaufsicht 3080793 follows
    /// Infrastruktur 3080795, and QsZertifikate 3075088 follows CocTransfer 3131515, so sort by
    /// value when an ordered list is needed.
    /// </summary>
    public enum SystemFileArtEnum
    {
        NotSet = 0,
        sonstiges = 349,
        Rechnung = 350,
        Gutschrift = 351,
        Plan = 361,
        allgemein = 368,
        Rezept = 442,
        Kontrolldienstleistungsdokument = 444,
        VorlageLeitfaden = 446,
        DokumentLeitfaden = 447,
        VorlageCheckliste = 448,
        DokumentCheckliste = 449,
        Kontrollvertrag = 475,
        WordVorlagen = 520,
        Serienbrief = 536,
        Kontrollworkflow = 53085,
        Etiketten = 53240,
        Sanktionsschreiben = 201323,
        Zertifikat = 201456,
        Inspektionsbericht = 201458,
        EvaluierungsProtokoll = 201460,
        Brief = 201462,
        Grafik = 1000147,
        Posteingang = 1004512,
        Postausgang = 1027668,
        Nachricht = 1500577,
        Telefonnotiz = 1500578,
        Arbeitszeit = 1710036,
        Leitfaden = 1710042,
        Landwirtsuche = 3016374,
        Person = 3017113,
        Postbuch = 3017359,
        Kontrolleinteilung = 3017815,
        Arbeitszeitschnellerfassung = 3018364,
        Etikettendruck = 3018719,
        Warenbegleitzertifikate = 3018773,
        WBZ_Rechnung = 3018801,
        WBZ_Lieferschein = 3018803,
        GPS = 3019068,
        Notizen = 3019793,
        DokumentMassnahmen = 3024813,
        Vorlage_Massnahmen = 3024818,
        Leitfadenreihung = 3025822,
        VignettenDruck = 3026390,
        Gesuche = 3026856,
        Images = 3027224,
        Brand_pack = 3027231,
        Multisite_Certificate = 3029100,
        Produkte_allgemein = 3029169,
        Mulitsite_general = 3029202,
        Public_Summeries = 3029490,
        Riskregister = 3029491,
        Risk_assessment = 3029492,
        Express_Service = 3029648,
        Merkblatt = 3032386,
        /// <summary>
        /// A separate member with the next value after Merkblatt, not an alias of it.
        /// </summary>
        Merkblatt_ = 3032387,
        Artwork = 3033790,
        AbweichungenMassnahmen = 3034563,
        Stellenbeschreibungen = 3036029,
        PersonLogo = 3038463,
        Qualitätsdokument = 3039118,
        Hilfsmittel = 3039119,
        QualitätsdokumentVorlage = 3041563,
        Kontrolle = 3042511,
        Auftrag = 3043173,
        Analyseworkflow = 3044757,
        Produktstammbaum = 3046036,
        Umsatzdeklaration = 3048326,
        Abweichungen_und_Massnahmen_Erfuellungsmethode = 3049815,
        BetriebsmittelProdukt = 3050137,
        BetriebsmittelReport = 3051423,
        Betriebssuche = 3051488,
        Inputs = 3060978,
        TrainerDokumente = 3061368,
        Courseware = 3061369,
        ZertAntragDokument = 3062101,
        ZertAntragKDLDokument = 3062102,
        ManagementSystem = 3062943,
        Infrastruktur = 3080795,
        Pruefungsaufsicht = 3080793,
        Fundraising = 3068550,
        AZAbfrage = 3066398,
        Download_form_contact_person = 3074259,
        Certificate_logo = 3073119,
        Eingangsrechnung = 3097253,
        Hilfe = 3100217,
        SELRORELFlyer = 3100270,
        SELRORELFlyer_WTF_Doppelt = 3100277,
        AzAuftragSpesen = 3101315,
        AssessmentTimeline = 3110200,
        ProcessingUnit = 3111679,
        ListOfMiners = 3111680,
        QuotationReportTemplate = 3120578,
        CocTransfer = 3131515,
        QsZertifikate = 3075088,
        Auditplan = 3154129,
        MikrobiologischesZertifikat = 3156996,
        Dioxinzertifikat = 3156997,
        Chargendokument = 3156998
    }

    public enum TelefonNotizArt
    {
        Eingang = 1004521,
        Gesprächsnotiz = 1004522,
        Ausgang = 1004523
    }

    /// <summary>
    /// None is zero and therefore the default.
    /// </summary>
    public enum TestMode
    {
        None = 0,
        UnitTest = 1,
        IntegrationTest = 2
    }

    /// <summary>
    /// Values 0 to 15 without gaps; each offline variant has its own value, from 11 to 13.
    /// </summary>
    public enum TransferArt
    {
        Einchecken = 0,
        AuscheckenEdit = 1,
        AuscheckenRead = 2,
        LetzteVersionAbrufenRead = 3,
        LetzteVersionAbrufenWrite = 4,
        RueckgaengigAuschecken = 5,
        LokaleVersionloeschen = 6,
        Eigenschaften = 7,
        Versionsvergleich = 8,
        Loeschen = 9,
        Drucken = 10,
        AuscheckenEditOffline = 11,
        AuscheckenReadOffline = 12,
        EincheckenOffline = 13,
        Kopieren = 14,
        Zuruecksetzen = 15
    }

    /// <summary>
    /// AllowEdit and AllFields both equal 0, so Enum.ToString of 0 may return either name.
    /// </summary>
    public enum UmsatzdeklarationEdit
    {
        AllowEdit = 0,
        /// <summary>
        /// The spelling the licence-fee calculation uses for AllowEdit: every field may change.
        /// </summary>
        AllFields = AllowEdit,
        ReadOnly = 1,
        OnlySelectedFields = 2
    }

    public enum ValidationObjectType
    {
        General = 0,
        PersonSubForm = 1
    }

    /// <summary>
    /// Starts at 1; the value 0 names no validator type.
    /// </summary>
    public enum ValidationTypes
    {
        DatabaseValidator = 1,
        DataColumnRequiredValidator = 2
    }

    public enum Verrechnungsstatus
    {
        Offen = 3070577,
        PruefungVonVerrechnung = 3068363
    }
}
