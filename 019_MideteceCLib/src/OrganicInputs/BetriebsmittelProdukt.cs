/*
 * Loads, edits and saves one input product record together with its dependent tables, all held in
 * the DsDaten DataSet. GetDaten reads the main product row or creates a new one, derives
 * ProduktArt from FK_BetriebsMittelArt, and then loads the hazard labels, containers, categories,
 * history, KDL assignments, check criteria and the detail tables for that product type. Update
 * writes the same tables back inside one transaction and may refresh certification data. After the
 * commit it reorganises the certificate monitor. loadProduktDetails and updateProduktDetails
 * choose tables by the same ProduktArt cases, so the two must change together. GetMetaDaten builds
 * lookup tables into a static DataSet that all instances share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BusinessLayerBase;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using DocumentManagerBase;
using IBusinessLayerBase;
using System.Diagnostics;
using static Midetec.eCLib.User;
using Midetec.eCLib.SCM;

namespace Midetec.eCLib.OrganicInputs
{
	///------------------------------------------------------------------------------
	/// <summary>
	///		Datenzugriff für die Betriebsmittel Produkte
	/// </summary>
	///------------------------------------------------------------------------------
	[MethodsSecurity(MethodsSecurity.SecurityAllocations.BUSINESS_LAYER)]
	public class BetriebsmittelProdukt : eCDataLib, IDataLib
	{
		#region SelectObjectNames

		#region Daten

		/// <summary>
		/// These names are used both as select object names for addDsTable and getDataAccessObject
		/// and as the names of tables in DsDaten.
		/// </summary>
		public const string _BetriebsmittelFreigabe = "BetriebsmittelFreigabe";
		public const string _BetriebsmittelBioZertifizierung = "BetriebsmittelBioZertifizierung";
		public const string _BetriebsmittelProdukt = "BetriebsmittelProdukt";
		public const string _History = "VerarbeitungsproduktZuVerarbeiterHistory";
		/// <summary>
		/// _ProduktZuKDL names the data access object, while the loaded rows are stored in DsDaten
		/// under _ProduktZuKDLMeinMandant; Update reads that table name when saving through the
		/// _ProduktZuKDL object.
		/// </summary>
		public const string _ProduktZuKDL = "VerarbeitungsproduktZuKonzertDienstleistung";
		public const string _ProduktZuKDLMeinMandant = "ProduktZuKDLMeinMandant";
		public const string _VerarbeitungsProduktKomponenten = "VerarbeitungsProduktKomponenten";
		public const string _GefahrenBezeichnung = "VerProduktGefahrenBezeichnung";
		public const string _Gebinde = "GebindeZuVerProduktZuVerarbeiter";
		public const string _KategorienBG = "VerarbeitungsProduktZuKategorienBG";
		/// <summary>
		/// Also used in GetMetaDaten as a lookup data name, so the same string names both a lookup
		/// table and a DsDaten table.
		/// </summary>
		public const string _CheckKriterien = "OrginCheckKriterien";

		//Details
		public const string _VerarbeitungsProduktDetails = "VerarbeitungsProduktDetails";
		/// <summary>
		/// The select/update variant is used only where loadProduktDetail and updateProduktDetail
		/// are called with selUpd true, namely for SchwerMetalle and HerstellungsVerfahrenZS.
		/// </summary>
		public const string _VerarbeitungsProduktDetailsSelUpd = "VerarbeitungsProduktDetailsSelUpd";

		/// <summary>
		/// Detail table names are the DsDaten names under which rows of the shared detail objects
		/// are kept, one table per STArtEnum kind; _KritischeMaterialien is reused by several
		/// product types because only one type is loaded at a time.
		/// </summary>
		public const string _Naehrstoffe = "Naehrstoffe";
		public const string _KritischeMaterialien = "KritischeMaterialien";
		public const string _SchwerMetalle = "SchwerMetalle";

		public const string _AnwendungPSM = "AnwendungPSM";
		public const string _AnwendungPSMHuK = "AnwendungPSMHuK";
		public const string _WirkstoffPSM = "WirkstoffPSM";

		public const string _AnwendungRM = "AnwendungRM";
		public const string _WirkstoffRM = "WirkstoffRM";

		public const string _SchadorganismusSBM = "SchadorganismusZweckSBM";
		public const string _WirkstoffSBM = "WirkstoffSBM";

		public const string _TierArtFM = "TierArtFM";

		public const string _HerstellungsVerfahrenZS = "HerstellungsVerfahrenZS";
		public const string _KritischeMaterialienZS = "KritischeMaterialienZS";
		#endregion

		#endregion SelectObjectNames

		#region Properties

		/// <summary>
		/// Stored by the constructors and used by Update for the certification call and the
		/// customer lookup; GetDaten takes its own fk_Person argument and does not read this
		/// property.
		/// </summary>
		public Guid FK_Person { get; set; }

		/// <summary>
		/// Passed into UpdateZertifizierungProdukte and replaced by its return value whenever
		/// Update runs the certification step.
		/// </summary>
		public DateTime? DateTimeZert { get; set; }

		/// <summary>
		/// In Update, "L" selects the Leistung certification type and any other value selects
		/// Produkt.
		/// </summary>
		public string Art { get; set; }

		/// <summary>
		/// GetDaten sets this to Neu when it creates a row; Update moves Neu to Default before it
		/// commits.
		/// </summary>
		public Status ProduktStatus { get; set; }

		public bool NeuAngelegt { get; set; }

		/// <summary>
		/// When true, detected changes do not trigger the certification update in Update.
		/// </summary>
		public bool IgnoreUpdateZert { get; set; }

		/// <summary>
		/// Static, so every instance in the process reads and replaces the same lookup DataSet.
		/// </summary>
		private static DataSet _dsMeta = null;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		/// <summary>
		/// Decides which detail tables are loaded and saved; it is set by GetDaten and set again
		/// from the saved row at the end of Update.
		/// </summary>
		public ProduktStamm.BetriebsMittelArtEnum ProduktArt { get; private set; }

		private Guid _PK_VerarbeitungsProduktZuVerarbeiter = Guid.Empty;
		public Guid PK_VerarbeitungsProduktZuVerarbeiter
		{
			get { return _PK_VerarbeitungsProduktZuVerarbeiter; }
			private set { _PK_VerarbeitungsProduktZuVerarbeiter = value; }
		}

		/// <summary>
		/// Guid.Empty means "not chosen", and the getter then falls back to getAktuelleSaison.
		/// </summary>
		public Guid _FK_AusgewaehlteSaison;
		public Guid FK_AusgewaehlteSaison
		{
			get 
			{ 
				if(_FK_AusgewaehlteSaison == Guid.Empty) return getAktuelleSaison();
				else return _FK_AusgewaehlteSaison;
			}
			set { _FK_AusgewaehlteSaison = value; }
		}

		/// <summary>
		/// Reads the season from the first product row and falls back to the current season when no
		/// row is loaded; the cast requires that the column holds a Guid value.
		/// </summary>
		public Guid FK_KonZertSaison
		{
			get
			{
				if(DtBetriebsmittelProdukt != null && DtBetriebsmittelProdukt.Rows.Count > 0)
					return (Guid)DtBetriebsmittelProdukt.Rows[0]["FK_KonZertSaison"];
				else 
					return getAktuelleSaison();
			}
		}

		/// <summary>
		/// Null until GetDaten has added the table, because the DataTableCollection indexer returns
		/// null for an unknown name; callers here check for null first.
		/// </summary>
		public DataTable DtBetriebsmittelProdukt
		{
			get { return DsDaten.Tables[_BetriebsmittelProdukt]; }
		}

		public DataTable DtHistory
		{
			get { return DsDaten.Tables[_History]; }
		}

		public DataTable DtGefahrenBezeichnung
		{
			get { return DsDaten.Tables[_GefahrenBezeichnung]; }
		}

		/// <summary>
		/// Exposes the KDL rows under the table name that loadProduktZuKDL stores them under, not
		/// under the object name _ProduktZuKDL.
		/// </summary>
		public DataTable DtProduktZuKDL
		{
			get { return DsDaten.Tables[_ProduktZuKDLMeinMandant]; }
		}
		#endregion

		/// <summary>
		/// Convenience constructor for an unsaved product: status Neu, a fresh primary key, and the
		/// current time as the certification time.
		/// </summary>
		public BetriebsmittelProdukt(Guid fk_PersonVerarbeiter,string art) : this(Status.Neu, Guid.NewGuid(), fk_PersonVerarbeiter, DateTime.Now, art) {}

		/// <summary>
		/// Only stores the values passed in; no data is loaded until GetDaten is called.
		/// </summary>
		public BetriebsmittelProdukt(Status status, Guid pk_VerarbeitungsProduktZuVerarbeiter, Guid fk_PersonVerarbeiter, DateTime? dateTimeZert, string art)
		{
			this.ProduktStatus = status;
			this.PK_VerarbeitungsProduktZuVerarbeiter = pk_VerarbeitungsProduktZuVerarbeiter;
			this.FK_Person = fk_PersonVerarbeiter;
			this.DateTimeZert = dateTimeZert;
			this.Art  = art;
		}

		/// <summary>
		/// Builds the lookup tables used by the product screens. The new DataSet is assigned to
		/// DsMeta first and then filled table by table.
		/// </summary>
		public override void GetMetaDaten()
		{
			DataSet ds = DsMeta = new DataSet();
			ds.Tables.Add(GetHilfsDaten("GVOZusicherung", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("Gefahrenbezeichnung", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("GebindeArt", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("GebindeEinheit", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("KategorieBG", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("KategorieBGAnwendung1", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("KategorieBGAnwendung2", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("KategorieBGAnwendung3", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("KategorieBGAnwendung4", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktDetailEinheit", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("FilterAktiv", StDeletedRow.Show));

			// The season list is read directly through the KonZertSaison object with a single
			// empty parameter and renamed "hilSaison". getAktuelleSaison looks up a table under
			// that name.
			DataTable dtSaison = getDataAccessObject("KonZertSaison").GetDaten(new string[] {String.Empty});
			dtSaison.TableName = "hilSaison";
			ds.Tables.Add(dtSaison);

			ds.Tables.Add(GetHilfsDaten("ProduktKomponentenHauptGruppeDM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktKomponentenUnterGruppeDM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktKomponentenQualitaet", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktKomponentenHaltungsForm", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailNaehrstoffTyp", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("SchwerMetall", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailKritischesMaterial", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktDetailRezepturStatus", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailKultur", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailKulturHuK", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailWirkstoffPSM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktDetailHerkunft", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("PflanzenSchutzMittel", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktKomponentenHauptGruppePStM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("DVGListing", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("DVGPruefzeichen", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailAnwendungRM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailWirkstoffRM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailWirkstoffSBM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailsSBMOrganismus", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktKomponentenHauptGruppeFM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktKomponentenUnterGruppeFM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailTierArtFM", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktDetailKontrollstelleZS", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktDetailEinsatzBereichZS", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktKomponentenHauptGruppeZS", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("ProduktKomponentenUnterGruppeZS", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProduktDetailKritischesMaterialZS", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten(_CheckKriterien, StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("OrginCheckStatus", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("OrginCheckMitglied", StDeletedRow.Show));
		}

		/// <summary>
		/// Each value is passed as an int in the second select parameter of loadProduktDetail to
		/// choose which kind of detail rows are read.
		/// </summary>
		public enum STArtEnum
		{
			Gefahrenbezeichnung = 3050108

			, ProduktDetailNaehrstoffTyp = 3051130
			, ProduktDetailKritischesMaterial = 3051131
			, SchwerMetall = 3051132
			, ProduktDetailKultur = 3051199
			, ProduktDetailKulturHuK = 3134189
			, ProduktDetailWirkstoffPSM = 3051250
			, ProduktDetailAnwendungRM = 3051276
			, ProduktDetailWirkstoffRM = 3051277
			, ProduktDetailsSBMOrganismus = 3051422
			, ProduktDetailWirkstoffSBM = 3051284
			, ProduktDetailTierArtFM = 3051287
			, ProduktDetailHerstellungsVerfahrenZS = 3058092 
			, ProduktDetailKritischesMaterialZS = 3058100
		}

		public enum BetriebsmittelLokalisierung
		{
			//--- BetriebsmittelProdukt
			Handelsbezeichnung = 20,
			AnmerkungTeamDruck = 88, 
			AnmerkungTeamIntern = 89, 
			AnmerkungFirmaDruck = 90, 
			AnmerkungFirmaIntern = 91, 

			//---- BetriebsmittelProduktDetail
			StickstoffHerkunft = 92,			
			Wirkungsprinzip = 93,				

			DuengemittelTyp = 94,				
			DuengemittelKategorie = 95,			

			VPKBezeichnung = 96,
			VPKHersteller = 97, 
			VPKDetailBezeichnung = 98, 
			VPKAusgangsmaterial = 99, 
			VPKDetails = 100, 
			VPKAnmerkung = 101, 
			VPKHerkunftAnmerkung = 102,

			VPDDetailBezeichnung = 103,
			VPDAnteil = 104,
			VPDBezeichnung = 105,
			VPDBeschreibung = 106, 
			VPDAnmerkung = 107, 

			PSMZulassungsNummer = 108,			
			PSMAnwendungEdit = 109,

			Wartefrist = 110,

			FMProduktionsStandort = 111,
			FMHerstellungsverfahren = 112,
			FMZusammenSetzung = 113,

			SBMAnwendungsgebiet = 114,

			ProduktZuKDLBegruendung = 119,
			ProduktZuKDLAnmerkung = 120,
		}

		/// <summary>
		/// Neu marks a record that has not been saved yet; Update switches it to Default.
		/// </summary>
		public enum Status
		{
			Neu,
			Default,
			Readonly,
		}


		/// <summary>
		/// Returns FK_BetriebsMittelArt of the first product row, or Guid.Empty when the table is
		/// missing or has no rows.
		/// </summary>
		public Guid getBetriebsmittelArtRoot()
		{
			Guid fk_BetriebsMittelArt = Guid.Empty;

			DataTable dt = DtBetriebsmittelProdukt;
			if(dt != null && dt.Rows.Count > 0)
			{
				fk_BetriebsMittelArt = ConvertEx.GuidFromValue(dt.Rows[0]["FK_BetriebsMittelArt"]);
			}
			return fk_BetriebsMittelArt;
		}

        /// <summary>
        /// Ermittelt eine Liste von Parent Guids aus dem Feld FK_AlleProduktStammBetrMittel. 
        /// Prüfung auf gültige Guids.
        /// </summary>
        /// <returns>List GUID</returns>
        public List<System.Guid> GetFK_AlleProduktStammBetrMittel()
		{
			// The field holds Guids separated by '|'. For example, "|A||B|" splits into "A" and
			// "B" because empty entries are removed. Each entry for which GuidFromString yields
			// Guid.Empty is skipped, duplicates are kept in order, and a missing table or row
			// gives an empty list.
			string fk_BetriebsMittelArt = String.Empty;
			Guid testGuid = System.Guid.Empty;
			List<Guid> guidList = new List<Guid>();
			DataTable dt = DtBetriebsmittelProdukt;
			if (dt != null && dt.Rows.Count > 0)
			{
				fk_BetriebsMittelArt = dt.Rows[0]["FK_AlleProduktStammBetrMittel"].ToString();
				string [] arrayGuids = fk_BetriebsMittelArt.Split(new Char [] {'|'}, StringSplitOptions.RemoveEmptyEntries); 

				for (int i = 0; i < arrayGuids.Length; i++)
				{									
					testGuid = ConvertEx.GuidFromString(arrayGuids[i]);
					if (testGuid != Guid.Empty)	guidList.Add(testGuid);
				}
			}
			return guidList;
		}

		#region Constructor
		/// <summary>
		/// The parameterless interface form always throws, so callers must use the four-argument
		/// GetDaten overload.
		/// </summary>
		void IDataLib.GetDaten(string[] param)
		{
			throw new NotImplementedException("call GetDaten");
		}

		/// <summary>
		/// The select parameters are passed in the order: product key, person, season.
		/// </summary>
		public void GetDaten(Guid pk_VerarbeitungsProduktZuVerarbeiter,Guid fk_Person, Guid fk_KonZertSaison, bool createNew)
		{
			PK_VerarbeitungsProduktZuVerarbeiter = pk_VerarbeitungsProduktZuVerarbeiter;

			DataTable dt = addDsTable(_BetriebsmittelProdukt, new string[] {pk_VerarbeitungsProduktZuVerarbeiter.ToString(),fk_Person.ToString(),fk_KonZertSaison.ToString()});

			// When an existing product is requested but no row comes back, Debug.Fail reports it
			// in debug builds and the method then continues as if createNew had been set, so a key
			// that is not found yields a new record.
			if(!createNew && dt.Rows.Count == 0)
			{
				Debug.Fail("produkt wurde nicht gefunden oder Create New wurde falsch übergeben");
				createNew = true;
			}

			if(createNew)
			{
				// Uses the property that was set from the argument above, so the new row gets the
				// requested key.
				createNewRow(dt, PK_VerarbeitungsProduktZuVerarbeiter,fk_Person);
				ProduktArt		= ProduktStamm.BetriebsMittelArtEnum.Default;
				ProduktStatus	= Status.Neu;
			}
			else
			{
				ProduktArt = ProduktStamm.evalBetriebsMittelArtEnum(dt.Rows[0]["FK_BetriebsMittelArt"].ToString());

				// In the web app, the season of the loaded row is replaced by the season on the
				// user's ticket when that season is set and is not the empty Guid; the change is
				// made to the in-memory row, not to the database.
				if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
				{
					if((!String.IsNullOrEmpty(Ticket.User.FK_KonzertSaison)) && (!Guid.Empty.ToString().Equals(Ticket.User.FK_KonzertSaison)))
					{
						DtBetriebsmittelProdukt.Rows[0]["FK_KonZertSaison"] = new Guid(Ticket.User.FK_KonzertSaison);
					}
				}
			}

			mergeMetadatenToDsDaten();

			loadGefahrenBezeichnung(PK_VerarbeitungsProduktZuVerarbeiter);
			loadGebinde(PK_VerarbeitungsProduktZuVerarbeiter);
			loadKategorienBG(pk_VerarbeitungsProduktZuVerarbeiter);
			loadDatenHistory(PK_VerarbeitungsProduktZuVerarbeiter);
			// The KDL select uses FK_AusgewaehlteSaison (the chosen season, otherwise the current
			// one) rather than the fk_KonZertSaison argument, and passes null for the processor.
			loadProduktZuKDL(PK_VerarbeitungsProduktZuVerarbeiter, FK_AusgewaehlteSaison, null);
			// A newly created product has ProduktArt Default, so no detail tables are loaded for
			// it.
			loadProduktDetails(PK_VerarbeitungsProduktZuVerarbeiter,ProduktArt);
			loadOrginCheckKriterien(PK_VerarbeitungsProduktZuVerarbeiter);

			// Second call runs after every dependent table has been added to DsDaten.
			mergeMetadatenToDsDaten();
		}

		/// <summary>
		/// Defaults for a new product: not a trade product, the current season, and release enabled
		/// as of today. FK_Person is left unset when the Guid is empty.
		/// </summary>
		private void createNewRow(DataTable dt, Guid fk_VerarbeitungsProduktZuVerarbeiter,Guid fk_Person)
		{
			DataRow newRow = dt.NewRow();
			newRow["PK_VerarbeitungsproduktZuVerarbeiter"] 	= fk_VerarbeitungsProduktZuVerarbeiter;
			if (fk_Person != Guid.Empty) newRow["FK_Person"] = fk_Person;
			newRow["Handelsprodukt"]						= 0;
			newRow["FK_KonZertSaison"]						= getAktuelleSaison();

			newRow["isFreigabeAm"]							= true;
			newRow["FreigabeAm"]							= DateTime.Today;
			dt.Rows.Add(newRow);
		}
		#endregion

		#region LoadMethoden

		public DataTable loadDatenHistory(Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			return addDsTable(_History, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString()});
		}

		public DataTable loadGefahrenBezeichnung(Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			return addDsTable(_GefahrenBezeichnung, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString()});
		}

		public DataTable loadProduktZuKDL(Guid fk_VerarbeitungsproduktZuVerarbeiter,Guid fk_KonZertSaison,string fk_Verarbeiter)
		{
			// The computed column derives its value from MeinMandant: 1 gives an empty string and
			// 0 gives "disabled". The Contains check stops a repeated load from adding the same
			// column name twice, which DataColumnCollection rejects with an exception.
			DataTable dt = addDsTable(_ProduktZuKDL,_ProduktZuKDLMeinMandant,!IDataAccessLayerBase.ApplicationSettings.IsWebApp, new string [] {fk_VerarbeitungsproduktZuVerarbeiter.ToString(),fk_KonZertSaison.ToString(),fk_Verarbeiter});
			if(!dt.Columns.Contains("CssPostFix"))
			{
				DataColumn dcCss = new DataColumn("CssPostFix", typeof(string), "iif(MeinMandant = 1, '','disabled')");
				dt.Columns.Add(dcCss);
			}
			return dt;
		}

		public DataTable loadGebinde(Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			DataTable dt = addDsTable(_Gebinde, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString()});
			// Column defaults let rows that are added later get the product key and a size of 0
			// without setting them by hand.
			dt.Columns["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = fk_VerarbeitungsProduktZuVerarbeiter;
			dt.Columns["Groesse"].DefaultValue = 0;
			return dt;
		}

		public DataTable loadKategorienBG(Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			DataTable dt = addDsTable(_KategorienBG, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString()});
			dt.Columns["FK_VerarbeitungsproduktZuVerarbeiter"].DefaultValue = fk_VerarbeitungsProduktZuVerarbeiter;
			return dt;
		}

		public DataTable loadVerarbeitungsProduktKomponenten(Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			DataTable dt = addDsTable(_VerarbeitungsProduktKomponenten, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString()});
			// New component rows default to this product and to a share of 0.
			dt.Columns["FK_VerarbeitungsProduktZuVerarbeiter"].DefaultValue = fk_VerarbeitungsProduktZuVerarbeiter;
			dt.Columns["Anteil"].DefaultValue = 0;
			return dt;
		}

		private DataTable loadZusatzInfo(string abbr,Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			// The table and object name is built from a suffix, for example "DM" gives
			// "BetriebsmittelProduktDM"; updateZusatzInfo builds the same name when saving.
			return addDsTable(_BetriebsmittelProdukt + abbr, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString()});
		}

		private DataTable loadOrginCheckKriterien(Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			DataTable table = addDsTable(_CheckKriterien, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString()});
			// This table's foreign key column is named FK_Verarbeitungsprodukt, unlike the
			// FK_VerarbeitungsProduktZuVerarbeiter used by the other tables.
			Daten.Tables[_CheckKriterien].Columns["FK_Verarbeitungsprodukt"].DefaultValue = fk_VerarbeitungsProduktZuVerarbeiter;
			return table;
		}

		public DataTable loadProduktDetail(string tableName,bool selUpd,STArtEnum stArt,Guid fk_VerarbeitungsProduktZuVerarbeiter)
		{
			// The rows are stored under tableName, so several kinds read through the same detail
			// object can sit side by side. For example, SchwerMetall rows are read with the SelUpd
			// object into "SchwerMetalle".
			DataTable dt = addDsTable(selUpd ? _VerarbeitungsProduktDetailsSelUpd : _VerarbeitungsProduktDetails,tableName,!IDataAccessLayerBase.ApplicationSettings.IsWebApp, new string [] {fk_VerarbeitungsProduktZuVerarbeiter.ToString(), ((int)stArt).ToString()}); 
			dt.Columns["FK_VerarbeitungsProduktZuVerarbeiter"].DefaultValue = fk_VerarbeitungsProduktZuVerarbeiter;
			return dt;
		}

		/// <summary>
		/// Each case loads exactly the tables that the matching case in updateProduktDetails saves,
		/// with the same selUpd flag. Vermehrungsmaterial, Bio_Tiere and Default load no details.
		/// </summary>
		private void loadProduktDetails(Guid pk_VerarbeitungsProduktZuVerarbeiter,ProduktStamm.BetriebsMittelArtEnum produktArt)
		{
			switch (produktArt)
			{
				case ProduktStamm.BetriebsMittelArtEnum.Düngemittel:
					loadZusatzInfo("DM", pk_VerarbeitungsProduktZuVerarbeiter);
					loadVerarbeitungsProduktKomponenten(pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_Naehrstoffe,false,STArtEnum.ProduktDetailNaehrstoffTyp,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_KritischeMaterialien,false,STArtEnum.ProduktDetailKritischesMaterial,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_SchwerMetalle,true,STArtEnum.SchwerMetall,pk_VerarbeitungsProduktZuVerarbeiter);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Pflanzenschutzmittel:
					loadZusatzInfo("PSM", pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_AnwendungPSM,false,STArtEnum.ProduktDetailKultur,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_AnwendungPSMHuK, false, STArtEnum.ProduktDetailKulturHuK, pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_KritischeMaterialien,false,STArtEnum.ProduktDetailKritischesMaterial,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_WirkstoffPSM,false,STArtEnum.ProduktDetailWirkstoffPSM,pk_VerarbeitungsProduktZuVerarbeiter);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Pflanzenstärkungsmitel:
					loadZusatzInfo("PStM", pk_VerarbeitungsProduktZuVerarbeiter);
					loadVerarbeitungsProduktKomponenten(pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_KritischeMaterialien,false,STArtEnum.ProduktDetailKritischesMaterial,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_AnwendungPSM,false,STArtEnum.ProduktDetailKultur,pk_VerarbeitungsProduktZuVerarbeiter);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Reinigungsmittel:
					loadZusatzInfo("RM", pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_AnwendungRM, false, STArtEnum.ProduktDetailAnwendungRM, pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_WirkstoffRM,false,STArtEnum.ProduktDetailWirkstoffRM,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_KritischeMaterialien,false,STArtEnum.ProduktDetailKritischesMaterial,pk_VerarbeitungsProduktZuVerarbeiter);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Schädlingsbekämpfungsmittel:
					loadZusatzInfo("SBM", pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_WirkstoffSBM,false,STArtEnum.ProduktDetailWirkstoffSBM,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_KritischeMaterialien,false,STArtEnum.ProduktDetailKritischesMaterial,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_SchadorganismusSBM,false,STArtEnum.ProduktDetailsSBMOrganismus,pk_VerarbeitungsProduktZuVerarbeiter);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Futtermittel:
					loadZusatzInfo("FM", pk_VerarbeitungsProduktZuVerarbeiter);
					loadVerarbeitungsProduktKomponenten(pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_Naehrstoffe,false,STArtEnum.ProduktDetailNaehrstoffTyp,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_TierArtFM,false,STArtEnum.ProduktDetailTierArtFM,pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_KritischeMaterialien,false,STArtEnum.ProduktDetailKritischesMaterial,pk_VerarbeitungsProduktZuVerarbeiter);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Vermehrungsmaterial:
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Bio_Tiere:
					break;
				case ProduktStamm.BetriebsMittelArtEnum.ZusatzStoffe:
					loadZusatzInfo("ZS", pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_HerstellungsVerfahrenZS,true,STArtEnum.ProduktDetailHerstellungsVerfahrenZS,pk_VerarbeitungsProduktZuVerarbeiter);
					loadVerarbeitungsProduktKomponenten(pk_VerarbeitungsProduktZuVerarbeiter);
					loadProduktDetail(_KritischeMaterialienZS,false,STArtEnum.ProduktDetailKritischesMaterialZS,pk_VerarbeitungsProduktZuVerarbeiter);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Default:
					break;
				default:
					break;
			}
		}


		#endregion

		#region Update
		/// <summary>
		/// Update BetriebsmittelProdukt
		/// </summary>
		public void Update()
		{
			// All data access objects are obtained before the transaction starts.
			IDataAccessObject daoBetriebsmittel = getDataAccessObject(_BetriebsmittelProdukt,true);
			IDataAccessObject daoGefahrenBezeichnung = getDataAccessObject(_GefahrenBezeichnung,true);
			IDataAccessObject daoGebinde = getDataAccessObject(_Gebinde,true);
			IDataAccessObject daoKategorien = getDataAccessObject(_KategorienBG,true);
			IDataAccessObject daoCheckKriterien = getDataAccessObject(_CheckKriterien,true);
			IDataAccessObject daoProduktZuKdl = getDataAccessObject(_ProduktZuKDL,true);

			DataTable dtProdukt = DtBetriebsmittelProdukt;

			try
			{
				bool updateZert = false;
				// The setting is read here with the default "false". If it is absent, updateZert
				// stays false, so the later read with the default "true" never leads to a
				// certification update.
				if(Convert.ToBoolean(LoadEinstellung("AutoUpdateZertProdukte", "false")))
				{
					foreach(DataTable dt in DsDaten.Tables)
					{
						// Only deleted and modified rows are counted. Rows in the Added state are
						// not, so changes that consist only of new rows leave updateZert false.
						if(dt.Select("",  "", DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length > 0)
						{
							updateZert = !IgnoreUpdateZert;
							break;
						}
					}
				}

				// The main table, its dependent tables, the type-specific details and the
				// certification update are all written inside this one transaction.
				BeginnTran();	// Transaktion beginnen

				daoBetriebsmittel.Update(dtProdukt);
				daoGefahrenBezeichnung.Update(DtGefahrenBezeichnung);
				daoGebinde.Update(DsDaten.Tables[_Gebinde]);
				daoKategorien.Update(DsDaten.Tables[_KategorienBG]);
				daoCheckKriterien.Update(DsDaten.Tables[_CheckKriterien]);
				daoProduktZuKdl.Update(DsDaten.Tables[_ProduktZuKDLMeinMandant]);
				
				// Uses the ProduktArt that was valid when the data was loaded, even if
				// FK_BetriebsMittelArt was changed in the row.
				updateProduktDetails(ProduktArt);

				if(Convert.ToBoolean(LoadEinstellung("AutoUpdateZertProdukte", "true")))
				{
					if(updateZert)
					{
						// Runs inside the open transaction, uses KonzertSaison.PK_KonzertSaison as
						// the season, and stores the returned time in DateTimeZert.
						DateTimeZert = new Zertifizierung().UpdateZertifizierungProdukte(FK_Person,null,null,KonzertSaison.PK_KonzertSaison,DateTimeZert, (Art == "L" ? Zertifizierung.ZertObjektTypeKat.Leistung : Zertifizierung.ZertObjektTypeKat.Produkt),null,null,null,true);
					}
				}

				if (ProduktStatus == BetriebsmittelProdukt.Status.Neu) ProduktStatus = BetriebsmittelProdukt.Status.Default;

				// Re-reads the type from the saved row, so a changed FK_BetriebsMittelArt takes
				// effect only for later loads and updates.
				ProduktArt = ProduktStamm.evalBetriebsMittelArtEnum(DtBetriebsmittelProdukt.Rows[0]["FK_BetriebsMittelArt"].ToString());
				CommitTran();	// Transaktion beenden
			}
			catch
			{
				// Any failure rolls back every write made above and rethrows the original
				// exception.
				RollBackTran();
				throw;
			}

			// Runs after the commit. An exception from the customer lookup or the reorganisation
			// therefore reaches the caller even though the product data is already saved.
			if (FK_Person != Guid.Empty)
			{
				var pk_KundeId = new Person().GetPK_Kunde(FK_Person);

				if (pk_KundeId != Guid.Empty)
				{
					SCMDenorm.ReorgCertMonitor(SCMDenormReorgArgs.ReorgProdukte(pk_KundeId, Guid.Empty));
				}
			}
		}

		/// <summary>
		/// The parameter has the same name as the ProduktArt property and hides it; the switch uses
		/// the value that was passed in.
		/// </summary>
		private void updateProduktDetails(ProduktStamm.BetriebsMittelArtEnum ProduktArt)
		{
			switch (ProduktArt)
			{
				case ProduktStamm.BetriebsMittelArtEnum.Düngemittel:
					updateZusatzInfo("DM");
					getDataAccessObject(_VerarbeitungsProduktKomponenten,true).Update(DsDaten.Tables[_VerarbeitungsProduktKomponenten]);
					updateProduktDetail(_Naehrstoffe,false);
					updateProduktDetail(_KritischeMaterialien,false);
					updateProduktDetail(_SchwerMetalle,true);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Pflanzenschutzmittel:
					updateZusatzInfo("PSM");
					updateProduktDetail(_AnwendungPSM, false);
					updateProduktDetail(_AnwendungPSMHuK, false);
					updateProduktDetail(_WirkstoffPSM,false);
					updateProduktDetail(_KritischeMaterialien,false);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Pflanzenstärkungsmitel:
					updateZusatzInfo("PStM");
					getDataAccessObject(_VerarbeitungsProduktKomponenten,true).Update(DsDaten.Tables[_VerarbeitungsProduktKomponenten]);
					updateProduktDetail(_KritischeMaterialien,false);
					updateProduktDetail(_AnwendungPSM, false);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Reinigungsmittel:
					updateZusatzInfo("RM");
					updateProduktDetail(_AnwendungRM, false);
					updateProduktDetail(_WirkstoffRM,false);
					updateProduktDetail(_KritischeMaterialien,false);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Schädlingsbekämpfungsmittel:
					updateZusatzInfo("SBM");
					updateProduktDetail(_WirkstoffSBM,false);
					updateProduktDetail(_KritischeMaterialien,false);
					updateProduktDetail(_SchadorganismusSBM,false);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Futtermittel:
					updateZusatzInfo("FM");
					getDataAccessObject(_VerarbeitungsProduktKomponenten,true).Update(DsDaten.Tables[_VerarbeitungsProduktKomponenten]);
					updateProduktDetail(_Naehrstoffe,false);
					updateProduktDetail(_TierArtFM,false);
					updateProduktDetail(_KritischeMaterialien,false);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Vermehrungsmaterial:
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Bio_Tiere:
					break;
				case ProduktStamm.BetriebsMittelArtEnum.ZusatzStoffe:
					updateZusatzInfo("ZS");
					updateProduktDetail(_HerstellungsVerfahrenZS,true);
					getDataAccessObject(_VerarbeitungsProduktKomponenten,true).Update(DsDaten.Tables[_VerarbeitungsProduktKomponenten]);
					updateProduktDetail(_KritischeMaterialienZS,false);
					break;
				case ProduktStamm.BetriebsMittelArtEnum.Default:
					break;
				default:
					break;
			}
		}

		private void updateProduktDetail(string tableName, bool selUpd)
		{
			// All detail tables of one kind are saved through the same object; tableName only
			// chooses which DsDaten table supplies the rows.
			getDataAccessObject(selUpd ? _VerarbeitungsProduktDetailsSelUpd: _VerarbeitungsProduktDetails,true).Update(DsDaten.Tables[tableName]);
		}

		private void updateZusatzInfo(string abbr)
		{
			getDataAccessObject(_BetriebsmittelProdukt + abbr,true).Update(DsDaten.Tables[_BetriebsmittelProdukt + abbr]);
		}

		#endregion

		public Guid getAktuelleSaison()
		{
			// Returns the first season with Aktuell = 1, otherwise the first season row, and
			// Guid.Empty when the table is missing or empty. For example, with three seasons and
			// none flagged, the first row's key is returned.
			DataTable hilTab = DsMetaDaten.Tables["hilSaison"];
			if(hilTab != null &&  hilTab.Rows.Count > 0 )
			{
				DataRow[] saison = hilTab.Select("Aktuell = 1");
				if(saison.Length > 0)
					return (Guid)saison[0]["PK_KonZertSaison"];
				else
					return (Guid)hilTab.Rows[0]["PK_KonZertSaison"];
			}
			return Guid.Empty;
		}

		public bool hatKDLsVonAnderenClients()
		{
			// True when at least one KDL assignment is selected (JaNein = 1) and belongs to
			// another client (MeinMandant = 0). The KDL table must already be loaded, because a
			// null table cannot be queried.
			return DtProduktZuKDL.Select("JaNein = 1 and MeinMandant = 0").Length > 0;
		}
	}
}
