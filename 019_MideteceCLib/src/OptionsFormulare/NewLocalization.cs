/*
 * Loads and saves the NewLocalization table. GetDaten resets DsDaten, which drops all of its
 * tables and relations, and then loads this one table from the given parameters. Update writes the
 * table back inside a transaction and rolls back on failure. GetMetaDaten fills a static, shared
 * metadata set with one lookup list of localization forms.
 */
using IDataAccessLayerBase;
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.OptionsFormulare
{
    public class NewLocalization : eCDataLib, IDataLib
    {
        public const string _NewLocalization = "NewLocalization";

        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public override void GetMetaDaten()
        {
            DsMeta  = new DataSet();
            DataSet ds = DsMeta;
            try
            {
                ds.Tables.Add(GetHilfsDatenLeer("NewLocalizationForms",
                    eCDataLib.StDeletedRow.Show));
            }
            catch (Exception err) { throw err; }
        }

        public DataTable Dt_NewLocalization
        {
            get { return DsDaten.Tables[_NewLocalization]; }
        }


        #region IDataLib Members

        void IDataLib.GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Because of the reset, a call leaves only NewLocalization in DsDaten, and any unsaved
        /// changes in other tables are lost.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DsDaten.Reset();
            DataTable dtNewLocalization = addDsTable(_NewLocalization,
                param);
        }


        public void Update()
        {

            IDataAccessObject daNewLocalization = this.getDataAccessObject(_NewLocalization, true);

            try
            {
                this.BeginnTran();

                // Dt_NewLocalization is null until GetDaten has run, so Update depends on a prior
                // load.
                daNewLocalization.Update(Dt_NewLocalization);

                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }


        #endregion

    }
}
