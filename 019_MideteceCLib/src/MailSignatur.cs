/*
 * Loads mail signatures for the given parameters and saves the MailSignatur table in a
 * transaction. The metadata is the table returned by the MailAccountAll data access object, merged
 * into DsDaten after each load.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class MailSignatur : eCDataLib, IDataLib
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

        public MailSignatur() : base()
        {
        }
        
        public DataTable DtMailSignatures
        {
            get
            {
                // Returns null before GetDaten has loaded the table.
                return DsDaten.Tables["MailSignatur"];
            }
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet _dsMeta = DsMeta;

            try
            {
                var daoMetaDatenInternalAccountsOnly = getDataAccessObject("MailAccountAll");
                // The table is added under whatever name the data access object gives it. Callers
                // find it by that name after the merge in GetDaten.
                _dsMeta.Tables.Add(daoMetaDatenInternalAccountsOnly.GetDaten(new string[] { }));
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetDaten(string[] param)
        {
            try
            {
                DataSet localDs = new DataSet();

                var dao = getDataAccessObject("MailSignatur");
                localDs.Tables.Add(dao.GetDaten(param));

                // Clearing keeps the tables, so the merged rows replace those of an earlier call.
                // The metadata is then merged back in alongside them.
                DsDaten.Clear();
                DsDaten.Merge(localDs);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void Update()
        {
            try
            {
                var daoSave = getDataAccessObject("MailSignatur");

                BeginnTran();
                // Only MailSignatur is written; the account table from the metadata is not.
                daoSave.Update(DsDaten.Tables["MailSignatur"]);
                CommitTran();
            }
            catch (Exception exp)
            {
                RollBackTran();
                throw exp;
            }
        }
    }
}
