/*
 * Data lib with an empty static lookup set. GetMetaDaten and GetDaten each replace DsMeta with a
 * new empty DataSet. GetDaten then clears DsDaten and merges that empty set into it, and Update
 * opens and commits a transaction without writing anything.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class ArbeitszeiterfassungBeschreibung : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region Public

        public ArbeitszeiterfassungBeschreibung()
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

        public void GetDaten(string[] param)
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                // DataSet.Clear removes the rows of every table but keeps the tables, so DsDaten
                // afterwards holds its schemas with no rows.
                DsDaten.Clear();
                DsDaten.Merge(dsMeta);
            }
            catch (Exception ex)
            {
                throw ex;
            }
          }

        /// <summary>
        /// Aktualisiert die Datenbank, Benutzereinstellungen
        /// </summary> 
        public void Update()
        {
            try
            {
                BeginnTran();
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
