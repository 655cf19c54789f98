/*
 * Loads the "Verantwortlichkeit" table and sets AnzeigeImWeb to true for rows added later. It then
 * merges DsMetaDaten into the data set and saves changes in a transaction. VerantwortlichePerson
 * returns a single value from a query keyed by person and responsibility. The metadata set is an
 * empty DataSet held in a static field shared by all instances.
 */
using System;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Data;

namespace Midetec.eCLib
{
	//VERNTWORTLICHKEITEN	
    public class Verantwortlichkeit : Midetec.eCLib.eCDataLib, IDataLib
	{
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }


        #region IDataLib Member

        public Verantwortlichkeit() { }

		public override void GetMetaDaten()
		{
            // The new, empty set is stored through DsMeta and also kept in a local.
            DataSet dsMetaDaten = (DsMeta = new DataSet());
            try
            {
            }
            catch (Exception ax)
            {
                throw ax;
            }
		}

        public void GetDaten(string[] param) 
        {
            try
            {
                DataTable dt;
                dt = RegisterAutoSetPK(addDsTable("Verantwortlichkeit"));
               
                // Rows added after loading are shown on the web unless changed.
                dt.Columns["AnzeigeImWeb"].DefaultValue = true;

                // The merge comes after the table is added, so the metadata sits next to it in
                // DsDaten.
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ax)
            {
                throw ax;
            }
        }

        public void Update()
        {
            //Update DaTab:Verantwortlichkeit
            IDataAccessObject da = getDataAccessObject("Verantwortlichkeit", true);
            try
            {
                base.BeginnTran();

                da.Update(DsDaten.Tables["Verantwortlichkeit"]);

                base.CommitTran();
            }
            catch (Exception ax)
            {
                // Rolls back before the exception is thrown on.
                base.RollBackTran();
                throw ax;
            }
        }

        /// <summary>
        /// Returns the first column of the first row as a string, or null when the query returns no
        /// rows. The arguments are passed in the order person, then responsibility.
        /// </summary>
        public string VerantwortlichePerson(string fk_person, string fk_verantwortlichkeit)
        {
            string person = null;
            try
            {
                IDataAccessObject da = getDataAccessObject("VerantwortlichePerson");
                // Language and user are copied onto the data access object before the query runs.
                da.Sprache = Sprache;
                da.User = this.User;
                DataTable dt = da.GetDaten(new string[] { fk_person, fk_verantwortlichkeit });
                if (dt.Rows.Count > 0)
                    person = dt.Rows[0][0].ToString();
            }
            catch (Exception ax)
            {
                throw ax;
            }
            return person;
        }
        #endregion

    }
}
