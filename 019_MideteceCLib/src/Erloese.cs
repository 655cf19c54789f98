/*
 * Loads and saves the Erloese table and builds the lookup tables used while editing it: invoice
 * templates, articles, control bodies, years, number ranges, clients, responsibility types and
 * services per control body. GetMetaDaten rebuilds these lookups in the static metadata set, and
 * RefreshMandantDependingMetaDaten then narrows them to one client through DataView row filters.
 * GetKonZertDienstLeistungZuKontrollStelle and GetHauptBetreuer reload a single lookup table in
 * place. Update writes only the Erloese table inside a transaction.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using Midetec.Core.Data;

namespace Midetec.eCLib 
{
    /// <summary>
    /// Objekt für Verwaltung von Zusatzprodukten
    /// </summary>
    public class Erloese : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {

        #region StaticDatasets

        private static DataSet _dsMeta;
        /// <summary>
        /// statisches DataSet
        /// </summary>
        protected override DataSet _DsMeta 
        {  get { return _dsMeta; }
           set{_dsMeta = value;} }
        
        #endregion StaticDatasets

        #region constructors

        public Erloese()
            : base()
        { }

        #endregion constructors

        /// <summary>
        /// Holds the KDlZuKontrollstelle table most recently loaded; GetMetaDaten and
        /// GetKonZertDienstLeistungZuKontrollStelle both replace it.
        /// </summary>
        public DataTable dtKDL = null;
        /// <summary>
        /// Holds the responsibility lookup built in GetMetaDaten.
        /// </summary>
        private DataTable dt = new DataTable();

        public override void GetMetaDaten()
        {
            // A new DataSet replaces the static one shared by all Erloese instances.
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            try
            {
                // Hilfsdaten für ComboBoxen
                dsMeta.Tables.Add(GetHilfsDatenLeer("ErloeseAuswertung", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDatenLeer("RechnungsHerkunft", StDeletedRow.Show));

                IDataAccessLayerBase.IDataAccessObject dalRechnungsVorlagen = getDataAccessObject("RechnungVorlage");
                // The searches for templates, articles and control bodies all pass the same two
                // arguments.
                dsMeta.Tables.Add(dalRechnungsVorlagen.GetDatenSuche(new string[] { true.ToString(), "1" }));

                dsMeta.Tables.Add(GetGruppen("0","Gruppe", false, false, false));

                IDataAccessLayerBase.IDataAccessObject dalArtikel = getDataAccessObject("ArtikelSuche");
                dsMeta.Tables.Add(dalArtikel.GetDatenSuche(new string[] { true.ToString(), "1" }));

                IDataAccessLayerBase.IDataAccessObject dalKontrollstelle = getDataAccessObject("KontrollStelle");
                dsMeta.Tables.Add(dalKontrollstelle.GetDatenSuche(new string[] { true.ToString(), "1" }));

                IDataAccessLayerBase.IDataAccessObject dalJahr = getDataAccessObject("ReJahr");
                // A one-element array whose single entry is null is passed as the parameter list.
                DataTable dtTemp = dalJahr.GetDaten(new string[1]); //funktioniert wie ein ganz gewöhnlicher GetDaten()
                dtTemp.TableName = "Jahr";
                // A placeholder row with key 0 and text "---" is inserted at index 0 so it is
                // listed first.
                DataRow row = dtTemp.NewRow();
                row["PK"] = 0;
                row["Bezeichnung"] = "---";
                dtTemp.Rows.InsertAt(row, 0);
                dsMeta.Tables.Add(dtTemp);


                // The number-range table is renamed hilNrKreis before it is stored.
                DataTable dtKreis = GetAlleNrKreisArt(3038867, false, false);
                dtKreis.TableName = "hilNrKreis";

                dsMeta.Tables.Add(dtKreis);

                DataTable dtMandant = GetAlleMandanten("Mandant", false);
                dsMeta.Tables.Add(dtMandant);

                IDataAccessLayerBase.IDataAccessObject dalVerantwortlichkeit = getDataAccessObject("Verantwortlichkeit");
                dt = dalVerantwortlichkeit.GetDaten();
                dt.TableName = "hilVerantwortlichkeitenArt";

                DataRow dr2 = dt.NewRow();
                dr2["PK_Verantwortlichkeit"] = new Guid(LeerGuid);


                // The loop starts at 1, leaving column 0 as loaded; all other columns become
                // nullable and writable so the placeholder row, which sets only
                // PK_Verantwortlichkeit and Verantwortlich, can be inserted.
                for (int t = 1; t < dt.Columns.Count; t++)
                {
                    dt.Columns[t].AllowDBNull = true;  // Wichtige Änderung --> Formulardesiger & DB meckern!
                    dt.Columns[t].ReadOnly = false;
                }

                dr2["PK_Verantwortlichkeit"] = new Guid(LeerGuid);
                dr2["Verantwortlich"] = "---";

                // The placeholder with the LeerGuid key and "---" becomes the first row.
                dt.Rows.InsertAt(dr2, 0);
                dsMeta.Tables.Add(dt);



                IDataAccessLayerBase.IDataAccessObject dalKDLKS = getDataAccessObject("KDlZuKontrollstelle");
                // The first load uses a fixed control body key;
                // GetKonZertDienstLeistungZuKontrollStelle later reloads the table for a chosen
                // one.
                dtKDL = dalKDLKS.GetDatenSuche(new string[] { "00000000-0000-0000-0000-000000000001", "-1" });
                dtKDL.TableName = "hilKDlZuKontrollstelle";
                dsMeta.Tables.Add(dtKDL);


            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Liefert die DatenTable
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public void GetDaten(string[] param)
        {
            DataSet dsTemp = new DataSet();

            try
            {
                IDataAccessLayerBase.IDataAccessObject dalErloese = getDataAccessObject("Erloese");
                dsTemp.Tables.Add(dalErloese.GetDaten(param));

                // Reset removes all tables and relations, so the merged result alone defines
                // DsDaten's schema; metadata is not merged in here.
                DsDaten.Reset();
                DsDaten.Merge(dsTemp); //Merge ist wichtig, denn nach dem Update wird das DS gelöscht, das Schema bleibt aber erhalten.
             }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Die Daten suchfähig machen. Es müssen DataTables, die man über diese MetaDaten an 
        /// einen TC binden will überprüft und mit Filtern ausgestattet werden. Wichtig dabei: So 
        /// setzen, dass man jederzeit darauf zugreifen kann, da die DataTable ihren aktuellen Inhalt 
        /// nur als substantivierte Kopie bekommt
        /// </summary>
        /// <param name="FK_Client"></param>
        public void RefreshMandantDependingMetaDaten(Int32 FK_Client)
        {
            //RechnungsVorlagen
            string[] str = new string[]{"RechnungVorlage",  
                                        "ArtikelSuche", 
                                        "KontrollStelle",
                                        "hilMandant"};

            string filter;
            foreach (string item in str)
            {
                // Tables missing from the metadata or lacking an FK_Client column are skipped
                // without error.
                if (DsMetaDaten.Tables.Contains(item) && DsMetaDaten.Tables[item].Columns.Contains("FK_Client"))
                {
                    // For FK_Client 5 the filter is "MandantenModus = 0  or FK_Client = 5" when a
                    // MandantenModus column exists, else "FK_Client = 5"; for -1 only rows with
                    // FK_Client -1 are shown.
                    if (FK_Client == -1)
                        filter = "FK_Client = -1";
                    else
                        if (DsMetaDaten.Tables[item].Columns.Contains("MandantenModus"))
                        filter = string.Format("MandantenModus = 0  or FK_Client = {0}", FK_Client);
                    else
                        filter = string.Format("FK_Client = {0}", FK_Client);

                    // The filter acts on DefaultView only; the rows stay in the table, and
                    // controls bound to the view see the subset.
                    DsMetaDaten.Tables[item].DefaultView.RowFilter = filter;
                }


            }
            //Gruppen
            filter = "FK_Client = -1 or FK_Client = '" + FK_Client + "'";
            // Group and service lookups always also show rows with FK_Client -1; both tables are
            // read without a Contains check, so they must already exist.
            DsMetaDaten.Tables["hilGruppe"].DefaultView.RowFilter = filter;

            //Zusatzprodukte
            DsMetaDaten.Tables["hilKDlZuKontrollstelle"].DefaultView.RowFilter = filter;



        }

        /// <summary>
        /// Aktualisiert die Daten in der DB.
        /// </summary>
        public void Update()
        {
            //get dal object for each table
            IDataAccessLayerBase.IDataAccessObject daleErloese = getDataAccessObject("Erloese", true);

            // update dataset
            try
            {
                // begin transaction
                BeginnTran();

                // Only the Erloese table is written; lookup tables are not sent back.
                daleErloese.Update(DsDaten.Tables["Erloese"]);

                // commit transaction
                CommitTran();
            }
            catch (Exception e)
            {
                RollBackTran();

                throw e;
            }
        }


        /// <summary>
        /// Liefert die passenden Kontrollstellen (im HilfsDS)
        /// Aus this.DsDaten["Erloese"] muss die FK_Kontrollstelle verwendet werden um die passenden Kontrollstellen (im HilfsDS) abzufragen.
        /// </summary>
        /// <param name="FK_Client"></param>
        public void GetKonZertDienstLeistungZuKontrollStelle(String fk_kontrollstelle, bool alle, Int32 FK_Client )
        {
            IDataAccessLayerBase.IDataAccessObject dalKDLKS = getDataAccessObject("KDlZuKontrollstelle");
            // The second search argument stays "-1", as in GetMetaDaten.
            dtKDL = dalKDLKS.GetDatenSuche(new string[] { fk_kontrollstelle, "-1" });
            dtKDL.TableName = "hilKDlZuKontrollstelle";

            // Old rows are cleared so the merge below replaces the content rather than adding to
            // it.
            if (DsMetaDaten.Tables.Contains("hilKDlZuKontrollstelle"))
                DsMetaDaten.Tables["hilKDlZuKontrollstelle"].Clear();

            // With alle set, InsertRowForNothingSelected adds its row to the new table before the
            // merge.
            if (alle)
                InsertRowForNothingSelected(dtKDL);

            DsMetaDaten.Merge(dtKDL);
            // FK_Client is compared as quoted text here, e.g. "FK_Client = '5' or FK_Client =
            // '-1'".
            DsMetaDaten.Tables["hilKDlZuKontrollstelle"].DefaultView.RowFilter = "FK_Client = '" + FK_Client + "' or FK_Client = '-1'";

          }

        public void GetHauptBetreuer(string[] param)
        {
            
            IDataAccessLayerBase.IDataAccessObject dalKZHB = getDataAccessObject("KonZertHauptBetreuer");

            DataTable dtKZHB = dalKZHB.GetDaten(param);
            dtKZHB.TableName = "hilKonZertHauptBetreuer";

            // Creates an empty table of that name on first use so the Clear below always finds
            // one.
            if (!DsMetaDaten.Tables.Contains("hilKonZertHauptBetreuer"))
            {
                DsMetaDaten.Tables.Add("hilKonZertHauptBetreuer");
            }

            DsMetaDaten.Tables["hilKonZertHauptBetreuer"].Clear();
            // Merge fills the cleared table from the new result and adds its columns if the
            // created table had none.
            DsMetaDaten.Merge(dtKZHB);
        }
    }
}
