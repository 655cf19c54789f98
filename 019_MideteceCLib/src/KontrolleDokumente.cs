/*
 * Loads, saves and maintains the documents linked to control orders. GetDaten with a mode argument
 * reads the document table and the template table using the same parameters. It merges them, then
 * DsMetaDaten, into DsDaten, and Update writes the first table back inside a transaction. The
 * other methods work on the database directly: one returns document counts for several orders, one
 * has a stored procedure refresh an order's file links, and two add or remove manual links through
 * a helper that builds a change table.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data.SqlClient;
using System.Linq;
using ValnoVio.Shared;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class KontrolleDokumente : eCDataLib, IDataLib
    {

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
           
        }

        public void GetDaten(string[] param, string modus)
        {
            DataSet ds = new DataSet();

            IDataAccessObject dao = getDataAccessObject("KontrolleDokumente");

            IDataAccessObject daoKontrolleVorlagen = getDataAccessObject("KontrolleVorlagen");
            
            // The document table is added before the template table, so on a first load it becomes
            // Tables[0] of DsDaten, the table Update writes.
            ds.Tables.Add(dao.GetDaten(param));

            ds.Tables.Add(daoKontrolleVorlagen.GetDaten(param));

          

            DsDaten.Clear();

            DsDaten.Merge(ds);

            DsDaten.Merge(DsMetaDaten);

        }

        public void Update()
        {

            IDataAccessObject daoKonZertVersicherungswert = getDataAccessObject("KontrolleDokumente", true);
      

            try
            {
                BeginnTran();

                // Only the first table is written, so this method does not save changes to the
                // template rows.
                daoKonZertVersicherungswert.Update(DsDaten.Tables[0]);

                CommitTran();
                
            }
            catch(Exception e)
            {
                RollBackTran();
                throw;
            }
        }

        public DataTable RefreshKontrollAuftragCountDocs(Guid[] pk_KZAArr)
        {
            // All keys travel as one parameter joined with "|". For example, two keys g1 and g2
            // become "g1|g2", and an empty array gives an empty string.
            return getDataAccessObject("RefreshKonZertSammelauftragCountDocs").GetDaten(new string[] { string.Join<Guid>("|", pk_KZAArr) });
        }

        public void RefreshKontrollAuftragFileLinks(Guid PK_KonzertSammelauftrag)
        {
            // Asks the stored procedure to refresh this order's links with ForceRefresh set, on
            // behalf of the current user's person key.
            ExecuteProcedurNonQuery("eCert_KontrollAuftragFileLink@Upd", new ProzedurParameter[] { new ProzedurParameter("@FK_KonzertsammelAuftrag",  PK_KonzertSammelauftrag),
               new ProzedurParameter("@ForceRefresh", true),
               new ProzedurParameter("@FK_User",Midetec.eCLib.User.PK_Person)}, 300);

        }

        public void AddKontrollAuftragFileLinksManual(Guid PK_KonzertSammelauftrag, Guid[] FK_Documents)
        {
            UpdateKontrollAuftragFileLinksManual(PK_KonzertSammelauftrag, FK_Documents, true);
        }

        public void RemoveKontrollAuftragFileLinksManual(Guid PK_KonzertSammelauftrag, Guid[] FK_Documents)
        {
            UpdateKontrollAuftragFileLinksManual(PK_KonzertSammelauftrag, FK_Documents, false);
        }

        /// <summary>
        /// Builds one row per document holding the order key and the flag, where true adds and
        /// false removes, then saves them through the manual file link DAO in one transaction. An
        /// empty array still opens and commits a transaction with no rows, and duplicate keys give
        /// duplicate rows.
        /// </summary>
        private void UpdateKontrollAuftragFileLinksManual(Guid PK_KonzertSammelauftrag, Guid[] FK_Documents, bool addOrRemove)
        {
            DataTable tab = new DataTable();
            tab.Columns.Add("PK_KonzertSammelauftrag", typeof(Guid));
            tab.Columns.Add("FK_Document", typeof(Guid));
            tab.Columns.Add("AddOrRemove", typeof(bool));

            foreach (Guid f in FK_Documents)
            {
                // With acceptChanges false the rows stay in the Added state, so the DAO's Update
                // treats them as new rows.
                tab.LoadDataRow(new object[] { PK_KonzertSammelauftrag, f, addOrRemove }, false);
            }

            IDataAccessObject dao = getDataAccessObject("KontrollAuftragFileLinksManual", true);

            try
            {
                BeginnTran();

                dao.Update(tab);

                CommitTran();

            }
            catch (Exception e)
            {
                RollBackTran();
                throw;
            }
        }
    }
}
