using System;
using System.Collections.Generic;
using System.IO;
using ValnoVio.DocumentManagerBase;
using ValnoVio.ExternalSignature.DocuSign;
using Action = ValnoVio.DocumentManagerBase.Action;
using FilemanagerFormKey = DocumentManagerBase.FilemanagerFormKey;
using BusinessBaseObject = BusinessLayerBase.BusinessBaseObject;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Stellt Methoden und Funktionen bereit um Dokumente zu öffnen, lesen, schreiben, zu erstellen, löschen, kopieren, auszulagern, ... .
    /// </summary>
    public class DocumentManager : IDocumentManager, IDisposable
    {
        /// <summary>
        /// Holds the queue of composites. Every document-based overload adds to it before checking
        /// the document.
        /// </summary>
        private TransferItemQueueManagerMediator<KeyItem> transferItemQueueManagerMediator;
        /// <summary>
        /// Builds the transfer items. One composer serves all transfers of this manager.
        /// </summary>
        private TransferItemComposer transferItemComposer;

        /// <summary>
        /// Filter and AddFilter reach only the visualizers in this list when they are set. The list
        /// is passed to the mediator at initialisation.
        /// </summary>
        private List<IVisualize> visualizers;  ///< <summary>Die registrierten Visualizer</summary>

        /// <summary>
        /// Created from the transfer mode at initialisation. A later change of transferMode does
        /// not replace it.
        /// </summary>
        private IStreamAccess iStreamAccess;   ///< <summary>Schreiben, Lesen von Streams</summary>

        /// <summary>
        /// Null until Filter is set. The Filter setter does not accept null.
        /// </summary>
        private Guid? filter = null;
        public Guid? Filter
        {
            get
            {
                return filter;
            }
            set
            {
                // The field is stored before the visualizers are notified. A visualizer that
                // throws leaves the new value stored and the remaining visualizers unnotified.
                filter = value;

                foreach (IVisualize visualizer in visualizers)
                {
                    // Setting null throws InvalidOperationException from Value after the field has
                    // already been set to null. Visualizers registered later do not receive the
                    // current filter from this setter.
                    visualizer.Filter(filter.Value);
                }
            }
        }


        public Guid? AddFilter
        {
            set
            {
                // The value is not stored, so the Filter getter is unaffected. Only visualizers
                // registered at this moment receive it. Setting null throws
                // InvalidOperationException before any visualizer is reached.
                foreach (IVisualize visualizer in visualizers)
                {
                    visualizer.AddFilter(value.Value);
                }
            }
        }

        public void ShowLocalVisualizers()
        {
            transferItemQueueManagerMediator.ActivateLocalVisualizers();
        }

        public void ShowGlobalVisualizer()
        {
            transferItemQueueManagerMediator.ActivateGlobalVisualizers();
        }
        /// <summary>
        /// The initialiser runs before any constructor body. The constructors that take a mode
        /// overwrite it before InizializeDocumentManager reads it.
        /// </summary>
        private TransferMode transferMode = StandardTransferSettings.StandardTransferMode; ///< <summary>Der Übertragungsmodus</summary>
        /// <summary>
        /// Read only when an item is composed, so setting it after initialisation still takes
        /// effect.
        /// </summary>
        private PackageMode packageMode = StandardTransferSettings.StandardPackageAttitude.PackageMode_; ///< <summary>Der Paketmodus</summary>
        /// <summary>
        /// Like packageMode, read only when an item is composed.
        /// </summary>
        private CompressionMode compressionMode = StandardTransferSettings.StandardCompressionMode;    ///< <summary>Der Komprimierungsmodus</summary>

        public DocumentManager ()
        {
            // Uses the standard transfer, package and compression modes from the field
            // initialisers.
            InizializeDocumentManager ();
        }

        public DocumentManager (TransferMode transferMode)
        {
            // The mode must be assigned before initialisation, because the mediator and the stream
            // access are created from it.
            this.transferMode = transferMode;

            // Creates the list, the mediator, the composer and the stream access, and adds the
            // global visualizer if one exists.
            InizializeDocumentManager ();
        }

        public DocumentManager (TransferMode transferMode, IVisualize visualizer) : this(transferMode)
        {
            // This visualizer is added after any global one. Unlike RegisterVisualizer, it gets no
            // delete or restart command bound to this manager.
            visualizers.Add(visualizer);
        }

        ///
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="transferMode">Der Übertragungsmodus</param>
        /// <param name="packageMode">Der Paketmodus</param>
        ///
        public DocumentManager (TransferMode transferMode, PackageMode packageMode)
            : this(transferMode)
        {
            // Set after initialisation. This is allowed because packageMode is read only when an
            // item is composed.
            this.packageMode = packageMode;
        }

        ///
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="transferMode">Der Übertragungsmodus</param>
        /// <param name="packageMode">Der Paketmodus</param>
        /// <param name="compressionMode">Der Komprimierungsmodus</param>
        ///
        public DocumentManager (TransferMode transferMode, PackageMode packageMode, CompressionMode compressionMode)
            : this(transferMode, packageMode)
        {
            // Set last in the constructor chain. Like packageMode, it is read when an item is
            // composed.
            this.compressionMode = compressionMode;
        }

        ///
        /// <summary>
        /// Initialisiert alle erforderlichen Variablen.
        /// </summary>
        ///
        private void InizializeDocumentManager ()
        {
            // The list must exist before the mediator is created, because the mediator receives
            // it.
            visualizers = new List<IVisualize>();
            // The mediator receives the transfer mode as it is at this moment.
            transferItemQueueManagerMediator = new TransferItemQueueManagerMediator<KeyItem>(visualizers, transferMode);
            transferItemComposer = new TransferItemComposer();
            
            // The stream access is chosen from the transfer mode and stays fixed for the lifetime
            // of the manager.
            iStreamAccess = StreamAccessFactory.CreateInstance(transferMode);
            
            // Runs on every construction, so creating the directory must tolerate an existing one.
            ApplicationDataDirectory.CreateApplicationDataDirectory();

            // The global visualizer is optional. Without one, the list starts empty.
            if (GlobalDocumentManagerVisualizerSink.CheckGlobalDocumentManagerVisualizer())
            {
                IVisualize visualizer = GlobalDocumentManagerVisualizerSink.GetGlobalDocumentManagerVisualizer();
                // Delete and restart commands are bound to this manager before the visualizer
                // joins the list.
                visualizer.RegisterDeleteVisualizerCommand(new VisualizerCommandDelete(this));
                visualizer.RegisterRestartVisualizerCommand(new VisualizerCommandRestart(this));

                // Each manager adds the same global visualizer to its own list, with commands
                // bound to itself.
                visualizers.Add(visualizer);
            }
        }

        ///
        /// <summary>
        /// Prüft ob Datei gesperrt
        /// </summary>
        /// <returns>true/false</returns>
        ///
        public bool IsFileLocked (FileInfo fi)
        {
            try
            {
                // ReadWrite is the default access mode. A read-only file must be opened with Read
                // only, because asking for write access would fail on it and report it as locked.
                FileAccess fileAccess = FileAccess.ReadWrite;
                if (fi.IsReadOnly)
                {
                    // For a read-only file only read access is requested. The test then still
                    // detects other handles through FileShare.None.
                    fileAccess = FileAccess.Read;
                }

                // FileShare.None makes the open fail while any other handle on the file exists,
                // which is the meaning of "locked" here. The handle is closed at once by the empty
                // using block.
                using (fi.Open(FileMode.Open, fileAccess, FileShare.None))
                {
                }

                return false;
            }
            catch
            {
                // Every failure counts as locked: a missing file or directory, denied access, or a
                // null FileInfo, which throws inside the try.
                return true;
            }
        }

        /// <summary>Destruktor.</summary>
        ~DocumentManager()
        {
            // Führt die benötigten Bereinigungen im Code durch, wenn eine Instanz nicht
            // durch Aufrufen von Dispose "aufgeräumt" wurde.
            Dispose(false);
        }

        /// <summary>Ruft die Funktion Dispose() auf.</summary>
        /// <summary>Die Funktion wird benötigt um die Schnittstelle IDisposable zu implementieren.</summary>
        public void Dispose()
        {
            // SuppressFinalize follows, so the finalizer does not run Dispose(false) again for
            // this instance.
            Dispose(true);
            // Unterdrückt das Aufrufen des Destruktors der Basisklasse.
            GC.SuppressFinalize(this);
        }

        /// <summary>Erledigt die Bereinigung unverwalteter Ressourcen, wie Dateien, Datenbanken ...</summary>
        ///
        /// <param name="disposing">True, um unverwaltete und verwaltete Ressourcen freizugeben; False, nur unverwaltete Ressourcen freigeben.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Wird beim Löschen der Instanz der Klasse ausgeführt (disposing == true).
            if (disposing)
            {
                // Leert die List null.
                if (visualizers != null) visualizers.Clear();
                // The list is cleared before the mediator is disposed. The mediator must not be
                // used after this call.
                transferItemQueueManagerMediator.Dispose();
            }
        }

        /* === E V E N T   D E F I N I T I O N === */
        public event TransferDelegate OnStartTransfer;
        /// <summary>
        /// Each status event receives the item's transfer kind and the item. The same handler
        /// routes all of them.
        /// </summary>
        public event TransferDelegate OnStopTransfer;
        public event TransferDelegate OnCanceledTransfer;
        public event TransferDelegate OnErrorTransfer;
        public event TransferDelegate OnWaitingTransfer;
        public event TransferDelegate OnFinishedTransfer;
        /// <summary>
        /// Receives the item's transfer kind, not the package attitude raised by the item.
        /// </summary>
        public event TransferDelegate OnPackageTransfer;
        /// <summary>
        /// Raised from each item's post-action event through transferItem_OnPostActionExecuted.
        /// </summary>
        public event PostActionDelegate OnPostAction;

        #region Property Functions

        ///
        /// <summary>
        /// Registriert einen Visualizer.
        /// </summary>
        /// <param name="vt">Die Referenz zum Visualizer</param>
        ///
        public void RegisterVisualizer (IVisualize iVisualizer)
        {
            // The commands are bound to this manager before the visualizer is added. A visualizer
            // registered twice appears twice in the list and receives every filter twice.
            iVisualizer.RegisterDeleteVisualizerCommand(new VisualizerCommandDelete(this));
            iVisualizer.RegisterRestartVisualizerCommand(new VisualizerCommandRestart(this));

            // The visualizer only receives filters set after this point.
            visualizers.Add(iVisualizer);
        }

        ///
        /// <summary>
        /// Deaktiviert alle registrierten Visualizer.
        /// </summary>
        ///
        public void UnregisterVisualizers ()
        {
            // The visualizers stay in the list. Only the mediator deactivates them, so Filter and
            // AddFilter still reach them.
            transferItemQueueManagerMediator.DeactivateVisualizers();
        }

        ///
        /// <summary>
        /// Schließen der Visualizer
        /// </summary>
        ///
        public void CloseVisualizers ()
        {
            // Closing is left to the mediator. The list is not changed.
            transferItemQueueManagerMediator.CloseVisualizers();
        }
        #endregion

        #region Event_Functions

        ///
        /// <summary>
        /// Event für die Änderung des Status einer Übertragung.
        /// </summary>
        /// <param name="transferStatus">Der Status</param>
        /// <param name="ti">Der Warenkorb</param>
        ///
        private void tranferItem_OnTransferStatusChanged (TransferStatus transferStatus, TransferItem transferItem)
        {
            // Each status is forwarded to its own event together with the item's transfer kind. A
            // status without a case is dropped.
            switch (transferStatus)
            {
                case TransferStatus.Waiting:
                    // Without subscribers the status change is ignored.
                    if (OnWaitingTransfer != null)
                    {
                        OnWaitingTransfer.Invoke(transferItem.TransferArt_, transferItem);
                    }
                    break;

                case TransferStatus.Start:
                    if (OnStartTransfer != null)
                    {
                        OnStartTransfer.Invoke(transferItem.TransferArt_, transferItem);
                    }
                    break;

                case TransferStatus.Stop:
                    if (OnStopTransfer != null)
                    {
                        OnStopTransfer.Invoke(transferItem.TransferArt_, transferItem);
                    }
                    break;

                case TransferStatus.Canceled:
                    if (OnCanceledTransfer != null)
                    {
                        OnCanceledTransfer.Invoke(transferItem.TransferArt_, transferItem);
                    }
                    break;

                case TransferStatus.Error:
                    if (OnErrorTransfer != null)
                    {
                        OnErrorTransfer.Invoke(transferItem.TransferArt_, transferItem);
                    }
                    break;

                case TransferStatus.Finished:
                    if (OnFinishedTransfer != null)
                    {
                        OnFinishedTransfer.Invoke(transferItem.TransferArt_, transferItem);
                    }
                    break;
            }
        }

        ///
        /// <summary>
        /// Event bei einer erfolgreich durchgeführten Übertragung.
        /// </summary>
        /// <param name="packageAttitude">Die Art der Verpackung</param>
        /// <param name="trasnferItem">Der Warenkorb</param>
        ///
        private void transferItem_OnPackageTransfered (PackageAttitude packageAttitude, TransferItem transferItem)
        {
            // packageAttitude is not forwarded. Subscribers get the item's transfer kind and can
            // read the package details from the item.
            if (OnPackageTransfer != null)
            {
                OnPackageTransfer.Invoke(transferItem.TransferArt_, transferItem);
            }
        }

        ///
        /// <summary>
        /// Event nach der erfolgreichen Aktionsausführung.
        /// </summary>
        /// <param name="action">Die Aktionsart</param>
        /// <param name="transferItem">Der Warenkorb</param>
        ///
        private void transferItem_OnPostActionExecuted (Action action, TransferItem transferItem)
        {
            // The action and the item are passed on unchanged.
            if (OnPostAction != null)
            {
                OnPostAction.Invoke(action, transferItem);
            }
        }
        #endregion

        #region IDocumentManager Member

        #region Do A Transfer Functions
        ///
        /// <summary>
        /// Der Dokumentenserver ist aktiv (true) oder nicht (false)
        /// </summary>
        /// <returns>true, wenn aktiv</returns>
        /// 
        public static bool IsServiceAliveFlag
        {
            get
            {
                // This only reads the proxy's static flag and does not query the server, unlike
                // IsAlive.
                return DocumentServerProxy.ServiceAliveFlag;
            }
        }

        ///
        /// <summary>
        /// Der Dokumentenserver ist aktiv (true) oder nicht (false)
        /// </summary>
        /// <returns>true, wenn aktiv</returns>
        /// /// 
        public bool IsAlive(IDataAccessLayerBase.DatabaseModeEnum databaseMode)
        {
            // A new proxy is built for the given database mode on every call.
            DocumentServerProxy dsp = new DocumentServerProxy(databaseMode);
            // The result reflects this one call.
            return dsp.CheckService();
        }

        ///
        /// <summary>
        /// Dokumente des aktuellen Benutzers vom lokalen Server
        /// </summary>
        /// 
        public void DeleteLocalFiles()
        {
            // A new deleter is created on every call.
            DeleteLocalAllCheckedinDocuments dlf = new DeleteLocalAllCheckedinDocuments();
            dlf.Delete();
        }

        ///
        /// <summary>
        /// Transfer ohne DocumentLinks und ohne Aktionen - Dokument vorhanden.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <returns>bool</returns>
        ///
        public void Transfer(TransferArt transferArt, Document document)
        {
            // Uses the document as passed. No content type change, no KeyItem and no post action.
            CreateAndExecuteTransferItem(transferArt, document);
        }

        /// <summary>
        /// Transfer ohne DocumentLinks und ohne Aktionen - Dokument vorhanden.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="addElectronicSignature">Flag für die elektronische Signatur</param>
        public void Transfer(TransferArt transferArt, Document document, bool addElectronicSignature)
        {
            document.AddElectronicSignature = addElectronicSignature;
            CreateAndExecuteTransferItem(transferArt, document);
        }

        /// <summary>
        /// Erstellen des Original-DokumentNEU file_nopath = docBytes.Filename
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="contentType">Der Zieltyp des Dokuments (due. .net internal)</param>
        public void Transfer(TransferArt transferArt, Document document, string contentType)
        {
            // Replace changes every occurrence of the old content type in the name, not only the
            // extension. With ContentType "doc" and contentType "pdf", "report.doc" becomes
            // "report.pdf", and "doc_notes.doc" becomes "pdf_notes.pdf". The caller's document
            // keeps the changed name.
            document.Filename = document.Filename.Replace(document.ContentType, contentType);
            // A new document is built from the source with the target content type. The transfer
            // runs on this new instance, not on the one passed in.
            Document doc = DocumentFactory.Create(document, contentType);
            // The subject date is copied from the source after creation, so the new document
            // carries the source date whatever the factory assigned.
            doc.Subject_.SubjectDate_ = document.Subject_.SubjectDate_;
            // Only the new document is queued. The caller's instance is not transferred.
            CreateAndExecuteTransferItem(transferArt, doc);
        }

        /// <summary>
        /// Erstellen des Original-DokumentNEU file_nopath = docBytes.Filename, 
        /// Add wird immer durchgeführt Checkin wird nicht durchgeführt
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="contentType">Der Zieltyp des Dokuments (due. .net internal)</param>
        /// <param name="content">Der Inhalt des Dokuments</param>
        public void Transfer(TransferArt transferArt, Document document, string contentType, Stream content, Guid Fk_Signer)
        {
            // The filename rewrite follows the same every-occurrence rule as the contentType
            // overload above, and it also changes the caller's document.
            document.Filename = document.Filename.Replace(document.ContentType, contentType);
            Document doc = DocumentFactory.Create(document, contentType);
            doc.Subject_.SubjectDate_ = document.Subject_.SubjectDate_;
            // The signature flags are set before the content and before the item is composed, so
            // the composed item sees them. No signing call is made here.
            doc.ElectronicSignature = true;
            doc.SignatureWithDocuSign = true;
            // The signer is the caller-supplied key, not the logged-in user.
            doc.SignedBy = Fk_Signer;

            // The content is placed into the new document before the transfer item is composed
            // from it.
            doc.StreamContent(content);
            
            // Only the new, signed instance is queued.
            CreateAndExecuteTransferItem(transferArt, doc);
        }

        ///
        /// <summary>
        /// Transfer mit einer anschließenden Aktion - Dokument vorhanden.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="action">Die Aktion die bei einer</param>
        ///
        public void Transfer(TransferArt transferArt, Document document, Action action)
        {
            // The action is stored on the item by the composer, together with this manager's
            // modes.
            CreateAndExecuteTransferItem(transferArt, document, action);
        }
        ///
        /// <summary>
        /// Transfer mit einer anschließenden Aktion - Dokument vorhanden.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="customPostActionDelegate">Die nachfolgende Funktion die bei einer erfolgreichen Übertragung</param>
        ///
        public void Transfer(TransferArt transferArt, Document document, CustomPostActionDelegate customPostActionFunction)
        {
            // The custom function runs after the commands only if the item is executed
            // synchronously.
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
        }
        #endregion
        #region Filename Functions
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The document is built from the file name alone. The form key defaults to UNSET.
            Document document = DocumentFactory.Create(filename, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Returns the queued instance. The cast throws InvalidCastException if the factory
            // built another Document type. In asynchronous mode the document is returned before
            // its transfer has run.
            return (T) document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The name and the path are passed to the factory separately.
            Document document = DocumentFactory.Create(filename, pathToFile, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T. In
            // asynchronous mode the document comes back untransferred.
            return (T)document;

        }
        #endregion
        #region FileInfo Functions
        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// 
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The document is built from the FileInfo, with the form key defaulting to UNSET.
            Document document = DocumentFactory.Create(fileInfo, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }
        #endregion
        #region Stream Functions
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und einen Stream.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The document takes the caller's stream. The stream is used again by Access below.
            Document document = DocumentFactory.Create(filename, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Runs after the transfer call, so it sees the document as the transfer left it.
            // Through ref the caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und einen Stream.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Runs after the transfer. The caller's stream variable may be replaced before the
            // document is returned.
            iStreamAccess.Access(ref stream, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }
        #endregion
        #region FileName PK_Person Functions
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und die Person für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The person key may be null; it is passed to the factory unchanged.
            Document document = DocumentFactory.Create(filename, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und die Person für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und die Person für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und die Person für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation und die Person für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// 
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The FileInfo and the person key go to the factory unchanged.
            Document document = DocumentFactory.Create(fileInfo, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und die Person für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The stream is used first by the factory and then by Access after the transfer.
            Document document = DocumentFactory.Create(filename, stream, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access runs after the transfer. Through ref the caller may get a different stream
            // object back.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und die Person für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access runs before the document is returned. The caller's stream variable may be
            // replaced.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region FileName PK_Person PK_Person2 Functions
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // Both person keys may be null and are passed unchanged.
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);          
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // Both person keys and the path go to the factory.
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }




        /// <summary>
        /// Akzeptiert einen Dateinamen, ein Historien-Element und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="parentHistoryItem">Das Historien-Element</param>
        /// <param name="fk_person">Der Fremdschlüssel der ersten Person</param>
        /// <param name="fk_person2">Der Fremdschlüssel der zweiten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, ParentHistoryItem parentHistoryItem, Guid? fk_person, Guid? fk_person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // Builds the document from the file and its metadata. The history item is not part of
            // the document.
            Document document = DocumentFactory.Create(filename, pathToFile, fk_person, fk_person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            // The history item is paired with the transfer item as its KeyItem.
            CreateAndExecuteTransferItem(transferArt, document, parentHistoryItem);
        }


        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // Both person keys go to the factory with the FileInfo.
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access runs before the cast and the return.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The object keys array may be null or empty. It is passed unchanged.
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            // The path, the person keys and the object keys all go to the factory.
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The FileInfo, the person keys and the object keys all go to the factory.
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. Through ref the caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access runs before the cast and the return.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, filemanagerFormKey);
            // The action is stored on the item. It is not run by this method itself.
            CreateAndExecuteTransferItem(transferArt, document, action);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, action);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, pathToFile, filemanagerFormKey);
            // The path goes to the factory and the action to the composer.
            CreateAndExecuteTransferItem(transferArt, document, action);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, action);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(fileInfo, filemanagerFormKey);
            // The FileInfo goes to the factory and the action to the composer.
            CreateAndExecuteTransferItem(transferArt, document, action);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, action);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und einen Stream mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, action);
            // Access after the transfer. Through ref the caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und einen Stream mit einer anschließenden Aktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="action">Die Aktion nach der erfolgreichen Übertragung</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Action action, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, action);
            // Access runs before the cast and the return.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, filemanagerFormKey);
            // The custom function runs only on the synchronous path, after all commands.
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
            // In asynchronous mode the returned document has not been transferred, and the custom
            // function has not run.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, pathToFile, filemanagerFormKey);
            // The path goes to the factory and the custom function to the composer.
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(fileInfo, filemanagerFormKey);
            // The FileInfo goes to the factory and the custom function to the composer.
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und einen Stream mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
            // Access runs after the transfer, and so after the custom function when the transfer
            // was synchronous.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und einen Stream mit einer nachfolgenden Funktion.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="customPostActionFunction">Die nachfolgende Funktion</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, CustomPostActionDelegate customPostActionFunction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, customPostActionFunction);
            // Access runs before the cast and the return.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The metadata is passed to the factory as given. Nothing here checks it.
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The FileInfo and the metadata go to the factory as given.
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. Through ref the caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access runs before the cast and the return.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung, ohne den Stream zurückzuschreiben.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // Without ref there is no Access call. The caller's stream is handed to the factory
            // and not written back.
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung, ohne den Stream zurückzuschreiben.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // No Access call here. The cast throws InvalidCastException if the factory's type
            // differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung mit dem Datum der externen Änderung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// <param name="lastModifiedExternaly">Das Datum der externen Änderung</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, DateTime lastModifiedExternaly, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            // The external modification date is set after creation but before the item is
            // composed, so the composed item carries it.
            document.LastModifiedExternally = lastModifiedExternaly;
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung mit dem Web-Status.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// <param name="documentWebStatus">Der Web-Status des Dokuments</param>
        ///
        public void Transfer(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // addElectronicSignature is always false here. The web status is passed to the
            // factory.
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, filemanagerFormKey, false);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung mit dem Web-Status.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// <param name="documentWebStatus">Der Web-Status des Dokuments</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey)
        where T : Document
        {
            // Same factory call as the void overload, with addElectronicSignature fixed to false.
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, filemanagerFormKey, false);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? fk_DocumentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET, bool addElectronicSignature = false)
        where T : Document
        {
            // The electronic signature flag and the web status are both passed to the factory.
            // Only the flag is set; no signing happens here.
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentWebStatus, filemanagerFormKey, addElectronicSignature);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? fk_DocumentWebStatus, Guid? fk_DocumentVorlage, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            // The template key is passed to the factory together with the web status.
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentWebStatus, fk_DocumentVorlage, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? fk_DocumentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET, bool addElectronicSignature = false)
        where T : Document
        {
            // The electronic signature flag is passed to the factory. The stream is accessed only
            // after the transfer call.
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentWebStatus, filemanagerFormKey, addElectronicSignature);
            CreateAndExecuteTransferItem(transferArt, document);
            // Runs after the transfer call, so it sees the document as the transfer left it. The
            // caller's stream variable may be replaced through ref.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The template key and the link are passed to the factory unchanged.
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }


        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            // The template key and the link go to the factory.
            Document document = DocumentFactory.Create(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. Through ref the caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access runs before the cast and the return.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The path, template key and link go to the factory.
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }





        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt,
            string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, bool sign,
            string signUsername, string signPassword, string signReason,
            int signatureWidth, int signatureHeight
            , FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            // The document is first built unsigned from the file at pathToFile. Its PK goes into
            // every exception thrown below. If signing succeeds, this variable is replaced by a
            // new document built from the signed bytes.
            Document document = DocumentFactory.Create(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, 
                fk_DocumentVorlage, link, filemanagerFormKey);
            // Every path through this try ends in the finally block, which hands the document to
            // the transfer. The return below is reached only when signing succeeded, because both
            // failure branches throw.
            try
            {
                // Signing needs both a non-empty user name and a non-empty password. If either is
                // null or empty, the else branch throws ERROR.NoCredentialsFound without calling
                // the signer. The reason and the signature size are not checked.
                if (!string.IsNullOrEmpty(signUsername) && !string.IsNullOrEmpty(signPassword))
                {
                    DocumentSigner dsigner = new DocumentSigner();

                    // The whole content is sent as Base64, which grows it by a third: 3,000,000
                    // bytes become 4,000,000 characters. A null content array makes ToBase64String
                    // throw, and the general catch below wraps that.
                    string base64Data = Convert.ToBase64String(document.DocumentContent_.Data);

                    // The signature box width and height are passed through unchanged. This method
                    // does no range check on them.
                    DocuSignRequest docuSignRequest = dsigner.CreateMessageWithSize(signUsername, signPassword, signReason, signatureWidth, signatureHeight);

                    // The signing endpoint is read from the system settings of the current ticket
                    // on every call. It is not cached in this class.
                    string onPremiseEndpoint = BusinessBaseObject.Ticket.SysEinstellungen["DocuSignInterface.OnPremiseEndpoint"];
                    // Any exception thrown by SignFile is turned into a DocusignException by the
                    // general catch below.
                    DocuSignResponse rsp = dsigner.SignFile(base64Data, docuSignRequest, onPremiseEndpoint);

                    // Only Success decides between the two branches. Partial results in a failed
                    // response are ignored apart from the message used as detail text.
                    if (rsp.Success)
                    {
                        // A SignedDocument that is not valid Base64 throws FormatException here.
                        // The general catch turns it into a DocusignException, and the unsigned
                        // document is still transferred in the finally block.
                        byte[] signedDoc = Convert.FromBase64String(rsp.SignedDocument);
                        MemoryStream msSigned = new MemoryStream(signedDoc);

                        // The signed document is rebuilt with addElectronicSignature false. The
                        // signature flags are then set explicitly below, so they do not depend on
                        // how the factory treats that argument. The stream wraps the decoded byte
                        // array.
                        document = DocumentFactory.Create(filename, msSigned, pk_Person, pk_Person2, 
                            fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, 
                            link, filemanagerFormKey, false);
                        // These three flags and SignedBy go into the transfer item composed in the
                        // finally block. They are set only on the rebuilt, signed instance.
                        document.ElectronicSignature = true;
                        document.AddElectronicSignature = true;
                        document.SignatureWithDocuSign = true;
                        // SignedBy is the person of the logged-in user from the ticket, not a
                        // caller-supplied signer as in the overload that takes Fk_Signer.
                        document.SignedBy = new Guid(BusinessBaseObject.Ticket.User.PK_Person);
                    }
                    else
                    {
                        // DetailMessage prefers the inner cause's message and falls back to the
                        // response's own message. ErrorMessage is a resource key, not display
                        // text.
                        throw new DocusignException()
                        {
                            ErrorMessage = "ERROR.OnSigningDocument",
                            DetailMessage = (rsp.InnerCause != null) ? rsp.InnerCause.Message : rsp.Message,
                            PkDocument = document.PK.ToString()
                        };

                    }
                }
                else
                {
                    // Missing credentials are reported before any network call. The finally block
                    // still runs after this throw.
                    throw new DocusignException()
                    {
                        ErrorMessage = "ERROR.NoCredentialsFound",
                        PkDocument = document.PK.ToString()
                    };
                }
            }
            catch (DocusignException)
            {
                // Rethrowing here keeps a DocusignException raised above from reaching the general
                // handler below, which would wrap it again under a different message key.
                throw;
            }
            catch (Exception e)
            {
                // Any other failure, such as in the signing call or in Base64 decoding, leaves
                // this method as a DocusignException. Callers therefore need to catch only that
                // type. The original exception is not attached.
                throw new DocusignException()
                {
                    ErrorMessage = "ERROR.NoCredentialsFound",
                    PkDocument = document.PK.ToString()
                };

            }
            finally
            {
                // This runs on success and after every throw. It runs before the exception reaches
                // the caller. On failure it gets the unsigned instance built at the start. In
                // synchronous mode the transfer has run before the exception propagates.
                CreateAndExecuteTransferItem(transferArt, document);

            }
            // Returns the signed instance. The cast throws InvalidCastException if the factory
            // built a Document of another type than T.
            return (T)document;
        }
        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The FileInfo, template key and link go to the factory.
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Akzeptiert eine Dateiinformation für zwei Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="fileInfo">Das Informationsobjekt zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Akzeptiert einen Dateinamen, einen Stream und zwei Personen für die Zuordnung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        ///
        public T Transfer<T>(TransferArt transferArt, string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DokumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET, bool addElectronicSignature = false, bool sign = false)
        where T : Document
        {
            // The electronic signature flag goes to the factory. The sign flag below only adds
            // markers.
            Document document = DocumentFactory.Create(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DokumentVorlage, link, filemanagerFormKey, addElectronicSignature);
            // With sign set, the document is only marked as signed by the current user. No signing
            // service is called here, unlike the overload that takes credentials.
            if (sign)
            {
                document.ElectronicSignature = true;
                document.AddElectronicSignature = true;
                document.SignatureWithDocuSign = true;
                // SignedBy comes from the logged-in ticket's person. The flags are set before the
                // item is composed, so the item sees them.
                document.SignedBy = new Guid(BusinessBaseObject.Ticket.User.PK_Person);

            }
            // Queued with the flags set above.
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }


        #endregion
        #region PK and Filemanager Form Key Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The document is looked up by its primary key. A null key is passed unchanged to the
            // factory.
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        #endregion
        #region KeyItem Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="historyPkItem">Die Historien-Element für Kopierfunktion</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, HistoryCopyItem historyCopyItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The history copy item becomes the KeyItem of the queued composite.
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, historyCopyItem);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="historyPkItem">Die Historien-Element für Kopierfunktion</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, HistoryCopyItem historyCopyItem, Action postAction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            // Combines the history copy item with a post action.
            CreateAndExecuteTransferItem(transferArt, document, historyCopyItem, postAction);
        }
        #endregion
        #region Transfer By Pk Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            // The cast throws InvalidCastException if the factory's type differs from T.
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, Action postAction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            // The action is stored on the item by the composer.
            CreateAndExecuteTransferItem(transferArt, document, postAction);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, bool readOnly, Action postAction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The readOnly flag goes to the factory together with the key.
            Document document = DocumentFactory.Create(pk, readOnly, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, postAction);

        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, Action postAction, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, postAction);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="customPostActionDelegate">Die Nachfolgende Funktion</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, CustomPostActionDelegate customPostActionDelegate, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            // The custom function runs only on the synchronous path.
            CreateAndExecuteTransferItem(transferArt, document, customPostActionDelegate);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="customPostActionDelegate">Die Nachfolgende Funktion</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, CustomPostActionDelegate customPostActionDelegate, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, customPostActionDelegate);
            // In asynchronous mode the document returns before its transfer and its custom
            // function.
            return (T)document;
        }
        #endregion
        #region Transfer By Pk Filename Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The path goes to the factory together with the key.
            Document document = DocumentFactory.Create(pk, pathToFile, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }
        #endregion
        #region Transfer By Pk Stream Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk">Flag für Abfrage "Transferwarenkorb nur für Checkin/CheckinAs gesperrte Dokumente"</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, bool checkRollen = true, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The caller's stream goes to the factory.
            Document document = DocumentFactory.Create(pk, stream, filemanagerFormKey);
            // checkRollen reaches the composer unchanged. The default is true.
            CreateAndExecuteTransferItem(transferArt, document, checkRollen);
            // Access after the transfer. Through ref the caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk">Flag für Abfrage "Transferwarenkorb nur für Checkin/CheckinAs gesperrte Dokumente"</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, bool checkRollen, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, filemanagerFormKey);
            // checkRollen has no default in this overload, so the caller must always choose it.
            CreateAndExecuteTransferItem(transferArt, document, checkRollen);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, filemanagerFormKey);
            // checkRollen takes its default, true.
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region Transfer By PK PK_Person Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung einer Person.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The person key may be null; it is passed unchanged.
            Document document = DocumentFactory.Create(pk, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung einer Person.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung einer Person.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung einer Person.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung einer Person.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung einer Person.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region Transfer By PK PK_Person PK_Person2 Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // Both person keys may be null; they are passed unchanged.
            Document document = DocumentFactory.Create(pk, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);            
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);

        }
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region Transfer By PK and PK_Person, PK_Person2, fk_Objects Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            // The object keys array is passed unchanged, whether null or empty.
            CreateAndExecuteTransferItem(transferArt, document); 
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;

        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            // Key, path and metadata go to the factory as given.
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            document.DocumentWebStatus = documentWebStatus;
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            document.DocumentWebStatus = documentWebStatus;
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="filename">Der Dateiname</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="fileInfo">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // Key, FileInfo and metadata go to the factory.
            Document document = DocumentFactory.Create(pk, fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="fileInfo">Der Dateiname</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person2">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, DateTime lastModifiedexternaly, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            // Set before the item is composed, so the transfer carries this date.
            document.LastModifiedExternally = lastModifiedexternaly;
            CreateAndExecuteTransferItem(transferArt, document);
            // The stream is accessed after the transfer call, with the date already on the
            // document.
            iStreamAccess.Access(ref stream, document);
        }


        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt,
            Guid? pk,
            ref Stream stream,
            Guid? pk_Person,
            Guid? pk_Person2,
            Guid[] fk_Objects,
            int systemFileArt,
            string subject,
            DateTime subjectDate,
            string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }


        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The web status goes to the factory with the key and the stream.
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access runs before the cast and the return.
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region Transfer by PK and fk_Objects

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, fk_Objects, filemanagerFormKey);
            // Only the key and the object keys go to the factory.
            CreateAndExecuteTransferItem(transferArt, document);    
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// /// <param name="pk">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// /// <param name="pk">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="pk">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region Transfer By PK PK_Person And fk_Objects Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pk_Person, fk_Objects, filemanagerFormKey);
            // One person key and the object keys go to the factory.
            CreateAndExecuteTransferItem(transferArt, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pk_Person, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="pk_Person">Der Primary-Key der zweiten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
        }
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur Datei</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, pk_Person, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            // Access after the transfer. The caller's stream variable may be replaced.
            iStreamAccess.Access(ref stream, document);

        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="stream">Der Stream</param>
        /// <param name="pk_Person">Der Primary-Key der ersten Person</param>
        /// <param name="fk_Objects">Die Fremdschlüssel zu den Zuordnungen</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, Guid? pk_Person, Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, pk_Person, fk_Objects, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region Tranfer By PK PK_Person PK_Person2 And fk_Objects And CopyItem Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="copyItem">Das Warenkorbelement für die Kopierfunktion</param>
        /// <param name="fk_person">Der Fremdschlüssel der ersten Person</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, CopyItem copyItem, Guid? fk_person, Guid? fk_person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // fk_person and fk_person2 go to the factory in the person-key positions.
            Document document = DocumentFactory.Create(pk, fk_person, fk_person2, filemanagerFormKey);
            // The copy item becomes the KeyItem of the queued composite.
            CreateAndExecuteTransferItem(transferArt, document, copyItem);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="copyItem">Das Warenkorbelement für die Kopierfunktion</param>
        /// <param name="fk_person">Der Fremdschlüssel der ersten Person</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, CopyItem copyItem, Guid? fk_person, Guid? fk_person2, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, fk_person, fk_person2, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, copyItem);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }
        #endregion
        #region Transfer By PK And RenameItem Functions
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="renameItem">Das Warenkorbelement für die Umbenennenfunktion</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            // The rename item becomes the KeyItem of the queued composite. The document is looked
            // up by its key.
            CreateAndExecuteTransferItem(transferArt, document, renameItem);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="renameItem">Das Warenkorbelement für die Umbenennenfunktion</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, renameItem);
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur temporär gespeicherten und neuen Datei</param>
        /// /// <param name="renameItem">Das Warenkorbelement für die Umbenennenfunktion</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, string pathToFile, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, pathToFile, filemanagerFormKey);
            // The path of the newly stored file goes to the factory. The rename item is paired as
            // the KeyItem.
            CreateAndExecuteTransferItem(transferArt, document, renameItem);

        }
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// <param name="pathToFile">Der Pfad zur temporär gespeicherten und neuen Datei</param>
        /// /// <param name="renameItem">Das Warenkorbelement für die Umbenennenfunktion</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, string pathToFile, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, pathToFile, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, renameItem);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="stream">Der Stream des Dokuments</param>
        /// /// <param name="renameItem">Das Warenkorbelement für die Umbenennenfunktion</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, renameItem);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="stream">Der Stream des Dokuments</param>
        /// /// <param name="renameItem">Das Warenkorbelement für die Umbenennenfunktion</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, RenameItem renameItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, renameItem);
            return (T)document;
        }
        #endregion
        #region Transfer By PK And PackageMode
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="stream">Der Stream des Dokuments</param>
        /// /// <param name="packageMode">Der Paketmodus</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, ref Stream stream, PackageMode packageMode, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            Document document = DocumentFactory.Create(pk, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand des Primary-Key und der Zuordnung zweier Personen.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="stream">Der Stream des Dokuments</param>
        /// /// <param name="packageMode">Der Paketmodus</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, ref Stream stream, PackageMode packageMode, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, stream, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document);
            iStreamAccess.Access(ref stream, document);
            return (T)document;
        }
        #endregion
        #region Transfer By TransferItem Function
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand eines fertigen Warenkorbelements für die Übertragung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="transferItem">Das Warenkorbelement für die Übertragung</param>
        /// 
        public void Transfer(TransferArt transferArt, TransferItem transferItem)
        {
            // The ready item is used as it is. Only its transfer kind is overwritten.
            CreateAndExecuteTransferItem(transferArt, transferItem);
        }
        #endregion
        #region Transfer By PK And DeleteLinkItem Function
        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand eines fertigen Warenkorbelements für die Übertragung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="deleteLinkItem">Das Warenkorbelement für die Löschfunktion</param>
        /// 
        public void Transfer(TransferArt transferArt, Guid? pk, DeleteLinkItem deleteLinkItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        {
            // The document is looked up by its key.
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            // The delete-link item becomes the KeyItem of the queued composite.
            CreateAndExecuteTransferItem(transferArt, document, deleteLinkItem);
        }

        ///
        /// <summary>
        /// Übertragen eines Dokuments anhand eines fertigen Warenkorbelements für die Übertragung.
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="pk">Der Primary-Key</param>
        /// /// <param name="deleteLinkItem">Das Warenkorbelement für die Löschfunktion</param>
        /// 
        public T Transfer<T>(TransferArt transferArt, Guid? pk, DeleteLinkItem deleteLinkItem, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UNSET)
        where T : Document
        {
            Document document = DocumentFactory.Create(pk, filemanagerFormKey);
            CreateAndExecuteTransferItem(transferArt, document, deleteLinkItem);
            // The cast throws InvalidCastException if the factory's type differs from T.
            return (T)document;
        }
        #endregion

        #endregion

        #region Private Members for Transfer

        ///
        /// <summary>
        /// Prüfung einer Datei und seines Dateityps ob eine Übertragung möglich ist.
        /// </summary>
        /// <param name="document">Das Dokument</param>
        /// <returns>true/false</returns>
        ///
        private bool Check(Document document)
        {
            // Both checks must pass, in order. The content type check runs only after the general
            // document check succeeded. Any exception counts as a failed check.
            try
            {
                // A new checker instance is created on each call, so no state carries over between
                // documents.
                if (new CheckDocument().Check (document))
                {
                    if (new CheckDocumentContenttype ().Check (document))
                    {
                        return true;
                    }
                }

                return false;
            }
            catch
            {
                // Exceptions from either checker, including those caused by a null document, end
                // here as false.
                return false;
            }
        }
        #region Transfer Base functions

        ///
        /// <summary>
        /// Funktion erstellt ein Transferelement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="transferItem">Das Übertragungselement für die Übertragung</param>
        ///
        private void CreateAndExecuteTransferItem(TransferArt transferArt, TransferItem transferItem)
        {
            // This overload takes a finished item and only stamps the transfer kind on it. Unlike
            // the document-based overloads, it does not add the item to the queue. It executes the
            // item only when its own mode is synchronous.
            transferItem.TransferArt_ = transferArt;

            // The document inside the ready item is checked the same way as in the other
            // overloads.
            if (Check(transferItem.Document_))
            {
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    // The composite carries no KeyItem, so copy, rename or delete-link data cannot
                    // be passed through this path.
                    ExecuteTransferCommands(new TransferItemComposite<KeyItem> (transferItem));
                }
            }
            else
            {
                // On rejection the ready item is marked as failed. Nothing was queued for it here.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }        
        }

        ///
        /// <summary>
        /// Funktion erstellt ein Übertragungselement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt.
        /// Default transferMode=Async, packageMode=Single, compressionMode=Zip
        /// </summary>
        /// <param name="transferArt">Der Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// /// <param name="isMainTransaction">Flag ob Pflichttransaktion für den Übertragungsaufruf</param>
        /// 
        private void CreateAndExecuteTransferItem(TransferArt transferArt, Document document, bool checkRollen = true)
        {
            // The item is composed with this manager's package and compression modes and its
            // transfer mode. It also gets this manager's three event handlers before it is queued.
            // checkRollen is handed to the composer unchanged.
            TransferItem transferItem = CreateTransferItem(transferArt, document, checkRollen);
            // The item is queued before Check runs. A document that fails the check is therefore
            // still queued, marked Error with an ABBORTING result below.
            transferItemQueueManagerMediator.Add(new TransferItemComposite<KeyItem>(transferItem));

            // Check swallows every exception and answers false. A checker that throws is treated
            // as a rejected document and never propagates to the caller.
            if (Check(document))
            {
                // Only synchronous items are executed here, on the caller's thread, before the
                // method returns. In any other mode this method only queues the item.
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    ExecuteTransferCommands(new TransferItemComposite<KeyItem> (transferItem));
                }
            }
            else
            {
                // A rejected document raises no exception. The caller sees the rejection only
                // through the item's status and total result.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }
        }

        ///
        /// <summary>
        /// Funktion erstellt ein Übertragungselement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt.
        /// Default transferMode=Async, packageMode=Single, compressionMode=Zip
        /// </summary>
        /// <param name="transferArt">Der Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="historyCopyItem">Das copyHistoryItem für das Kopierwarenkorboperation</param>
        /// 
        private void CreateAndExecuteTransferItem(TransferArt transferArt, Document document, KeyItem copyItem)
        {
            // Composed without checkRollen, so the composer's default-true path applies. The
            // KeyItem carries the copy, history, rename or delete-link data and is paired with the
            // item in the queued composite.
            TransferItem transferItem = CreateTransferItem(transferArt, document);
            // The queued composite holds both the item and the KeyItem. Commands that need the
            // KeyItem read it from the composite, not from the item.
            transferItemQueueManagerMediator.Add(new TransferItemComposite<KeyItem>(transferItem, copyItem));

            // The check looks only at the document; the KeyItem is not validated here.
            if (Check(document))
            {
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    // For synchronous execution another composite with the same item and KeyItem
                    // is built and run immediately.
                    TransferItemComposite<KeyItem> transferItemComposite = new TransferItemComposite<KeyItem>(transferItem, copyItem);
                    ExecuteTransferCommands(transferItemComposite);
                }
            }
            else
            {
                // The item is marked as failed; the KeyItem stays in the queued composite
                // unchanged.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }
        }

        ///
        /// <summary>
        /// Funktion erstellt ein Übertragungselement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt.
        /// Default transferMode=Async, packageMode=Single, compressionMode=Zip
        /// </summary>
        /// <param name="transferArt">Der Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="historyCopyItem">Das copyHistoryItem für das Kopierwarenkorboperation</param>
        /// 
        private void CreateAndExecuteTransferItem(TransferArt transferArt, Document document, KeyItem copyItem, Action postAction)
        {
            // Combines a KeyItem with a post action. The action is stored on the item by the
            // composer, and the KeyItem goes into the composite.
            TransferItem transferItem = CreateTransferItem(transferArt, document, postAction);
            // Queued before the check, like the other document-based overloads.
            transferItemQueueManagerMediator.Add(new TransferItemComposite<KeyItem>(transferItem, copyItem));

            // Only the document decides whether the item runs or is marked as failed.
            if (Check(document))
            {
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    // The synchronous path builds its own composite with the same item and
                    // KeyItem.
                    TransferItemComposite<KeyItem> transferItemComposite = new TransferItemComposite<KeyItem>(transferItem, copyItem);
                    ExecuteTransferCommands(transferItemComposite);
                }
            }
            else
            {
                // A failed check leaves the queued composite with an Error item and an ABBORTING
                // result.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }
        }

        ///
        /// <summary>
        /// Funktion erstellt ein Transferelement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="transferMode">Die Art der Übertragung</param>
        /// <param name="document">Das Dokument</param>
        ///
        private void CreateAndExecuteTransferItem(TransferArt transferArt, TransferMode transferMode, Document document)
        {
            // Here the item's transfer mode comes from the parameter, not from the manager. One
            // item can run synchronously while the manager is asynchronous, or the other way
            // round.
            TransferItem transferItem = CreateTransferItem(transferArt, transferMode, document);
            transferItemQueueManagerMediator.Add(new TransferItemComposite<KeyItem>(transferItem));

            if (Check(document))
            {
                // TransferMode_ was set from the parameter, so the parameter decides whether
                // execution happens here.
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    ExecuteTransferCommands(new TransferItemComposite<KeyItem> (transferItem));
                }
            }
            else
            {
                // Same failure marking as in the other overloads.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }
        }

        ///
        /// <summary>
        /// Funktion erstellt ein Transferelement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt.
        /// </summary>
        /// <param name="Default transferMode=Async, packageMode=Single, compressionMode=Zip"></param>
        /// <param name="transferArt">Der Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="postAction">Die vorzunehmende Aktion, die nach der erfolgreichen Übertragung unternommen werden soll</param>
        ///
        private void CreateAndExecuteTransferItem(TransferArt transferArt, Document document, Action postAction)
        {
            // The post action is stored on the item by the composer. It is not invoked in
            // ExecuteTransferCommands, which only calls the custom post function.
            TransferItem transferItem = CreateTransferItem(transferArt, document, postAction);
            // Queued before the check, so a rejected document with a post action is still queued.
            transferItemQueueManagerMediator.Add(new TransferItemComposite<KeyItem>(transferItem));

            if (Check(document))
            {
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    ExecuteTransferCommands(new TransferItemComposite<KeyItem> (transferItem));
                }
            }
            else
            {
                // A rejected document never reaches its post action through this method.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }
        }

        ///
        /// <summary>
        /// Funktion erstellt ein Transferelement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="transferMode">Die Art der Übertragung</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="postAction">Die vorzunehmende Aktion, die nach der erfolgreichen Übertragung unternommen werden soll</param>
        ///
        private void CreateAndExecuteTransferItem(TransferArt transferArt, TransferMode transferMode, Document document, Action postAction)
        {
            // Per-item transfer mode combined with a post action. The manager's own transfer mode
            // is not used for this item.
            TransferItem transferItem = CreateTransferItem(transferArt, transferMode, document, postAction);
            transferItemQueueManagerMediator.Add(new TransferItemComposite<KeyItem>(transferItem));

            if (Check(document))
            {
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    ExecuteTransferCommands(new TransferItemComposite<KeyItem> (transferItem));
                }
            }
            else
            {
                // Same failure marking as in the other overloads.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }
        }

        ///
        /// <summary>
        /// Funktion erstellt ein Transferelement mit Hilfe der Dokumentendaten next[param]
        /// und initialisiert dieses. Anschließend werden die erforderlichen Commands für die Übertragung
        /// aufgerufen und ausgeführt
        /// </summary>
        /// <param name="Default transferMode=Async, packageMode=Single, compressionMode=Zip"></param>
        /// <param name="transferArt">Der Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="customPostActionFunction">Die vorzunehmende Aktion, die nach der erfolgreichen Übertragung unternommen werden soll/></param>
        ///
        private void CreateAndExecuteTransferItem(TransferArt transferArt, Document document, CustomPostActionDelegate customPostActionDelegate)
        {
            // The custom function is stored on the item. ExecuteTransferCommands invokes it after
            // all commands have run.
            TransferItem transferItem = CreateTransferItem(transferArt, document, customPostActionDelegate);
            // Queued before the check, like every document-based overload.
            transferItemQueueManagerMediator.Add(new TransferItemComposite<KeyItem>(transferItem));

            if (Check(document))
            {
                // On the synchronous path the custom function runs before this method returns.
                if (transferItem.TransferMode_ == TransferMode.Synchron)
                {
                    ExecuteTransferCommands(new TransferItemComposite<KeyItem> (transferItem));
                }
            }
            else
            {
                // A rejected document never reaches the custom function here.
                transferItem.TransferStatus_ = TransferStatus.Error;
                transferItem.TotalResult_ = new TotalResult (CompensatingTransactionResult.ABBORTING);
            }
        }


        #endregion

        #region Transfer Command Functions

        ///
        /// <summary>
        /// Funktion führt die Übertragungskommandos aus.
        /// </summary>
        /// <param name="transferItemComposite">Übertragungselement für die Übertragung</param>
        ///
		private void ExecuteTransferCommands<T>(TransferItemComposite<T> transferItemComposite) where T : KeyItem
        {
            // The command list depends only on the item. Commands run in array order. An empty
            // array runs nothing but still reaches the custom post function below.
            ITransferCommand<T>[] transferCommands = TransferCommandFactory<T>.CreateCommands(transferItemComposite.TransferItem_);
            foreach (ITransferCommand<T> transferCommand in transferCommands)
            {
                // The status is reset to Start before each command, so every command begins from
                // Start whatever the previous one left. Each assignment may raise the status
                // event.
                transferItemComposite.TransferItem_.TransferStatus_ = TransferStatus.Start;
                // An exception from a command stops the loop and leaves this method. Later
                // commands and the custom post function are then skipped.
                transferCommand.Execute(transferItemComposite);
            }

            // The custom post function runs only after every command returned normally, and only
            // on this synchronous path.
            if (transferItemComposite.TransferItem_.CustomPostActionFunction_ != null)
            {
                // The function receives the item, not the composite, so it cannot see the KeyItem.
                transferItemComposite.TransferItem_.CustomPostActionFunction_.Invoke(transferItemComposite.TransferItem_);
            }
        }
        #endregion

        #region Overload of Create Transfer Item Functions

        ///
        /// <summary>
        /// Overload of Create Transfer Item Function
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <returns>TranferItem</returns>
        /// 
        private TransferItem CreateTransferItem(TransferArt transferArt, Document document, bool checkRollen = true)
        {
            // Uses the manager's current transfer, package and compression modes. A mode changed
            // after construction applies only to items composed afterwards.
            TransferItem transferItem = transferItemComposer.Compose(document, transferArt, transferMode, packageMode, compressionMode, checkRollen);

            // The item's delegates reference this manager, so every live item keeps the manager
            // reachable until the item is released.
            transferItem.OnTransferStatusChanged += new TransferStatusChangedDelegate (tranferItem_OnTransferStatusChanged);
            transferItem.OnPackageTransfered += new PackageTransfered(transferItem_OnPackageTransfered);
            // OnPostActionExecuted is forwarded to this manager's OnPostAction event.
            transferItem.OnPostActionExecuted += new PostActionDelegate(transferItem_OnPostActionExecuted);

            return transferItem;
        }

        ///
        /// <summary>
        /// Overload of Create Transfer Item Function
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <returns>TranferItem</returns>
        /// 
        private TransferItem CreateTransferItem(TransferArt transferArt, TransferMode transferMode, Document document)
        {
            // checkRollen is always true on this path. The transfer mode comes from the argument
            // instead of the field.
            TransferItem transferItem = transferItemComposer.Compose(document, transferArt, transferMode, packageMode, compressionMode, true);

            // The same three handlers are attached as for items composed with the manager's own
            // mode.
            transferItem.OnTransferStatusChanged += new TransferStatusChangedDelegate(tranferItem_OnTransferStatusChanged);
            transferItem.OnPackageTransfered += new PackageTransfered(transferItem_OnPackageTransfered);
            transferItem.OnPostActionExecuted += new PostActionDelegate(transferItem_OnPostActionExecuted);

            return transferItem;
        }

        ///
        /// <summary>
        /// Overload of Create Transfer Item Function
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="postAction">Die vorzunehmende Aktion, die nach der erfolgreichen Übertragung unternommen werden soll</param>
        /// <returns>TranferItem</returns>
        /// 
        private TransferItem CreateTransferItem(TransferArt transferArt, Document document, Action action)
        {
            // The action is handed to the composer. This Compose overload takes no checkRollen
            // argument.
            TransferItem transferItem = transferItemComposer.Compose(document, transferArt, transferMode, packageMode, compressionMode, action);

            // Status, package and post-action events of this item are forwarded to this manager's
            // events.
            transferItem.OnTransferStatusChanged += new TransferStatusChangedDelegate(tranferItem_OnTransferStatusChanged);
            transferItem.OnPackageTransfered += new PackageTransfered(transferItem_OnPackageTransfered);
            transferItem.OnPostActionExecuted += new PostActionDelegate(transferItem_OnPostActionExecuted);

            return transferItem;
        }

        ///
        /// <summary>
        /// Overload of Create Transfer Item Function
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="transferMode">Die Art der Übertragung</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="postAction">Die vorzunehmende Aktion, die nach der erfolgreichen Übertragung unternommen werden soll</param>
        /// <returns>TranferItem</returns>
        /// 
        private TransferItem CreateTransferItem(TransferArt transferArt, TransferMode transferMode, Document document, Action action)
        {
            // The per-item transfer mode and the action are both passed to the composer.
            TransferItem transferItem = transferItemComposer.Compose(document, transferArt, transferMode, packageMode, compressionMode, action);

            transferItem.OnTransferStatusChanged += new TransferStatusChangedDelegate(tranferItem_OnTransferStatusChanged);
            transferItem.OnPackageTransfered += new PackageTransfered(transferItem_OnPackageTransfered);
            transferItem.OnPostActionExecuted += new PostActionDelegate(transferItem_OnPostActionExecuted);

            return transferItem;
        }


        ///
        /// <summary>
        /// Overload of Create Transfer Item Function
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="customPostActionFunction">Die vorzunehmende Aktion, die nach der erfolgreichen Übertragung unternommen werden soll</param>
        /// <returns>TranferItem</returns>
        /// 
        private TransferItem CreateTransferItem(TransferArt transferArt, Document document, CustomPostActionDelegate customPostActionFunction)
        {
            // The custom function is stored on the item and invoked by ExecuteTransferCommands.
            TransferItem transferItem = transferItemComposer.Compose(document, transferArt, transferMode, packageMode, compressionMode, customPostActionFunction);

            transferItem.OnTransferStatusChanged += new TransferStatusChangedDelegate(tranferItem_OnTransferStatusChanged);
            transferItem.OnPackageTransfered += new PackageTransfered(transferItem_OnPackageTransfered);

            return transferItem;
        }

        ///
        /// <summary>
        /// Overload of Create Transfer Item Function
        /// </summary>
        /// <param name="transferArt">Die Übertragungsart</param>
        /// <param name="transferMode">Die Art der Übertragung</param>
        /// <param name="document">Das Dokument</param>
        /// <param name="customPostActionFunction">Die vorzunehmende Aktion, die nach der erfolgreichen Übertragung unternommen werden soll</param>
        /// <returns>TranferItem</returns>
        /// 
        private TransferItem CreateTransferItem(TransferArt transferArt, TransferMode transferMode, Document document, CustomPostActionDelegate customPostActionFunction)
        {
            // The per-item transfer mode and the custom function are both passed to the composer.
            TransferItem transferItem = transferItemComposer.Compose(document, transferArt, transferMode, packageMode, compressionMode, customPostActionFunction);

            transferItem.OnTransferStatusChanged += new TransferStatusChangedDelegate(tranferItem_OnTransferStatusChanged);
            transferItem.OnPackageTransfered += new PackageTransfered(transferItem_OnPackageTransfered);
            transferItem.OnPostActionExecuted += new PostActionDelegate(transferItem_OnPostActionExecuted);

            return transferItem;
        }
        #endregion
        #endregion

    }
}
