/*
 * Loads ConformatedEmail or ConformatedPersonEmail rows into DsDaten through data access objects
 * and writes the ConformatedEmail table back inside a transaction. Each load clears the rows of
 * DsDaten, merges the single fetched table and then merges DsMetaDaten beside it. GetMetaDaten
 * only installs a new, empty meta DataSet.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
    public class ConformatedEmail : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        /// <summary>
        /// The override keeps the meta DataSet in a static field, so every ConformatedEmail
        /// instance reads and replaces the same set.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }


        public ConformatedEmail() { }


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
            try
            {
                DataSet ds = new DataSet();

                IDataAccessLayerBase.IDataAccessObject daoConformatedEmail = getDataAccessObject("ConformatedEmail");

                ds.Tables.Add(daoConformatedEmail.GetDaten(param));
                // Clear empties the rows of every table in DsDaten but keeps the tables, so the
                // merge below refills them instead of mixing old and new rows.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same flow as GetDaten but through the ConformatedPersonEmail object; because DsDaten is
        /// cleared first, its rows replace whatever GetDaten loaded.
        /// </summary>
        public void GetPersonenDaten(string[] param)
        {
            try
            {
                DataSet ds = new DataSet();

                IDataAccessLayerBase.IDataAccessObject daoConformatedPersonEmail = getDataAccessObject("ConformatedPersonEmail");

                ds.Tables.Add(daoConformatedPersonEmail.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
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
                IDataAccessLayerBase.IDataAccessObject daoConformatedEmail = getDataAccessObject("ConformatedEmail");

                // Only the ConformatedEmail table is written; the indexer yields null if no load
                // has put that table into DsDaten.
                BeginnTran();

                daoConformatedEmail.Update(DsDaten.Tables["ConformatedEmail"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                // Any exception from the DAO or the commit goes through RollBackTran before it is
                // rethrown.
                RollBackTran();
                throw ex;
            }
        }
    }
}
