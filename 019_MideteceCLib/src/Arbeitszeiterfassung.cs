/*
 * Loads and saves time entries for one employee and day through named data access objects.
 * GetMetaDaten fills the static lookup DataSet and reads the ValidateArbeitspakt setting. GetDaten
 * adds entries to the Arbeitszeiterfassung table of DsDaten and filters its default view, and
 * Update writes that table back inside a transaction. Other methods return standalone lookup
 * tables, compute lock dates from the AZSperren table, and close or reopen the first
 * ArbeitszeiterfassungStd row. UseAZMandantentrennung reads DsMeta, so GetMetaDaten must run
 * before it, and AZAbschliessen needs GetArbeitszeiterfassungStd to have loaded its row first.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class Arbeitszeiterfassung : eCDataLib, IDataLib
    {
        /// <summary>
        /// Reads a static field, so every instance sees the value from whichever instance last ran
        /// GetMetaDaten with the setting present.
        /// </summary>
        public  bool ValidateArbeitspakt { get { return _ValidateArbeitspakte; } }
        
        /// <summary>
        /// Starts as true and changes only when the ValidateArbeitspakt setting exists; otherwise
        /// it keeps its last value.
        /// </summary>
        private static bool _ValidateArbeitspakte = true;

        /// <summary>
        /// Static, so all Arbeitszeiterfassung instances share one lookup DataSet through the
        /// _DsMeta override.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Set by GetDaten from a stored procedure for the person in param[0]; it stays false until
        /// GetDaten has run.
        /// </summary>
        private bool _AllowEditAZZuschlag = false;

        public bool AllowEditAZZuschlag
        {
            get { return _AllowEditAZZuschlag; }

        }
        public Arbeitszeiterfassung()
        {
        }
        public bool UseAZMandantentrennung
        {
            // True only when the MandantTableToModule table exists in DsMeta, has at least one
            // row, and that first row's SetGlobalAllowed is false.
            get { return DsMeta.Tables.Contains("MandantTableToModule") && DsMeta.Tables["MandantTableToModule"].Rows.Count > 0 && !Convert.ToBoolean(DsMeta.Tables["MandantTableToModule"].Rows[0]["SetGlobalAllowed"]); }
        }
        public override void GetMetaDaten()
        {
            // A new DataSet replaces the old one, so lookup tables from an earlier call are
            // discarded rather than added twice.
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            dsMeta.Tables.Add(GetHilfsDaten("AZHerkunft", false, true, StDeletedRow.Show));
            dsMeta.Tables.Add(GetHilfsDatenLeer("AZZuschlag", StDeletedRow.Show));

            // A present setting must convert with Convert.ToBoolean, for example "True" or
            // "False", or the call throws.
            string validateApt = LoadEinstellung("ValidateArbeitspakt");
            if (validateApt != null) _ValidateArbeitspakte = Convert.ToBoolean(validateApt);


            // Loaded with the key "Arbeitszeiterfassung"; UseAZMandantentrennung reads
            // SetGlobalAllowed from the first row of this table.
            IDataAccessLayerBase.IDataAccessObject MandantTableToModule = getDataAccessObject("MandantTableToModule");
            dsMeta.Tables.Add(MandantTableToModule.GetDaten("Arbeitszeiterfassung"));

            dsMeta.Tables.Add(GetMitarbeiter("Mitarbeiter"));
        }
        
        /// <summary>
        /// Laden der Daten zu den Aufträgen zu den Arbeitspakete
        /// </summary>
        /// <returns>Datatable</returns>
        public DataTable GetAuftragZuArbeitspaketDaten(string pk_auftrag, int FK_Mandant)
        {
            // An empty key is passed on as null, and the mandant is passed as its decimal string.
            if (pk_auftrag == "") pk_auftrag = null;

            DataTable myView;
            
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectAktiveAuftraege = getDataAccessObject("AuftragZuAp");
            myView = dataAccessObjectAktiveAuftraege.GetDatenSuche(pk_auftrag, null, FK_Mandant.ToString());
            // Renamed so callers can address the table as AuftragZuArbeitspaket.
            myView.TableName = "AuftragZuArbeitspaket";
            return myView;
        }

        /// <summary>
        /// Laden der Daten zu den Kunden des Arbeitspakets
        /// </summary>
        /// <returns>Datatable</returns>
        public DataTable GetAuftragZuKundenDaten(string pk_kunden, string PK_PersonMa, int FK_Mandant)
        {
            if (pk_kunden == "") pk_kunden = null;

            DataTable myView;
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectAktiveAuftraege = getDataAccessObject("AuftragZuKunden");
            // The search arguments go in this order: customer key, employee key, mandant.
            myView = dataAccessObjectAktiveAuftraege.GetDatenSuche(pk_kunden,PK_PersonMa, FK_Mandant.ToString());
            myView.TableName = "AuftragZuKunden";
            return myView;
        }

        /// <summary>
        /// Laden der Daten zu den Taetigkeiten zu diesem Auftrag
        /// </summary>
        /// <returns>Datatable für den Auftrag</returns>
        public DataTable GetAuftragZuTaetigkeitDaten(string pk_auftrag, int FK_Mandant)
        {
            if (pk_auftrag == "") pk_auftrag = null;

            DataTable myView;
            
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectAktiveAuftraege = getDataAccessObject("AuftragZuTaetigkeiten");
            // This search gets only order and mandant, and the returned table keeps the name the
            // data access object gave it.
            myView = dataAccessObjectAktiveAuftraege.GetDatenSuche(pk_auftrag, FK_Mandant.ToString());
            return myView;
        }


        /// <summary>
        /// Laden der Daten zu den Taetigkeiten zu diesem Auftrag
        /// </summary>
        /// <returns>Datatable für den Auftrag</returns>
        public DataTable GetArbeitspaketZuTaetigkeitDaten(string pk_auftrag,string fk_ap, int FK_Mandant)
        {
            if (pk_auftrag == "") pk_auftrag = null;
            // Each key is turned from an empty string into null independently of the other.
            if (fk_ap == "") fk_ap = null;

            DataTable myView;
            
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectAktiveAuftraege = getDataAccessObject("ApZuTaetigkeit");
            myView = dataAccessObjectAktiveAuftraege.GetDatenSuche(pk_auftrag, fk_ap, FK_Mandant.ToString());
            return myView;
        }

        /// <summary>
        /// Fragt anhande der Parameter die Zeiterfassungsdaten ab
        /// </summary>
        /// <param name="param">Übergabeparameter</param>
        public void GetDaten(string[] param)
        {
            // param[1] must start with digits in yyyyMMdd form: characters 0 to 3 are the year, 4
            // to 5 the month, 6 to 7 the day. Shorter or non-numeric text throws, and an
            // impossible day throws in the DateTime constructor.
            int YY = Convert.ToInt32(param[1].Substring(0, 4));
            int mm = Convert.ToInt32(param[1].Substring(4, 2));
            int dd = Convert.ToInt32(param[1].Substring(6, 2));
            DateTime dtAZ = new DateTime(YY, mm, dd);
            
            IDataAccessLayerBase.IDataAccessObject dataAccessObjectAZ = getDataAccessObject("Arbeitszeiterfassung");
            dataAccessObjectAZ.Sprache = Sprache;
            dataAccessObjectAZ.User = User;

            // param[0] is the employee key and param[4] the mandant. The date is inserted through
            // DateTime's default string form.
            string filtertext = "Datum = '" + dtAZ + "' and FK_PersonMa = '" + param[0] + "' and FK_Mandant = " + param[4];
            // When the table already exists, new rows are merged in, so it can hold several days
            // or persons; the row filter set at the end narrows the default view to the requested
            // one.
            if (DsDaten.Tables.Contains("Arbeitszeiterfassung"))
            {
                DsDaten.Tables["Arbeitszeiterfassung"].Merge(dataAccessObjectAZ.GetDaten(param));
            }
            else
            {
                DsDaten.Tables.Add(dataAccessObjectAZ.GetDaten(param));
                // These column settings are made only when the table is first added, and later
                // merges keep them on the existing columns.
                DsDaten.Tables["Arbeitszeiterfassung"].Columns["FK_Auftrag"].AllowDBNull = true;
                DsDaten.Tables["Arbeitszeiterfassung"].Columns["PK_Kunden"].AllowDBNull = true;
                DsDaten.Tables["Arbeitszeiterfassung"].Columns["KundenName"].AllowDBNull = true;
                DsDaten.Tables["Arbeitszeiterfassung"].Columns["KundenNr"].AllowDBNull = true;
            }

            // The scalar result is cast directly to bool, and param[0] must parse as a Guid.
            this._AllowEditAZZuschlag = (bool)ExecuteProcedurScalar("eCert_MitarbeiterAllowedToEditAZZuschlag@Sel",
                new IDataAccessLayerBase.ProzedurParameter("@FK_Person", new Guid(param[0])));

            // Applied after the merge, so the filter covers every row the table now holds, not
            // just the rows loaded now.
            DsDaten.Tables["Arbeitszeiterfassung"].DefaultView.RowFilter = filtertext;
        }

        /// <summary>
        /// Laden der Daten zu den Kunden zur Auswahlbox
        /// </summary>
        /// <param name="param"></param>
        public DataTable GetArbeitszeiterfassungKunden(string[] param)
        {
            DataTable myDataTable;
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("GetArbeitszeiterfassungKunden");
            myDataTable = dataAccessObject.GetDaten(param);
            myDataTable.TableName = "hilArbeitszeiterfassungKunden";
            return myDataTable;
        }
        /// <summary>
        /// Laden der Daten zu den Files zur Auswahlbox
        /// </summary>
        /// <param name="param"></param>
        public DataTable GetArbeitszeiterfassungAuftrag(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("ArbeitszeiterfassungAuftrag");
            DataTable myDataTable = dataAccessObject.GetDaten(param);
            myDataTable.TableName = "hilArbeitszeiterfassungAuftrag";
            return myDataTable;
        }
        /// <summary>
        /// Laden der Daten um zu sehen, ob die Tabelle gesperrt ist
        /// </summary>
        /// <param name="param"></param>
        public DataTable GetAZSperren(String[] param)
        {
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("AZSperren");
            DataTable myDataTable = dataAccessObject.GetDaten(param);
            myDataTable.TableName = "AZSperren";

            return myDataTable;
        }

        /// <summary>
        /// Returns the argument unchanged unless its SperrDatum equals today; only then are the
        /// dates recomputed. A default struct, whose SperrDatum is DateTime.MinValue, therefore
        /// comes back as is.
        /// </summary>
        public AZSperrDaten GetAZSperrDaten(AZSperrDaten sperren)
        {
            DateTime heute = DateTime.Today;
            if (sperren.SperrDatum != heute) return sperren;

            DateTime sperreDatum = heute;
            DateTime sperreDatumWirksam = heute;
            DateTime exceptSperreVon = heute;
            DateTime exceptSperreBis = heute;
            // The flag from the argument is kept when the table yields zero rows or several rows.
            bool bInWorkflow = sperren.SperreInWorkflow;

            // Previous month and its year: in January, Month - 1 is 0, so it wraps to 12 and the
            // year drops by one.
            int iLetzterMonat = DateTime.Now.Month - 1;
            int iLetztesJahr = DateTime.Now.Year;
            if (iLetzterMonat == 0)
            {
                iLetzterMonat = 12;
                iLetztesJahr = DateTime.Now.Year - 1;
            }


            // Month lengths come from the calendar of the current UI culture, and this also sets
            // the end of the exception range.
            System.Globalization.Calendar cal = System.Threading.Thread.CurrentThread.CurrentUICulture.Calendar;
            int iTageDiesenMonat = cal.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
            int iTageVormonat = cal.GetDaysInMonth(iLetztesJahr, iLetzterMonat);

            using (DataTable myView = this.GetAZSperren(new string[] { }))
            {
                // Only exactly one AZSperren row is evaluated.
                if (myView.Rows.Count == 0 || myView.Rows.Count > 1)
                {
                    //nehmen den "nicht ausgewählt"-Zeitraum für Anzeige
                    sperreDatum = new DateTime(1999, 1, 1);
                    sperreDatumWirksam = new DateTime(1999, 1, 1);
                }
                else
                {
                    DataRow row = myView.Rows[0];

                    bInWorkflow = (bool)row["SperreInWorkflow"];
                    // A null AufgesperrtMonat is handled as 0, which skips the exception range.
                    int iEinzelSperrMonat = Convert.ToInt32(this.IsNull(myView.Rows[0]["AufgesperrtMonat"], 0));

                    // Either condition leads into the computed branch, so a set month also
                    // computes the dates from AutoSperreTag even when AutoSperre is false.
                    if (Convert.ToBoolean(row["AutoSperre"]) || iEinzelSperrMonat > 0) //Sperrdatum von IT festgelegt
                    {
                        if (iEinzelSperrMonat > 0)
                        {
                            int jahr = DateTime.Now.Year;
                            // A month before the current one belongs to this year; the same or a
                            // later month number means last year. Example: in month 3,
                            // AufgesperrtMonat 2 gives this year, while 3 or 5 give last year.
                            if (!(iEinzelSperrMonat < DateTime.Now.Month)) jahr--;
                            exceptSperreVon = new DateTime(jahr, iEinzelSperrMonat, 1);
                            // The range runs from day 1 to the last day of that month, for example
                            // 1 to 29 for February in a leap year.
                            exceptSperreBis = new DateTime(jahr, iEinzelSperrMonat, cal.GetDaysInMonth(jahr, iEinzelSperrMonat));
                        }

                        sperreDatum = heute;
                        sperreDatumWirksam = heute;

                        //auf beginn Sperrung setzen

                        if (row["AutoSperreTagVormonat"].ToString() == "True")//Mit Wert aus Vormonat (soweit vorhanden)
                        {
                            // A day beyond the month's length is clamped to its last day:
                            // AutoSperreTag 31 in a 30-day previous month gives day 30.
                            // AutoSperreTag must hold an integer.
                            if (iTageVormonat < Convert.ToInt32(row["AutoSperreTag"].ToString()))  // wenn der Vormonat weniger Tage hat als im hinterlegten Wert
                                sperreDatum = new DateTime(iLetztesJahr, iLetzterMonat, iTageVormonat);
                            else
                                sperreDatum = new DateTime(iLetztesJahr, iLetzterMonat, Convert.ToInt32(row["AutoSperreTag"].ToString()));
                        }
                        else //Mit Wert aus dem Monat selbst
                        {
                            if (iTageDiesenMonat < Convert.ToInt32(row["AutoSperreTag"].ToString()))  // wenn der Monat weniger Tage hat als im hinterlegten Wert
                                sperreDatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, iTageDiesenMonat);
                            else
                                sperreDatum = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Convert.ToInt32(row["AutoSperreTag"].ToString()));
                        }

                        //auf Datum, das tatsächlich gilt.                        
                        if (row["AutoSperreWirksamVormonat"].ToString() == "True")//Mit Wert aus Vormonat (soweit vorhanden)
                        {
                            // The effective date is clamped the same way, but it uses
                            // AutoSperreWirksamTag and its own month choice, so the lock date and
                            // the effective date can fall in different months.
                            if (iTageVormonat < Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()))  // wenn der Vormonat weniger Tage hat als im hinterlegten Wert
                                sperreDatumWirksam = new DateTime(iLetztesJahr, iLetzterMonat, iTageVormonat);
                            else
                                sperreDatumWirksam = new DateTime(iLetztesJahr, iLetzterMonat, Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()));
                        }
                        else//Mit Wert aus dem Monat selbst
                        {
                            if (iTageDiesenMonat < Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()))  // wenn der Monat weniger Tage hat als im hinterlegten Wert
                                sperreDatumWirksam = new DateTime(DateTime.Now.Year, DateTime.Now.Month, iTageDiesenMonat);
                            else
                                sperreDatumWirksam = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Convert.ToInt32(row["AutoSperreWirksamTag"].ToString()));
                        }
                    }
                    else//manuell gesperrt
                    {
                        // The manual path uses one SperrDatum for both dates and leaves the
                        // exception range at today.
                        sperreDatum = Convert.ToDateTime(row["SperrDatum"].ToString());
                        sperreDatumWirksam = Convert.ToDateTime(row["SperrDatum"].ToString());
                    }
                }
            }

            // The exception dates stay at today unless a single month was set.
            return new AZSperrDaten(sperreDatum, sperreDatumWirksam, bInWorkflow, exceptSperreVon, exceptSperreBis);
        }

        /// <summary>
        /// Laden der Daten für das Arbeitszeiterfassungsformular
        /// </summary>
        /// <param name="param"></param>
        public void GetArbeitszeiterfassungStd(string[] param)
        {
            // Loads into DsDaten under ArbeitszeiterfassungStd, the table that AZAbschliessen
            // edits.
            addDsTable("ArbeitszeiterfassungStd", param);
        }

        /// <summary>
        /// Aktuellen Wert der Einstellung zum Runden der Arbeitszeiten auslesen
        /// </summary>
        /// <param name="AZRund"></param>
        /// <returns></returns>
        public string GetAZRundung(string AZRund)
        {
            //Wenn nicht gefunden wird der Paramter mit dem gleichem Wert zurückgeliefert
            //Wert aus Datenbank ziehen und Filter aufbauen
            string sFilter = AZRund;
            // The first row's AZRundung replaces the argument. With no rows the argument is
            // returned as is, and a DBNull value becomes an empty string through Convert.ToString.
            IDataAccessLayerBase.IDataAccessObject dataAccessObject = getDataAccessObject("Get_AZRundung");

            dataAccessObject.Sprache = Sprache;
            dataAccessObject.User = User;

            using (DataTable tmpDs = dataAccessObject.GetDaten())
            {
                if (tmpDs.Rows.Count > 0)
                    sFilter = Convert.ToString(tmpDs.Rows[0]["AZRundung"]);
            }

            return sFilter;
        }

        /// <summary>
        /// Writes the whole Arbeitszeiterfassung table, including rows merged in by earlier
        /// GetDaten calls and not only the filtered view. On failure it rolls back and rethrows
        /// with the original stack trace.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("Arbeitszeiterfassung", true);

                BeginnTran();
                da.Update(DsDaten.Tables["Arbeitszeiterfassung"]);
                CommitTran();

            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
        /// <summary>
        /// Arbeitszeiterfassung abschliessen
        /// </summary>
        /// <param name="Abschliessen"></param>
        public void AZAbschliessen(bool Abschliessen)
        {
            try
            {
                // Row 0 of ArbeitszeiterfassungStd must exist; otherwise the indexer throws and
                // the catch rolls back.
                BeginnTran();
                if (Abschliessen)
                {
                    // Closing stamps the current time and the person from the logged-in ticket;
                    // reopening sets both back to DBNull.
                    DsDaten.Tables["ArbeitszeiterfassungStd"].Rows[0]["AbgeschlossenAm"] = DateTime.Now;
                    DsDaten.Tables["ArbeitszeiterfassungStd"].Rows[0]["FK_PersonAbgeschlossen"] = BusinessLayerBase.BusinessBaseObject.Ticket.User.PK_Person;
                }
                else
                {
                    DsDaten.Tables["ArbeitszeiterfassungStd"].Rows[0]["AbgeschlossenAm"] = DBNull.Value;
                    DsDaten.Tables["ArbeitszeiterfassungStd"].Rows[0]["FK_PersonAbgeschlossen"] = DBNull.Value;
                }

                // The Abgeschlossen flag is written in both cases, after the stamp columns.
                DsDaten.Tables["ArbeitszeiterfassungStd"].Rows[0]["Abgeschlossen"] = Abschliessen;

                IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ArbeitszeiterfassungStd", true);
                // Only the ArbeitszeiterfassungStd table is written, inside the transaction opened
                // above.
                da.Update(DsDaten.Tables["ArbeitszeiterfassungStd"]);
                CommitTran();

            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Backed by the static field, so every instance reads and writes the same lookup DataSet.
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
    }
}
