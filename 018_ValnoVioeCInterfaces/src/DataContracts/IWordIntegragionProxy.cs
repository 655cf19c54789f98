using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
namespace ValnoVio.eCInterfaces.DataContracts
{
    /// <summary>
    /// Contract interface that provides complete access to the forms Microsoft Word integration. 
    /// </summary>
    [ServiceContract]
    [ComVisible(false)]
    public interface IWordIntegragionProxy
    {
        /// <summary>
        /// Adds a file to a document if the property is set.
        /// </summary>
        /// <param name="arg">FileTransferRequest including the fileName and fileStream</param>
        /// <returns>AddFileResponse</returns>
        [OperationContract]
        AddFileResponse addIfPropertyIsSet(FileTransferRequest arg);

        /// <summary>
        /// Creates a document from a serien dokument
        /// </summary>
        /// <param name="fk_Vorlage">Template the document is created from</param>
        /// <param name="fk_Object">Source/object of the document.</param>
        /// <returns>Guid - if failed Guid.Empty</returns>
        [OperationContract]
        Guid? createDocument(Guid pk_SerienDokument, Guid[] pks, Guid fk_Vorlage, Guid fk_Object, int fileManagerFormKey, int systemFileArt, Guid? pk_person, string pk_TicketUser);

        /// <summary>
        /// Same as createDocument on the proxy but returns void, so failures are not reported to
        /// the caller through the return value.
        /// </summary>
        [OperationContract]
        void createDocumentAsynchronous(Guid pk_SerienDokument, Guid[] pks, Guid fk_Vorlage, Guid fk_Object, int fileManagerFormKey, int systemFileArt, Guid? pk_person, string pk_TicketUser);

        /// <summary>
        /// Get the FileStream of a serien dokument with a property containing the file.
        /// </summary>
        /// <param name="args">Request containing the property name to load and the Vorlagen Id.</param>
        /// <returns>FileTransferResponse containing command status and the file property's content.</returns>
        [OperationContract]
        FileTransferResponse getDocumentWithFileProperty(GetFileRequestArgs args);

        /// <summary>
        /// Check if the document integration is connected and can create documents.
        /// </summary>
        [OperationContract]
        bool isWordIntegrationAlive();


        /// <summary>
        /// Unlike the service interface, the proxy needs the ticket user string passed on every
        /// call, since the contract has no session state to hold it.
        /// </summary>
        [OperationContract]
        void refreshDokumente(Guid fkAusloeser, DateTime timeStamp, string pk_TicketUser);
    }
}
