/*
 * Holds the details of one X.509 certificate, the raw bytes of the file it came from, and row keys
 * for storing it in a table. X509CertificateDataLoader fills the certificate fields from a file,
 * and X509CertificateSignatur later reads FileData and CertificatePassword to sign a PDF. ToTable
 * turns the object into a one-row DataTable, LoadDataRow copies values from a row into the object,
 * and FromRow writes the object's values into an existing row. Both row methods touch only the
 * columns the row's table actually has, so partial rows are accepted.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data;

namespace ValnoVio.CypherLib.Signatur
{
    /// <summary>
    /// Every property starts as an empty string, zero, false, DateTime.MinValue, an empty Guid or
    /// null until the loader or LoadDataRow sets it.
    /// </summary>
    public class X509CertificateData : CertificateData
    {
        private string certificateFilePath = string.Empty;
        /// <summary>
        /// Path the loader opens; it must be non-empty and point to an existing file, or loading
        /// reports NoCertificateFile.
        /// </summary>
        public string CertificateFilePath
        {
            get { return certificateFilePath; }
            set { certificateFilePath = value; }
        }

        private string certificatePassword = string.Empty;
        /// <summary>
        /// Password used both to import the file in the loader and to open it again for signing; an
        /// empty value makes the loader return NoCertificatePassword. ToTable stores it in its own
        /// string column as it is.
        /// </summary>
        public string CertificatePassword
        {
            get { return certificatePassword; }
            set { certificatePassword = value; }
        }

        private string certificatefilename = string.Empty;
        /// <summary>
        /// Set by the loader to the file's name without its directory, before the import runs, so
        /// it changes even when the import then fails.
        /// </summary>
        public string Certificatefilename
        {
            get { return certificatefilename; }
            set { certificatefilename = value; }
        }

        private string subject = string.Empty;
        /// <summary>
        /// Distinguished name of the subject, as X509Certificate2.Subject returns it; also shown by
        /// ToString.
        /// </summary>
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        private string issuer = string.Empty;
        /// <summary>
        /// Distinguished name of the issuer, as X509Certificate2.Issuer returns it.
        /// </summary>
        public string Issuer
        {
            get { return issuer; }
            set { issuer = value; }
        }

        private int version = 0;
        /// <summary>
        /// X.509 format version from X509Certificate2.Version; it stays 0 until a certificate is
        /// loaded.
        /// </summary>
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        private DateTime notBefore = DateTime.MinValue;
        /// <summary>
        /// Start of validity as X509Certificate2.NotBefore gives it, in local time;
        /// DateTime.MinValue until loaded.
        /// </summary>
        public DateTime NotBefore
        {
            get { return notBefore; }
            set { notBefore = value; }
        }

        private DateTime notAfter = DateTime.MinValue;
        /// <summary>
        /// End of validity as X509Certificate2.NotAfter gives it, in local time; DateTime.MinValue
        /// until loaded.
        /// </summary>
        public DateTime NotAfter
        {
            get { return notAfter; }
            set { notAfter = value; }
        }

        private string thumbprint = string.Empty;
        /// <summary>
        /// Hex string of the certificate's SHA-1 hash, as X509Certificate2.Thumbprint returns it.
        /// </summary>
        public string Thumbprint
        {
            get { return thumbprint; }
            set { thumbprint = value; }
        }

        private string serialNumber = string.Empty;
        /// <summary>
        /// Serial number as the hex string from X509Certificate2.SerialNumber.
        /// </summary>
        public string SerialNumber
        {
            get { return serialNumber; }
            set { serialNumber = value; }
        }


        private bool hasPrivateKey = false;
        /// <summary>
        /// True when the imported certificate came with an accessible private key.
        /// </summary>
        public bool HasPrivateKey
        {
            get { return hasPrivateKey; }
            set { hasPrivateKey = value; }
        }


        private string publicKey = string.Empty;
        /// <summary>
        /// Encoded public key value rendered by AsnEncodedData.Format with multi-line output.
        /// </summary>
        public string PublicKey
        {
            get { return publicKey; }
            set { publicKey = value; }
        }

        private string publicKeyXml = string.Empty;
        /// <summary>
        /// Public key exported with ToXmlString(false), so only the public parameters are included.
        /// </summary>
        public string PublicKeyXml
        {
            get { return publicKeyXml; }
            set { publicKeyXml = value; }
        }


        private int length = 0;
        /// <summary>
        /// Byte count of the DER-encoded certificate (RawData), not of the whole file;
        /// FileDataLength holds the file size, which is larger when the file also holds a key.
        /// </summary>
        public int Length
        {
            get { return length; }
            set { length = value; }
        }

        private int fileDatalength = 0;
        /// <summary>
        /// Byte count of the complete file that was read into FileData.
        /// </summary>
        public int FileDataLength
        {
            get { return fileDatalength; }
            set { fileDatalength = value; }
        }


        private string certificateString = string.Empty;
        /// <summary>
        /// Text from X509Certificate2.ToString() on the loaded certificate.
        /// </summary>
        public string CertificateString
        {
            get { return certificateString; }
            set { certificateString = value; }
        }

        private string algorithm = string.Empty;
        /// <summary>
        /// Friendly name of the signature algorithm, such as sha256RSA.
        /// </summary>
        public string Algorithm
        {
            get { return algorithm; }
            set { algorithm = value; }
        }

        private byte[] rawData = null;
        /// <summary>
        /// DER bytes of the certificate alone, without any private key.
        /// </summary>
        public byte[] RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }

        private byte[] fileData = null;
        /// <summary>
        /// Complete file contents; X509CertificateSignatur builds its signing stream from these
        /// bytes, so this must be non-null before signing.
        /// </summary>
        public byte[] FileData
        {
            get { return fileData; }
            set { fileData = value; }
        }


        private Guid pk_CertificateData;
        /// <summary>
        /// Stored under the column name PK_X509CertificateData, not under the property's own name.
        /// </summary>
        public Guid Pk_CertificateData
        {
            get { return pk_CertificateData; }
            set { pk_CertificateData = value; }
        }

        private int pk_client;
        /// <summary>
        /// Client key, stored in column PK_Client.
        /// </summary>
        public int PK_Client
        {
            get { return pk_client; }
            set { pk_client = value; }
        }

        private bool globalClient = false;
        public bool GlobalClient
        {
            get { return globalClient; }
            set { globalClient = value; }
        }

        /// <summary>
        /// Uses X509CertificateData as the table name.
        /// </summary>
        public override DataTable ToTable()
        {
            return this.ToTable("X509CertificateData");
        }

        /// <summary>
        /// Builds a fresh table with 22 typed columns, one per property, and adds a single row
        /// holding this object's current values.
        /// </summary>
        public override DataTable ToTable(string tablename)
        {
            DataTable x509CertificateDataTable = new DataTable(tablename) { Columns = { 
                                                                        { "PK_X509CertificateData", typeof(Guid)  },
                                                                        { "PK_Client", typeof(int)  },
                                                                        { "GlobalClient", typeof(bool)  },
                                                                        { "CertificateFilePath", typeof(string)  },
                                                                        { "CertificatePassword", typeof(string)  },
                                                                        { "Certificatefilename", typeof(string)  },
                                                                        { "Subject", typeof(string)  },
                                                                        { "Issuer", typeof(string)  },
                                                                        { "Version", typeof(int)  },
                                                                        { "NotBefore", typeof(DateTime)  },
                                                                        { "NotAfter", typeof(DateTime)  },
                                                                        { "Thumbprint", typeof(string)  },
                                                                        { "SerialNumber", typeof(string)  },
                                                                        { "HasPrivateKey", typeof(bool)  },
                                                                        { "PublicKey", typeof(string)  },
                                                                        { "PublicKeyXml", typeof(string)  },
                                                                        { "Length", typeof(int)  },
                                                                        { "FileDataLength", typeof(int)  },
                                                                        { "CertificateString", typeof(string)  },
                                                                        { "Algorithm", typeof(string)  },
                                                                        { "RawData", typeof(byte[])  },
                                                                        { "FileData", typeof(byte[])  }
                                                                        }
            };


            // NewRow only creates a row with the table's schema; the row joins the table at
            // Rows.Add below.
            DataRow newDataRow = x509CertificateDataTable.NewRow();
            // Property Pk_CertificateData maps to column PK_X509CertificateData; every other
            // column shares its property's name.
            newDataRow["PK_X509CertificateData"] = this.Pk_CertificateData;
            newDataRow["PK_Client"] = this.PK_Client;
            newDataRow["GlobalClient"] = this.GlobalClient;
            newDataRow["CertificateFilePath"] = this.CertificateFilePath;
            newDataRow["CertificatePassword"] = this.CertificatePassword;
            newDataRow["Certificatefilename"] = this.Certificatefilename;
            newDataRow["Subject"] = this.Subject;
            newDataRow["Issuer"] = this.Issuer;
            newDataRow["Version"] = this.Version;
            newDataRow["NotBefore"] = this.NotBefore;
            newDataRow["NotAfter"] = this.NotAfter;
            newDataRow["Thumbprint"] = this.Thumbprint;
            newDataRow["SerialNumber"] = this.SerialNumber;
            newDataRow["HasPrivateKey"] = this.HasPrivateKey;
            newDataRow["PublicKey"] = this.PublicKey;
            newDataRow["PublicKeyXml"] = this.PublicKeyXml;
            newDataRow["Length"] = this.Length;
            newDataRow["FileDataLength"] = this.FileDataLength;
            newDataRow["CertificateString"] = this.CertificateString;
            newDataRow["Algorithm"] = this.Algorithm;
            // Both byte arrays go into byte[] columns, so a loaded object puts the DER bytes and
            // the full file into the same row.
            newDataRow["RawData"] = this.RawData;
            newDataRow["FileData"] = this.FileData;

            // Without this Add the table would be returned with its columns but no rows.
            x509CertificateDataTable.Rows.Add(newDataRow);

            return x509CertificateDataTable;
        }

        /// <summary>
        /// Copies each column present in the row's table into the matching property and leaves the
        /// rest unchanged, so a row from a narrower query updates only what it carries.
        /// Field&lt;T&gt; throws InvalidCastException when a Guid, int, bool or DateTime column
        /// holds DBNull, while string and byte[] columns give null.
        /// </summary>
        public override void LoadDataRow(DataRow dataRow)
        {
                if (dataRow.Table.Columns.Contains("PK_X509CertificateData"))
                {
                    this.Pk_CertificateData = dataRow.Field<Guid>("PK_X509CertificateData");
                }
                if (dataRow.Table.Columns.Contains("PK_Client"))
                {
                    this.PK_Client = dataRow.Field<int>("PK_Client");
                }
                if (dataRow.Table.Columns.Contains("GlobalClient"))
                {
                    this.GlobalClient = dataRow.Field<bool>("GlobalClient");
                }

                if (dataRow.Table.Columns.Contains("CertificateFilePath"))
                {
                    this.CertificateFilePath = dataRow.Field<string>("CertificateFilePath");
                }
                if (dataRow.Table.Columns.Contains("CertificatePassword"))
                {
                    this.CertificatePassword = dataRow.Field<string>("CertificatePassword");
                }
                if (dataRow.Table.Columns.Contains("Certificatefilename"))
                {
                    this.Certificatefilename = dataRow.Field<string>("Certificatefilename");
                }
                if (dataRow.Table.Columns.Contains("Subject"))
                {
                    this.Subject = dataRow.Field<string>("Subject");
                }

                if (dataRow.Table.Columns.Contains("Issuer"))
                {
                    this.Issuer = dataRow.Field<string>("Issuer");
                }

                if (dataRow.Table.Columns.Contains("Version"))
                {
                    this.Version = dataRow.Field<int>("Version");
                }

                if (dataRow.Table.Columns.Contains("NotBefore"))
                {
                    this.NotBefore = dataRow.Field<DateTime>("NotBefore");
                }
                if (dataRow.Table.Columns.Contains("NotAfter"))
                {
                    this.NotAfter = dataRow.Field<DateTime>("NotAfter");
                }
                if (dataRow.Table.Columns.Contains("Thumbprint"))
                {
                    this.Thumbprint = dataRow.Field<string>("Thumbprint");
                }

                if (dataRow.Table.Columns.Contains("SerialNumber"))
                {
                    this.SerialNumber = dataRow.Field<string>("SerialNumber");
                }


                if (dataRow.Table.Columns.Contains("HasPrivateKey"))
                {
                    // Writes the backing field directly, which has the same effect as the property
                    // because its setter only stores the value.
                    this.hasPrivateKey = dataRow.Field<bool>("HasPrivateKey");
                }
                if (dataRow.Table.Columns.Contains("PublicKey"))
                {
                    this.PublicKey = dataRow.Field<string>("PublicKey");
                }
                if (dataRow.Table.Columns.Contains("PublicKeyXml"))
                {
                    this.PublicKeyXml = dataRow.Field<string>("PublicKeyXml");
                }

                if (dataRow.Table.Columns.Contains("Length"))
                {
                    this.Length = dataRow.Field<int>("Length");
                }
                if (dataRow.Table.Columns.Contains("FileDataLength"))
                {
                    this.FileDataLength = dataRow.Field<int>("FileDataLength");
                }


                if (dataRow.Table.Columns.Contains("CertificateString"))
                {
                    this.CertificateString = dataRow.Field<string>("CertificateString");
                }
                if (dataRow.Table.Columns.Contains("Algorithm"))
                {
                    this.Algorithm = dataRow.Field<string>("Algorithm");
                }

                if (dataRow.Table.Columns.Contains("RawData"))
                {
                    this.RawData = dataRow.Field<byte[]>("RawData");
                }
                if (dataRow.Table.Columns.Contains("FileData"))
                {
                    this.FileData = dataRow.Field<byte[]>("FileData");
                }

        }

        /// <summary>
        /// Copies this object's values into the given row, the reverse of LoadDataRow. Only columns
        /// that the row's table has are written, so it updates a row that already sits in a table,
        /// while ToTable makes a new one.
        /// </summary>
        public override void FromRow(DataRow dataRow)
        {
                if (dataRow.Table.Columns.Contains("PK_X509CertificateData"))
                {
                    dataRow["PK_X509CertificateData"] = this.Pk_CertificateData;
                }
                if (dataRow.Table.Columns.Contains("PK_Client"))
                {
                    dataRow["PK_Client"] = this.PK_Client;
                }
                if (dataRow.Table.Columns.Contains("GlobalClient"))
                {
                    dataRow["GlobalClient"] = this.GlobalClient;
                }
                if (dataRow.Table.Columns.Contains("CertificateFilePath"))
                {
                    dataRow["CertificateFilePath"] = this.CertificateFilePath;
                }
                if (dataRow.Table.Columns.Contains("CertificatePassword"))
                {
                    dataRow["CertificatePassword"] = this.CertificatePassword;
                }
                if (dataRow.Table.Columns.Contains("Certificatefilename"))
                {
                    dataRow["Certificatefilename"] = this.Certificatefilename;
                }
                if (dataRow.Table.Columns.Contains("Subject"))
                {
                    dataRow["Subject"] = this.Subject;
                }
                if (dataRow.Table.Columns.Contains("Issuer"))
                {
                    dataRow["Issuer"] = this.Issuer;
                }
                if (dataRow.Table.Columns.Contains("Version"))
                {
                    dataRow["Version"] = this.Version;
                }
                if (dataRow.Table.Columns.Contains("NotBefore"))
                {
                    dataRow["NotBefore"] = this.NotBefore;
                }
                if (dataRow.Table.Columns.Contains("NotAfter"))
                {
                    dataRow["NotAfter"] = this.NotAfter;
                }
                if (dataRow.Table.Columns.Contains("Thumbprint"))
                {
                    dataRow["Thumbprint"] = this.Thumbprint;
                }
                if (dataRow.Table.Columns.Contains("SerialNumber"))
                {
                    dataRow["SerialNumber"] = this.SerialNumber;
                }

                if (dataRow.Table.Columns.Contains("HasPrivateKey"))
                {
                    dataRow["HasPrivateKey"] = this.HasPrivateKey;
                }
                if (dataRow.Table.Columns.Contains("PublicKey"))
                {
                    dataRow["PublicKey"] = this.PublicKey;
                }
                if (dataRow.Table.Columns.Contains("PublicKeyXml"))
                {
                    dataRow["PublicKeyXml"] = this.PublicKeyXml;
                }

                if (dataRow.Table.Columns.Contains("Length"))
                {
                    dataRow["Length"] = this.Length;
                }
                if (dataRow.Table.Columns.Contains("FileDataLength"))
                {
                    dataRow["FileDataLength"] = this.FileDataLength;
                }

                if (dataRow.Table.Columns.Contains("CertificateString"))
                {
                    dataRow["CertificateString"] = this.CertificateString;
                }
                if (dataRow.Table.Columns.Contains("Algorithm"))
                {
                    dataRow["Algorithm"] = this.Algorithm;
                }

                if (dataRow.Table.Columns.Contains("RawData"))
                {
                    dataRow["RawData"] = this.RawData;
                }
                if (dataRow.Table.Columns.Contains("FileData"))
                {
                    dataRow["FileData"] = this.FileData;
                }

        }

        /// <summary>
        /// Short identifying text made of the file name, subject, issuer and thumbprint, each in
        /// brackets, with a trailing space.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[{0}], [{1}], [{2}], [{3}] ", this.Certificatefilename, this.Subject, this.Issuer, this.Thumbprint);
        }
    }
}
