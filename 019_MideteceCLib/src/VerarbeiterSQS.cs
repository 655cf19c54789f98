/*
 * Loads the record for one Verarbeiter, the tables keyed by its PK_VerarbeiterSQS and a
 * responsibilities list, then saves three of these tables in one transaction. GetMetaDaten builds
 * the lookup DataSet, which is kept in a static field shared by all instances. GetDaten(Guid,
 * Guid) must run before Update, because it loads the tables that Update writes and sets
 * PK_VerarbeiterSQS from the first loaded row.
 */
using System;
using System.Data;
using Midetec.Core;
using IDataAccessLayerBase;
using DataAccessLayerBase;
namespace Midetec.eCLib
{
    public class VerarbeiterSQS : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Guid PK_VerarbeiterSQS { get; private set; }

        public VerarbeiterSQS()
        {
        }

        public override void GetMetaDaten()
        {
            // Neues DataSet
            DsMeta = new DataSet();
            DataSet dsTemp = DsMeta;
            try
            {
                dsTemp.Tables.Add(GetHilfsDatenLeer("SQSEigenschaften", StDeletedRow.Show));

                var daoVerantwortlichkeitenArt = getDataAccessObject("Get_AlleVerantwortlichkeiten");
                // Language and user are set on the data access object before it is queried.
                daoVerantwortlichkeitenArt.Sprache = Sprache;
                daoVerantwortlichkeitenArt.User = User;
                var dtVerantwortlichkeitenArt = daoVerantwortlichkeitenArt.GetDaten(new string[] {""});
                dtVerantwortlichkeitenArt.TableName = "hilVerantwortlichkeitenArt";
                dsTemp.Tables.Add(dtVerantwortlichkeitenArt);
                LocObjectStore["VerantwortlichkeitenSQS"].MergeTranslation(LocObjectStore["Verantwortlichkeiten"], true);
            }
            catch (Exception e) { throw e; }
        }


        public void GetDaten(string[] param)
        { }

        public void GetDaten(Guid PK_Vearbeiter, Guid PK_Person)
        {
            try
            {
                // DataTables holen
                addDsTable("VerarbeiterSQS", new string[] { PK_Vearbeiter.ToString() });

                // Needs at least one VerarbeiterSQS row; its key is turned into text and parsed
                // back into a Guid, and the dependent tables are loaded with it.
                PK_VerarbeiterSQS = new Guid(Convert.ToString(DsDaten.Tables["VerarbeiterSQS"].Rows[0]["PK_VerarbeiterSQS"]));
                addDsTable("VerarbeiterSQSZuAnzahlMitarbeiter", new string[] { PK_VerarbeiterSQS.ToString() });

                RegisterAutoSetPK(
                addDsTable("VerarbeiterSQSDetails", new string[] { PK_VerarbeiterSQS.ToString() }));
                // New detail rows take the loaded parent key and FK_ST 0 by default.
                DsDaten.Tables["VerarbeiterSQSDetails"].Columns["PK_VerarbeiterSQS"].DefaultValue = PK_VerarbeiterSQS;
                DsDaten.Tables["VerarbeiterSQSDetails"].Columns["FK_ST"].DefaultValue = 0;

                // This table is loaded for display only; Update does not write it.
                addDsTable("Verantwortlichkeiten", "VerantwortlichkeitenSQS", true, new string[] { PK_Person.ToString(), null, null, "1" });
            }
            catch (Exception e) { throw e; }
        }

        #region Update
        /// <summary>
        /// Speichert die Daten
        /// </summary>
        public void Update()
        {
            try
            {

                // The three tables are written in one transaction, in the order they were loaded;
                // any failure rolls back and throws the exception again.
                BeginnTran();

                IDataAccessLayerBase.IDataAccessObject objDAObjektarten =
                        getDataAccessObject("VerarbeiterSQS", true);
                IDataAccessLayerBase.IDataAccessObject objDAObjektartenBev =
                        getDataAccessObject("VerarbeiterSQSZuAnzahlMitarbeiter", true);
                IDataAccessLayerBase.IDataAccessObject objDAObjektartenKons =
                        getDataAccessObject("VerarbeiterSQSDetails", true);

                objDAObjektarten.Update(DsDaten.Tables["VerarbeiterSQS"]);
                objDAObjektartenBev.Update(DsDaten.Tables["VerarbeiterSQSZuAnzahlMitarbeiter"]);
                objDAObjektartenKons.Update(DsDaten.Tables["VerarbeiterSQSDetails"]);

                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
        #endregion
    }
}
