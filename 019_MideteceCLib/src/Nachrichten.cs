using System;
using System.Data;
using System.Linq;
using IBusinessLayerBase.Authentication;
using Midetec.eCLib.ProzedurAdapter;
using Midetec.Core.Data;
using DataAccessLayerBase;
using BusinessLayerBase;
using BusinessLayerBase.PA;

namespace Midetec.eCLib
{
    /// <summary>
    /// Diese Klasse ist für die Businesslogik der Nachrichten zuständig.
    /// </summary>
    public class Nachrichten : eCLib.eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Meta data is held in a static field, so all instances of this class share one set;
        /// GetMetaDaten replaces it for every instance.
        /// </summary>
        private static System.Data.DataSet _dsMeta;
        #region Felder

        #endregion
        #region Eigenschaften

        /// <summary>
        /// Static and set only by GetMetaDaten, so the value seen by every instance is the one from
        /// the last meta data load; until then it is false.
        /// </summary>
        private static bool isKZAaufBetriebsleiter = false;

        /// <summary>
        /// Behelfsweg, ob KZA auf BEtriebsleiter
        /// </summary>
        public bool IsKZAaufBetriebsleiter
        {
            get { return Nachrichten.isKZAaufBetriebsleiter;  }
        }

        protected override System.Data.DataSet _DsMeta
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

        /// <summary>
        /// Gibt das DateSet mit den Nachrichten Daten zurück.
        /// </summary>
        public System.Data.DataSet dsNachrichten
        {
            get
            {
                return DsDaten;
            }
        }

        #region LastKzaAuditType
             /// <summary>
             /// The lookup runs once per instance; after the first read the cached value is
             /// returned even if the inspection types change.
             /// </summary>
             private bool lastKzaAuditTypeLoaded = false;
             private String lastKzaAuditType = null;

             /// <summary>
             /// Kurzbezeichnung der letzten Prüfungsart (Haupt- oder Sonderprüfung)
             /// </summary>
             public String LastKzaAuditType
             {
                    get
                    {
                         if (lastKzaAuditTypeLoaded == false)
                            {
                                IDataAccessLayerBase.IDataAccessObject _DataAccessKontrollArt = this.getDataAccessObject("KontrollArten");    
                                // Only exactly one row flagged as last inspection gives a value;
                                // zero or several matching rows give an empty string, never null.
                                DataRow[] rows = _DataAccessKontrollArt.GetDaten().Select("LastInspection = true");
                                if (rows.Length == 1)
                                    lastKzaAuditType = String.Format(String.Format("({0})" ,Convert.ToString(rows[0]["KontrollArt"])));
                                else
                                    lastKzaAuditType = String.Empty;
                                // Set after both branches, so an empty result is cached too and
                                // not queried again.
                                lastKzaAuditTypeLoaded = true;
                            }
                            return lastKzaAuditType;
                        }
             }

        #endregion // LastKzaAuditType

        #endregion
        #region public Methoden
        /// <summary>
        /// 
        /// </summary>
        public Nachrichten()
        {
           
            // Each instance starts with its own empty DataSet; the Fill methods merge result
            // tables into it.
            this.DsDaten = new System.Data.DataSet();
        }       

        /// <summary>
        /// Mit dieser Methode werden die Nachrichtendaten in das DataSet geladen.
        /// </summary>
        public void FillDaten(bool merge, string dtName, System.Guid EmpfFK_User, string eingangAusgang, string von, string bis, string del, string referenzAktionsArt, string abTimeStamp, string kategorien, string kontrollstatus, string filter, string kdlArr, string fk_KontrollArt, string fk_Kontrollor, string fk_KontrollErgebnis, string sammelZert, string fk_KonZertSaison)
        {
            // The parameter order in the array must match what the search object expects; the user
            // key comes first as a string.
            IDataAccessLayerBase.IDataAccessObject _DataAccess = this.getDataAccessObject("NachrichtenSuche");
            System.Data.DataTable dt = _DataAccess.GetDaten(new string[] { EmpfFK_User.ToString(), eingangAusgang, von, bis, del, referenzAktionsArt, abTimeStamp, kategorien, kontrollstatus, filter, kdlArr, fk_KontrollArt, fk_Kontrollor, fk_KontrollErgebnis, sammelZert, fk_KonZertSaison });
            // A null table name keeps the name the data access returned, so merging puts the rows
            // into that table.
            if (dtName != null) dt.TableName = dtName;
            // With merge, rows are added to the tables already loaded; without it, every table in
            // DsDaten is emptied first, not only the one being loaded.
            if (merge)
                DsDaten.Merge(dt);
            else
            {
                DsDaten.Clear();
                DsDaten.Merge(dt);
            }
        }


        /// <summary>
        /// neu (Unibox) Ersetzung der Procedure "getNachrichtenPostbuchKontrolle"
        /// öffentliche Procedurenauspräger-Parameter werden übergeben
        /// </summary>
        public void FillDatenKontrolle(bool merge, System.Guid fk_user, string menue, string filter, System.Guid fk_saison, string dtName, string datumVon, string datumBis)
        {
            // The user key is not passed; the procedure adapter gets only menu, filter, season and
            // the date range, in this order.
            string[] _ar = new string[] {
                menue, filter, 
                fk_saison.ToString(), 
                datumVon, datumBis
            };
            ProzedurAdapterAuspraegung _PA = ProzedurAdapterAuspraegung.Standard;
            DataAccessProzedurAdapter dataAccess = getProzedurAdapter(ProzedurAdapterModul.Infoportal, ProzedurAdapterKategorie.Kontrolle, _PA);

            // The result table is named by dtName, so several dashboard areas can be merged side
            // by side into one DataSet.
            var dt = dataAccess.GetDaten(_ar, dtName);

            if (merge) DsDaten.Merge(dt);
            else
            {
                DsDaten.Clear();
                DsDaten.Merge(dt);
            }
        }

        /// <summary>
        /// neu (Unibox) Ersetzung der Procedure "getNachrichtenPostbuchZertifizierung"
        /// öffentliche Procedurenauspräger-Parameter werden übergeben
        /// </summary>
        public void FillDatenZertifizierung(bool merge, System.Guid fk_user, string menue, string filter, System.Guid fk_saison, string dtName, string datumVon, string datumBis)
        {
            string[] _ar = new string[] {
                menue, filter, 
                fk_saison.ToString(), 
                datumVon, datumBis
            };
            ProzedurAdapterAuspraegung _PA = ProzedurAdapterAuspraegung.Standard;
            DataAccessProzedurAdapter dataAccess = getProzedurAdapter(ProzedurAdapterModul.Infoportal, ProzedurAdapterKategorie.Zertifizierung, _PA);

            var dt = dataAccess.GetDaten(_ar, dtName);

            if (merge) DsDaten.Merge(dt);
            else
            {
                DsDaten.Clear();
                DsDaten.Merge(dt);
            }
        }

        /// <summary>
        /// neu (Unibox) Ersetzung der Procedure "getNachrichtenPostbuchBackoffice"
        /// öffentliche Procedurenauspräger-Parameter werden übergeben
        /// </summary>
        /// <param name="FK_user">User der Nachrichten für Backoffice holen soll.</param>
        /// <param name="Menue">TrafficLight Analyse Menue</param>
        /// <param name="filterText">optional (kann Null sein)</param>
        /// <param name="FK_Saison">Saison</param>
        public void FillDatenBackoffice(bool merge, System.Guid FK_user, string Menue, string filterText, System.Guid FK_Saison, string dtName)
        {
            ProzedurAdapterAuspraegung _PA = ProzedurAdapterAuspraegung.Standard;
            DataAccessProzedurAdapter dataAccess = getProzedurAdapter(ProzedurAdapterModul.Infoportal, ProzedurAdapterKategorie.BackOffice, _PA);
            // Unlike the control and certification variants, no date range is passed; the array
            // holds exactly menu, filter text and season.
            string[] _ar = new string[] {
                Menue, filterText, 
                FK_Saison.ToString()
            };

            var dt = dataAccess.GetDaten(_ar, dtName);

            if (merge) DsDaten.Merge(dt);
            else
            {
                DsDaten.Clear();
                DsDaten.Merge(dt);
            }
        }

        /// <summary>
        /// Diese Methode liest die Nachrichten aus der Datenbank für die 'Freigabe von Zert. Ent.'-Vorgänge
        /// </summary>
        /// <param name="FK_user">der angemeldete User</param>
        /// <param name="Menue">der TrafficLight Analyse Menuepunkt</param>
        /// <param name="filterText">optional (kann 'null' sein), der Filterwert aus TL Analyse</param>
        /// <param name="FK_Saison">Default-Saison?</param>
        /// <param name="dtName">NAme der DataTable, in der das Result-Set landen soll</param>
        /// <remarks>Diese Methode wird zur Befüllung des Dashboards des BST verwendet</remarks>
        public void FillDatenFreigabe(bool merge, System.Guid FK_user, string Menue, string filterText, System.Guid FK_Saison, string dtName)
        {
            ProzedurAdapterAuspraegung _PA = ProzedurAdapterAuspraegung.Standard;
            DataAccessProzedurAdapter dataAccess = getProzedurAdapter(ProzedurAdapterModul.Infoportal, ProzedurAdapterKategorie.ZertifizierungWFFreigabe, _PA);
            string[] _ar = new string[] {
                Menue, filterText, FK_Saison.ToString()
            };
            var dt = dataAccess.GetDaten(_ar, dtName);

            // This is the only loader that goes through addDsTable instead of Clear and Merge, so
            // its replace and merge behaviour is set by that helper.
            addDsTable(dt, true, merge, false);
        }

        /// <summary>
        /// Diese Methode liest die Nachrichten aus der Datenbank für die 'Verrechnung'-Vorgänge
        /// </summary>
        /// <param name="FK_user">der angemeldete User</param>
        /// <param name="Menue">der TrafficLight Analyse Menuepunkt</param>
        /// <param name="filterText">optional (kann 'null' sein), der Filterwert aus TL Analyse</param>
        /// <param name="FK_Saison">Default-Saison?</param>
        /// <param name="dtName">NAme der DataTable, in der das Result-Set landen soll</param>
        /// <remarks>Diese Methode wird zur Befüllung des Dashboards des BST verwendet</remarks>
        public void FillDatenVerrechnung(bool merge, System.Guid FK_user, string Menue, string filterText, System.Guid FK_Saison, string dtName)
        {
            ProzedurAdapterAuspraegung _PA = ProzedurAdapterAuspraegung.Standard;
            DataAccessProzedurAdapter dataAccess = getProzedurAdapter(ProzedurAdapterModul.Infoportal, ProzedurAdapterKategorie.ZertifizierungWFVerrechnung, _PA);
            string[] _ar = new string[] {
                Menue, filterText, FK_Saison.ToString()
            };
            var dt = dataAccess.GetDaten(_ar, dtName);

            if (merge) DsDaten.Merge(dt);
            else
            {
                DsDaten.Clear();
                DsDaten.Merge(dt);
            }
        }


        /// <summary>
        /// Diese Methode liest die Nachrichten aus der Datenbank für die 'Zert.Erst.'-Vorgänge
        /// </summary>
        /// <param name="FK_user">der angemeldete User</param>
        /// <param name="Menue">der TrafficLight Analyse Menuepunkt</param>
        /// <param name="filterText">optional (kann 'null' sein), der Filterwert aus TL Analyse</param>
        /// <param name="FK_Saison">Default-Saison?</param>
        /// <param name="dtName">NAme der DataTable, in der das Result-Set landen soll</param>
        /// <remarks>Diese Methode wird zur Befüllung des Dashboards des BST verwendet</remarks>
        public void FillDatenZertifikatserstellung(bool merge, System.Guid FK_user, string Menue, string filterText, System.Guid FK_Saison, string dtName)
        {
            ProzedurAdapterAuspraegung _PA = ProzedurAdapterAuspraegung.Standard;
            DataAccessProzedurAdapter dataAccess =
                getProzedurAdapter(ProzedurAdapterModul.Infoportal,
                ProzedurAdapterKategorie.ZertifizierungWFZertifikatserstellung, _PA);

            // The same three values in the same order as the other workflow dashboards; filterText
            // may be null.
            string[] _ar = new string[] {Menue, filterText, FK_Saison.ToString()};
            var dt = dataAccess.GetDaten(_ar, dtName);

            if (merge) DsDaten.Merge(dt);
            else
            {
                DsDaten.Clear();
                DsDaten.Merge(dt);
            }
        }

        /// <summary>
        /// Adds a computed column whose value is always 1, and only when the grouping switch is on;
        /// the table must already be loaded under dtName, or table is null.
        /// </summary>
        public System.Data.DataTable addGruppierungCol(string dtName)
        {
            System.Data.DataTable table = dsNachrichten.Tables[dtName];

            if (
                this.IsKZAaufBetriebsleiter
                )
            {
                // The check keeps a second call from failing with a duplicate column.
                if (!table.Columns.Contains("Gruppierung"))
                    table.Columns.Add("Gruppierung", typeof(short), "1");
            }

            return table;
        }

        /// <summary>
        /// Liest alle ungelesenen Nachrichten für den angemeldeten Benutzer ab der aktuellen Zeit
        /// aus der Datenbank und liefert ein DataTable als Rückgabewert.
        /// </summary>
        public System.Data.DataTable NachrichtenUngelesen()
        {
            // Eight null parameters stand for an unfiltered query of the unread messages.
            return NachrichtenUngelesen(new String[8]);
        }

        public System.Data.DataTable NachrichtenUngelesen(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject _DataAccess = this.getDataAccessObject("NachrichtenUngelesen");
            return _DataAccess.GetDaten(param);
        }


        /// <summary>
        /// Mit der Methode System.Data.DataSet GetNachricht wird eine einzelne Nachricht anhand der PK geholt
        /// und im Dataset zurückgegeben
        /// </summary>
        /// <param name="nachrichtID">Primary Key der Nachricht</param>
        public System.Data.DataSet GetNachricht(System.Guid nachrichtID)
        {
            Midetec.eCLib.Nachricht n = new Nachricht();
            // The loaded rows are accepted at once, so an Update without further edits writes
            // nothing back.
            n.GetDaten(new string[] { nachrichtID.ToString() });

            // set column PK_Nachricht unchanged 
            n.DsDaten.AcceptChanges();
            return n.DsDaten;
        }

        public eCLib.Nachricht getNachrichtDummy(System.Guid pk_Nachricht)
        {
            Midetec.eCLib.Nachricht n = new Nachricht();
            n.GetDaten(new string[] { pk_Nachricht.ToString() });

            // set column PK_Nachricht unchanged 
            n.DsDaten.AcceptChanges();
            return n;
        }

        public int GetInfoPortalUltraPostOnlineStatus(System.Guid fkWfInstanz)
        {
            // Abfrage Status InfoPortalUltraPost
            System.Data.DataTable dtStatus = this.FillDaten("InfoportalUltraPost_OnlineStatus",
                new string[] { fkWfInstanz.ToString() }, SearchMethod.SearchParent);
            // A missing row or field gives status 0.
            int _iStatus = dtStatus.FieldWithCheck("OnlineStatus", 0, 0);
            return _iStatus;
        }
        /// <summary>
        /// Erstellt einen neue Nachricht für die Verwendung in einem 
        /// DetailDialog
        /// </summary>
        public System.Data.DataSet CreateNeueNachricht(System.Guid pk_empfaenger, string betreff, string art, int status, System.DateTime sichtbarAb, int prioritaet,
            System.Guid FK_PersonSubjekt, string fk_objekt, int fk_medium, string fk_aktionskategorie, string Memo, System.Data.DataTable dtDokumente)
        {
            System.Data.DataSet ds =
                CreateNeueNachricht(pk_empfaenger, betreff, art, status, sichtbarAb, prioritaet,
                FK_PersonSubjekt, fk_objekt, fk_medium, fk_aktionskategorie);
            // The message created by the overload is always the first row of the Nachrichten
            // table.
            ds.Tables["Nachrichten"].Rows[0]["Kommentar"] = Memo;

            return ds;
        }

        /// <summary>
        /// Erstellung einer neuen Nachricht mit Stammdatenbereicherung 
        /// auf Grundlage einer vorgefertigten NachrichtenVorlage
        /// </summary>
        /// <param name="fk_WfInstanz">Instanz des Workflows, vom dem die Nachricht "losläuft"</param>
        /// <param name="fk_Absender">der Absender der Nachricht</param>
        public System.Data.DataSet CreateNeueNachricht(System.Guid pk_nachrichtenVorlage, System.Guid pk_empfaenger, System.DateTime sichtbarAb,
            System.Guid FK_PersonSubjekt, string fk_objekt, System.Guid fk_WfInstanz, System.Guid fk_Absender)
        {
            // Bereicherung der neuen Nachricht mit allen Daten aus der Nachrichtenvorlage
            NachrichtenVorlage _nv = new NachrichtenVorlage();
            // The template must exist; an empty result fails on Rows[0]. Its FK fields must parse
            // as integers, so DBNull in them throws.
            _nv.GetDaten(new string[] { pk_nachrichtenVorlage.ToString() });
            System.Data.DataRow _dr = _nv.DsDaten.Tables["NachrichtenVorlage"].Rows[0];

            System.Data.DataSet _ds = CreateNeueNachricht(pk_empfaenger,
                _dr["Betreff"].ToString(),
                int.Parse(_dr["FK_Art"].ToString()),
                0, sichtbarAb,
                int.Parse(_dr["FK_Prioritaet"].ToString()),
                FK_PersonSubjekt, fk_objekt,
                int.Parse(_dr["FK_Medium"].ToString()),
                int.Parse(_dr["FK_Aktionskategorie"].ToString()));

            // These fields are copied again after creation because the overload may have changed
            // them, for example by putting a prefix before the subject; the template values win
            // here. The subject is not restored.
            _ds.Tables["Nachrichten"].Rows[0]["Kommentar"] = _dr["Kommentar"];
            _ds.Tables["Nachrichten"].Rows[0]["FK_Prioritaet"] = _dr["FK_Prioritaet"];
            _ds.Tables["Nachrichten"].Rows[0]["FK_Art"] = _dr["FK_Art"];
            _ds.Tables["Nachrichten"].Rows[0]["FK_Aktionskategorie"] = _dr["FK_Aktionskategorie"];
            _ds.Tables["Nachrichten"].Rows[0]["FK_PersonAbsender"] = fk_Absender;
            _ds.Tables["Nachrichten"].Rows[0]["FK_WfInstanz"] = fk_WfInstanz;

            Verantwortlichkeit _v = new Verantwortlichkeit();
            // A template with a responsibility sets the recipient from the subject person and that
            // responsibility. The Guid constructor throws if the returned string is not a Guid.
            if (_dr["FK_Verantwortlichkeit"] != null && !(_dr["FK_Verantwortlichkeit"] == System.DBNull.Value))
            {
                _ds.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] =
                    new System.Guid(_v.VerantwortlichePerson(_ds.Tables["Nachrichten"].Rows[0]["FK_PersonSubjekt"].ToString(),
                    _dr["fk_Verantwortlichkeit"].ToString()));
            }
            else
            {
                // Without a responsibility, the group of the template is used only when no person
                // recipient is set on the message row.
                if (_ds.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] == System.DBNull.Value)
                {
                    _ds.Tables["Nachrichten"].Rows[0]["FK_Gruppe"] = _dr["FK_Gruppe"];
                }
            }
            return _ds;
        }

        /// <summary>
        /// Erstellung einer neuen Nachricht mit Stammdatenbereicherung 
        /// auf Grundlage einer vorgefertigten NachrichtenVorlage
        /// </summary>
        public System.Data.DataSet CreateNeueNachricht(System.Guid pk_nachrichtenVorlage, System.Guid pk_empfaenger, System.DateTime sichtbarAb,
            System.Guid FK_PersonSubjekt, string fk_objekt)
        {
            NachrichtenVorlage _nv = new NachrichtenVorlage();
            _nv.GetDaten(new string[] { pk_nachrichtenVorlage.ToString() });
            System.Data.DataRow _dr = _nv.DsDaten.Tables["NachrichtenVorlage"].Rows[0];

            System.Data.DataSet _ds = CreateNeueNachricht(pk_empfaenger,
                _dr["Betreff"].ToString(),
                int.Parse(_dr["FK_Art"].ToString()),
                0, sichtbarAb,
                int.Parse(_dr["FK_Prioritaet"].ToString()),
                FK_PersonSubjekt, fk_objekt,
                int.Parse(_dr["FK_Medium"].ToString()),
                int.Parse(_dr["FK_Aktionskategorie"].ToString()));

            _ds.Tables["Nachrichten"].Rows[0]["Kommentar"] = _dr["Kommentar"];
            _ds.Tables["Nachrichten"].Rows[0]["FK_Prioritaet"] = _dr["FK_Prioritaet"];
            _ds.Tables["Nachrichten"].Rows[0]["FK_Art"] = _dr["FK_Art"];
            _ds.Tables["Nachrichten"].Rows[0]["FK_Aktionskategorie"] = _dr["FK_Aktionskategorie"];

            Verantwortlichkeit _v = new Verantwortlichkeit();
            if (_dr["FK_Verantwortlichkeit"] != null && !(_dr["FK_Verantwortlichkeit"] == System.DBNull.Value))
            {
                _ds.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] =
                    new System.Guid(_v.VerantwortlichePerson(_ds.Tables["Nachrichten"].Rows[0]["FK_PersonSubjekt"].ToString(),
                    _dr["fk_Verantwortlichkeit"].ToString()));
            }
            else
            {
                if (_ds.Tables["Nachrichten"].Rows[0]["FK_PersonEmpfaenger"] == System.DBNull.Value)
                {
                    _ds.Tables["Nachrichten"].Rows[0]["FK_Gruppe"] = _dr["FK_Gruppe"];
                }
            }

            return _ds;
        }


        /// <summary>
        /// Erstellung einer neuen Nachricht mit Stammdaten
        /// verlaufen
        /// </summary>
        /// <param name="pk_empfaenger">PK des Personen-Empfängers</param>
        /// <param name="betreff">Betreff der Nachricht</param>
        /// <param name="art">Art der Nachricht: Infos, Aufgabe</param>
        /// <param name="status">Status (gelesen/ungelesen)</param>
        /// <param name="sichtbarAb">Beginn der Sichtbarkeit</param>
        /// <param name="prioritaet">Priorität</param>
        /// <param name="FK_PersonSubjekt">PK-Bezeichner der Person für die die Nachricht geschrieben wird</param>
        /// <param name="fk_objekt">optionaler Referenz-Schlüssel</param>
        /// <param name="fk_medium">Medium, über das gesendet wird</param>
        /// <param name="aktionskategorie">Aktionskategerie der Nachricht</param>
        public System.Data.DataSet CreateNeueNachricht(System.Guid pk_empfaenger, string betreff, string art, int status, System.DateTime sichtbarAb, int prioritaet,
            System.Guid FK_PersonSubjekt, string fk_objekt, int fk_medium, string aktionskategorie)
        {
            Nachricht _n = new Nachricht();
            string _strPK_Nachricht = System.Guid.NewGuid().ToString();
            // FK_Original gets its own new key, separate from the message key; forwards and
            // replies later point at it.
            string _strPK_Original = System.Guid.NewGuid().ToString();
            // Loading with freshly made keys finds no rows, so this only builds the empty typed
            // tables and the meta data.
            _n.GetDaten(new string[] { _strPK_Nachricht, _strPK_Original }); // create an empty DataSet
            // The kind name and action category name must exist in the meta tables, or _r[0] and
            // _rA[0] throw. A quote in the name breaks the Select filter.
            System.Data.DataRow[] _r = _n.DsMetaDaten.Tables["STA_Arten"].Select("Art='" + art + "'");
            art = _r[0]["PK_Art"].ToString();

            System.Data.DataRow[] _rA = _n.DsMetaDaten.Tables["StAktionskategorien"].Select("Aktionskategorie='" + aktionskategorie + "'");
            int fk_aktionskategorie = int.Parse(_rA[0]["PK_Aktionskategorie"].ToString());

            // A failed template lookup is ignored, and the subject then stays without a prefix.
            // Example: category "X" with no template and subject "Test" gives "X: Test".
            try
            {
                System.Data.DataTable t = getDataAccessObject("NachrichtenVorlageSuche").GetDatenSuche(new string[] { aktionskategorie });
                if (t != null && t.Rows.Count > 0)
                    betreff = System.Convert.ToString(t.Rows[0]["Betreff"]) + ": " + betreff;
                else
                    betreff = aktionskategorie + ": " + betreff;
            }
            catch { }

            return CreateNeueNachricht(pk_empfaenger, betreff, int.Parse(art), status, sichtbarAb, prioritaet,
                    FK_PersonSubjekt, fk_objekt, fk_medium, fk_aktionskategorie);
        }

        /// <summary>
        /// Erzeugt einen neue Nachricht
        /// </summary>
        /// <param name="pk_empfaenger">Pk des zugehörigen Empfängers</param>
        /// <param name="betreff">der Regarding eienr Notizn</param>
        public System.Data.DataSet CreateNeueNachricht(System.Guid pk_empfaenger, string betreff, int fk_art, int status, System.DateTime sichtbarAb, int prioritaet,
           System.Guid FK_PersonSubjekt, string fk_objekt, int fk_medium, int fk_aktionskategorie)
        {
            Nachricht _n = new Nachricht();
            string _strPK_Nachricht = System.Guid.NewGuid().ToString();
            string _strPK_Original = System.Guid.NewGuid().ToString();
            _n.GetDaten(new string[] { _strPK_Nachricht, _strPK_Original }); // create an empty DataSet

            System.Data.DataRow _dr = _n.DsDaten.Tables["Nachrichten"].NewRow();
            // The key is set from the same string that was used to load the empty DataSet.
            _dr["PK_Nachrichten"] = new System.Guid(_strPK_Nachricht);
            _dr["FK_Original"] = new System.Guid(_strPK_Original);
            _dr["TimeStamp"] = System.DateTime.Now;
            _dr["Erstelldatum"] = System.DateTime.Now;
            _dr["Sichtbarkeitsdatum"] = sichtbarAb;
            _dr["Del"] = false;
            _dr["FK_Referenz_Aktionsart"] = 1;
            _dr["Referenz_Anmerkung"] = "";
            // The sender column is read only in the schema, so it is opened before the display
            // name of the logged in user is written.
            _n.DsDaten.Tables["Nachrichten"].Columns["Absender"].ReadOnly = false;
            _dr["Absender"] = Midetec.eCLib.User.Vorname + " " + Midetec.eCLib.User.Nachname;
            _dr["FK_PersonAbsender"] = new Guid(BusinessBaseObject.Ticket.User.PK_User);
            _dr["FK_Prioritaet"] = prioritaet;
            _dr["FK_Art"] = fk_art;
            _dr["Betreff"] = betreff;
            _dr["Kommentar"] = "";
            // A new original message references itself; replies and forwards set this to the
            // message they answer.
            _dr["FK_Referenz_Nachrichten"] = _dr["PK_Nachrichten"];
            _dr["FK_Aktionskategorie"] = fk_aktionskategorie;
            _dr["FK_PersonSubjekt"] = FK_PersonSubjekt;
            _dr["FK_Medium"] = fk_medium;
            _dr["FK_Objekt"] = fk_objekt;
            _n.DsDaten.Tables["Nachrichten"].Rows.Add(_dr);

            // Every new message gets exactly one recipient row for pk_empfaenger.
            System.Data.DataRow _dr2 = _n.DsDaten.Tables["NachrichtenEmpfaenger"].NewRow();
            _dr2["PK_NachrichtenEmpfaenger"] = System.Guid.NewGuid();
            _dr2["FK_Nachrichten"] = new System.Guid(_strPK_Nachricht);
            _dr2["FK_PersonEmpfaenger"] = pk_empfaenger;
            _n.DsDaten.Tables["NachrichtenEmpfaenger"].Rows.Add(_dr2);

            switch (fk_art)
            {
                // Kind 2 is a task and needs a matching empty task row with the same message and
                // original keys; other kinds get none.
                case 2: // Aufgabe
                    // "leere Aufgabe einfügen
                    System.Data.DataRow _dr9 = _n.DsDaten.Tables["Aufgaben"].NewRow();
                    _dr9["PK_Aufgabe"] = System.Guid.NewGuid();
                    _dr9["FK_Nachrichten"] = _n.DsDaten.Tables["Nachrichten"].Rows[0]["PK_Nachrichten"];
                    _dr9["FK_Original"] = new System.Guid(_strPK_Original);
                    _n.DsDaten.Tables["Aufgaben"].Rows.Add(_dr9);
                    break;
            }
            return _n.DsDaten;
        }


        /// <summary>
        /// GetMetaDaten
        /// 
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta =  new System.Data.DataSet();

            DataSet _ds = this.DsMeta;

            // The season list gets a first row with the empty key and "---" so a choice of no
            // season is possible.
            _ds.Tables.Add(this.GetKonZertSaison(new object[] { "Konzertsaison" }));

            System.Data.DataRow _drSaison = _ds.Tables["hilKonzertsaison"].NewRow();
            _drSaison["PK_KonZertSaison"] = Guid.Empty;
            _drSaison["Bezeichnung"] = "---";
            _ds.Tables["hilKonzertsaison"].Rows.InsertAt(_drSaison, 0);

            // Schalter - Anzeige der letzten Prüfungsart auf Betriebsleiterebene der Jobliste 
            bool.TryParse(this.LoadEinstellung("KZAaufBetriebsleiter", "false"), out Nachrichten.isKZAaufBetriebsleiter);
        }

        /// <summary>
        /// GetDaten
        /// 
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        /// <summary>
        /// Mit dieser Methode wird das angegebene Datum in der Datenbank aktualisiert 
        /// sowie alle Änderungen übernehmen. Es wird ein Transaktionsmanager verwendet mit 
        /// welchem die Änderungen am BusinessLayer Object eingetragen werden.
        /// </summary>
        /// <param name="fk_Prioritaet">Patameter Prioritaet_Regelwerk</param>
        /// <param name="fk_Prioritaet2">Parameter Prioritaet_Kontrolle</param>
        /// <param name="rows">Zu aktualisierende DataRows.</param>
        public void UpdatePrioritaet(int? fk_Prioritaet, int? fk_Prioritaet2,
            params System.Data.DataRow[] rows)
        {
            // Null or empty input returns before any transaction is opened.
            if (rows == null || rows.Length == 0) return;

            for (int i = 0; i < rows.Length; i++)
            {
                // Null or values of 0 or below leave that priority column unchanged, so one call
                // can set either priority alone.
                if (fk_Prioritaet.HasValue && fk_Prioritaet.Value > 0)
                {
                    rows[i]["Prioritaet"] = fk_Prioritaet.Value;
                }
                if (fk_Prioritaet2.HasValue && fk_Prioritaet2.Value > 0)
                {
                    rows[i]["ZertPrioritaet"] = fk_Prioritaet2.Value;
                }
            }

            IDataAccessLayerBase.IDataAccessObject _DataAccess = this.getDataAccessObject("InfoPortalPrioritaet", true);
            // The rows are changed in memory before the transaction; after a rollback they keep
            // the new values but are not saved.
            this.BeginnTran();
            try
            {
                _DataAccess.Update(rows);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }

        }
        
        /// <summary>
        /// Mit dieser Methode wird die Nachricht in der Datenbank aktualisiert sowie alle Änderungen übernehmen.
        /// Es wird ein Transaktionsmanager verwendet mit welchem die Änderungen am BusinessLayer Object eingetragen werden.
        /// </summary>
        public void Update()
        {
            _Update();
        }

        /// <summary>
        /// Aktualisiert die Datenbank
        /// </summary>
        private void _Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject _DataAccess = this.getDataAccessObject("Nachrichten", true);
                this.BeginnTran();
                // Only the first table of the DataSet is written; tasks and recipients are not
                // saved here.
                _DataAccess.Update(DsDaten.Tables[0]);
                this.CommitTran();
            }
            catch (System.Exception ex)
            {
                this.RollBackTran();
                throw ex;
            }
        }


        #endregion

    }
}
