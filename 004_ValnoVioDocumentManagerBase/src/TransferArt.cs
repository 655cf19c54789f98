namespace ValnoVio.DocumentManagerBase
{
    using System;

    /// <summary>Kommandos zum Datenaustausch</summary>
    [Flags]
    public enum TransferArt
    {
        /// <summary>Neues Dokument anlegen (Dokumentenbeginn)</summary>
        AddNew = 1, 
        /// <summary>Dokument einchecken (nachträgliches Anhängen von Daten; Hinweis: Revision ist immer gesetzt worden)</summary>
        Checkin = 2, 
        /// <summary>Dokument auschecken (Kopie vom letzten Dokument erstellen)</summary>
        Checkout = 4, 
        /// <summary>Auschecken zurücknehmen (Wird zur Zeit nicht verwendet)</summary>
        RevokeCheckout = 8, 
        /// <summary>Letzte Version eines Dokumentes holen (Wird zur Zeit nicht verwendet)</summary>
        GetLatestVersion = 16, 
        /// <summary>Ein Dokument kopieren (Die Kopie liegt im gleichen Verzeichnis, aber die Kennung wird neu vergeben; Hinweis: Revision ist dabei immer gesetzt worden)</summary>
        Copy = 32, 
        /// <summary>Ein Dokument löschen (Markierung in Datenbank auf gelöscht; Hinweis: Physisches Löschen wird durch reorg_documents erreicht)</summary>
        Delete = 64, 
        /// <summary>Ein lokales Dokument löschen (Markierung in Datenbank; veraltet# - nicht mehr in Benutzung)</summary>
        DeleteLocal = 128, 
        /// <summary>Ein Dokument physisch löschen (Aus der Datenbank löschen; veraltet# - nicht mehr in Benutzung)</summary>
        DeletePhysical = 256, 
        /// <summary>Eine Reset der Versionierung</summary>
        HistoryReset = 512, 
        /// <summary>Eine alte Version anlegen und ein neues Dokument auschecken (nur angezeigt; erfolgt im hintergrund als Auscheckvorgang)</summary>
        HistoryCheckout = 1024, 
        /// <summary>Ein Dokument umbenennen (Markierung in Datenbank auf umbenannt; alter Name nur noch als Link verfügbar; Hinweis: Physisches Löschen wird durch reorg_documents erreicht)</summary>
        Rename = 2048, 
        /// <summary>Ein Dokument lokaleum benennen (Markierung in Datenbank; veraltet# - nicht mehr in Benutzung)</summary>
        RenameLocal = 4096, 
        /// <summary>Ein markiertes Dokument wiederherstellen (Markierung in Datenbank auf OK; nur anzeigt; im Hintergrund wird eine Kopie des insaktiven Dokument erstellt mit der Endung -undeleted)</summary>
        Undelete = 8192, 
        /// <summary>Eine Post Action (Hinweis: Wird nicht über Transferring verwaltet)</summary>
        PostAction = 16384,
        /// <summary>Löschen eines Links eines Dokumentes (mit den Parametern "LinkCategoryType" "LinkCategoryName" "LinkConnectTarget_NachID" dieser Link wird gelöscht)</summary>
        DeleteLink = 32768, 
        /// <summary>Neue Version eines Dokumentes (für "Neu" und "Datei bearbeiten"-Vorgänge)</summary>
        AddNewHistory = 65536,
        /// <summary>Copy der letzten Dokumentenversionen</summary>
        HistoryCopy = 131072,
        /// <summary>Anlegen eines Dokumentes als verlinktes Attachment</summary>
        AddNewAsLink = 262144,
        /// <summary>Rückabwickelung des Checkout-Vorgangs. Reservierung wird entfernt, Dokument gehört wieder dem alter User.</summary>
        UndoCheckout = 524288,
        /// <summary>Zusatzrequest beim Undo Checkout Vorgang, um temporäre Files zu löschen</summary>
        PostUndoCheckout = 1048576,
        /// <summary>Physisches löschen von der Station</summary>
        DeleteStrict = 2097152,

        // Further spellings of the commands above, as the command classes and factories write them (same value).
        CheckIn = Checkin,
        CheckOut = Checkout,
        CheckoutOffline = Checkout,
        RevokeCheckOut = RevokeCheckout,
        /// <summary>Rücknahme des Auscheckens im Offline-Betrieb</summary>
        CheckOutUndo = RevokeCheckout,
        GetLatestVersionOnline = GetLatestVersion,
        CopyOffline = Copy,
        /// <summary>Physisches Löschen in Datenbank und auf dem Fileservice</summary>
        eeHD = DeletePhysical,
        HistoryCheckOut = HistoryCheckout,
        CheckOutHistory = HistoryCheckout,
        RenameOnline = Rename,
        RenameDocument = Rename,
        RenameCommunication = Rename,
        LocalRename = RenameLocal,
        UnDelete = Undelete,
        UndeleteOnline = Undelete,
        PostActionOperation = PostAction,
        AddHistory = AddNewHistory,
        CopyHistory = HistoryCopy,
        /// <summary>Anlegen ohne Dateiübertragung (als verlinktes Attachment)</summary>
        AddNewWithoutFileTransfer = AddNewAsLink,
        UndoCheckoutFromDatabase = UndoCheckout,
        /// <summary>Nachführen des Undo Checkout in der Datenbank (Halter und Status zurücksetzen)</summary>
        UndoCheckoutUpdateOnline = PostUndoCheckout,
        /// <summary>Kopie des Dokumentes an weitere Objekte (CopyItem.CopyObjects)</summary>
        CopyDocumentToObjects = Copy,
        /// <summary>Dokument vom Objekt entfernen (Markierung in Datenbank auf gelöscht)</summary>
        DeleteDocumentFromObject = Delete,
        /// <summary>Neues Dokument aus einem Stream (FileUpload.insertStream)</summary>
        Stream = AddNew,
        /// <summary>Kopie eines Dokumentes (über seinen PK) an weitere Objekte (LeitFaden)</summary>
        Copy_PK = Copy,
        /// <summary>Kopie eines Vorlagendokumentes an weitere Objekte (VerarbeitungsproduktRezepturen)</summary>
        LinkFromTemplate = Copy,
        /// <summary>Letzte Version eines Dokumentes über seine Kennung in einen Stream holen (Download im Web und im Export)</summary>
        WEB_DOWNLOAD = GetLatestVersion,
        /// <summary>Datei als neues Dokument übertragen (eCLib: Übernahme Zertifikatsinhaber)</summary>
        Filetransfer = AddNew,
        /// <summary>Letzte Version eines Dokumentes über seine Kennung in einen Stream holen (Base64-Anzeige der Betriebssuche)</summary>
        GetDocumentToStream = GetLatestVersion,
        /// <summary>Letzte Version eines Dokumentes holen und mit der Folgeaktion (z.B. SaveAs) ablegen (Angebotsjob)</summary>
        DocumentManager = GetLatestVersion,
        /// <summary>Neues Dokument zu einer Person anlegen (Importjobs)</summary>
        Document = AddNew,
        /// <summary>Neues Dokument aus einem Import anlegen (SharePoint-Import)</summary>
        Neuinsert = AddNew,
        /// <summary>Neue Version eines bereits importierten Dokumentes (SharePoint-Import)</summary>
        VersionsUpdate = AddNewHistory,
        /// <summary>Kopie des Dokumentes an weitere Objekte (eCLib: Verarbeitungsprodukt-Etiketten)</summary>
        CopyDocument = Copy,
        /// <summary>Excel-Vorlage (letzte Version über ihre Kennung) herunterladen (eCLib FileDownLoadMail)</summary>
        DownloadExcelVorlage = GetLatestVersion,
        /// <summary>Exportdatei als neues Dokument ablegen (eCLib FileDownLoadMail)</summary>
        NoticeItem = AddNew,

        // Commands of their own: each is tested beside one of the commands above (in the same
        // switch or as a further flag), so each takes a bit still free.
        /// <summary>Ein Dokument als neues Dokument übernehmen (zusätzlich zu AddNew)</summary>
        ConvertAddNew = 4194304,
        /// <summary>Neues Dokument im Massenverkehr (Objekte werden verlinkt)</summary>
        AddNewInMassenverkehr = 8388608,
        /// <summary>Neues Dokument, strikter Modus</summary>
        AddStrictMode = 16777216,
        /// <summary>Neues Dokument aus einer wiederhergestellten (Offline-)Datenbank</summary>
        AddNewFromRecoverDatabase = 33554432,
        /// <summary>Neues Dokument auf Basis eines lokalen Dokumentes kopieren</summary>
        CopyNewDocumentBasedOnLocalDocument = 67108864,
        /// <summary>Dokument auf dem Fileservice löschen</summary>
        DeleteDocument = 134217728
    }
}
