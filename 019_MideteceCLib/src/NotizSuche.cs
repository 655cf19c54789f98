/*
 * Backs a note search. GetMetaDaten fills a statically shared metadata set with countries and two
 * status and category lookups. GetDaten loads the NotizSuche table and, by default, a MemoSubject
 * lookup flagged for distinct subjects. Update writes NotizSuche back inside a transaction.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class NotizSuche : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public NotizSuche()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetAlleLaender("STLaender", true));
                ds.Tables.Add(GetHilfsDaten("KategorisierungNotizen", true, eCDataLib.StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("NotizStatus", true, eCDataLib.StDeletedRow.Show));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            GetDaten(param, true);
        }
        /// <summary>
        /// With initialize false, only the search table is reloaded and the MemoSubject lookup is
        /// left as it is.
        /// </summary>
        public void GetDaten(string[] param, bool initialize)
        {
            addDsTable("NotizSuche", param);
            if (initialize)
            {
                DataTable hilTable = GetHilfsDaten("MemoSubject", true, StDeletedRow.Show);
                hilTable.Columns.Add("isDistinct");

                // Sets isDistinct to 1 when Bezeichnung differs from the previous row and to 0
                // otherwise. For A, A, B the flags are 1, 0, 1, so only neighbouring duplicates
                // count and the lookup's row order decides the result.
                string lastBez = "";
                foreach (DataRow dr in hilTable.Rows)
                {
                    if (lastBez == dr["Bezeichnung"].ToString()) dr["isDistinct"] = 0;
                    else dr["isDistinct"] = 1;
                    lastBez = dr["Bezeichnung"].ToString();
                }
                addDsTable(hilTable);
            }

        }
      
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("NotizSuche", true);
            try
            {
                this.BeginnTran();
                dao.Update(DsDaten.Tables["NotizSuche"]);
                CommitTran();
            }
            catch
            {
                // The rollback is followed by a bare rethrow, so callers see the original error.
                this.RollBackTran();
                throw;
            }

        }

    }
}
