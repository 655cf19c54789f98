/*
 * Loads, edits and saves the entry page of a collective control order: one Einstiegsseite row plus
 * its accompanying-person, audit-accompaniment and control-time tables, all keyed by the order's
 * Guid. GetDaten(Guid) fills DsDaten, sets column defaults for new child rows, merges the metadata
 * and then remembers the current FK_Kontrollor. Update compares the row against that remembered
 * value, moves year-one dates to 1900 and writes four tables in one transaction. clone and
 * cloneBackAgain hand three tables and three fields between two instances, and copyFromSammel
 * pushes shared header values from a collective page into a detail page. Most members read
 * Rows[0], so they need a loaded entry row.
 */
using System;
using System.Linq;
using System.Data;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.Shared.Kontrolle;

namespace Midetec.eCLib
{   
    public class Einstiegsseite : eCDataLib, IDataLib, IKontrolleSammelkontrolle
    {

        /// <summary>
        /// These names are used as keys into DsDaten and as the names passed to addDsTable and
        /// getDataAccessObject.
        /// </summary>
        public const string _Einstiegsseite = "Einstiegsseite";
        public const string _KontrollbegleitungZuEinstiegsseite = "KontrollbegleitungZuEinstiegsseite";
        public const string _AuditbegleitungZuEinstiegsseite = "AuditbegleitungZuEinstiegsseite";
        public const string _KontrollZeitZuEinstiegsSeite = "KontrollZeitZuEinstiegsSeite";
        public const string _AuditplanAuditbegleitungPersonen = "AuditplanAuditbegleitungPersonen";
        public const string _AuditbegleitungPersonen = "AuditbegleitungPersonen";

        /// <summary>
        /// Kontrollor key as last loaded or accepted; CheckEinstiegsSeiteKontrollor compares the
        /// current row against it to tell whether the user changed it.
        /// </summary>
        private string fk_Kontrollor = string.Empty;

        /// <summary>
        /// Instance stored by clone; cloneBackAgain does nothing while it is null.
        /// </summary>
        private Einstiegsseite klon = null;
        /// <summary>
        /// Only these three tables take part in clone and cloneBackAgain; the control-time and
        /// audit-plan tables are left out.
        /// </summary>
        private static readonly string[] cloneTables = new string[] { _Einstiegsseite, _KontrollbegleitungZuEinstiegsseite, _AuditbegleitungZuEinstiegsseite };

        /// <summary>
        /// When true, copyFromSammel leaves this page's values as they are.
        /// </summary>
        private bool _isDetailProtected = false;

        #region constructors

        public Einstiegsseite()
            : base()
        {
        }

        #endregion constructors

        #region StaticDatasets

        /// <summary>
        /// Static, so one metadata set is shared by every Einstiegsseite instance and replaced each
        /// time GetMetaDaten runs.
        /// </summary>
        private static DataSet _dsMeta;
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #endregion StaticDatasets

        #region GetMetaDaten

        public override void GetMetaDaten()
        {
            // A fresh DataSet replaces the shared one, so tables from an earlier call are dropped
            // rather than added twice.
            DsMeta = new DataSet();

            DataSet dsMeta = DsMeta;

            DataTable dt = null;

            IDataAccessLayerBase.IDataAccessObject dalOrgVersion = getDataAccessObject("OrganisationVersion");
            dt = dalOrgVersion.GetDaten();
            dsMeta.Tables.Add(dt);

            #region Hilfsdaten


            // The three lookup tables are requested with StDeletedRow.Show.
            dsMeta.Tables.Add(GetHilfsDaten("Kontrollbegleitung", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("Auditbegleitung", StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDaten("WitterungHerden", StDeletedRow.Show));

            // If a table named EinsBisSieben is already present, the generated one is not added
            // again.
            if (dsMeta.Tables.Contains("EinsBisSieben"))
                return;

            dt = new DataTable("EinsBisSieben");
            dt.Columns.Add(new DataColumn("PK", typeof(int)));
            dt.Columns.Add(new DataColumn("Bez", typeof(string)));

            // Builds seven rows whose key and text match: (1, "1") through (7, "7").
            for (int i = 1; i <= 7; i++)
                dt.Rows.Add(i, i.ToString());

            dsMeta.Tables.Add(dt);

            #endregion Hilfsdaten
        }

        #endregion GetMetaDaten

        #region Properties

        /// <summary>
        /// Each property indexes DsDaten by name and yields null until GetDaten has added that
        /// table.
        /// </summary>
        public DataTable DtEinstiegsseite { get { return DsDaten.Tables[_Einstiegsseite]; } }
        public DataTable DtKontrollbegleitungZuEinstiegsseite { get { return DsDaten.Tables[_KontrollbegleitungZuEinstiegsseite]; } }
        public DataTable DtAuditbegleitungZuEinstiegsseite { get { return DsDaten.Tables[_AuditbegleitungZuEinstiegsseite]; } }
        public DataTable DtKontrollZeitZuEinstiegsSeite { get { return DsDaten.Tables[_KontrollZeitZuEinstiegsSeite]; } }
        public DataTable DtAuditplanAuditbegleitungPersonen { get { return DsDaten.Tables[_AuditplanAuditbegleitungPersonen]; } }

        #endregion Properties

        #region GetDaten

        /// <summary>
        /// The string-array interface overload has an empty body; loading goes through
        /// GetDaten(Guid).
        /// </summary>
        void IDataLib.GetDaten(string[] param)
        {
        }

        public void GetDaten(Guid pk_KZA)
        {
            // Stored first because refreshAuditbegleitung and copyMembers reuse this key.
            PK_KonZertSammelAuftrag = pk_KZA;

            DataSet dsTemp = new DataSet();
            DataTable dt = addDsTable(_Einstiegsseite, new string[] { pk_KZA.ToString() });

            #region Kontrollbegleitung
            DataTable dtKonBeg = addDsTable(_KontrollbegleitungZuEinstiegsseite, new string[] { pk_KZA.ToString() });
            // New child rows inherit the order's key without the caller setting it.
            dtKonBeg.Columns["FK_Konzertsammelauftrag"].DefaultValue = pk_KZA;
            #endregion Kontrollbegleitung
            #region Auditbegleitung
            DataTable dtAudBeg = addDsTable(_AuditbegleitungZuEinstiegsseite, new string[] { pk_KZA.ToString() });
            dtAudBeg.Columns["FK_Konzertsammelauftrag"].DefaultValue = pk_KZA;
            // New audit accompaniment rows start with AllowEdit 1.
            dtAudBeg.Columns["AllowEdit"].DefaultValue = 1;

            #endregion Auditbegleitung

            #region KontrollZeitZuEinstiegsSeite

            DataTable dtKZ = addDsTable(_KontrollZeitZuEinstiegsSeite, new string[] { pk_KZA.ToString() });
            dtKZ.Columns["FK_Konzertsammelauftrag"].DefaultValue = pk_KZA;
            // DateTime.Today is evaluated once here, so rows added after midnight still default to
            // the day of loading.
            dtKZ.Columns["Datum"].DefaultValue = DateTime.Today;
            dtKZ.Columns["ZeitVon"].DefaultValue = DateTime.Today;
            dtKZ.Columns["ZeitBis"].DefaultValue = DateTime.Today;
            // Duration columns start at zero rather than null.
            dtKZ.Columns["Dauer"].DefaultValue = 0;
            dtKZ.Columns["Stunden"].DefaultValue = 0;
            dtKZ.Columns["Minuten"].DefaultValue = 0;

            #endregion KontrollZeitZuEinstiegsSeite

            #region AuditplanAuditbegleitungPersonen der SammelKZA
            // Reads through the AuditbegleitungPersonen access object but names the result
            // AuditplanAuditbegleitungPersonen; a copy of that table is then passed to addDsTable
            // too.
            DataTable dtAuditPlanAuditbegleitungPersonen = addDsTable(_AuditbegleitungPersonen, _AuditplanAuditbegleitungPersonen, false, new string[] { pk_KZA.ToString() });
            addDsTable(dtAuditPlanAuditbegleitungPersonen.Copy());
            #endregion AuditplanAuditbegleitungPersonen der SammelKZA

            #region mergeMetadatatenToDSDaten

            // setOrigKontrollor runs after loading so the remembered Kontrollor is the one just
            // read, not one from an earlier order.
            mergeMetadatenToDsDaten();

            //fk_Kontrollor Wert aus der Sammelkontrolle merken, um bei Speichervorgangen checken zu können, ob der User sich geändert hat
            setOrigKontrollor();

            #endregion mergeMetadatatenToDSDaten
        }

        public DataTable GetHistoricDataAuditplan(Guid Pk_Auditplan)
        {
            // Loads control times for an audit plan into its own table,
            // AuditplanKontrollZeitZuEinstiegsSeite, leaving the order's control-time table
            // untouched.
            return addDsTable("AuditplanKontrollZeitZuEinstiegsSeite", _KontrollZeitZuEinstiegsSeite, false, new string[] { Pk_Auditplan.ToString() });
        }

        public DataTable GetCommentDaten(Guid pk_kza)
        {
            // Reloads the Einstiegsseite table for the given order through the same addDsTable
            // path as GetDaten and returns it.
            DataTable dtEinstiegsseite = addDsTable(_Einstiegsseite, new string[] { pk_kza.ToString() });
            return dtEinstiegsseite;
        }

        public void refreshAuditbegleitung()
        {
            // Reloads only the audit accompaniment table using the key kept by the last GetDaten;
            // before any GetDaten that key is Guid.Empty.
            addDsTable(_AuditbegleitungZuEinstiegsseite, new string[] { PK_KonZertSammelAuftrag.ToString() });
        }

        #endregion GetDaten

        #region CreateSammelRow

        /// <summary>
        /// Erstellt eine Datarow, die im Falle des Einzel-KZA aufgrund der Asyncronität der Eagent-Datenbank bei der ersten Erfassung fehlt.
        /// </summary>
        /// <param name="pk_Dummy"></param>
        public void CreateSammelRow(Guid pk_Dummy)
        {
            // The Einstiegsseite table must already be in DsDaten, so GetDaten has to run first.
            DataTable dt = DsDaten.Tables[_Einstiegsseite];
            DataRow dr = dt.NewRow();

            dr["PK_Einstiegsseite"] = pk_Dummy;
            // Today carries time 00:00, so both the date and time columns start at midnight of the
            // current day.
            var now = DateTime.Today;

            dr["KontrolldatumVon"] = now;
            dr["KontrolleVonZeit"] = now;
            dr["KontrolldatumBis"] = now;
            dr["KontrolleBisZeit"] = now;
            // Fixed starting values: Witterung 4, Temperatur 15, Kontrollkosten 0.
            dr["Witterung"] = 4;
            dr["Temperatur"] = 15;
            dr["Kontrollkosten"] = 0;

            // The setting falls back to "false"; after trimming, Convert.ToBoolean accepts only
            // "true" or "false" in any case and throws FormatException for other text.
            dr["KontrolleAngemeldet"] = Convert.ToBoolean(LoadEinstellung("KontrolleAngemeldet", "false").Trim());
            
            dt.Rows.Add(dr);
            // AcceptChanges marks every row in the table Unchanged, so the new row counts as
            // loaded data rather than a pending insert, and Update's date fix skips it until it is
            // edited.
            dt.AcceptChanges();
        }

        #endregion CreateSammelRow

        #region Update

        public void Update()
        {
            // get dal objects
            IDataAccessLayerBase.IDataAccessObject dalEinstiegsseite = getDataAccessObject(_Einstiegsseite, true);
            // All four access objects are created before the try block, so a failure here happens
            // before any transaction is opened.
            IDataAccessLayerBase.IDataAccessObject dalKONBegleitung = getDataAccessObject(_KontrollbegleitungZuEinstiegsseite, true);
            IDataAccessLayerBase.IDataAccessObject dalAUDBegleitung = getDataAccessObject(_AuditbegleitungZuEinstiegsseite, true);
            IDataAccessLayerBase.IDataAccessObject dalKontrollZeitZuEinstiegsSeite = getDataAccessObject(_KontrollZeitZuEinstiegsSeite, true);

            // update datasets
            try
            {
                // The date fix looks only at the first row and only when that row is added or
                // modified.
                if (DtEinstiegsseite.Rows.Count > 0)
                {
                    if (DtEinstiegsseite.Rows[0].RowState != DataRowState.Unchanged)
                    {
                        // Kann man in einer DataTable das Datum ohne Zeit auswählen? Da es sich hierbei um eine generische Einstellung handelt, 
                        // habe ich den Tabellen und Spaltennamen hardkodiert. 
                        DateTime? KontrollDatumVon = DtEinstiegsseite.Rows[0].FieldNullable<DateTime>("KontrollDatumVon");
                        DateTime? KontrolleVonZeit = DtEinstiegsseite.Rows[0].FieldNullable<DateTime>("KontrolleVonZeit");
                        DateTime? KontrollDatumBis = DtEinstiegsseite.Rows[0].FieldNullable<DateTime>("KontrollDatumBis");
                        DateTime? KontrolleBisZeit = DtEinstiegsseite.Rows[0].FieldNullable<DateTime>("KontrolleBisZeit");
                        // A value whose date part is 0001-01-01 is shifted by 1899 years, keeping
                        // its time: 0001-01-01 08:30 becomes 1900-01-01 08:30.
                        DateTime YearOne = new DateTime(1, 1, 1);
                        if (KontrollDatumVon.HasValue && KontrollDatumVon.Value.Date == YearOne)
                        {
                            KontrollDatumVon = KontrollDatumVon.Value.AddYears(1899);
                            // Written back into the row so the shifted value is the one
                            // dalEinstiegsseite.Update sends.
                            DtEinstiegsseite.Rows[0]["KontrollDatumVon"] = KontrollDatumVon;
                        }
                        if (KontrolleVonZeit.HasValue && KontrolleVonZeit.Value.Date == YearOne)
                        {
                            KontrolleVonZeit = KontrolleVonZeit.Value.AddYears(1899);
                            DtEinstiegsseite.Rows[0]["KontrolleVonZeit"] = KontrolleVonZeit;
                        }
                        if (KontrollDatumBis.HasValue && KontrollDatumBis.Value.Date == YearOne)
                        {
                            KontrollDatumBis = KontrollDatumBis.Value.AddYears(1899);
                            DtEinstiegsseite.Rows[0]["KontrollDatumBis"] = KontrollDatumBis;
                        }
                        if (KontrolleBisZeit.HasValue && KontrolleBisZeit.Value.Date == YearOne)
                        {
                            KontrolleBisZeit = KontrolleBisZeit.Value.AddYears(1899);
                            DtEinstiegsseite.Rows[0]["KontrolleBisZeit"] = KontrolleBisZeit;
                        }
                    }
                }

                // Runs before the transaction and reads Rows[0], so an empty Einstiegsseite table
                // throws here; it may rewrite FK_Kontrollor before the row is saved.
                CheckEinstiegsSeiteKontrollor();

                // begin transaction
                BeginnTran();

                // The four tables are written in this order within one transaction, so a failure
                // in any of them rolls back the others.
                dalEinstiegsseite.Update(DtEinstiegsseite);
                dalKONBegleitung.Update(DtKontrollbegleitungZuEinstiegsseite);
                dalAUDBegleitung.Update(DtAuditbegleitungZuEinstiegsseite);
                dalKontrollZeitZuEinstiegsSeite.Update(DtKontrollZeitZuEinstiegsSeite);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                // throw; rethrows the original exception with its stack trace after the rollback.
                throw;
            }
        }

        #endregion Update

        /// <summary>
        /// Set only by GetDaten and copyMembers; Guid.Empty until then.
        /// </summary>
        public Guid PK_KonZertSammelAuftrag { get; private set; }

        public Guid PK_Einstiegsseite
        {
            // Reads PK_Einstiegsseite from row 0, passing Guid.Empty as the fallback value.
            get { return DtEinstiegsseite.FieldWithCheck<Guid>("PK_Einstiegsseite", 0, new Guid()); }
        }

        public bool isDetailProtected
        {
            get { return this._isDetailProtected; }
            set { this._isDetailProtected = value; }
        }

        /// <summary>
        /// Subklasse mit den Reset-relevanten Eigenschaften anlegen
        /// </summary>
        /// <param name="clone"></param>
        /// <returns></returns>
        public Einstiegsseite clone(Einstiegsseite clone)
        {
            //allgemeine Membervariablen kopieren
            copyMembers(clone, this);
            //Tabellen kopieren
            //Dabei wird in src der DataState der Tabellen nicht verändert.
            Kontrolle.CopyDataSet(clone.DsDaten, DsDaten, true, cloneTables);
            // Keeps the argument so cloneBackAgain can use it later; the method returns this.
            klon = clone;

            return this;
        }
        /// <summary>
        /// Restauration des geklonten Objektes
        /// </summary>
        public void cloneBackAgain()
        {
            if (this.klon != null)
            {
                // Copies the three fields from this instance to the stored one and passes both
                // DataSets to CopyDataSet with the flag false, limited to cloneTables.
                copyMembers(this, klon);
                Kontrolle.CopyDataSet(DsDaten, klon.DsDaten, false, cloneTables);
            }
        }

        /// <summary>
        /// Attribute kopieren
        /// </summary>
        /// <param name="src"></param>
        /// <param name="dest"></param>
        private static void copyMembers(Einstiegsseite src, Einstiegsseite dest)
        {
            // Copies the three fields from src to dest, reading src's flag through its property.
            dest._isDetailProtected = src.isDetailProtected;
            dest.fk_Kontrollor = src.fk_Kontrollor;
            dest.PK_KonZertSammelAuftrag = src.PK_KonZertSammelAuftrag;
        }
        /// <summary>
        /// Hier können die relevanten Übergreifenden Daten aus der Collective vor dem Update
        /// noch übertragen werden ins Detail.
        /// </summary>
        /// <param name="sammelEinstiegsseite"></param>
        public void copyFromSammel(Einstiegsseite sammelEinstiegsseite)
        {
            // A protected detail keeps its own header values.
            if (_isDetailProtected) return;

            DataTable dt = sammelEinstiegsseite.DtEinstiegsseite;
            // Both pages need a first row; only row 0 is copied.
            DataRow srcDr = dt.Rows[0];
            DataRow destDr = DtEinstiegsseite.Rows[0];
            // Fifteen header columns are transferred; every other column, FK_Kontrollor included,
            // keeps the detail's value.
            String[] transferColumns = new String[] {
                "Witterung", "Temperatur", "KontrolldatumVon", "KontrolleVonZeit", "KontrolldatumBis", "KontrolleBisZeit",
                "KontrolleAngemeldet", "KontrolleUnmoeglich", "KontrolleUnmoeglichGrund", "Anmerkungen",
                "Empfehlungen", "UeberDok", "Vorbereitung", "Frei1",
                "KontrollKosten"
                };

            // Assigns only where the values differ, so matching columns, including two DBNull
            // values, are not written again.
            foreach(String colName in transferColumns)
                if (!destDr[colName].Equals(srcDr[colName]))
                    destDr[colName] = srcDr[colName];
        }

        /// <summary>
        /// Original fk_Kontrollor merken
        /// Diese wird beim Update benötigt, um zu checken, ob der User geändert wurde
        /// </summary>
        public void setOrigKontrollor()
        {
            DataTable dt = DtEinstiegsseite;
            // With no row the remembered value keeps its previous content, an empty string on a
            // new instance.
            if (dt.Rows.Count > 0)
                fk_Kontrollor = dt.Rows[0]["FK_Kontrollor"].ToString();
        }
        /// <summary>
        /// Kontrollor in der Einstiegsseite ggf. ändern
        /// Es muss überprüft werden ob der Kontrollor_Person ein KZA vom anderen Mandanten ist.
        /// </summary>
        public void CheckEinstiegsSeiteKontrollor()
        {
            DataTable dt = DtEinstiegsseite;

            // Reads row 0 without a count check, so the table must hold a row.
            String fk_Kontrollor  = dt.Rows[0]["FK_Kontrollor"].ToString();

            //Check auf gleichheit erfolgt IGNORECASE
            if (this.fk_Kontrollor.ToLower() != fk_Kontrollor.ToLower())
            {
                // Reached only when the keys differ ignoring case; the entered person key is
                // mapped to a Kontrollor key through GetPK_Kontrollor.
                String[] FK_Kontrollor = GetPK_Kontrollor(fk_Kontrollor);
                // If no Kontrollor is found the row keeps the entered value; otherwise the row and
                // the remembered value both take the found key, so the next check sees no change.
                if (FK_Kontrollor[0] != LeerGuid)
                    dt.Rows[0]["FK_Kontrollor"] = this.fk_Kontrollor = FK_Kontrollor[0];                    
            }
        }
        /// <summary>
        /// Eine KontrollsammelauftragsPK holen
        /// der Eagent KZA mit der PersonenPK muss im richtigen Mandanten sein;
        /// </summary>
        /// <param name="FK_Person">String PK Sachbearbeiter</param>
        /// <returns>String[0] PK KZA; String[1] Name KZA</returns>
        public String[] GetPK_Kontrollor(String FK_Person)
        {
            #region GetPK_Kontrollor
            DataTable dt = new DataTable();
            // Result is a two-element array of strings: key at index 0, name at index 1.
            String[] pks = new String[2] { Guid.Empty.ToString(), "" };
            IDataAccessLayerBase.IDataAccessObject dalGetKontrollor = getDataAccessObject("Get_KontrollorZuPerson");
            // The access object gets this instance's language and user before the query.
            dalGetKontrollor.Sprache = Sprache;
            dalGetKontrollor.User = this.User;
            dt = dalGetKontrollor.GetDaten(new String[] { FK_Person });
            // With no match the key becomes LeerGuid and the name stays empty, which
            // CheckEinstiegsSeiteKontrollor treats as not found.
            if (dt.Rows.Count > 0)
            {
                // The first two columns of the first result row are taken by position.
                pks[0] = Convert.ToString(dt.Rows[0][0]);
                pks[1] = Convert.ToString(dt.Rows[0][1]);
            }
            else
                pks[0] = LeerGuid;
            return pks;
            #endregion GetPK_Kontrollor
        }

        /// <summary>
        /// Prüft anhand der aktuellen Daten in der Einstiegsseite, ob die Dauer der Kontrolle 
        /// nach der Änderungsvereinbarung berechnet werden muss.
        /// </summary>
        /// <returns>True, wenn Kontrolle über 1 Tag geht, sonst False</returns>
        public bool checkDuration()
        {
            DataTable dtEinstiegsseite = DtEinstiegsseite;
            DataRow dr = dtEinstiegsseite.Rows[0];
            Boolean isDiffDay = false;
            // The cast throws if UseKontrollZeitZuEinstiegsSeite is DBNull; when the flag is set
            // the result is true whatever the dates are.
            if ((bool)dr["UseKontrollZeitZuEinstiegsSeite"])
            {
                //Einstringtaste ist gesetzt, isDiffDay wird auf true gesetzt.
                isDiffDay = true;
            }
            else
            {
                //wenn die Einstrtingtaste nicht gesetzt ist, wird geprüft, ob das von Datum nicht gleich dem Bis Datum ist.
                DateTime? dtKontrolldatumVon = dr.FieldNullable<DateTime>("KontrolldatumVon");
                DateTime? dtKontrolldatumBis = dr.FieldNullable<DateTime>("KontrolldatumBis");

                // Full DateTime values are compared: 2 March 00:00 to 3 March 00:00 gives true,
                // equal values give false, and a missing date on either side gives false.
                isDiffDay = (
                     dtKontrolldatumVon.HasValue
                  && dtKontrolldatumBis.HasValue
                  && dtKontrolldatumVon.Value != dtKontrolldatumBis.Value
                    );
            }
            return isDiffDay;
        }

        public BL_KontrollZeitZuEinstiegsSeite.CalulationResult checkTimeDuration(DateTime? datumVon, DateTime? datumBis, DateTime? dtVon, DateTime? dtBis)
        {             
            DataTable dtEinstiegsseite = DtEinstiegsseite;
            DataRow dr = dtEinstiegsseite.Rows[0];
            // Passes the four values, the row's UseKontrollZeitZuEinstiegsSeite flag and the
            // control-time table to BL_KontrollZeitZuEinstiegsSeite.CheckTimeDuration and returns
            // its result.
            return BL_KontrollZeitZuEinstiegsSeite.CheckTimeDuration(datumVon, datumBis, dtVon, dtBis, (bool)dr["UseKontrollZeitZuEinstiegsSeite"], DtKontrollZeitZuEinstiegsSeite);
        }



    }
}
