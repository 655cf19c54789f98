/*
 * Loads, edits and saves one employee record: the employee row, its linked position, training,
 * specialty and cost-center rows, and its working-time, vacation/overtime and history tables, all
 * in the shared DsDaten data set. Lookup tables come from GetMetaDaten and sit in a static set
 * that every instance shares. GetDaten clears DsDaten, merges the employee and its child tables,
 * adds relations once and then merges the lookups. Update writes all of these back in one
 * transaction. When saved position rows changed, or an employee is deactivated or added to the
 * overview, aenderungQDoc afterwards revises the person's quality document. The class also acts as
 * the series-document master, handing out the person key and the employee table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Midetec.eCDal;
using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
using Midetec.eCLib.WebSerienDoc;
using Midetec.ProzedurAdapter;
using IDataAccessLayerBase;
using BusinessLayerBase;
using DocumentManagerBase;

namespace Midetec.eCLib
{
    public class Mitarbeiter : eCDataLib, IDataLib, IWebSerienDokMaster
    {

        #region Properties
        public const string _Mitarbeiter = "Mitarbeiter";
        public const string _MitarbeiterHistory = "MitarbeiterHistory";

        /// <summary>
        /// Static, so every Mitarbeiter instance reads the same lookup set through _DsMeta, and a
        /// later GetMetaDaten call replaces it for all of them.
        /// </summary>
        static DataSet _dsMeta; 

        public bool UseAZMandantentrennung
        {
            get
            {
                // True only when GetMetaDaten loaded a MandantTableToModule table with at least
                // one row and that first row's SetGlobalAllowed is false; a missing or empty table
                // gives false.
                return DsMeta.Tables.Contains("MandantTableToModule") && DsMeta.Tables["MandantTableToModule"].Rows.Count > 0 && !Convert.ToBoolean(DsMeta.Tables["MandantTableToModule"].Rows[0]["SetGlobalAllowed"]);
            }
        }

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion Properties

        #region Methods
        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            // ds and DsMeta refer to the same new set, so each table added to ds below ends up in
            // the metadata.
            DataSet ds = DsMeta = new DataSet();

            //Hilfsdaten füllen
            DataTable dtHilPosition = GetHilfsDaten("PositionZuMitarbeiter", StDeletedRow.Show);
            DataTable dtHilPositionGF = GetHilfsDaten("PositionZuMitarbeiterGenossenschaft", StDeletedRow.Show);
            // hilPosition is built from a copy, so it can join the set beside its source table,
            // and both position lookups are merged into it.
            DataTable dtAll = dtHilPosition.Copy();
            dtAll.TableName = "hilPosition";
            dtAll.Merge(dtHilPosition);
            dtAll.Merge(dtHilPositionGF);

            // The column is removed only from the combined copy; the two source tables added after
            // it keep Name.
            if (dtAll.Columns.Contains("Name"))
                dtAll.Columns.Remove("Name");            
            ds.Tables.Add(dtAll);
            ds.Tables.Add(dtHilPosition);
            ds.Tables.Add(dtHilPositionGF);
            ds.Tables.Add(GetHilfsDaten("Schulung", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("AusbildungsKategorie", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Ausbildung", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Spezialgebiet", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDaten("Berufsbezeichnung", StDeletedRow.Show));
            ds.Tables.Add(GetHilfsDatenLeer("TFS", StDeletedRow.Show));
            DataTable dtMantisUser = FillDatenTable("MantisUser", null);
            dtMantisUser.TableName = "hilMantisUser";

            // Rows with Enabled false or an access_level of 25 or lower are deleted, and
            // AcceptChanges then drops them for good instead of leaving them as pending deletions.
            foreach (DataRow dr in dtMantisUser.Select("Enabled=false or access_level<= 25")) //Enabled == false
            {
                dr.Delete();
            }
            dtMantisUser.AcceptChanges();
            
            // The placeholder row for "nothing selected" is added after the filter, so the filter
            // cannot remove it.
            InsertRowForNothingSelected(dtMantisUser);
            ds.Tables.Add(dtMantisUser);

            IDataAccessObject da = getDataAccessObject("Genossenschaft");
            ds.Tables.Add(da.GetDatenSuche(null, null, "1"));

            DataTable dt = GetGruppen("0", "Gruppe", false, false, false);
            ds.Tables.Add(dt);

            IDataAccessObject da2 = getDataAccessObject("MandantTableToModule");
            // This table is the one UseAZMandantentrennung checks.
            ds.Tables.Add(da2.GetDaten("Arbeitszeiterfassung"));
        }
        #endregion GetMetaDaten

        #region Table-Properties
        /// <summary>
        /// Like the other table properties below, this yields null when the named table has not
        /// been loaded into DsDaten.
        /// </summary>
        public DataTable DtMitarbeiter
        {
            get
            {
                return DsDaten.Tables[_Mitarbeiter];
            }
        }

        public DataTable DtMitarbeiterHistory
        {
            get
            {
                return DsDaten.Tables[_MitarbeiterHistory];
            }
        }

        public DataTable DtHilPersonFirma
        {
            get
            {
                return DsDaten.Tables["hilPersonFirma"];
            }
        }

        public DataTable DtHilMidetecAbteilung
        {
            get
            {
                return DsDaten.Tables["hilMidetecAbteilung"];
            }
        }
        #endregion

        /// <summary>
        /// Merges only the employee row and leaves DsDaten as it is, unlike GetDaten, which clears
        /// it first.
        /// </summary>
        public void GetBasisDaten(Guid pkEmployee)
        {
            IDataAccessObject da = getDataAccessObject(_Mitarbeiter);
            DsDaten.Merge(da.GetDaten(pkEmployee.ToString()));
        }

        #region GetDaten
        /// <summary>
        /// param[0] is the employee id and param[1] the logout date. The mandant ids in param[2]
        /// and param[3] are read only when exactly four entries are passed; otherwise both stay
        /// "-1". Example: {id, date} gives azMandant -1 and urlaubMandant -1, so the vacation table
        /// is loaded with insertIfNotExist true.
        /// </summary>
        public void GetDaten(string[] param)
        {
            // Clear removes rows but keeps tables and relations, which is why the relations
            // further down are added only once.
            DsDaten.Clear();
            string id = param[0];
            string logoutDate = param[1];
            string azMandant = "-1";
            string urlaubMandant = "-1";
            if (param.Length == 4)
            {
                azMandant = param[2];
                urlaubMandant = param[3];
            }

            IDataAccessObject da = getDataAccessObject(_Mitarbeiter);
            IDataAccessObject daPosZuMitarbeiter = getDataAccessObject("PositionZuMitarbeiter");
            daPosZuMitarbeiter.Sprache = Sprache;
            daPosZuMitarbeiter.User = this.User;
            // A second access object over the same source; it is read with an extra table name to
            // get the cooperative variant of the positions.
            IDataAccessObject daPosZuMitarbeiterGF = getDataAccessObject("PositionZuMitarbeiter");
            daPosZuMitarbeiterGF.Sprache = Sprache;
            daPosZuMitarbeiterGF.User = this.User;
            IDataAccessObject daAusbZuMitarbeiter = getDataAccessObject("AusbildungZuMitarbeiter");
            daAusbZuMitarbeiter.Sprache = Sprache;
            daAusbZuMitarbeiter.User = this.User;
            IDataAccessObject daSpezZuMitarbeiter = getDataAccessObject("SpezialgebietZuMitarbeiter");
            daSpezZuMitarbeiter.Sprache = Sprache;
            daSpezZuMitarbeiter.User = this.User;
            IDataAccessObject daCostCenterToEmployee = getDataAccessObject("CostCenterToEmployee");

            DsDaten.Merge(da.GetDaten(id));
            DsDaten.Merge(daPosZuMitarbeiter.GetDaten(id));
            DataTable dtGF = daPosZuMitarbeiterGF.GetDaten(id, "PositionZuMitarbeiterGenossenschaft");
            // The rename makes Merge put these rows into their own table rather than into
            // PositionZuMitarbeiter.
            dtGF.TableName = "PositionZuMitarbeiterGenossenschaft";
            DsDaten.Merge(dtGF);
            DsDaten.Merge(daSpezZuMitarbeiter.GetDaten(id));
            DsDaten.Merge(daAusbZuMitarbeiter.GetDaten(id));
            DsDaten.Merge(daCostCenterToEmployee.GetDaten(id));

            // Convert.ToInt32 throws FormatException when the mandant string is not numeric.
            GetDatenStandardAZ(id, logoutDate, Convert.ToInt32(azMandant));

            // Vacation and overtime are loaded for the current calendar year, starting January 1;
            // rows are created if missing only when no vacation mandant was passed.
            DateTime dtVon = new DateTime(DateTime.Now.Year, 1, 1);
            GetDatenUrlaubUeberStd(id, dtVon, Convert.ToInt32(urlaubMandant), false, urlaubMandant == "-1");

            // The cooperative memberships are loaded only when the employee row has a non-empty
            // FK_Person.
            string pk_person = this.StringFromColumn(_Mitarbeiter, "FK_Person");
            if (!string.IsNullOrEmpty(pk_person))
                FillDaten(getDataAccessObject("PersonInGenossenschaft"), "PersonInGenossenschaft", pk_person, SearchMethod.Equals);

            DataTable dtMitarbeiter = DtMitarbeiter;
            // Guarded because the relations survive DsDaten.Clear, and adding a relation with an
            // existing name again would throw. The three child tables must exist by now, since the
            // relations are built on their FK_Mitarbeiter columns.
            if (DsDaten.Relations.Count == 0)
            {
                DsDaten.Relations.Add("MitarbeiterPositionZuMitarbeiter", dtMitarbeiter.Columns["PK_Mitarbeiter"], DsDaten.Tables["PositionZuMitarbeiter"].Columns["FK_Mitarbeiter"]);
                DsDaten.Relations.Add("MitarbeiterSpezialgebietZuOrgan", dtMitarbeiter.Columns["PK_Mitarbeiter"], DsDaten.Tables["SpezialgebietZuMitarbeiter"].Columns["FK_Mitarbeiter"]);
                DsDaten.Relations.Add("MitarbeiterAusbildungZuOrgan", dtMitarbeiter.Columns["PK_Mitarbeiter"], DsDaten.Tables["AusbildungZuMitarbeiter"].Columns["FK_Mitarbeiter"]);
            }

            // Lookups are merged last, so the edit data and the metadata share one set for
            // binding.
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenStandardAZ(string pk_Mitarbeiter, string InputDatum, int FK_mandantStandardAZ)
        {
            // Both working-time tables get the mandant id as a string; StandardAzMa is also
            // filtered by date and employee.
            addDsTable("WTagStunden", FK_mandantStandardAZ.ToString());
            addDsTable("StandardAzMa", InputDatum, pk_Mitarbeiter, FK_mandantStandardAZ.ToString());
        }

        public DataTable GetDatenUrlaubUeberStd(string pk_Mitarbeiter, DateTime dtVon, int FK_Mandant, bool isnew, bool insertIfNotExist)
        {
            // The range always ends on December 31 of dtVon's year; dtVon in March gives March to
            // December, not twelve months. Both dates are passed in the current culture's short
            // date format.
            DateTime dtBis = new DateTime(dtVon.Year, 12, 31);
            return addDsTable("UrlaubUeberStd", pk_Mitarbeiter, dtVon.ToShortDateString(), dtBis.ToShortDateString(), isnew.ToString(), insertIfNotExist.ToString(), FK_Mandant.ToString());
        }

        public DataTable GetMitarbeiterHistory(Guid pk_Mitarbeiter)
        {
            DataTable dtDsDaten = addDsTable(_MitarbeiterHistory, pk_Mitarbeiter.ToString());
            dtDsDaten.RegisterAutoSetPK();
            DataTable dtHistory = dtDsDaten;
            DataTable dtMitarbeiter = DtMitarbeiter;

            // New history rows inherit company, department, payroll flag and keys from the first
            // loaded employee row. DatumVon gets today's date and TimeStamp gets the time at which
            // this method runs, not the time a row is created.
            if (dtMitarbeiter != null && dtMitarbeiter.Rows.Count > 0)
            {
                DataRow drMitarbeiterReference = dtMitarbeiter.Rows[0];
                dtHistory.Columns["FK_Mitarbeiter"].DefaultValue = drMitarbeiterReference["PK_Mitarbeiter"];
                dtHistory.Columns["FK_Person"].DefaultValue = drMitarbeiterReference["FK_Person"];
                dtHistory.Columns["DatumVon"].DefaultValue = DateTime.Today;
                dtHistory.Columns["FK_PersonFirma"].DefaultValue = drMitarbeiterReference["FK_PersonFirma"];
                dtHistory.Columns["FK_Abteilung"].DefaultValue = drMitarbeiterReference["FK_Abteilung"];
                dtHistory.Columns["Lohnverrechnung"].DefaultValue = drMitarbeiterReference["Lohnverrechnung"];
            }

            // Read from the static User members of Midetec.eCLib, not from this instance's User
            // property.
            dtHistory.Columns["FK_User"].DefaultValue = Midetec.eCLib.User.PK_Person;
            dtHistory.Columns["LastUser"].DefaultValue = Midetec.eCLib.User.FullName;
            dtHistory.Columns["TimeStamp"].DefaultValue = DateTime.Now;

            //GetHilfsdaten
            IDataAccessObject dbHistoryHilPersonFirma = getDataAccessObject("MidetecGroupCmb");
            // The company lookup gets a placeholder row and is renamed so DtHilPersonFirma finds
            // it.
            var tblHilPersonFirma = dbHistoryHilPersonFirma.GetDaten();
            InsertRowForNothingSelected(tblHilPersonFirma);
            tblHilPersonFirma.TableName = "hilPersonFirma";
            addDsTable(tblHilPersonFirma);

            DataTable tblMidetecAbteilung = addDsTable(GetHilfsDatenLeer("MidetecAbteilung", StDeletedRow.Show));

            return dtHistory;
        }

        /// <summary>
        /// Needs GetMitarbeiterHistory first. An open row (DatumBis null) whose newest TimeStamp is
        /// today is reused. Otherwise every open row is closed with yesterday's date and a new row
        /// is put first. Example: an open row stamped yesterday gets DatumBis yesterday, and a
        /// fresh row follows.
        /// </summary>
        public DataRow GetHistoryRow()
        {
            DataTable dtHistory = DtMitarbeiterHistory;
            DataRow rowHistory = null;

            // CurrentRows leaves out deleted rows; sorting by TimeStamp desc puts the newest open
            // row at index 0.
            var dataRows = dtHistory.Select("DatumBis is null", "TimeStamp desc", DataViewRowState.CurrentRows);
            if (dataRows.Length > 0)
            {
                if (((DateTime)dataRows[0]["TimeStamp"]).Date == DateTime.Today)
                {
                    rowHistory = dataRows[0];
                }
            }

            if (rowHistory == null)
            {
                //Vorige Historyeinträge enden
                for (int i = 0; i < dataRows.Length; i++)
                {
                    if (dataRows[i]["DatumBis"] == DBNull.Value)
                        dataRows[i]["DatumBis"] = DateTime.Today.AddDays(-1);
                }

                //NewRow
                rowHistory = dtHistory.NewRow();

                DataTable dtMitarbeiter = DtMitarbeiter;

                if (dtMitarbeiter != null && dtMitarbeiter.Rows.Count > 0)
                {
                    DataRow drMitarbeiterReference = dtMitarbeiter.Rows[0];
                    rowHistory["FK_PersonFirma"] = drMitarbeiterReference["FK_PersonFirma"];
                    rowHistory["FK_Abteilung"] = drMitarbeiterReference["FK_Abteilung"];
                    rowHistory["Lohnverrechnung"] = drMitarbeiterReference["Lohnverrechnung"];
                }
                
                // InsertAt both adds the row, which is now Added, and places it at index 0.
                dtHistory.Rows.InsertAt(rowHistory, 0);
            }

            return rowHistory;
        }

        /// <summary>
        /// Replaces DsDaten with overview search results plus the lookups; MitarbeiterDeaktivieren
        /// and addMAInUebersicht work on the resulting MitarbeiterUebersicht table.
        /// </summary>
        public void GetDatenSuche(string[] param)
        {
            IDataAccessObject da = getDataAccessObject("MitarbeiterUebersicht");
            DsDaten.Clear();
            DataTable dt = da.GetDatenSuche(param);
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }
        #endregion GetDaten

        #region Update
        /// <summary>
        /// The interface save does nothing; data is written by Update(webSerienDoc, service) or
        /// UpdateEmployeeData.
        /// </summary>
        void IDataLib.Update()
        {
            //do nothing
        }

        /// <summary>
        /// Writes only the employee table, with no transaction of its own.
        /// </summary>
        public void UpdateEmployeeData()
        {
            IDataAccessObject da = getDataAccessObject(_Mitarbeiter, true);
            da.Update(DsDaten.Tables[_Mitarbeiter]);
        }


        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Midetec.eCLib.PositionZuMitarbeiter.Update(System.Data.DataSet)"), SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Midetec.eCLib.AusbildungZuMitarbeiter.Update(System.Data.DataSet)"), SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "Midetec.eCLib.SpezialgebietZuMitarbeiter.Update(System.Data.DataSet)")]
        public void Update(IWebSerienDoc webSerienDoc, IWordIntegrationService service)
        {
            // Set only when a position row is in Modified state before the writes; rows that were
            // only added or deleted do not set it.
            bool updatePosZuMit = false;
            try
            {
                IDataAccessObject da = getDataAccessObject(_Mitarbeiter, true);
                IDataAccessObject daPosZuMitarbeiter = getDataAccessObject("PositionZuMitarbeiter", true);
                daPosZuMitarbeiter.Sprache = Sprache;
                daPosZuMitarbeiter.User = this.User;
                IDataAccessObject daPosZuMitarbeiterGF = getDataAccessObject("PositionZuMitarbeiter", true);
                daPosZuMitarbeiterGF.Sprache = Sprache;
                daPosZuMitarbeiterGF.User = this.User;
                IDataAccessObject daAusbZuMitarbeiter = getDataAccessObject("AusbildungZuMitarbeiter", true);
                daAusbZuMitarbeiter.Sprache = Sprache;
                daAusbZuMitarbeiter.User = this.User;
                IDataAccessObject daSpezZuMitarbeiter = getDataAccessObject("SpezialgebietZuMitarbeiter", true);
                daSpezZuMitarbeiter.Sprache = Sprache;
                daSpezZuMitarbeiter.User = this.User;
                IDataAccessObject daCostCenter = getDataAccessObject("CostCenterToEmployee");
                IDataAccessObject daAzMa = getDataAccessObject("WTagStunden");
                IDataAccessObject daStandardAzMa = getDataAccessObject("StandardAzMa");
                IDataAccessObject daUrlaubUeberStd = getDataAccessObject("UrlaubUeberStd");
                IDataAccessObject daMitarbeiterHistory = getDataAccessObject(_MitarbeiterHistory, true);

                // Every write up to CommitTran shares one transaction; any exception rolls all of
                // them back and is rethrown.
                BeginnTran();
                da.Update(DsDaten.Tables[_Mitarbeiter]);

                if (DsDaten.Tables["PositionZuMitarbeiter"].Select("", "", DataViewRowState.ModifiedCurrent).Length > 0
                    || DsDaten.Tables["PositionZuMitarbeiterGenossenschaft"].Select("", "", DataViewRowState.ModifiedCurrent).Length > 0)
                    updatePosZuMit = true;

                daPosZuMitarbeiter.Update(DsDaten.Tables["PositionZuMitarbeiter"]);
                daPosZuMitarbeiterGF.Update(DsDaten.Tables["PositionZuMitarbeiterGenossenschaft"]);
                daAusbZuMitarbeiter.Update(DsDaten.Tables["AusbildungZuMitarbeiter"]);
                daSpezZuMitarbeiter.Update(DsDaten.Tables["SpezialgebietZuMitarbeiter"]);
                daAzMa.Update(DsDaten.Tables["WTagStunden"]);
                daStandardAzMa.Update(DsDaten.Tables["StandardAzMa"]);
                daUrlaubUeberStd.Update(DsDaten.Tables["UrlaubUeberStd"]);

                // The history table exists only after GetMitarbeiterHistory has run, so it is
                // skipped otherwise.
                if (DtMitarbeiterHistory != null)
                    daMitarbeiterHistory.Update(DtMitarbeiterHistory);
                daCostCenter.Update(DsDaten.Tables["CostCenterToEmployee"]);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }

            // Runs after the commit and outside the try, so a failure here leaves the saved data
            // in place; without a series document nothing is revised.
            if (updatePosZuMit && webSerienDoc != null)
                aenderungQDoc(this.StringFromColumn(_Mitarbeiter, "FK_Person"), webSerienDoc, service);
        }
        #endregion Update

        #region MitarbeiterDeaktivieren

        /// <summary>
        /// Saves the overview rows through the deactivation access object in a transaction. After
        /// that, the first overview row's FK_Person gets its quality document revised with a new
        /// series document; an empty table skips this.
        /// </summary>
        public void MitarbeiterDeaktivieren(IWordIntegrationService service)
        {
            try
            {

                IDataAccessObject da = getDataAccessObject("MitarbeiterDeaktivieren", true);
                BeginnTran();
                da.Update(DsDaten.Tables["MitarbeiterUebersicht"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
            if (DsDaten.Tables["MitarbeiterUebersicht"].Rows.Count > 0)
            {
                string personGuid = DsDaten.Tables["MitarbeiterUebersicht"].Rows[0]["FK_Person"].ToString();
                IWebSerienDoc wsdMaster = new WebSerienDokument();
                aenderungQDoc(personGuid, wsdMaster, service);
            }
        }
        #endregion MitarbeiterDeaktivieren

        #region addMAInUebersicht
        /// <summary>
        /// Adds a link row marked new and saves only rows where new is set, so other rows already
        /// in the overview table are not written. The person's document is revised once the save
        /// has committed.
        /// </summary>
        public void addMAInUebersicht(string fkPerson, string fkZugeordnetePerson, string fkVerknuepfungsart, IWordIntegrationService service)
        {
            DataRow drNew = newRow(DsDaten.Tables["MitarbeiterUebersicht"]);
            drNew["FK_Person"] = fkPerson;
            drNew["FK_Zugeordnete_Person"] = fkZugeordnetePerson;
            drNew["FK_VerknuepfungsartZuPerson"] = fkVerknuepfungsart;
            drNew["new"] = true;
            // Started before try; the catch rolls back any failure of the save or the commit.
            BeginnTran();
            try
            {
                getDataAccessObject("MitarbeiterUebersicht", true).Update(DsDaten.Tables["MitarbeiterUebersicht"].Select("new = 1"));
                CommitTran();
            }
            catch
            {
                RollBackTran();
                 throw;
            }
            IWebSerienDoc wsdMaster = new WebSerienDokument();
            aenderungQDoc(fkPerson, wsdMaster, service);
        }
        #endregion

        /// <summary>
        /// Does nothing unless a name list exists for the person and its key is not empty.
        /// Otherwise the handbook key is read from the first name-list row, with Guid.Empty as the
        /// fallback. The document is loaded, a revision is created and then it is updated, in that
        /// order.
        /// </summary>
        private void aenderungQDoc(string fkPerson, IWebSerienDoc webSerienDoc, IWordIntegrationService service)
        {
            QMHandbuch.QMHandbuchQDoc qh = new QMHandbuch.QMHandbuchQDoc();
            bool result;
            Guid pkNamensliste = qh.getQDocNamensliste(fkPerson, out result);

            if (result && pkNamensliste != Guid.Empty) //handelt es sich um eine Person?
            {
                Guid pkHandbuch = Midetec.Core.Data.DataTableExtensions.FieldWithCheck(qh.Daten.Tables["QMHandbuchQDocNamensliste"], "FK_QMHandbuch", 0, Guid.Empty);
                qh.getDatenQDoc(pkNamensliste, ref pkHandbuch);
                qh.revisionErstellenQDoc(webSerienDoc);
                qh.updateQDoc(webSerienDoc, service);
            }
        }

        public void GetAzMa(string fkMitarbeiter, string inputDatum, string art, string fkPerson, int fk_Mandant)
        {
            // The comparison ignores case. For any art other than PERSON, the person key is
            // replaced by the empty Guid string before the query.
            if (art.ToUpper() != "PERSON")
            {
                Guid empty = Guid.Empty;
                fkPerson = empty.ToString();
            }
            addDsTable("SetAzMa", fkMitarbeiter, inputDatum, art, fkPerson, fk_Mandant.ToString());
        }

        public void getPostitionZuMitarbeiter(string pkMitarbeiter, string fkPersonOwner)
        {
            // Loads the plain positions first, then the same source with the cooperative table
            // name into PositionZuMitarbeiterGenossenschaft.
            this.FillDaten(DALName.PositionZuMitarbeiter, "PositionZuMitarbeiter", new string[] { pkMitarbeiter, null, fkPersonOwner }, SearchMethod.Equals);
            this.FillDaten(DALName.PositionZuMitarbeiter, "PositionZuMitarbeiter", new string[] { pkMitarbeiter, "PositionZuMitarbeiterGenossenschaft", fkPersonOwner }, SearchMethod.Equals, "PositionZuMitarbeiterGenossenschaft");
        }

        /// <summary>
        /// Without fkMitarbeiter the procedure receives Guid.Empty.
        /// </summary>
        public int GetBevorzugtenTfs(Guid pkPerson, Guid fkMitarbeiter = default(Guid))
        {
            ProzedurParameter[] param = new ProzedurParameter[]
            {
                new ProzedurParameter("@PK_Person", pkPerson),
                new ProzedurParameter("@FK_Mitarbeiter", fkMitarbeiter)
            };
            // A null scalar converts to 0 here.
            int ret = Convert.ToInt32(ExecuteProcedurScalar("eCert_GetTfsFromMitarbeiterPerson@Sel", param));
            return ret;
        }
        #endregion Methods

        #region IWebSerienDokMaster Member

        WebSerienDokumentArt IWebSerienDokMaster.DokumentArt
        {
            get { return WebSerienDokumentArt.Mitarbeiter; }
        }

        Guid IWebSerienDokMaster.FK_Person
        {
            get
            {
                // Gives Guid.Empty until an employee row is loaded.
                DataTable tbl = DsDaten.Tables[_Mitarbeiter];
                Guid fk_Person = Guid.Empty;
                if (tbl != null && tbl.Rows.Count > 0)
                    fk_Person = (Guid)tbl.Rows[0]["FK_Person"];
                return fk_Person;
            }
        }

        /// <summary>
        /// Returns FK_Person of the employee, the same value as the FK_Person member.
        /// </summary>
        Guid IWebSerienDokMaster.PK_Objekt
        {
            get
            {
                DataTable tbl = DsDaten.Tables[_Mitarbeiter];
                Guid fk_Person = Guid.Empty;
                if (tbl != null && tbl.Rows.Count > 0)
                    fk_Person = (Guid)tbl.Rows[0]["FK_Person"];
                return fk_Person;
            }
        }

        /// <summary>
        /// The views argument is not used; the employee table is returned, keyed by FK_Person.
        /// </summary>
        DataTable IWebSerienDokMaster.getTable4Doc(DataTable views, out string name_pk)
        {
            DataTable tbl = DsDaten.Tables[_Mitarbeiter];
            name_pk = "FK_Person";
            return tbl;
        }

        int IWebSerienDokMaster.FK_SystemFileArtDokument { get { return (int)SystemFileArtEnum.Stellenbeschreibungen; } }

        int IWebSerienDokMaster.FK_SystemFileArtVorlage { get { return (int)SystemFileArtEnum.QualitätsdokumentVorlage; } }

        FilemanagerFormKey IWebSerienDokMaster.FileManagerFormDocument
        {
            get { return FilemanagerFormKey.MitarbeiterUebersicht; }
        }
        FilemanagerFormKey IWebSerienDokMaster.FileManagerFormVorlage
        {
            get { return FilemanagerFormKey.WebSerienDokVorlagenListe; }
        }

        /// <summary>
        /// Each call builds a new Guid, but always from the same fixed value.
        /// </summary>
        public Guid PK_DocKatMod
        {
            get { return new Guid("022E86D6-90D7-4FC9-9AA4-9B42DACAC925"); }
        }
        #endregion
    }
}
