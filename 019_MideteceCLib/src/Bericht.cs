/*
 * Loads reports. The meta set holds the "BerichtExportFormat" helper table. GetDaten always loads
 * "Bericht". When the first parameter is null, it also loads "BerichtBenutzer" and "BerichtArt"
 * and links the users to their reports. DsMetaDaten is then merged into DsDaten as well. Update
 * writes all three tables in one transaction, with "Bericht" first.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class Bericht : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();
            var ds = DsMeta;
            try
            {
                // The helper table is fetched with StDeletedRow.Show as its deleted-row option.
                ds.Tables.Add(GetHilfsDaten("BerichtExportFormat", StDeletedRow.Show));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void GetDaten(string[] param)
        {
            var newData = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject da;

                da = this.getDataAccessObject("Bericht");
                da.User = this.User;
                // The user data access object is created here but used only in the branch below.
                IDataAccessLayerBase.IDataAccessObject da1 = this.getDataAccessObject("BerichtBenutzer");
                da1.User = this.User;

                // 1
                newData.Tables.Add(da.GetDaten(param));

                // 2
                if (param[0] == null)
                {
                    IDataAccessLayerBase.IDataAccessObject da2 = this.getDataAccessObject("BerichtArt");
                    da2.User = this.User;

                    newData.Tables.Add(da1.GetDaten(param));
                    newData.Tables.Add(da2.GetDaten(param));

                    // R 1 - 2
                    newData.Relations.Add("Benutzer", newData.Tables["Bericht"].Columns["PK_Bericht"], newData.Tables["BerichtBenutzer"].Columns["FK_Bericht"]);
                }

                this.DsDaten.Clear();
                this.DsDaten.Merge(newData);
                // Merging DsMetaDaten after the data puts those tables into DsDaten alongside the
                // report tables.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void Update()
        {
            var da = getDataAccessObject("Bericht", true);
            var da1 = getDataAccessObject("BerichtBenutzer", true);
            var da2 = getDataAccessObject("BerichtArt", true);
            try
            {
                this.BeginnTran();
                // Parent rows are written before the child tables, so new users can refer to newly
                // inserted reports in the same transaction.
                da.Update(this.DsDaten.Tables["Bericht"]);
                da1.Update(this.DsDaten.Tables["BerichtBenutzer"]);
                da2.Update(this.DsDaten.Tables["BerichtArt"]);
                this.CommitTran();
            }
            catch (Exception e)
            { 
                this.RollBackTran();
                throw e;
            }
        }
    }
}
