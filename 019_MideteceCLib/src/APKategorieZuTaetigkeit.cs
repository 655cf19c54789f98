/*
 * Loads and saves the rows of one table through the "APKategorieZuTaetigkeit" data access object,
 * keeping them in the inherited DsDaten set. GetMetaDaten fills a DataSet held in a static field
 * with the lookup table "ArbeitspaketKategorie". GetDaten replaces the rows of DsDaten with a
 * fresh query, and Update writes the first table of DsDaten back inside a transaction.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class APKategorieZuTaetigkeit : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so there is one meta DataSet per class, and it is replaced for every instance
        /// whenever any of them calls GetMetaDaten.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public APKategorieZuTaetigkeit()
        {
        }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;
            try
            {
                dsMeta.Tables.Add(GetHilfsDaten("ArbeitspaketKategorie", StDeletedRow.Show));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject arbeitspaket = getDataAccessObject("APKategorieZuTaetigkeit");
                arbeitspaket.Sprache = Sprache;
                arbeitspaket.User = this.User;

                dsDaten.Tables.Add(arbeitspaket.GetDaten(param));

                // Clear keeps the table schema but drops all rows, so after the merge only the
                // rows of this query remain.
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject apKategorieZuTaetigkeit = getDataAccessObject("APKategorieZuTaetigkeit", true);
            try
            {
                BeginnTran();
                // Tables[0] is the table added first to DsDaten, which is the loaded table as long
                // as nothing else was merged in before.
                apKategorieZuTaetigkeit.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
