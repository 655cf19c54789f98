/*
 * Loads, saves and deletes one person's records through a data access object named
 * "PersonLeistungen" and a delete procedure. GetDaten replaces the contents of the shared data
 * set. Update writes the "PersonLeistungen" table back inside a transaction. DeleteData removes a
 * person's records by key and also passes the current user.
 */
namespace Midetec.eCLib
{
    using System;
    using System.Data;
    using System.Data.SqlClient;


    using ValnoVio.eCInterfaces;

    public class PersonLeistungen : eCDataLib, IDataLib
    {

        //DataSet fuer MetaDaten
        private static DataSet _dsMeta;
        /// <summary>
        /// Backed by a static field, so every instance of this class reads and writes the same
        /// metadata set.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get
            {
                return PersonLeistungen._dsMeta;
            }
            set
            {
                PersonLeistungen._dsMeta = value;
            }
        }

        #region Konstruktoren
        public PersonLeistungen()
            : base()
        {
        }
        #endregion Konstruktoren

        #region IDataLib Member
        #region MetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            // No tables are added, and constraint checks are off, so rows merged into this set
            // later are not checked against keys or relations.
            DsMeta.EnforceConstraints = false;
        }
        #endregion MetaDaten

        #region Daten
        /// <summary>
        /// Holt die Leistungsdaten einer Person von einer DataAccesssObject Methode
        /// ab und fügt diese dem Dataset für die Datenhaltung hinzu
        /// </summary>
        public void GetDaten(string[] param)
        {
            // Clearing first keeps rows from an earlier load from surviving; the merge then adds
            // only what the data access object returns for param.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject helper = getDataAccessObject("PersonLeistungen");

            DsDaten.Merge(helper.GetDaten(param));

        }
        #endregion Daten

        #region Update

        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject helper = getDataAccessObject("PersonLeistungen", true);

                // The transaction wraps only the write; if the write or the commit throws, the
                // catch rolls back and passes the exception on.
                BeginnTran();
                helper.Update(DsDaten.Tables["PersonLeistungen"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
        #endregion Update

        public void DeleteData(string PK_Person)
        {
            try
            {
                IDataAccessLayerBase.ProzedurParameterCollection Parameters = new IDataAccessLayerBase.ProzedurParameterCollection();   
                Parameters.Add("PK_Person",PK_Person);
                Parameters.Add("FK_User", User);
                ExecuteProcedurNonQuery("eCert_PersonLeistungen@Del", Parameters);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        #endregion IDataLib Member



    }
}
