/*
 * Loads and saves the assignment of conditions to persons, and resolves the language used for a
 * person. GetMetaDaten fetches a language list into hilSprache. GetDaten and Update load and write
 * the AuflagenZuPerson table in DsDaten. WriteAuflagenZuPersonZuProdukt inserts a single product
 * link through a stored procedure, and GetAuflagenZuPersonZuProduktProdukt reloads the product
 * table for one assignment and person.
 */
using System;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class AuflagenZuPerson : eCDataLib, IDataLib 
    {
        #region Variablen

        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
	        set { _dsMeta = value; }
        }
        #endregion

        public AuflagenZuPerson()
        {
        }

        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            // The language lookup is requested with a fixed argument; there is no try block here,
            // so query errors reach the caller directly.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("SpracheZuLocArt");
            DataTable dt = dao.GetDaten(new string[] { "56" });
            dt.TableName = "hilSprache";
            dsMeta.Tables.Add(dt);
            
        }

        /// <summary>
        /// Daten abfragen
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPerson");

                dsDaten.Tables.Add(dao.GetDaten(param));
                DsDaten.Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Abfragen der Sprache, die einer Person zugewiesen ist
        /// </summary>
        public string GetSprachePerson(string pk_person)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("SpracheZuPerson");
            DataTable dt= dao.GetDaten(new string[] { pk_person });
            // The person's own language is returned when a row exists and its Sprache is not
            // DBNull; in every other case the inherited Sprache value is returned.
            if ((dt.Rows.Count > 0) && (dt.Rows[0]["Sprache"] != DBNull.Value))
                return dt.Rows[0]["Sprache"].ToString(); 
            else
                return Sprache;
        }

        /// <summary>
        /// Datenupdates
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPerson", true);
            try
            {
                BeginnTran();
                dao.Update(this.DsDaten.Tables["AuflagenZuPerson"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }

        /// <summary>
        /// Builds one insert from a new random key, the two foreign keys, Del set to 0, the local
        /// current time and the current user's PK_Person. It runs without BeginnTran, so it is not
        /// part of any transaction opened here.
        /// </summary>
        public void WriteAuflagenZuPersonZuProdukt(Guid FK_AuflagenZuPerson, Guid FK_VerarbeitungsproduktZuVerarbeiter)
        {

            IDataAccessLayerBase.ProzedurParameterCollection pPCol = new IDataAccessLayerBase.ProzedurParameterCollection();
            pPCol.Add("PK_AuflagenZuPersonZuProdukt", Guid.NewGuid());
            pPCol.Add("FK_AuflagenZuPerson", FK_AuflagenZuPerson);
            pPCol.Add("FK_VerarbeitungsproduktZuVerarbeiter", FK_VerarbeitungsproduktZuVerarbeiter);
            pPCol.Add("Del", 0);
            pPCol.Add("TimeStamp", DateTime.Now);
            pPCol.Add("FK_User", Midetec.eCLib.User.PK_Person);

            ExecuteProcedurNonQuery("eCert_AuflagenZuPersonZuProdukt@Ins", pPCol);
        }

        public void GetAuflagenZuPersonZuProduktProdukt(Guid PK_AuflagenZuPerson, Guid PK_Person)
        {
            DataSet dsDaten = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("AuflagenZuPersonZuProduktProdukt");
                // The query takes two parameters, in this order: the assignment key, then the
                // person key.
                dsDaten.Tables.Add(dao.GetDaten(new string[] { PK_AuflagenZuPerson.ToString(), PK_Person.ToString() }));
                // Only the product table is cleared before the merge, which keeps the other tables
                // loaded in DsDaten.
                if (DsDaten.Tables.Contains("AuflagenZuPersonZuProduktProdukt")) DsDaten.Tables["AuflagenZuPersonZuProduktProdukt"].Clear();
                DsDaten.Merge(dsDaten);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
