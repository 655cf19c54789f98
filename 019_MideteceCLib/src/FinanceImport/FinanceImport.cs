/*
 * Loads and saves the FinanceImport table through the data access layer. It also builds meta data
 * from the current user's Mandant rows. Calling GetDaten before Update puts the table into
 * DsDaten, which Update then writes in one transaction.
 */
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib.FinanceImport
{
    public class FinanceImport : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every instance of FinanceImport shares the same meta DataSet.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            set
            {
                _dsMeta = value;
            }
            get
            {
                return _dsMeta;
            }
        }
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            var result = DsMeta;

            try
            {
                MandantSelect mandantSelect = new MandantSelect();
                DataTable dtUserMandant = mandantSelect.getUserMandanten(Midetec.eCLib.User.PK_Person, false);

                DataTable dt = dtUserMandant.Copy();
                // The row filter only acts on the DefaultView. The table itself still holds every
                // Mandant of the user.
                dt.DefaultView.RowFilter = "RechnungsMandant = 1";

                result.Tables.Add(dt);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet result = new DataSet();
            try
            {
                var dao = this.getDataAccessObject("FinanceImport");
                result.Tables.Add(dao.GetDaten(param));
                // The old data is cleared first, so after the merge DsDaten holds only the result
                // of this query.
                this.DsDaten.Clear();
                this.DsDaten.Merge(result);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            var dao = this.getDataAccessObject("FinanceImport", true);
            try
            {
                // A failure during the write rolls the transaction back, and the exception is then
                // passed on to the caller.
                this.BeginnTran();
                dao.Update(this.DsDaten.Tables["FinanceImport"]);
                this.CommitTran();
            }
            catch (System.Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }
    }
}
