/*
 * Loads language-specific text tables through md.GetLanguage and looks up their texts by the name
 * of an enum member. It also wraps WinForms MessageBox calls so that the message and caption come
 * from those tables. Refresh fills the status, error and offline-error tables together under a
 * lock on md, and the lookups read those cached tables afterwards. StatusText tolerates a missing
 * table or key by falling back to a substitute string. ErrorText and ErrorOffline have no null
 * check, so Refresh must have run first. ObjektText skips the cache and loads its table on each
 * call.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Midetec.eCMessages
{
    /// <summary>
    /// ecert statuszeilentexte
    /// </summary>
    public class StatusTexte
    {
        /// <summary>
        /// Status text table, keyed by StatusMessages member names; it stays null until Refresh
        /// runs, and IsInitialized reports on that.
        /// </summary>
        private static DataTable _dtStatusTexte;
        /// <summary>
        /// Error text table read by ErrorText, keyed by ErrorMessages member names; it stays null
        /// until Refresh runs.
        /// </summary>
        private static DataTable _dtErrorTexte;
        /// <summary>
        /// Offline error text table read by ErrorOffline, keyed by ErrorOffline member names; it
        /// stays null until Refresh runs.
        /// </summary>
        private static DataTable _dtErrorOffline;
        /// <summary>
        /// Single shared data access instance used for every table load; it is also the lock object
        /// that StatusText and Refresh synchronize on.
        /// </summary>
        private static Midetec.eCDal.MetaDaten md = new Midetec.eCDal.MetaDaten(false);

        /// <summary>
        /// Checks only the status table, because Refresh assigns all three tables in the same
        /// locked block.
        /// </summary>
        public static bool IsInitialized()
        {
            // False before the first Refresh, so callers can tell that lookups would still return
            // fallback strings.
            return _dtStatusTexte != null;
        }

        /// <summary>
        /// get the text of the status text  
        /// </summary>
        /// <param name="m">status message</param>
        public static string StatusText(StatusMessages m)
        {
            // The enum member's name is the lookup key, so StatusMessages.AppName searches for the
            // row "AppName".
            string sMesssage;
            // On a miss the out value holds only the key, so this overload builds a visible error
            // text instead. For example, a missing AppName gives "Error: StatusText 'AppName' not
            // found!".
            if (StatusText(m.ToString(), out sMesssage))
                return sMesssage;
            else
                return "Error: StatusText '" + m + "' not found!";
        }

        /// <summary>
        /// Returns true with the stored text when a row matches. Otherwise it returns false and
        /// sets found to the key itself. That fallback also covers calls before Refresh, when the
        /// table is still null.
        /// </summary>
        public static bool StatusText(string message, out string found)
        {
            if (_dtStatusTexte != null)
            {
                // Taking the lock on md means the row search does not overlap with Refresh, which
                // runs under the same lock.
                lock (md)
                {
                    // Rows.Find searches the table's primary key, so the table from GetLanguage
                    // must have one whose values are the enum names.
                    DataRow r = _dtStatusTexte.Rows.Find(message);
                    if (r != null)
                    {
                        // Only status texts turn the stored "<BR>" marker into line breaks. For
                        // example, "Line one<BR>Line two" becomes two lines, while ErrorText and
                        // ErrorOffline return their text unchanged.
                        found = r["Text"].ToString().Replace("<BR>", Environment.NewLine);
                        return true;
                    }
                }
            }
            // The key is handed back as the text, so a caller that ignores the result still has
            // something to show.
            found = message;
            return false;
        }

        /// <summary>
        /// Same lookup as the single-argument overload, but the caller chooses the text returned on
        /// a miss or before Refresh.
        /// </summary>
        public static string StatusText(StatusMessages m, string alternativeText)
        {
            string sMesssage;
            if (StatusText(m.ToString(), out sMesssage))
                return sMesssage;
            else
                return alternativeText;
        }

        /// <summary>
        /// get the text of the error 
        /// </summary>
        /// <param name="m">the comment if there is an error</param>
        public static string ErrorText(ErrorMessages m)
        {
            //read errors from memory
            string sKey = m.ToString();
            // The lookup runs without a null check or lock, so Refresh must have loaded the table
            // first. For example, ErrorMessages.TimeOut searches for the key "TimeOut".
            DataRow r = _dtErrorTexte.Rows.Find(sKey);
            if (r != null)
                return r["Text"].ToString();
            else
                return "Error: Error not found!";
        }

        /// <summary>
        /// get the text of the offlineerrors
        /// </summary>
        /// <param name="m">the comment if there is an error</param>
        public static string ErrorOffline(ErrorOffline m)
        {
            //read errors from memory
            string sKey = m.ToString();
            // Same pattern as ErrorText, against the offline table. For example,
            // ErrorOffline.SynchOK searches for the key "SynchOK", and the table must already be
            // loaded by Refresh.
            DataRow r = _dtErrorOffline.Rows.Find(sKey);
            if (r != null)
                return r["Text"].ToString();
            else
                return "Error: Error not found!";
        }

        /// <summary>
        /// get the text of Attribut Name
        /// </summary>
        /// <param name="attribut">attribut name</param>
        /// <param name="objectName">objekt name</param>
        public static string ObjektText(string attribut, string objectName, string sprache, string pk_user)
        {
            //fill the table
            string mode = null;
            // Nothing is cached here, so each call loads the table for objectName through md
            // again. The mode is null, as in Refresh, and the call runs without the lock on md.
            DataTable dt;
            // The objectName argument selects which text table is loaded, in the same way Refresh
            // passes "StatusTexte" and its siblings.
            dt = md.GetLanguage(mode, sprache, objectName, pk_user);

            //find the entrie
            DataRow r = dt.Rows.Find(attribut);
            // The attribute name is matched against the loaded table's primary key. A miss returns
            // a fixed error string rather than the attribute name.
            if (r != null)
                return r["Text"].ToString();
            else
                return "Error: Object or Text not found!";
        }


        /// <summary>
        /// Reloads all three cached tables for the given language and user. Call it before the
        /// lookups, and again when the language changes.
        /// </summary>
        public static void Refresh(string sprache, string pk_user)
        {
            // Holding the lock for all three assignments keeps StatusText from searching while the
            // tables are being replaced.
            lock (md)
            {
                // A null mode is passed on to every GetLanguage call in this method, the same as
                // in ObjektText.
                string mode = null;
                _dtStatusTexte = md.GetLanguage(mode, sprache, "StatusTexte", pk_user);
                _dtErrorTexte = md.GetLanguage(mode, sprache, "ErrorTexte", pk_user);
                _dtErrorOffline = md.GetLanguage(mode, sprache, "ErrorOffline", pk_user);
            }
        }

        /// <summary>
        /// The text that will be displayed as the title in message boxes
        /// </summary>
        public static string MessageBoxCaption(MessageBoxCaption m)
        {

            // Returns the same constant whatever m is. The Messagebox methods use the AppName
            // status text as their caption instead.
            return "Ecert";
        }

        /// <summary>
        /// Asks a yes/no question using the DataDelQue01 text, so the result is DialogResult.Yes or
        /// DialogResult.No. The caption is the AppName text.
        /// </summary>
        public static DialogResult MessageboxDelStandard()
        {
            return MessageBox.Show(
                StatusText(StatusMessages.DataDelQue01),
                StatusText(StatusMessages.AppName),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        public static DialogResult Messagebox(StatusMessages Message)
        {
            // Shows the looked-up text with an OK button and the Asterisk icon. If AppName is
            // missing, the caption becomes StatusText's "not found" string.
            return MessageBox.Show(StatusText(Message), StatusText(StatusMessages.AppName), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        /// <param name="Icon">The icon to display in the message box.</param>
        public static DialogResult Messagebox(StatusMessages Message, MessageBoxIcon Icon)
        {
            // Same as the single-argument overload, but the caller picks the icon.
            return MessageBox.Show(StatusText(Message), StatusText(StatusMessages.AppName), MessageBoxButtons.OK, Icon);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        /// <param name="Buttons">The buttons to display in the message box.</param>
        /// <param name="Icon">The icon to display in the message box.</param>
        public static DialogResult Messagebox(StatusMessages Message, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            // The caller picks both the buttons and the icon, and the returned DialogResult tells
            // which button was pressed.
            return MessageBox.Show(StatusText(Message), StatusText(StatusMessages.AppName), Buttons, Icon);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        /// <param name="Buttons">The buttons to display in the message box.</param>
        /// <param name="Icon">The icon to display in the message box.</param>
        public static DialogResult Messagebox(StatusMessages Message, MessageBoxButtons Buttons, MessageBoxIcon Icon, string param1)
        {
            // The stored text serves as a format string whose {0} is replaced by param1. For
            // example, "Record {0} saved" with "42" shows "Record 42 saved".
            return MessageBox.Show(String.Format(StatusText(Message), param1), StatusText(StatusMessages.AppName), Buttons, Icon);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        /// <param name="Buttons">The buttons to display in the message box.</param>
        /// <param name="Icon">The icon to display in the message box.</param>
        public static DialogResult Messagebox(StatusMessages Message, MessageBoxButtons Buttons, MessageBoxIcon Icon, string param1, string param2)
        {
            // Two-placeholder form of the previous overload: {0} takes param1 and {1} takes
            // param2.
            return MessageBox.Show(String.Format(StatusText(Message), param1, param2), StatusText(StatusMessages.AppName), Buttons, Icon);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        public static DialogResult Messagebox(string Message)
        {
            // The message is shown exactly as given with no table lookup, and only the caption
            // comes from AppName.
            return MessageBox.Show(Message, StatusText(StatusMessages.AppName), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        /// <param name="Icon">The icon to display in the message box.</param>
        public static DialogResult Messagebox(string Message, MessageBoxIcon Icon)
        {
            // Literal message with a caller-chosen icon and an OK button; only the caption comes
            // from the status table.
            return MessageBox.Show(Message, StatusText(StatusMessages.AppName), MessageBoxButtons.OK, Icon);
        }

        /// <summary>
        /// Process notification
        /// </summary>
        /// <param name="Message">The message to process.</param>
        /// <param name="Buttons">The buttons to display in the message box.</param>
        /// <param name="Icon">The icon to display in the message box.</param>
        public static DialogResult Messagebox(string Message, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            // Literal message with caller-chosen buttons and icon; the result reports the button
            // pressed.
            return MessageBox.Show(Message, StatusText(StatusMessages.AppName), Buttons, Icon);
        }
		
    }

    /// <summary>
    /// Argument type for MessageBoxCaption, which ignores its value and returns the same caption
    /// every time.
    /// </summary>
    public enum MessageBoxCaption
    {
        Default,
    }



    /// <summary>
    /// liste der fehlermeldungen
    /// </summary>
    public enum ErrorMessages
    {
        /// <summary>
        /// Each member's name is the key into the error table through ToString. Renaming a member
        /// changes the key it looks up.
        /// </summary>
        Fehler1,
        Fehler2,
        ZuVieleArgumente,
        ZuWenigArgumente,
        FK,
        Concurrency,
        TimeOut,
        UniqueKey,
        SonstigeMeldung,
        NoConnection,
    }

    /// <summary>
    /// liste der offlinefehlermeldungen
    /// </summary>
    public enum ErrorOffline
    {
        /// <summary>
        /// Member names are the keys into the offline error table that ErrorOffline searches. A
        /// leading underscore is part of the key.
        /// </summary>
        CheckInCancled,
        CheckInErr,
        CheckInFK_PersonErr,
        CheckInGetReady,
        CheckInNoDataFound,
        CheckInOK,
        CheckInRecords,
        CheckOutAgain,
        CheckOutAllreadyDone,
        CheckOutCancled,
        CheckOutErr,
        CheckOutFK_PersonErr,
        CheckOutGetReady,
        CheckOutNoDataFound,
        CheckOutOK,
        CheckOutRecords,
        CheckOut_PersonErr,
        CheckSynch,
        DBOfflineConnectionError,
        DBOfflineCreate,
        DBOfflineDelete,
        DBOfflineEditsLost,
        DBOfflineInit,
        DBOfflineInitOK,
        DBOfflineNotFound,
        DBOnlineConnectionError,
        DBOnlineInitError,
        DBOnlineName,
        Error,
        FilesDownLoad,
        FilesInstall,
        GenerateInitFiles,
        ReadingError,
        RecordDelError,
        RecordsNotSel,
        SoftwFilesLoad,
        SoftwFilesUpdateOK,
        Synch,
        SynchDocuments,
        SynchFehler,
        SynchOK,
        SynchStammdaten,
        XMLFileNotFound,
        XMLFileReading,
        XMLFileWriteing,
        _Attention,
        _Cancle,
        _Finish,
        _Information,
        _Record,
        _Verbindungsfehler,
        eCertOffline,
    }

    /// <summary>
    /// liste der statusmeldungen
    /// </summary>
    public enum StatusMessages
    {
        /// <summary>
        /// Member names are the keys into the status text table that StatusText searches. Adding a
        /// member only helps once a row with that exact name exists in the table.
        /// </summary>
        AZVorlageNichtGefunden,
        AktLeitfadenLaden,
        AktAlleLeitfadenLaden,
        AktLeitfadenLoeschen,
        Animals01,
        Animals02,
        /// <summary>
        /// Its text is the caption of every Messagebox overload and of MessageboxDelStandard.
        /// </summary>
        AppName,
        ArtikelFilterCheck,
        ArtikelNrKreisCheck,
        ArtikelWaehrungsCheck,
        ArtikelZuKonto,
        ArtikelZuKontoOK,
        AuftragDateCheck,
        ArtikelNichtVorhanden,
        ArtikelinWaehrungNichtVorhanden,
        Auftrag_AuswahlUnvollstaendig,
        AuftragsVorlageDefinieren,
        AuftragsVorlageErstellt,
        AuftragsVorlageSchonVorhanden,
        BerichtNichtGefunden,
        ContactAdmin,
        DataChange,
        /// <summary>
        /// Its text is the question that MessageboxDelStandard shows.
        /// </summary>
        DataDelQue01,
        DataSaveQue01,
        DelAuftragVorlagen,
        DelNotAllowed,
        DelRechnung,
        DocumentCheckedOut,
        DocumentServiceError,
        DruckVorbereitung,
        EnterNummerArt,
        ExtendErrorInfo,
        FieldDouble,
        FieldMax,
        FieldMin,
        FieldNum,
        FieldReq,
        FileNotFound,
        InstanzStillRunning,
        KonZert01,
        KontoLoeschen,
        KontoPosReNichtAnzeigbar,
        KontoZurueckAufZertifizierung,
        KontopositionAufRechung,
        KontrolleValidierungHatEintraege,
        KontrolleEntgueltigAbschliessen,
        KontrollenUngleich,
        KontrollenVorauditsUngleich,
        KontrolleValidierungFertig,
        LtfdrCheckPunktIns,
        LtfdrDelete,
        LtfdrGruppeIns,
        Mandant01,
        MaxSollBetragCheck,
        MinMaxBetragCheck,
        MultiReErstellung,
        MultiReErstellungOK,
        NewSoftwareAvailable,
        NoAutoupdate,
        NoRecordFound,
        NoSearch,
        NoUniqueNumber,
        NoUpdateInfo,
        Number01,
        ReAbschliessen,
        RechnungenAbschliessen,
        Saison,
        SollMinMaxWert,
        StornoRechnung,
        TransferCanceled,
        TransferError,
        TransferFinished,
        TransferProgress,
        TransferWaiting,
        Loading,
        Saving,
        Unterschriftbild,
        UpdateError,
        UpdateYesNo,
        User01,
        User02,
        ZertifizierungAufKontobuchen,
        ZertifizierungOhneVerrechnung,
        ZertifizierungOhneVerrechnungRueckgaengig,
        KDLSammelzuordnungPflichtfelder,
        AbfrageExistiertSchon,
        AppClose,
        ConformationStateError,
        ConformationStateTerminateOrLocked,
        FelderKulturenDelKultureOnCopyFromLastSaison,
        FormClose,
        InfoPortalKeineKontrollzeiten,
        KDLForProdukteAktivate,
        KDLSammelzuordnungFertig,
        KDLSammelzuordnungWarnungNichtGeprueft,
        KontrolleChangeSubKDLsFromMasterService,
        KontrollworkflowCannotShowForm,
        KontrollWorkFlowKeineKontrollArt,
        KontrollWorkFlowUnterschiedlicheKontrollArten,
        KulturenAuchInaktivSetzen,
        MeldeserviceExportReportZuPersonen,
        NavisionMaxLengthUeberschritten,
        NoConformation,
        NoConformationKey,
        NoConformationModul,
        NoConformationLizenz,
        NoConformationMitarbeiterLizenz,
        ConformationAlreadyAssigned,
        NotSaveQuestion,
        PrioritaetenBereich,
        PrioritaetenCaption,
        ProduktionsdatenimportAufKontoBuchen,
        TiereAbgangAmMsgZertifizierung,
        VerteilerListeRuecksetzen,
        VerteilerListeRuecksetzen1,
        VignettenPersonUngueltig,
        WBZStorno,
        ZertifikatDeaktivieren,
        ZertifizierungArtikelAufKontobuchen,
        UpdateChildenotes,
        FelderKulturenCheckKulturenGroesse,
        KeineAnalyseServices,
        ServiceHatErgebnisse,
        AnalyseAuftragLoeschen,
        AnalyseAuftraegeZuProbeLoeschen,
        AnalyseErgebnissefehlen,
        DuplicateCheckEingabenpruefung,
        AlternativeTelefonNotiz,
        ZertifizierungDruckZuVertragsstatusCheck,
        BrandAnmerkungErforderlich,
        Empfaengernichterkannt,
        Empfaengerzweinichterkannt,
        Absendernichterkannt,
        UnifiedResourceLocatorEmptyError,
        UnifiedResourceLocatorNotCorrectError,
        AuditReportCompositionOfTheOrganisationTotalNumberMaleFemale,
        UpateZertDatum,
        UpdateZertifizierer,
        FacilityZuPersonFalscheFacility,
        DeletePersonNotAllowed,
        TiergruppenCopySuccess,
        KontrollaktStandortEntfernen,
        NochOffeneTeilRechnungen,
        LizenzBetragIstNichtNull,
        AuditReportSection10Validiation,
        FalscherImageType,
        AuditReportSection10ValidiationErrorTrotzdemSpeichern,
        DuengemittelStammDatenEindeutigesHistoryDatum,
        FilesMitloeschenEtikettenRezepturen,
        GetLatestVersion,
        ReadOnlyRights,
        TerminateReady,
        IssueReady,
        AddModulReady,
        SpracheMussGesetztWerden,
        NoWebprojectTreeSelection,
        BrandSammelzuordnungDuplikatsmeldung,
        PrintOriginalCertificate,
        PreviewOriginalCertificate,
        SerienbriefBetreff,
        SerienbriefMemo,
        SerienbriefDatum,
        SerienbriefLfdNr,
        KeineDokumentRolle,
        GruppenUndPersonenDokumentRolleZugeordnet,
        GruppenDokumentRolleZugeordnet,
        PersonDokumentRollenZugeordnet,
        DokumentOpenError,
        DeleteBranchNotAllowed,
        KDLZuProduktStatusDeleteEntry,
        DeletePersonDeleteLinks,
        UserAlreadyExistsInDomain,
        LoginAlreadyExists,
        SetPasswordInDomain,
        CreateUserAccountInDomain,
        DeleteUserAccountInDomain,
        SetUserAccountActiveInDomain,
        SetUserAccountInactiveInDomain,
        DomainUserCheckFailed,
        DomainReachable,
        DomainNotReachable,
        DeleteSignatur,
        ThirdPartyPortalAdminPersonensuche,
        Pflichtfeld,
        RechnungAbschließenKursAktualisieren,
        DeleteDocumentOrLink,
        MandantenGruppeInheritFromMainGroupNewSubgroup,
        MandantenGruppeInheritMandantToSubGroup,
        SourceSaferWirklichLoeschen,
        TextTemplateParameterNotResolved,
        TextTemplateTextBlockNotResolved,
        TextTemplateDocumentLinkNotResolved,
        MissingReminderRecipients,
        EmptySubjectNotAllowed,
        ErrorInvalidMailAddress,
        SchemaValidationFailed,
        ImportReady,
        ImportedDataRows,
        DocumentResetYesNo,
        DocumentResetDocumentHasToBeCheckedIn,
        WrongDatatype,
        ConformationMailSendError,
        ConformationMailSendErrorSmptServerEmpty,
        RequiredForHistoryCheckin,
        RequiredForHistoryCheckinIsOffline,
        ResetPersonToStartPagesDefaultSettings,
        ArbeitszeitChangeAnzeigen,
        LocalFilesDeleted,
        FileCountExceeded,
        FileSizeExceeded,
        ClientDataServiceNotReachable,
        ClientDataServiceAdHocCallError,
        SysadminDeletionNotPossible,
        CheckDpiAwareMittel,
        CheckDpiAwareGroß,
        AbsenderPersonWithoutOffice365Konto,
        Office365AuthenticationError,
        ImportServiceExecutedCorrect,
        ImportServiceIsAlreadyRunning,
        SortOfBigAmount,
        RemoveModulReady,
        CheckInAllCheckedOutFilesAtClose,
        PasswordComplexityMinPasswordLength,
        PasswordComplexityMustContain,
        PasswordComplexityIncludesSmallletters,
        PasswordComplexityIncludesDigits,
        PasswordComplexityIncludesBigletters,
        PasswordComplexityIncludesSpecialletters,
        WordApplicationNotInstalled,
        DocumentsCouldNotBeCheckedIn,
        TransmissionDataGenerationOK,
        TransmissionDataGenerationError,
        TransmissionDataServiceNotReachable,
        TransmissionDataServiceExecutionError,
        RestCallCertificateNotFound,
        RestCallCertificateNotCreated,
        RestCallCertificateNotZerificatGenerated,
        CheckInCheckedOutFilesDidnotWork,
        RemovingOnlyByAdministrator,
        ConformationNoTerminateStandardVorlage,
        ConformationNoIssueStandardVorlage,
        ErrorNoRowsForGoogleMaps,
        DocumentHasNoExtension,
        ZipFehler_Zeimende_Exceeded,
        ZipFehler_Zeimende_Groeße,
        InternalError,
        /// <summary>
        /// The same name also appears in ErrorOffline, but each enum is looked up in its own table,
        /// so the two keys do not collide.
        /// </summary>
        Error,
    }


}
