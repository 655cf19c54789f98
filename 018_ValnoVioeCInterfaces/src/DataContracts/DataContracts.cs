  using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ServiceModel;
using System.IO;
using System.Data;

namespace ValnoVio.eCInterfaces.DataContracts
{
    #region Clientdaten
    /// <summary>
    /// Klasse zum überragen von Client JScriptObjekten im JSON Format 
    /// Diese Klasse muss serializable sein, ansonsten reagiert der Server nicht
    /// </summary>
    [Serializable()]
    [DataContract(Name = "RemoteClientErrorObject")]
    public class RemoteClientErrorObject
    {
        /// <summary>
        /// Parameterless constructor so the serializer and JSON clients can create an empty
        /// instance before setting members.
        /// </summary>
        public RemoteClientErrorObject()
        {

        }

        [DataMember()]
        public Guid PK_WSClientData { get; set; }

        [DataMember()]
        public bool CallOk { get; set; }

        [DataMember()]
        public int Status { get; set; }

        [DataMember()]
        public string ErrorMessage { get; set; }

        [DataMember()]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Returns only the full type name and no field values, so logging this object shows
        /// nothing about the error.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }

    #endregion

    #region RestObject

    /// <summary>
    /// Eine Klasse die für den Rest Aufruf von btnReststeway_Click benötigt wird
    /// </summary>
    [Serializable()]
    [DataContract(Name = "EmailNotificationObject")]
    public class EmailNotificationObject
    {
        /// <summary>
        /// A null or empty list passes through unchanged. Nothing here checks the addresses.
        /// </summary>
        [DataMember()]
        public List<string> EmailNotification { get; set; }

        [DataMember()]
        public Boolean EmailNotificationOnOK { get; set; }

        [DataMember()]
        public Boolean EmailNotificationOnError { get; set; }
    }
    #endregion

    #region RemoteSend

    /// <summary>
    /// Klasse zum überragen von Client JScriptObjekten im JSON Format 
    /// Diese Klasse muss serializable sein, ansonsten reagiert der Server nicht
    /// </summary>
    [Serializable()]
    [DataContract(Name = "RemoteTransmissionDataObject")]
    public class RemoteTransmissionDataObject
    {
        /// <summary>
        /// Parameterless constructor required for deserialization of the JSON payload.
        /// </summary>
        public RemoteTransmissionDataObject()
        {

        }

        [DataMember()]
        public Guid PK_WSTransmission { get; set; }

        [DataMember()]
        public Guid PK_WSMethodes { get; set; }

        /// <summary>
        /// The payload travels as an opaque string. Its format is decided by the sender and the
        /// method identified by PK_WSMethodes.
        /// </summary>
        [DataMember()]
        public string Data { get; set; }

        [DataMember()]
        public int Status { get; set; }

        [DataMember()]
        public DateTime SendDate { get; set; }

        [DataMember()]
        public string Language { get; set; }

        [DataMember()]
        public Guid FK_SendUser { get; set; }

        /// <summary>
        /// Returns only the full type name, like the other contract types in this file.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }
    }

    /// <summary>
    /// Klasse zum überragen von Rückgabewert JScriptObjekten im JSON Format 
    /// Diese Klasse muss serializable sein, ansonsten reagiert der Server nicht
    /// </summary>
    [Serializable()]
    [DataContract(Name = "RemoteTransmissionErrorObject")]
    public class RemoteTransmissionErrorObject
    {
        /// <summary>
        /// Parameterless constructor required for deserialization of the return object.
        /// </summary>
        public RemoteTransmissionErrorObject()
        {

        }

        [DataMember()]
        public Guid PK_WSTransmission { get; set; }

        [DataMember()]
        public bool CallOk { get; set; }

        [DataMember()]
        public int Status { get; set; }

        [DataMember()]
        public string SendError { get; set; }

        [DataMember()]
        public DateTime SendDate { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }
    }
    #endregion

    #region GetFile

    /// <summary>
    /// Message contract: every property is a SOAP header. There is no body, so the request carries
    /// no stream.
    /// </summary>
    [MessageContract()]
    public class GetFileRequestArgs
    {

        #region constructors
        /// <summary>
        /// Parameterless constructor used by WCF when it builds the message from the wire.
        /// </summary>
        public GetFileRequestArgs()
        { }

        public GetFileRequestArgs(
            System.Guid pk_Document,
            string propName,
            string propValue,
            string pk_TicketUser)
        {
            this.pk_Document = pk_Document;
            this.propName = propName;
            this.propValue = propValue;
            this.pk_TicketUser = pk_TicketUser;
        }
        #endregion

        #region pubic message header propeties
        /// <summary>
        /// MustUnderstand headers must be processed by the receiver. An endpoint that does not know
        /// one of these headers rejects the message with a fault.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public System.Guid pk_Document { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string propName { get; set; }
        /// <summary>
        /// Paired with propName. Both are plain strings, so any type conversion is left to the
        /// service.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string propValue { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string pk_TicketUser { get; set; }

        #endregion

    }
    #endregion

    #region AddFile

    /// <summary>
    /// The File attached to our request
    /// </summary>
    [MessageContract()]
    public class FileTransferRequest
    {

        /// <summary>
        /// Private, so callers must use the full constructor. WCF can still create the instance for
        /// deserialization.
        /// </summary>
        private FileTransferRequest() { }

        #region constructors
        /// <summary>
        /// All metadata goes into headers because a streamed WCF message can carry only the Stream
        /// in its body.
        /// </summary>
        public FileTransferRequest(
            Stream FileStream,
            int FileLength,
            string FileName,
            System.Guid pk_SerienDokument,
            System.Nullable<System.Guid> fk_Vorlage,
            string propName,
            string fk_Object,
            string betreff,
            int fileManagerFormKey,
            int fk_SystemFileArtVorlage,
            System.Nullable<System.Guid> pk_person,
            string pk_TicketUser)
        {
            // The stream is stored as given. Reading and closing it is left to the transport and
            // the receiver.
            this.FileStream = FileStream;
            // FileLength is an int, so a declared length is limited to 2,147,483,647 bytes. The
            // response uses a long for the same value.
            this.FileLength = FileLength;
            this.FileName = FileName;
            this.pk_SerienDokument = pk_SerienDokument;
            this.fk_Vorlage = fk_Vorlage;
            this.propName = propName;
            this.fk_Object = fk_Object;
            this.betreff = betreff;
            this.fileManagerFormKey = fileManagerFormKey;
            this.fk_SystemFileArtVorlage = fk_SystemFileArtVorlage;
            this.pk_person = pk_person;
            this.pk_TicketUser = pk_TicketUser;
        }
        #endregion

        #region pubic message header propeties

        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public System.Guid pk_SerienDokument { get; set; }
        /// <summary>
        /// Nullable header: null means no template. The AddFile response, however, carries
        /// FK_Vorlage as a non-nullable Guid.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public System.Nullable<System.Guid> fk_Vorlage { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string propName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string fk_Object { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string betreff { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public int fileManagerFormKey { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public int fk_SystemFileArtVorlage { get; set; }
        /// <summary>
        /// Nullable header: null means no person is linked.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public System.Nullable<System.Guid> pk_person { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string pk_TicketUser { get; set; }
        /// <summary>
        /// Sent separately because a streamed body cannot be measured up front. It is the sender's
        /// claim and is not compared with the bytes read.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public int FileLength { get; set; }

        #endregion

        #region public message body member
        // Make sure to order the elements as they appear in the SOAP Message
        [MessageBodyMember(Order = 1)]
        public Stream FileStream { get; set; }
        #endregion

    }

    /// <summary>
    /// The File attached to our response
    /// </summary>
    [MessageContract()]
    public class FileTransferResponse
    {
        #region pubic message header propeties

        /// <summary>
        /// Headers describe the download. The content follows in the stream body so the file is not
        /// buffered as a whole.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }
        /// <summary>
        /// When OK is false, Error carries the message.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public bool OK { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string Error { get; set; }
        /// <summary>
        /// A long here allows files beyond the int range used by FileTransferRequest.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public long FileLength { get; set; }

        #endregion

        #region pubic message body member

        // Make sure to order the elements as they appear in the SOAP Message
        [MessageBodyMember(Order = 1)]
        public Stream FileStream { get; set; }
        #endregion

    }

    /// <summary>
    /// The AddFile response
    /// </summary>
    [MessageContract()]
    public class AddFileResponse
    {
        #region pubic message header propeties

        /// <summary>
        /// Header-only response: nothing is streamed back, only the outcome and the keys that were
        /// assigned.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public string FileName { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public bool OK { get; set; }
        [MessageHeader(MustUnderstand = true)]
        public string Error { get; set; }

        /// <summary>
        /// Guid.Empty is the value when no template key was set.
        /// </summary>
        [MessageHeader(MustUnderstand = true)]
        public System.Guid FK_Vorlage { get; set; }

        [MessageHeader(MustUnderstand = true)]
        public System.Guid PK_Document { get; set; }

        #endregion

    }
    #endregion

    #region WordTemplate

    #region WordTemplatePrintJobIdDataObject

    /// <summary>
    /// Derived data contract: it serializes all WordTemplateDataObject members plus PrintJobID. The
    /// base contract must stay serializable for this type to work.
    /// </summary>
    [Serializable()]
    [DataContract(Name = "WordTemplatePrintJobIdDataObject")]
    public class WordTemplatePrintJobIdDataObject : WordTemplateDataObject
    {
        /// <summary>
        /// Calls the empty base constructor, so every inherited member starts at its default value.
        /// </summary>
        public WordTemplatePrintJobIdDataObject() : base() { }

        [DataMember()]
        public string PrintJobID { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    #endregion

    /// <summary>
    /// Objekt aus dem keine Daten gelesen werden können 
    /// </summary>
    [Serializable()]
    [DataContract(Name = "WordTemplateDataObject")]
    public class WordTemplateDataObject
    {
        public WordTemplateDataObject()
        {

        }

        [DataMember()]
        public Guid pk_Document { get; set; }

        [DataMember()]
        public int Systemfileart { get; set; }

        /// <summary>
        /// Several object keys can be passed in one job. A null array and an empty array are both
        /// possible on the wire.
        /// </summary>
        [DataMember()]
        public Guid[] pk_Objects { get; set; }

        [DataMember()]
        public Guid fk_DocumentVorlage { get; set; }

        [DataMember()]
        public Guid pk_Person { get; set; }

        /// <summary>
        /// DateTime members left unset serialize as DateTime.MinValue.
        /// </summary>
        [DataMember()]
        public DateTime TimeStamp { get; set; }

        [DataMember()]
        public int FK_Client { get; set; }

        [DataMember()]
        public Guid FK_User { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    /// <summary>
    /// Objekt in dem Daten aus dem WebDienst zurückgegeben werden
    /// </summary>
    [Serializable()]
    [DataContract(Name = "WordTemplateResultObject")]
    public class WordTemplateResultObject
    {
        /// <summary>
        /// Parameterless constructor required for deserialization of the result.
        /// </summary>
        public WordTemplateResultObject()
        {

        }

        [DataMember()]
        public Guid pk_Document { get; set; }

        [DataMember()]
        public string FileName { get; set; }
        /// <summary>
        /// Status is an enum declared elsewhere. Adding or renaming members changes the serialized
        /// values clients must accept.
        /// </summary>
        [DataMember()]
        public Status ResultStatus { get; set; }
        /// <summary>
        /// Null when no error object was attached. Check ResultStatus before reading it.
        /// </summary>
        [DataMember()]
        public WordTemplateErrorObject Error { get; set; }

        [DataMember()]
        public long FileLength { get; set; }

        /// <summary>
        /// Passed through as a string. This type neither computes nor checks it against Data.
        /// </summary>
        [DataMember()]
        public string HashCode { get; set; }

        [DataMember()]
        public string ContentType { get; set; }

        /// <summary>
        /// The whole file is held in this byte array, so the result is buffered in memory, unlike
        /// the streamed FileTransferResponse.
        /// </summary>
        [DataMember()]
        public byte[] Data { get; set; }

        [DataMember()]
        public DateTime TimeStamp { get; set; }

        [DataMember()]
        public int FK_Client { get; set; }
        public override string ToString()
        {
            return base.ToString();
        }
    }

    /// <summary>
    ///  Objekt in dem einfache Daten aus dem WebDienst zurückgegeben werden
    /// </summary>
    [Serializable()]
    [DataContract(Name = "WordTemplateMultibleResultObjects")]
    public class WordTemplateMultibleResultObjects
    {
        public WordTemplateMultibleResultObjects()
        {

        }
        /// <summary>
        /// One entry per generated document. The order is the order the service fills the array.
        /// </summary>
        [DataMember()]
        public WordTemplateResultObject[] WordTemplateResultObjects { get; set; }
    }

    [Serializable()]
    [DataContract(Name = "WordTemplateErrorObject")]
    public class WordTemplateErrorObject
    {
        /// <summary>
        /// ErrorStatus is a separate enum from the Status used in WordTemplateResultObject.
        /// </summary>
        [DataMember()]
        public ErrorStatus ResultStatus { get; set; }

        [DataMember()]
        public string Error { get; set; }
    }

    #endregion

    #region RestClient

    /// <summary>
    /// Klasse zum überragen von Client JScriptObjekten im JSON Format 
    /// Diese Klasse muss serializable sein, ansonsten reagiert der Server nicht
    /// </summary>
    [Serializable()]
    [DataContract(Name = "RestClientDataObject")]
    public class RestClientDataObject
    {
        public RestClientDataObject()
        {

        }

        /// <summary>
        /// Two key members, int and Guid. Which one is filled depends on the caller.
        /// </summary>
        [DataMember()]
        public int PK_RestClientInt { get; set; }

        [DataMember()]
        public Guid PK_RestClientGuid { get; set; }

        [DataMember()]
        public RestObject Data { get; set; }

        [DataMember()]
        public int Status { get; set; }

        [DataMember()]
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Nullable, unlike FK_Client on the word template objects, so a missing client serializes
        /// as null instead of 0.
        /// </summary>
        [DataMember()]
        public int? FK_Client { get; set; }
        public override string ToString()
        {
            return base.ToString();
        }
    }
    #endregion

    #region RestClientCopyDataToTemp

    /// <summary>
    /// Klasse zum überragen von Client JScriptObjekten im JSON Format 
    /// Diese Klasse muss serializable sein, ansonsten reagiert der Server nicht
    /// </summary>
    [Serializable()]
    [DataContract(Name = "RestClientDataSelectObject")]
    public class RestClientDataSelectObject
    {
        public RestClientDataSelectObject()
        {

        }

        [DataMember()]
        public Guid PK_RestDataSelect { get; set; }

        [DataMember()]
        public Guid FK_RestDataSelectConfig { get; set; }
        [DataMember()]
        public Guid FK_RestDataSelectServiceConfig { get; set; }
        [DataMember()]
        public int FK_RestDataSelectImport { get; set; }

        [DataMember()]
        public string Service { get; set; }
        [DataMember()]
        public string TempTable { get; set; }
        /// <summary>
        /// When true, the temp table is not filled even if TempTable is set.
        /// </summary>
        [DataMember()]
        public bool DoNotInsertTempTableData { get; set; }
        /// <summary>
        /// Column names for TempTable. A null list is passed through as null.
        /// </summary>
        [DataMember()]
        public List<string> TempTableColumns { get; set; }
        [DataMember()]
        public string ProcedureToExecuteAfter { get; set; }

        [DataMember()]
        public string ProcedureToExecuteAfterCompleted { get; set; }

        [DataMember()]
        public RestObject Data { get; set; }

        [DataMember()]
        public string Filter { get; set; }

        /// <summary>
        /// The trailing underscore is part of the serialized member name, so clients must use it
        /// verbatim.
        /// </summary>
        [DataMember()]
        public EmailNotificationObject EmailNotificationObject_ { get; set; }

        [DataMember()]
        public Boolean LoggingJsonActivated { get; set; }

        [DataMember()]
        public string NotFoundErrorMessage { get; set; }

        [DataMember()]
        public DateTime TimeStamp { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    /// <summary>
    /// Klasse zum überragen von Client JScriptObjekten im JSON Format 
    /// Diese Klasse muss serializable sein, ansonsten reagiert der Server nicht
    /// </summary>
    [Serializable()]
    [DataContract(Name = "RestClientErrorObject")]
    public class RestClientErrorObject
    {
        public RestClientErrorObject()
        {

        }

        /// <summary>
        /// An int key only. There is no Guid counterpart as in RestClientDataObject.
        /// </summary>
        [DataMember()]
        public int PK_RestClient { get; set; }
        [DataMember()]
        public RestObject Data { get; set; }
        [DataMember()]
        public bool CallOk { get; set; }

        [DataMember()]
        public int Status { get; set; }

        [DataMember()]
        public string ErrorMessage { get; set; }

        [DataMember()]
        public DateTime TimeStamp { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }
    }

    [Serializable()]
    [DataContract(Name = "RestClientSelectErrorObject")]
    public class RestClientSelectErrorObject
    {
        public RestClientSelectErrorObject()
        {

        }
        /// <summary>
        /// PK der Daten welche ins RestClient eingelesen wurden
        /// </summary>
        [DataMember()]
        public Guid PK_RestDataSelect { get; set; }
        /// <summary>
        /// FK der Konfginfile in dem alle Systemfragen liegen
        /// </summary>
        [DataMember()]
        public Guid FK_RestDataSelectConfig { get; set; }
        /// <summary>
        /// FK der Konfigfile welche den Datenbeschaffungsdienst beschreibt
        /// </summary>
        [DataMember()]
        public Guid FK_RestDataSelectServiceConfig { get; set; }
        /// <summary>
        /// FK der Protokoll der Datenbeschaffung in UI.RestImport
        /// </summary>
        [DataMember()]
        public int FK_RestDataSelectImport { get; set; }

        /// <summary>
        /// Die vom Rest Call zurueckgelieferten Ergebnisse die dann weiterverarbeitet 
        /// werden koennen
        /// 
        /// <summary>
        [DataMember()]
        public RestObject Data { get; set; }
        /// <summary>
        /// Bei Erfolg wird diese Property auf TRUE gesetzt
        /// 
        /// <summary>
        [DataMember()]
        public bool CallOk { get; set; }

        /// <summary>
        /// Gibt das Status des Rest Calls an 
        /// -1 = Ausstehend
        /// 1 = Fehler aufgetreten
        /// 2 = Erfolgreich abgeschlossen
        /// 3 = Task wurde unterbrochen
        /// 
        /// <summary>
        [DataMember()]
        public int Status { get; set; }

        /// <summary>
        /// Fehlermeldung wird bei CallOk == false mit der Fehlermeldung gefuellt
        /// 
        /// <summary>
        [DataMember()]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Flag um die Aktivation des Loggings auf C:Dokumente und Einstellungen/All Users/Documents zu aktivieren
        /// 
        [DataMember()]
        public bool LoggingJsonActivated { get; set; }

        /// <summary>
        /// Gibt den Timestamp wann die Anfrage eingetroffen ist
        /// 
        /// <summary>
        [DataMember()]
        public DateTime TimeStamp { get; set; }

        public override string ToString()
        {
            return base.ToString();
        }
    }
    #endregion

    #region RestObject

    /// <summary>
    /// Eine Klasse die für den Rest Aufruf von btnReststeway_Click benötigt wird
    /// </summary>
    [Serializable()]
    [DataContract(Name = "RestObject")]
    public class RestObject
    {
        /// <summary>
        /// Gibt an welcher Action aufgerufen werden soll.
        /// Standardmäßig wird hier Get ausgewählt.
        /// <summary>
        [DataMember()]
        public Action Action { get; set; }

        /// <summary>
        /// Free-form companion to Action. No format is enforced here.
        /// </summary>
        [DataMember()]
        public string ActionValue { get; set; }

        /// <summary>
        /// Gibt an welche AuthenticationType verwendet werden soll.
        /// Standardmäßig wird hier kein verwendet.
        /// <summary>
        [DataMember()]
        public AuthenticationType Authentication { get; set; }

        /// <summary>
        /// Gibt die BaseUrl des Dienstes an der angesprochen werden soll.
        /// Format: username:password@url.com:port
        /// <summary>
        [DataMember()]
        public System.Uri BaseUrl { get; set; }

        /// <summary>
        /// Name der Datenbank auf welche der DB besteht. 
        /// NULL-Wert wenn keine verwendet wird.
        /// <summary>
        [DataMember()]
        public string Database { get; set; }
        /// <summary>
        /// Wird die Datenbank als Teil der URL verwendet
        /// <summary>
        [DataMember()]
        public bool UseDatabaseInUrl { get; set; }

        /// <summary>
        /// Name des Dienstes der angesprochen werden soll.
        /// NULL-Wert wenn kein Dienst angesprochen wird.
        /// <summary>
        [DataMember()]
        public string Service { get; set; }

        /// <summary>
        /// DataTable mit Parametern die mit übergeben werden sollen. 
        /// Benötigt bei WCF-Aufrufen, die alle POST Aufrufe sind.
        /// <summary>
        [DataMember()]
        public System.Data.DataTable RequestDataTable { get; set; }

        /// <summary>
        /// Liste der mitgesendeten Parameter. 
        /// Benötigt bei WCF-Aufrufen, die alle POST Aufrufe sind.
        /// <summary>
        [DataMember()]
        public string RequestJsonString { get; set; }


        /// <summary>
        /// Gibt das ergebnis im JSON-Format als string zurück 
        /// <summary>
        [DataMember()]
        public string ResponseJsonString { get; set; }

        /// <summary>
        /// PK des Datensatzes um Logging zu ermöglichen
        /// <summary>
        [DataMember()]
        public string PK { get; set; }

        /// <summary>
        /// Wenn der WebDienst etwas zurückgibt, wird hier das Ergebnis übergeben
        /// <summary>
        [DataMember()]
        public string Result { get; set; }


        /// <summary>
        /// Gibt normalerweise immer true oder false zurück.
        /// <summary>
        [DataMember()]
        public bool Success { get; set; }

        /// <summary>
        /// Gibt true zurück, wenn ein Fehler bei der Bearbeitung der Anfrage 
        /// auftritt.
        /// <summary>
        [DataMember()]
        public bool Error { get; set; }

        /// <summary>
        /// Fehlermeldung der Anfrage.
        /// Diese ist nur bei Fehlern gefüllt. 
        /// <summary>
        [DataMember()]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Übergibt die Art des Request (Bei RestSharp zwingend erforderlichh)
        /// <summary>
        [DataMember()]
        public Method Method { get; set; }

        /// <summary>
        /// Übergibt den Content type des Requests (Bei RestSharp optional)
        /// <summary>
        [DataMember()]
        public string ContentType { get; set; }

    }

    #endregion

}
