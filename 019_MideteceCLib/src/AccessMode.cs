/*
 * Answers a permission query for one object. Access passes the object key and the kind of access
 * to GetDaten, which loads a result table through the data access object named "AccessMode" and
 * stores it as the only table of DsDaten. Access then returns the first cell of that table as
 * text. GetDaten must run before DsDaten is read, and Access ensures this by calling it first.
 */
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System;
using System.Data;

namespace Midetec.eCLib
{
    /// <summary>
    /// Prüfung auf Rechte. aktuell für importfunction
    /// </summary>
    public class AccessMode : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the meta DataSet behind _DsMeta is shared by every AccessMode instance.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        /// <summary>
        /// default constructor
        /// </summary>
        public AccessMode() { }

        /// <summary>
        /// Loads meta data 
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

        /// <summary>
        /// Aufruf der Berechtigungsprüfung für das Objekt fk_objekt
        /// </summary>
        /// <param name="fk_Objekt"></param>
        /// <param name="art"></param>
        /// <returns>"0" = keine Berchtigung, "1" = Leseberechtigung, "2" = Änderungsberechtigung</returns>
        public string Access(string fk_Objekt, string art)
        {
            // Stays "0" when the query returns no rows; otherwise only the first column of the
            // first row counts, so a row holding 2 yields "2".
            string result = "0";
            GetDaten(new string[] { fk_Objekt, art });
            if (DsDaten.Tables[0].Rows.Count > 0)
                result = DsDaten.Tables[0].Rows[0][0].ToString();
            return result;
        }
        // implementation of IDataLib
        #region IDataLib Member

        public void GetDaten(string[] param)
        {
            // A fresh DataSet on each call replaces the previous result instead of merging into
            // it.
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("AccessMode");
                ds.Tables.Add(dao.GetDaten(param));
                DsDaten = ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Update()
        {
            try
            {
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion IDataLib Member
    }
}
