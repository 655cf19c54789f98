/*
 * Collects search-filter values for a control and certification overview and loads the lookup
 * tables that fill its selection lists. GetMetaDaten builds a fresh meta DataSet of these tables,
 * most of them tagged with a "hil" prefix. RefreshMetaDaten and the other Get methods reload
 * individual tables into DsDaten when the client or another selection changes, clearing each one
 * first. The Param getter packs the filter properties into a string array in a fixed order. Update
 * writes the first table of DsDaten back inside a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;

using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class KonZertFilter : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so whatever is stored through the _DsMeta override is shared by every
        /// KonZertFilter instance in the process.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Rebuilt on every read of Param; the field only holds the most recent array.
        /// </summary>
        private string[] _param;
        private string[] _FK_KonZertDienstleistung;

        /// <summary>
        /// Backs the meta DataSet with the static field, so the accessor reaches that shared field.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public KonZertFilter()
        {
        }

        #region Eigenschaften zu Filterzwecken
        /// <summary>
        /// Defaults go straight into Param when no setter has run: empty strings here, "0" for
        /// _Eingeteilt, and null for _FK_Kontrollor, _Error and _FK_Zertifizierer.
        /// </summary>
        private string _Name = "";
        private string _NummernArt = "";
        private string _Nr = "";
        private string _Land = "";
        private string _BundesLand = "";
        private string _PLZVon = "";
        private string _PLZBis = "";
        private string _Schwerpunkt = "";
        private string _Gruppe = "";
        private string _Sprachen = "";
        private string _Saison = "";
        private string _Kontrollart = "";
        private string _Kontrollfrequenz = "";
        private string _Status = "";
        private string _Eingeteilt = "0";
        private string _KonZertDienstleistung = "";
        private string _FK_KontrollStelle = "";
        /// <summary>
        /// Stays -1 until FK_Client is set; GetMetaDaten hands this value to the controller query,
        /// so set it before calling that method.
        /// </summary>
        private int _FK_Client = -1;
        private string _FK_Hauptbetreuer = "";
        private string _FK_VerantwortlichkeitArt = "";
        private string _FK_WfSchritt = "";
        private string _FK_Kontrollor = null;
        private string _Error = null;
        private string _FK_Zertifizierer = null;
        #endregion

        /// <summary>
        /// Starts as null; the Bezirk getter also returns null for an empty string.
        /// </summary>
        private string _Bezirk = null;
        //Filter zum filtern nache Erfassungsgrad oder Gefahrenklasse
        private bool _erfGradFilter = false;
        private bool _gefahrenKlassenFilter = false;

        #region MetaDaten

        /// <summary>
        /// Creates a new DataSet, so tables from an earlier call are discarded rather than merged.
        /// Each Tables.Add needs a table name not yet in the set, or it throws.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            //Ermittelt alle Mandanten
            DsMeta.Tables.Add(GetMandanten("AlleMandanten"));

            // Alle Sprachen
            DsMeta.Tables.Add(GetAlleSprachenLand("Sprachen", true));

            // Alle Bundesländer
            DsMeta.Tables.Add(GetBundeslaender("Bundeslaender", true));

            // Kontrollfrequenz Filter
            DsMeta.Tables.Add(GetHilfsDatenLeer("KontrollfrequenzFilter", StDeletedRow.Show));

            // Alle Länder
            IDataAccessObject total = getDataAccessObject("AlleLaenderUsed");
            DataTable t = total.GetDaten("");
            t.TableName = "hilLaender";
            addRowAll(t, 1);
            DsMeta.Tables.Add(t);

            // Alle Online-Kontroll Arten
            IDataAccessObject kArt = getDataAccessObject("AlleKonZertArten");

            // The argument string is passed through unchanged to the control-type query.
            DataTable hilKontrollArten = kArt.GetDaten("00000000-0000-0000-0000-000000000001");

            hilKontrollArten.TableName = "hilKontrollArten";
            DsMeta.Tables.Add(hilKontrollArten);

            // Alle Online-Kontroll Saisonen
            DataTable saison = GetAlleKonZertSaisonen("KonZertSaisonen");
            DsMeta.Tables.Add(saison);
            // Builds a "---" placeholder row. The table is already in DsMeta, so the row inserted
            // below also shows up there.
            DataRow _saison = saison.NewRow();
            _saison["PK_KonZertSaison"] = new Guid(LeerGuid);
            // Starts at 1 so the key column keeps its constraints. Every other column becomes
            // nullable and writable, so the placeholder can leave them empty and still set
            // Bezeichnung.
            for (int i = 1; i < saison.Columns.Count; i++)
            {
                saison.Columns[i].AllowDBNull = true;
                saison.Columns[i].ReadOnly = false;
            }
            _saison["Bezeichnung"] = "---";
            // Inserting at index 0 makes the placeholder the first entry in the list.
            saison.Rows.InsertAt(_saison, 0);

            // Alle Online-Kontroll Status
            DsMeta.Tables.Add(GetHilfsDatenKontrollenStatus("KonZertStatus", true));

            // Verantwortlichkeit
            IDataAccessObject verant = getDataAccessObject("Verantwortlichkeit");
            t = verant.GetDaten();
            t.TableName = "hilVerantwortlichkeitenArt";
            DataRow drVerant = t.NewRow();
            drVerant["PK_Verantwortlichkeit"] = new Guid(LeerGuid);
            // Same relaxing of all non-key columns as for the seasons, so the placeholder row can
            // be added with only its key and text set.
            for (int i = 1; i < t.Columns.Count; i++)
            {
                t.Columns[i].AllowDBNull = true;
                t.Columns[i].ReadOnly = false;
            }
            drVerant["PK_Verantwortlichkeit"] = new Guid(LeerGuid);
            drVerant["Verantwortlich"] = "---";
            t.Rows.InsertAt(drVerant, 0);
            DsMeta.Tables.Add(t);

            // Alle Kontroll KO-Gründe
            IDataAccessObject koGrund = getDataAccessObject("KontrollErgebnisKO");
            DataTable hilkonKO = koGrund.GetDaten();
            hilkonKO.TableName = "hilKontrollErgebnisKO";

            // Merge instead of Add, so the rows are copied into a table of that name inside
            // DsMeta.
            DsMeta.Merge(hilkonKO);

            // Kontrollore
            IDataAccessObject kor = getDataAccessObject("AlleKontrollore");

            // Sets the client on the access object before querying, so the controller list depends
            // on the current FK_Client.
            kor.FK_Client = FK_Client;
            DataTable hilKontrollor = kor.GetDatenSuche("true");
            hilKontrollor.TableName = "hilKontrollore";

            DsMeta.Tables.Add(hilKontrollor);

            // Alle Dienstleistungen (abhängig von ausgewählter Kontrollstelle)
            // Hilfstabelle für zu einer ausgewählten Kontrollstelle (FK_Client) zugehörige Dienstleistungen
            //  --> KonZertDienstleistungZuKontrollStelle
            IDataAccessObject otalDl = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
            DataTable hilKonzertDlItems = otalDl.GetDaten();
            // Keeps the name the query returned and adds a "hil" prefix to it.
            hilKonzertDlItems.TableName = "hil" + hilKonzertDlItems.TableName;
            InsertRowForNothingSelected(hilKonzertDlItems);
            DsMeta.Tables.Add(hilKonzertDlItems);
        }

        #endregion  // MetaDaten

        #region Daten

        /// <summary>
        /// Param is not read. The method merges the base data first and the meta data second into
        /// DsDaten, which fills the lookup tables that later Clear calls expect.
        /// </summary>
        public void GetDaten(string[] param)
        {
            DataSet total = base.DsDaten;
            DsDaten.Merge(total);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Merge mit den Daten der Sucheinstellung und der Meta-Daten
        /// </summary>
        /// <param name="ds"></param>
        public void MergeDaten(DataSet ds)
        {
            DsDaten.Merge(ds);
        }

        /// <summary>
        /// Aktuallisieren der MetaDaten bei Wechsel der Mandanten
        /// </summary>
        /// <param name="FK_Client">Mandant</param>
        public void RefreshMetaDaten(int FK_Client)
        {
            string[] arrTables = { "hilNummernArten", "hilKontrollStelle", "hilKontrollore", "hilGruppe", "hilSpezialgebiet" };
            foreach (string s in arrTables)
            {
                // Clear empties the rows but keeps the schema. DataSet.Merge only adds or updates
                // rows, so without this step entries from the previous client would remain
                // alongside the new ones.
                if (DsDaten.Tables.Contains(s))
                    DsDaten.Tables[s].Clear();
            }
            //Alle Spezialgebiete
            DsDaten.Merge(GetSpezialgebiete(FK_Client));
            //Alle Kontrollstellen
            DataTable ks = GetKontrollstellen(FK_Client);
            ks.TableName = "hilKontrollstelle"; // !!! wichtig wegen der JS !!! Nicht löschen
            DsDaten.Merge(ks);

            // Alle NummernArten
            DsDaten.Merge(GetAlleNummernArten("NummernArten", true, FK_Client));

            // Alle Kontrollore
            IDataAccessObject DAO_Kontrolleur = getDataAccessObject("AlleKontrollore");
            // The client must be set before GetDatenSuche for the list to be limited to that
            // client.
            DAO_Kontrolleur.FK_Client = FK_Client;
            DataTable hilKontrollor = DAO_Kontrolleur.GetDatenSuche("true");
            hilKontrollor.TableName = "hilKontrollore";
            DsDaten.Merge(hilKontrollor);

            // Alle Online-Gruppen
            DsDaten.Merge(base.GetGruppen("0", "Gruppe", false, FK_Client, true));
        }

        /// <summary>
        /// Ermittelt alle Kontrollstellen für den übergebenen Mandanten
        /// </summary>
        /// <param name="FK_Client">Mandant</param>
        /// <returns>Tabelle mit Kontrollstellen</returns>
        public DataTable GetKontrollstellen(int FK_Client)
        {
            IDataAccessObject DAO = getDataAccessObject("KontrollStelleCmb");
            // Passes the client id as a string, plus a second fixed argument, to the combo-box
            // query.
            return DAO.GetDaten(FK_Client.ToString(), "1");            
        }

        /// <summary>
        /// Ermittelt alle Fachgebiete für den übergebenen Mandanten
        /// </summary>
        /// <param name="FK_Client">Mandant</param>
        /// <returns>Tabelle mit Fachgebieten</returns>
        public DataTable GetSpezialgebiete(int FK_Client)
        {
            IDataAccessObject DAO = getDataAccessObject("ST");
            // The client is set on the access object before the query, so the areas of expertise
            // depend on the client.
            DAO.FK_Client = FK_Client;
            //Ermittlung der Fachgebiete
            DataTable hilSpezialgebiete = DAO.GetDaten("Spezialgebiet");
            // Adds the "nothing selected" row before the table is renamed and returned.
            InsertRowForNothingSelected(hilSpezialgebiete);
            hilSpezialgebiete.TableName = "hilSpezialgebiet";
            return hilSpezialgebiete;
        }

        /// <summary>
        /// Ermittelt alle Dienstleistungen bezogen auf die Kontrollstelle für eine Filterung bei Kontrollgruppen
        /// </summary>
        public void GetKonZertDienstLeistungZuKontrollStelle(string[] param, int FK_Client, bool reset)
        {
            IDataAccessObject DAO = getDataAccessObject("KonZertDienstLeistungZuKontrollStelleMasterService");
            DAO.FK_Client = FK_Client;

            // Param is passed through unchanged. Clearing the existing table before the merge
            // ensures that only the services for the current control office remain.
            DataTable hilDienstLeistung = DAO.GetDaten(param);
            hilDienstLeistung.TableName = "hilKonZertDienstleistungen";
            if (DsDaten.Tables.Contains("hilKonZertDienstleistungen"))
                DsDaten.Tables["hilKonZertDienstleistungen"].Clear();

            DsDaten.Merge(hilDienstLeistung);
        }

        /// <summary>
        /// Ermittelt alle Online-Kontrollarten
        /// </summary>
        public void GetKontrollarten(string[] param)
        {
            IDataAccessObject DAO = getDataAccessObject("AlleKonZertArten");
            DataTable hilKontrollArten = DAO.GetDaten(param);
            hilKontrollArten.TableName = "hilKontrollArten";
            // Sets the first column as the primary key so Merge can match rows by key.
            hilKontrollArten.PrimaryKey = new DataColumn[] { hilKontrollArten.Columns[0] };
            // Expects hilKontrollArten to exist in DsDaten already. A missing table makes the
            // indexer return null, and Clear then throws.
            DsDaten.Tables["hilKontrollArten"].Clear();

            DsDaten.Merge(hilKontrollArten);
        }

        /// <summary>
        /// Ermittelt alle Online-Kontroll Saisonen
        /// </summary>
        /// <param name="all">Fügt eine Zeile "---" für keine Auswahl ein</param>
        public void GetKontrollSaison(string[] param, bool all)
        {
            // Param is not read. The table is renamed to hilKonZertSaisonen by the helper, which
            // matches the table cleared below.
            DataTable saison = GetAlleKonZertSaisonen("KonZertSaisonen");
            // Like DsMetaDaten further down, this requires hilKonZertSaisonen to be present
            // already.
            DsDaten.Tables["hilKonZertSaisonen"].Clear();
            // Only with all set does the list get the "---" placeholder at position 0, built the
            // same way as in GetMetaDaten.
            if (all)
            {
                DataRow _saison = saison.NewRow();
                _saison["PK_KonZertSaison"] = new Guid(LeerGuid);
                for (int i = 1; i < saison.Columns.Count; i++)
                {
                    saison.Columns[i].AllowDBNull = true;
                    saison.Columns[i].ReadOnly = false;
                }
                _saison["Bezeichnung"] = "---";
                saison.Rows.InsertAt(_saison, 0);
            }
            DsDaten.Merge(saison);

            // Refills the meta copy as well, so DsDaten and DsMetaDaten hold the same seasons.
            DsMetaDaten.Tables["hilKonZertSaisonen"].Clear();
            DsMetaDaten.Merge(saison);
        }

        /// <summary>
        /// Selektiert alle Benutzer, welche als hauptbetreuer in Frage kommen. Dabei kommt es wichtig auf die Kontrollstelle an, zu welcher der Benutzer gehört.
        /// </summary>
        /// <param name="param"></param>
        public void GetHauptBetreuer(string[] param)
        {
            IDataAccessObject hb = getDataAccessObject("KonZertHauptBetreuer");
            DataTable prop = hb.GetDaten(param);
            prop.TableName = "hilKonZertHauptBetreuer";
            // Creates an empty table on first use so the Clear below has something to work on. The
            // first Merge then brings in the columns from the query result.
            if (!DsDaten.Tables.Contains("hilKonZertHauptBetreuer"))
            {
                DsDaten.Tables.Add("hilKonZertHauptBetreuer");
            }
            DsDaten.Tables["hilKonZertHauptBetreuer"].Clear();
            DsDaten.Merge(prop);
        }


        /// <summary>
        /// Schreibt die in KonZertFilter veränderten Datagrideinstellungen in die Datenbank 
        /// </summary>		
        public void Update()
        {
            try
            {
                // The second argument is handed to the factory; its effect lies in the factory.
                IDataAccessObject tableUpdate = getDataAccessObject("KonZertFilter", true);

                BeginnTran();
                // Writes only DsDaten.Tables[0], the first table in the set, whichever was merged
                // in first.
                tableUpdate.Update(DsDaten.Tables[0]);
                CommitTran();
            }
            catch (Exception e)
            {
                // Rolls back before rethrowing, so a failed update commits nothing. The caller
                // still receives the exception.
                RollBackTran();
                throw (e);
            }
        }
        #endregion // Daten

        #region Properties
        public string[] Param
        {
            get
            {
                // Consumers read the array by position (22 entries): 0 Name, 3
                // KonZertDienstleistung, 4 Kontrollart, 9 Saison, 10 Eingeteilt, 15
                // FK_KontrollStelle, 19 the error text, 21 Bezirk. For example, with only Name set
                // to "Hof", the array is "Hof", then empty strings, "0" at 10, and null at 18 to
                // 21. Kontrollfrequenz, FK_WfSchritt, FK_Client, Ausgecheckt and both flags are
                // not included.
                _param = new string[]{_Name, _NummernArt, _Nr, _KonZertDienstleistung, _Kontrollart,
					_Schwerpunkt, _Gruppe, _Status,
                    _Sprachen, _Saison, _Eingeteilt, _Land, _BundesLand,  _PLZVon, _PLZBis, _FK_KontrollStelle, 
                    _FK_Hauptbetreuer, _FK_VerantwortlichkeitArt, _FK_Kontrollor, _Error, _FK_Zertifizierer, Bezirk};
                return _param;
            }
        }

        public int FK_Client
        {
            get { return _FK_Client; }
            set { _FK_Client = value; }
        }

        /// <summary>
        /// Kept apart from the single KonZertDienstleistung value; it is not part of Param.
        /// </summary>
        public string[] FK_KonZertDienstleistung
        {
            get { return _FK_KonZertDienstleistung; }
            set { _FK_KonZertDienstleistung = value; }
        }

        public string FK_KontrollStelle
        {
            get { return _FK_KontrollStelle; }
            set { _FK_KontrollStelle = value; }
        }

        /// <summary>
        /// Exposes _Error, which appears in Param at index 19.
        /// </summary>
        public string CheckError
        {
            get { return _Error; }
            set { _Error = value; }
        }

        public string KonZertDienstleistung
        {
            get { return _KonZertDienstleistung; }
            set { _KonZertDienstleistung = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public string Kontrollfrequenz
        {
            get { return _Kontrollfrequenz; }
            set { _Kontrollfrequenz = value; }
        }

        public string NummernArt
        {
            get { return _NummernArt; }
            // An empty string is replaced by LeerGuid. Null is not equal to "", so null is stored
            // as null.
            set { if (value != "") _NummernArt = value; else _NummernArt = LeerGuid; }
        }

        public string Nr
        {
            get { return _Nr; }
            set { _Nr = value; }
        }

        public string Land
        {
            get { return _Land; }
            set { _Land = value; }
        }

        public string BundesLand
        {
            get { return _BundesLand; }
            set { _BundesLand = value; }
        }

        public string PLZVon
        {
            get { return _PLZVon; }
            set { _PLZVon = value; }
        }

        public string PLZBis
        {
            get { return _PLZBis; }
            set { _PLZBis = value; }
        }

        public string Schwerpunkt
        {
            get { return _Schwerpunkt; }
            set { _Schwerpunkt = value; }
        }

        public string Gruppe
        {
            get { return _Gruppe; }
            set { _Gruppe = value; }
        }

        public string Sprachen
        {
            get { return _Sprachen; }
            set { _Sprachen = value; }
        }

        public string Saison
        {
            get { return _Saison; }
            set
            {
                // As with NummernArt, "" becomes LeerGuid and any other value, including null, is
                // kept.
                if (value != "") _Saison = value; else _Saison = LeerGuid;
            }
        }

        public string Kontrollart
        {
            get { return _Kontrollart; }
            set
            {
                // Same rule: "" becomes LeerGuid, everything else is stored unchanged.
                if (value != "") _Kontrollart = value; else _Kontrollart = LeerGuid;
            }
        }

        public string FK_Hauptbetreuer
        {
            get { return _FK_Hauptbetreuer; }
            set { _FK_Hauptbetreuer = value; }
        }

        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public string FK_WfSchritt
        {
            get { return _FK_WfSchritt; }
            set { _FK_WfSchritt = value; }
        }

        public string Eingeteilt
        {
            get { return _Eingeteilt; }
            // Starts as "0" and lands at index 10 of Param.
            set { _Eingeteilt = value; }
        }

        public string FK_VerantwortlichkeitArt
        {
            get { return _FK_VerantwortlichkeitArt; }
            set { _FK_VerantwortlichkeitArt = value; }
        }

        public string FK_Kontrollor
        {
            get { return _FK_Kontrollor; }
            set { _FK_Kontrollor = value; }
        }

        public string FK_Zertifizierer
        {
            get { return _FK_Zertifizierer; }
            set { _FK_Zertifizierer = value; }
        }

        /// <summary>
        /// An auto-property; it is not part of Param.
        /// </summary>
        public string Ausgecheckt { get; set; }

        public string Bezirk
        {
            get
            {
                // Turns "" into null so Param carries null at index 21 whether Bezirk was never
                // set or was set empty.
                if (_Bezirk == "") return null;
                return _Bezirk;
            }
            set { _Bezirk = value; }
        }

        /// <summary>
        /// Neither flag is read by any method in this class; both are only exposed through their
        /// properties.
        /// </summary>
        public bool ErfGradFilter
        {
            get { return _erfGradFilter; }
            set { _erfGradFilter = value; }
        }

        public bool GefahrenKlassenFilter
        {
            get { return _gefahrenKlassenFilter; }
            set { _gefahrenKlassenFilter = value; }
        }

        #endregion // Properties
    }
}
