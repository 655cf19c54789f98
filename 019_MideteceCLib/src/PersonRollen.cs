/*
 * Loads the role rows of one person, identified by the person key passed as a string, into
 * DsDaten; the metadata DataSet is kept in a static field shared by all instances.
 */
using System.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
    public class PersonRollen : eCDataLib, IDataLib
    {
        #region Member

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return PersonRollen._dsMeta; }
            set { PersonRollen._dsMeta = value; }
        }

        #endregion

        #region Konstruktors

        #endregion

        #region Methoden
        public PersonRollen()
        {
        }

        /// <summary>
        /// Holt MetaDaten von DB
        /// </summary>
        public override void GetMetaDaten()
        {
        }

        public void GetDaten(string[] param)
        {
           

        }
        public void GetDaten(string PK_Person)
        {

            IDataAccessLayerBase.IDataAccessObject oDao = getDataAccessObject("PersonRollen");
            // DsDaten is cleared first, so only the roles of this person remain.
            DsDaten.Clear();
            // The key is the only search parameter; merging into the cleared DsDaten reuses its
            // existing table schemas.
            DsDaten.Merge(oDao.GetDatenSuche(new string[] { PK_Person }));

        }
        public void Update()
        {

        }
        #endregion
    }
}
