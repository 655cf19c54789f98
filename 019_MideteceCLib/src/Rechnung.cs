/*
 * Invoice data layer. It loads lookup tables into a meta DataSet and loads invoice, overview,
 * journal, contact and document tables into the instance's data sets. It saves changes through
 * named data access objects between BeginnTran and CommitTran, rolling back and rethrowing on
 * failure. The main creation path is rechnungErstellenKontoZubuchen: it resets DsDaten and reloads
 * the invoice table through GetDaten. It then fills a new row from a template row, a person row,
 * the person's address and contacts, saves it, optionally updates its payment status, and lets a
 * RechnungsPosition instance book open account positions before UpdateSummen stamps and resaves
 * the row. Settings read in GetMetaDaten go into static fields shared by every instance, and
 * several methods assume the Rechnung table is already loaded.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;

namespace Midetec.eCLib
{
    public class Rechnung : eCDataLib, IDataLib
    {
        public const string STR_Rechnung = "Rechnung";
        public const string RechnungJournal = "RechnungJournal";

        /// <summary>
        /// Backing store for the _DsMeta override. It is static, so every Rechnung instance reads
        /// and replaces the same meta DataSet, and GetMetaDaten on one instance changes what the
        /// others see.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Mandant key passed as a string to the RechnungPerson and DocumentVorlagen queries. It
        /// stays -1 when the constructor is called without an argument.
        /// </summary>
        private int fk_mandant;
        /// <summary>
        /// These static flags start false and are set to true by GetMetaDaten only when the
        /// matching setting reads "true" in any casing. A later load that reads something else or
        /// null leaves an earlier true in place.
        /// </summary>
        private static bool _rechnungAbschliessenOhneArtikel = false;
        private static bool _addZuHanden = false;
        /// <summary>
        /// Raw value of the RechnungsEntsperrMode setting. Unlike the two flags, it is overwritten
        /// on every GetMetaDaten call, including with null.
        /// </summary>
        private static string _entsperrMode = null;

        /// <summary>
        /// die vom letzten Ansprechpartner-Abruf zurückkehrenden Daten
        /// </summary>
        public DataTable DtReAnsprechpartner { get; private set; }

        #region Properties

        /// <summary>
        /// Returns null until GetDaten, Init or rechnungErstellenKontoZubuchen has loaded the
        /// table, because the string indexer of DataTableCollection returns null for a missing
        /// name.
        /// </summary>
        public DataTable DtRechnung
        {
            get
            {
                return DsDaten.Tables[STR_Rechnung];
            }
        }
        /// <summary>
        /// gibt an, ob Fakturierung ohne Artikel zugelässig ist
        /// </summary>
        public bool RechnungAbschliessenOhneArtikel => _rechnungAbschliessenOhneArtikel;

        public bool AddZuHanden => _addZuHanden;

        public string EntSperrMode => _entsperrMode;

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
        #endregion

        #region Constructor
        public Rechnung(int FK_Mandant = -1)
        {
            fk_mandant = FK_Mandant;
        }
        #endregion

        #region FillDataset Methods
        /// <summary>
        /// Metadaten laden
        /// </summary>
        public override void GetMetaDaten()
        {
            // DsMeta initialisieren
            DsMeta = new DataSet();
            // Each table needs a distinct name in this set, because Tables.Add throws
            // DuplicateNameException on a repeated name. That is why the query results below are
            // renamed before they are added.
            var ds = DsMeta;

            // Status
            ds.Tables.Add(GetHilfsDaten("StatiRechnung", StDeletedRow.Show));
            ds.Tables.Add(GetNrKreisDaten());
            ds.Tables.Add(GetHilfsDaten("AdressArt", StDeletedRow.Show));
            ds.Tables.Add(GetSprache(new object[] { "Sprache" }));
            ds.Tables.Add(GetHilfsDaten("PaymentStatus", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("InvoiceDepartmentCode", StDeletedRow.Show));

            IDataAccessLayerBase.IDataAccessObject kostenStelle = getDataAccessObject("KostenStelleRP");
            // The query gets a one-element array whose only entry is null, the same argument used
            // for Zahlungskondition below.
            var dtKosten = kostenStelle.GetDaten(new string[1]);
            dtKosten.TableName = "hilKostenStelle";
            ds.Tables.Add(dtKosten);

            // Einstellungen
            string load = LoadEinstellung("RechnungAbschliessenOhneArtikel");
            // ToLower makes the match case-insensitive, so "True" and "TRUE" also enable the flag.
            // A null setting skips the check.
            if (load != null && load.ToLower() == "true") _rechnungAbschliessenOhneArtikel = true;
            //Zuhanden
            string ld0 = LoadEinstellung("AddZuHanden");
            if (ld0 != null && ld0.ToLower() == "true") _addZuHanden = true;
            // SperrMode
            _entsperrMode = LoadEinstellung("RechnungsEntsperrMode");

            // The payment-condition table is renamed to hilZahlungskondition and gets the extra
            // InsertRowForNothingSelected row before it joins the meta set. The report variants
            // below get the same treatment.
            var dt = FillDatenTable("Zahlungskondition", new string[1]);
            dt.TableName = "hilZahlungskondition";
            InsertRowForNothingSelected(dt);
            ds.Tables.Add(dt);

            //Suchreportvorlagen
            var dtReport = GetReportDocumentVarianten(350); //Rechnung

            InsertRowForNothingSelected(dtReport);
            dtReport.TableName = "hilReportDocumentVorlagenSuche";
            ds.Tables.Add(dtReport);
        }

        /// <summary>
        /// Sets the caller's language and user on the data access object before querying with an
        /// empty parameter array, then names the result hilNrKreis for the meta set.
        /// </summary>
        private DataTable GetNrKreisDaten()
        {
            DataTable dtNrKreise;
            IDataAccessLayerBase.IDataAccessObject daNrKreise = getDataAccessObject("Get_AlleNrKreis");
            daNrKreise.Sprache = Sprache;
            daNrKreise.User = User;
            dtNrKreise = daNrKreise.GetDaten(new string[0]);
            dtNrKreise.TableName = "hilNrKreis";
            return dtNrKreise;
        }

        /// <summary>
        /// Queries the person for this instance's mandant. rechnungErstellenKontoZubuchen only uses
        /// the result when exactly one row comes back.
        /// </summary>
        public DataTable GetDatenPerson(Guid pk_person)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("RechnungPerson");

            return da.GetDaten(pk_person.ToString(), fk_mandant.ToString());
        }

        /// <summary>
        /// Loads the document templates first, then the invoice table for the given parameters into
        /// DsDaten. The column defaults set afterwards apply to rows created later with NewRow,
        /// such as the one built in rechnungErstellenKontoZubuchen.
        /// </summary>
        public void GetDaten(string[] param)
        {
            LoadhilDocumentVorlagen();
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(STR_Rechnung);
            var dt = addDsTable(da.GetDaten(param));
            // new Guid throws FormatException if User is not a Guid string, so loading fails
            // before any row is created.
            dt.Columns["FK_User"].DefaultValue = new Guid(User);//kein Trigger zu FK_User vorhanden
            dt.Columns["FK_InvoiceDepartmentCode"].DefaultValue = 0;//kein Trigger zu FK_InvoiceDepartmentCode vorhanden
        }

        /// <summary>
        /// The clear before the merge matters: Merge adds rows to an existing table, so without it
        /// each reload would keep the previous template rows next to the new ones, except where
        /// equal primary keys merge them.
        /// </summary>
        private DataTable LoadhilDocumentVorlagen()
        {
            if (DsDaten.Tables.Contains("hilDocumentVorlagen"))
                DsDaten.Tables["hilDocumentVorlagen"].Clear();

            // The value 350 and the mandant key select the templates. The rename makes the merge
            // land in hilDocumentVorlagen rather than in a table under the query's own name.
            var dt = FillDatenTable("DocumentVorlagen", "350", fk_mandant.ToString());
            dt.TableName = "hilDocumentVorlagen";
            InsertRowForNothingSelected(dt);
            DsDaten.Merge(dt);
            return DsDaten.Tables["hilDocumentVorlagen"];
        }

        /// <summary>
        /// Replaces DtReAnsprechpartner on every call, so the property holds the result for the
        /// last person and language asked for. rechnungErstellenKontoZubuchen filters it right
        /// after calling this.
        /// </summary>
        public void GetAnsprechpartner(Guid fk_person, string spracheRechnung)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ReAnsprechpartner");

            DtReAnsprechpartner = da.GetDaten(fk_person.ToString(), spracheRechnung);
        }

        /// <summary>
        /// Clear empties the rows of every table in DsDaten but keeps the tables themselves.
        /// </summary>
        public void GetDatenUebersicht(Guid fk_Person, string fk_Status, string showInWeb, int fk_Mandant)
        {
            DsDaten.Clear();

            // hole Rechnungsübersicht
            DataTable dtUeb = addDsTable("RechnungsUebersicht", "Rechnungen", true,
                fk_Person.ToString(), fk_Status, showInWeb, fk_Mandant.ToString());

            // Only the first overview row's journal is loaded. An empty overview passes Guid.Empty
            // instead of a real key.
            if (dtUeb.Rows.Count > 0)
                reloadJournal(Convert.ToString(dtUeb.Rows[0]["PK_Rechnung"]));
            else
                reloadJournal(Guid.Empty.ToString()); // mach leeres Journal

            // Hole die Anzahl offener und geschlossener Rechnungen
            DataTable dtGoodStan = addDsTable("RechnungGoodStanding", fk_Person.ToString());

            // Only the web app gets the extra CSS column.
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp == true)
            {
                // für das Styling - aber nur für WebApp
                dtGoodStan.Columns.Add(new DataColumn("CssPostFix_bezeichnung", typeof(string)));
                // int.Equals(object) is true only for a boxed int equal to 3051764. DBNull or a
                // value of another numeric type in FK_ST therefore gives "positive".
                foreach (DataRow dr in dtGoodStan.Rows)
                    dr["CssPostFix_bezeichnung"] = (3051764.Equals(dr["FK_ST"])) ? "negative" : "positive";
                // AcceptChanges clears the Modified state the loop created, so the styling values
                // are not treated as pending changes.
                dtGoodStan.AcceptChanges();
            }
        }

        public void reloadJournal(string pk_Rechnung)
        {
            addDsTable(RechnungJournal, pk_Rechnung);
        }

        #endregion

        #region Update Methods

        /// <summary>
        /// Aktualisiert die Zahlungstatus der Rechnung von einer eigenständigen Übersicht
        /// </summary>
        public void UpdateUebersicht()
        {
            // Sends the Rechnungen table that GetDatenUebersicht loaded, with any payment-status
            // edits made to it.
            updatePaymentStatus(DsDaten.Tables["Rechnungen"]);
        }
        /// <summary>
        /// Sends the given table through the RechnungPaymentStatus object in one transaction. On
        /// any exception it rolls back and rethrows the original exception with its stack intact.
        /// Update, CreateRechnungFromTemplate, UpdateSummen and AttachPostausgangZuRechnung use the
        /// same pattern.
        /// </summary>
        public void updatePaymentStatus(DataTable dt)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("RechnungPaymentStatus", true);
            try
            {
                BeginnTran();
                da.Update(dt);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// legt im Trigger eine Archiv OJA an
        /// </summary>
        public void TriggerInterfaceExport(Guid fk_Objekt, string type, string restServiceRoute)
        {
            TriggerInterfaceExportInsert(fk_Objekt, type, restServiceRoute);
        }

        /// <summary>
        /// fragt bei eingegebenem Sammelauftrag die Rechnung aus und setzt entsprechende Warnung
        /// </summary>
        /// <param name="dr">die Rechnung</param>
        /// <returns>kann Rechnung fakturiert werden + ausgefüllte Warnung</returns>
        public Tuple<bool, string> AskKonZertStatusFakturieren(DataRow dr)
        {
            // Starts as not allowed with no message. A null row, or KontFertig false, returns
            // (false, "").
            bool canFakturieren = false;
            string message = string.Empty;

            if (dr != null)
            {
                // The (bool) casts throw InvalidCastException when KontFertig, ZertFertig or
                // showMessage holds DBNull.
                if ((bool)dr["KontFertig"])
                {
                    // With ZertFertig false, billing stays possible only while Nummer is empty.
                    // DBNull.ToString() gives "", so an unset number counts as empty.
                    if ((bool)dr["ZertFertig"])
                        canFakturieren = false;
                    else
                        canFakturieren = string.IsNullOrEmpty(dr["Nummer"].ToString());

                    string pk_rechnung = dr["PK_Rechnung"].ToString();

                    // The server check must return at least one row to keep billing allowed. Its
                    // message is taken only when showMessage is true.
                    if (canFakturieren)
                    {
                        using (DataTable dtCheck = getDataAccessObject("CheckKonZertSammelauftragFakturieren").GetDaten(pk_rechnung))
                        {
                            canFakturieren = dtCheck.Rows.Count > 0;
                            if (canFakturieren)
                            {
                                if ((bool)dtCheck.Rows[0]["showMessage"])
                                {
                                    message = dtCheck.Rows[0]["MessageText"].ToString();
                                }
                            }
                        }
                    }

                    // check status
                    if (canFakturieren && dr.Table.Columns.Contains("FK_Status"))
                        canFakturieren &= !IsNull(dr["FK_Status"]) && (int)dr["FK_Status"] != 1004526;
                }
            }
            // Example: KontFertig true, ZertFertig false, Nummer DBNull, and a check row with
            // showMessage true. With FK_Status 5 the result is (true, MessageText). With FK_Status
            // 1004526 or DBNull it is (false, MessageText), because the message is kept even when
            // the status test then blocks. Without an FK_Status column, the status is not tested.
            return new Tuple<bool, string>(canFakturieren, message);
        }

        /// <summary>
        /// Saves the Rechnung table of DsDaten in one transaction. rechnungErstellenKontoZubuchen
        /// calls it right after adding the new row.
        /// </summary>
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(STR_Rechnung, true);
            try
            {
                BeginnTran();
                da.Update(DsDaten.Tables[STR_Rechnung]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// schreibt den Zeitpunkt einer Aktion inkl. Benutzer in die RechnungHistory
        /// </summary>
        /// <param name="PK_Rechnung">Die Rechnung, für die der Entrag anfällt</param>
        /// <param name="histRecordSaved">Vorhersage, ob der entsperrte Datensatz von SQL gespeichert wird</param>
        public void WriteHistory(Guid PK_Rechnung, bool histRecordSaved)
        {
            // Writes one history row for the unlock action with the current local time, no value,
            // and the logged-in user's PK_Person.
            ExecuteCommandNonQuery("eCert_RechnungHistory@Ins", CommandType.StoredProcedure,
                new IDataAccessLayerBase.ProzedurParameter[]
                {
                    new IDataAccessLayerBase.ProzedurParameter("@FK_Rechnung", PK_Rechnung),
                    new IDataAccessLayerBase.ProzedurParameter("@Timestamp", System.DateTime.Now),
                    new IDataAccessLayerBase.ProzedurParameter("@Value", DBNull.Value),
                    new IDataAccessLayerBase.ProzedurParameter("@Method", "EcertUnlockInvoice"),
                    new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person),
                    new IDataAccessLayerBase.ProzedurParameter("@histRecordSaved", histRecordSaved)
                }, null, 30);
        }

        /// <summary>
        /// Builds a one-row table holding the new key, the template key and the person. Each string
        /// must parse as a Guid, or the constructor throws FormatException before any database
        /// work.
        /// </summary>
        public void CreateRechnungFromTemplate(string pk_new, string pk_template, string fk_Person)
        {
            var da = getDataAccessObject("CreateRechnungFromTemplate", true);
            var dtNew = new DataTable();
            dtNew.Columns.Add("PK_Rechung", typeof(System.Guid));
            dtNew.Columns.Add("FK_RechnungTemplate", typeof(System.Guid));
            dtNew.Columns.Add("FK_Person", typeof(System.Guid));
            var newRow = dtNew.Rows.Add();
            newRow[0] = new Guid(pk_new);
            newRow[1] = new Guid(pk_template);
            newRow[2] = new Guid(fk_Person);
            // AcceptChanges marks the row Unchanged, and the BeginEdit/EndEdit pair then moves it
            // to Modified. The data access object therefore sees a changed row rather than an
            // added one.
            dtNew.AcceptChanges();
            newRow.BeginEdit();  //causes the new row to be written to database
            newRow.EndEdit(); //without that, changes are PENDING
            try
            {
                BeginnTran();
                da.Update(dtNew);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Calls GetDaten with Guid.Empty as the only parameter. rechnungErstellenKontoZubuchen
        /// makes the same call to get the invoice table before it builds a new row.
        /// </summary>
        public void Init()
        {
            string[] param = new string[1];
            param[0] = Guid.Empty.ToString();
            GetDaten(param);
        }

        /// <summary>
        /// Same as UpdateSummen(null), which stamps only row 0 of the invoice table.
        /// </summary>
        public void UpdateSummen()
        {
            UpdateSummen(null);
        }

        /// <summary>
        /// Changing TimeStamp marks the chosen rows Modified, so the RechnungGesamtSumme object has
        /// rows to send. With a key, every row whose PK_Rechnung matches is stamped; without one,
        /// only row 0 is. An empty table still opens and commits a transaction but sends nothing.
        /// </summary>
        public void UpdateSummen(string fk_Rechnung)
        {
            var da = getDataAccessObject("RechnungGesamtSumme", true);
            try
            {
                BeginnTran();
                var dtTable = DsDaten.Tables[STR_Rechnung];
                if (dtTable.Rows.Count > 0)
                {
                    if (fk_Rechnung != null)
                    {
                        // The key sits inside single quotes in the filter, so it must be a plain
                        // Guid string. A key that matches nothing stamps no row, but the table is
                        // still sent.
                        DataRow[] foundRes = dtTable.Select("PK_Rechnung ='" + fk_Rechnung + "'");
                        foreach (DataRow drow in foundRes)
                            drow["TimeStamp"] = System.DateTime.Now;
                    }
                    else
                        dtTable.Rows[0]["TimeStamp"] = System.DateTime.Now;
                    da.Update(dtTable);
                }

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// With merge false, the old RechnungDokumente table is removed first so only the new
        /// result remains. With merge true, Merge adds the new rows to it, matching by primary key
        /// where the table has one. The result goes into Daten, not DsDaten.
        /// </summary>
        public void GetDatenDokumenteKonZertSammelauftrag(string pk_KonZertSammelauftrag, string pk_rechnung, bool merge)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("RechnungDokumente");
                
                var dt = da.GetDaten(pk_KonZertSammelauftrag, pk_rechnung);
                if (!merge && Daten.Tables.Contains("RechnungDokumente"))
                    Daten.Tables.Remove("RechnungDokumente");
                Daten.Merge(dt);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Same query as above, but the result goes back to the caller and nothing is stored.
        /// </summary>
        public DataTable ReloadDatenDokumenteKonZertSammelauftrag(string pk_KonZertSammelauftrag, string pk_rechnung)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("RechnungDokumente");

                var dt = da.GetDaten(pk_KonZertSammelauftrag, pk_rechnung);

                return dt;
            }
            catch
            { throw; }
        }

        /// <summary>
        /// LoadDataRow with false leaves the row in the Added state, so the update inserts it. This
        /// method opens no transaction of its own.
        /// </summary>
        public void SendFileToOutBox(string FK_Documente, string FK_Postausgang)
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("DokumenteOutBox");
                var dt = new DataTable();
                dt.Columns.Add("FK_Documente", typeof(System.Guid));
                dt.Columns.Add("FK_Postausgang", typeof(System.Guid));
                dt.LoadDataRow(new object[] { new Guid(FK_Documente), new Guid(FK_Postausgang) }, false);
                da.Update(dt);
            }
            catch
            { throw; }
        }

        /// <summary>
        /// Links an outbox entry to an invoice. FK_Postausgang comes first and the invoice key goes
        /// into FK_Objekt. The row is Added and saved inside a transaction.
        /// </summary>
        public void AttachPostausgangZuRechnung(string FK_Rechnung, string FK_Postausgang)
        {
            var da = getDataAccessObject("PostausgangObjekt", true);
            var dt = new DataTable();
            dt.Columns.Add("FK_Postausgang", typeof(System.Guid));
            dt.Columns.Add("FK_Objekt", typeof(System.Guid));
            dt.LoadDataRow(new object[] { new Guid(FK_Postausgang), new Guid(FK_Rechnung) }, false);
            try
            {
                BeginnTran();
                da.Update(dt);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Returns true only when every value is null or empty, and also when no values are passed.
        /// The first non-empty value returns false.
        /// </summary>
        private bool CheckForNull(params string[] values)
        { 
            foreach (var value in values)
            { 
                if(!string.IsNullOrEmpty(value))
                { 
                    return false; 
                } 
            } 
            return true; 
        }

        /// <summary>
        /// Returns the new invoice key. rowPerson must have a Sprache column and rowVorlage every
        /// column read below, or the indexers throw. A null objRechnungsPosition or a false
        /// bucheKontoPos skips booking.
        /// </summary>
        public Guid rechnungErstellenKontoZubuchen(DataRow rowVorlage, DataRow rowPerson, int fk_Mandant, int fk_Status
            , int fk_PaymentStatus, string paymentAnm, ref Adresse objAdresse, ref RechnungsPosition objRechnungsPosition, bool bucheKontoPos = true)
        {
            // starte mit leerer Rechnung
            DsDaten.Reset();
            // Reset drops every table of DsDaten, so GetDaten rebuilds the invoice table and the
            // document templates from scratch before the new row is made.
            string[] param0 = new string[1];
            param0[0] = Guid.Empty.ToString();
            GetDaten(param0);

            Guid pkPerson = Guid.Empty;
            // PK_Person wins over FK_Person. With neither column, the key stays Guid.Empty and the
            // person, address and contact lookups run for that key.
            if (rowPerson.Table.Columns.Contains("PK_Person"))
                pkPerson = (Guid) rowPerson["PK_Person"];
            else if (rowPerson.Table.Columns.Contains("FK_Person"))
                pkPerson = (Guid)rowPerson["FK_Person"];

            string anrede = string.Empty;
            string titel  = string.Empty;
            string vorname = string.Empty;
            string nachname = string.Empty;
            string zusatz = string.Empty;

            if (rowPerson.Table.Columns.Contains("Anrede"))
                anrede = Convert.ToString(rowPerson["Anrede"]);
            if (rowPerson.Table.Columns.Contains("Titel"))
                titel = Convert.ToString(rowPerson["Titel"]);
            if (rowPerson.Table.Columns.Contains("Vorname"))
                vorname = Convert.ToString(rowPerson["Vorname"]);
            if (rowPerson.Table.Columns.Contains("Nachname"))
                nachname = Convert.ToString(rowPerson["Nachname"]);
            if (rowPerson.Table.Columns.Contains("Zusatz"))
                zusatz = Convert.ToString(rowPerson["Zusatz"]);

            // Name parts are fetched from the database only when every part from rowPerson is
            // empty, and then only if exactly one person row comes back. Field<string> yields null
            // for DBNull, which Convert.ToString turns into "".
            if (CheckForNull(anrede, titel, vorname, nachname, zusatz))
            {
                var dt = GetDatenPerson(pkPerson);
                if (dt.Rows.Count == 1)
                {
                    anrede = Convert.ToString(dt.Rows[0].Field<string>("Anrede"));
                    titel = Convert.ToString(dt.Rows[0].Field<string>("Titel"));
                    vorname = Convert.ToString(dt.Rows[0].Field<string>("Vorname"));
                    nachname = Convert.ToString(dt.Rows[0].Field<string>("Nachname"));
                    zusatz = Convert.ToString(dt.Rows[0].Field<string>("Zusatz"));
                }
            }



            // Example: titel "Dr", vorname "X", nachname "Y" gives "Dr X Y", and with no title "X
            // Y". An empty vorname still leaves its separator, so "" and "Y" join to " Y".
            string[] personArr = string.IsNullOrEmpty(titel) ? new string[] { vorname, nachname } : new string[] { titel, vorname, nachname };
            string strPerson = string.Join(" ", personArr);
            
            // Fill the rechnung data table row
            DataRow dr = DsDaten.Tables[STR_Rechnung].NewRow();
            // The key is generated here rather than by the database, so it can be returned and
            // used to book positions and stamp totals.
            Guid pk_newRechnung = Guid.NewGuid();
            dr["PK_Rechnung"] = pk_newRechnung;
            dr["FK_ClientR"] = fk_Mandant;
            dr["FK_Status"] = fk_Status;
            // Bearbeiter holds the logged-in user as last name, a space, then first name.
            dr["Bearbeiter"] = Midetec.eCLib.User.Nachname + ' ' + Midetec.eCLib.User.Vorname;
            // von Vorlage
            Guid pk_vorlage = (Guid)rowVorlage["PK_VorlageRechnung"];
            dr["FK_VorlageRechnung"] = pk_vorlage;
            dr["RechnungsVorlage"] = rowVorlage["Bezeichnung"];
            dr["FK_Person"] = pkPerson;
            Guid fk_KrKreis = TB.toGuid(rowVorlage["FK_NrKreis"]);
            dr["FK_NrKreis"] = fk_KrKreis;  // bechte Nummernkreiszuordnung am Mandanten der Vorlage
            dr["Datum"] = rowVorlage["Datum"];
            dr["Waehrung"] = rowVorlage["Waehrung"];
            dr["ReMinBetrag"] = rowVorlage["ReMinBetrag"];
            dr["ReMaxBetrag"] = rowVorlage["ReMaxBetrag"];
            dr["ArtikelPosGruppierung"] = rowVorlage["ArtikelPosGruppierung"];
            dr["ReText1"] = rowVorlage["ReText1"];
            dr["ReText2"] = rowVorlage["ReText2"];
            dr["GrosskundenRabattAbBetrag"] = rowVorlage["GrosskundenRabattAbBetrag"];
            dr["GrosskundenRabattWert"] = rowVorlage["GrosskundenRabattWert"];
            dr["BelegDatum"] = rowVorlage["BelegDatum"];
            dr["BuchungsDatum"] = rowVorlage["BuchungsDatum"];
            // Person-abhängig
            dr["Anrede"] = anrede;
            dr["Titel"] = titel;
            dr["Zusatz"] = zusatz;
            dr["Vorname"] = vorname;
            dr["Nachname"] = nachname;
            // For the example above, Person reads "Y X", or just "Y" when vorname is empty.
            dr["Person"] = nachname + (string.IsNullOrEmpty(vorname) ? string.Empty : (" " + vorname));
            dr["Zeile1"] = anrede; // Dieselbe Zeile wie im Adressen Verfahren
            dr["FK_ReportVorlage"] = rowVorlage["FK_ReportVorlage"];
            dr["FK_ReportVarianteVorlage"] = rowVorlage["FK_ReportVarianteVorlage"];
            dr["FixDatum"] = rowVorlage["FixDatum"];
            dr["ShowOnWeb"] = rowVorlage["ShowOnWeb"];

            //Zeile3 Zusatz vom Geschaeft wird bereits in die Adresse übernommen, daher nicht auf die Rechnung mappen.
            switch (Convert.ToString(rowVorlage["FK_AnschriftArt"])) {
                // Values "4" and "5" split last and first name over Zeile2 and Zeile3. "3" and
                // every other value, including an empty one, put the joined name and zusatz there.
                case "3":  // Person
                    dr["Zeile2"] = strPerson; 
                    dr["Zeile3"] = zusatz;
                    break;
                case "4":  // Krank
                    dr["Zeile2"] = nachname;
                    dr["Zeile3"] = vorname;
                    break;
                case "5":  // Spital
                    dr["Zeile2"] = nachname;
                    dr["Zeile3"] = vorname;
                    break;
                default:
                    dr["Zeile2"] = strPerson;
                    dr["Zeile3"] = zusatz;
                    break;
            }

            // The season is set before the row is saved, so the stored invoice carries it.
            SetSaison(dr);

            // hole Adresse falls eine Vorhanden ist
            DataTable dt2 = objAdresse.getAdresse(pkPerson);
            // The first address row is the fallback, and the first row with FK_Adressart 87
            // replaces it when one exists. Nothing is copied when the person has no address.
            if (dt2.Rows.Count > 0)
            {
                DataRow draAdr = dt2.Rows[0];
                DataRow[] draShortListMainAddress = dt2.Select(@"FK_Adressart = 87");
                if (draShortListMainAddress.Length > 0) draAdr = draShortListMainAddress[0];
                dr["AdressBezeichnung"] = draAdr["Bezeichnung"].ToString();
                dr["Strasse"] = draAdr["Strasse"].ToString();
                dr["PLZ"] = draAdr["PLZ"].ToString();
                dr["Ort"] = draAdr["Ort"].ToString();
                dr["Land"] = draAdr["Land"].ToString();
                dr["Bundesland"] = draAdr["Bundesland"].ToString();
                dr["FK_Adressart"] = draAdr["FK_Adressart"];
                dr["FK_Adresse"] = draAdr["PK_Adresse"];
                dr["Strasse2"] = draAdr["Strasse2"];
                dr["Bezirk"] = draAdr["Bezirk"];
            }

            // hole Ansprechpartner
            GetAnsprechpartner(pkPerson, Convert.ToString(rowPerson["Sprache"])); //gibt es pro Person nur eine Sprache?

            // setze erstes zuHanden falls Standard aktiv ist (dann muss Standard-Adresse vorausgesetzt sein)
            if (LoadEinstellung("SetDefaultZuHanden", false))
            {
                // A first-ranked contact with Hirachie 2 is preferred, taking the first match.
                // Hirachie 1 is used only when exactly one such row exists. The (string) cast
                // throws if Name is DBNull.
                DataRow[] found = DtReAnsprechpartner.Select("Reihung = 1 AND Hirachie = 2"); // 2=pro, 1=kon
                if (found.Length > 0) // setze zuHanden
                {
                    dr["Zuhanden"] = (string)found[0]["Name"];
                }
                else
                {
                    found = DtReAnsprechpartner.Select("Reihung = 1 AND Hirachie = 1"); // 2=pro, 1=kon
                    if (found.Length == 1) // setze zuHanden
                    {
                        dr["Zuhanden"] = (string)found[0]["Name"];
                    }
                }
            }
            dt2.Dispose();// unnötige Daten entsorgen

            // The row joins the table only after all fields are set, and is then saved through
            // Update.
            DsDaten.Tables[STR_Rechnung].Rows.Add(dr);
            Update();

            // falls ein PaymentStatus übergeben wurde, ändern wir diesen gleich bevor gebucht wird
            if(fk_PaymentStatus != 0)
            {
                // A payment status of 0 means none was given. Otherwise the saved row is changed
                // and the whole invoice table is sent through updatePaymentStatus.
                dr["FK_PaymentStatus"] = fk_PaymentStatus;
                dr["PaymentStatusAnm"] = paymentAnm;
                updatePaymentStatus(dr.Table);
            }

            // falls der Aufrufer zubuchen will ..
            if (objRechnungsPosition != null & bucheKontoPos)
            {
                //  .. zubuchen der Auftragspositionen
                objRechnungsPosition.AlleOffenenZubuchen(pk_newRechnung, pkPerson, fk_KrKreis, fk_Mandant);
                // Summen updaten
                UpdateSummen(pk_newRechnung.ToString());
            }

            // neue ID zurückgeben
            return pk_newRechnung;
        }

        /// <summary>
        /// Starts from the configured season's key and switches to the user's current season when
        /// Rechnung.UseCurrentSeason is true, which is its default. The row is written only if it
        /// has an FK_Konzertsaison column.
        /// </summary>
        public void SetSaison(DataRow drD)
        {  
            string FK_Konzertaison = Convert.ToString(KonzertSaisonInfo.EingestellteKonzertSaison.PK_KonzertSaison); // default

            // check ob einstellung gesucht wird
            if (LoadEinstellung<bool>("Rechnung.UseCurrentSeason", true))
                FK_Konzertaison = Midetec.eCLib.User.AktuelleKonzertSaison; // aktuelle Saison 

            // speichere Daten
            if (drD.Table.Columns.Contains("FK_Konzertsaison"))
                drD["FK_Konzertsaison"] = FK_Konzertaison;
        }

        /// <summary>
        /// Copies the person's first address row into the given invoice row, with no preference by
        /// address type.
        /// </summary>
        private void InitAdresse(string fk_person, DataRow drRe)
        {
            // hole Adresse falls eine Vorhanden ist
            Adresse objAdr = new Adresse();
            objAdr.GetDaten(new string[] { fk_person });
            if (objAdr.DsDaten.Tables["Adresse"].Rows.Count > 0)
            {
                var dar = objAdr.DsDaten.Tables["Adresse"].Rows[0];
                drRe["AdressBezeichnung"] = dar["Bezeichnung"].ToString();
                drRe["Strasse"] = dar["Strasse"].ToString();
                drRe["PLZ"] = dar["PLZ"].ToString();
                drRe["Ort"] = dar["Ort"].ToString();
                drRe["Land"] = dar["Land"].ToString();
                drRe["Bundesland"] = dar["Bundesland"].ToString();
                drRe["FK_Adressart"] = dar["FK_Adressart"];
                drRe["FK_Adresse"] = dar["PK_Adresse"];
                drRe["Strasse2"] = dar["Strasse2"];
                drRe["Bezirk"] = dar["Bezirk"];
            }
        }

        /// <summary>
        /// Requires DtRechnung to have at least one row, since it writes to row 0. Exactly one
        /// language row copies both texts, while zero or several rows set both to DBNull.
        /// BeginEdit/EndEdit makes the two changes one edit.
        /// </summary>
        public void ReloadLangRelatedData(Guid pk_Rechnung, Guid fk_VorlageRechnung, string spracheREchnung, Guid fk_Person)
        {
            DataTable dt = addDsTable("RechnungDetailsLanguage", pk_Rechnung.ToString(), fk_VorlageRechnung.ToString(), spracheREchnung);
            DataTable objRechnung = DtRechnung;
            DataRow objRechnungsRow = objRechnung.Rows[0];
            objRechnungsRow.BeginEdit();
            if (dt.Rows.Count == 1)
            {
                objRechnungsRow["ReText1"] = dt.Rows[0]["ReText1"];
                objRechnungsRow["ReText2"] = dt.Rows[0]["ReText2"];
            }
            else
            {
                objRechnungsRow["ReText1"] = DBNull.Value;
                objRechnungsRow["ReText2"] = DBNull.Value;
            }
            objRechnungsRow.EndEdit();
        }

        /// <summary>
        /// Loads the check table into DsDaten and also returns it.
        /// </summary>
        public DataTable LoadRechnungReportvorlageDocumentCheck(Guid _PK_Rechnung)
        {
           return addDsTable("RechnungReportvorlageDocumentCheck", _PK_Rechnung.ToString());
        }

        /// <summary>
        /// generiert Postionen auf der DrittpartyRechnung
        /// </summary>
        /// <param name="PK_RechnungThirdParty">die rechnung, die geuppdatet werden soll</param>
        public void CreateThirdPartyRechnungspositionen(Guid PK_RechnungThirdParty)
        {
            ExecuteProcedurNonQuery("eCert_CreateThirdPartyBillingItems", new IDataAccessLayerBase.ProzedurParameter("@PK_Rechnung", PK_RechnungThirdParty));
        }

        public bool CheckArtikelGruppe(Guid fk_artikel, Guid fk_person)
        {
            IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("CheckArtikelGruppe");

            // Reads the first cell of the first row. No rows throws IndexOutOfRangeException, and
            // DBNull throws InvalidCastException in Convert.ToBoolean.
            return Convert.ToBoolean(da.GetDaten(fk_artikel.ToString(), fk_person.ToString()).Rows[0][0]);
        }

        /// <summary>
        /// updatet die UmsatzVerteilung zu einer bestimmten Rechnung
        /// </summary>
        /// <param name="pk_Rechnung">die Rechnung</param>
        /// <param name="buchKurs">der Wechselkurs zu CHF</param>
        public void UpdateUmsatzVerteilungCurrency(Guid pk_Rechnung, decimal buchKurs)
        {
            ExecuteProcedurNonQuery("eCert_UmsatzVerteilungBuchKurs@Upd",
                new IDataAccessLayerBase.ProzedurParameter[]
                {
                    new IDataAccessLayerBase.ProzedurParameter("@PK_Rechnung" ,pk_Rechnung ),
                    new IDataAccessLayerBase.ProzedurParameter("@Buchkurs" ,buchKurs )
                }, 300);
        }

        /// <summary>
        /// aktualisiert nach Überlegung in der Umsatzverteilung
        /// </summary>
        public void UpdateReortUmsatzVerteilung(Guid pk_Rechnung)
        {
            ExecuteProcedurNonQuery("eCert_ReortUmsatzVerteilung@Upd",
                new IDataAccessLayerBase.ProzedurParameter("@FK_Rechnung", pk_Rechnung));
        }
        #endregion
    }
}
