/*
 * Loads ingredients and their supplier links with the same parameters, relates the two tables in
 * one DataSet, merges them with the empty meta set into DsDaten, and saves both tables in a single
 * transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    /// <summary>
    /// Stellt die Daten der Zutaten-DataLib dar.
    /// </summary>
    public class Zutaten : eCDataLib, IDataLib
    {
        private static DataSet _dsMeta;
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public Zutaten()
            : base()
        {

        }

        public override void GetMetaDaten()
        {
            // The meta set is created empty, so the merge at the end of GetDaten adds no tables.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            try
            {

            }
            catch (Exception exG)
            {
                throw exG;
            }
        }

        public void GetDaten(string[] param)
        {
            DataSet ds = new DataSet();
            try
            {
                IDataAccessObject dao = getDataAccessObject("Zutaten");
                dao.Sprache = this.Sprache;
                dao.User = this.User;

                // Both access objects receive the same language, user and parameter array, so both
                // tables are filtered alike.
                IDataAccessObject dao1 = getDataAccessObject("LieferantZuZutaten");
                dao1.Sprache = this.Sprache;
                dao1.User = this.User;

                // Zutaten
                ds.Tables.Add(dao.GetDaten(param));
                ds.Tables.Add(dao1.GetDaten(param));
                // Relations.Add with columns creates constraints by default, so a link row whose
                // FK_Zutaten matches no loaded PK_Zutaten makes this call throw.
                ds.Relations.Add("ZutatenLieferantZuZutaten", ds.Tables["Zutaten"].Columns["PK_Zutaten"], ds.Tables["LieferantZuZutaten"].Columns["FK_Zutaten"]);

                // Replaces the previous rows with the newly loaded ingredients, links and their
                // relation.
                DsDaten.Clear();
                DsDaten.Merge(ds);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception exGD)
            {
                throw exGD;
            }
        }

        public void Update()
        {
            try
            {
                //Zutaten  
                IDataAccessObject doDaten = getDataAccessObject("Zutaten", true);
                IDataAccessObject doDaten1 = getDataAccessObject("LieferantZuZutaten", true);
                
                // Both updates run in one transaction: if the link update fails, the ingredient
                // update is rolled back as well.
                BeginnTran();
                doDaten.Update(DsDaten.Tables["Zutaten"]);
                doDaten1.Update(DsDaten.Tables["LieferantZuZutaten"]);
                    CommitTran();
            }
            catch (Exception exU)
            {
                RollBackTran();
                throw exU;
            }
        }

    }
}
