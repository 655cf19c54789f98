/*
 * Loads, edits and saves the working-time and expense records of one control order in the shared
 * DsDaten data set, with currency and contractor lookups in DsMetaDaten. The constructor reads the
 * settings, and GetDaten(Guid, Guid?) must run next because it sets PK_Auftrag, PK_PersonMa,
 * Kontrolldatum and SpesenAufAuftrag, which every later query and filter uses. GetDatenDatum,
 * GetDatenAZ and GetDatenSpesen fill the date, working-time and expense tables and narrow each
 * DefaultView to the current person and date. Edits go through CheckEingabe and
 * CheckEingabeSpesen, which recompute the row values, and CalculateGesamt and CalculateSpesen then
 * roll the totals up into the date rows and the single AZKontrolle row. Update writes everything
 * in one transaction.
 */
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using KontrollModusEnum = ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum;

namespace Midetec.eCLib
{
    /// <summary>
    /// Auftragserfüllung
    /// </summary>
    public class AZKontrolle : eCDataLib, IDataLib
    {

        /// <summary>
        /// Selected once in the constructor from a setting. It decides how DatumDefault and
        /// GetDatenDatum choose date rows, and its name is passed as a text parameter to the
        /// AZKontrolleAZ query.
        /// </summary>
        public enum WorkingTimeModeEnum
        {
            /// <summary>
            /// z.B. Deutschland: Anfang und Ende werden eingetragen, die Dauer wird je nach Pause und Fahrtstunden ermittelt
            /// </summary>
            ExactWorkingTimeEntryMode,
            /// <summary>
            /// z.B. Italien: Dauer und (optional) Pause wird eingetragen
            /// </summary>
            DurationEntryMode,
            /// <summary>
            /// z.B. Brasilien: Nur die Anzahl der durchgeführten Tage wird eingetragen
            /// </summary>
            PlannedDaysMode,
            /// <summary>
            /// z.B. Grossbritannien: Nur die chargeable Time wird eingetragen (siehe Eintget-447)
            /// </summary>
            ChargeableMode,
        }


        /// <summary>
        /// Static, so every AZKontrolle instance shares one metadata set, and GetMetaDaten on any
        /// instance replaces it for all of them.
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

        /// <summary>
        /// Set by GetDaten through FillAZAuftrag. It is Guid.Empty when no order is found, and
        /// nearly every query in this class is keyed on it.
        /// </summary>
        public Guid PK_Auftrag { get; private set; }
        public Guid PK_KonzertSammelauftrag { get; private set; }
        public DateTime Kontrolldatum { get; private set; }
        /// <summary>
        /// Becomes true only when the control record carries a DatumKontrolle. Nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool KoDatumSet { get; private set; }
        public bool ReadOnly = false;
        /// <summary>
        /// <para>true= Wenn das Kontrolldatum bereits gesetzt wurde (Nicht in Tab1)</para>
        /// <para>Bei datensätzten die noch nicht versendet wurden</para>
        /// <para>oder bei den noch nicht versendeten wenn "Gesonderte Rechnung ja"</para>
        /// </summary>
        private bool rechnungAbgeschlossen;

        /// <summary>
        /// Snapshot of the whole AZKontrolleSpesen table, taken after each per-row expense load in
        /// GetDatenSpesen(Guid). ResetSpesenToOriginal restores it once and then drops it.
        /// </summary>
        private DataTable dtSpesenOriginalTemp;

        public bool RechnungAbgeschlossen
        {
            get
            {
                return rechnungAbgeschlossen;
            }
        }

        public WorkingTimeModeEnum WorkingTimeMode { get; private set; }

        /// <summary>
        /// In PlannedDaysMode it returns the first row of the date view, which GetDatenDatum sorted
        /// by Datum, so it is the earliest date of the current person. It throws if that view is
        /// empty. Otherwise it returns the control date when both vonKontrollDatum and KoDatumSet
        /// hold, and today in every other case.
        /// </summary>
        public DateTime DatumDefault
        {
            get
            {
                if (WorkingTimeMode == WorkingTimeModeEnum.PlannedDaysMode)
                {
                    // ToTable copies only the filtered and sorted rows, so Rows[0] is the earliest
                    // visible date rather than the first row stored.
                    DataTable dtDatum = DsDaten.Tables["AzkontrolleDatum"].DefaultView.ToTable();

                    return Convert.ToDateTime(dtDatum.Rows[0]["Datum"]);
                }
                else if (vonKontrollDatum && KoDatumSet)
                {
                    return Kontrolldatum.Date;
                }
                else return DateTime.Now.Date;
            }
        }

        /// <summary>
        /// Set to true by CheckEingabeSpesen so a caller can tell that expense edits changed the
        /// totals shown in the working-time grids. Nothing in this class resets it except the
        /// constructor.
        /// </summary>
        public bool RefreshAZGrids { get; set; }

        public bool vonKontrollDatum { get; private set; }

        /// <summary>
        /// True when the certificate is not finished and no order was found. It is computed once in
        /// GetDaten.
        /// </summary>
        public bool ErrorAuftragVorlage { get; private set; }
        /// <summary>
        /// Wird in GetDatenAuftragnehmer() gesetzt. 
        /// True wenn aktuelle Benutzer Auftragnehmer ist
        /// </summary>
        public bool userIstAuftragnehmer { get; private set; }

        public Guid PK_PersonMa { get; private set; }
        public DateTime datum { get; private set; }
        public bool SpesenAufAuftrag { get; private set; }

        public int ActRowIndex { get; set; }
        public Guid ActRow_PK_AZ { get; set; }
        /// <summary>
        /// Key of the currency whose Buchkurs is 1. It stays Guid.Empty when no currency has that
        /// rate.
        /// </summary>
        public Guid PK_DefaultWaehrung;

        #region KoModus

        private KontrollModusEnum _koModus;

        public KontrollModusEnum KoModus
        {
            get
            {
                return _koModus;
            }
            set
            {
                _koModus = value;
            }
        }

        /// <summary>
        /// Name of the AZKontrolleAZ column that holds a row's expense total. Kontrolle mode uses
        /// SpesenKO and every other mode uses SpesenZE. CalculateSpesen and SpesenExists both read
        /// it, so changing KoModus switches which column they use.
        /// </summary>
        public string SpesenCol
        {
            get
            {
                return ((this.KoModus == KontrollModusEnum.Kontrolle) ? "SpesenKO" : "SpesenZE");
            }
        }

        #endregion KoModus

        /// <summary>
        /// Any setting value other than the three named modes, including the default, gives
        /// DurationEntryMode. The constructor also reads hilWaehrung from DsMetaDaten, so that
        /// table must already be present when the object is created.
        /// </summary>
        public AZKontrolle()
        {
            vonKontrollDatum = LoadEinstellung<bool>("Kontrolle.AZ.VonKontrollDatum", true);
            RefreshAZGrids = false;
            switch (LoadEinstellung("AZ.SetWorkingTimeMode", "DurationEntryMode"))
            {
                case "ExactWorkingTimeEntryMode":
                    WorkingTimeMode = WorkingTimeModeEnum.ExactWorkingTimeEntryMode;
                    break;
                case "PlannedDaysMode":
                    WorkingTimeMode = WorkingTimeModeEnum.PlannedDaysMode;
                    break;
                case "ChargeableMode":
                    WorkingTimeMode = WorkingTimeModeEnum.ChargeableMode;
                    break;
                default:
                    WorkingTimeMode = WorkingTimeModeEnum.DurationEntryMode;
                    break;
            }
            // Picks the bookkeeping currency as the one with exchange rate 1. If several match,
            // the first one returned by Select wins.
            DataRow[] drMainWaehrung = DsMetaDaten.Tables["hilWaehrung"].Select("Buchkurs = 1");
            if (drMainWaehrung.Length > 0)
                PK_DefaultWaehrung = drMainWaehrung[0]["PK_Waehrung"].GuidFromValue();
        }

        /// <summary>
        /// Builds a fresh metadata set with the currency list and an empty PaymentMethod helper
        /// table. Because the backing field is static, every instance sees the new set.
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            try
            {
                var o = getDataAccessObject("Waehrung");
                DsMeta.Tables.Add(o.GetDaten(new string[] { }, "hilWaehrung"));
                DsMeta.Tables.Add(GetHilfsDatenLeer("PaymentMethod"));
            }
            catch (Exception ex)
            {
                throw (ex);
            }
        }

        /// <summary>
        /// Clears the date, working-time and expense tables but keeps their columns, then reloads
        /// the dates for PK_PersonMa and, with order-level expenses, the expenses. Working-time
        /// rows are not fetched here. The next GetDatenAZ finds its view empty and fetches them
        /// again, but it does not reapply the column defaults because the table still exists.
        /// </summary>
        public void ReloadAll()
        {
            /** Bei Datum & AZ muss man das Original Laden, 
            * da die Pk_unique gebraucht wird, um die Dummy-Zeilen 
            * beim Update auf einen tatsächlich hinzufügbaren neuen Datensatz umschreiben zu können*/

            DsDaten.Tables["AZKontrolleDatum"].Clear();
            DsDaten.Tables["AZKontrolleAZ"].Clear();
            if (DsDaten.Tables.Contains("AZKontrolleSpesen"))
                DsDaten.Tables["AZKontrolleSpesen"].Clear();

            GetDatenDatum(PK_PersonMa);

            if (SpesenAufAuftrag)
                GetDatenSpesen();
        }

        /// <summary>
        /// This overload always throws. The Guid overload below is the working entry point.
        /// </summary>
        public void GetDaten(string[] param)
        {
            throw new NotImplementedException("Bitte die andere überladung von GetDaten() aufrufen");
        }

        /// <summary>
        /// Loads the order's work packages only once. Later calls do nothing while the table
        /// exists.
        /// </summary>
        public void GetWorkpackagesFromInspectionOrder()
        {
            if (!DsDaten.Tables.Contains("AuftragZuArbeitspaket"))
                addDsTable("AuftragZuArbeitspaket", new string[] { PK_Auftrag.ToString() });
        }

        /// <summary>
        /// Entry point for a control order. FillAZAuftrag must run before GetDatenAuftragnehmer
        /// because the contractor query is keyed on PK_Auftrag. The person chosen here then keys
        /// the AZKontrolle query and every later filter.
        /// </summary>
        public void GetDaten(Guid PK_Konzertsammelauftrag, Guid? PK_MA = null)
        {
            //holt die ID des Auftrags
            PK_Auftrag = FillAZAuftrag(PK_Konzertsammelauftrag);
            PK_KonzertSammelauftrag = PK_Konzertsammelauftrag;

            GetDatenAuftragnehmer();
            // Starts from Guid.Empty, so with no PK_MA and no contractor rows the following
            // queries run for the empty key.
            PK_PersonMa = Guid.Empty;

            if (PK_MA.HasValue)
            {
                PK_PersonMa = PK_MA.Value;
            }
            else
            {
                //Auftragnehmer/Bearbeiter holen, der bei der Kontrolle verwendet werden kann
                //Alle Kontrollen werden für Senior durchgeführt!
                if (DsMetaDaten.Tables["hilAZKontrolleAuftragnehmer"].Rows.Count > 0)
                {
                    // A user who is not a contractor works as the first contractor row. A user who
                    // is a contractor works as themselves.
                    if (!userIstAuftragnehmer)
                    {
                        PK_PersonMa = DsMetaDaten.Tables["hilAZKontrolleAuftragnehmer"].Rows[0].Field<Guid>("PK_Person");//Eintget-986
                    }
                    else PK_PersonMa = TB.toGuid(Midetec.eCLib.User.PK_Person); //Eintget-1169
                }
            }

            //holt die ID des Kontrollauftrags
            DataTable dtAZKontrolle = addDsTable("AZKontrolle", new string[] { PK_Konzertsammelauftrag.ToString(), string.Format("{0}", PK_PersonMa) });
            // Only the first row of the control record is read, and the query must return at least
            // one row or Rows[0] throws.
            if (IsNotNull(dtAZKontrolle.Rows[0]["DatumKontrolle"]))
            {
                Kontrolldatum = (DateTime)dtAZKontrolle.Rows[0]["DatumKontrolle"];
                KoDatumSet = true;
            }

            bool isZertFertig = (bool)dtAZKontrolle.Rows[0]["ZertFertig"];

            SpesenAufAuftrag = (bool)dtAZKontrolle.Rows[0]["SpesenAufAuftrag"];
            // Example: ZertFertig false and no order found gives true. Once ZertFertig is true,
            // the flag is false whether or not an order exists.
            ErrorAuftragVorlage = !isZertFertig && PK_Auftrag == Guid.Empty;

            // Loads the lock settings that GetAZSperreAktiv reads from its first row.
            addDsTable("AZSperren", new string[] { });
        }

        /// <summary>
        /// Re-reads the control record without replacing the loaded tables. When the stored control
        /// date differs from the cached one, it clears every IsKoDatum flag, drops empty date rows
        /// and adds a row for the new date. When the stored date is null, nothing changes.
        /// KoDatumSet is left as it was.
        /// </summary>
        public void RefreshKontrolldatum()
        {
            var o = getDataAccessObject("AZKontrolle");

            //holt die ID des Kontrollauftrags
            DataTable dtAZKontrolle = o.GetDaten(new string[] { PK_KonzertSammelauftrag.ToString(), string.Format("{0}", PK_PersonMa) });
            if (IsNotNull(dtAZKontrolle.Rows[0]["DatumKontrolle"]))
            {
                if (this.Kontrolldatum != (DateTime)dtAZKontrolle.Rows[0]["DatumKontrolle"])
                {
                    // Select with CurrentRows skips rows that are already deleted, and it returns
                    // an array, so rows can be deleted inside the loop without breaking the
                    // enumeration.
                    foreach (var dr in DsDaten.Tables["AZKontrolleDatum"].Select("", "", DataViewRowState.CurrentRows))
                    {
                        if ((bool)dr["IsKoDatum"])
                            dr["IsKoDatum"] = false;
                        // Today's row is kept even when it is empty, so a row for today always
                        // stays available.
                        if (((DateTime)dr["Datum"]).Date == DateTime.Now.Date) //Eintget-3200
                            continue;
                        // Only rows with neither booked time nor booked expenses are removed. A
                        // day with any value keeps its row.
                        if (dr["ZeitTag"].ToInt32() == 0 && dr["SpesenTag"].ToInt32() == 0)
                            dr.Delete();
                    }
                    // The new date is stored before AddDatumRow runs so that the added row's
                    // IsKoDatum comparison uses it. In PlannedDaysMode no row is added.
                    this.Kontrolldatum = (DateTime)dtAZKontrolle.Rows[0]["DatumKontrolle"];
                    if (WorkingTimeMode != WorkingTimeModeEnum.PlannedDaysMode)
                        AddDatumRow(Kontrolldatum);
                }
            }
        }

        /// <summary>
        /// Returns the first column of the first result row as the order key, or Guid.Empty when
        /// the query finds nothing. The result table is disposed after reading.
        /// </summary>
        private Guid FillAZAuftrag(Guid PK_Kza)
        {
            using (var dt = getDataAccessObject("FillAZAuftrag").GetDaten(new string[] { PK_Kza.ToString(), "AZ Auftrag" }))
            {
                if (dt.Rows.Count > 0)
                    return TB.toGuid(dt.Rows[0][0]);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Füllt die Tabelle hilAZKontrolleAuftragnehmer mit den Informationen des Auftragnehmers (bzw. des/der Bearbeiter/in). 
        /// Der Arbeitsaufwand (durch BearbeitetVon) kann auch auf auf Workpacket-Ebene unterschiedliche Mitarbeiter haben,
        /// allerdings hängt das eCert-Auftrags-Objekt allerdings an einer Adresse (ihm wird der Nummer der Adresse zugewiesen [FillADAuftrag()])).
        /// Die Zuweisung eines Arbeitspacket zu einem Mitarbeiter/Auftragnehmer/Bearbeiter/ wird zwar in der Datenbank registiert, aber nicht
        /// als Kriterium für die Auftragsabgabe herangezogen
        /// </summary>
        public void GetDatenAuftragnehmer()
        {
            DataTable dtAuftragNeh = getDataAccessObject("AZKontrolleAuftragnehmer").GetDaten(new string[] { PK_Auftrag.ToString() });
            // The prefix gives the helper-table name that GetDaten later reads from DsMetaDaten.
            dtAuftragNeh.TableName = "hil" + dtAuftragNeh.TableName;
            // Old rows are cleared before the merge so contractors of a previously loaded order do
            // not stay mixed in.
            if (DsMetaDaten.Tables.Contains(dtAuftragNeh.TableName))
                DsMetaDaten.Tables[dtAuftragNeh.TableName].Clear();
            DsMetaDaten.Merge(dtAuftragNeh);

            // Compares the contractors' PK_Person values with the User text, ignoring case, so
            // Guid text written in either case still matches.
            userIstAuftragnehmer = dtAuftragNeh.Rows.Cast<DataRow>().Any(dr => string.Equals(dr["PK_Person"].ToString(), this.User, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// <para>Holt Datumsdaten</para> 
        /// </summary>
        /// <param name="PK_PersonMa"></param>
        public void GetDatenDatum(Guid PK_PersonMa)
        {
            // Overwrites the current person, which later filters, AddDatumRow and the totals all
            // use.
            this.PK_PersonMa = PK_PersonMa;

            string filter = string.Format("FK_PersonMa = '{0}'", PK_PersonMa);

            System.Data.DataTable AZKontrolleDatum = null;
            // The dates of the whole order are fetched once and then only filtered by person, so
            // switching to another person does not query again unless the table is empty.
            if (!DsDaten.Tables.Contains("AZKontrolleDatum") || DsDaten.Tables["AZKontrolleDatum"].Rows.Count == 0)
            {
                var o = getDataAccessObject("AZKontrolleDatum");
                AZKontrolleDatum = o.GetDaten(new string[] { PK_Auftrag.ToString() });
                DsDaten.Merge(AZKontrolleDatum);
            }
            DsDaten.Tables["AZKontrolleDatum"].DefaultView.RowFilter = filter;
            DsDaten.Tables["AZKontrolleDatum"].DefaultView.Sort = "Datum";

            // In every mode except PlannedDaysMode, the control date gets its own row when it is
            // set.
            if (KoDatumSet && WorkingTimeMode != WorkingTimeModeEnum.PlannedDaysMode)
            {
                AddDatumRow(Kontrolldatum);
            }
            // Today's row is added unless the mode is not Zeiterfassung and vonKontrollDatum is on
            // and a control date exists. Example: Kontrolle mode, vonKontrollDatum true and
            // KoDatumSet true add no row for today. Zeiterfassung mode always adds one.
            if (!(KoModus != KontrollModusEnum.Zeiterfassung && vonKontrollDatum) || !KoDatumSet)
            {
                AddDatumRow(DateTime.Now);
            }
            // Rows.Count counts the rows of every person, so this only fires when the order has no
            // date rows at all. It guarantees DatumDefault a first row.
            if (WorkingTimeMode == WorkingTimeModeEnum.PlannedDaysMode && DsDaten.Tables["AZKontrolleDatum"].Rows.Count == 0)
            {
                AddDatumRow(DateTime.Now);
            }

        }

        /// <summary>
        /// Stores the person and date that CalculateGesamt and CalculateSpesen later use, then
        /// narrows the AZ view to them. Rows are fetched on the first call, or when the view for
        /// this person and date is empty.
        /// </summary>
        public void GetDatenAZ(Guid PK_PersonMa, DateTime datum)
        {
            Console.WriteLine(string.Format("GetDatenAZ  {0}, {1}", PK_PersonMa, datum));
            this.datum = datum;
            this.PK_PersonMa = PK_PersonMa;

            string filter = string.Format("  FK_PersonMa='{0}' and Datum='{1}'  ", PK_PersonMa, datum.Date);

            bool fillData = true;
            bool setDefaultValues = true;

            if (DsDaten.Tables.Contains("AZKontrolleAZ"))
            {
                DsDaten.Tables["AZKontrolleAZ"].DefaultView.RowFilter = filter;
                if (DsDaten.Tables["AZKontrolleAZ"].DefaultView.Count > 0)
                    fillData = false;
                // Column defaults are set only on the very first fetch, when the table did not yet
                // exist.
                setDefaultValues = false;
            }

            if (fillData)
            {
                addDsTable("AZKontrolleAZ", "AZKontrolleAZ", true, true, new string[] { PK_Auftrag.ToString(), PK_PersonMa.ToString(), datum.ToString(), WorkingTimeMode.ToString() });
                if (setDefaultValues)
                {
                    // New working-time rows start at midnight of today for both From and To, and
                    // these two columns then refuse nulls.
                    DsDaten.Tables["AZKontrolleAZ"].Columns["ZeitVon"].DefaultValue = DateTime.Now.Date;
                    DsDaten.Tables["AZKontrolleAZ"].Columns["ZeitBis"].DefaultValue = DateTime.Now.Date;
                    DsDaten.Tables["AZKontrolleAZ"].Columns["ZeitVon"].AllowDBNull = false;
                    DsDaten.Tables["AZKontrolleAZ"].Columns["ZeitBis"].AllowDBNull = false;
                }
                // The filter is set again after loading so the view shows only this person and
                // date.
                DsDaten.Tables["AZKontrolleAZ"].DefaultView.RowFilter = filter;
            }

            // Builds the sort from the columns that exist. With both it is "Arbeitspaket ASC,
            // Taetigkeit ASC", with only one it is that column, and with neither the sort stays
            // empty.
            string strSort = "";

            if (DsDaten.Tables["AZKontrolleAZ"].Columns.Contains("Arbeitspaket"))
                strSort = "Arbeitspaket ASC";
            if (DsDaten.Tables["AZKontrolleAZ"].Columns.Contains("Taetigkeit"))
            {
                if (strSort.Length == 0)
                    strSort = "Taetigkeit ASC";
                else strSort += ", Taetigkeit ASC";
            }

            DsDaten.Tables["AZKontrolleAZ"].DefaultView.Sort = strSort;
        }

        public void GetDatenAZ(Guid PK_PersonMa)
        {
            // Uses DatumDefault, so the date depends on WorkingTimeMode, the control date and the
            // vonKontrollDatum setting.
            GetDatenAZ(PK_PersonMa, DatumDefault);
        }

        /// <summary>
        /// <para>9: Holt AZ Spesendaten</para>
        /// <para>Wenn Spesen auf Auftrag (SpesenAufAuftrag):</para>
        /// <para> W-BGL-100374_Auftragserf_llung_UDS_Mo_215100_2015_08_06.docx</para>
        /// <para>neue Tablle "AZKontrolleSpesen" wird mit Datum und Spesenart an bestehende Auftragnehmertabelle "hilAZKontrolleAuftragnehmer gemerged</para> 
        /// <para>wird zudem mit DataViewsort versehen</para>
        /// </summary>
        /// <param name="PK_AZ"></param>
        public void GetDatenSpesen(Guid PK_AZ)
        {
            // With order-level expenses PK_AZ is not used and the order overload does the work.
            // Otherwise rows are loaded per working-time row, person and mode, and they are only
            // fetched when none match yet.
            if (SpesenAufAuftrag)
            {
                GetDatenSpesen();
            }
            else
            {
                string filter = string.Format("FK_Person = '{0}' and FK_AZ = '{1}' and Modus = {2}", PK_PersonMa, PK_AZ, (int)KoModus);

                if (!DsDaten.Tables.Contains("AZKontrolleSpesen") || DsDaten.Tables["AZKontrolleSpesen"].Select(filter).Length == 0)
                {
                    var o = getDataAccessObject("AZKontrolleSpesen");
                    // The empty first parameter and the AZ key select per-row expenses. The order
                    // overload passes the order key and an empty AZ key instead.
                    var dt = o.GetDaten(new string[] { Guid.Empty.ToString(), PK_AZ.ToString(), PK_PersonMa.ToString(), ((int)KoModus).ToString() });
                    // Expression "1=1" makes both price columns always editable for per-row
                    // expenses, whereas the order overload bases this on the original prices.
                    dt.Columns.Add("PreisProEinheitEditable", typeof(Boolean), "1=1");
                    dt.Columns.Add("PreisProEinheitVerEditable", typeof(Boolean), "1=1");

                    DsDaten.Merge(dt);
                }

                DsDaten.Tables["AZKontrolleSpesen"].DefaultView.RowFilter = filter;

                // Copies all rows, not only the filtered ones, after the load. A reset therefore
                // returns to this state, including edits made before the call.
                dtSpesenOriginalTemp = DsDaten.Tables["AZKontrolleSpesen"].Copy();

                if (!DsDaten.Tables.Contains("SpesenartSelect"))
                    GetSpesenArtSelect();
            }
        }

        /// <summary>
        /// Clear removes every expense row, and the merge brings back the snapshot rows with their
        /// saved row states. The snapshot is dropped afterwards, so a second call does nothing.
        /// </summary>
        public void ResetSpesenToOriginal()
        {
            if (dtSpesenOriginalTemp == null)
                return;

            DsDaten.Tables["AZKontrolleSpesen"].Clear();
            
            DsDaten.Tables["AZKontrolleSpesen"].Merge(dtSpesenOriginalTemp);
            
            dtSpesenOriginalTemp = null;
        }

        public void GetDatenSpesen()
        {
            if (!SpesenAufAuftrag)
                System.Diagnostics.Debug.Fail("PK_AZ muss gesetzt sein wenn Spesen nicht auf dem Auftrag hängen -> Andere überladung aufrufen!");

            string filter = string.Format("FK_Person = '{0}' and Modus = {1}", PK_PersonMa, (int)KoModus);

            if (!DsDaten.Tables.Contains("AZKontrolleSpesen") || DsDaten.Tables["AZKontrolleSpesen"].Select(filter).Length == 0)
            {
                DataTable dtSpesen = addDsTable("AZKontrolleSpesen", "AZKontrolleSpesen", true, false, new string[] { PK_Auftrag.ToString(), Guid.Empty.ToString(), PK_PersonMa.ToString(), ((int)KoModus).ToString() });

                // Editable flags follow the original prices. Example: PreisProEinheitOrig 12.5
                // makes the price editable, while 0 locks it. The columns are added only once.
                if (!dtSpesen.Columns.Contains("PreisProEinheitEditable"))
                    dtSpesen.Columns.Add("PreisProEinheitEditable", typeof(Boolean), "PreisProEinheitOrig > 0");
                if (!dtSpesen.Columns.Contains("PreisProEinheitVerEditable"))
                    dtSpesen.Columns.Add("PreisProEinheitVerEditable", typeof(Boolean), "PreisProEinheitVerOrig > 0");
            }

            DsDaten.Tables["AZKontrolleSpesen"].DefaultView.RowFilter = filter;

            if (!DsDaten.Tables.Contains("SpesenartSelect"))
                GetSpesenArtSelect();
        }

        /// <summary>
        /// Saves working-time rows, then expense rows if they were loaded, then queues the
        /// interface export, all in one transaction. Any exception rolls back every step, including
        /// the already written AZ rows, and is thrown again.
        /// </summary>
        public void Update()
        {
            try
            {
                var oAZKontrolleAZ = getDataAccessObject("AZKontrolleAZ", true);

                BeginnTran();
                oAZKontrolleAZ.Update(DsDaten.Tables["AZKontrolleAZ"]);

                if (DsDaten.Tables.Contains("AZKontrolleSpesen"))
                {
                    var oAZKontrolleSpesen = getDataAccessObject("AZKontrolleSpesen", true);
                    oAZKontrolleSpesen.Update(DsDaten.Tables["AZKontrolleSpesen"]);
                }
                // The export is triggered only when a control row exists, keyed by that row's
                // concert collection order.
                if (DsDaten.Tables["AZKontrolle"].Rows.Count > 0)
                {
                    Guid pk_KonSammelAuftrag = DsDaten.Tables["AZKontrolle"].Rows[0].Field<Guid>("PK_KonzertSammelAuftrag");
                    TriggerInterfaceExportInsert(pk_KonSammelAuftrag, typeof(AZKontrolle).ToString(), "/WorkingTime");
                }
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw (ex);
            }
        }

        /// <summary>
        /// Saves the additional-function rows and then runs the recalculation procedure for the
        /// order and the current user in the same transaction. GetDatenAddFunktion must have loaded
        /// the table first.
        /// </summary>
        public void UpdateAddFunktion()
        {
            try
            {
                var oAZKontrolleAddFunktion = getDataAccessObject("AZKontrolleAddFunktion", true);
                BeginnTran();
                oAZKontrolleAddFunktion.Update(DsDaten.Tables["AZKontrolleAddFunktion"]);

                ExecuteCommandNonQuery("eCert_AuftragZuArbeitspaketZuAuftragnehmerCalc@Upd",
                      CommandType.StoredProcedure, new ProzedurParameter[]{
                             new ProzedurParameter("@PK_KonzertSammelauftrag", this.PK_KonzertSammelauftrag)
                            ,new ProzedurParameter("@FK_User",Midetec.eCLib.User.PK_Person)
                          },
                      Trans);

                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw (ex);
            }
        }

        /// <summary>
        /// Fügt ein Datum hinzu wenn es noch nicht vorhanden ist
        /// </summary>
        /// <param name="Datum"></param>
        public bool AddDatumRow(DateTime Datum)
        {
            // Checks only the filtered view, so the same date can exist for other persons. Deleted
            // rows are not in the view, so a deleted date can be added again as a new row.
            DataTable dtDatum = DsDaten.Tables["AZKontrolleDatum"].DefaultView.ToTable();
            if (dtDatum.Select(string.Format("Datum = '{0}'", Datum.Date)).Length != 0)
                return false;
            else
            {
                DataRow datum = DsDaten.Tables["AZKontrolleDatum"].NewRow();
                // A fresh PK_Unique marks a row that exists only locally, with zero time and zero
                // expenses until values are booked.
                datum["PK_Unique"] = Guid.NewGuid();
                datum["Datum"] = Datum.Date;
                datum["FK_PersonMa"] = PK_PersonMa;
                datum["ZeitTag"] = 0;
                datum["SpesenTag"] = 0;
                // Exact comparison including time of day. A row added with DateTime.Now is flagged
                // only if that value equals Kontrolldatum exactly.
                datum["IsKoDatum"] = (Datum == Kontrolldatum);
                DsDaten.Tables["AZKontrolleDatum"].Rows.Add(datum);
                return true;
            }

        }

        /// <summary>
        /// Works on whatever rows the AZ view currently shows, which is the person and date of the
        /// last GetDatenAZ. The view is copied first so deletions do not disturb the loop. Each row
        /// is either deleted or reset by DeleteAZ.
        /// </summary>
        public void ResetDatum(DateTime date)
        {
            foreach (DataRow dr in DsDaten.Tables["AZKontrolleAZ"].DefaultView.ToTable().Rows)
            {
                DeleteAZ((Guid)dr["PK_AZ"]);
            }
        }

        /// <summary>
        /// Working-time rows are cleared first. The date row itself is deleted only when it is not
        /// the protected date, and true is returned only if a row was actually deleted.
        /// </summary>
        public bool DeleteDatum(DateTime date)
        {
            ResetDatum(date);

            if (CheckDeleteDatum(date))
            {
                DataRow[] DataRow_AZKontrolleDatum;
                DataRow_AZKontrolleDatum = DsDaten.Tables["AZKontrolleDatum"].Select(string.Format("FK_PersonMa = '{0}' and Datum = '{1}'", PK_PersonMa, date.Date));

                if (DataRow_AZKontrolleDatum.Length != 0)
                {
                    DataRow_AZKontrolleDatum[0].Delete();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The protected date is the control date when one is set, otherwise today. Example: with
        /// no control date, today returns false and any other day returns true.
        /// </summary>
        public bool CheckDeleteDatum(DateTime date)
        {
            if (date.Date != (KoDatumSet ? Kontrolldatum.Date : DateTime.Now.Date))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Setzt die AZ-Zeile auf den Ausgangszustand zurück.
        /// Wird alsoDeleteSpesen gesetzt UND sind die Spesen nicht auf dem Auftrag, wird auch die zugehörige Spesenzeile zurückgesetzt
        /// </summary>
        /// <param name="PK_AZ"></param>
        /// <param name="alsoDeleteSpesen"></param>
        public void ResetAZ(Guid PK_AZ, bool alsoDeleteSpesen)
        {
            // Keeps the row but moves both times to midnight of its ZeitVon date and empties the
            // hours, minutes, description and kilometres.
            DataRow[] row = DsDaten.Tables["AZKontrolleAZ"].Select("PK_AZ = '" + PK_AZ + "'");
            if (row.Length != 0)
            {
                DateTime dateTime = Convert.ToDateTime(row[0]["ZeitVon"]);
                row[0]["ZeitVon"] = dateTime.Date;
                row[0]["ZeitBis"] = dateTime.Date;
                row[0]["ZeitH"] = DBNull.Value;
                row[0]["ZeitMin"] = DBNull.Value;
                row[0]["ZeitHVer"] = DBNull.Value;
                row[0]["ZeitMinVer"] = DBNull.Value;
                row[0]["Beschreibung"] = DBNull.Value;
                row[0]["Km"] = DBNull.Value;

                // Expense rows are only touched for per-row expenses and when the caller asks for
                // it.
                if (!SpesenAufAuftrag & alsoDeleteSpesen)
                {
                    if (SpesenExists(PK_AZ) && DsDaten.Tables.Contains("AZKontrolleSpesen"))
                    {
                        DataRow[] spesen = DsDaten.Tables["AZKontrolleSpesen"].Select("FK_AZ = '" + PK_AZ + "'");
                        // Only Modified or Added expense rows are deleted. Unchanged rows loaded
                        // from the database stay, and deleting an Added row removes it from the
                        // table entirely.
                        foreach (DataRow dr in spesen)
                            if (dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Added)
                                dr.Delete();
                    }
                    row[0]["SpesenKO"] = DBNull.Value;
                    row[0]["SpesenZE"] = DBNull.Value;
                }

                // Totals are recomputed for the date stored by GetDatenAZ. Expense totals are
                // recomputed only when expenses were cleared.
                CalculateGesamt();
                if (!SpesenAufAuftrag & alsoDeleteSpesen) CalculateSpesen();
            }
        }

        /// <summary>
        /// Kopier eine AZ-Zeile und setzt den Key und die NeuFlag zurück.
        /// </summary>
        /// <param name="PK_AZ"></param>
        public void CloneAZ(Guid PK_AZ)
        {
            // The copy gets a new key and Neu set to true, keeps every other value except times
            // and amounts, and is appended to the table. The sorted view places it. A missing
            // source row does nothing.
            DataRow[] row = DsDaten.Tables["AZKontrolleAZ"].Select("PK_AZ = '" + PK_AZ + "'");

            if (row.Length == 0 ) return;

            //neue Zeile
            DataRow azZeile = DsDaten.Tables["AZKontrolleAZ"].NewRow();

            //Werte kopieren mit Ausnahme bestimmter Spalten
            foreach (DataColumn col in azZeile.Table.Columns)
            {
                object val;
                switch (col.ColumnName)
                {
                    case "PK_AZ":
                        val = Guid.NewGuid();
                        break;
                    case "Neu":
                        val = true;
                        break;
                    case "ZeitVon":
                    case "ZeitBis":
                        // Only the day is kept. Example: a source From of 08:30 becomes midnight
                        // of the same day.
                        val = Convert.ToDateTime(row[0][col.ColumnName]).Date;
                        break;
                    case "ZeitH":
                    case "ZeitMin":
                    case "ZeitHVer":
                    case "ZeitMinVer":
                    case "Beschreibung":
                    case "Km":
                    case "SpesenKO":
                    case "SpesenZE":
                        val = DBNull.Value;
                        break;
                    default:
                        val = row[0][col.ColumnName];
                        break;
                }
                azZeile[col.ColumnName] = val;
            }

            //neue Zeile in die Tabelle einfügen
            DsDaten.Tables["AZKontrolleAZ"].Rows.Add(azZeile);
        }

        /// <summary>
        /// Wenn Zeile nicht gelöscht werden darf -> resetAZ() um diese auf den Ausgangszustand zurückzusetzen
        /// </summary>
        /// <param name="PK_AZ"></param>
        /// 
        public void DeleteAZ(Guid PK_AZ)
        {
            // Rows.Find relies on PK_AZ being the table's primary key. When deleting is not
            // allowed, or the row is missing, ResetAZ runs instead and clears the row together
            // with its expenses.
            if (CheckDeleteAZ(PK_AZ))
            {
                DataRow row = DsDaten.Tables["AZKontrolleAZ"].Rows.Find(PK_AZ);
                row.Delete();

                CalculateGesamt();
                if (!SpesenAufAuftrag) CalculateSpesen();
            }
            else
            {
                ResetAZ(PK_AZ, true);
            }
        }

        /// <summary>
        /// Prüft das "Von" und "Bis"-Datum bzw. errechnet die Gesamtzeit
        /// </summary>
        /// <param name="column"></param>
        public void CheckEingabe(Guid pk_AZ, string column)
        {
            // Rows missing from the table are ignored.
            DataRow row = DsDaten.Tables["AZKontrolleAZ"].Rows.Find(pk_AZ);
            if (row == null) return;

            //Wenn die Zeiten nicht gültig sind werden sie auf das heutige Datum gesetzt und flexDaten ist leer.
            //Deshalb ist die Null-Prüfung hier nötig!

            DateTime dateZeitVon = ConvertEx.ValueOrDefault<DateTime>(row["ZeitVon"], DateTime.Today);
            DateTime dateZeitBis = ConvertEx.ValueOrDefault<DateTime>(row["ZeitBis"], DateTime.Today);
            DateTime datumAZkontrolleAZ = (DateTime)row["Datum"];

            // Both times are moved onto the row's Datum while keeping their time of day. Example:
            // Datum on the 3rd and From on the 1st at 08:15 give the 3rd at 08:15.
            if (dateZeitVon.Date != datumAZkontrolleAZ.Date)
            {
                dateZeitVon = datumAZkontrolleAZ.Date.Add(dateZeitVon.TimeOfDay);

                row["ZeitVon"] = dateZeitVon;
            }

            if (dateZeitBis.Date != datumAZkontrolleAZ.Date)
            {
                dateZeitBis = datumAZkontrolleAZ.Date.Add(dateZeitBis.TimeOfDay);

                row["ZeitBis"] = dateZeitBis;
            }

            //AZKontrolle  USD-Add_-_Bugfixing_Mo_215100_2015_08_06_Eintget-3848

            if (column == "ZeitVon" || column == "ZeitBis")
            {
                // Because both ends now share one date, the span is under a day, so Hours and
                // Minutes describe it fully. Example: 08:00 to 17:30 gives 9 and 30, written to
                // both the actual and the credited columns.
                TimeSpan ts = dateZeitBis - dateZeitVon;

                // For a negative span the end just typed is kept and the other end is set to it,
                // so the span becomes zero. Example: changing From to 18:00 with To at 17:00 moves
                // To to 18:00.
                if (ts.Minutes < 0 || ts.Hours < 0)
                {
                    if (column == "ZeitVon")
                        row["ZeitBis"] = dateZeitVon;
                    else
                        row["ZeitVon"] = dateZeitBis;
                    row["ZeitH"] = "0";
                    row["ZeitMin"] = "0";
                    row["ZeitHVer"] = "0";
                    row["ZeitMinVer"] = "0";
                }
                else
                {
                    row["ZeitH"] = ts.Hours;
                    row["ZeitMin"] = ts.Minutes;
                    row["ZeitHVer"] = ts.Hours;
                    row["ZeitMinVer"] = ts.Minutes;
                }
            }
            else if (column == "ZeitH" || column == "ZeitMin")
            {
                //In Workingtime-Mode Editable!
                uint iStd, iMin;

                //bei der manuellen Eingabe kann auch irgendein Blödsinn eingegeben werden.
                if (!uint.TryParse(Convert.ToString(row["ZeitH"]), out iStd))
                    row["ZeitHVer"] = row["ZeitH"] = 0;
                if (!uint.TryParse(Convert.ToString(row["ZeitMin"]), out iMin))
                    row["ZeitMinVer"] = row["ZeitMin"] = 0;

                // Minutes over 59 are carried into hours. Example: 135 gives result 2, hours plus
                // 2 and minutes 15.
                if (column == "ZeitMin" && iMin > 59)
                {
                    uint result = Convert.ToUInt32(Math.Floor(iMin / (decimal)60));
                    iStd += result;
                    row["ZeitH"] = iStd;
                    iMin -= result * (uint)60;
                    row["ZeitMin"] = iMin;
                }

                //Solwohl "Ist" als auch "Gutgeschrieben" werden auf denselben Wert gesetzt.
                row[column + "Ver"] = row[column];

                //"Bis" Datum auf den neuen Wert setzen
                row["ZeitBis"] = dateZeitVon.AddMinutes((iStd * 60) + iMin);
            }
            else if (column == "ZeitMinVer")
            {
                //Bei diesem Mode ist nur der Verrechenbare Wert editierbar
                //bei der manuellen Eingabe kann auch irgendein Blödsinn eingegeben werden.
                uint iMin;
                // Only the credited minutes are normalised here. Example: 75 adds 1 to ZeitHVer
                // and leaves 15. Unparsable input becomes 0.
                if (!uint.TryParse(Convert.ToString(row["ZeitMinVer"]), out iMin))
                {
                    row["ZeitMinVer"] = 0;
                }
                else if (iMin > 59)
                {
                    uint result = Convert.ToUInt32(Math.Floor(iMin / (decimal)60));
                    int strIstHrVer = Convert.ToInt32(row["ZeitHVer"]);
                    row["ZeitHVer"] = strIstHrVer + result;
                    row["ZeitMinVer"] = iMin - (result * 60);
                }
            }
        }

        public void CheckEingabeSpesen(Guid PK_AZZuSpesenart, string column, string tableName = "AZKontrolleSpesen")
        {
            // Looks the row up by key in the named table, which defaults to AZKontrolleSpesen, and
            // returns without changes when it is missing.
            DataRow row = DsDaten.Tables[tableName].Rows.Find(PK_AZZuSpesenart);
            if (row == null) return;

            RefreshAZGrids = true;

            switch (column)
            {
                case "Einheiten":
                    // Entering actual units copies them to the credited units. Entering credited
                    // units leaves the actual ones alone and only fills an empty actual value with
                    // 0.
                    row["EinheitenVer"] = row["Einheiten"];
                    break;
                case "EinheitenVer":
                    if (IsNull(row["Einheiten"]))
                        row["Einheiten"] = 0;
                    break;
                case "PreisProEinheit":
                    row["PreisProEinheitVer"] = row["PreisProEinheit"];
                    break;
                case "FK_Waehrung":
                    string waehrung = Convert.ToString(row["FK_Waehrung"]);
                    if (!string.IsNullOrEmpty(waehrung))
                    {
                        // Rows.Find needs the currency table's primary key. The chosen currency's
                        // BuchKurs becomes the row's TransitionRate, which converts the amount
                        // below.
                        DataRow waehrungCurr = DsMetaDaten.Tables["hilWaehrung"].Rows.Find(waehrung);
                        if (waehrungCurr != null)
                        {
                            row["TransitionRate"] = waehrungCurr["BuchKurs"];
                        }
                    }
                    break;
                case "ClusteredAudit":
                    //Wenn 'Clusterd Audit' nicht an ist, dann auch die zusätzlichen Felder zurück setzen.
                    if (!Convert.ToBoolean(row["ClusteredAudit"]))
                    {
                        row["ClusteredAoNumbers"] = DBNull.Value;
                        row["Percentage"] = 1;
                    }
                    break;
                case "Percentage":
                    // The share must lie between 0 and 1. An empty value or something like 1.5
                    // becomes 1.
                    if (IsNull(row["Percentage"]) || Convert.ToDecimal(row["Percentage"]) > 1 || Convert.ToDecimal(row["Percentage"]) < 0)
                        row["Percentage"] = 1;
                    break;
            }

            #region Gesamtbetrag und Währungs-Umrechnung

            // Empty values count as 0 for amounts and as 1 for the rate and the share, so they do
            // not zero out the totals.
            decimal einheiten = Convert.ToDecimal(IsNull(row["Einheiten"], 0).ToString());
            decimal preis = Convert.ToDecimal(IsNull(row["PreisProEinheit"], 0).ToString());
            decimal einheitenVer = Convert.ToDecimal(IsNull(row["EinheitenVer"], 0).ToString());
            decimal preisVer = Convert.ToDecimal(IsNull(row["PreisProEinheitVer"], 0).ToString());
            decimal tr = Convert.ToDecimal(IsNull(row["TransitionRate"], 1).ToString());
            decimal prz = Convert.ToDecimal(IsNull(row["Percentage"], 1).ToString());

            // Example: 3 units at 20 give Gesamt 60.00, a rate of 1.2 gives TotalCurrency 50.00,
            // and a share of 0.5 gives Total 25.00. A rate of 0 gives TotalCurrency 0 instead of
            // dividing.
            if (Convert.ToString(row["PreisProEinheit"]) != "" && Convert.ToString(row["Einheiten"]) != "")
            {
                row["Gesamt"] = Convert.ToDecimal(einheiten * preis).ToString("0.00");
                if (tr != 0)
                    row["TotalCurrency"] = Convert.ToDecimal(Convert.ToDecimal(row["Gesamt"]) / tr).ToString("0.00");
                else
                    row["TotalCurrency"] = 0;
                row["Total"] = Convert.ToDecimal(Convert.ToDecimal(row["TotalCurrency"]) * prz).ToString("0.00");
            }
            else
            {
                row["Gesamt"] = DBNull.Value;
                row["TotalCurrency"] = DBNull.Value;
                row["Total"] = DBNull.Value;
            }
            // The credited amount is just credited units times credited price, with no rate and no
            // share applied.
            if (Convert.ToString(row["PreisProEinheitVer"]) != "" && Convert.ToString(row["EinheitenVer"]) != "")
                row["GesamtVer"] = Convert.ToDecimal(einheitenVer * preisVer).ToString("0.00");
            else
                row["GesamtVer"] = DBNull.Value;

            #endregion
        }

        /// <summary>
        /// Errechnet die Gesamtarbeitszeit
        /// </summary>
        public void CalculateGesamt()
        {
            // Sums hours and minutes of the rows in the current AZ view, which is one person and
            // one date. Example: 1:40, 2:30 and 0:50 give 3 hours and 120 minutes, which become 5
            // hours and 0 minutes.
            int Std = 0;
            int Min = 0;
            foreach (DataRowView row in DsDaten.Tables["AZKontrolleAZ"].DefaultView)
            {
                int i;
                if (int.TryParse(Convert.ToString(row["ZeitH"]), out i))
                    Std += i;
                if (int.TryParse(Convert.ToString(row["ZeitMin"]), out i))
                    Min += i;
            }

            if (Min > 59)
            {
                int remain = Min % 60;
                Std += Min / 60;
                Min = remain;
            }
            else if (Min < -59)
            {
                int remain = Min % 60;
                Std += Min / 60;
                Min = remain;
            }


            DataRow[] drDatum = DsDaten.Tables["AZKontrolleDatum"].Select("FK_PersonMA='" + PK_PersonMa + "' and Datum='" + datum.Date + "'", "", DataViewRowState.CurrentRows);
            if (drDatum.Length != 0)
            {
                // The day's time is stored in decimal hours with two places. Example: 7 hours 20
                // minutes gives 7.33.
                drDatum[0]["ZeitTag"] = decimal.Round(Convert.ToDecimal((Std * 60.0d + Min) / 60.0d), 2);
            }

            decimal total = 0;
            // The order total is the sum of ZeitTag over the person's current date rows and is
            // written to the single AZKontrolle row. Deleted days do not count.
            foreach (DataRow dr in DsDaten.Tables["AZKontrolleDatum"].Select("FK_PersonMA='" + PK_PersonMa + "'", "", DataViewRowState.CurrentRows))
                total += Convert.ToDecimal(dr["ZeitTag"]);

            DsDaten.Tables["AZKontrolle"].Rows[0]["ZeitGesamt"] = total;
        }

        /// <summary>
        /// Errechnet die Gesamttspesen für die Spesenseite und per Datum in der Datumstabelle.
        /// </summary>
        public void CalculateSpesen()
        {
            CalculateSpesen(Guid.Empty);
        }

        /// <summary>
        /// Errechnet die Gesamttspesen für die Spesenseite (wenn nicht "Spesen auf Auftragsebene" aktiviert ist)
        /// und per Datum in der Datumstabelle.
        /// </summary>
        public void CalculateSpesen(Guid PK_AZ)
        {
            // Sums Total and GesamtVer over the visible expense rows. If no row has a Total but
            // credited amounts exist, the credited sum is used instead.
            decimal total, totalVer; total = totalVer = 0;
            if (DsDaten.Tables.Contains("AZKontrolleSpesen"))
            {
                foreach (DataRowView row in DsDaten.Tables["AZKontrolleSpesen"].DefaultView)
                {
                    // Deleted or detached rows contribute nothing to the sums.
                    if (row.Row.RowState == DataRowState.Deleted || row.Row.RowState == DataRowState.Detached) continue;

                    total += Convert.ToDecimal(IsNull(row.Row["Total"], 0));
                    totalVer += Convert.ToDecimal(IsNull(row.Row["GesamtVer"], 0));
                }

                if (total == 0 && totalVer != 0)
                    total = totalVer;
            }


            // With order-level expenses, the sum goes straight into SpesenGesamt and no per-row or
            // per-day values are written.
            if (SpesenAufAuftrag)
            {
                DsDaten.Tables["AZKontrolle"].Rows[0]["SpesenGesamt"] = total;
            }
            else
            {
                if (PK_AZ != Guid.Empty)
                {
                    if (DsDaten.Tables.Contains("AZKontrolleSpesen"))
                    {
                        DataRow row = DsDaten.Tables["AZKontrolleAZ"].Rows.Find(PK_AZ);
                        {
                            // Stores the expense sum on the given working-time row, in the column
                            // chosen by SpesenCol for the current mode.
                            row[SpesenCol] = total;
                        }
                    }
                }

                // The day's expenses are the sum of that column over the working-time rows in the
                // current AZ view.
                decimal totalAZ = 0;
                foreach (DataRowView row in DsDaten.Tables["AZKontrolleAZ"].DefaultView)
                {
                    if (row.Row.RowState == DataRowState.Deleted || row.Row.RowState == DataRowState.Detached) continue;

                    totalAZ += Convert.ToDecimal(IsNull(row.Row[SpesenCol], 0));
                }

                // Joins the date view's person filter, set by GetDatenDatum, with the date from
                // GetDatenAZ. SpesenTag is written only when exactly one date row matches.
                DataRow[] drDatum = DsDaten.Tables["AZKontrolleDatum"].Select(DsDaten.Tables["AZKontrolleDatum"].DefaultView.RowFilter + " and Datum = '" + datum.Date + "'");
                if (drDatum.Length == 1)
                {
                    drDatum[0]["SpesenTag"] = totalAZ;
                }

                // SpesenGesamt becomes the sum of SpesenTag over the person's visible date rows.
                // Example: days with 40 and 15.50 give 55.50.
                decimal totalDatum = 0;
                foreach (DataRowView d in DsDaten.Tables["AZKontrolleDatum"].DefaultView)
                {
                    if (d.Row.RowState == DataRowState.Deleted || d.Row.RowState == DataRowState.Detached) continue;

                    totalDatum += Convert.ToDecimal(IsNull(d.Row["SpesenTag"], 0));
                }

                DsDaten.Tables["AZKontrolle"].Rows[0]["SpesenGesamt"] = totalDatum;
            }
        }

        /// <summary>
        /// Loads the expense-type list with a single empty parameter. The callers load it only
        /// while the table is missing.
        /// </summary>
        private void GetSpesenArtSelect()
        {
            addDsTable("SpesenartSelect", new string[] { "" });
        }

        /// <summary>
        /// Setzt die Spesenart-Zeile auf den Ausgangszustand zurück.
        /// Ist die Spesenart als Standard für die Kontrolle/Zeit hinterlegt wird zusätzlich der Preis/Einheit zurückgesetzt.
        /// </summary>
        /// <param name="PK_AZZuSpesenart"></param>
        public void ResetSpesen(Guid PK_AZZuSpesenart)
        {
            // Clears the amounts, returns to the main currency when one exists with rate 1, ends
            // clustering, sets the share to 1 and restores the original unit price. Totals are not
            // recalculated here.
            DataRow row = DsDaten.Tables["AZKontrolleSpesen"].Rows.Find(PK_AZZuSpesenart);
            if (row != null)
            {
                row["Einheiten"] = DBNull.Value;
                row["EinheitenVer"] = DBNull.Value;
                row["Gesamt"] = DBNull.Value;
                row["GesamtVer"] = DBNull.Value;
                row["TotalCurrency"] = DBNull.Value;
                row["Total"] = DBNull.Value;

                if (Waehrung.MainWaehrung != null) row["FK_Waehrung"] = Waehrung.MainWaehrung["PK_Waehrung"];
                row["TransitionRate"] = 1;

                row["ClusteredAudit"] = 0;
                row["ClusteredAoNumbers"] = DBNull.Value;
                row["Percentage"] = 1;
                row["Anmerkung"] = DBNull.Value;

                row["PreisProEinheit"] = row["PreisProEinheitOrig"];

                row["FK_PaymentMethod"] = DBNull.Value;
                row["FilesExists"] = 0;
            }
        }

        /// <summary>
        /// Kopier eine Spesenart-Zeile und setzt den Key und die NeuFlag zurück.
        /// </summary>
        /// <param name="PK_AZZuSpesenart"></param>
        public void CloneSpesen(Guid PK_AZZuSpesenart)
        {
            // The copy gets a new key and no ID, amounts, note or payment method, and FilesExists
            // is 0. It is inserted right after its source in the table so both appear together.
            DataRow[] row = DsDaten.Tables["AZKontrolleSpesen"].Select(String.Format("PK_AZZuSpesenart = '{0}'", PK_AZZuSpesenart));

            if (row.Length != 0)
            {
                DataRow spesenZeile = DsDaten.Tables["AZKontrolleSpesen"].NewRow();

                foreach (DataColumn col in row[0].Table.Columns)
                {
                    object val;
                    switch (col.ColumnName)
                    {
                        case "PK_AZZuSpesenart":
                            val = Guid.NewGuid();
                            break;
                        case "ID_AZZuSpesenart":
                        case "Einheiten":
                        case "EinheitenVer":
                        case "Gesamt":
                        case "GesamtVer":
                        case "TotalCurrency":
                        case "Total":
                        case "Anmerkung":
                        case "FK_PaymentMethod":
                            val = DBNull.Value;
                            break;
                        case "FilesExists":
                            val = 0;
                            break;
                        default:
                            val = row[0][col.ColumnName];
                            break;
                    }
                    spesenZeile[col.ColumnName] = val;
                }

                DsDaten.Tables["AZKontrolleSpesen"].Rows.InsertAt(spesenZeile, DsDaten.Tables["AZKontrolleSpesen"].Rows.IndexOf(row[0]) + 1);
            }
        }

        /// <summary>
        /// Wenn Zeile nicht gelöscht werden darf -> resetSpesen() um diese auf den Ausgangszustand zurückzusetzen
        /// </summary>
        /// <param name="PK_AZZuSpesenart"></param>
        public void DeleteSpesen(Guid PK_AZZuSpesenart)
        {
            // Deletes the row when allowed, otherwise resets it so that a default expense line
            // stays in place.
            if (CheckDeleteSpesen(PK_AZZuSpesenart))
            {
                DataRow row = DsDaten.Tables["AZKontrolleSpesen"].Rows.Find(PK_AZZuSpesenart);
                if (row != null) row.Delete();
            }
            else
                ResetSpesen(PK_AZZuSpesenart);
        }

        /// <summary>
        /// Existieren Spesen für diese AZ-Zeile bzw. werden diese aufgrund von "Spesen auf Auftrag" auf Auftragsebene editiert.
        /// </summary>
        /// <param name="PK_AZ"></param>
        /// <returns>true wenn Spesen existieren, false wenn nicht</returns>
        public bool SpesenExists(Guid PK_AZ)
        {
            // At order level, and for unknown rows, this answers false. Otherwise it is true only
            // when the row's expense column is above 0, so 0 or empty give false.
            if (SpesenAufAuftrag)
                return false;

            DataRow row = DsDaten.Tables["AZKontrolleAZ"].Rows.Find(PK_AZ);
            if (row == null)
                return false;

            return Convert.ToDecimal(IsNull(row[SpesenCol], 0)) > 0;
        }

        /// <summary>
        /// Prüft ob wir 'lösche-Zeile' oder 'reset-Row' anzeigt werden soll (/besser sagt).
        /// 
        /// original: Ausnahme ist die Spesenart Fahrtkosten, wenn das Feld für eine automatische
        /// Berechnung nicht leer ist.
        /// Neu: Wenn die ausgewählte Spesenart standardmäßig in dieser Spalte hinterlegt ist, 
        /// Kann sie nicht gelöscht werden.
        /// </summary>
        /// <param name="PK_AZZuSpesenart"></param>
        /// <returns></returns>
        public bool CheckDeleteSpesen(Guid PK_AZZuSpesenart)
        {
            DataRow row = DsDaten.Tables["AZkontrolleSpesen"].Rows.Find(PK_AZZuSpesenart);

            if (row == null) return false;
            // Counts the visible rows with the same expense type as this one, within the current
            // view filter.
            string filter = DsDaten.Tables["AZKontrolleSpesen"].DefaultView.RowFilter;
            if (filter.Length > 0) filter += " And ";
            filter += "FK_Spesenart = '" + row["FK_Spesenart"] + "' ";
            DataRow[] isDoubleRow = DsDaten.Tables["AZKontrolleSpesen"].Select(filter);
            int isDouble = isDoubleRow.Length;
            bool isDefaultRow = false;
            isDefaultRow = isDoubleRow[0].FieldI<Boolean>("ShowByDefault");
            // Deletable when the type appears more than once, or when the first row of that type
            // is not shown by default. A single default row gives false, so it is reset instead of
            // deleted.
            if (isDouble > 1 || !isDefaultRow)
                return true;
            return false;
        }

        /// <summary>
        /// Prüft ob wir 'lösche-Zeile' oder 'reset-Row' anzeigt werden soll (/besser sagt).
        /// 
        /// Original: Ausnahme ist die Erste Zeile des Tages, wenn der Tag nicht das Kontrolldatum
        /// ist oder nicht AZ von Kontrolle verwenden -> AzVonKv.
        /// Neu: Wenn die ausgewählte AZ-Zeile standardmäßig als die Zeile des Kontrolldatums 
        /// hinterlegt ist, kann sie nicht gelöscht werden.
        /// </summary>
        /// <param name="PK_AZ"></param>
        /// <returns></returns>
        public bool CheckDeleteAZ(Guid PK_AZ)
        {
            // A missing row counts as not deletable, which makes DeleteAZ reset it instead.
            DataRow row = DsDaten.Tables["AZKontrolleAZ"].Rows.Find(PK_AZ);
            if (row == null) return false;

            bool containsAPs = Convert.ToBoolean(row["ContainsAPs"]);

            // Starts from the AZ view filter set by GetDatenAZ, so only rows of the same person
            // and date are counted.
            string filter = DsDaten.Tables["AZKontrolleAZ"].DefaultView.RowFilter;

            // Rows with work packages match on the work package and, if the column exists, on the
            // same or an empty work-package activity. Other rows match on the order activity.
            if (containsAPs)
            {
                if (DsDaten.Tables["AZKontrolleAZ"].Columns.Contains("FK_ArbeitspaketZuTaetigkeit"))
                {
                    filter += string.Format(" and ( (FK_ArbeitspaketZuTaetigkeit = '{0}' OR FK_ArbeitspaketZuTaetigkeit is null) AND FK_Auftragzuarbeitspaket  = '{1}')", row["FK_ArbeitspaketZuTaetigkeit"], row["FK_Auftragzuarbeitspaket"]);
                }
                else
                {
                    filter += string.Format(" and FK_Auftragzuarbeitspaket  = '{0}'", row["FK_Auftragzuarbeitspaket"]);
                }

            }
            else
            {
                filter += string.Format(" and FK_AuftragZuTaetigkeit = '{0}'", row["FK_AuftragZuTaetigkeit"]);
            }

            DataRow[] isDoubleRow = DsDaten.Tables["AZKontrolleAZ"].Select(filter);

            // A row may be deleted only when at least one other row shares its work package or
            // activity. Example: the only row for an activity gives false.
            if (isDoubleRow.Length < 2)
            {
                return false;
            }
            else
            {

                return true;
            }

        }

        /// <summary>
        /// Returns whether a date falls in a locked period. A null date, no lock row, or a lock not
        /// enabled in the workflow means unlocked. Only the first AZSperren row is read.
        /// </summary>
        public bool GetAZSperreAktiv(DateTime? date)
        {
            if (!date.HasValue)
                return false;

            if (DsDaten.Tables["AZSperren"].Rows.Count == 0) return false;

            DataRow row = DsDaten.Tables["AZSperren"].Rows[0];

            if (!Convert.ToBoolean(row["SperreInWorkflow"]))
                return false;

            DateTime von, bis;
            bool aktiv;

            if (Convert.ToBoolean(row["AutoSperre"]))
            {
                // A month that was explicitly unlocked switches the automatic lock off; the check
                // uses the date passed in and compares only the month number.
                if (date.Value.Month == Convert.ToInt32(IsNull(row["AufgesperrtMonat"], 0)))
                    return false;

                // The current UI culture's calendar supplies the month lengths used below.
                Calendar cal = CultureInfo.CurrentUICulture.Calendar;

                // Previous month and its year. January rolls back to month 12 of the previous
                // year.
                int vormonat = DateTime.Now.Month - 1;
                int jahr = DateTime.Now.Year;
                if (vormonat == 0)
                {
                    vormonat = 12;
                    jahr = DateTime.Now.Year - 1;
                }

                //Wenn die Sperre im Vormonat aktiv ist, soll trotzdem ab AutoSperreTag gesperrt werden
                //also wird zur Not das Max-Datum genommen
                if (Convert.ToBoolean(row["AutoSperreTagVormonat"]))
                {
                    // The lock day is clamped to the month length. Example: lock day 31 in a
                    // 30-day month gives the 30th.
                    if (cal.GetDaysInMonth(jahr, vormonat) < Convert.ToInt32(row["AutoSperreTag"].ToString()))
                        von = new DateTime(jahr, vormonat, cal.GetDaysInMonth(jahr, vormonat));
                    else
                        von = new DateTime(jahr, vormonat, Convert.ToInt32(row["AutoSperreTag"].ToString()));
                }
                else
                {
                    if (cal.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month) < Convert.ToInt32(row["AutoSperreTag"].ToString()))
                        von = new DateTime(DateTime.Now.Year, DateTime.Now.Month, cal.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
                    else
                        von = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Convert.ToInt32(row["AutoSperreTag"].ToString()));
                }

                //Wenn die Sperre im Vormonat aktiv ist, soll trotzdem ab AutoSperreWirksamTag gesperrt werden
                //also wird zur Not das Max-Datum genommen
                if (Convert.ToBoolean(row["AutoSperreWirksamVormonat"]))
                {
                    if (cal.GetDaysInMonth(jahr, vormonat) < Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()))
                        bis = new DateTime(jahr, vormonat, cal.GetDaysInMonth(jahr, vormonat));
                    else
                        bis = new DateTime(jahr, vormonat, Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()));
                }
                else
                {
                    if (cal.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month) < Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()))
                        bis = new DateTime(DateTime.Now.Year, DateTime.Now.Month, cal.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
                    else
                        bis = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()));
                }

                // The effective day is never earlier than the lock day.
                if (bis < von) bis = von;

                DateTime monthVormonat = DateTime.Now.Date.AddMonths(-1);
                monthVormonat = new DateTime(monthVormonat.Year, monthVormonat.Month, 1);
                // A date on or before the lock day is locked once today reaches the effective day,
                // or straight away if it lies before the first of the previous month. Example: on
                // the 10th, lock day 5 and effective day 8, both in the current month, lock every
                // date up to the 5th.
                aktiv =
                    (date.Value.Date <= von &&
                     (DateTime.Now.Date >= bis.Date ||
                      date.Value.Date < monthVormonat));
            }
            else
            {
                // Manual lock: every date on or before the stored lock date is locked.
                von = Convert.ToDateTime(row["SperrDatum"].ToString());
                aktiv = date <= von.Date;
            }
            return aktiv;
        }

        public void GetDatenSollIst(Guid PK_Konzertsammelauftrag)
        {
            // Constraints stay off while both tables load and the relation is added.
            this.DsDaten.EnforceConstraints = false;
            addDsTable("AZKontrolleSollIst", "AZKontrolleSollIst", true, false, new string[] { PK_Konzertsammelauftrag.ToString() });
            addDsTable("AZKontrolleSollIstFunktion", "AZKontrolleSollIstFunktion", true, false, new string[] { PK_Konzertsammelauftrag.ToString() });

            // Adding the relation also creates a unique constraint on the parent FK_Arbeitspaket
            // and a foreign key on the child. Re-enabling constraints then checks the loaded rows
            // and throws if they break either constraint.
            if (!this.DsDaten.Relations.Contains("AZKontrolleSollIst_AZKontrolleSollIstFunktion"))
                this.DsDaten.Relations.Add(
                        "AZKontrolleSollIst_AZKontrolleSollIstFunktion",
                            this.DsDaten.Tables["AZKontrolleSollIst"].Columns["FK_Arbeitspaket"],
                            this.DsDaten.Tables["AZKontrolleSollIstFunktion"].Columns["FK_Arbeitspaket"]
                    );
            this.DsDaten.EnforceConstraints = true;
        }

        /// <summary>
        /// Loads the additional-function rows that UpdateAddFunktion later saves.
        /// </summary>
        public void GetDatenAddFunktion(Guid PK_Konzertsammelauftrag, Guid fk_person)
        {
            addDsTable("AZKontrolleAddFunktion", new string[] { PK_Konzertsammelauftrag.ToString(), fk_person.ToString() });
        }

        public void GetDatenKontrolleRechnung(Guid fk_KonZertsammelauftrag, Guid pk_person, int modus)
        {
            addDsTable("RechnungZuKonzertsammelauftrag", new string[] { fk_KonZertsammelauftrag.ToString(), pk_person.ToString(), modus.ToString() });

            // The invoice counts as closed only when a first row exists and its Abgeschlossen flag
            // is true. Otherwise the flag is set back to false.
            if (DsDaten.Tables.Contains("RechnungZuKonzertsammelauftrag") && DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows.Count > 0
                && Convert.ToBoolean(DsDaten.Tables["RechnungZuKonzertsammelauftrag"].Rows[0]["Abgeschlossen"]))
            {
                rechnungAbgeschlossen = true;
            }
            else
                rechnungAbgeschlossen = false;
        }
    }
}
