/*
 * Loads, filters and saves the assignments of services to customers, held as tables in a DataSet.
 * GetMetaDaten builds a lookup DataSet that every instance shares, because the _DsMeta override is
 * backed by a static field. The GetDaten* loaders fill DsDaten through named data access objects
 * and then merge that metadata in. FilterZBDDaten hides rows of the loaded tree and needs
 * LoadZBDMetadaten to have put "ZBDKonzertdienstleistung" into Daten first. Update writes every
 * loaded table in one transaction. The remaining methods run single queries or procedures, or
 * bulk-insert a selection for a group update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ServiceModel;
using System.Windows.Forms;

using BusinessLayerBase;
using BusinessLayerBase.PA;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using IBusinessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;

namespace Midetec.eCLib
{
	public class KonZertDienstleistungZuKunde : eCDataLib, IDataLib
	{
		/// <summary>
		/// Every member has an explicit number, so an int cast yields these values and not the
		/// declaration order; changing a number changes what is passed on.
		/// </summary>
		public enum DienstleistungZuKundeUpdateArt
        {
			Manuell = 3078598,
			Sammelzuordnung = 3078599,
			Zertifizierung = 3078600,
			Schnittstelle = 3093684,
			/// <summary>kann durch den KonZertSachbearbeiter ohne Das Modul Kunde.kontrolle.abgeschlossen.aendern Rechte geändert werden.</summary>
			KontrolleAbgeschlossen = 3140936
		}

		/// <summary>
		/// Set to true only in GetDaten, when the setting "CheckVertragError" reads "true" in any
		/// letter case; nothing in this class sets it back to false.
		/// </summary>
		public bool CheckVertragError = false;

		public KonZertDienstleistungZuKunde()
		{
		}

		/// <summary>
		/// wird durch eCProxyDataLib benötigt. Beschreibung -> siehe eCProxyDataLib
		/// </summary>
		/// <param name="start"></param>
		public KonZertDienstleistungZuKunde(bool start)
		{
		}

		/// <summary>
		/// Wraps an existing DataSet as DsDaten, so the loaders and Update work on tables the
		/// caller already holds.
		/// </summary>
		public KonZertDienstleistungZuKunde(DataSet daten)
		{
			DsDaten = daten;
		}

		/// <summary>
		/// Static, so one metadata DataSet serves every instance in the process; a GetMetaDaten
		/// call on any instance replaces it for all of them.
		/// </summary>
		private static DataSet _dsMeta;


		public const string _Objekt = "KonZertDienstleistungZuKunde";

		/// <summary>
		/// The DataTableCollection indexer returns null when no loader has created the _Objekt
		/// table yet.
		/// </summary>
		public DataTable DtKonZertDienstleistungZuKunde => base.Daten.Tables[_Objekt];

		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }

		public DataTable HilInspectionRiskRating => DsMetaDaten.Tables["hilInspectionRiskRating"];

		/// <summary>
		/// DsMeta Daten werden in einem Dataset lokal gehalten. Achtung: Änderungen an den Metadaten wird immer lokal durhgeführt
		/// </summary>
		public override void GetMetaDaten()
		{
			// Each call starts from an empty DataSet, so lookups from an earlier call do not
			// survive.
			DsMeta = new DataSet();
			DataSet ds = DsMeta;

			// Merges the local store entry under _Objekt into the history entry before the lookups
			// are rebuilt.
			base.LocObjectStore["KonZertDienstleistungZuKundeHistory"].Merge(base.LocObjectStore[_Objekt]);

			ds.Tables.Add(GetHilfsDatenLeer("KontrolldienstEinstufung", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("NegativerKontrollgrund", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("KontrollvertragsStatus", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("UmstellungsStatus", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDaten("ProspectInformation", StDeletedRow.Show));
			ds.Tables.Add(GetHilfsDatenLeer("InspectionRiskRating", StDeletedRow.Show));

			// Alle Dienstleistung/Masterservice innerhalb einer Saison (masterSDetails),
			// Zielgruppenspezifisch ausgeben. Ist vorher nicht im IDA Objekt programmiert.
			ds.Tables.Add(GetAlleKonZertDienstleistungen("Masterservice", true, true, true, true, Midetec.eCLib.User.FK_Client));
			ds.Tables.Add(GetAlleKonZertDienstleistungen("Dienstleistung", false, false, true, true, Midetec.eCLib.User.FK_Client));
			// This call passes one more bool than the two calls above, so a different overload
			// builds the table.
			ds.Tables.Add(GetAlleKonZertDienstleistungen("DienstleistungSammel", true, false, true, true, true, Midetec.eCLib.User.FK_Client));


			//Für das Recht 'Manuelle Kündigung ohne Suchauftrag (ALLES)' damit das Feld wieder entsperrt wird beim Validieren.
			Boolean AllowEditInActiveKDL = LoadEinstellung<bool>("KonZertDienstleistungZuKunde.AllowEditInActiveKDL", false);

			// Filtern nach Mandant (ComboBox)
			string[] hilTabellen = { "hilDienstleistung", "hilMasterservice", "hilDienstleistungSammel" };
			// Marks service rows that the user may not pick. The LeerGuid row is the "nothing
			// selected" entry and is always kept. Any other row gets Del=true when Meinmandant is
			// false, or when Aktiv is false and AllowEditInActiveKDL is off. For example, a row
			// with Meinmandant=true and Aktiv=false is marked when the setting is false and kept
			// when it is true.
			foreach (string diensleistung in hilTabellen)
			{
				foreach (DataRow dienstleistungRow in ds.Tables[diensleistung].Rows)
				{
					//Füge leere Zeile ein, leere Zeile darf nicht gelöscht werden.
					if (Convert.ToString(dienstleistungRow["PK_Konzertdienstleistung"]) != LeerGuid)
					{
						// Lösche werte die nicht für den Mandanten vorhanden sind
						// Lösche werte die nicht mehr Aktiv aber verhanden sind. Im SB können nicht mehr aktiv angezeigte geändert werden
						if(!(bool)dienstleistungRow["Meinmandant"] || (!AllowEditInActiveKDL && !(bool)dienstleistungRow["Aktiv"]))
							dienstleistungRow["Del"] = true;
					}
				}
			}

			// Alle nicht gelöschte Zeilen werden akzeptiert
			ds.AcceptChanges();

			// The AcceptChanges call just above sets the Del flags to Unchanged state, so they do
			// not show up as pending edits. Tables added from here on are not touched by it.
			ds.Tables.Add(GetHilfsDatenLeer("KonzertDienstLeistungLevel", StDeletedRow.Show));
			ds.Tables.Add(GetKonZertSaison(new string[] { "Saison" }, true));

			//Alle Allg.Daten zu einer Dienstleistung aus der Tabelle KonzertDienstleistung holen
			IDataAccessObject oDataMasterServiceFormKonzertDienstLeistung = getDataAccessObject("MasterServiceFormKonzertDienstLeistung");
			// An empty parameter array loads every row. The "hil" prefix names the table like the
			// other lookup tables, and an empty selection row is inserted before it goes into the
			// DataSet.
			DataTable dtMasterServiceFormKonzertDienstLeistung = oDataMasterServiceFormKonzertDienstLeistung.GetDaten(new string[0]);
			dtMasterServiceFormKonzertDienstLeistung.TableName = "hil" + dtMasterServiceFormKonzertDienstLeistung.TableName;

			InsertRowForNothingSelected(dtMasterServiceFormKonzertDienstLeistung);
			ds.Tables.Add(dtMasterServiceFormKonzertDienstLeistung);

			//Daten Can Und Ext aus der Tabelle WebStatus

			IDataAccessObject oDataKontrollvertragStatusZuKDL = getDataAccessObject("KontrollvertragStatusZuKDL");

			// This status table keeps the name the data access object gives it and gets no empty
			// selection row.
			DataTable dtKontrollvertragStatusZuKDL = oDataKontrollvertragStatusZuKDL.GetDaten();

			ds.Tables.Add(dtKontrollvertragStatusZuKDL);


			// Sprachen der Zielgruppenspezifischen-Dienstleistungen für den Sachbearbeiter holen
			ds.Tables.Add(GetAlleSprachen("SprachenScope", true));
		}

		/// <summary>
		/// ShowInactive reaches the query as the string "True" or "False".
		/// </summary>
		public DataTable dtKundenGruppierung(string fk_person, bool ShowInactive)
		{
			IDataAccessObject oDataKundenGruppierung = getDataAccessObject("KundenGruppierung");
			return oDataKundenGruppierung.GetDaten(new string[] { fk_person, ShowInactive.ToString() });
		}

		/// <summary>
		/// With preserveChanges=true and AddWithKey, the first call creates the table with its key
		/// in DsDaten. Later calls add or refresh rows by key without overwriting local edits.
		/// </summary>
		public void GetLanguageDaten(string pk_konzertdienstleistungZuKunde)
		{
			IDataAccessObject oData = getDataAccessObject("SprachenScopeSelected");
			oData.Sprache = Sprache;
			oData.User = User;
			DataTable dtSelected = oData.GetDaten(new string[] { pk_konzertdienstleistungZuKunde });


			DsDaten.Merge(dtSelected, true, MissingSchemaAction.AddWithKey);
		}



		/// <summary>
		/// Fills the same _Objekt table the tree loaders use, so the flat list and the tree cannot
		/// both be held at once. The Guids are passed in their default string form.
		/// </summary>
		public void GetDatenFlatList(Guid fkPerson, Guid fkKunde, Guid fkKonZertSaison) {

			FillDaten("KonZertDienstleistungZuKundeFlatList", new string[] { fkPerson.ToString(), fkKunde.ToString(), fkKonZertSaison.ToString() }, SearchMethod.StartWith, _Objekt);
		}

		/// <summary>
		/// param[0] keys the negative lists, the specialties and the Umstellung table, and param[1]
		/// keys KonCheckKontrolle and ProjekteZuPerson. The whole array goes to SpracheZuKunde, so
		/// at least two elements are required.
		/// </summary>
		public void GetDaten(string[] param)
		{
			#region Neg. Liste der Kunden
			IDataAccessObject oDataExtNegListe = getDataAccessObject("NegListeKontrZertiZuKunde");
			oDataExtNegListe.Sprache = Sprache;
			oDataExtNegListe.User = User;
			#endregion Zusätzlicher IDA _Objekt ohne Parameter

			#region Neg. Liste Kontrollstelle
			// A second instance of the same access object. It loads the "KO" list, which is then
			// renamed so that it sits beside the "ZE" list.
			IDataAccessObject oDataNegListeKontroll = getDataAccessObject("NegListeKontrZertiZuKunde");
			oDataNegListeKontroll.Sprache = Sprache;
			oDataNegListeKontroll.User = User;
			#endregion Zusätzlicher IDA _Objekt ohne Parameter

			#region  SpezialgebiteKunde
			IDataAccessObject oDataSpezialgebietZuKunde = getDataAccessObject("SpezialgebietZuKunde");
			oDataSpezialgebietZuKunde.Sprache = Sprache;
			oDataSpezialgebietZuKunde.User = User;
			#endregion Zusätzlicher IDA _Objekt ohne Parameter

			#region SprachenKunde
			IDataAccessObject oDataSprachenKunde = getDataAccessObject("SpracheZuKunde");
			oDataSprachenKunde.Sprache = Sprache;
			oDataSprachenKunde.User = User;
			#endregion Zusätzlicher IDA _Objekt ohne Parameter

			// The second element selects the list. "ZE" is merged under the table's own name, then
			// the same array is changed to "KO" and that result becomes "NegListeKontrollor".
			// Update writes both tables back through one access object.
			string[] NegListeParam = { param[0].ToString(), "ZE" };

			DsDaten.Merge(oDataExtNegListe.GetDaten(NegListeParam));

			NegListeParam[1] = "KO";
			DataTable dt = oDataNegListeKontroll.GetDaten(NegListeParam);
			dt.TableName = "NegListeKontrollor";
			addDsTable(dt);


			// Specialties are limited to the current user's client.
			addDsTable(oDataSpezialgebietZuKunde.GetDaten(new string[] { param[0], Midetec.eCLib.User.FK_Client.ToString() }));
			addDsTable(oDataSprachenKunde.GetDaten(param));

			//Umstallungen Suche
			addDsTable("Umstellung", new string[] { param[0] });

			//Kontrolle
			addDsTable("KonCheckKontrolle", new string[] { param[1] });

			//Zugeordnete Personen zu diesem Projekt
			addDsTable("ProjekteZuPerson", new string[] { param[1] });




			//Hole History
			// default guid für die history, somit wird kein eintrag in der history ausgegeben. wird abgeandert in der form, sobald versucht wird die history auzugeben
			Guid pk = Guid.Empty;
			// Creates the history table and its view filter for the empty key. Rows for a real
			// assignment are loaded by calling GetDatenHistory again with its key.
			GetDatenHistory(pk.ToString());

			//Wenn Prüfung fehler hat dann muss alles geprüft werden.
			string val = LoadEinstellung("CheckVertragError");

			// A missing setting or any value other than "true" leaves the flag as it was.
			if (val != null && val.ToLower() == "true")
			{
				CheckVertragError = true;
			}

			mergeMetadatenToDsDaten();
		}



		/// <summary>
		/// On the first call after GetMetaDaten, "hilDienstleistung" is still present and is
		/// replaced by "ZBDKonzertdienstleistung", loaded with "0". Later calls find it gone and
		/// only merge the table already held into Daten.
		/// </summary>
		public void LoadZBDMetadaten()
		{
			//Die History der Metadaten verwenden, wenn die auch mitgeladen wurde
			//History ist komplett statt bei Zertifzierung, da letzterer zu jeder Zeit geöffnet werden muss.
			if (DsMetaDaten.Tables.Contains("hilDienstleistung"))
			{

				DsMetaDaten.Tables.Remove("hilDienstleistung");
				if (DsMetaDaten.Tables.Contains("ZBDKonzertdienstleistung")) DsMetaDaten.Tables.Remove("ZBDKonzertdienstleistung");
				DsMetaDaten.Tables.Add(getDataAccessObject("ZBDKonzertdienstleistung").GetDaten(new string[] { "0" }));
				InsertRowForNothingSelected(DsMetaDaten.Tables["ZBDKonzertdienstleistung"]);
			}
			// Runs in both cases, so FilterZBDDaten finds the service table in Daten after either
			// pass.
			base.Daten.Merge(DsMetaDaten.Tables["ZBDKonzertdienstleistung"]);

			// The master table loaded with "1" only goes into the metadata on this pass; it is
			// merged into Daten on a later call through the else branch.
			if (DsMetaDaten.Tables.Contains("hilMasterservice"))
			{
				DsMetaDaten.Tables.Remove("hilMasterservice");
				if (DsMetaDaten.Tables.Contains("ZBDKonzertdienstleistungMaster")) DsMetaDaten.Tables.Remove("ZBDKonzertdienstleistungMaster");
				DsMetaDaten.Merge(FillDaten("ZBDKonzertdienstleistung", new string[] { "1" }, SearchMethod.StartWith, "ZBDKonzertdienstleistungMaster"));
			}
			else
				base.Daten.Merge(DsMetaDaten.Tables["ZBDKonzertdienstleistungMaster"]);

			// The same two-pass pattern: the first call loads the control bodies into the
			// metadata, and later calls merge them into Daten.
			if (DsMetaDaten.Tables.Contains("ZBDKontrollstelle"))
				base.Daten.Merge(DsMetaDaten.Tables["ZBDKontrollstelle"]);
			else
				DsMetaDaten.Merge(FillDaten("ZBDKontrollstelle", new string[] { }, SearchMethod.StartWith));
		}

		/// <summary>
		/// Hides rows whose service is not in "ZBDKonzertdienstleistung", then hides tree parents
		/// left without visible children. Rows stay in the table; only DefaultView drops them.
		/// </summary>
		public void FilterZBDDaten()
		{
			// The tree table uses "FK_KonzertDienstleistung" and the widget table uses "FK_KDL"
			// for the service key.
			var worktable = base.Daten.Tables[_Objekt] ?? base.Daten.Tables["KonZertDienstleistungWidget"];
			string fkKonZertColumnName = worktable.TableName == _Objekt ? "FK_KonzertDienstleistung" : "FK_KDL";

			if (!worktable.Columns.Contains("VisibleZBD"))
				worktable.Columns.Add(new DataColumn("VisibleZBD", typeof(bool)) { DefaultValue = true });

			// Rows with a null service key are left out of the join and so are never hidden by it.
			// The rest are group-joined against the first column of the ZBD table.
			var leadingJoin =
				from drVertrag in worktable.AsEnumerable().Where(dr => dr.FieldI<Guid?>(fkKonZertColumnName) != null)
				join kdl in Daten.Tables["ZBDKonzertdienstleistung"].AsEnumerable()
					on drVertrag.FieldI<Guid>(fkKonZertColumnName) equals kdl.Field<Guid>(0) into drKdl
				select new { drVertrag, drKdl };

			var removeVertraege = from drVertrag in leadingJoin
								  where drVertrag.drKdl.Any() == false
								  select drVertrag;

			foreach (var o in removeVertraege)
				o.drVertrag["VisibleZBD"] = false;

			// The view filter updates live, so the flags set below take effect in it at once.
			worktable.DefaultView.RowFilter = "VisibleZBD = true";

			// Only the _Objekt table has the Ebene tree levels, so the widget table stops here.
			if (worktable.TableName != _Objekt)
				return;

			// Wenn MasterService keine Unterzeilen (KDL-0) oder KDL-Unterzeilen (KDL=1)  hat, diesen ausblenden.
			foreach (var drms in worktable.Select("VisibleZBD = true and Ebene = 1"))
			{
				string fkms = drms.FieldI<Guid>("FK_MasterService").ToString();
				string fksaison = drms["FK_KonZertSaison"].ToString();

				// A level-1 row stays visible only if some visible level-2 row has the same
				// FK_MasterService and FK_KonZertSaison.
				if (worktable.Select(string.Format("VisibleZBD = true and Ebene = 2 and FK_MasterService = '{0}' and FK_KonZertSaison = '{1}'", fkms, fksaison)).Length == 0)
					drms["VisibleZBD"] = false;
			}

			//Wenn Saison keine Unterzeile (MS-1) hat, Saison ausblenden.
			foreach (var drsais in worktable.Select("VisibleZBD = true and Ebene = 0"))
			{
				// This pass must run after the level-1 pass. For example, a season whose only
				// service row was hidden by the join has its level-1 row hidden first, so here it
				// finds no visible level 1 or 2 row and is hidden too. In the reverse order it
				// would stay visible.
				string fksaison = drsais["FK_KonZertSaison"].ToString();

				if (worktable.Select(string.Format("VisibleZBD = true and (Ebene = 1 or Ebene = 2) and FK_KonZertSaison = '{0}'", fksaison)).Length == 0)
					drsais["VisibleZBD"] = false;
			}
		}

		/// <summary>
		/// Returns the table directly without adding it to DsDaten.
		/// </summary>
		public System.Data.DataTable GetCurrentMemberShipData(string fkKunde)
		{
			IDataAccessObject ioDataObject = getDataAccessObject("KonzertdienstleistungZuKundeMembershipStatus");

			return ioDataObject.GetDaten(new string[] { fkKunde } );
		}

		#region GetDatenKontrolle

		/// <summary>
		/// A null dateTo becomes a null parameter, and WebProject stays null outside the web
		/// application. Dates use the current culture's short format.
		/// </summary>
		public void GetDatenKontrolle(string fkKunde, DateTime dateFrom, DateTime? dateTo, bool searchSaison, bool searchKdl)
		{
			string WebProject = null;
			if (ApplicationSettings.IsWebApp)
			{
				WebProject = WebApplicationSettings.WebProject;
			}

			string sDateTo = null;
			if (dateTo.HasValue)
				sDateTo = dateTo.Value.ToShortDateString();

			DataTable dt = addDsTable(_Objekt, new string[] { fkKunde, Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString(), dateFrom.ToShortDateString(), sDateTo, searchSaison.ToString(), searchKdl.ToString(), WebProject });

			addDsTable("KonzertDienstleistungVertragsStatusFilter");

			// The defaults apply only to rows added later, so new rows get the user's current
			// season and false flags. The loaded table must contain all of these columns.
			dt.Columns["FK_Konzertsaison"].DefaultValue = Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison;
			dt.Columns["Saison"].DefaultValue = Midetec.eCLib.User.KonzertSaison.Bezeichnung;
			dt.Columns["JaNein1"].DefaultValue = false;
			dt.Columns["JaNein2"].DefaultValue = false;
			dt.Columns["JaNein3"].DefaultValue = false;
			dt.Columns["JaNein4"].DefaultValue = false;
			mergeMetadatenToDsDaten();
		}



		public void GetDatenKontrolle(Guid pk_Kunde, DateTime dateFrom, DateTime DateTo, bool chkSearchSaison, bool chkSearchKDL, bool showTree, bool showMasterService)
		{
			string WebProject = null;
			if (ApplicationSettings.IsWebApp)
			{
				WebProject = WebApplicationSettings.WebProject;
			}

			// Loads through a procedure adapter and passes nine positional parameters; the order
			// must match what the adapter expects.
			DataAccessProzedurAdapter Adapter = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.KonZertDienstleistungZuKunde, ProzedurAdapter.ProzedurAdapterKategorie.DienstleistungSuche, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);
			DataTable dt = Adapter.GetDaten(new string[]{
				pk_Kunde.ToString(),
				Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison.ToString(),
				dateFrom.ToShortDateString(),
				DateTo.ToShortDateString(),
				chkSearchSaison.ToString(),
				chkSearchKDL.ToString(),
				WebProject,
				showTree.ToString(),
				showMasterService.ToString()});
			// Renamed so that Update, CheckNotKDL and FilterZBDDaten find the result under
			// _Objekt.
			dt.TableName = _Objekt;
			addDsTable(dt);
			addDsTable("KonzertDienstleistungVertragsStatusFilter");
			// Column defaults are set only for the tree result; the flat result is used without
			// them.
			if (showTree)
			{
				dt.Columns["FK_Konzertsaison"].DefaultValue = Midetec.eCLib.User.KonzertSaison.PK_KonzertSaison;
				dt.Columns["Saison"].DefaultValue = Midetec.eCLib.User.KonzertSaison.Bezeichnung;
				dt.Columns["JaNein1"].DefaultValue = false;
				dt.Columns["JaNein2"].DefaultValue = false;
				dt.Columns["JaNein3"].DefaultValue = false;
				dt.Columns["JaNein4"].DefaultValue = false;
			}
			mergeMetadatenToDsDaten();
		}




		#endregion GetDatenKontrolle

		#region GetDatenKontrolleSammel

		public void GetDatenKontrolleSammel(string[] param)
		{
			// Loads the group result under the _Objekt table name, so it takes the place of the
			// single-customer tree in DsDaten.
			DataTable dt = addDsTable(
				"KonZertDienstleistungZuKundeSammel",
				_Objekt, true,
				param);
		}
		#endregion GetDatenKontrolleSammel

		#region GetDatenStart

		public void GetDatenStart(string[] param)
		{

			IDataAccessObject oData = getDataAccessObject("KonZertDienstleistungZuKundeStart");
			oData.Sprache = Sprache;
			oData.User = User;
			addDsTable(oData.GetDaten(param));
		}
		#endregion GetDatenStart

		#region Update

		/// <summary>
		/// The _Objekt table must exist in DsDaten, because it is always written and is written
		/// first. The other tables are written only if they were loaded. All access objects are
		/// created before the transaction starts.
		/// </summary>
		public void Update()
		{
			try
			{
                Guid FK_Person = Guid.Empty;
                // The person key comes from the first row and is read before anything is written;
                // with no rows it stays empty and the monitor reorganisation is skipped.
                if (DsDaten.Tables[_Objekt].Rows.Count > 0)
                    FK_Person = (Guid)Daten.Tables[_Objekt].Rows[0]["FK_Kunde"];

				IDataAccessObject oDtKonZertDienstleistungZuKunde = getDataAccessObject(_Objekt, true);

				IDataAccessObject oDataNegListeKontrZertiZuKunde = getDataAccessObject("NegListeKontrZertiZuKunde", true);
                IDataAccessObject oDataSpezialgebietZuKunde = getDataAccessObject("SpezialgebietZuKunde", true);
                IDataAccessObject oDatSpracheZuKunde = getDataAccessObject("SpracheZuKunde", true);

                //Umstellung
                IDataAccessObject oDataUmstellung = getDataAccessObject("Umstellung", true);

				IDataAccessObject oDataKonCheckKontrolle = getDataAccessObject("KonCheckKontrolle", true);

				BeginnTran();
				oDtKonZertDienstleistungZuKunde.Update(DsDaten.Tables[_Objekt]);

				//ExtNegliste
				//Es read nur die Ext Tabelle aus. Da wir auch nur die in der Datenbank Vorhanden Liste für den kunden Prüfen wollen
				if (DsDaten.Tables.Contains("NegListeKontrZertiZuKunde"))
                {
					oDataNegListeKontrZertiZuKunde.Update(DsDaten.Tables["NegListeKontrZertiZuKunde"]);
                }

                //Kontrollor negativliste
                if (DsDaten.Tables.Contains("NegListeKontrollor"))
                {
					oDataNegListeKontrZertiZuKunde.Update(DsDaten.Tables["NegListeKontrollor"]);
                }



				//Spezialgebiete der Kunden
				if (DsDaten.Tables.Contains("SpezialgebietZuKunde"))
                {
					oDataSpezialgebietZuKunde.Update(DsDaten.Tables["SpezialgebietZuKunde"]);
                }

				//Sprachen der Kunden
				if (DsDaten.Tables.Contains("SpracheZuKunde"))
                {
					oDatSpracheZuKunde.Update(DsDaten.Tables["SpracheZuKunde"]);
                }

				if (DsDaten.Tables.Contains("Umstellung"))
                {
					oDataUmstellung.Update(DsDaten.Tables["Umstellung"]);
                }
				if (DsDaten.Tables.Contains("KonCheckKontrolle"))
                {
					oDataKonCheckKontrolle.Update(DsDaten.Tables["KonCheckKontrolle"]);
                }
				CommitTran();
                // Runs after the commit, so the reorganisation is not part of the transaction.
                if (FK_Person != Guid.Empty)
                    Midetec.eCLib.SCM.SCMDenorm.ReorgCertMonitor(Midetec.eCLib.SCM.SCMDenormReorgArgs.PersonKDL(Guid.Empty, FK_Person));
			}
			catch
			{
				// Rolls back and rethrows with the original stack, so no partial writes from the
				// tables above are kept.
				RollBackTran();
				throw;
			}
		}
		#endregion Update

		#region GetDatenHistory
		public void GetDatenHistory(string KdlZuKunde)
		{
			DataTable dt = addDsTable("KonZertDienstleistungZuKundeHistory", new string[] { KdlZuKunde });

			// The view shows only history rows of this assignment, ordered by RowStateID.
			dt.DefaultView.RowFilter = String.Format(" FK_KonZertDienstleistungZuKunde = '{0}'", KdlZuKunde);
			dt.DefaultView.Sort = "RowStateID ASC";

			mergeMetadatenToDsDaten();
		}
		#endregion GetDatenHistory

		#region Update

		/// <summary>
		/// Writes only the _Objekt table in its own transaction, with no monitor reorganisation
		/// afterwards.
		/// </summary>
		public void UpdateKonZertZuKunde()
		{
			try
			{
				IDataAccessObject oDtKonzertDienstleistung = getDataAccessObject(_Objekt, true);
				BeginnTran();
				oDtKonzertDienstleistung.Update(DsDaten.Tables[_Objekt]);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
		#endregion Update


		
		/// <summary>
		/// Returns the count that the group-update procedure reports.
		/// </summary>
		public int UpdateKDLZuKundeSammelUpdate(ProzedurParameterCollection pmc)
		{
			int res = ExecuteProcedurNonQuery("eCert_KDLZuKundeSammelUpdate@Upd", pmc);
			return res;
		}

		/// <summary>
		/// Builds a one-row table for the billing-status update. FK_VorlageRechnung is always null,
		/// and the enum value goes into the int column.
		/// </summary>
		public void UpdateVerrechnungskennzeichen(Guid FK_KonzertSaison, string jahr, Guid FK_Person, Guid PK_WSTempBSDatenaustauschLW, Verrechnungsstatus FK_Verrechnungsstatus, string anmerkung)
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("FK_KonzertSaison", typeof(Guid));
			dt.Columns.Add("FK_Person", typeof(Guid));
			dt.Columns.Add("PK_WSTempBSDatenaustauschLW", typeof(Guid));
			dt.Columns.Add("FK_Verrechnungsstatus", typeof(int));
			dt.Columns.Add("FK_VorlageRechnung", typeof(Guid));
			dt.Columns.Add("Anmerkung", typeof(String));
			dt.Columns.Add("Jahr", typeof(String));

			// acceptChanges=true loads the row as Unchanged, which an update would otherwise skip.
			dt.LoadDataRow(new object[] {FK_KonzertSaison.ToString(), FK_Person.ToString(), DBNull.Value, FK_Verrechnungsstatus, DBNull.Value, anmerkung, jahr}, true);

			// Setting the field moves the row to Modified. The else branch does the same with
			// SetModified, so both paths send an update rather than an insert.
			if (PK_WSTempBSDatenaustauschLW != Guid.Empty)
				dt.Rows[0]["PK_WSTempBSDatenaustauschLW"] = PK_WSTempBSDatenaustauschLW;
			else
				// muss man auf Modifed setzen, sonst intertT hier. zwar keine Primärschlüssel und keine Constraints,
				// aber ist wichtig, sonst führt es zu WhereClause muss mindestens einen Parameter haben....
				dt.Rows[0].SetModified();


			IDataAccessObject _dt = getDataAccessObject("VerrechnungskennzeichenKontrollvertragsStatus");
			_dt.Update(dt);
		}

		/// <summary>
		/// Returns the first cell of the first row. With no row, it returns a fresh Guid string
		/// when NewGuidIfNoKunde is true and "" otherwise.
		/// </summary>
		public string GetPK_Kunde(string FK_Person, Boolean NewGuidIfNoKunde)
		{
			String PK_Kunde;
            IDataAccessObject _dt = getDataAccessObject("Get_KundeZuPerson");
			_dt.Sprache = Sprache;
			_dt.User = User;
			DataTable dt = _dt.GetDaten(new string[] {FK_Person});
			if (dt.Rows.Count > 0)
			{
				PK_Kunde = Convert.ToString(dt.Rows[0][0]);
			}
			else if (NewGuidIfNoKunde)
				PK_Kunde = Convert.ToString(System.Guid.NewGuid());
			else
				PK_Kunde = "";
			return PK_Kunde;
		}

		public string VertragsStatusZuErgebnisError(string fk_Vertragsstatus, string fk_kontrollergebnis, string fk_kunde, string fk_kdl)
		{
			IDataAccessObject oData = getDataAccessObject("VertragsStatusZuErgebnisError");
			DataTable dt = oData.GetDaten(new string[] { fk_Vertragsstatus, fk_kontrollergebnis, fk_kunde, fk_kdl });
			// Returns the first cell as text, or null when the query finds no row.
			return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : null;
		}


		/// <summary>
		/// Returns false as soon as an undeleted local row has the same saved season and service,
		/// without asking the database. Otherwise the procedure's NotKDL value decides, and the
		/// result stays true when the procedure returns no row.
		/// </summary>
		public bool CheckNotKDL(Guid PK_KDL, Guid fk_KonZertSaison, Guid PK_Kunde)
		{
			Boolean res = true;

			DataTable dt = DsDaten.Tables[_Objekt];
			if (dt != null)
			{
				if (dt.Select(
						string.Format("FK_KonZertSaison_Save = '{0}' and FK_KonZertDienstleistung = '{1}' and Del = 0 ", fk_KonZertSaison, PK_KDL)).Length > 0)
				{
					res = false;
				}
			}

			if (res)
			{
				ProzedurParameterCollection ProzedurCollection2 = new ProzedurParameterCollection();            

				ProzedurCollection2.Add("FK_KonZertDienstleistung", PK_KDL);
				ProzedurCollection2.Add("FK_KonZertSaison", fk_KonZertSaison);
				ProzedurCollection2.Add("FK_Kunde", PK_Kunde);
				ProzedurCollection2.Add("Sprache", Sprache);

				DataTable dt2 = ExecuteProcedur("eCert_KonZertDienstleistungZuKunde@CheckKDLAktivierung", ProzedurCollection2);
				if ((dt2 != null) && (dt2.Rows.Count > 0))
				{
					res = (Boolean)dt2.Rows[0]["NotKDL"];
				}
			}
			return res;
		}
			
		/// <summary>
		/// Bulk-inserts the selected persons, tagged with the batch id, user, master service,
		/// service and season, then loads the group-update result for that batch.
		/// </summary>
		public void Pruefen(DataTable dtSelPerson, String fk_Ms, Boolean exclMs, String fk_kdl, Boolean exclKdl, String fk_saison, Guid id, int art)
		{
			DataTable dtCheck = dtSelPerson.Copy();
			// Loops over the source columns because removing columns from the copy while looping
			// over it would fail; only FK_Person and PK_Person are kept, in any letter case.
			foreach (DataColumn dc in dtSelPerson.Columns)
				if (dc.ColumnName.ToLower() != "FK_Person".ToLower()  &&  dc.ColumnName.ToLower() != "PK_Person".ToLower() )
					dtCheck.Columns.Remove(dc.ColumnName);
			// Adding a column with a default fills it in every copied row. fk_Ms, fk_kdl,
			// fk_saison and User must be Guid strings, or new Guid throws.
			DataColumn column = new DataColumn("ID", typeof(Guid));
			column.DefaultValue = id;
			column.AllowDBNull = false;
			dtCheck.Columns.Add(column);
			column = new DataColumn("FK_User", typeof(Guid));
			column.DefaultValue = new Guid(User);
			column.AllowDBNull = false;
			dtCheck.Columns.Add(column);
			column = new DataColumn("FK_MS", typeof(Guid));
			column.DefaultValue = new Guid(fk_Ms);
			column.AllowDBNull = false;
			dtCheck.Columns.Add(column);
			column = new DataColumn("ExclMs", typeof(Boolean));
			column.DefaultValue = exclMs;
			column.AllowDBNull = false;
			dtCheck.Columns.Add(column);
			column = new DataColumn("FK_KDL", typeof(Guid));
			column.DefaultValue = new Guid(fk_kdl);
			column.AllowDBNull = false;
			dtCheck.Columns.Add(column);
			column = new DataColumn("ExclKdl", typeof(Boolean));
			column.DefaultValue = exclKdl;
			column.AllowDBNull = false;
			dtCheck.Columns.Add(column);
			column = new DataColumn("FK_Konzertsaison", typeof(Guid));
			column.DefaultValue = new Guid(fk_saison);
			column.AllowDBNull = false;
			dtCheck.Columns.Add(column);
			BulkInsert(dtCheck, "KDLZuKundeSammelUpdate", false);

			string ID = "";
			string fk_kdel = "";
			string _fk_saison = "";
			string _fk_ms = "";
			string _exclMs = "false";
			string _exclKdl = "false";

			// Every row carries the same values, so the first row supplies the parameters; with no
			// rows, empty strings and "false" are passed.
			if (dtCheck.Rows.Count > 0)
			{
				ID = dtCheck.Rows[0]["ID"].ToString();
				fk_kdel = dtCheck.Rows[0]["FK_KDL"].ToString();
				_fk_saison = dtCheck.Rows[0]["FK_Konzertsaison"].ToString();
				_fk_ms = dtCheck.Rows[0]["FK_MS"].ToString();
				_exclMs = dtCheck.Rows[0]["ExclMs"].ToString();
				_exclKdl = dtCheck.Rows[0]["ExclKdl"].ToString();
			}
			DataTable dt = addDsTable("KDLZuKundeSammelUpdate",	new string[] {
					ID, 
					art.ToString(), 
					_fk_ms, 
					_exclMs,
					fk_kdel, 
					_exclKdl, 
					_fk_saison
				});
		}

		public void DeleteId(string id)
		{
			// Runs the delete through a query call and discards the returned table.
			IDataAccessObject oData = getDataAccessObject("KDLZuKundeSammelDelID");
			oData.GetDaten(new string[] {id});
		}

		#region GetDatenKontrolleStellenZukunde

		public void GetKontrollStellenZuKDL(string kdl)
		{

			addDsTable("KontrollStellenZuKDL", new string[] { kdl });
		}

		#endregion GetDatenKontrolleStellenZuKunde

		public Boolean InitialLoad { get;set; }

		public void GetRechnungGoodStanding(string pkKunde)
		{
			FillDaten("RechnungGoodStanding", new string[] { pkKunde });
		}

		public void GetLeitfadenZuKDL(string kdl)
		{
			IDataAccessObject oDataKonZertLeitfadeZuKDL = getDataAccessObject("LeitfadenVersionenZuKDL");
			string f = "PK_Konzertdienstleistung = '" + kdl + "'";
			// Queries once per service. The first call merges the whole result into DsDaten, and
			// later calls fetch only when no row for kdl is cached yet.
			if (DsDaten.Tables.Contains("LeitfadenVersionenZuKDL"))
			{
				if (DsDaten.Tables["LeitfadenVersionenZuKDL"].Select(f).Length == 0)
					DsDaten.Tables["LeitfadenVersionenZuKDL"].Merge(oDataKonZertLeitfadeZuKDL.GetDaten(new[] { kdl }));
			}
			else
			DsDaten.Merge(oDataKonZertLeitfadeZuKDL.GetDaten(new[] { kdl }));
		}
	}
}
