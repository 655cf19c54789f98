/*
 * Loads a client's certificate rows into an in-memory table and keeps the FileData bytes there in
 * plaintext. GetDaten decrypts the bytes after loading and marks the rows unchanged. Update
 * encrypts only the added or modified rows inside a transaction, writes them, then puts the
 * plaintext back. GetDaten(int) must run before Update or ToString has a table to work on. The
 * metadata DataSet is static, so every Signatur instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using IDataAccessLayerBase ;
using ValnoVio.eCInterfaces;
using ValnoVio.CypherLib;

namespace Midetec.eCLib.Signatur
{
    public class Signatur : eCDataLib , IDataLib 
    {
        public readonly string X509CertificateData = "X509CertificateData";
        /// <summary>
        /// Static, so the metadata built by GetMetaDaten on one instance is what every other
        /// instance reads through _DsMeta.
        /// </summary>
        static DataSet _dsMeta;

        public Signatur() { }
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

        public readonly int _PK_Global = -1;

        public override void GetMetaDaten()
        {
            // Each call replaces the shared metadata with a new DataSet holding the single table
            // from GetKonZertSaison.
            DataSet ds = DsMeta = new DataSet();
            ds.Tables.Add(GetKonZertSaison(new string[] {"KonZertSaison",  "", "" }));
        }
        public Boolean isNew { get; private set; }
        public DataTable DataTableCertificateData
        {
            get { return DsDaten.Tables[X509CertificateData]; }
        }
        public void GetDaten(int pk_Client)
        {
            DataTable dtCertData = addDsTable(X509CertificateData, X509CertificateData, !ApplicationSettings.IsWebApp, new string[] { pk_Client.ToString() });

            Cypher cypher = new Cypher();
            // Every loaded row is decrypted in place, so all later code sees plaintext FileData.
            foreach (DataRow dataRow in DsDaten.Tables[X509CertificateData].Rows)
            {
                byte[] bVal = dataRow.Field<byte[]>("FileData");
                byte[] bValDecrypt = cypher.Decrypt(bVal);
                dataRow["FileData"] = bValDecrypt;
            }            
            // Accepting here marks the decrypted rows Unchanged; without it every row would count
            // as Modified, and Update would encrypt and write all of them again.
            DsDaten.Tables[X509CertificateData].AcceptChanges();

        }

        public void Update()
        {           
            IDataAccessLayerBase.IDataAccessObject da = this.getDataAccessObject(X509CertificateData, true);
            Dictionary<DataRow, byte[]> plainData = new Dictionary<DataRow, byte[]>();
            try
            {
                BeginnTran();

                Cypher cypher = new Cypher();
                foreach (DataRow dataRow in DsDaten.Tables[X509CertificateData].Rows)
                {
                    // Only added or modified rows are encrypted. Deleted rows are skipped because
                    // their current field values cannot be read, but da.Update still sends their
                    // deletion.
                    if (dataRow.RowState == DataRowState.Unchanged) continue;
                    if (dataRow.RowState == DataRowState.Deleted) continue;
                    
                    byte[] bVal = dataRow.Field<byte[]>("FileData");
                    // Keeps the plaintext for each row that will be encrypted. Each row occurs
                    // once in the loop, so the dictionary key is never duplicated.
                    plainData.Add(dataRow, bVal);
                    byte[] bValEncrypt = cypher.Encrypt(bVal);
                    dataRow["FileData"] = bValEncrypt;  
                }

                // Writes the encrypted bytes for changed rows and the deletions for deleted rows
                // in one call, inside the open transaction.
                da.Update(DsDaten.Tables[X509CertificateData]);
                CommitTran();
            }
            catch
            {
                // Rolls back and rethrows the original exception. In that case the
                // plaintext-restore loop below is never reached.
                RollBackTran();
                throw;
            }

            // The saved rows get their plaintext back, unchanged as after GetDaten, so a later
            // save of the same row encrypts it only once.
            foreach (KeyValuePair<DataRow, byte[]> saved in plainData)
            {
                saved.Key["FileData"] = saved.Value;
                saved.Key.AcceptChanges();
            }
        }

        public void GetDaten(string[] param)
        {
            // The string[] overload is not supported; callers load with GetDaten(int).
            throw new NotSupportedException();
        }


        public override string ToString()
        {
            // Returns the four fields only when exactly one row is loaded. A missing table, zero
            // rows or several rows all give an empty string.
            if (DataTableCertificateData != null && DataTableCertificateData.Rows.Count == 1)
            {
                return string.Format("[{0}] [{1}] [{2}] [{3}]", 
                    DataTableCertificateData.Rows[0].Field<string>("Certificatefilename"), 
                    DataTableCertificateData.Rows[0].Field<string>("Subject"), 
                    DataTableCertificateData.Rows[0].Field<string>("Issuer"),
                    DataTableCertificateData.Rows[0].Field<string>("Thumbprint"));
            }
            else 
                return string.Empty;

        }
       
    }
}
