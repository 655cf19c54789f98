/*
 * Loads the PasswordSecurityKey table for the given parameters, replacing earlier rows, and saves
 * it in a transaction. The Guid overload forwards to the array overload.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class PasswordSecurityKey : eCDataLib, IDataLib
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

        public PasswordSecurityKey() : base()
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

                IDataAccessLayerBase.IDataAccessObject daoBesichtigung = getDataAccessObject("PasswordSecurityKey");
                // The parameters go unchanged to the data access object. The returned table is
                // later looked up as PasswordSecurityKey, so it must carry that name.
                localDs.Tables.Add(daoBesichtigung.GetDaten(param));

                // Clear keeps the tables and empties them, so the merge replaces the rows of an
                // earlier load. The metadata is then merged in beside them.
                DsDaten.Clear();
                DsDaten.Merge(localDs);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        public void GetDaten(Guid pk_Conformation)
        {
            // Guid.ToString gives the hyphenated 36-character form, which becomes the only
            // parameter.
            GetDaten(new string[] { pk_Conformation.ToString() });
        }

        public void Update()
        {
            try
            {
                var daoSave = getDataAccessObject("PasswordSecurityKey");

                BeginnTran();

                // Writes only this table between BeginnTran and CommitTran. A failure rolls back
                // and rethrows.
                daoSave.Update(DsDaten.Tables["PasswordSecurityKey"]);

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
