/*
 * Serializable abstract base for certificate data, which subclasses convert to a DataTable,
 * optionally named, and load back from a DataRow.
 */
using System;
using System.Data;

namespace ValnoVio.CypherLib.Signatur
{
    [System.Serializable()]
    public abstract class CertificateData
    {

        #region Convert Methodes
        public abstract System.Data.DataTable ToTable();


        public abstract System.Data.DataTable ToTable(string tablename);
        
        public abstract void LoadDataRow(System.Data.DataRow dataRow);

        public abstract void FromRow(DataRow dataRow);
        #endregion

    }
}
