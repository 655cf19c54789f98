/*
 * Loads and saves expense rows from "AZSpesen". GetDaten sets the current language and user on the
 * data access object and fetches the rows. It gives the Einheiten column a default of 1, then
 * replaces everything in DsDaten with the result. Update writes the table back in one transaction
 * and rolls back if anything fails. The meta set it builds stays empty.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class AZSpesen : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
            try
            {
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            // Rows are fetched into a separate DataSet first, so DsDaten is cleared only after the
            // fetch has succeeded.
            var newData = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject da;

                da = this.getDataAccessObject("AZSpesen");
                da.Sprache = Sprache;
                da.User = User;
                newData.Tables.Add(da.GetDaten(param));

                // Wenn ein Einheiten Wert nicht eingetagen ist auf 1 setzen.
                newData.Tables["AZSpesen"].Columns["Einheiten"].DefaultValue = 1;

                // Clear empties every table in DsDaten, so Merge refills them rather than mixing
                // old and new rows.
                this.DsDaten.Clear();
                this.DsDaten.Merge(newData);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            var da = getDataAccessObject("AZSpesen", true);
            try
            {
                this.BeginnTran();
                da.Update(this.DsDaten.Tables["AZSpesen"]);
                this.CommitTran();
            }
            catch (Exception e)
            { 
                // Rolling back before rethrowing leaves the database as it was before Update
                // started.
                this.RollBackTran();
                throw e;
            }
        }
    }
}
