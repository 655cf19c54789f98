/*
 * Loads and saves articles. GetDaten fetches the Artikel table through its data access object,
 * removes all rows from DsDaten and merges the result in. Update writes DsDaten's Artikel table
 * back in one transaction and rolls back on any failure. The lookup DataSet is static, so all
 * instances share it, and GetMetaDaten leaves it empty.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class Artikel : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Public

        public Artikel()
        {
        }

        /// <summary>
        /// Fragt DataMetaDaten ab
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fragt die Daten von Business Layer ab
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            // The query fills a separate DataSet first, so DsDaten is cleared only after the query
            // has succeeded; a failing query leaves DsDaten as it was.
            DataSet tmpDs = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dataAccessObjectDaten = getDataAccessObject("Artikel");

                dataAccessObjectDaten.Sprache = Sprache;
                dataAccessObjectDaten.User = this.User;

                tmpDs.Tables.Add(dataAccessObjectDaten.GetDaten(param));

                DsDaten.Clear();
                DsDaten.Merge(tmpDs);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Aktualisiert die Datenbank
        /// </summary> 
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("Artikel", true);

                BeginnTran();

                // GetDaten must have run first, because in this class the Artikel table reaches
                // DsDaten only through its merge.
                dataAccessObject.Update(DsDaten.Tables["Artikel"]);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion
    }


}
