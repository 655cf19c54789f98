/*
 * Loads all mail accounts into a fresh DsDaten, finds the account flagged as standard, and saves
 * edits to the MailAccount table in a transaction. GetStandard fetches a separate standard table
 * without touching DsDaten.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class MailAccount : eCDataLib, IDataLib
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

        public MailAccount() : base()
        {
        }

        public DataTable DtMailAccount
        {
            get
            {
                return DsDaten.Tables["MailAccount"];
            }
        }

        public override void GetMetaDaten()
        {
            // Replaces the metadata with an empty set; no helper tables are added.
            DsMeta = new DataSet();

            DataSet _dsMeta = DsMeta;
        }

        /// <summary>
        /// Requires GetAll to have run first. Returns the first row whose Standard is true, or null
        /// when no row is flagged.
        /// </summary>
        public DataRow GetDefaultAccount()
        {
            DataRow[] rows = DsDaten.Tables["MailAccount"].Select("Standard = true");

            if (rows.Length > 0)
                return rows[0];
            else
                return null;
        }

        public void GetAll()
        {
            var dao = getDataAccessObject("MailAccount");

            DataSet localDs = new DataSet();

            localDs.Tables.Add(dao.GetDatenSuche());
            // The search result must be named MailAccount, because it is looked up by that name
            // here and in the other members.
            RegisterAutoSetPK(localDs.Tables["MailAccount"]);

            // DsDaten is replaced rather than cleared, so rows from an earlier load are not
            // carried over.
            DsDaten = localDs;

            mergeMetadatenToDsDaten();
        }

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        public DataTable GetStandard()
        {
            var dao = getDataAccessObject("MailAccountStandard");

            DataSet localDs = new DataSet();

            localDs.Tables.Add(dao.GetDaten());
            RegisterAutoSetPK(localDs.Tables["MailAccountStandard"]);

            // The table is only returned to the caller; Update does not write it.
            return localDs.Tables["MailAccountStandard"];
        }

        public void Update()
        {
            var daomail = getDataAccessObject("MailAccount", true);

            try
            {
                BeginnTran();
                daomail.Update(DsDaten.Tables["MailAccount"]);
                CommitTran();
            }
            catch
            {
                // Rolls back and rethrows the original exception unchanged.
                RollBackTran();
                throw;
            }
        }
    }
}
