/*
 * Models one document of the document manager: its own key and related keys, generated client and
 * server file names, size, dates, hash, encrypted key, content type, and a DocumentContent object
 * that reads the bytes from a local file or a stream. The many constructors chain down to a few
 * that do not chain. These create a new Guid key or take an existing one, and then fill the
 * content from the standard local folder, from an explicit path or FileInfo, or from a stream. The
 * content fields (size, dates, hash, local-existence flag, documentContent_, ContentType_,
 * LocalFileNameWithPath, LocalPath) are shared state. Whichever of GenerateDocumentContent,
 * SetPathToFileContentOptions or StreamContent runs last overwrites them, so the order of those
 * calls in a constructor decides the result. Disposing a document disposes the stream it holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ValnoVio.CypherLib;
using System.Data.SqlTypes;
using DocumentManagerBase;


namespace ValnoVio.DocumentManagerBase
{
    /// <summary>
    /// Klasse zur Beschreibung eines Dokuments
    /// </summary>
    [Serializable()]
    public class Document: IDisposable
    {
        #region Private Felder
        /// <summary>
        /// Name with extension as given to the constructors; the generated client and server names
        /// and the content type are derived from it once, during construction.
        /// </summary>
        private string filename;
        private string contentType;
        /// <summary>
        /// Byte count; constructors take it as int and it is widened here, and the content methods
        /// overwrite it with the real file or stream length when one is found.
        /// </summary>
        private long filesize;
        /// <summary>
        /// Plain number set only by the constructors that take systemFileArt; otherwise it stays 0.
        /// </summary>
        private int systemFileArt;
        private string clientfilename;      //Dateiname im eCert-Filemanager
        private string serverfilename;      //Dateiname im eCert-Server
        /// <summary>
        /// Both dates start at the SQL datetime minimum and are later replaced by file times, the
        /// stream load time or a passed change date.
        /// </summary>
        private DateTime creationdate;
        private DateTime changedate;
        /// <summary>
        /// Filled only by the content methods through HashingComputer.Compute, over the local file
        /// or the stream; remains null when no content is found.
        /// </summary>
        private string hashCode ;           //HashCodeWert zum Laden über den Remoteserver, um Manipulation festzustellen
        /// <summary>
        /// Produced once by Encrypt from pk inside the constructors and not refreshed when PK is
        /// set later.
        /// </summary>
        private string encryptedPK;         //Chiffrierter String des Primärschlüssels
        /// <summary>
        /// Null only for instances from the parameterless constructor or when a null key is passed
        /// in; the filename-based constructors assign a new Guid.
        /// </summary>
        private Guid? pk;                   //Primärschlüssel
        private Guid? fk_Object;
        private Guid? fk_Person;
        private Guid? fk_Person2;
        private Guid? fk_DocumentVorlage;   //Zeiger auf die Dokumentvorlage
        /// <summary>
        /// Created empty by every constructor that does not chain and filled by SaveObjects, so it
        /// is non-null unless replaced through the FK_Objects setter.
        /// </summary>
        private List<Guid> fk_Objects;
        /// <summary>
        /// A fresh Link after construction; IsLink is set only by the link constructors.
        /// </summary>
        private Link link_;                 //LinkDaten zum Dokument
        private Subject subject_;           //Betreff des Dokuments
        private CheckedOutInformation checkedOutInformation_;   //Checked Out Informationen zum Dokument
        /// <summary>
        /// Stays null when no local file or non-empty stream was found; otherwise it holds a path,
        /// compressed path or stream content object.
        /// </summary>
        private DocumentContent documentContent_;               //Dokumentinhalt       
        /// <summary>
        /// Assigned only by the constructor that creates a new key (CheckedIn); the constructors
        /// that take an existing key leave the enum's default value.
        /// </summary>
        private DocumentStatus status;
        #endregion
        #region Öffentliche Eigenschaften

        /// <summary>
        /// Datei- und Extensionsname des Dokuments
        /// </summary>
        public string Filename
        {
            // The setter changes only the name: clientfilename, serverfilename, contentType and
            // the content are not regenerated.
            get { return this.filename; }
            set { this.filename = value; }
        }

        /// <summary>
        /// ContentType des Dokuments
        /// </summary>
        public string ContentType
        {
            // String derived from the file name by ContentTypeGenerator, or supplied by the caller
            // in the copy constructor; distinct from the ContentType_ enum, which records whether
            // content comes from a local path or a stream.
            get { return this.contentType; }
            set { this.contentType = value; }
        }
    
        /// <summary>
        /// Dateigröße des Dokuments
        /// </summary>
        public long Filesize
        {
            get { return this.filesize; }
            set { this.filesize = value; }
        }

        /// <summary>
        /// Systemdokumentart
        /// </summary>
        public int SystemFileArt
        {
            get { return this.systemFileArt; }
            set { this.systemFileArt = value; }
        }
        
        /// <summary>
        /// Dateiname im eCert-Filemanager
        /// </summary>
        public string Clientfilename
        {
            get { return this.clientfilename; }
            set { this.clientfilename = value; }
        }
        
        /// <summary>
        /// Dateiname im eCert-Server
        /// </summary>
        public string Serverfilename
        {
            get { return this.serverfilename; }
            set { this.serverfilename = value; }
        }
    
        /// <summary>
        /// Erstelldatum des Dokuments im Filemanager
        /// </summary>
        public DateTime Creationdate
        {
            get { return this.creationdate; }
            set { this.creationdate = value; }
        }

        /// <summary>
        /// Letztes Änderungsdatum in Filemanager
        /// </summary>
        public DateTime Changedate
        {
            get { return this.changedate; }
            set { this.changedate = value; }
        }

        /// <summary>
        /// HashCode des Dokuments
        /// </summary>
        public string HashCode
        {
            get { return this.hashCode; }
            set { this.hashCode = value; }
        }

        /// <summary>
        /// Chiffrierter Primärschlüssel des Dokuments
        /// </summary>
        public string EncryptedPK
        {
            get { return this.encryptedPK; }
            set { this.encryptedPK = value; }
        }

        /// <summary>
        /// Primärschlüssel des Dokuments
        /// </summary>
        public Guid? PK
        {
            // Setting PK later does not update EncryptedPK or the generated file names; those are
            // computed from the key only inside the constructors.
            get { return this.pk; }
            set { this.pk = value; }
        }       
               
        /// <summary>
        /// Fremdschlüssel auf die Schadennummer
        /// </summary>
        public Guid? FK_Object
        {
            get { return this.fk_Object; }
            set { this.fk_Object = value; }
        }
                         
        /// <summary>
        /// Fremdschlüssel auf die Geschäftspartnerunternehmensnummer
        /// </summary>
        public Guid? FK_Person
        {
            get { return this.fk_Person; }
            set { this.fk_Person = value; }
        }

        /// <summary>
        /// Fremdschlüssel auf die Geschäftspartnerpersonennummer
        /// </summary>
        public Guid? FK_Person2
        {
            get { return this.fk_Person2; }
            set { this.fk_Person2 = value; }
        }

        /// <summary>
        /// Primärschlüssel auf die DocumenteVorlage
        /// </summary>
        public Guid? FK_DocumentVorlage
        {
            get { return this.fk_DocumentVorlage; }
            set { this.fk_DocumentVorlage = value; }
        }

        /// <summary>
        /// Liste der referenzierten Objekte
        /// </summary>
        public List<Guid> FK_Objects
        {
            // Returns the live list, so changes made by the caller affect this document directly.
            get { return this.fk_Objects; }
            set { this.fk_Objects = value; }
        }
        
        /// <summary>
        /// Link Objekt des Dokuments
        /// </summary>
        public Link Link_
        {
            get { return this.link_; }
            set { this.link_ = value; }
        }

        /// <summary>
        /// Subject Objekt des Dokuments
        /// </summary>
        public Subject Subject_
        {
            get { return this.subject_; }
            set { this.subject_ = value; }
        }

        /// <summary>
        /// CheckedOutInformation des Dokuments
        /// </summary>
        public CheckedOutInformation CheckedOutInformation_
        {
            get { return this.checkedOutInformation_; }
            set { this.checkedOutInformation_ = value; }
        }

        /// <summary>
        /// Dokumentinhalt
        /// </summary>
        public DocumentContent DocumentContent_
        {
            // Readers must allow for null, as the content methods leave it unset when nothing was
            // found.
            get { return this.documentContent_; }
            set { this.documentContent_ = value; }
        }

        /// <summary>
        /// Status des Dokuments
        /// </summary>
        public DocumentStatus Status
        {
            get { return this.status; }
            set { this.status = value; }
        }
        #endregion
        #region Zusätzliche Felder
        // Folgende Felder sind nötig, da die ContentType Deklaration im endgültigen Datentyp
        // keinen Sinn ergibt

        //Einstellung für den Contructur (XML-Datei)
        private ContentType contentType_;
        private bool changedContentType_;
        private string originalContentType_;

        //Einstellungen (Freifeld)
        private string comment;
        
        //Pfad des Dokuments im lokalen Verzeichnis
        private string localPath;

        //ContentTypeFile des Dokuments im lokalen Verzeichnis
        private string localFileNameWithPath;
        //ExistCheck ob die Datei lokal vorliegt.
        private bool localFileExists;
            
        //Standardmäßig nicht ReadOnly
        private bool readOnly_;

        //Status-Info - normalerweise false, da aktuelle Dokumente
        private int? documentWebStatus;

        //Stream für das Dokument
        private Stream stream_;

        //Hochgeladene Datei
        private TotalResult totalResult_;

        //MVC FilemanagerFormKey
        private FilemanagerFormKey filemanagerFormKey_;

        //UploadWeb
        private bool uploadWeb_;

        //AddSignature
        private bool addElectronicSignature;

        //ElectronicSignature
        private bool electronicSignature;
        #endregion

        #region Erweiterungen
        /// <summary>
        /// Kontentyp
        /// </summary>
        public ContentType ContentType_
        {
            get { return this.contentType_; }
            set { this.contentType_ = value; }
        }

        /// <summary>
        /// Geändeter Kontenttyp - für internen Gebrauch
        /// </summary>
        public bool ChangedContentType_
        {
            // Set to true only by the constructor that copies a document with a caller-chosen
            // content type, together with OriginalContentType_.
            get { return this.changedContentType_; }
            set { this.changedContentType_ = value; }
        }

        /// <summary>
        /// Originaler Kontenttyp - für internen Gebrauch
        /// </summary>
        public string OriginalContentType_
        {
            // Holds the source document's ContentType string; only the copying constructor sets
            // it.
            get { return this.originalContentType_; }
            set { this.originalContentType_ = value; }
        }
        
        /// <summary>
        /// Freitext
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }
              
        /// <summary>
        /// Pfad des Dokuments im lokalen Verzeichnis
        /// </summary>
        public string LocalPath
        {
            get { return this.localPath; }
            set { this.localPath = value; }
        }

        /// <summary>
        /// Lokaler Dateipfad im lokalen Verzeichnis
        /// </summary>
        public string LocalFileNameWithPath
        {
            // Set by every content method; after a stream load it is the standard folder plus the
            // client name, even though the content is read from the stream.
            get { return this.localFileNameWithPath; }
            set { this.localFileNameWithPath = value; }
        }

        /// <summary>
        /// Existenzcheck für das Dokument
        /// </summary>
        public bool LocalFileExists
        {
            // True after a path-based load found the file; StreamContent forces it to false.
            get { return this.localFileExists; }
            set { this.localFileExists = value; }
        }

        /// <summary>
        /// Status des Dokuments
        /// </summary>
        public bool ReadOnly
        {
            get { return this.readOnly_; }
            set { this.readOnly_ = value; }
        }

        /// <summary>
        /// Status des Dokuments
        /// </summary>
        public int? DocumentWebStatus
        {
            // Null unless one of the web-status constructors passed a value.
            get { return this.documentWebStatus; }
            set { this.documentWebStatus = value; }
        }
        #endregion

        #region Stream für Dokument
        /// <summary>
        /// Stream für das Dokument
        /// </summary>
        public Stream Stream_
        {
            // Whatever stream this holds when Dispose() runs is disposed with the document,
            // including one assigned through this setter.
            get { return this.stream_; }
            set { this.stream_ = value; }
        }
        #endregion

        #region Hochgeladene Datei
        /// <summary>
        /// Hochgeladene Datei
        /// </summary>
        public TotalResult TotalResult_
        {
            get { return this.totalResult_; }
            set { this.totalResult_ = value; }
        }
        #endregion

        #region FilemanagerFormKey
        /// <summary>
        /// FilemanagerFormKey
        /// </summary>
        public FilemanagerFormKey FilemanagerFormKey_
        {
            // Starts as NotSet; the constructors copy in their filemanagerFormKey argument, which
            // also defaults to NotSet.
            get { return this.filemanagerFormKey_; }
            set { this.filemanagerFormKey_ = value; }
        }
        #endregion

        #region UploadWeb
        /// <summary>
        /// UploadWeb
        /// </summary>
        public bool UploadWeb_
        {
            // False unless a constructor received uploadWeb as true.
            get { return this.uploadWeb_; }
            set { this.uploadWeb_ = value; }
        }
        #endregion

        #region AdddSignature
        /// <summary>
        /// ElectronicSignature
        /// </summary>
        public bool AddElectronicSignature
        {
            // Only the path and stream constructors with an addElectronicSignature parameter set
            // this.
            get { return this.addElectronicSignature; }
            set { this.addElectronicSignature = value; }
        }
        #endregion

        #region ElectronicSignature
        /// <summary>
        /// ElectronicSignature
        /// </summary>
        public bool ElectronicSignature
        {
            get { return this.electronicSignature; }
            set { this.electronicSignature = value; }
        }
        #endregion

        #region SignatureWithDocuSign
        /// <summary>
        /// SignatureWithDocuSign
        /// </summary>
        public bool SignatureWithDocuSign { get; set; }
        #endregion

        #region LastModifiedExternally
        /// <summary>
        /// LastModifiedExternally
        /// </summary>
        public DateTime? LastModifiedExternally { get; set; }
        #endregion

        #region SignedBy
        /// <summary>
        /// SignedBy
        /// </summary>
        public Guid SignedBy { get; set; }
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Anlegen eine Instanz vom Typ Document
        /// </summary>
        public Document()
        {
            // SqlDateTime.MinValue is the lowest value SQL Server's datetime type accepts;
            // DateTime.MinValue lies outside that range.
            creationdate = SqlDateTime.MinValue.Value;
            changedate = SqlDateTime.MinValue.Value;
            // Every constructor that does not chain creates these objects, so fk_Objects, link_
            // and subject_ are non-null after construction.
            fk_Objects = new List<Guid>();
            link_ = new Link();
            subject_ = new Subject();
            // NotSet is the starting key; the parameterless constructor keeps it.
            filemanagerFormKey_ = FilemanagerFormKey.NotSet;

        }
        #region Init
        /// <summary>
        /// Um die untergeordneten Objekten mit den passenden Informationen zu füllen
        /// </summary>
        /// <param name="filename">Dateinamen des Dokuments</param>
        /// <param name="checkedOutInformation">CheckedOut Informationen zum Dokument</param>
        public Document(string filename, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
        {
            // Base for all filename-only constructors: starts from the same defaults as the
            // parameterless one, then gives the document a new key and derives its names, content
            // and content type.
            creationdate = SqlDateTime.MinValue.Value;
            changedate = SqlDateTime.MinValue.Value;
            fk_Objects = new List<Guid>();
            link_ = new Link();
            subject_ = new Subject();
            // Reset to NotSet here and replaced by the parameter further down.
            filemanagerFormKey_ = FilemanagerFormKey.NotSet;
            // A new Guid on every call, so two documents built from the same file name get
            // different keys and different generated file names.
            pk = Guid.NewGuid();
            this.filename = filename;
            this.status = DocumentStatus.CheckedIn;
            // Must follow the key assignment, because Encrypt reads the pk just set.
            this.encryptedPK = Encrypt(pk);
            checkedOutInformation_ = checkedOutInformation;
            readOnly_ = false;
            subject_.Subject_ = String.Empty;
            // Local time at construction; the Filemanager constructors overwrite it with the
            // passed subject date.
            subject_.SubjectDate_ = DateTime.Now;
            filemanagerFormKey_ = filemanagerFormKey;
            uploadWeb_ = uploadWeb;
            // Order matters. GenerateDocumentContent builds the local path from clientfilename, so
            // GenerateFilename must run first. GenerateContentType runs after it, so the
            // compression check inside GenerateDocumentContent sees contentType as it stood before
            // this constructor set it.
            GenerateFilename(pk, filename);
            GenerateDocumentContent();
            GenerateContentType(filename);
        }

        /// <summary>
        /// Um die untergeordneten Objekten mit den passenden Informationen zu füllen
        /// </summary>
        /// <param name="filename">Dateinamen des Dokuments</param>
        /// <param name="stream">Stream für das Dokument</param>
        /// <param name="checkedOutInformation">CheckedOut Informationen zum Dokument</param>
        public Document(string filename, Stream stream, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)            
            :this(filename, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {            
            // Runs after the base constructor, so stream values replace whatever
            // GenerateDocumentContent found in the standard folder. Size, dates and hash come from
            // the stream, LocalFileExists becomes false and, for a non-empty stream, the content
            // object becomes the stream one.
            StreamContent(stream);
        }

        /// <summary>
        /// Um die untergeordneten Objekten mit den passenden Informationen zu füllen
        /// </summary>
        /// <param name="filename">Dateinamen des Dokuments</param>
        /// <param name="pathToFile">Quelle des Dokuments</param>
        /// <param name="checkedOutInformation">CheckedOut Informationen zum Dokument</param>
        public Document(string filename, string pathToFile, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {                      
            // If pathToFile (or pathToFile plus the file name) exists, its data replaces the
            // standard-folder results; if not, the base constructor's results stay.
            PathToFileContent(filename, pathToFile);
        }

        /// <summary>
        /// Um die untergeordneten Objekten mit den passenden Informationen zu füllen
        /// </summary>
        /// <param name="fileInfo">Informationen zur Datei</param>
        /// <param name="checkedOutInformation">CheckedOut Informationen zum Dokument</param>
        /// <param name="filemanagerFormKey">LetterSender</param>
        public Document(FileInfo fileInfo, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(fileInfo.Name, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // The base got only fileInfo.Name, so the standard-folder lookup used the bare name;
            // this then loads the actual file if it exists.
            PathToFileContent(fileInfo);
        }

        /// <summary>
        /// Um die untergeordneten Objekten mit den passenden Informationen zu füllen
        /// </summary>
        /// <param name="document">Dokumentenobjekt</param>
        /// <param name="contentType">ContentType durch den Benutzer angepasst</param>
        /// <param name="checkedOutInformation">CheckedOut Informationen zum Dokument</param>
        public Document(Document document, string contentType, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(document.PK, document.Filename, (int)document.Filesize, document.Changedate, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {        
            // Records the source document's content type as the original and replaces the type
            // that the base constructor derived from the file name with the caller's choice.
            ChangedContentType_ = true;
            OriginalContentType_ = document.ContentType;              
            this.contentType = contentType;
            // GenerateDocumentContent set LocalFileNameWithPath to the standard folder plus the
            // generated client name. If that file exists it is reloaded here, which yields an
            // uncompressed PathToFileDocumentContent even where GenerateDocumentContent chose the
            // compressed one.
            FileInfo fileInfo = new FileInfo(LocalFileNameWithPath);
            if (fileInfo.Exists)
            {
                PathToFileContent(fileInfo);
            }
        }

        /// <summary>
        /// Um die untergeordneten Objekten mit den passenden Informationen zu füllen
        /// </summary>
        /// <param name="filename">Dateinamen des Dokuments</param>
        /// <param name="pathToFile">Quelle des Dokuments</param>
        /// <param name="link">Linkdokument</param>
        /// <param name="checkedOutInformation">CheckedOut Informationen zum Dokument</param>
        public Document(string filename, string pathToFile, bool link, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {                      
            // Replaces the Link made by the base constructor and marks this document as a link
            // whose target is pathToFile; content is then loaded from that path or from the file
            // name inside it.
            this.link_ = new Link();
            this.link_.IsLink = true;
            this.link_.DocumentLink = pathToFile;
            PathToFileContent(filename, pathToFile);
        }
        //GP PK
        public Document(string filename, Guid? fk_Person, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Only adds the person key; name, key and content come from the base constructor.
            this.fk_Person = fk_Person; 
        }

        /// <summary>
        /// Path variant: the chained constructor loads the content first, then the person key is
        /// set.
        /// </summary>
        public Document(string filename, string pathToFile, Guid? fk_Person, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pathToFile, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.fk_Person = fk_Person; 
        }

        /// <summary>
        /// Chains to the filename base constructor rather than the FileInfo one, so the file itself
        /// is loaded in this body.
        /// </summary>
        public Document(FileInfo fileInfo, Guid? fk_Person, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(fileInfo.Name, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.fk_Person = fk_Person;
            PathToFileContent(fileInfo);
        }

        /// <summary>
        /// Stream variant: StreamContent has already run in the chained constructor before the
        /// person key is stored.
        /// </summary>
        public Document(string filename, Stream stream, Guid? fk_Person, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, stream, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.fk_Person = fk_Person;
        }

        //GP PK1, GP PK2
        public Document(string filename, Guid? fk_Person, Guid? fk_Person2, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Adds the second person key on top of the first-person constructor chain.
            this.fk_Person2 = fk_Person2;
        }

        #region Objekt und GP
        /// <summary>
        /// Adds object keys after the path content and first person key are set.
        /// </summary>
        public Document(string filename, string pathToFile, Guid? fk_Person, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pathToFile, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {         
            // A null array leaves the list empty, as the base constructor created it.
            this.SaveObjects(fk_Objects);
        }

        /// <summary>
        /// Internal counterpart of the path variant for streams; only code inside the assembly can
        /// create documents this way.
        /// </summary>
        internal Document(string filename, Stream stream, Guid? fk_Person, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, stream, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.SaveObjects(fk_Objects);
        }
        #endregion

        #region GP PK1, PK2
        //GP PK1, GP PK2
        public Document(string filename, string pathToFile, Guid? fk_Person, Guid? fk_Person2, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pathToFile, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // The second person key is set after the path content has been loaded by the chain.
            this.fk_Person2 = fk_Person2;
        }
        /// <summary>
        /// Chains through the filename and person constructor, then loads the file described by
        /// fileInfo.
        /// </summary>
        public Document(FileInfo fileInfo, Guid? fk_Person, Guid? fk_Person2, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(fileInfo.Name, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Both person keys are stored before the file content is applied; PathToFileContent
            // does not read them.
            this.fk_Person2 = fk_Person2;
            PathToFileContent(fileInfo);
        }

        /// <summary>
        /// Stream variant with two person keys; the stream was consumed by the chained constructor.
        /// </summary>
        public Document(string filename, Stream stream, Guid? fk_Person, Guid? fk_Person2, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, stream, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.fk_Person2 = fk_Person2;
        }

        #region Objekt und GP
        /// <summary>
        /// No content source is given, so only the base standard-folder lookup applies.
        /// </summary>
        public Document(string filename, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, fk_Person, fk_Person2, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.SaveObjects(fk_Objects);
        }

        /// <summary>
        /// The cast turns the non-nullable person key into Guid?, so the call resolves to the path
        /// constructor taking two nullable person keys.
        /// </summary>
        public Document(string filename, string pathToFile, Guid fk_Person, Guid? fk_Person2, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pathToFile, (Guid?)fk_Person, fk_Person2, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.SaveObjects(fk_Objects);
        }

        /// <summary>
        /// Stream, two person keys and object keys; SaveObjects runs last.
        /// </summary>
        public Document(string filename, Stream stream, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, stream, fk_Person, fk_Person2, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.SaveObjects(fk_Objects);
        }
        #endregion
        #endregion
       
        //Im Filemanager
        public Document(string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Type number, subject, subject date and comment are set after the key and relation
            // chain; the subject values replace the empty subject and current time set by the
            // base.
            this.systemFileArt = systemFileArt;
            this.Subject_.Subject_ = subject;
            this.Subject_.SubjectDate_ = subjectDate;
            this.comment = comment;
        }

        //Für die externe Zugänge NUR für den Document Manages gedacht! Der Documentstatus in WEB
        public Document(string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Web status stays null in every constructor that does not take it.
            this.documentWebStatus = documentWebStatus;         
        }
        //Im Filemanager

      
        //Im Filemanager
        public Document(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Content from an explicit path replaces the standard-folder results of the chain.
            PathToFileContent(filename, pathToFile);
        }

        /// <summary>
        /// Web-status Filemanager variant with an explicit path and the signature flag.
        /// </summary>
        public Document(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false, bool addElectronicSignature = false)
            : this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        {
            // Stored before content is loaded; the constructors without this parameter leave it
            // false.
            this.addElectronicSignature = addElectronicSignature;
            PathToFileContent(filename, pathToFile);
        }

        //Im Filemanager
        public Document(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, Guid? fk_DocumentVorlage, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // The setter only assigns the template key; content loading follows.
            this.FK_DocumentVorlage = fk_DocumentVorlage;
            PathToFileContent(filename, pathToFile);
        }

        //Im Filemanager
        public Document(FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(fileInfo.Name, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Loads the file described by fileInfo over the standard-folder results of the chain.
            PathToFileContent(fileInfo);
        }

        //Im Filemanager
        public Document(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {            
            // Stream content replaces the standard-folder results; see StreamContent for which
            // fields change.
            StreamContent(stream);
        }

        //Im Filemanager
        public Document(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false, bool addElectronicSignature = false)
            : this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // The signature flag is set first, then the stream is applied.
            this.addElectronicSignature = addElectronicSignature;
            StreamContent(stream);
        }

        /// <summary>
        /// Builds a document with a template key and an optional link but no explicit content
        /// source, so only the base standard-folder lookup applies.
        /// </summary>
        public Document(string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {            
            this.FK_DocumentVorlage = fk_DocumentVorlage;
            // Null and empty strings leave Link_ as the base created it; any other value,
            // including whitespace, marks it as a link. Example: link "x" sets IsLink true and
            // DocumentLink "x".
            if (link != null && link != String.Empty)
            {
                Link_.IsLink = true;
                Link_.DocumentLink = link;
            }
        }
       
        /// <summary>
        /// Template and link variant that also loads content from an explicit path.
        /// </summary>
        public Document(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            PathToFileContent(filename, pathToFile);
        }

        /// <summary>
        /// Template and link variant that loads the file described by fileInfo.
        /// </summary>
        public Document(FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(fileInfo.Name, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            PathToFileContent(fileInfo);
        }
        
        /// <summary>
        /// Template and link variant with stream content and the signature flag.
        /// </summary>
        public Document(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage, string link, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false, bool addElectronicSignature = false)
            :this(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, fk_DocumentVorlage, link, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // The flag is stored before StreamContent runs; neither step depends on the other.
            this.addElectronicSignature = addElectronicSignature;
            StreamContent(stream);
        }

        //Urel-Dokumente
        public Document(Guid? pk, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
        {
            // Key-only constructor: no file name, no checked-out information, no generated names
            // and no content lookup, so clientfilename, serverfilename, contentType and
            // documentContent_ stay null.
            creationdate = SqlDateTime.MinValue.Value;
            changedate = SqlDateTime.MinValue.Value;
            fk_Objects = new List<Guid>();
            link_ = new Link();
            subject_ = new Subject();
            filemanagerFormKey_ = FilemanagerFormKey.NotSet;
            this.pk = pk;
            // The encrypted key is derived from the passed key, which may be null.
            encryptedPK = Encrypt(this.pk);
            subject_.Subject_ = String.Empty;
            subject_.SubjectDate_ = DateTime.Now;
            filemanagerFormKey_ = filemanagerFormKey;
            uploadWeb_ = uploadWeb;
        }

        //Verwieseneanlage
        public Document(Guid? pk, string filename, int filesize, DateTime changedate, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
        {
            // Base for documents with an existing key: takes the key, name, size and change date
            // from the caller, then derives names, content type and content.
            creationdate = SqlDateTime.MinValue.Value;
            // Overwritten by the passed change date a few lines down.
            this.changedate = SqlDateTime.MinValue.Value;
            fk_Objects = new List<Guid>();
            link_ = new Link();
            subject_ = new Subject();
            filemanagerFormKey_ = FilemanagerFormKey.NotSet;
            this.pk = pk;
            this.encryptedPK = Encrypt(this.pk);
            this.filename = filename;
            // The passed size and change date survive only if no file is found in the standard
            // folder; GenerateDocumentContent replaces size, both dates and the hash when one is
            // found.
            this.filesize = filesize;
            this.changedate = changedate;
            checkedOutInformation_ = checkedOutInformation;
            subject_.Subject_ = string.Empty;
            subject_.SubjectDate_ = DateTime.Now;
            filemanagerFormKey_ = filemanagerFormKey;
            uploadWeb_ = uploadWeb;
            // Here the content type is derived before GenerateDocumentContent, unlike in the
            // new-key constructor, so the compression exclusion check compares against the type
            // derived from this file name.
            GenerateFilename(this.pk, this.filename);
            GenerateContentType(this.filename);
            GenerateDocumentContent();
        }

        //Verwieseneanlage + Link
        public Document(Guid? pk, string filename, int filesize, DateTime changedate, string pathToFile, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
        {
            // Like the existing-key base but without the standard-folder lookup: content comes
            // only from pathToFile.
            creationdate = SqlDateTime.MinValue.Value;
            this.changedate = SqlDateTime.MinValue.Value;
            fk_Objects = new List<Guid>();
            link_ = new Link();
            subject_ = new Subject();
            filemanagerFormKey_ = FilemanagerFormKey.NotSet;
            this.pk = pk;
            this.encryptedPK = Encrypt(this.pk);
            this.filename = filename;
            this.filesize = filesize;
            this.changedate = changedate;
            checkedOutInformation_ = checkedOutInformation;
            subject_.Subject_ = string.Empty;
            subject_.SubjectDate_ = DateTime.Now;
            filemanagerFormKey_ = filemanagerFormKey;
            uploadWeb_ = uploadWeb;
            GenerateFilename(this.pk, this.filename);
            GenerateContentType(this.filename);
            // If neither pathToFile nor pathToFile plus the name exists, documentContent_,
            // LocalFileNameWithPath and LocalPath stay null, ContentType_ keeps its default, and
            // the passed size and change date remain.
            PathToFileContent(this.filename, pathToFile);
        }

        //GP PK
        public Document(Guid? pk, string filename, int filesize, DateTime changedate, Guid? pk_Person, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(pk, filename, filesize, changedate, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Adds the person key to an existing-key document after its content lookup.
            fk_Person = pk_Person;
        }

        /// <summary>
        /// Existing-key constructor for stream content; it also skips the standard-folder lookup.
        /// </summary>
        public Document(Guid? pk, string filename, int filesize, DateTime changedate, Stream stream, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
        {
            creationdate = SqlDateTime.MinValue.Value;
            this.changedate = SqlDateTime.MinValue.Value;
            fk_Objects = new List<Guid>();
            link_ = new Link();
            subject_ = new Subject();
            filemanagerFormKey_ = FilemanagerFormKey.NotSet;
            this.pk = pk;
            this.encryptedPK = Encrypt(this.pk);
            this.filename = filename;
            this.filesize = filesize;
            this.changedate = changedate;
            checkedOutInformation_ = checkedOutInformation;
            subject_.Subject_ = string.Empty;
            subject_.SubjectDate_ = DateTime.Now;
            filemanagerFormKey_ = filemanagerFormKey;
            uploadWeb_ = uploadWeb;
            GenerateFilename(this.pk, this.filename);
            GenerateContentType(this.filename);
            // StreamContent sets the size to the stream length and both dates to now, so the
            // filesize and changedate arguments are replaced. Example: filesize 500 with a
            // 2000-byte stream ends with Filesize 2000.
            StreamContent(stream);
        }

        /// <summary>
        /// Existing key, explicit path and person key; the path is resolved before the key is
        /// stored.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, string pathToFile, Guid? fk_Person, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, pathToFile, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        {
            // Only the person key is added here.
            this.fk_Person = fk_Person;
        }
        
        /// <summary>
        /// Existing key, stream and person key; the stream values are already in place.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Stream stream, Guid? fk_Person, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, stream, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.fk_Person = fk_Person;
        }

        //GP PK1, GP PK2
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Guid? fk_Person, Guid? fk_Person2, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.fk_Person2 = fk_Person2;
        }

        /// <summary>
        /// Existing key, both person keys and object keys, with the standard-folder lookup from the
        /// base.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, fk_Person, fk_Person2, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Replaces the empty list with the given object keys, unless the array is null.
            SaveObjects(fk_Objects);
        }

        //Objekt
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        {
            // Object keys for an existing-key document without person keys.
            SaveObjects(fk_Objects);
        }

        /// <summary>
        /// Existing key with explicit path content and object keys.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, string pathToFile, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, pathToFile, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            SaveObjects(fk_Objects);
        }

        /// <summary>
        /// Existing key with stream content and object keys.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Stream stream, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, stream, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        {
            SaveObjects(fk_Objects);
        }

        //GP PK
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Guid? fk_Person, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Object keys after the person-key chain.
            SaveObjects(fk_Objects);
        }
        
        /// <summary>
        /// Existing key, path, person and object keys, each applied in chain order.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, string pathToFile, Guid? fk_Person, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, pathToFile, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            SaveObjects(fk_Objects);
        }

        /// <summary>
        /// Existing key, stream, person and object keys, each applied in chain order.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Stream stream, Guid? fk_Person, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, stream, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        {
            SaveObjects(fk_Objects);
        }

        //GP PK1, GP PK2
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, string pathToFile, Guid? fk_Person, Guid? fk_Person2, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, pathToFile, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        { 
            // Second person key after path content and first person key.
            this.fk_Person2 = fk_Person2;
        }
        
        /// <summary>
        /// Stream variant with two person keys and an existing key.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Stream stream, Guid? fk_Person, Guid? fk_Person2, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, stream, fk_Person, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        { 
            this.fk_Person2 = fk_Person2;
        }

        //Objekt und GP
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, string pathToFile, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this (PK, filename, filesize, changedate, pathToFile, fk_Person, fk_Person2, checkedOutInformation, filemanagerFormKey, uploadWeb)        
        { 
            // Object keys are stored last, after path content and both person keys.
            SaveObjects(fk_Objects);
        }

        //Im Filemanager
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, pk_Person, pk_Person2, fk_Objects, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Mirror of the new-key Filemanager constructor, but for an existing key; the subject
            // values replace the empty subject and current time.
            this.systemFileArt = systemFileArt;
            this.Subject_.Subject_ = subject;
            this.Subject_.SubjectDate_ = subjectDate;
            this.comment = comment;
        }

        //Im Filemanager
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, bool readOnly, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            : this(PK, filename, filesize, changedate, pk_Person, pk_Person2, fk_Objects, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.systemFileArt = systemFileArt;
            this.Subject_.Subject_ = subject;
            this.Subject_.SubjectDate_ = subjectDate;
            this.comment = comment;
            // The only constructor that sets readOnly_; all others leave it false.
            this.readOnly_ = readOnly;
        }

        //Im Filemanager
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, pk_Person, pk_Person2, fk_Objects, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            this.systemFileArt = systemFileArt;
            this.Subject_.Subject_ = subject;
            this.Subject_.SubjectDate_ = subjectDate;
            this.comment = comment;
            // Stores the web status after the shared Filemanager fields.
            this.documentWebStatus = documentWebStatus;
        }            
        
        //Im Filemanager
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Uses the Filename property, which holds the name passed down the chain, to resolve
            // pathToFile.
            PathToFileContent(Filename, pathToFile);
        }
        
        //Im Filemanager
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, fileInfo.Name, filesize, changedate, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Loads the file described by fileInfo; the chained call used fileInfo.Name as the
            // document name.
            PathToFileContent(fileInfo);
        }

        //Im Filemanager
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {            
            // Stream content replaces the standard-folder results of the existing-key chain.
            StreamContent(stream);
        }

        /// <summary>
        /// Web-status variant for an existing key with stream content.
        /// </summary>
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            : this(PK, filename, filesize, changedate, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            StreamContent(stream);
        }

        //Datenbankdokumenten
        public Document(Guid? PK, string filename, int filesize, DateTime changedate, Stream stream, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects, CheckedOutInformation checkedOutInformation, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.NotSet, bool uploadWeb = false)
            :this(PK, filename, filesize, changedate, stream, fk_Person, fk_Person2, checkedOutInformation, filemanagerFormKey, uploadWeb)
        {
            // Object keys are applied after the stream and both person keys.
            SaveObjects(fk_Objects);
        }
        #endregion
        #endregion
        #region Interne Methoden
        /// <summary>
        /// Um Stream-Inhalte zu erstellen
        /// </summary>
        /// <param name="stream">Dokument-Stream</param>
        public void StreamContent(Stream stream)
        {
            //Stream hat immer existiert.
            filesize = stream.Length;
            // Reading Length requires a non-null stream that supports seeking (otherwise
            // NullReferenceException or NotSupportedException); the hash is computed before the
            // stream is stored.
            hashCode = HashingComputer.Compute(stream);            
            // From here on the document owns the stream: Dispose() disposes it.
            stream_ = stream;
            // Forced to false even if the standard-folder lookup had found a file, since the
            // content now comes from the stream.
            localFileExists = false;
            // Both dates become the load time, replacing any file or caller-supplied dates.
            changedate = DateTime.Now;
            creationdate = DateTime.Now;

            // A zero-length stream leaves documentContent_ unchanged: null for the existing-key
            // stream constructors, or whatever GenerateDocumentContent set in the new-key chain.
            if (stream.Length > 0)
            {
                filesize = stream.Length;
                documentContent_ = new StreamDocumentContent(stream);
            }

            // Set even for an empty stream, so ContentType_ can read Stream while documentContent_
            // holds no stream content object.
            ContentType_ = ValnoVio.DocumentManagerBase.ContentType.Stream;

            // The local paths point at the standard folder plus the generated client name; with a
            // null clientfilename the concatenation yields just the folder path.
            LocalFileNameWithPath = LocalStandardDocumentPath.LocalPath + clientfilename;
            LocalPath = LocalStandardDocumentPath.LocalPath;
        }

        /// <summary>
        /// Um Pfad-Inhalte zu erstellen
        /// </summary>
        /// <param name="filename">Dokumentenname</param>
        /// <param name="pathToFile">Lokaler Pfad</param>
        private void PathToFileContent(string filename, string pathToFile)
        {
            // First treats pathToFile as the full file path; new FileInfo throws on a null or
            // empty path.
            FileInfo fileInfo = new FileInfo(pathToFile);
            if (fileInfo.Exists)
            {
                SetPathToFileContentOptions(fileInfo);
            }
            else
            {
                // Fallback treats pathToFile as a folder and appends a backslash and the file
                // name, e.g. "D:\in" and "a.pdf" give "D:\in\a.pdf". If this also does not exist,
                // nothing changes.
                fileInfo = new FileInfo(pathToFile + "\\" + filename);
                if (fileInfo.Exists)
                {
                    SetPathToFileContentOptions(fileInfo);
                }
            }
        }

        /// <summary>
        /// Um Pfad-Inhalte zu erstellen
        /// </summary>
        /// <param name="fileInfo">Dateiinformationen</param>
        private void PathToFileContent(FileInfo fileInfo)
        {
            // A missing file changes nothing, leaving the results of earlier steps.
            if (fileInfo.Exists)
            {
                SetPathToFileContentOptions(fileInfo);
            }
        }

        /// <summary>
        /// Um die Pfad-Inhalte setzen zu können
        /// </summary>
        /// <param name="fileInfo">Dateiinformationen</param>
        private void SetPathToFileContentOptions(FileInfo fileInfo)
        {
            // Takes the size and both dates from the file system and hashes the file by its full
            // path.
            filesize = fileInfo.Length;
            creationdate = fileInfo.CreationTime;
            changedate = fileInfo.LastWriteTime;
            hashCode = HashingComputer.Compute(fileInfo.FullName);
            localFileExists = true;
            // Unlike GenerateDocumentContent, this never chooses the compressed content object,
            // whatever the size or type.
            documentContent_ = new PathToFileDocumentContent(fileInfo.FullName);

            ContentType_ = ValnoVio.DocumentManagerBase.ContentType.LocalPath;
            // LocalPath becomes the file's own directory, not the standard folder.
            LocalFileNameWithPath = fileInfo.FullName;
            LocalPath = fileInfo.DirectoryName;
        }
        
        /// <summary>
        /// Um die untergeordneteten Objekte/Personen abzuspeichern
        /// </summary>
        /// <param name="fk_Objects">Referenzierten Objekten (z.B. Vorschaden und Hauptschaden)</param>
        private void SaveObjects(Guid[] fk_Objects)
        {
            // A null array leaves the current list untouched; a non-null array, even an empty one,
            // replaces it.
            if (fk_Objects != null)
            {
                //Alle bisher gespeicherten Objekt pks werden gelöscht
                this.fk_Objects.Clear();
                //Neue Pks hinzufügen
                if (fk_Objects != null && fk_Objects.Length != 0)
                {
                    // Order is preserved and duplicates are kept, e.g. [A, A, B] yields a list
                    // with three entries.
                    foreach (Guid objectId in fk_Objects)
                    {
                        this.fk_Objects.Add(objectId);
                    }
                }
            }
        }

        /// <summary>
        /// Chiffriert den String vom PK
        /// </summary>
        /// <param name="pk"></param>
        /// <returns></returns>
        private string Encrypt(Guid? pk)
        {
            // Convert.ToString gives the default hyphenated Guid text, or an empty string for a
            // null key; each call encrypts it with a new Cypher instance.
            return new Cypher().Encrypt(Convert.ToString(pk));
        }

        /// <summary>
        /// Zur Generierung aller benötigten Dateinamen
        /// </summary>
        /// <param name="pk">Primärschlüssel</param>
        /// <param name="filename">Dateiname</param>
        private void GenerateFilename(Guid? pk, string filename)
        {
            // Both names are computed from the key and the file name, so they must be generated
            // after pk is set; this class never regenerates them.
            clientfilename = FilenameGenerator.GenerateClientFilename(pk, filename);
            serverfilename = FilenameGenerator.GenerateServerFilename(pk, filename);
        }

        /// <summary>
        /// Zur Generierung des Dokumenteninhalts, falls Dokumente Lokal liegen.
        /// </summary>
        private void GenerateDocumentContent()
        {                       
            // These three fields are set whether or not the file exists, so a missing file still
            // leaves a LocalPath content type and a path.
            LocalFileNameWithPath = LocalStandardDocumentPath.LocalPath + clientfilename;
            LocalPath = LocalStandardDocumentPath.LocalPath;
            ContentType_ = ValnoVio.DocumentManagerBase.ContentType.LocalPath;

            //Falls der Dateiname zu lang ist...
            if (LocalFileNameWithPath.Length > 260)
            {
                // Paths longer than 260 characters are checked with the static File methods, and
                // their size is read by opening the file; shorter ones go through FileInfo below.
                // Both branches fill the same fields.
                if (File.Exists(LocalFileNameWithPath))
                {
                    creationdate = File.GetCreationTime(LocalFileNameWithPath);
                    changedate = File.GetLastWriteTime(LocalFileNameWithPath);
                    hashCode = HashingComputer.Compute(LocalFileNameWithPath);
                    localFileExists = true;
                    // The file is opened only to read its length and is closed by the using block;
                    // File.Open with FileMode.Open throws if the file is gone after the existence
                    // check.
                    using (FileStream fileStream = File.Open(LocalFileNameWithPath, FileMode.Open))
                    {
                        filesize = fileStream.Length;
                    }
                    // Compresses only when the size is strictly above the minimum and the content
                    // type is not in the exclusion list. Example: with a minimum of 1000, a
                    // 1000-byte file stays uncompressed, while a 1001-byte one is compressed
                    // unless its type is excluded.
                    if (Filesize > StandardTransferSettings.StandardCompressionMinFileSize && !EnumeratorTools.Contains<string>(StandardTransferSettings.StandardNotCompressionContentTypes, contentType))
                    {
                        documentContent_ = new CompressPathToFileDocumentContent(LocalFileNameWithPath);
                    }
                    else
                    {
                        documentContent_ = new PathToFileDocumentContent(LocalFileNameWithPath);
                    }
                }
                //Falls die Datei überhaupt nicht vorhanden ist, wird FileExists als false markiert und verfährt weiter wie sonst auch.
            }
            else
            {
                // A file that does not exist leaves documentContent_, the size, the dates and the
                // hash as they were.
                FileInfo fileInfo = new FileInfo(LocalFileNameWithPath);
                if (fileInfo.Exists)
                {
                    // Same fields as the long-path branch, read from FileInfo instead of the
                    // static File methods.
                    filesize = fileInfo.Length;
                    creationdate = fileInfo.CreationTime;
                    changedate = fileInfo.LastWriteTime;
                    hashCode = HashingComputer.Compute(LocalFileNameWithPath);
                    localFileExists = true;

                    //Falls die Datei größer als die Mindestgröße für Komprimierung ist, wird diese nach dem Zippen uebergeben
                    if (fileInfo.Length > StandardTransferSettings.StandardCompressionMinFileSize && !EnumeratorTools.Contains<string>(StandardTransferSettings.StandardNotCompressionContentTypes, contentType))
                    {
                        documentContent_ = new CompressPathToFileDocumentContent(LocalFileNameWithPath);
                    }
                    else
                    {
                        documentContent_ = new PathToFileDocumentContent(LocalFileNameWithPath);
                    }
                }
            }
        }

        /// <summary>
        /// Um den ContentType aus dem Dateinamen zu bestimmen
        /// </summary>
        /// <param name="filename">Dateiname</param>
        private void GenerateContentType(string filename)
        {
            // Overwrites any content type set before; the copying constructor sets its own value
            // after this has run.
            contentType = ContentTypeGenerator.Generate(filename);
        }
        #endregion
        #region Interfaces
        //pulbic daemon funtions
        ~Document()
        {
            // Dispose(false) releases nothing, because the stream is disposed only when disposing
            // is true.
            Dispose(false);
        }
        #region Implementation for IDisposable
        public void Dispose()
        {
            Dispose(true);
            // Called after disposing, so the finalizer does not run later for this object.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region Implementation for Daemon functions
        //protected daemon functions
        protected void Dispose(bool disposing)
        {
            // Only the held stream is released; documentContent_ and the other members are not
            // disposed here.
            if (disposing)
            {
                // stream_ keeps its reference after disposal, so Stream_ still returns the
                // disposed stream.
                if (stream_ != null)
                    stream_.Dispose();
            }
        }
        #endregion
        #endregion

    }
}
