/*
 * Fills an X509CertificateData from a certificate file on disk and reports the outcome as a pair
 * of success flag and error code. The checks run in a fixed order: path set, password set, file
 * exists, file imports with that password, and the first failing check decides the error. After a
 * good import, the certificate fields are copied from the collection and the whole file is read
 * into FileData. The object passed in is updated in place, so after a failed import it already
 * holds the new Certificatefilename but no other new values.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;

namespace ValnoVio.CypherLib.Signatur
{
    public class X509CertificateDataLoader
    {

        public Tuple<bool, CertificateDataError> LoadCertificateInformation(X509CertificateData certificateInfo)
        {
            // Import adds every certificate found in the file to this collection, and a file may
            // hold more than one.
            X509Certificate2Collection certificateCollection = new X509Certificate2Collection();

            // Test if CertificatePath is Set
            if (!String.IsNullOrEmpty(certificateInfo.CertificateFilePath))
            {
                // Test if CertificatePassword is Set
                if (!String.IsNullOrEmpty(certificateInfo.CertificatePassword))
                {
                    FileInfo CertificateFile = new FileInfo(certificateInfo.CertificateFilePath);

                    // Test if file Exist
                    if (CertificateFile.Exists)
                    {
                        certificateInfo.Certificatefilename = CertificateFile.Name;

                        // Test if X509 Certificate with correct Password 
                        try
                        {
                            // PersistKeySet keeps the imported private key in the key store
                            // instead of removing it when the certificate object is released. Any
                            // import exception, whether from a wrong password or an unreadable
                            // format, becomes the same error code.
                            certificateCollection.Import(certificateInfo.CertificateFilePath, certificateInfo.CertificatePassword, X509KeyStorageFlags.PersistKeySet);
                        }
                        catch
                        {
                            return new Tuple<bool, CertificateDataError>(false, CertificateDataError.NoX509CertificateOrWrongCertificatePassword);
                        }
                        X509Certificate2Enumerator enumerator = certificateCollection.GetEnumerator();

                        // Each certificate overwrites the same properties, so the values left are
                        // those of the last certificate enumerated; an empty collection leaves
                        // them unchanged and still ends in success.
                        while (enumerator.MoveNext())
                        {
                            X509Certificate2 cert = enumerator.Current;

                            certificateInfo.Subject = cert.Subject;
                            certificateInfo.Issuer = cert.Issuer;
                            certificateInfo.Version = cert.Version;
                            certificateInfo.NotBefore = cert.NotBefore;
                            certificateInfo.NotAfter = cert.NotAfter;
                            certificateInfo.Thumbprint = cert.Thumbprint;
                            certificateInfo.SerialNumber = cert.SerialNumber;
                            certificateInfo.HasPrivateKey = cert.HasPrivateKey;
                            certificateInfo.PublicKey = cert.PublicKey.EncodedKeyValue.Format(true);
                            // ToXmlString(false) is called on the AsymmetricAlgorithm returned by
                            // PublicKey.Key and exports only the public parameters.
                            certificateInfo.PublicKeyXml = cert.PublicKey.Key.ToXmlString(false);
                            certificateInfo.Length = cert.RawData.Length;
                            certificateInfo.CertificateString = cert.ToString();
                            certificateInfo.Algorithm = cert.SignatureAlgorithm.FriendlyName;
                            certificateInfo.RawData = cert.RawData;
                        }

                        // Load File Data
                        byte[] fileData = null;
                        // The file is read a second time, after the import, to keep its full bytes
                        // for signing.
                        using (FileStream fileStream = new FileStream(certificateInfo.CertificateFilePath, FileMode.Open, FileAccess.Read))
                        {
                            fileData = new byte[fileStream.Length];
                            fileStream.Read(fileData, 0, (int)fileStream.Length);
                        }
                        certificateInfo.FileData = fileData;
                        certificateInfo.FileDataLength = fileData.Length;

                        return new Tuple<bool, CertificateDataError>(true, CertificateDataError.NoError);
                    }

                    // Reached when the path is set but no file exists there; an empty path below
                    // reports the same code.
                    return new Tuple<bool, CertificateDataError>(false, CertificateDataError.NoCertificateFile);
                }

                return new Tuple<bool, CertificateDataError>(false, CertificateDataError.NoCertificatePassword);
            }

            return new Tuple<bool, CertificateDataError>(false, CertificateDataError.NoCertificateFile);
        }
    }
}
