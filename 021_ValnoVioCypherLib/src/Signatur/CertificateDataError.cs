/*
 * Certificate data error codes; NoError, the first member, is the default.
 */
namespace ValnoVio.CypherLib.Signatur
{
    public enum CertificateDataError
    {
        NoError,
        NoCertificateFile,
        NoX509CertificateOrWrongCertificatePassword,
        NoCertificatePassword
    }

}
