/*
 * Keeps the working state of a customer guide in one info row and fills it from several queries.
 * CheckKundenLeitfadenExists must run first: it loads the info row, adds the extra info columns,
 * and stores the season and the collective order key found for the customer.
 * Get_KundenLeitfadenDienstleistungen then loads the customer's services.
 * CheckKundenLeitfadenKDLExists copies one service's inspection, guide and report document data
 * into the info row and looks up the matching inspection. All typed properties read and write
 * columns of that single row through GetInfoValue and SetInfoValue.
 */
using System;
using System.Linq;
using BusinessLayerBase;
using System.Data;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using System.Diagnostics;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;

namespace Midetec.eCLib
{
    public class KundenLeitfaden : eCDataLib, IDataLib
    {
        #region Konstanten
        public const string _KundenLeitfaden = "KundenLeitfaden";
        public const string _KundenLeitfadenCheck = "KundenLeitfadenCheck";
        public const string _KundenLeitfadenDienstleistungen = "KundenLeitfadenDienstleistungen";
        public const string _KundenLeitfadenInfo = "KundenLeitfadenInfo";
        public const string _KundenLeitfadenReports = "KundenLeitfadenReports";

        #endregion

        public KundenLeitfaden()
        {
        }

        #region getter/Setter für lokale DataTables
        /// <summary>
        /// Static, so the season list and the version table are held once for all instances of this
        /// class.
        /// </summary>
        private static DataSet _dsMeta = null;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion

        #region zentrale Methoden
        public override void GetMetaDaten()
        {
            DataSet ds = DsMeta = new DataSet();
            // Passes one empty string as the only parameter. The table is renamed "hilSaison"
            // because getAktuelleSaison looks it up by that name.
            DataTable dt = getDataAccessObject("KonZertSaison").GetDaten(new string[] { string.Empty });
            dt.TableName = "hilSaison";
            ds.Tables.Add(dt);
            ds.Tables.Add(getDataAccessObject("LeitfadenVersionenZuKDL").GetDaten());
        }

        /// <summary>
        /// Read from DsMetaDaten, so it is available without loading any customer data.
        /// </summary>
        public DataTable DtLeitfadenVersionZuKDL { get { return DsMetaDaten.Tables["LeitfadenVersionenZuKDL"]; } }

        public DataTable DtKundenLeitfadenCheck { get { return this.DsDaten.Tables[_KundenLeitfadenCheck]; } }

        public DataTable DtKundenLeitfadenDienstleistungen { get { return this.DsDaten.Tables[_KundenLeitfadenDienstleistungen]; } }

        public DataTable DtKundenLeitfadenInfo { get { return this.DsDaten.Tables[_KundenLeitfadenInfo]; } }

        public DataTable DtKundenLeitfadenReports { get { return this.DsDaten.Tables[_KundenLeitfadenReports]; } }

        //-------- Infos zum Kundenleitfaden ----
        /// <summary>
        /// Primärschlüssel des Sammelauftrags, mit dem der Kundenleitfaden verknüpft ist.
        /// </summary>
        public Guid PK_KonZertSammelauftrag
        {
            get { return this.GetInfoValue<Guid>("PK_KonZertSammelauftrag"); }
            set { this.SetInfoValue("PK_KonZertSammelauftrag", value); }
        }

        /// <summary>
        /// Primärschlüssel der Saison, die diesem Kundenleitfaden zugeordnet ist.
        /// </summary>
        public Guid FK_KonZertSaison
        {
            get { return this.GetInfoValue<Guid>("FK_KonZertSaison"); }
            set { this.SetInfoValue("FK_KonZertSaison", value); }
        }

        /// <summary>
        /// Primärschlüssel der Kontrolle, die diesem Kundenleitfaden zugeordnet ist.
        /// </summary>
        public Guid FK_Kontrolle
        {
            get { return this.GetInfoValue<Guid>("FK_Kontrolle"); }
            set { this.SetInfoValue("FK_Kontrolle", value); }
        }
        /// <summary>
        /// Leitfaden
        /// </summary>
        public Guid FK_Leitfaden
        {
            get { return this.GetInfoValue<Guid>("FK_Leitfaden"); }
            set { this.SetInfoValue("FK_Leitfaden", value); }
        }


        /// <summary>
        /// Primärschlüssel des Kontrollmodus zur Kundenkontrolle.
        /// </summary>
        public ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum KontrollModus
        {
            // The row stores the Kontrolle.FK_KontrollModusEnum value as an int. The getter and
            // setter convert between it and the interface enum through Kontrolle's mapping
            // methods.
            get { return Kontrolle.Get_KontrollModusEnum(GetInfoValue<Kontrolle.FK_KontrollModusEnum>("FK_KontrollModus")); }
            set { this.SetInfoValue("FK_KontrollModus", (int)Kontrolle.Get_FK_KontrollModusEnum(value)); }
        }
        /// <summary>
        /// Primärschüssel der KontrollArt
        /// </summary>
        public Guid FK_KontrollArt
        {
            get { return this.GetInfoValue<Guid>("FK_KontrollArt"); }
            set { this.SetInfoValue("FK_KontrollArt", value); }
        }
        /// <summary>
        /// Art der Kundenkontrolle (Inhaltlich) beispielsweise Jahreskontrolle.
        /// </summary>
        public string KontrollArt
        {
            get { return this.GetInfoValue<string>("KontrollArt"); }
            set { this.SetInfoValue("KontrollArt", value); }
        }

        public Guid FK_KonZertDienstleistung
        {
            get { return this.GetInfoValue<Guid>("FK_KonZertDienstleistung"); }
            set { this.SetInfoValue("FK_KonZertDienstleistung", value); }
        }
        public string KontrollModusStr
        {
            get { return this.GetInfoValue<string>("KontrollModus"); }
            set { this.SetInfoValue("KontrollModus", value); }
        }

        public int AnzahlJahre
        {
            get { return this.GetInfoValue<int>("AnzahlJahre"); }
            set { this.SetInfoValue("AnzahlJahre", value); }
        }

        /// <summary>
        /// Primärschlüssel des Documents des Reportes pro Kundendlstg.
        /// </summary>
        public Guid FK_Document
        {
            get { return this.GetInfoValue<Guid>("FK_Document"); }
            set { this.SetInfoValue("FK_Document", value); }
        }

        /// <summary>
        /// Documentname pro Kundendlstg.
        /// </summary>
        public string DocumentName
        {
            get { return this.GetInfoValue<string>("DocumentName"); }
            set { this.SetInfoValue("DocumentName", value); }
        }

        /// <summary>
        /// Documentbezeichnung pro Kundendlstg.
        /// </summary>
        public string DocumentBezeichnung
        {
            get { return this.GetInfoValue<string>("DocumentBezeichnung"); }
            set { this.SetInfoValue("DocumentBezeichnung", value); }
        }

        /// <summary>
        /// Berechnungsart
        /// </summary>
        public ChecklisteBerechnungsArt FK_ChecklistenBerechungsart
        {
            // Stored as an int column. A null cell reads as 0 through GetInfoValue and is then
            // cast to ChecklisteBerechnungsArt.
            get { return (ChecklisteBerechnungsArt)GetInfoValue<int>("FK_ChecklistenBerechungsart"); }
            set { this.SetInfoValue("FK_ChecklistenBerechungsart", (int)value); }
        }

        /// <summary>
        /// Sprache
        /// </summary>
        public string SpracheAnzeige
        {
            get
            {
                string Sprache = this.GetInfoValue<string>("Sprache");
                // A null or empty stored language falls back to the language of the logged-in user
                // on the ticket. The report lookup in CheckKundenLeitfadenKDLExists uses this
                // value.
                if (string.IsNullOrEmpty(Sprache)) Sprache = ((IBusinessLayerBase.Authentication.IUserLight)BusinessBaseObject.Ticket.User).Sprache;
                return Sprache;
            }
            set { this.SetInfoValue("Sprache", value); }
        }

        /// <summary>
        /// Primärschlüssel der Vorlage für den Kundenleitfaden Intro Text.
        /// </summary>
        public Guid FK_Vorlagen_KundenLeitfadenIntroText
        {
            get { return this.GetInfoValue<Guid>("FK_Vorlagen_KundenLeitfadenIntroText"); }
            set { this.SetInfoValue("FK_Vorlagen_KundenLeitfadenIntroText", value); }
        }

        /// <summary>
        /// Text für das Intro des Kundenleitfadens.
        /// </summary>
        public string KundenLeitfadenIntroText
        {
            get { return this.GetInfoValue<string>("KundenLeitfadenIntroText"); }
            set { this.SetInfoValue("KundenLeitfadenIntroText", value); }
        }

        /// <summary>
        /// Text für die Einleitung am Anfang des Kundenleitfadens.
        /// </summary>
        public string IntroText
        {
            get { return this.GetInfoValue<string>("IntroText"); }
            set { this.SetInfoValue("IntroText", value); }
        }

        /// <summary>
        /// Writes into the first row of the info table. Without that table or row, the value is
        /// dropped once the debug assert is passed. A column name the row does not have throws from
        /// the DataRow indexer.
        /// </summary>
        private void SetInfoValue<T>(string colName, T val)
        {
            DataTable dt = DtKundenLeitfadenInfo;
            Debug.Assert((dt != null && dt.Rows.Count > 0));
            if ((dt != null && dt.Rows.Count > 0))
            {
                DataRow dr = dt.Rows[0];
                dr[colName] = val;
            }
        }

        /// <summary>
        /// Returns the first info row's value cast to T, or default(T) when the table or row is
        /// missing or the cell fails IsNotNull. So before CheckKundenLeitfadenExists has run, a
        /// Guid property reads Guid.Empty and an int property reads 0.
        /// </summary>
        private T GetInfoValue<T>(string colName)
        {
            DataTable dt = DtKundenLeitfadenInfo;
            Debug.Assert((dt != null && dt.Rows.Count > 0));
            if ((dt != null && dt.Rows.Count > 0))
            {
                DataRow dr = dt.Rows[0];
                object val = dr[colName];
                if (val.IsNotNull()) return (T)val;
            }
            return default(T);
        }

        void IDataLib.GetDaten(string[] param)
        {
        }
        #endregion

        #region aktuelle Saison
        /// <summary>
        /// Picks the current season: the first row flagged Aktuell = 1, otherwise the first row of
        /// the list, and Guid.Empty when the list is missing or empty. Example: with rows A
        /// (Aktuell 0) and B (Aktuell 1) it returns B; if neither is flagged it returns A.
        /// </summary>
        public Guid getAktuelleSaison()
        {
            DataTable dt = DsMetaDaten.Tables["hilSaison"];
            if ((dt != null) && (dt.Rows.Count > 0))
            {
                DataRow[] drs = dt.Select("Aktuell = 1");
                if (drs.Length > 0) return (Guid)drs[0]["PK_KonZertSaison"];
                else return (Guid)dt.Rows[0]["PK_KonZertSaison"];
            }
            else return Guid.Empty;
        }

        /// <summary>
        /// Wenn der KL schon vorhanden ist, dann diesen zurück geben.
        /// Wenn der KL noch nicht existiert dann einen einsatzfertigen PK zurül geben.
        /// </summary>
        /// <param name=fk_Person></param>
        /// <param name=pk_Kunde></param>
        /// <param name=pk_KonZertSaison></param>
        /// <returns></returns>
        public Guid CheckKundenLeitfadenExists(Guid fk_Person, Guid pk_Kunde, Guid pk_KonZertSaison)
        {
            // The query parameters are customer and season; a returned row means a collective
            // order already exists for them.
            DataTable dtCheck = addDsTable(_KundenLeitfadenCheck, new string[] { pk_Kunde.ToString(), pk_KonZertSaison.ToString() });
            Guid pk_KonZertSammelauftrag = Guid.Empty;
            // Without a row the key stays Guid.Empty, which is both returned to the caller and
            // stored in PK_KonZertSammelauftrag.
            if (dtCheck.Rows.Count > 0) pk_KonZertSammelauftrag = dtCheck.Rows[0].Field<Guid>("PK_KonZertSammelauftrag");
            //Wert wird aufgebaut
            DataTable dtInfo = addDsTable(_KundenLeitfadenInfo, new string[] { fk_Person.ToString(), pk_Kunde.ToString() });
            Debug.Assert((dtInfo.Rows.Count > 0));
            //hinzufügen weitere Infofelder
            dtInfo.AddColumn("FK_KontrollArt", Guid.Empty);
            dtInfo.AddColumn("KontrollArt", "---");
            // The mode starts as the stored form of KontrollModusEnum.None, converted the same way
            // the KontrollModus setter does it.
            dtInfo.AddColumn("FK_KontrollModus", (int)Kontrolle.Get_FK_KontrollModusEnum(ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None));
            dtInfo.AddColumn("KontrollModus", "---");
            dtInfo.AddColumn("FK_KonZertSaison", pk_KonZertSaison);
            dtInfo.AddColumn("FK_KonZertDienstleistung", Guid.Empty);
            dtInfo.AddColumn("PK_KonZertSammelauftrag", pk_KonZertSammelauftrag);
            dtInfo.AddColumn("FK_Kontrolle", Guid.Empty);
            dtInfo.AddColumn("AnzahlJahre", 0);
            dtInfo.AddColumn("FK_Leitfaden", Guid.Empty);

            dtInfo.AddColumn("FK_ChecklistenBerechungsart", 0);
            dtInfo.AddColumn("FK_Document", Guid.Empty);
            dtInfo.AddColumn("DocumentName", string.Empty);
            dtInfo.AddColumn("DocumentBezeichnung", string.Empty);

            dtInfo.AddColumn("FK_Vorlagen_KundenLeitfadenIntroText", Guid.Empty);
            dtInfo.AddColumn("KundenLeitfadenIntroText", string.Empty);
            dtInfo.AddColumn("IntroText", string.Empty);

            // Metadata is merged into DsDaten before the season, order key and inspection are
            // written into the info row.
            mergeMetadatenToDsDaten();
            FK_KonZertSaison = pk_KonZertSaison;
            PK_KonZertSammelauftrag = pk_KonZertSammelauftrag;
            FK_Kontrolle = Guid.Empty;
            return pk_KonZertSammelauftrag;
        }
        #endregion

        /// <summary>
        /// Loads the services for customer and season in the given mode. The mode is sent as its
        /// int value and alleKDLs as "1" or "0".
        /// </summary>
        public Guid Get_KundenLeitfadenDienstleistungen(Guid pk_Kunde, Guid pk_KonZertSaison, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum modus, bool alleKDLs)
        {
            string[] param = new string[]
            {
                pk_Kunde.ToString(), 
                pk_KonZertSaison.ToString(), 
                ((int)modus).ToString(),
                alleKDLs ? "1" : "0"
            };
            DataTable dtCheck = addDsTable(_KundenLeitfadenDienstleistungen, param);
            Guid pk_KonZertDienstleistung = Guid.Empty;
            // Only the first row becomes the selected service; with no rows, Guid.Empty is stored
            // and returned.
            if(dtCheck.Rows.Count>0)
            {
                pk_KonZertDienstleistung = dtCheck.Rows[0].Field<Guid>("PK_KonZertDienstleistung");
            }
            FK_KonZertDienstleistung = pk_KonZertDienstleistung;
            return pk_KonZertDienstleistung;
        }

        #region Prüfen, ob der Kundenleitfaden für die angegebene Kundendlstg vorhanden ist
        /// <summary>
        /// _KundenLeitfadenCheck füllen, wenn der KL vorhanden ist.
        /// </summary>
        /// <param name=pk_KonZertSammelauftrag></param>
        /// <param name=pk_KonZertDienstleistung></param>
        /// <returns></returns>
        public Guid CheckKundenLeitfadenKDLExists(Guid pk_KonZertSammelauftrag, Guid pk_KonZertDienstleistung)
        {
            ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum modus;
            Guid FK_KontrollArt;
            Guid FK_Leitfaden;


            // Rows.Find searches by the services table's primary key, so
            // Get_KundenLeitfadenDienstleistungen must have loaded that table first.
            DataRow dr = this.DtKundenLeitfadenDienstleistungen.Rows.Find(pk_KonZertDienstleistung);
            if (dr != null)
            {
                // Null cells are replaced here by 0 or string.Empty before they reach the info
                // row.
                this.AnzahlJahre = dr["AnzahlJahre"].IsNotNull() ? dr.Field<int>("AnzahlJahre") : 0;
                // The chained assignments also keep the values in locals, because the query
                // parameters below are built from the locals rather than by reading the properties
                // back.
                this.FK_KontrollArt = FK_KontrollArt = dr["FK_KontrollArt"].GuidFromValue();
                this.KontrollArt = dr["KontrollArt"].IsNotNull() ? dr.Field<string>("KontrollArt") : string.Empty;
                this.FK_Leitfaden = FK_Leitfaden = dr["PK_Leitfaden"].GuidFromValue();

                // A null mode is treated as stored value 0 before it is mapped through
                // Kontrolle.Get_KontrollModusEnum.
                int lfm = (dr["FK_KontrollModus"].IsNull()) ? 0 : (int)dr["FK_KontrollModus"];
                this.KontrollModus = modus = Kontrolle.Get_KontrollModusEnum((Kontrolle.FK_KontrollModusEnum)lfm);
                this.KontrollModusStr = dr["KontrollModus"].ToString();

                this.FK_ChecklistenBerechungsart = (ChecklisteBerechnungsArt)(dr["FK_ChecklistenBerechungsart"].IsNull() ? 0 : (int)dr["FK_ChecklistenBerechungsart"]);

                this.FK_Vorlagen_KundenLeitfadenIntroText = dr["FK_Vorlagen_KundenLeitfadenIntroText"].GuidFromValue();
                this.KundenLeitfadenIntroText = dr["KundenLeitfadenIntroText"].ToString();

                //Dokumentinfo einstellen 
                DataRow drDoc = checkKundenLeitfadenDokument(pk_KonZertDienstleistung, this.SpracheAnzeige);
                if (drDoc != null)
                {
                    this.FK_Document = drDoc["PK_Document"].GuidFromValue();
                    this.DocumentName = drDoc["DocumentName"].ToString();
                    this.DocumentBezeichnung = drDoc["DocumentBezeichnung"].ToString();
                }
                else
                {
                    this.FK_Document = Guid.Empty;
                    this.DocumentName = string.Empty;
                    this.DocumentBezeichnung = string.Empty;
                }
            }
            else
            {
                Debug.Fail("KDL not found");
                this.AnzahlJahre = 0;
                this.FK_KontrollArt = FK_KontrollArt = Guid.Empty;
                this.KontrollArt = string.Empty;
                this.FK_Leitfaden = FK_Leitfaden = Guid.Empty;
                // -1 does not go through Kontrolle's mapping and is sent as "-1" in the parameters
                // below.
                this.KontrollModus = modus = (ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum)(-1);
                this.KontrollModusStr = string.Empty;
                this.FK_ChecklistenBerechungsart = ChecklisteBerechnungsArt.None;
                this.FK_Document = Guid.Empty;
                this.DocumentName = string.Empty;
                this.DocumentBezeichnung = string.Empty;
                this.FK_Vorlagen_KundenLeitfadenIntroText = Guid.Empty;
                this.KundenLeitfadenIntroText = string.Empty;
            }

            // The parameter order is collective order, service, mode as int, inspection type,
            // guide.
            string[] param = new string[]
                {
                    pk_KonZertSammelauftrag.ToString(), pk_KonZertDienstleistung.ToString(),
                    ((int)modus).ToString(),
                    FK_KontrollArt.ToString(),
                    FK_Leitfaden.ToString()
                };

            // The first row of the result gives PK_Kontrolle, which is stored as FK_Kontrolle and
            // returned. An empty result gives Guid.Empty.
            DataTable dtCheck = addDsTable("KundenLeitfadenKontrolleLeitfadenUpdate", param);
            Guid pk_KonZertDLZuSPOrder = Guid.Empty;
            if (dtCheck.Rows.Count > 0)
            {
                this.FK_Kontrolle = pk_KonZertDLZuSPOrder = dtCheck.Rows[0].Field<Guid>("PK_Kontrolle");
            }
            else
            {
                this.FK_Kontrolle = pk_KonZertDLZuSPOrder = Guid.Empty;
            }
            return pk_KonZertDLZuSPOrder;
        }

        /// <summary>
        /// Returns the report row for a service in one language. It tries SpracheParam first, then
        /// SpracheDoc, then "EN-GB" in either column, and returns null if none fits. Example: for
        /// "DE-DE", when only a row with SpracheDoc "DE-DE" exists, the second step finds it.
        /// </summary>
        private DataRow checkKundenLeitfadenDokument(Guid fk_KonZertDienstleistung, string sprache)
        {
            DataTable dt = DtKundenLeitfadenReports;
            // Reports are fetched for a service only when none are cached for it, so repeated
            // calls for the same service reuse the loaded rows.
            if ((dt == null) || (dt.Select(string.Format("FK_KonzertDienstleistung = '{0}'", fk_KonZertDienstleistung)).Length == 0))
            {
                dt = addDsTable(_KundenLeitfadenReports, _KundenLeitfadenReports, true, true, new string[] { fk_KonZertDienstleistung.ToString() });
            }
            DataRow[] drs;
            DataRow drEx = null;
            drs = dt.Select(string.Format("FK_KonzertDienstleistung = '{0}' and SpracheParam = '{1}'", fk_KonZertDienstleistung, sprache));
            // When several rows match a step, the first one wins.
            if (drs.Length > 0) drEx = drs[0];
            //anderen Dok suchen wenn nicht vorhanden
            if (drEx == null)
            {
                drs = dt.Select(string.Format("FK_KonzertDienstleistung = '{0}' and SpracheDoc = '{1}'", fk_KonZertDienstleistung, sprache));
                if (drs.Length > 0) drEx = drs[0];
            }
            //Englisch suchen wenn nicht vorhanden
            if (drEx == null)
            {
                drs = dt.Select(string.Format("FK_KonzertDienstleistung = '{0}' and (SpracheParam = '{1}' or SpracheDoc = '{1}')", fk_KonZertDienstleistung, "EN-GB"));
                if (drs.Length > 0) drEx = drs[0];
            }

            return drEx;
        }
        #endregion
        #region IDataLib Member

        public void Update()
        {
        }

        #endregion


    }
}
