using System;
using System.IO;
using System.Runtime.InteropServices;
using ValnoVio.eCInterfaces.DataContracts;

namespace ValnoVio.eCInterfaces
{
    /// <summary>
    /// Service interface that provides complete access to the forms Microsoft Word integration. 
    /// </summary>
    [ComVisible(false)]
    public interface IWordIntegrationService
    {
        /// <summary>
        /// Check if the Word integration service is listening and can connect.
        /// </summary>
        bool isWordIntegrationAlive { get; }

        /// <summary>
        /// Creates a document based on given template.
        /// </summary>
        /// <param name="fk_Vorlage">Template</param>
        /// <param name="pk_SerienDokument">Serien (template for documents) guid</param>
        /// <param name="pks">Guid[] of objects guid</param>
        /// <param name="fk_Object">Source object of the document</param>
        /// <param name="pk_person">Fk_Person for stats document | optional</param>
        /// <param name="fileManagerFormKey">FormKey</param>
        /// <param name="systemFileArt">Type of file</param>
        /// <returns>Guid of the created document</returns>
        Guid? createDocument(Guid pk_SerienDokument, Guid[] pks, Guid fk_Vorlage, Guid fk_Object, int fileManagerFormKey, int systemFileArt, Guid? pk_person);
        /// <summary>
        /// Fire-and-forget variant of createDocument with the same arguments; it returns nothing,
        /// so a caller gets no document guid and must learn of the result some other way.
        /// </summary>
        void createDocumentAsynchronous(Guid pk_SerienDokument, Guid[] pks, Guid fk_Vorlage, Guid fk_Object, int fileManagerFormKey, int systemFileArt, Guid? pk_person);

        /// <summary>
        /// Loads a stream file into a document property if defined.
        /// </summary>
        /// <param name="pk_SerienDokument">Serien/Master document guid</param>
        /// <param name="file">The stream of document</param>
        /// <param name="propValue">Value of the property (Stamp-guid) </param>
        /// <param name="propName">The name of the property that needs a file</param>
        /// <param name="fileName">File name</param>
        /// <param name="fk_Object">Fk_Object of the serien dokument guid</param>
        /// <param name="betreff">Betreff of the serien dokument (eg. Stempel)</param>
        /// <param name="fileManagerFormKey">FormKey of the document</param>
        /// <param name="fk_SystemFileArtVorlage">Type of file (eg. Stempel)</param>
        /// <param name="pk_person">OwnerId | Fk_Person</param>
        /// <returns>Empty string[] on error otherwise guids of the serien dokumente created. The messages are splitted by ';'</returns>
        string[] addIfPropertyIsSet(Guid pk_SerienDokument, Stream file, Guid? propValue, String propName, String fileName, String fk_Object, String betreff, int fileManagerFormKey, int fk_SystemFileArtVorlage, Guid? pk_person);

        /// <summary>
        /// Gets a document and its content as a stream based on the property fk.
        /// </summary>
        /// <param name="pk_Document">Serien (master) document guid</param>
        /// <param name="fk_DokumentVorlage">Document template guid</param>
        /// <param name="propName">Property name to resolve the file</param>
        /// <returns> FileTransferResponse. On error or no document or result found Stream is null.</returns>
        FileTransferResponse getDocumentWithFileProperty(Guid pk_Document, String propName, String fk_DokumentVorlage);

        /// <summary>
        /// Takes the triggering object's key and a timestamp; the proxy version of this call also
        /// carries a ticket user string.
        /// </summary>
        void refreshDokumente(Guid fkAusloeser, DateTime timeStamp);
    }
}
