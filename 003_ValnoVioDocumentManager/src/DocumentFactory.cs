using System;
using System.IO;
using System.Linq;
using DocumentManagerBase;
using IDataAccessLayerBase;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    /// <summary>
    /// Every factory method passes the current user and workstation as the check-out holder and
    /// reads ApplicationSettings.IsWebApp at call time, so a record reflects the session state at
    /// the moment it is created, not when it is saved.
    /// </summary>
    public static class DocumentFactory
    {
        #region Public Methods

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns> return Document from file </returns>
        public static Document Create(string filename,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="document"></param>
        /// <param name="contentType"> content characteristic such as text/html,text/plain,text/css </param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(Document document, string contentType,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(document, contentType, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pathToFile"> The path to the file </param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, string pathToFile,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pathToFile"> The path to the file </param>
        /// <param name="link"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, string pathToFile, bool link,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="fileInfo"> From File </param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(FileInfo fileInfo,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(fileInfo, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Create document
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="stream"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, Stream stream,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, stream, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pk_Person"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, Guid? pk_Person,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pk_Person, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <param name="pk_Person"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(FileInfo fileInfo, Guid? pk_Person,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(fileInfo, pk_Person, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pathToFile"> The path to the file </param>
        /// <param name="pk_Person"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, string pathToFile, Guid? pk_Person,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, pk_Person, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Create document
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="stream"></param>
        /// <param name="pk_Person"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, Stream stream, Guid? pk_Person,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, stream, pk_Person, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, Guid? pk_Person, Guid? pk_Person2,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pk_Person, pk_Person2, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="pathToFile">Path to the file on disk</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, pk_Person, pk_Person2, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="fileInfo">Fileinfo of the document to create </param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(fileInfo, pk_Person, pk_Person2, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="stream">The file stream</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, stream, pk_Person, pk_Person2, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pk_Person, pk_Person2, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="pathToFile">Path to the file on disk</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, pk_Person, pk_Person2, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="fileInfo">Fileinfo of the document to create </param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(fileInfo, pk_Person, pk_Person2, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="stream">The file stream</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, stream, pk_Person, pk_Person2, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                GetCheckedOutInformation(), filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="fileInfo">Fileinfo of the document to create </param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject,
            DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                GetCheckedOutInformation(), filemanagerFormKey, ApplicationSettings.IsWebApp);


        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="pathToFile">Path to the file on disk </param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject,
                subjectDate, comment, GetCheckedOutInformation(), filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="pathToFile">Path to the file on disk</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="fk_DocumentWebStatus"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <param name="addElectronicSignature"></param>
        /// <returns></returns>
        public static Document Create(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment,
            int? fk_DocumentWebStatus,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm,
            bool addElectronicSignature = false)
            => new Document(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject,
                subjectDate, comment, fk_DocumentWebStatus, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp, addElectronicSignature);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="pathToFile">Path to the file on disk</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="fk_DocumentWebStatus"></param>
        /// <param name="fk_DocumentVorlage"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment,
            int? fk_DocumentWebStatus, Guid? fk_DocumentVorlage,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject,
                subjectDate, comment, fk_DocumentWebStatus, fk_DocumentVorlage, GetCheckedOutInformation(),
                filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="stream">The file stream</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate,
                comment, GetCheckedOutInformation(), filemanagerFormKey, ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="stream">The file stream</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="documentWebStatus"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <param name="addElectronicSignature"></param>
        /// <returns></returns>
        public static Document Create(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment,
            int? documentWebStatus, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm,
            bool addElectronicSignature = false)
            => new Document(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt,
                subject, subjectDate, comment, documentWebStatus, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp,
                addElectronicSignature);

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="filename"> The filename to load </param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="fk_DocumentVorlage"></param>
        /// <param name="link"></param>
        /// <param name="filemanagerFormKey"></param>
        public static Document Create(string filename, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage,
            string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                fk_DocumentVorlage, link, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);


        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="pathToFile">Path to the file on disk</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="fk_DocumentVorlage"></param>
        /// <param name="link"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment,
            Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(filename, pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject,
                subjectDate, comment, fk_DocumentVorlage, link, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="fileInfo">Fileinfo of the document to create </param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document</param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="fk_DocumentVorlage"></param>
        /// <param name="link"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns></returns>
        public static Document Create(FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment, Guid? fk_DocumentVorlage,
            string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
            => new Document(fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                fk_DocumentVorlage, link, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

        /// <summary>
        ///     Creates a new Document Object from a file with 2 person objects and a path to file
        /// </summary>
        /// <param name="filename">The filename of the document</param>
        /// <param name="stream">The file stream</param>
        /// <param name="pk_Person">Person fk on document</param>
        /// <param name="pk_Person2">Person fk2 on document </param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt">The old system file art of the document. NOTE: Waiting for deletion</param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="fk_DocumentVorlage"></param>
        /// <param name="link"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <param name="addElectronicSignature"></param>
        /// <returns></returns>
        public static Document Create(string filename, Stream stream, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects, int systemFileArt, string subject, DateTime subjectDate, string comment,
            Guid? fk_DocumentVorlage, string link, FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm,
            bool addElectronicSignature = false)
            => new Document(filename, stream, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate,
                comment,
                fk_DocumentVorlage, link, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp, addElectronicSignature);

        /// <summary>
        ///     Creates a new Document Object from a file
        ///     In web, if calling from winforms, save web doc is neccessary else online doc created
        /// </summary>
        /// <param name="PK"> ID of the Document Object to create </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns> Document Object </returns>
        public static Document Create(Guid? PK,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            // The stored entry is read before any check, so every branch below takes its data from
            // this one load.
            var document = new LoadDocument(PK);

            // History documents are built only from name, size and change date. Persons, objects,
            // subject and comment are left out even when stored.
            if (document.IsHistoryDocument) // check, ob es ein Historien Dokument ist
                return new Document(PK,
                    Load<string>(document, "Filename"),
                    Load<int>(document, "Filesize"),
                    Load<DateTime>(document, "Aenderungsdatum"),
                    GetCheckedOutInformation(),
                    filemanagerFormKey, ApplicationSettings.IsWebApp);

            // The full set of stored fields is used only when LoadData_ is set. Otherwise the
            // method falls through to the reduced constructor below.
            if (document.LoadData_)
                return new Document(PK,
                    Load<string>(document, "Filename"),
                    Load<int>(document, "Filesize"),
                    Load<DateTime>(document, "Aenderungsdatum"),
                    Load<Guid?>(document, "FK_Person"),
                    Load<Guid?>(document, "FK_Person2"),
                    LoadObject<Guid>(document, "FK_Objekt"),
                    Load<int>(document, "Systemfileart"),
                    Load<string>(document, "Betreff"),
                    Load<DateTime>(document, "BetreffDatum"),
                    Load<string>(document, "Anmerkung"),
                    GetCheckedOutInformation(),
                    filemanagerFormKey, ApplicationSettings.IsWebApp);

            // This is the only path in the factory that passes no check-out information, so this
            // record carries no user or workstation as holder.
            return new Document(PK, filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK"> ID of the Document Object to create </param>
        /// <param name="readOnly"> Open Document in readOnly mode </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns> Document Object </returns>
        public static Document Create(Guid? PK, bool readOnly,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            // As in the overload above, the history check runs before the full load.
            var document = new LoadDocument(PK);

            // History documents ignore readOnly, because this constructor takes no such flag.
            if (document.IsHistoryDocument) // check, ob es ein Historien Dokument ist
                return new Document(PK,
                    Load<string>(document, "Filename"),
                    Load<int>(document, "Filesize"),
                    Load<DateTime>(document, "Aenderungsdatum"),
                    GetCheckedOutInformation(),
                    filemanagerFormKey, ApplicationSettings.IsWebApp);

            // Unlike the overload without readOnly, there is no LoadData_ check here. Non-history
            // entries always take the full-field constructor.
            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                Load<Guid?>(document, "FK_Person"),
                Load<Guid?>(document, "FK_Person2"),
                LoadObject<Guid>(document, "FK_Objekt"),
                Load<int>(document, "Systemfileart"),
                Load<string>(document, "Betreff"),
                Load<DateTime>(document, "BetreffDatum"),
                Load<string>(document, "Anmerkung"),
                GetCheckedOutInformation(),
                readOnly, filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pathToFile">The file name and the path to the file </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string pathToFile,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            // File name, size and change date always come from the stored entry. In this overload
            // and the ones below, the caller supplies only the remaining values.
            var document = new LoadDocument(PK);

            // pathToFile says where the content is; the stored name, size and date describe it.
            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream">The file stream </param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            // The stored subject is read as well, in addition to name, size and date.
            var document = new LoadDocument(PK);

            // The subject is not a constructor argument here, so it is set after construction.
            var result = new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);

            // This line relies on the constructor having created Subject_. It replaces any subject
            // the constructor set with the stored one.
            result.Subject_.Subject_ = Load<string>(document, "Betreff");

            return result;
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="fk_Person"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Guid? fk_Person,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                fk_Person, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Person2"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Guid? fk_Person, Guid? fk_Person2,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                fk_Person, fk_Person2, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                fk_Person, fk_Person2, fk_Objects, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }


        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pathToFile"></param>
        /// <param name="fk_Person"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string pathToFile, Guid? fk_Person,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, fk_Person,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream"></param>
        /// <param name="fk_Person"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream, Guid? fk_Person,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream, fk_Person, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                fk_Objects, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pathToFile"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string pathToFile, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, fk_Objects,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream, fk_Objects, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Guid? fk_Person, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                fk_Person, fk_Objects, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pathToFile"></param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string pathToFile, Guid? fk_Person, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, fk_Person, fk_Objects,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream"></param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream, Guid? fk_Person, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream, fk_Person, fk_Objects, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream"></param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Person2"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream, Guid? fk_Person, Guid? fk_Person2,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream,
                fk_Person, fk_Person2,
                GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pathToFile"></param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Person2"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string pathToFile, Guid? fk_Person, Guid? fk_Person2,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, fk_Person, fk_Person2,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pathToFile"></param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string pathToFile, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, fk_Person, fk_Person2, fk_Objects,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream"></param>
        /// <param name="fk_Person"></param>
        /// <param name="fk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream, Guid? fk_Person, Guid? fk_Person2, Guid[] fk_Objects,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream, fk_Person, fk_Person2, fk_Objects, GetCheckedOutInformation(),
                filemanagerFormKey, ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt,
            string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="documentWebStatus"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects, int systemFileArt,
            string subject, DateTime subjectDate, string comment, int? documentWebStatus,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="pathToFile"></param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string pathToFile, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="filename"></param>
        /// <param name="pathToFile"></param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, string filename, string pathToFile, Guid? pk_Person, Guid? pk_Person2,
            Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            // The filename argument is not passed on; the name always comes from the stored entry.
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                pathToFile, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate,
                comment, GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="fileInfo"></param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, FileInfo fileInfo, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            // The file name and size come from the stored entry, even when fileInfo describes a
            // different file.
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                fileInfo, pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream"></param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            var document = new LoadDocument(PK);

            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream,
                pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        /// <summary>
        ///     Creates a new Document Object from a file
        /// </summary>
        /// <param name="PK">ID of the Document Object to create</param>
        /// <param name="stream"></param>
        /// <param name="pk_Person"></param>
        /// <param name="pk_Person2"></param>
        /// <param name="fk_Objects"></param>
        /// <param name="systemFileArt"></param>
        /// <param name="subject"></param>
        /// <param name="subjectDate"></param>
        /// <param name="comment"></param>
        /// <param name="documentWebStatus"></param>
        /// <param name="filemanagerFormKey"></param>
        /// <returns>Document Object</returns>
        public static Document Create(Guid? PK, Stream stream, Guid? pk_Person, Guid? pk_Person2, Guid[] fk_Objects,
            int systemFileArt, string subject, DateTime subjectDate, string comment, int? documentWebStatus,
            FilemanagerFormKey filemanagerFormKey = FilemanagerFormKey.UndefinedForm)
        {
            // Same as the overload above, plus the caller's web status.
            var document = new LoadDocument(PK);
            return new Document(PK,
                Load<string>(document, "Filename"),
                Load<int>(document, "Filesize"),
                Load<DateTime>(document, "Aenderungsdatum"),
                stream,
                pk_Person, pk_Person2, fk_Objects, systemFileArt, subject, subjectDate, comment, documentWebStatus,
                GetCheckedOutInformation(), filemanagerFormKey,
                ApplicationSettings.IsWebApp);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads one named column as TResult. The column names are the stored field names and must
        /// match them exactly, including their spelling.
        /// </summary>
        private static TResult Load<TResult>(LoadDocument loadDocument, string columnName)
            => loadDocument.LoadData<TResult>(columnName);

        private static TResult[] LoadObject<TResult>(LoadDocument loadDocument, string columnName)
        {
            var loadDataObject = loadDocument.LoadDataObject<TResult>(columnName);
            // A null result from the loader is passed on as null, not as an empty array. Otherwise
            // the sequence is copied into an array, so later changes to the loaded sequence do not
            // reach the document.
            return loadDataObject != null ? loadDataObject.ToArray() : null;
        }

        private static CheckedOutInformation GetCheckedOutInformation()
        {
            Guid? personId;
                // A null PK_Person becomes Guid.Empty rather than null, so the holder always
                // carries a Guid value. A non-null value must be a parsable GUID string, or the
                // Guid constructor throws FormatException and no document is created.
                personId =  BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person == null
                ? Guid.Empty
                :  new Guid(BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person);

            // Environment.MachineName is the NetBIOS name of the local computer. The holder is
            // therefore user plus workstation, and the same user on two machines counts as two
            // different holders.
            return new CheckedOutInformation(personId,
               Environment.MachineName);
        }

        #endregion
    }
}
