/*
 * Abstract contract for exchanging inspection orders, documents, reports, localization and
 * settings with a server, so callers depend on one type rather than on a transport. In this
 * document WebServiceInspectionOrderLoader implements every member over a SOAP service proxy. It
 * passes the session obtained by Login to the other calls, and GetPreLoginSettings and
 * DocumentPartLength go without one.
 */
using System;
using System.Data;
using ValnoVio.CypherLib;
using HashingModeEnum = ValnoVio.CypherLib.HashingModeEnum;
using Ecert.Onsite.Core.InspectionOrderService;
using Ecert.Onsite.Core.Data.Classes;

namespace Ecert.Onsite.Core.Data
{
    public abstract class InspectionOrderLoader : IDisposable
    {
        /// <summary>
        /// Last login outcome; the web service Login assigns it after each attempt, whether or not
        /// it succeeded.
        /// </summary>
        public LoginResult LoginResult { get; set; }

        #region abstract members
        public abstract bool IsSessionValid();

        public abstract DataSet DownloadOrder_MKII(Guid orderID, string language);
        public abstract bool DownloadOrderEnd(Guid orderID);
        public abstract PreLoginSettings GetPreLoginSettings();
        public abstract EcertWebInspectionServiceConnectionResult EcertWebInspectionServiceCheckValid(string language);
        public abstract DataSet DownloadLocalization(string language);
        public abstract byte[] DownloadSpellCheckDictionary(string language);
        public abstract DataSet DownloadSystemSettings();

        public abstract DataSet DownloadReports();
        public abstract byte[] DownloadDocument(InspectionOrderService.DocumentInfo documentInfo);
        public abstract byte[] DownloadReport(string filename);
        public abstract byte[] DownloadOperatorSummary(Guid orderId, string language);
        public abstract DataTable GetDocumentParameter(Guid PK_Document, string language);

        public abstract DataSet GetInspectors();
        public abstract DataSet GetPersonContactInfo(Guid PK_KonzertSammelauftrag, string language);
        public abstract DataSet GetOrders(Guid FK_User, string language);
        public abstract DataSet GetDocuments(Guid orderID, string language);
        public abstract DataSet GetOnlineReports(Guid FK_KZA, Guid FK_User, string language);

        public abstract PrintReportResult PrintOnlineReport(PrintReportParameters parameters);
        public abstract DocumentInfo GetDocumentInformation(Guid documentID, string language);
        public abstract FolderContentResult GetFolderContent(string folder, string filter, bool includeData, bool recursive);

        public abstract UploadResult UploadOrder(Guid orderID, DataSet data, bool isIntermediateCheckin, bool isComplete);
        public abstract UploadResult UploadOrderEnd(Guid orderID, bool isIntermediateCheckin, bool isComplete);
        public abstract UploadResult UploadDocumentsEndSetOnline(Guid orderID, Guid FK_User);

        public abstract void UploadDocument(DocumentInfo documentInfo, byte[] fileData);


        /// <summary>
        /// encryptedLoginAndPassword defaults to null, in which case the web service implementation
        /// hashes username and password itself; otherwise it decrypts the given value and does not
        /// use those two.
        /// </summary>
        public abstract LoginResult Login(string username, string password, HashingModeEnum hashingMode, int hashingAlgorithmInt, Version runtimeVersion, String encryptedLoginAndPassword = null);
        #endregion

        /// <summary>
        /// Empty here; the web service override calls it and then disposes its proxy.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// The web service implementation returns the server's value, fetched without a session.
        /// </summary>
        public abstract int DocumentPartLength();
    }
}
