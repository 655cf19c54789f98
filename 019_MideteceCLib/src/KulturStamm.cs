/*
 * Loads, edits and saves KulturStamm records together with four tables attached to them, plus the
 * lookup tables used alongside them. _DsMeta is backed by a static field, so all KulturStamm
 * instances share one meta data set. GetDaten loads the five record tables, links two of them to
 * KulturStamm by relation, and merges the meta data back into DsDaten. Update writes the same five
 * tables in one transaction. GetPersonName is a separate lookup of one person row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class KulturStamm : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so one meta data set is shared by all instances of this class.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public KulturStamm()
        {
        }

        public override void GetMetaDaten()
        {
            // ds and DsMeta refer to the same new DataSet, so every table added to ds below goes
            // into the set handed to DsMeta.
            DataSet ds = DsMeta = new DataSet();
            try
            {
                // The first fifteen lookups pass StDeletedRow.Show, while Kulturkategorie,
                // WZ_KulturStammKategorie and BezugsgrößeKultur below use the overloads without
                // it.
                ds.Tables.Add(GetHilfsDaten("KulturEingabe", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("KulturAusgabe", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("FruchtFolge", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("KulturFamilie", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("KulturÖATyp", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("KulturÖAKategorie", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("Nährstoff", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("Einheit", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("CodeArt", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("Korrekturfaktor", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("NBerechnung", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("PKMgBerechnung", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("FlächenEinheit", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("RisikoFaktor", StDeletedRow.Show));
                ds.Tables.Add(GetHilfsDaten("Qualitaetsmerkmal", StDeletedRow.Show));
                ds.Tables.Add(GetAlleLaender("StLaender"));
                ds.Tables.Add(GetAlleRohprodukte("Rohprodukt"));
                
                ds.Tables.Add(GetHilfsDaten("Kulturkategorie"));
                ds.Tables.Add(GetHilfsDatenLeer("WZ_KulturStammKategorie"));
                ds.Tables.Add(GetHilfsDaten("BezugsgrößeKultur"));


                // This second Einheit lookup is renamed before it is added, because a DataSet
                // refuses two tables with the same name.
                DataTable dt = GetHilfsDatenLeer("Einheit");
                dt.TableName = "hilEinheitErtrag";
                ds.Tables.Add(dt);

                // The returned tables get a hil prefix on the name the access object gave them.
                // For example, a table named EinheitArtCmb becomes hilEinheitArtCmb.
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("EinheitArtCmb");
                dt = dao.GetDaten();
                dt.TableName = "hil" + dt.TableName;
                ds.Tables.Add(dt);

                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("EinheitFaktorCmb");
                dt = dao2.GetDaten();
                dt.TableName = "hil" + dt.TableName;
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        /// <summary>
        /// All tables are first loaded into a fresh DataSet and only then swapped into DsDaten, so
        /// DsDaten is not cleared if a load or relation step throws.
        /// </summary>
        public void GetDaten(string[] param)
        {
            // Return Dataset
            DataSet ds = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("KulturStamm");
                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("NaehrstoffBedarfZuKulturstamm");
                // Only the NaehrstoffBedarfZuKulturstamm and AlterNativerCodeZuKulturstamm access
                // objects receive Sprache and User.
                dao2.Sprache = Sprache;
                dao2.User = this.User;
                IDataAccessLayerBase.IDataAccessObject dao3 = getDataAccessObject("RohprodukteZuKulturstamm");
                IDataAccessLayerBase.IDataAccessObject dao4 = getDataAccessObject("AlterNativerCodeZuKulturstamm");
                dao4.Sprache = Sprache;
                dao4.User = this.User;
                IDataAccessLayerBase.IDataAccessObject dao5 = getDataAccessObject("SorteZuKulturstamm");


                ds.Tables.Add(dao1.GetDaten(param));
                ds.Tables.Add(dao2.GetDaten(param));
                ds.Tables.Add(dao3.GetDaten(param));
                ds.Tables.Add(dao4.GetDaten(param));
                ds.Tables.Add(dao5.GetDaten(param));

                // Adding a relation by columns also creates a unique constraint on PK_KulturStamm
                // and a foreign key on FK_KulturStamm. It therefore throws if PK values repeat or
                // if a child row points at a KulturStamm row that was not loaded.
                ds.Relations.Add("KulturStammNaehrstoffBedarf",
                    ds.Tables["KulturStamm"].Columns["PK_KulturStamm"],
                    ds.Tables["NaehrstoffBedarfZuKulturstamm"].Columns["FK_KulturStamm"]);
                ds.Relations.Add("KulturStammAlterNativerCode",
                    ds.Tables["KulturStamm"].Columns["PK_KulturStamm"],
                    ds.Tables["AlterNativerCodeZuKulturstamm"].Columns["FK_KulturStamm"]);
                
                // New KulturStamm rows start with an empty Code and Bezeichnung instead of DBNull.
                ds.Tables["KulturStamm"].Columns["Code"].DefaultValue = "";
                ds.Tables["KulturStamm"].Columns["Bezeichnung"].DefaultValue = "";

                // Clear empties the rows of every table in DsDaten, including meta tables merged
                // by an earlier call, which is why DsMetaDaten is merged again at the end.
                DsDaten.Clear();
                DsDaten.Merge(ds);

                // Registered after the merge, when DsDaten holds the RohprodukteZuKulturstamm
                // table.
                RegisterAutoSetPK(DsDaten.Tables["RohprodukteZuKulturstamm"]);
                DsDaten.Merge(DsMetaDaten);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        /// <summary>
        /// Writes the five tables in one transaction, KulturStamm first. If any write fails,
        /// RollBackTran is called and the exception passed on.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject dao1 = getDataAccessObject("KulturStamm", true);
                IDataAccessLayerBase.IDataAccessObject dao2 = getDataAccessObject("NaehrstoffBedarfZuKulturstamm", true);
                IDataAccessLayerBase.IDataAccessObject dao3 =  getDataAccessObject("RohprodukteZuKulturstamm", true);
                IDataAccessLayerBase.IDataAccessObject dao4 =  getDataAccessObject("AlterNativerCodeZuKulturstamm", true);
                IDataAccessLayerBase.IDataAccessObject dao5 = getDataAccessObject("SorteZuKulturstamm", true);
               

                BeginnTran();
                dao1.Update(DsDaten.Tables["KulturStamm"]);
                dao2.Update(DsDaten.Tables["NaehrstoffBedarfZuKulturstamm"]);
                dao3.Update(DsDaten.Tables["RohprodukteZuKulturstamm"]);
                dao4.Update(DsDaten.Tables["AlterNativerCodeZuKulturstamm"]);
                dao5.Update(DsDaten.Tables["SorteZuKulturstamm"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }
        }

        /// <summary>
        /// Returns Nachname and Vorname of the first row joined by a space, or an empty string when
        /// no row is found. Convert.ToString turns DBNull into an empty string, so Nachname "X"
        /// with no Vorname gives "X ".
        /// </summary>
        public string GetPersonName(string PK_Person)
        {
            DataTable dt = new DataTable();
            string retValue = "";

            try
            {
                IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Person");
                dao.Sprache = Sprache;
                dao.User = this.User;

                dt = dao.GetDaten(new string[] { PK_Person });

                if (dt.Rows.Count > 0)
                    retValue = Convert.ToString(dt.Rows[0]["Nachname"]) + " " + Convert.ToString(dt.Rows[0]["Vorname"]);
            }
            catch (Exception ex)
            {
                // Throw die Ex == Fehler gehört in den Exebereich
                throw ex;
            }

            return retValue;
        }
    }
}
