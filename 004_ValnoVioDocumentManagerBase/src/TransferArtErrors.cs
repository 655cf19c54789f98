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
        /// <summary>Hochladen auf den Fileservice fehlgeschlagen</summary>
        UploadError = 12,
        /// <summary>Herunterladen vom Fileservice fehlgeschlagen</summary>
        DownloadError = 13,
        /// <summary>Das Dokument konnte nach der Übertragung nicht bestätigt werden</summary>
        VerificationError = 14,
        /// <summary>Der Fileservice hat den Auftrag nicht ausgeführt</summary>
        Service_Error = 15,
        /// <summary>Fehler im lokalen Dateisystem</summary>
        FILESYSTEM = 16,
        /// <summary>Eine Vorbedingung ist nicht erfüllt</summary>
        PrequisittionFailed = 17,
        /// <summary>Das Dokument hat ein falsches Format</summary>
        FormatError = 18,
        /// <summary>Eine Geschäftsregel des Dokumentes ist verletzt</summary>
        DocumentBusinessRuleError = 19,
        /// <summary>Die Rückabwicklung ist fehlgeschlagen</summary>
        UndoError = 20,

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
