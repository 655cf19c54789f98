/*
 * Loads and saves a controller's data for one organ as a set of tables in DsDaten, and keeps the
 * combo box lookup tables in a static DataSet that all instances share. GetMetaDaten fills the
 * lookup tables. GetDaten clears the rows and merges the controller row and a series of linked
 * tables from their data access objects. It then adds the history table, links the tables by
 * relations and finally merges DsMetaDaten. Update writes the tables back by position in one
 * transaction, so it depends on GetDaten having created them in that order. GetDatenKdlZuOrgan and
 * GetKonzertdienstleistungzuOrganHistory reload or filter single tables between these calls.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using System.Windows.Forms;
using ValnoVio.Shared;

namespace Midetec.eCLib
{
    public class Kontrollor : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static: the lookup DataSet is shared by all Kontrollor instances through the _DsMeta
        /// override below.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public Kontrollor() { }

        /// <summary>
        /// Holt die Daten für die Comboboxen
        /// </summary>
        public override void GetMetaDaten()
        {
            // Replaces any earlier lookup set, so a second call rebuilds all tables instead of
            // adding tables whose names already exist.
            DsMeta = new DataSet();
            DataSet ds = DsMeta;

            ds.Tables.Add(GetAlleLaenderZuAdresse("Laender"));

            ds.Tables.Add(GetHilfsDaten("Schulung", eCDataLib.StDeletedRow.Show));

            ds.Tables.Add(GetHilfsDaten("AusbildungErlangtDurch", eCDataLib.StDeletedRow.Show));

            ds.Tables.Add(GetHilfsDatenLeer("AusbildungZuOrganFunktion",eCDataLib.StDeletedRow.Show));

            ds.Tables.Add(GetHilfsDatenLeer("AusbildungZuOrganStatus",eCDataLib.StDeletedRow.Show));

            ds.Tables.Add(GetAlleKonZertDienstleistungen("Dienstleistung", true, true, true, true, Midetec.eCLib.User.FK_Client));

            ds.Tables.Add(GetHilfsDaten("NegativerKontrollgrund", eCDataLib.StDeletedRow.Show));

        }

        /// <summary>
        /// Laden Kontrolldaten zur gewählten Organisation
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            try
            {
                // Clear removes the rows of every table but keeps the tables and relations from a
                // previous load, so the merges below refill the same tables in the same positions.
                DsDaten.Clear();

                IDataAccessObject dao = getDataAccessObject("Kontrollor");
                dao.Sprache = Sprache;
                dao.User = User;

                IDataAccessObject dao1 = getDataAccessObject("AusbildungZuOrgan");

                IDataAccessObject dao3 = getDataAccessObject("SpezialgebietZuOrgan");
                dao3.Sprache = Sprache;
                dao3.User = User;

                IDataAccessObject daoKulturzweig = getDataAccessObject("KulturkategorienZuOrgan");
                daoKulturzweig.Sprache = Sprache;
                daoKulturzweig.User = User;

                IDataAccessObject daoTiergattung = getDataAccessObject("TiergattungZuOrgan");
                daoTiergattung.Sprache = Sprache;
                daoTiergattung.User = User;

                IDataAccessObject dao4 = getDataAccessObject("SpracheZuOrgan");
                dao4.Sprache = Sprache;
                dao4.User = User;

                IDataAccessObject dao5 = getDataAccessObject("WarengruppeZuOrgan");
                dao5.Sprache = Sprache;
                dao5.User = User;

                IDataAccessObject dao7 = getDataAccessObject("KontrollorZuGebiet");

                IDataAccessObject dao8 = getDataAccessObject("NegListePersonZuOrgan");
                dao8.Sprache = Sprache;
                dao8.User = User;

                IDataAccessObject dao9 = getDataAccessObject("KontrollStelleZuOrgan");
                dao9.Sprache = Sprache;
                dao9.User = User;

                IDataAccessObject dao10 = getDataAccessObject("KontrollZeitZuOrgan");
                dao10.Sprache = Sprache;
                dao10.User = User;

                IDataAccessObject daoNotzuordnungGruppe = getDataAccessObject("GruppeZuOrgan");
                daoNotzuordnungGruppe.Sprache = Sprache;
                daoNotzuordnungGruppe.User = User;

                IDataAccessObject daoKontrollergebnisZuOrgan = getDataAccessObject("KontrollergebnisZuOrgan");
                daoKontrollergebnisZuOrgan.Sprache = Sprache;
                daoKontrollergebnisZuOrgan.User = User;

                // The controller data is merged first, which makes it table 0. The area queries
                // below also need its key.
                DsDaten.Merge(dao.GetDaten(param));

                // Read from the first row, so an organ without a controller row throws here before
                // any linked data is loaded.
                string pKKontrollor = DsDaten.Tables["Kontrollor"].Rows[0]["PK_Kontrollor"].ToString();
                // param[0] is the organ key. Most linked tables are queried by it alone, some with
                // a category name as a second value.
                DsDaten.Merge(dao1.GetDaten(new string[] { param[0] }));

                DsDaten.Merge(dao3.GetDaten(new string[] { param[0], "Spezialgebiet", Midetec.eCLib.User.FK_Client.ToString() }));

                DsDaten.Merge(dao4.GetDaten(new string[] { param[0], "Sprache" }));

                DsDaten.Merge(dao5.GetDaten(new string[] { param[0] }));

                // Loaded through GetDatenKdlZuOrgan, which can also be called alone to reload just
                // this table. It reads param[1] as the season, so param must hold at least the
                // organ and the season.
                GetDatenKdlZuOrgan(param);

                // The same DAO serves both area lists. The True or False flag picks preferred or
                // restricted areas, and the last argument gives the table name that the relations
                // below expect.
                DsDaten.Merge(dao7.GetDaten(new string[] { pKKontrollor, bool.TrueString }, "GebietBevorzugt"));

                DsDaten.Merge(dao7.GetDaten(new string[] { pKKontrollor, bool.FalseString }, "GebietEingeschraenkt"));

                DsDaten.Merge(dao8.GetDaten(new string[] { param[0] }));

                DsDaten.Merge(dao9.GetDaten(param));

                DsDaten.Merge(dao10.GetDaten(param));

                DsDaten.Merge(daoKulturzweig.GetDaten(new string[] { param[0], "Kulturkategorien" }));

                DsDaten.Merge(daoTiergattung.GetDaten(new string[] { param[0], "Tiergattung" }));

                DsDaten.Merge(daoNotzuordnungGruppe.GetDaten(new string[] { param[0] }));

                DsDaten.Merge(daoKontrollergebnisZuOrgan.GetDaten(new string[] { param[0], "KontrollergebnisZuOrgan" }));


                // This table is merged last among the linked tables, and Update finds it by name
                // instead of by position.
                IDataAccessObject daoKontrollNot = getDataAccessObject("KontrollartenNotZuOrgan");
                DsDaten.Merge(daoKontrollNot.GetDaten(new string[] { param[0] }));


                // Adds the history table with the organ and season from param, so it is refreshed
                // on every load.
                GetHistoryDaten(param[0], param[1]);

                // Relations
                if (DsDaten.Relations.Count == 0)
                {
                    // Relations survive the Clear above, so they are added only while DsDaten has
                    // none, which means only on the first load; adding them again would fail on
                    // the duplicate names. Each relation links the controller's FK_Organ to the
                    // same column of a linked table. By default Add also creates constraints, so
                    // FK_Organ must be unique in the Kontrollor table and every child row must
                    // match a controller row.
                    DsDaten.Relations.Add("KontrollorAusbildungZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["AusbildungZuOrgan"].Columns["FK_Organ"]);
                    DsDaten.Relations.Add("KontrollorSpezialgebietZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["SpezialgebietZuOrgan"].Columns["FK_Organ"]);
                    DsDaten.Relations.Add("KontrollorSpracheZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["SpracheZuOrgan"].Columns["FK_Organ"]);
                    DsDaten.Relations.Add("KontrollorWarengruppeZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["WarengruppeZuOrgan"].Columns["FK_Organ"]);
                    DsDaten.Relations.Add("KontrollorKontrolldienstleistungZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["KontrolldienstleistungZuOrgan"].Columns["FK_Organ"]);
                    // The two area tables hang on PK_Kontrollor instead of FK_Organ, because they
                    // were queried by the controller key.
                    DsDaten.Relations.Add("KontrollorGebietBevorzugt", DsDaten.Tables["Kontrollor"].Columns["PK_Kontrollor"],
                    DsDaten.Tables["GebietBevorzugt"].Columns["FK_Kontrollor"]);
                    DsDaten.Relations.Add("KontrollorGebietEingeschraenkt", DsDaten.Tables["Kontrollor"].Columns["PK_Kontrollor"],
                    DsDaten.Tables["GebietEingeschraenkt"].Columns["FK_Kontrollor"]);
                    DsDaten.Relations.Add("KontrollorNegListePersonZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["NegListePersonZuOrgan"].Columns["FK_Organ"]);
                    DsDaten.Relations.Add("KontrollStelleZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["KontrollStelleZuOrgan"].Columns["FK_Organ"]);
                    DsDaten.Relations.Add("KontrollZeitZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["KontrollZeitZuOrgan"].Columns["FK_Organ"]);

                    DsDaten.Relations.Add("KontrollorKulturkategorienZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["KulturkategorienZuOrgan"].Columns["FK_Organ"]);
                    DsDaten.Relations.Add("KontrollorTiergattungZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["TiergattungZuOrgan"].Columns["FK_Organ"]);

                    DsDaten.Relations.Add("KontrollorGruppeZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["GruppeZuOrgan"].Columns["FK_Organ"]);

                    DsDaten.Relations.Add("KontrollorKontrollergebnisZuOrgan", DsDaten.Tables["Kontrollor"].Columns["FK_Organ"],
                    DsDaten.Tables["KontrollergebnisZuOrgan"].Columns["FK_Organ"]);
                }
                // Zusammenführen mit MetaDaten

                DsDaten.Merge(DsMetaDaten);

            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Diese Methode aktiviert die History Tabellen im DataTable
        /// </summary>
        /// <param name="PK_Organ">Organ</param>
        /// <param name="FK_KonzertSaison">Konzertsaison</param>
        public void GetHistoryDaten(string PK_Organ, string FK_KonzertSaison)
        {
            // Source and target name are the same. The key parameters are the organ, null as the
            // second value, and the season.
            addDsTable("KonzertdienstleistungzuOrganHistory",
                        "KonzertdienstleistungzuOrganHistory", true, false,
                        new string[] { PK_Organ, null, FK_KonzertSaison  });
        }

        /// <summary>
        /// Filterung nach KDL-Historie
        /// </summary>
        /// <param name="FK_KonZertdienstleistung">FK des rows</param>
        public void GetKonzertdienstleistungzuOrganHistory(string FK_KonZertdienstleistung)
        {
            // For example, the key abc gives the filter FK_KonZertdienstleistung = 'abc'. Only the
            // default view is filtered, and the table keeps all history rows.
            string rowFilter = "FK_KonZertdienstleistung = '" + FK_KonZertdienstleistung + "'";
            DsDaten.Tables["KonzertdienstleistungzuOrganHistory"].DefaultView.RowFilter = rowFilter;
        }

        /// <summary>
        /// Holt von der Datenbank eine Liste der KDLs zum übergebenen Organ
        /// </summary>
        /// <param name="param">Organ und Saison</param>
        public void GetDatenKdlZuOrgan(string[] param)
        {
  
            IDataAccessObject dao = getDataAccessObject("KontrolldienstleistungZuOrgan");
            dao.Sprache = Sprache;
            dao.User = User;

            // Clearing the rows first makes a repeated call replace the service list instead of
            // merging into the old rows. On the very first call from GetDaten the table does not
            // exist yet, and the check skips it.
            if (DsDaten.Tables.Contains("KontrolldienstleistungZuOrgan")) DsDaten.Tables["KontrolldienstleistungZuOrgan"].Clear();

            DsDaten.Merge(dao.GetDaten(new string[] { param[0], param[1], "0" }));

        }

        /// <summary>
        /// Mit dieser Method werden die Kontrollordaten der aktuellen Organisation gespeichert
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject daoKontrolleur = getDataAccessObject("Kontrollor", true);
                IDataAccessObject daoOrgAkaUeber = getDataAccessObject("AusbildungZuOrgan", true);
                IDataAccessObject daoOrgFspez = getDataAccessObject("SpezialgebietZuOrgan", true);
                IDataAccessObject daoOrgSpr = getDataAccessObject("SpracheZuOrgan", true);
                IDataAccessObject daoOrgWkat = getDataAccessObject("WarengruppeZuOrgan", true);
                IDataAccessObject daoKonzertdl = getDataAccessObject("KontrolldienstleistungZuOrgan", true);
                IDataAccessObject daoKontrollor = getDataAccessObject("KontrollorZuGebiet", true);
                IDataAccessObject daoNegPersonen = getDataAccessObject("NegListePersonZuOrgan", true);
                IDataAccessObject daoKurateurOrte = getDataAccessObject("KontrollStelleZuOrgan", true);
                IDataAccessObject daoKurateurPeriode = getDataAccessObject("KontrollZeitZuOrgan", true);
                IDataAccessObject daoKulturzweig = getDataAccessObject("KulturkategorienZuOrgan", true);
                IDataAccessObject daoTiergattung = getDataAccessObject("TiergattungZuOrgan", true);
                IDataAccessObject daoNotGruppe = getDataAccessObject("GruppeZuOrgan", true);
                IDataAccessObject daoKontrollergebnis = getDataAccessObject("KontrollergebnisZuOrgan", true);
                IDataAccessObject daoKontrollartenNot = getDataAccessObject("KontrollartenNotZuOrgan", true);

                // Every table is written inside one transaction. If any Update throws,
                // RollBackTran undoes the earlier writes and the exception is passed on to the
                // caller.
                BeginnTran();

                // Tables are addressed by position, which matches the order GetDaten first merged
                // them: 0 Kontrollor, 1 AusbildungZuOrgan, 2 SpezialgebietZuOrgan, 3
                // SpracheZuOrgan, 4 WarengruppeZuOrgan, 5 KontrolldienstleistungZuOrgan, and so on
                // to 14 KontrollergebnisZuOrgan. Adding a merge before these in GetDaten would
                // shift every index after it.
                daoKontrolleur.Update(DsDaten.Tables[0]);
                daoOrgAkaUeber.Update(DsDaten.Tables[1]);
                daoOrgFspez.Update(DsDaten.Tables[2]);
                daoOrgSpr.Update(DsDaten.Tables[3]);
                daoOrgWkat.Update(DsDaten.Tables[4]);
                daoKonzertdl.Update(DsDaten.Tables[5]);
                // Both area tables, 6 GebietBevorzugt and 7 GebietEingeschraenkt, go through the
                // one KontrollorZuGebiet DAO, the same way they were loaded.
                daoKontrollor.Update(DsDaten.Tables[6]);
                daoKontrollor.Update(DsDaten.Tables[7]);
                daoNegPersonen.Update(DsDaten.Tables[8]);
                daoKurateurOrte.Update(DsDaten.Tables[9]);
                daoKurateurPeriode.Update(DsDaten.Tables[10]);
                daoKulturzweig.Update(DsDaten.Tables[11]);
                daoTiergattung.Update(DsDaten.Tables[12]);
                daoNotGruppe.Update(DsDaten.Tables[13]);
                daoKontrollergebnis.Update(DsDaten.Tables[14]);
                // Looked up by name, since it was merged after the tables addressed by position.
                daoKontrollartenNot.Update(DsDaten.Tables["KontrollartenNotZuOrgan"]);


                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();
                throw e;
            }
        }
    }
}
