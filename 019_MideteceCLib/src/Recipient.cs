/*
 * GetMetaDaten assigns a new empty DataSet as metadata, which is held in a static field and
 * therefore shared by all Recipient instances.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class Recipient : eCDataLib, IDataLib
    {
        #region Member

        /// <summary>
        /// Static: one metadata DataSet per process for this class, replaced by each GetMetaDaten
        /// call.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return Recipient._dsMeta; }
            set { Recipient._dsMeta = value; }
        }

        #endregion

        #region Konstruktors

        #endregion

        #region Methoden
        public Recipient()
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

        }

        public void Update()
        {

        
        }

        #endregion
    }
}
