/*
 * Reads certificate data, signing information and organisation information through named data
 * access objects. GetX509CertificateData decrypts each row's FileData before returning the table;
 * the other two readers return the loaded table as it is.
 */
using System;
using System.Data;
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;
using ValnoVio.CypherLib;
using IDataAccessLayerBase;
using BusinessLayerBase;
using System.Security.Cryptography.X509Certificates;

namespace DocumentManagerLib
{
    public class X509Certificate : DocumentManagerBaseDataLib, IDocumentManagerDataLib
    {
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet _DsMeta = DsMeta;

            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public System.Data.DataTable GetX509CertificateData(int fk_Client)
        {
            IDataAccessObject daoX509CertificateData = getDataAccessObject("X509CertificateData");
            // The client key is passed as the only string parameter.
            DataTable dtX509CertificateData = daoX509CertificateData.GetDaten(new string[] { fk_Client.ToString() });
            
            Cypher cypher = new Cypher();

            foreach (DataRow row in dtX509CertificateData.Rows)
            {
                byte[] data = row.Field<byte[]>("FileData");
                byte[] decryptedData = cypher.Decrypt(data);
                row["FileData"] = decryptedData;
            }
            // AcceptChanges marks the decrypted rows Unchanged, so the replaced FileData does not
            // count as a pending modification if the table is later handed to an update.
            dtX509CertificateData.AcceptChanges();
            return dtX509CertificateData;
        }

        public System.Data.DataTable GetSignationInformation(int fk_Client)
        {
            IDataAccessObject daoOrganisationVersion = getDataAccessObject("SignationInformation");
            return daoOrganisationVersion.GetDaten(new string[] { fk_Client.ToString() });
        }

        public System.Data.DataTable GetOrganisationInformation()
        {
            IDataAccessObject daoOrganisationVersion = getDataAccessObject("OrganisationVersion");
            // An empty parameter array is passed, so no value is handed to the query.
            return daoOrganisationVersion.GetDaten(new string[0]);
        }

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            IDataAccessObject daoX509CertificateData = getDataAccessObject("X509CertificateData");

            try
            {
                // Runs inside a transaction that is rolled back, with the exception rethrown, on
                // failure.
                this.BeginnTran();

                daoX509CertificateData.Update(DsDaten.Tables["DocumentManager"]);

                this.CommitTran();
            }
            catch (Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
