/*
 * Loads the MailKonto table for the given parameters and writes its changes back in a transaction.
 * The metadata set stays empty.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class MailKonto : eCDataLib, IDataLib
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

        public MailKonto() : base()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet _dsMeta = DsMeta;

            try
            {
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

                var dao = getDataAccessObject("MailKonto");
                localDs.Tables.Add(dao.GetDaten(param));

                // Clear empties the rows but keeps the tables, and the merge then refills them. A
                // second call therefore replaces the earlier rows rather than adding to them.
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
                var daoSave = getDataAccessObject("MailKonto");

                BeginnTran();
                // Only the MailKonto table is written; any metadata tables merged into DsDaten are
                // not.
                daoSave.Update(DsDaten.Tables["MailKonto"]);
                CommitTran();
            }
            catch (Exception exp)
            {
                // Rolls back the open transaction and rethrows the caught exception.
                RollBackTran();
                throw exp;
            }
        }
    }
}
