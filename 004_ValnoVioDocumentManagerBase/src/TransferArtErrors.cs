namespace ValnoVio.DocumentManagerBase
{
    /// <summary>Transferart wird hier näher spezifiziert, wenn ein Fehlerfall eintritt</summary>
    public enum TransferArtErrors
    {
        /// <summary>Undefinierter Transferfehler</summary>
        Undefiened = 0, 
        /// <summary>Datei ist bereits vorhanden</summary>
        FileAllreadyExists = 1, 
        /// <summary>Datei nicht gefunden</summary>
        FileNotFound = 2, 
        /// <summary>DataEntry nicht gefunden</summary>
        FileEntryNotFound = 3, 
        /// <summary>Falscher Einchecken Status - bereits "eingecheckt"</summary>
        WrongCheckinStatus = 4, 
        /// <summary>Falscher Auschecken Status - bereits "ausgecheckt"</summary>
        WrongCheckoutStatus = 5, 
        /// <summary>Datei kann nicht gelöscht werden</summary>
        DeleteNotPossible = 6, 
        /// <summary>Version steht nicht zur Verfügung</summary>
        NoHistoryFound = 7, 
        /// <summary>Der Dateiname darf nicht verändert werden (bei ALBEBEX-Fileservice: Dateiname von Versionierung muss bei umbenennen beibehalten werden.</summary>
        WrongRenameFilename = 8, 
        /// <summary>Der Kommunikationsprozess Fileservice existiert nicht</summary>
        FileserviceUnreachable = 9, 
        /// <summary>Die Transferart wird von den Komponenten nicht unterstützt.</summary>
        CommandNotSupported = 10,
        /// <summary>
        /// The caller lacks the rights for the requested operation. The values are stored and
        /// exchanged as numbers, so existing members must keep their values and new ones are
        /// appended after eleven.
        /// </summary>
        AccessDenied = 11,
        /// <summary>Keine Version vergeben: der Dokumentdatensatz fehlt</summary>
        VersionsNummer_Error = 12,

        // Names the data objects (005) use for the errors above.
        UnknownError = Undefiened,
        PK_Error = FileAllreadyExists,
        Document_Not_Found_Error = FileEntryNotFound,
        DocumentNotFound = FileEntryNotFound,
        NotFound = FileEntryNotFound,
        CheckedOut = WrongCheckoutStatus,
        CheckedOut_Error = WrongCheckoutStatus,
        FileIsAlreadyCheckedOut = WrongCheckoutStatus,
        Document_Already_Checkedin_Migrated_Erros = WrongCheckoutStatus,

        /// <summary>Hochladen auf den Fileservice fehlgeschlagen</summary>
        UploadError = 13,
        /// <summary>Herunterladen vom Fileservice fehlgeschlagen</summary>
        DownloadError = 14,
        /// <summary>Das Dokument konnte nach der Übertragung nicht bestätigt werden</summary>
        VerificationError = 15,
        /// <summary>Der Fileservice hat den Auftrag nicht ausgeführt</summary>
        Service_Error = 16,
        /// <summary>Fehler im lokalen Dateisystem</summary>
        FILESYSTEM = 17,
        /// <summary>Eine Vorbedingung ist nicht erfüllt</summary>
        PrequisittionFailed = 18,
        /// <summary>Das Dokument hat ein falsches Format</summary>
        FormatError = 19,
        /// <summary>Eine Geschäftsregel des Dokumentes ist verletzt</summary>
        DocumentBusinessRuleError = 20,
        /// <summary>Die Rückabwicklung ist fehlgeschlagen</summary>
        UndoError = 21,

        // Further spellings of the errors above (same value).
        Unknown = Undefiened,
        GeneralApplicationError = Undefiened,
        NotFoundInFileSystem = FileNotFound,
        LocalNotFound = FileNotFound,
        FileOrFolderNotFound = FileNotFound,
        Delete_Error = DeleteNotPossible,
        NotDeletedExist = DeleteNotPossible,
        Functional_Effect = FileserviceUnreachable,
        ChecksoomService = FileserviceUnreachable,
        DMS_D_SERVICE_DOWN = FileserviceUnreachable,
        ServiceDownlights = FileserviceUnreachable,
        UploadFileServiceError = FileserviceUnreachable,
        DOCUMENTMANAGEMENT = FileserviceUnreachable,
        OfflineNotSupported = CommandNotSupported,
        FUNCTION_NOT_AVAILABLE = CommandNotSupported,
        TransferArtNotAllowed = CommandNotSupported,
        AuthorityError = AccessDenied,
        E_DOCUMENTMANAGERSERVICE = Service_Error,
        ErrorServiceNotOkay = Service_Error,
        PreCheckError = PrequisittionFailed,
    }
}
