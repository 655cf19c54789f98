/*
 * Reads KundeSprache rows for the given parameters into DsDaten. GetKundeSprache uses this to
 * return the first value found for one customer and person; the meta set stays empty.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class KundeSprache : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public KundeSprache()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();

            try
            {

            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {
            // Return Dataset
            DataSet ds = new DataSet();


            IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("KundeSprache");

            ds.Tables.Add(dao1.GetDaten(param));


            // Clear removes old rows but keeps the tables, so the merge refills them.
            DsDaten.Clear();
            DsDaten.Merge(ds);


        }

        /// <summary>
        /// Returns column 0 of row 0 of DsDaten.Tables[0], the table GetDaten just filled, or null
        /// when no row matched. fk_kunde is passed in the Guid's default text form.
        /// </summary>
        public String GetKundeSprache(Guid fk_kunde, string fk_person)
        {
            GetDaten(new string[] { fk_kunde.ToString(), fk_person });
            if (DsDaten.Tables[0].Rows.Count > 0)
                return DsDaten.Tables[0].Rows[0][0].ToString();
            return null;
        }


        public void Update()
        {
        }

    }
}
