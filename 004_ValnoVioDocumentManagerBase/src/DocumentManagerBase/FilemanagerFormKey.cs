namespace DocumentManagerBase
{
    /// <summary>
    /// Every key has an explicit number, and the list is neither contiguous nor sorted. For
    /// example, Eingangsrechnung = 131 comes after AzAuftragSpesen = 136, and 35, 36, 49, 53, 68,
    /// 70, 83, 103, 110, 125, 126, 133, 135, 145 and 165 to 167 are unused. Check the whole list
    /// before choosing a number for a new key, and never change an existing one.
    /// </summary>
    public enum FilemanagerFormKey
    {
        /// <summary>
        /// -1 lies outside every real key, the lowest of which is 27.
        /// </summary>
        NotSet = -1,
        UNSET = NotSet,
        UndefinedForm = NotSet,
        /// <summary>
        /// The spelling HistoryResetCopyDocument (005) uses for NotSet.
        /// </summary>
        nichtSetzen = NotSet,
        /// <summary>
        /// The spelling of the quotation job for a transfer filed under no form (its comment: "== -1").
        /// </summary>
        NoExport = NotSet,
        /// <summary>
        /// As the second form of SourceSafer.FilterSystemFileArtenForWebGrid: no further form
        /// narrows the file types (FisheryOtherDocuments, FisheryOtherDocumentsSearch).
        /// </summary>
        ALLE_SYSTEMDATEIEARTEN = NotSet,
        NoIsisKey = NotSet,
        /// <summary>
        /// Stored as 0: documents filed as another invoice.
        /// </summary>
        RechnungAnderes = 0,
        Landwirt = 27,
        Default = 28,
        /// <summary>
        /// The spelling the export (PExport) uses for documents fetched without a form of their own.
        /// </summary>
        ecert = Default,
        Auftrag = 29,
        AZAbfragen = 30,
        Document = 31,
        Gesuch = 32,
        KonzertSammelAuftrag = 33,
        Person = 34,
        /// <summary>
        /// Key 34, as the NonGMO Excel import job files the imported invoice numbers ("Key für Eintrag NonGMOImport = 34").
        /// </summary>
        NonGMO = Person,

        KontrolldienstleistungLogo = 37,

        AnalyseAuftrag = 38,

        ZertifikatFiles = 39,
        Produktstamm = 40,
        Inputs = 41,

        Duengemittelstamm = 42,

        UmsatzDeklaration = 43,
        Zertauftrag = 44,

        Lieferant = 45,
        Rezepte = 46,
        Etiketten = 47,

        GesuchButton = 48,

        InputStatusHistory = 50,
        KonzertdienstleistungZuKunde = 51,

        Fundraising = 52,

        DocumentAdditionalPdf = 54,

        ExpressService = 55,
        InspectionService = 56,

        Leitfaden = 57,
        Checkliste = 58,

        ChecklisteAbweichung = 59,
        ChecklisteAbweichungMassnahme = 60,
        Adresse = 61,
        AbweichungenMassnahmen = 62,

        Sanktionsschreiben = 63,
        /// <summary>
        /// AbweichungenMassnahmen (62), spelled with "ss", and the members spelled with "ß" are
        /// distinct identifiers, so search for both spellings.
        /// </summary>
        AbweichungenMaßnahmenErfuellungsmethode = 64,
        Stellenbeschreibung = 65,
        WarenbegleitzertifikatRechnung = 66,
        WarenbegleitzertifikatLieferschein = 67,
        Zertifikat = 69,

        KontrolleCheckliste = 71,
        KontrolleChecklistLeitfaden = 72,
        Postausgang = 73,
        Posteingang = 74,
        Telefonnotiz = 75,
        Fehlerbericht = 76,
        Etikettendruck = 77,
        Rechnung = 78,
        Warenbegleitzertifikate = 79,
        VignettenDruck = 80,
        Arbeitszeit = 81,
        Arbeitszeitschnellerfassung = 82,
        Landwirtsuche = 84,
        Notizen = 85,
        BetriebsmittelProdukt = 86,
        CO2Article = 87,
        CO2InputToProcess = 88,
        CO2TransportToOutputProcessToProcess = 89,
        CO2OutputToProcess = 90,

        FisheryAssessment = 91,                             //Name FAME-Archiv
        FisheryAssessmentDocuments = 92,                    //Name Documents- FAME-Archiv
        FisheryAssessmentDocumentSet = FisheryAssessmentDocuments,
        FisheryAssessmentOtherDocument = 93,                //Name OtherDocuments - FAME-Archiv
        OtherDocumentsKey = FisheryAssessmentOtherDocument,

        ZertifikateBlank = 94,
        TrainerDokumente = 95,
        Courseware = 96,
        Managementsystem = 97,
        Pruefungsaufsicht = 98,
        Infrastruktur = 99,

        ZertAntragKDLDokument = 100,
        QS_Zertifikate = 101,

        Verantwortlichkeiten = 102,

        CFHSubmission = 104,
        CFHStakeholderNotification = 105,
        OSPFiles = 106,
        PersonWeb = 107,

        CFHKonZertStatus = 108,
        AdHocSubmissions = 109,     // com_DOCUMENT.pk = sap_documentnummer | documentname = webDescription (FMDoc)
        AssessmentProcess = 111,    // com_DOCUMENT.pk = sap_documentnummer | documentname = context AssessmentProcess

        CertificateHolder = 112,    // com_DOCUMENT.pk = UnqiueID | documentname = context CertificateHolder
        Postbuch = 113,

        QMHandbuchVorlage = 114,
        QMHandbuchDokument = 115,
        /// <summary>
        /// The spellings of the QM handbook classes (QMHandbuch, Stellenbeschreibung): documents of
        /// the handbook and its quality documents are filed as QMHandbuchDokument, the templates of
        /// all of them (system file art QualitätsdokumentVorlage) as QMHandbuchVorlage.
        /// </summary>
        QMHandbuch = QMHandbuchDokument,
        QMHandbuchQDoc = QMHandbuchDokument,
        QMHandbuchQDocVorlage = QMHandbuchVorlage,
        StellenbeschreibungVorlage = QMHandbuchVorlage,
        QM_HandbuchEdit = QMHandbuchVorlage,
        Kontrolleinteilung = 116,
        BetriebsmittelReport = 117,
        Betriebssuche = 118,
        QMHandbuchHilfsmittel = 119,
        /// <summary>
        /// The spelling of QMHandbuchHilfsmittel for the label documents of an aid.
        /// </summary>
        QM_HandbuchHMEtikett = QMHandbuchHilfsmittel,
        MSCDeviationValidation = 120,
        PersonLogo = 121,
        CoCAudits = 122,
        CoCCertificates = 123,
        FisheryFiles = 124,
        VerarbeitungsproduktIngredients = 127,
        Kontrollstatus = 128,
        FeedbackMail = 129,
        TransactionCertificate = 130,
        Scope = 132,
        Help = 134,
        AzAuftragSpesen = 136,

        Eingangsrechnung = 131,
        AuditProject = 137,
        PersonWebCheckTemplate = 138,
        PersonWebLieferantenManagementCheckTemplate = 139,

        SOP = 140,
        BrandMasterdata = 141,

        Getreidetransaktion = 142,
        ImportProduct = 143,
        Quotation = 144,
        DataServices = 146,
        QuotationOrder = 147,
        TextTemplate = 148,

        CerealTransactionImport = 149,
        CerealTransactionMill = 150,
        CerealTransactionMixedFeed = 151,
        CerealTransactionCollectingPoint = 152,
        CoCTransfer = 153,
        RechnungSammelliste = 154,
        KonCheckZuPersonZuLieferant = 155,

        NutriEinstalldaten = 156,
        NutriAuslauftagebuch = 157,
        NutriPflanzenschutzmittel = 158,
        NutriArzneimittel = 159,
        NutriStaelle = 160,
        NutriFuttermittel = 161,
        NutriFeldstuecke = 162,
        NutriBehandlung = 163,
        Rechnungsdokumente = 164,
        AbweichungenMaßnahmenRootCauseAnalysis = 168,
        AbweichungenMaßnahmenExtendAnalysis = 169,
        AbweichungenMaßnahmenImplementationCheck = 170,
        NutriEi = 171,
        GenericFiles = 172,
        /// <summary>
        /// The spelling of the SharePoint import job for the documents it copies in: files of no form of their own.
        /// </summary>
        SharePointImport = GenericFiles,
        NutriSchlag = 173,
        /// <summary>
        /// 174 to 179: keys the eCLib callers name (FisheryAssessmentDocument, FisheryOtherDocumentsSearch,
        /// KonZertDienstleistung) without showing their numbers; check against the database.
        /// </summary>
        PreviousMidetec = 174,
        NationaleSenatsvorlage = 175,
        FormKDL = 176,
        FormKDLMonitor = 177,
        FormKontrolle = 178,
        KonzertdienstleistungAuditPlanReport = 179,
        /// <summary>
        /// Names the guideline copy (LeitFaden) and the recipe copy (VerarbeitungsproduktRezepturen,
        /// which sets the key 46 beside it) use for the keys above.
        /// </summary>
        Checklist = Checkliste,
        ChecklistCorrectiveAction = ChecklisteAbweichungMassnahme,
        VerarbeitungsproduktRezepturen = Rezepte,
        /// <summary>
        /// The code shows no number for these keys (PersonSuche, VorlagenFile, Mitarbeiter); they
        /// take the next free ones after 174-179 (180-186).
        /// </summary>
        KonzertTabMittellung = 180,
        PersonWizard = 181,
        SDPruefungsaufträge = 182,
        Fristen = 183,
        MitarbeiterUebersicht = 184,
        WebSerienDokVorlagenListe = 185,
        /// <summary>
        /// The automated turnover-declaration export (FileDownLoadMail); no number in the code either.
        /// </summary>
        FileDownLoadMail = 186,
        /// <summary>
        /// The numbering jumps here to a separate range, and 3151497 to 3151499 are unused.
        /// </summary>
        AbweichungenMaßnahmenMaßnahme = 3151496,

        AbweichungenMaßnahmenMaßnahmeBeschreibung = 3151500,

        Auditplan = 3151501,

        // Spellings the eCLib callers use for keys above (same value).
        NOTSET = NotSet,
        None = NotSet,
        Unknown = NotSet,
        TakeoverCertifiacteHolder = CertificateHolder,
        filemanagerFormKeyVerarbeitungsprodukteZuLabels = Etiketten,
        /// <summary>
        /// Document forms of the certification objects (ZertObjektInfo.GetSysFileArt): trainer,
        /// courseware, management system, exam supervision, infrastructure.
        /// </summary>
        CORE_TrainerUnterlagen = TrainerDokumente,
        CORE_TrainingsMaterialien = Courseware,
        CORE_ErsatzunterlagenMS = Managementsystem,
        CORE_PruefungAufsicht = Pruefungsaufsicht,
        CORE_Infrastruktur = Infrastruktur
    }
}
