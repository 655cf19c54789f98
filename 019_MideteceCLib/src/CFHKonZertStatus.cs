/*
 * Loads, filters and saves certification status records for a customer and service, together with
 * lookup tables for the edit screens. GetMetaDaten builds the metadata set with combo box tables
 * and narrows the certificate code list to one cert body. For users who are not a cert body
 * themselves, it calls GetCertBody to find one. The Get loaders clear or extend the data set, pull
 * rows through named data access objects and then merge the metadata in, so combo boxes find their
 * tables beside the data. The Update methods each write one table inside a transaction that is
 * rolled back and rethrown on failure.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BusinessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassung für CFHKonZertStatus.
	/// </summary>
	public class CFHKonZertStatus : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{

		#region Declarations

		#region Constants

		/// <summary>
		/// Static, so the metadata set built by GetMetaDaten is shared by every instance of this
		/// class rather than held per object.
		/// </summary>
		private static DataSet _dsMeta;

		#endregion//Constants

		#region Fields

        /// <summary>
        /// Key of the cert body the current user belongs to. GetCertBody fills it and GetMetaDaten
        /// uses it to filter the certificate codes.
        /// </summary>
        private string _kst;

		#endregion//Fields
		
		#endregion//Declarations

		#region Constructors

		public CFHKonZertStatus() : base()
        {
        }


		/// <summary>
		/// Konstruktor 1
		/// </summary>
		/// <param name="daten">DataSet mit Daten</param>
		public CFHKonZertStatus(DataSet daten): this()
        {
			// Stores the passed data set through the base class, so later loads merge into it.
			base.Daten = daten;
		}


		#endregion//Constructors

		#region Properties

        public string PK_KST
        {
            get { return _kst; }
            set
            {
                _kst = value;
            }
        }

        public string AktErgebnis { get; set; }


		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		#endregion//Properties

		#region Methoden

		public enum CFHStatus
		{
			Applicant = 1004347,
			IssueCertificate = 1026906,
			WithdrawCertificate = 1026908,
			TerminateCertificate = 1026910,
			SuspendCertificate = 1027002,
            Reinstatement = 1027007,
			ReissueCertificate = 1027010,
			ExtendCertificate = 1027013,
		}


		public System.Data.DataTable DtCfhKonZertStatus
		{
			// Returns null while no load has added a CFHKonZertStatus table, as the
			// DataTableCollection name indexer does for unknown names.
			get { return this.DsDaten.Tables["CFHKonZertStatus"]; }
		}

		/// <summary>
		/// Stellt die benötigten Metadaten bereit.
		/// </summary>
		public override void GetMetaDaten() 
		{
			// Starts a fresh set on each call, so metadata from an earlier call is dropped before
			// the tables are rebuilt.
			DsMeta = new DataSet();
			DsMeta.Tables.Add(GetHilfsDatenLeer("CFHSubmission")); // search-panel: CFHSubmission combobox
			DsMeta.Tables.Add(GetHilfsDatenLeer("YesNo")); // search-panel: CFHFirst combobox
			
			// CertBodies
			// use KonzertArten IDO to get all certbodies instead of creating new IDO
			// -------------------------------------------------------
			IDataAccessLayerBase.IDataAccessObject myDOKontrollArten = getDataAccessObject("KonZertArten");
			// The ticket language is the only parameter. The result is renamed so screens find it
			// as hilKontrollArten.
			System.Data.DataTable dtKonzertArten = myDOKontrollArten.GetDaten(new string[] { BusinessBaseObject.Ticket.Sprache});
			dtKonzertArten.TableName = "hilKontrollArten";
			DsMeta.Tables.Add(dtKonzertArten);

			IDataAccessLayerBase.IDataAccessObject myCodeKST = getDataAccessObject("AlleNummernZuArt");
			// A stored setting supplies the number kind, so which codes are loaded depends on
			// configuration rather than on this class.
			string fk_CodeArt = LoadEinstellung("FSCKSTCodeFK_Nummerart");
			DsMeta.Tables.Add(myCodeKST.GetDaten(new string[] { fk_CodeArt }));
			// Renamed after adding, so the filtering below and GetCertBody can look the table up
			// as hilCodeKST.
			DsMeta.Tables["AlleNummernZuArt"].TableName = "hilCodeKST"; // alle Certcodes zu einer Certifizierungsstelle


			// KonzertDienstleistungen
			DataTable dsKonzertDienstleistungen = GetAlleKonZertDienstleistungen("Dienstleistung");
			// When the flag column exists, only services with AkkreditierungErforderlich equal to
			// 1 are kept. Clone copies the schema without rows, and each matching row is re-added
			// from its values. Without the column, the whole table is used.
			if (dsKonzertDienstleistungen.Columns.Contains("AkkreditierungErforderlich")) {
				DataTable dsKonzertDienstleistungenAkkreditierungErforderlich = dsKonzertDienstleistungen.Clone();
                foreach (DataRow dr in dsKonzertDienstleistungen.Rows.Cast<DataRow>().Where(dr => Convert.ToInt16(dr["AkkreditierungErforderlich"]) == 1))
                {
					dsKonzertDienstleistungenAkkreditierungErforderlich.Rows.Add(dr.ItemArray);
				}
				DsMeta.Tables.Add(dsKonzertDienstleistungenAkkreditierungErforderlich);
			} else DsMeta.Tables.Add(dsKonzertDienstleistungen);


			DsMeta.Tables.Add(GetHilfsDaten("Zertifikatstyp")); 
			DsMeta.Tables.Add(GetHilfsDatenLeer("Lizenztyp"));
			DsMeta.Tables.Add(GetHilfsDatenLeer("Kontrollergebnis")); 
			DsMeta.Tables.Add(GetLaenderLandname("StLaender", true));
			DsMeta.Tables.Add(GetHilfsDatenLeer("CFHKonZertStatus")); 
			DsMeta.Tables.Add(GetHilfsDatenLeer("CFHSubmissionStatus"));

            // only if person certbody display all allowed nummers
            var tabCodeKst = DsMeta.Tables["hilCodeKST"]; // certcode
            // If any code row belongs to the logged-in person, that person is a cert body. All
            // other persons' rows are marked deleted, and AcceptChanges then removes the rows
            // marked deleted, so only the person's own codes remain.
            if (DsMeta.Tables["hilCodeKST"].Select(string.Format("PK_Person ='{0}'", BusinessBaseObject.Ticket.User.PK_Person)).Length != 0)
            {
                UserIsKST = true;
				for (int i = 0; i < tabCodeKst.Rows.Count; i++) //alle löschen außer den nummern der person
				{
                    if (tabCodeKst.Rows[i]["PK_Person"].ToString() != BusinessBaseObject.Ticket.User.PK_Person)
                        tabCodeKst.Rows[i].Delete();
				}
				tabCodeKst.AcceptChanges();
            }
            // else for kunde or admin display all allowed nummers for CertBody _kst
            else // benutzer ist ein Kunde oder ADMIN, zugehörige Zertifizierungsstelle ermitteln
            {
                // Otherwise the cert body of the user is looked up. GetCertBody sets _kst, and
                // sets UserIsKST only when that body owns codes; the rows of other bodies are then
                // deleted. If no cert body owns codes, the full list stays.
                GetCertBody(this.User);
                if (UserIsKST) // if certbody
                {
					for (int i = 0; i < tabCodeKst.Rows.Count; i++) //alle löschen außer den nummern der person
					{
						if (tabCodeKst.Rows[i]["PK_Person"].ToString() != _kst) tabCodeKst.Rows[i].Delete();
					}
                }
                tabCodeKst.AcceptChanges();
            }
		}
        
        /// <summary>
        /// Looks up the cert body for a person: the first returned row's FK_Person becomes _kst. If
        /// that body owns rows in hilCodeKST, UserIsKST is set and the table's default view is
        /// filtered to those rows. With no row returned, _kst and UserIsKST keep their earlier
        /// values.
        /// </summary>
        public void GetCertBody(string fk_person)
        {
            IDataAccessLayerBase.IDataAccessObject certBody = getDataAccessObject("KontrollStelleZuPerson");
            DataTable dtCertBody = certBody.GetDaten(new string[] { fk_person });

            if (dtCertBody.Rows.Count > 0)
            {
                _kst = Convert.ToString(dtCertBody.Rows[0]["FK_Person"]);

                if (DsMetaDaten.Tables["hilCodeKST"].Select(string.Format("PK_Person ='{0}'", _kst)).Length != 0)
                {
                    UserIsKST = true;
                    DsMetaDaten.Tables["hilCodeKST"].DefaultView.RowFilter = string.Format("PK_Person='{0}'", _kst);
                }
            }
        }

		
		
		
		/// <summary>
		/// Metadaten für Kontrollstellen und KonZertdienstleistungen, gefiltert nach Kunde und Saison
		/// holt WF aus User-Objekt
		/// </summary>
		/// <param name="fk_kunde">Fremdschlüssel des Kunden</param>
		public void GetKDLZuKunde(string fk_kunde)
		{
			IDataAccessLayerBase.IDataAccessObject myKontrollStelle = getDataAccessObject("KontrollstelleZuKunde");
			IDataAccessLayerBase.IDataAccessObject myKonZertDienstLeistung = getDataAccessObject("KDLZuKunde");
			// Both old tables are cleared first, so rows of a previously chosen customer do not
			// remain after the merge below.
			if (DsMetaDaten.Tables.Contains("hilKontrollStelle")) DsMetaDaten.Tables["hilKontrollStelle"].Clear();
			if (DsMetaDaten.Tables.Contains("hilKonZertDienstleistungen")) DsMetaDaten.Tables["hilKonZertDienstleistungen"].Clear();

// ReSharper disable PossibleNullReferenceException
			DataTable dtKontrollStelle = myKontrollStelle.GetDaten(new string[] { fk_kunde, Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString() });
			DataTable dtKonZertDienstleistung = myKonZertDienstLeistung.GetDaten(new string[] { fk_kunde, Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString() });
// ReSharper restore PossibleNullReferenceException

			dtKontrollStelle.TableName = "hilKontrollStelle";
			dtKonZertDienstleistung.TableName = "hilKonZertDienstleistungen";

		    // Renaming before Merge makes the rows land in the existing hil tables of the metadata
		    // set.
		    DsMetaDaten.Merge(dtKontrollStelle);
			DsMetaDaten.Merge(dtKonZertDienstleistung);
		}


		/// <summary>
		/// Metadaten für KonZertdienstleistungen bezogen auf Kunde und Kontrollstelle
		/// </summary>
		/// <param name="param">Parameterarray</param>
		/// <param name="reset">Blanko Eintrag hinzufügen ja/nein</param>
		public void GetKonZertDienstLeistungZuKontrollStelle(string[] param, bool reset)
		{
			IDataAccessLayerBase.IDataAccessObject myKonZertDienstLeistung = getDataAccessObject("KonZertDienstLeistungZuKontrollStelle");
			DataTable dtKonZertDienstleistung = myKonZertDienstLeistung.GetDaten(param);
			dtKonZertDienstleistung.TableName = "hilKonZertDienstleistungen";
			// AddLeerItem puts a '---' row at the top before the merge, so the combo box offers an
			// empty choice first.
			AddLeerItem(dtKonZertDienstleistung, "Bezeichnung");
			// The old rows are cleared so only the result for these parameters remains after
			// merging.
			if (DsMetaDaten.Tables.Contains("hilKonZertDienstleistungen"))DsMetaDaten.Tables["hilKonZertDienstleistungen"].Clear();
			DsMetaDaten.Merge(dtKonZertDienstleistung);
		}


		/// <summary>
		/// Metadaten für Kontrollgründe bezogen auf einen Kontrollergebniscode
		/// </summary>
		/// <param name="param">Parameterarray</param>
		/// <param name="addRowForNothingSelected">Fügt eine Leerzeile für "nichts selektiert" bei</param>
		public void GetGrundZuKontrollErgebnis(string[] param, bool addRowForNothingSelected = false)
		{
			IDataAccessLayerBase.IDataAccessObject myKontrollErgebnis = getDataAccessObject("KontrollErgebnisZuGrund");

			// FillDaten loads with the fast search method, and the table it returns is the one
			// checked below.
			var dtKontrollErgebnisGrund = FillDaten(myKontrollErgebnis, "KontrollErgebnisZuGrund", param, SearchMethod.Fast);

			// Rows.Find searches by primary key, so the table needs one. The blank row is added
			// only when requested and no row with key 0 exists, which keeps repeated calls from
			// adding it twice.
			if (null == dtKontrollErgebnisGrund.Rows.Find(0) && addRowForNothingSelected)
			{
				InsertRowForNothingSelected(dtKontrollErgebnisGrund);
			}
		}

		/// <summary>
		/// Metadaten für Kontrollgründe bezogen auf einen Kontrollergebniscode
		/// </summary>
		/// <param name="param">Parameterarray</param>
		public void GetGrundZuKontrollErgebnisOld(string[] param)
		{
			IDataAccessLayerBase.IDataAccessObject myKontrollErgebnis = getDataAccessObject("KontrollErgebnisZuGrund");

			DataTable dtKontrollErgebnisGrund = myKontrollErgebnis.GetDatenSuche(param);
			dtKontrollErgebnisGrund.TableName = "hilKontrollErgebnisZuGrund";			
			if (DsMetaDaten.Tables.Contains("hilKontrollErgebnisZuGrund")) DsMetaDaten.Tables["hilKontrollErgebnisZuGrund"].Clear();
			if (DsDaten.Tables.Contains("hilKontrollErgebnisZuGrund")) DsDaten.Tables["hilKontrollErgebnisZuGrund"].Clear();
			// A '---' row with PK_ST 0 goes first, then the table is merged into both the metadata
			// and the data set. Both copies were cleared above so the merges do not keep rows from
			// an earlier result.
			DataRow dr = dtKontrollErgebnisGrund.NewRow();
			dr["PK_ST"] = 0;
			dr["Grund"] = "---";
			dtKontrollErgebnisGrund.Rows.InsertAt(dr, 0);
			DsMetaDaten.Merge(dtKontrollErgebnisGrund);
			DsDaten.Merge(dtKontrollErgebnisGrund);
		}

		/// <summary>
		/// Rebuilds the table with a placeholder first: the rows are copied aside, the table is
		/// emptied, and a row with Guid.Empty in the first column and '---' in spalte is added. The
		/// saved rows are then imported after it, so rows A and B become ---, A, B. Columns after
		/// the first are made nullable and writable so the mostly empty row can be added; the first
		/// column must accept a Guid.
		/// </summary>
		private void AddLeerItem(DataTable dt, string spalte)
		{
			DataTable dtOrg = dt.Copy();
			dt.Clear();
			DataRow dr = dt.NewRow();
			dr[0] = Guid.Empty;
			for (int i = 1; i < dt.Columns.Count; i++)
			{
				dt.Columns[i].AllowDBNull = true;
				dt.Columns[i].ReadOnly = false;
			}
			dr[spalte] = "---";
			dt.Rows.Add(dr);
			foreach(DataRow orgRow in dtOrg.Rows)dt.ImportRow(orgRow);
		}


		/// <summary>
		/// Metadaten für Kontrollergebnisse bezogen auf eine KonzertDienstleistung
		/// </summary>
		/// <param name="fk_kdl">Fremdschlüssel KonzertDienstleistung</param>
		public void SucheKontrollergebnisZeKDL(string fk_kdl)
		{
			IDataAccessLayerBase.IDataAccessObject myKontrollErgebnis = getDataAccessObject("KontrollErgebnisZuKdl");
			DataTable dtKontrollergebnis = myKontrollErgebnis.GetDaten(new string[] { fk_kdl, "Z" });
			dtKontrollergebnis.TableName = "hilKontrollergebnisZ";			
			if (DsMetaDaten.Tables.Contains("hilKontrollergebnisZ")) DsMetaDaten.Tables["hilKontrollergebnisZ"].Clear();
			// A placeholder with Guid.Empty key, FK_ST 0, label '---', KO 1 and Ze 0 is inserted
			// at position 0, so it is the first entry. The earlier rows were cleared so only this
			// service's results remain.
			DataRow dr = dtKontrollergebnis.NewRow();
			dr[0] = Guid.Empty;
			dr["FK_ST"] = 0;
			dr["Bezeichnung"] = "---";
			dr["KO"] = 1;
			dr["Ze"] = 0;
			dtKontrollergebnis.Rows.InsertAt(dr, 0);
			DsMetaDaten.Merge(dtKontrollergebnis);
		}


		/// <summary>
		/// Passes customer and service as a two-element array, so the ProcessOnHold and
		/// CFHSubmission parts of the array overload are skipped.
		/// </summary>
		public void GetDaten(string fk_kunde, string fk_KonzertDienstleistung)
		{
			GetDaten(new string[]{fk_kunde, fk_KonzertDienstleistung});
		}


		/// <summary>
		/// Appends a row for a service and cert body, using one new Guid as both PK and ID and
		/// setting Edit to 1. Both key strings are parsed with new Guid before the try, so a
		/// malformed key throws a FormatException to the caller.
		/// </summary>
		public void Add(string fk_kdl, string kdl, string fk_kst, string kst)
		{
            System.Data.DataTable dt = DsDaten.Tables["CFHKonZertStatus"];
            DataRow dr = dt.NewRow();
            Guid i = Guid.NewGuid();
            dr["PK_CFHKonzertStatus"] = i;
            dr["ID_CFHKonzertStatus"] = i;
            dr["FK_KDL"] = new Guid(fk_kdl);
            dr["Dienstleistung"] = kdl;
            dr["FK_KontrollStelle"] = new Guid(fk_kst);
            dr["Kontrollstelle"] = kst;
            dr["Edit"] = 1;
            try
            {
                dt.Rows.Add(dr);
            }
            catch { }//no action
		}



		/// <summary>
		/// Loads the status rows for the customer in param[0] and the service in param[1], plus
		/// optional extras controlled by param[3] and param[4]. Other methods and the workflow read
		/// the resulting tables from Daten.
		/// </summary>
		public void GetDaten(string[] param)
		{

			// Data from any earlier load is cleared first, so the merges below start from empty.
			Daten.Clear();
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("CFHKonZertStatus");
            var dt = myDO.GetDatenSuche(param);// === daten geladen hier!!!
			
			Daten.Merge(dt);

			// Defaults make rows created later start with today's date at midnight, the current
			// user's name and key, and the customer from param[0]. new Guid throws a
			// FormatException if param[0] or the user key is not a Guid.
			dt.Columns["Zertifikatsnummer"].DefaultValue = "";
			dt.Columns["KontrollErgebnis"].DefaultValue = "---";
			dt.Columns["Grund"].DefaultValue = "---";
			dt.Columns["Zertifikatstyp"].DefaultValue = "---";
			dt.Columns["DatumVon"].DefaultValue = new DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
			dt.Columns["DatumBis"].DefaultValue = DBNull.Value;
			dt.Columns["Anmerkung"].DefaultValue = "";
			dt.Columns["User"].DefaultValue = Midetec.eCLib.User.Nachname + " " + Midetec.eCLib.User.Vorname;
			dt.Columns["ChangedAt"].DefaultValue = System.DateTime.Now;
			dt.Columns["RowstateID"].DefaultValue = 0;
			dt.Columns["FK_Kunde"].DefaultValue = new Guid(param[0]);
			dt.Columns["FK_Grund"].DefaultValue = DBNull.Value;
			dt.Columns["FK_Kontrollergebnis"].DefaultValue = DBNull.Value;
			dt.Columns["FK_Kontrollart"].DefaultValue = Guid.Empty;
			dt.Columns["FK_Zertifikatstyp"].DefaultValue = DBNull.Value;
			dt.Columns["Del"].DefaultValue = 0;
			dt.Columns["FK_User"].DefaultValue = new Guid(Midetec.eCLib.User.PK_Person);
			dt.Columns["Timestamp"].DefaultValue = System.DateTime.Now;

			// The copy keeps rows and column defaults and is stored as a second table,
			// CFHKonZertStatus1, with the same content.
			DataTable dtCopy = dt.Copy();
			dtCopy.TableName = "CFHKonZertStatus1";

			// The reason lookup is refreshed for the loaded service key before the copy is merged.
			var fkKdl = StringFromColumn(Daten.Tables["CFHKonZertStatus"], "FK_KDL");
			GetGrundZuKontrollErgebnis(new string[] { fkKdl, null }, false);

			Daten.Merge(dtCopy);
			// Merge keeps the defaults of existing columns, so this load's defaults are copied.
			foreach (DataColumn col in dtCopy.Columns)
				Daten.Tables["CFHKonZertStatus1"].Columns[col.ColumnName].DefaultValue = col.DefaultValue;


			#region SP GetDefaultCOC
			int _GroupId = 0;
			// On-hold data is loaded only when a fourth parameter parses to a positive integer.
			// For example, '5' loads ProcessOnHold for the customer and 5, while '0', 'x' or a
			// missing entry skip it.
			if( param.Length > 3 && Int32.TryParse(param[3], out _GroupId) && _GroupId > 0 ){

				IDataAccessLayerBase.IDataAccessObject ProcessOnHold = getDataAccessObject("ProcessOnHold");
				Daten.Merge(ProcessOnHold.GetDaten(new string[] { param[0],param[3] }));
			}

			// The submission is loaded only when exactly one row has RowStateId 0, Del 0 and a
			// GroupId, and a fifth parameter is non-empty. That row's GroupId is the search key;
			// with zero or several such rows nothing is loaded.
			var rowsCFHKonZertStatus = dt.Select("RowStateId = 0 and Del = 0 and GroupId is not null");
			if( rowsCFHKonZertStatus.Length==1 && param.Length > 4 && !string.IsNullOrEmpty(param[4]) ){
				IDataAccessLayerBase.IDataAccessObject myCFHSubDO = getDataAccessObject("CFHSubmission");
				Daten.Merge(myCFHSubDO.GetDatenSuche(new string[]{ Midetec.Core.ConvertEx.ToString( rowsCFHKonZertStatus[0]["GroupId"]) }));

			}

			#endregion SP GetDefaultCOC

			Daten.Merge(DsMetaDaten);//metadaten am ende bereitstellen für ComboBoxen im workflow
		}

		public void GetDatenSucheUebersicht(string[] param)
		{
			// Follows GetDaten without setting defaults: clear, load the overview search, then
			// merge the metadata.
			DsDaten.Clear();
			IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("CFHKonzertStatusUebersicht");
			DsDaten.Merge(myDO.GetDatenSuche(param));
			DsDaten.Merge(DsMetaDaten);//metadaten am ende bereitstellen für ComboBoxen im workflow
		}

		/// <summary>
		/// Fragt die Editdaten für den CFHKonzertStatus ab
		/// </summary>
		/// <param name="param">Parameterarray</param>
		public void GetDatenEdit(string[] param)
		{
			// Clearing first means the edit rows replace whatever the data set held.
			DsDaten.Clear();
			IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("CFHKonzertStatusEdit");
			DsDaten.Merge(myDO.GetDaten(param));
			DsDaten.Merge(DsMetaDaten);//metadaten am ende bereitstellen für ComboBoxen im workflow
		}

		/// <summary>
		/// Fragt die Editdaten für den CFHKonzertStatus ab
		/// </summary>
		/// <param name="PkCfhKonzertStatus"></param>
		public DataTable GetDatenEdit(Guid PkCfhKonzertStatus)
		{
			// Passes the record key as the only parameter and returns the table that addDsTable
			// yields.
			return addDsTable("CFHKonzertStatusEdit", "CFHKonzertStatus", false, new[] { PkCfhKonzertStatus.ToString() });
		}


		/// <summary>
		/// Fragt die Daten eines Vorganges ab.
		/// </summary>
		/// <param name="fk_kunde"></param>
		/// <param name="fk_KonzertDienstleistung"></param>
		public void GetDatenAktDS(string fk_kunde, string fk_KonzertDienstleistung)
		{

		}

        #region UserIsKST
        /// <summary>
        /// The shown code only ever sets this to true, in GetMetaDaten and GetCertBody. It tells
        /// whether the code list was narrowed to a cert body.
        /// </summary>
        public bool UserIsKST = false;
        #endregion


        #region --- Alte KST - Daten Pkt 3.1 ---
        public void GetOldCocCodesNoClear(string fkPerson)
        {
            // Unlike GetOldCocCodes, the data set is not cleared. The FK_Person default makes new
            // rows belong to the given person.
            var dt = addDsTable("OldCOCCodes", fkPerson);
            dt.Columns["FK_Person"].DefaultValue = fkPerson;
            DsDaten.Merge(DsMetaDaten);
        }
        public void GetOldCocCodes(string fkPerson)
        {
            // Clears, reloads and sets the same FK_Person default, so rows added later are saved
            // for this person by UpdateOldCocCodes.
            DsDaten.Clear();
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("OldCOCCodes");
            DsDaten.Merge(myDO.GetDaten(new string[] { fkPerson }));
            DsDaten.Tables["OldCOCCodes"].Columns["FK_Person"].DefaultValue = fkPerson;
            DsDaten.Merge(DsMetaDaten);
        }
        public void Update()
		{
			// Writes the CFHKonZertStatus table through the writable data access object in a
			// transaction. On any exception the transaction is rolled back and the exception is
			// thrown again.
			IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("CFHKonZertStatus", true);
			try
			{
				BeginnTran();
				myDO.Update(DsDaten.Tables["CFHKonZertStatus"]);
				CommitTran();
			}
			catch (Exception caught)
			{
				RollBackTran();
				throw caught;
			}
		}

		public void UpdateEdit(System.Data.DataTable dt)
		{
			// Same transaction pattern, but for a table the caller supplies.
			IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("CFHKonzertStatusEdit", true);
			try
			{
				BeginnTran();
				myDO.Update(dt);
				CommitTran();
			}
			catch (Exception caught)
			{
				RollBackTran();
				throw caught;
			}
		}

		public void UpdateEdit()
		{
				// Saves the CFHKonzertStatusEdit table of the data set in one transaction.
				IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("CFHKonzertStatusEdit", true);
				try
				{
					BeginnTran();
					myDO.Update(DsDaten.Tables["CFHKonzertStatusEdit"]);
					CommitTran();
				}
				catch (Exception caught)
				{
					RollBackTran();
					throw caught;
				}
		}
        
        public void UpdateOldCocCodes()
        {
            // Saves the OldCOCCodes rows loaded by GetOldCocCodes or GetOldCocCodesNoClear.
            IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("OldCOCCodes", true);
            try
            {
                BeginnTran();
                myDO.Update(DsDaten.Tables["OldCOCCodes"]);
                CommitTran();
            }
            catch (Exception caught)
            {
                RollBackTran();
                throw caught;
            }
        }
        #endregion

        /// <summary>
		/// Erstellt einen neuen CFH-Vorgang.
		/// </summary>
		/// <param name="pk_kunde"></param>
		/// <returns></returns>
		public Guid GetNewRecord(string pk_kunde, string fk_kdl)
		{
			// Fills a row from newRow with a fresh Guid as PK and ID, the customer, the service,
			// and 0 for result and certificate type. It returns that Guid so the caller can find
			// the row; fk_kdl must parse as a Guid.
			System.Data.DataTable dt = DsDaten.Tables["CFHKonZertStatus"];
			DataRow dr = newRow(dt);
			Guid I = Guid.NewGuid();
			dr["PK_CFHKonZertStatus"] = I;
			dr["ID_CFHKonZertStatus"] = I;
			dr["FK_Kunde"] = pk_kunde;
			dr["FK_Ergebnis"] = 0;
			dr["FK_Zertifikatstyp"] = 0;
			dr["FK_KDL"] = new Guid(fk_kdl);
			return I;
		}

		public void SetProcessOnHold(String[] param)
		{
			IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("ProcessOnHold", true);
			try
			{
				// param[0] is the customer Guid and param[1] the integer workflow code. A row with
				// From set to now is added and saved, and the ProcessOnHold table must already be
				// in the data set, as GetDaten loads it for a positive group.
				DataTable dt = DsDaten.Tables["ProcessOnHold"];
				DataRow dr = dt.NewRow();

				dr["PK_ProcessOnHold"] = Guid.NewGuid();
				dr["FK_Kunde"] = new Guid(param[0]);
				dr["WfCode"] = Convert.ToInt32(param[1]);
				dr["From"] = DateTime.Now;

				dt.Rows.Add(dr);

				BeginnTran();
				myDO.Update(dt);

				CommitTran();
			}
			catch (Exception caught)
			{
				RollBackTran();
				throw caught;
			}
		}

		public void ProceedProcess()
		{
			IDataAccessLayerBase.IDataAccessObject myDO = getDataAccessObject("ProcessOnHold", true);
			try
			{
				BeginnTran();

				// Ends the hold by setting To on the first ProcessOnHold row to now and saving.
				// The table needs at least one row.
				DataTable dt = DsDaten.Tables["ProcessOnHold"];
				dt.Rows[0]["To"] = DateTime.Now;

				myDO.Update(dt);

				CommitTran();
			}
			catch (Exception caught)
			{
				RollBackTran();
				throw caught;
			}
		}

        /// <summary>
        /// Prüft ob eine Zertifikatsnummer entsprechend der Profilvorgaben zulässig ist
        /// </summary>
        /// <param name="code">Die zu prüfende Zertifikatsnummer</param>
        /// <returns></returns>
        public bool checkCertificateCodeOK(string code)
        {
            return checkCertificateCodeOK(code, System.Guid.Empty);
        }

        /// <summary>
        /// Prüft ob eine Zertifikatsnummer entsprechend der Profilvorgaben zulässig ist
        /// </summary>
        /// <param name="code">Die zu prüfende Zertifikatsnummer</param>
        /// <param name="pk_person">Der ausgebende Kunde (nur Admin kann Ausnahmen beantragen)</param>
        /// <returns></returns>
        public bool checkCertificateCodeOK(string code, System.Guid pk_person)
        {
            // The number table is loaded only when it is missing or empty, then searched for the
            // code.
            if (!(Daten.Tables.Contains("CFHKonZertStatusNummer")) || (Daten.Tables["CFHKonZertStatusNummer"].Rows.Count == 0))
                FillDaten("CFHKonZertStatusNummer");
            System.Data.DataRow[] drGefunden = Daten.Tables["CFHKonZertStatusNummer"].Select(string.Format("Zertifikatsnummer='{0}'", code));
            // Returns true when the code is unused, or when exactly one row has it and that row's
            // PK_Person equals pk_person. A code found in two or more rows is rejected.
            // Guid.Equals(object) matches only a Guid value, so PK_Person must hold a Guid to
            // match.
            return((drGefunden.Length == 0) || ((drGefunden.Length == 1) && (pk_person.Equals(drGefunden[0]["PK_Person"]))));
        }


		#endregion
	}
}
