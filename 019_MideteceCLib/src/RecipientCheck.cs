/*
 * Runs the RecipientCheck query with the given parameters and exposes its result in a newly
 * created DsDaten together with the metadata tables; GetMetaDaten resets the shared static
 * metadata to an empty DataSet.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class RecipientCheck : eCDataLib, IDataLib
    {
        #region Member

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return RecipientCheck._dsMeta; }
            set { RecipientCheck._dsMeta = value; }
        }

        #endregion

        #region Konstruktors

        #endregion

        #region Methoden
        public RecipientCheck()
        {
        }

        /// <summary>
        /// Holt MetaDaten von DB
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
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
            DataSet dsErgebnis = new DataSet();
            try
            {
                IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("RecipientCheck");
                dsErgebnis.Tables.Add(oDao.GetDaten(param));
                // DsDaten is replaced rather than cleared, so no tables or schemas from an earlier
                // call carry over. The result is staged in dsErgebnis first, so a failing query
                // leaves the old DsDaten in place.
                DsDaten = new DataSet();
                
                DsDaten.Merge(dsErgebnis);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
           
        }

        #endregion
    }
}
