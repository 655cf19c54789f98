using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.IO;



namespace ValnoVio.CypherLib.Signatur
{
    /// <summary>
    /// Implementations take a document stream with certificate, field and document data, and return
    /// the signed document as a stream.
    /// </summary>
    public abstract class Signatur
    {
        /// <summary>
        /// signDocument
        /// </summary>
        /// <param name="documentStream">Document stream.</param>
        /// <param name="certificateData">Certificate data</param>
        /// <param name="signationInformation">The field signation information for the Document</param>
        /// <param name="documentInformation">The document information.</param>
        public abstract Stream SignDocument(Stream documentStream, X509CertificateData certificateData, SignationInformation signationInformation, DocumentInformation documentInformation);
    }
}
