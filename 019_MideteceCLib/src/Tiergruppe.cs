/*
 * Loads a farm's Tiergruppe rows, their AlmSoemmerungNeu, housing and quick-entry tables into
 * DsDaten, together with lookup tables held in the static metadata set. It writes the Tiergruppe,
 * AlmSoemmerungNeu and HaltungssystemeZuTiergruppe tables back in one transaction. GetDaten clears
 * DsDaten and merges freshly queried tables plus DsMetaDaten, so the metadata must already be
 * loaded, which the constructor taking an object name does. GetDatenVorjahr adds the VJ tables,
 * and CopyTiergruppen reads them to insert rows for another season before calling Update. The
 * Get/Add helpers create rows in DsDaten in memory only; nothing reaches the database until Update
 * runs.
 */
using System;
using System.Data;
using System.Collections.Generic;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	/// <summary>
	/// This is the Tiergruppe package
	/// Handles the Oracle transactions and the illustration of the data
	/// </summary>
	public class Tiergruppe : eCDataLib,IDataLib
	{
		#region EigenschaftenDeklaration

        /// <summary>
        /// Static, so one metadata set is shared by every Tiergruppe instance; a GetMetaDaten call
        /// on any instance replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Number of GVE decimal places, fixed in the constructor to a value from 0 to 4.
        /// </summary>
        private int gveNachkomma;
		/// <summary>
		/// Customer key passed to the certification recalculation in Update; when it is Guid.Empty,
		/// the monitor reorganisation there is skipped.
		/// </summary>
		public Guid fk_kunde {
			get;set;
		}
		/// <summary>
		/// Season key passed to the certification recalculation in Update.
		/// </summary>
		public Guid fk_saison {
			get;
			set;
		}
		/// <summary>
		/// Passed into the certification recalculation in Update and replaced by the value it
		/// returns, so each save carries the previous result forward.
		/// </summary>
		public DateTime? dateTimeZert {
			get;
			set;
		}

		#endregion
	
		#region Konstanten

		#endregion
	
		#region Variablen

		#endregion

        
		/// <summary>
		/// Points the base class's metadata storage at the static field, so every instance reads
		/// and replaces the same set.
		/// </summary>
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

        public int GVENachkommastellen{ get{ return gveNachkomma; } }

	    #region Methodenaufrufe
		/// <summary>
		/// Only reads the decimal-place setting; unlike the constructor with an object name, it
		/// neither loads metadata nor fills DsMetaDaten.
		/// </summary>
		public Tiergruppe()
		{
		    // The setting is read as a string; for example "3" gives 3 decimal places, while a
		    // missing, empty or non-numeric value falls back to 2.
		    string StrGveNachkomma = LoadEinstellung("Tierstamm.GVEFaktor.Nachkommastellen");
            if(string.IsNullOrEmpty(StrGveNachkomma) || !int.TryParse(StrGveNachkomma,out gveNachkomma)) gveNachkomma = 2;
		    else gveNachkomma = int.Parse(StrGveNachkomma);
            // Values outside 0..4 are also reset to 2, so "7" and "-1" both end up as 2.
            if(gveNachkomma<0 || gveNachkomma>4) gveNachkomma = 2;
		}

		public Tiergruppe(string objectName) : base(objectName)
        {
            string StrGveNachkomma = LoadEinstellung("Tierstamm.GVEFaktor.Nachkommastellen");
            if(string.IsNullOrEmpty(StrGveNachkomma) || !int.TryParse(StrGveNachkomma,out gveNachkomma)) gveNachkomma = 2;
            else gveNachkomma = int.Parse(StrGveNachkomma);
            if(gveNachkomma<0 || gveNachkomma>4) gveNachkomma = 2;
			// Rebuilds the shared metadata on every construction with an object name and keeps a
			// reference in DsMetaDaten, which GetDaten merges into DsDaten.
			GetMetaDaten();
			DsMetaDaten = DsMeta; // wird hier wegen Performance dupliziert
		}

		/// <summary>
		/// Holt die Daten die für den Meta-Dataset benötigt wird
		/// </summary>
		public override void GetMetaDaten()
		{
			// Metadaten Combobox Biobox
			DsMeta = new DataSet();
			DsMeta.Tables.Add(GetHilfsDaten("BioStatus", eCDataLib.StDeletedRow.Show));
            DsMeta.Tables.Add(GetHilfsDatenLeer("TierGruppeGrundInaktiv", eCDataLib.StDeletedRow.Show));

            // metadatentabelle für die zu der wirtschaft zugehrigen tiere
            DataTable Tierstaemme = GetAlleTiere(true, new object[] { "Tiere" });
            // A placeholder row is inserted at position 0 so that a selection can point at
            // LeerGuid, shown as "---", instead of a real Tierstamm record.
            DataRow leerzeile = Tierstaemme.NewRow();
            leerzeile["PK_Tierstamm"] = new Guid(LeerGuid);
            leerzeile["Bezeichnung"] = "---";
            leerzeile["Code"] = "";
            leerzeile["Del"] = 0;
            Tierstaemme.Rows.InsertAt(leerzeile, 0);
            // The first column becomes the primary key; setting it throws if that column holds
            // duplicate values, including the placeholder's key.
            Tierstaemme.PrimaryKey = new DataColumn[] { Tierstaemme.Columns[0] };
            DsMeta.Tables.Add(Tierstaemme);
		    // Haltung zu Tierstamm abfangen
            DsMeta.Tables.Add(GetAlleHaltungssystemZuTierstamm("HaltungssystemZuTierstamm"));
		    // Almen zu Tierstamm
            DsMeta.Tables.Add(GetAlleAlmen("Almen"));

            DsMeta.Tables.Add(GetHilfsDatenLeer("Einheit", eCDataLib.StDeletedRow.Show));
		    DsMeta.Tables.Add(GetHilfsDaten("Tiergattung",true,eCDataLib.StDeletedRow.Show));
		    // TiergattungZuTiere is queried without parameters and added under the name the
		    // returned table carries.
		    IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("TiergattungZuTiere");
		    DataTable DTTiergattungzuTiere = doDataAccessObject.GetDaten();
		    DsMeta.Tables.Add(DTTiergattungzuTiere);
		}

        /// <summary>
        /// Fills the TiergruppeVJ, AlmSoemmerungNeuVJ and TiergruppeSchnelleingabeVJ tables for the
        /// caller's param; CopyTiergruppen reads the first two, so this must run before it.
        /// </summary>
        public void GetDatenVorjahr(string[] param)
        {
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectTiergruppe = getDataAccessObject("Tiergruppe");
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectAlmSoemmerungNeu = getDataAccessObject("AlmSoemmerungNeu");
            doDataAccessObjectAlmSoemmerungNeu.Sprache = Sprache;doDataAccessObjectAlmSoemmerungNeu.User = User;
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectTiergruppeSchnelleingabe = getDataAccessObject("TiergruppeSchnelleingabe");
            doDataAccessObjectTiergruppeSchnelleingabe.Sprache = Sprache;doDataAccessObjectTiergruppeSchnelleingabe.User = User;

            // Existing VJ tables are emptied first because Merge keeps rows that are absent from
            // the new result, so rows from an earlier call would otherwise remain.
            if(DsDaten.Tables.Contains("TiergruppeVJ")) DsDaten.Tables["TiergruppeVJ"].Clear();
            if(DsDaten.Tables.Contains("AlmSoemmerungNeuVJ")) DsDaten.Tables["AlmSoemmerungNeuVJ"].Clear();
            if(DsDaten.Tables.Contains("TiergruppeSchnelleingabeVJ")) DsDaten.Tables["TiergruppeSchnelleingabeVJ"].Clear();
            DsDaten.Merge(doDataAccessObjectTiergruppe.GetDaten(param, "TiergruppeVJ")); // merge because of same primary keys
            DataTable dataTableAlmSoemmerungNeu = doDataAccessObjectAlmSoemmerungNeu.GetDaten(param);
            // The other two results are renamed before merging because Merge matches tables by
            // name and would otherwise put these rows into the current-season tables.
            dataTableAlmSoemmerungNeu.TableName = "AlmSoemmerungNeuVJ";
            DsDaten.Merge(dataTableAlmSoemmerungNeu);
            DataTable dataTableTiergruppeSchnelleingabe = doDataAccessObjectTiergruppeSchnelleingabe.GetDaten(param);
            dataTableTiergruppeSchnelleingabe.TableName = "TiergruppeSchnelleingabeVJ";
            DsDaten.Merge(dataTableTiergruppeSchnelleingabe);
        }

		/// <summary>
		/// Holt die Daten
		/// </summary>
		/// <param name="param"></param>
		public void GetDaten(string[] param)
		{
			// Builds every table in a staging DataSet and relates it there, then merges it into
			// the emptied DsDaten together with DsMetaDaten.
			DataSet doDataSet = new DataSet();

			IDataAccessLayerBase.IDataAccessObject doDataAccessObjectHilfsdatenLieferant = getDataAccessObject("Landwirt");
			IDataAccessLayerBase.IDataAccessObject doDataAccessObject = getDataAccessObject("Tiergruppe");
			IDataAccessLayerBase.IDataAccessObject doDataAccessObjectAlmSoemmerungNeu = getDataAccessObject("AlmSoemmerungNeu");
		    doDataAccessObjectAlmSoemmerungNeu.Sprache = Sprache;doDataAccessObjectAlmSoemmerungNeu.User = User;
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectHaltungssystemzuTiergruppe = getDataAccessObject("HaltungssystemeZuTiergruppe");
		    doDataAccessObjectHaltungssystemzuTiergruppe.Sprache = Sprache;doDataAccessObjectHaltungssystemzuTiergruppe.User = User;
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectTiergruppeSchnelleingabe = getDataAccessObject("TiergruppeSchnelleingabe");
		    doDataAccessObjectTiergruppeSchnelleingabe.Sprache = Sprache;doDataAccessObjectTiergruppeSchnelleingabe.User = User;
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectTiergruppeSchnelleingabe__Summe__ = getDataAccessObject("TiergruppeSchnelleingabeSumme");
		    doDataAccessObjectTiergruppeSchnelleingabe__Summe__.Sprache = Sprache;doDataAccessObjectTiergruppeSchnelleingabe__Summe__.User = User;
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectNJahr = getDataAccessObject("NJahrKorrigiert");
            IDataAccessLayerBase.IDataAccessObject haltungssystemeZuTierstamm = getDataAccessObject("AlleHaltungssystemZuTierstamm");

			// On a reload, relations are dropped before constraints, since a constraint that
			// belongs to a relation cannot be removed while the relation exists; this also lets
			// TierstammTiergruppe be added again below without a duplicate-name error. Later calls
			// need these four tables to exist.
			if (DsDaten.Tables.Count > 0)
			{
				DsDaten.Relations.Clear();
				DsDaten.Tables["HaltungssystemeZuTiergruppe"].Constraints.Clear();
				DsDaten.Tables["AlmSoemmerungNeu"].Constraints.Clear();
				DsDaten.Tables["Tiergruppe"].Constraints.Clear();
				DsDaten.Tables["Landwirt"].Constraints.Clear();
			}
			// Only param[0] filters the Landwirt query, so param must hold at least one element;
			// the other detail queries get the whole array.
			doDataSet.Tables.Add(doDataAccessObjectHilfsdatenLieferant.GetDaten(new string[] { param[0] }));
			doDataSet.Tables.Add(doDataAccessObject.GetDaten(param));
			doDataSet.Tables.Add(doDataAccessObjectAlmSoemmerungNeu.GetDaten(param));
			doDataSet.Tables.Add(doDataAccessObjectHaltungssystemzuTiergruppe.GetDaten(param));
			doDataSet.Tables.Add(doDataAccessObjectTiergruppeSchnelleingabe.GetDaten(param));
            doDataSet.Tables.Add(doDataAccessObjectTiergruppeSchnelleingabe__Summe__.GetDaten(param));
            doDataSet.Tables.Add(doDataAccessObjectNJahr.GetDaten(param));
		    doDataSet.Tables.Add(haltungssystemeZuTierstamm.GetDaten(new string[] {Sprache}));
            // Leistungskategorien is loaded with Guid.Empty strings for both the Tierstamm and the
            // Landwirt filter.
            doDataSet.Tables.Add(GetAlleLeistungskategorien("Leistungskategorien",Guid.Empty.ToString(),Guid.Empty.ToString()));

			// Sicherheitsmassnahme Anfang
			doDataSet.Tables["TiergruppeSchnelleingabe"].Columns["FK_Tier"].AllowDBNull = true;		// nach gsg-860 zugelassen!
			// Quick-entry rows created without an FK_Tier get LeerGuid instead of staying empty.
			doDataSet.Tables["TiergruppeSchnelleingabe"].Columns["FK_Tier"].DefaultValue = new Guid(LeerGuid);
			// Sicherheitsmassnahme Ende
            doDataSet.Tables["HaltungssystemeZuTiergruppe"].Columns["FK_HaltungsSystemZuTierstamm"].AllowDBNull = true; // null erlaubt!
            // These columns start without a value on new rows, so the dates and the inactive
            // reason stay unset until they are entered.
            doDataSet.Tables["TiergruppeSchnelleingabe"].Columns["AbgangAm"].DefaultValue = null;       // null erlaubt!
            doDataSet.Tables["TiergruppeSchnelleingabe"].Columns["Einstallung"].DefaultValue = null;    // null erlaubt!
            doDataSet.Tables["TiergruppeSchnelleingabe"].Columns["Ausstallung"].DefaultValue = null;    // null erlaubt!
            doDataSet.Tables["TiergruppeSchnelleingabe"].Columns["FK_GrundInaktiv"].DefaultValue = null;    // null erlaubt!

			// Defined on the staging set so that Merge copies it into DsDaten; adding it creates
			// constraints, so every FK_Landwirt in the loaded Tiergruppe rows must match a
			// PK_Landwirt.
			doDataSet.Relations.Add("LandwirtTiergruppe", doDataSet.Tables["Landwirt"].Columns["PK_Landwirt"], doDataSet.Tables["Tiergruppe"].Columns["FK_Landwirt"]);
				
			// Clear removes rows but keeps the table schemas, so the merges below refill the
			// existing tables instead of adding new ones.
			DsDaten.Clear();	// dr #3889
			DsDaten.Merge(doDataSet);
			DsDaten.Merge(DsMetaDaten);
			// This Add needs a hilTiere table with PK_Tierstamm in DsDaten, and every FK_Tier in
			// Tiergruppe must match one of its rows, otherwise it throws.
			DsDaten.Relations.Add("TierstammTiergruppe", DsDaten.Tables["hilTiere"].Columns["PK_Tierstamm"], DsDaten.Tables["Tiergruppe"].Columns["FK_Tier"]);

			// Tiergruppe oben noch an den Sicherheitsmassnahmen anpassen
			DsDaten.Tables["TiergruppeSchnelleingabe"].Columns["FK_HaltungsSystem"].DefaultValue = Guid.Empty;
		}

        /// <summary>
        /// Writes the three tables in this order and, when needed, recalculates the certification,
        /// all inside one transaction; any failure rolls everything back and rethrows the original
        /// exception with its stack trace.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject doDataAccessObjectTiergruppe = getDataAccessObject("Tiergruppe");
                IDataAccessLayerBase.IDataAccessObject doDataAccessObjectAlmSoemmerungNeu = getDataAccessObject("AlmSoemmerungNeu", true);
                IDataAccessLayerBase.IDataAccessObject doDataAccessObjectHaltungssystemzuTiergruppe = getDataAccessObject("HaltungssystemeZuTiergruppe", true);

                // The certification is recalculated only when an added or modified group is
                // flagged Zertifiziert or a group was deleted. This check must run before the
                // updates, because the row states reset after saving.
                bool refreshZert = false;
                // Check if the flag "Zertifiziert" is set true in the added or modified rows
                if (DsDaten.Tables["Tiergruppe"].Select("Zertifiziert=true", "", DataViewRowState.Added | DataViewRowState.ModifiedCurrent).Length > 0)
                    refreshZert = true;
                // Check wether a tiergruppe was deleted
                if (DsDaten.Tables["Tiergruppe"].Select("", "", DataViewRowState.Deleted).Length > 0)
                    refreshZert = true;

                BeginnTran();
                doDataAccessObjectTiergruppe.Update(DsDaten.Tables["Tiergruppe"]);
                doDataAccessObjectAlmSoemmerungNeu.Update(DsDaten.Tables["AlmSoemmerungNeu"]);
                doDataAccessObjectHaltungssystemzuTiergruppe.Update(DsDaten.Tables["HaltungssystemeZuTiergruppe"]);
                if (refreshZert)
                {
                    Zertifizierung Z = new Zertifizierung();
                    // Runs inside the open transaction, so a failing recalculation also undoes the
                    // saved group changes.
                    dateTimeZert = Z.UpdateZertifizierungProdukte(null, fk_kunde, null, fk_saison, dateTimeZert, Zertifizierung.ZertObjektTypeKat.Tiere, null, null, null, true);
                    if (fk_kunde != Guid.Empty)
                        SCM.SCMDenorm.ReorgCertMonitor(SCM.SCMDenormReorgArgs.ReorgTiere(fk_kunde, Guid.Empty));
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
        /// GetAlmAuftrieb. Returns the given date for the field ‘Almauftrieb’.
        /// </summary>
        /// <param name="AlmaufDatum"></param>
        /// <returns></returns>
        public string GetAlmAuftrieb(string AlmaufDatum)
        {
            DataTable ResTable = new DataTable();
            string PK_AlmAuftrieb = AlmaufDatum;
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectAlmAuftrieb = getDataAccessObject("Get_AlmAuftrieb");
            doDataAccessObjectAlmAuftrieb.Sprache = Sprache;
            doDataAccessObjectAlmAuftrieb.User = User;

            // A row's AlmAuftrieb value, converted with Convert.ToString, takes precedence; with
            // no rows the passed string comes back unchanged.
            if(ResTable.Rows.Count>0)PK_AlmAuftrieb= Convert.ToString(ResTable.Rows[0]["AlmAuftrieb"]);
            return PK_AlmAuftrieb;
        }

        public DataTable GetWirtJahreZuLandwirt(string FK_Landwirt)
        {
            DataTable ResTable = new DataTable();
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectGetWirtJahreZuLandwirt = getDataAccessObject("Get_WirtJahreZuLandwirt");
            doDataAccessObjectGetWirtJahreZuLandwirt.Sprache = Sprache;
            doDataAccessObjectGetWirtJahreZuLandwirt.User = User;
            
            // The query is filtered by the farmer and the fixed object name Tiergruppe.
            ResTable = doDataAccessObjectGetWirtJahreZuLandwirt.GetDaten(new string[] { FK_Landwirt, "Tiergruppe" });
            
            // add current year if neccessary
            if (ResTable.Rows.Count == 0 || ResTable.Rows[0][0] == DBNull.Value)
            {
                DataRow drow = ResTable.NewRow();
                drow[0] = DateTime.Now.Year;
                ResTable.Rows.Add(drow);
            }
            // remove next year
            else if ((int)ResTable.Rows[0][0] == DateTime.Now.Year + 1) ResTable.Rows.Remove(ResTable.Rows[0]);
            return ResTable;
        }

        public DataTable GetTiergruppeTsGveDGve(string fk_tierstamm, string fk_landwirt, string pk_gve)
        {
            DataTable ResTable = new DataTable();
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectTiergruppeTsGveDgve = getDataAccessObject("Get_TiergruppeTsGveDGve");
            doDataAccessObjectTiergruppeTsGveDgve.Sprache = Sprache;
            doDataAccessObjectTiergruppeTsGveDgve.User = User;
            // A null pk_gve is sent as the Guid.Empty string so that the query still receives
            // three values.
            if (pk_gve == null) pk_gve = Guid.Empty.ToString();

            ResTable = doDataAccessObjectTiergruppeTsGveDgve.GetDaten(new string[] { fk_tierstamm, fk_landwirt, pk_gve });
            return ResTable;
        }


        // Copy the previous year's rows into DsDaten.Tables["Tiergruppe"] and DsDaten.Tables["AlmSoemmerungNeu"] for the given season
        public void CopyTiergruppen(DataRow[] rows, Guid fk_konzertSaison)
        {
            DataTable targetTierGruppe = DsDaten.Tables["Tiergruppe"];
            DataTable targetAlmSoem = DsDaten.Tables["AlmSoemmerungNeu"];
        
            // Each given row only supplies a PK_Tiergruppe, which is looked up in TiergruppeVJ;
            // the copied values come from that VJ row. Rows.Find needs a primary key on
            // TiergruppeVJ.
            foreach (DataRow dr in rows)
            {
                // das Tiergruppen-Objekt komplett kopieren (Tiergruppe + AlmSoemmerungen)
                DataRow rowVJ = DsDaten.Tables["TiergruppeVJ"].Rows.Find((Guid)dr["PK_Tiergruppe"]);
                // A missing VJ row stops the copy; rows copied so far remain unsaved in DsDaten,
                // because Update is only reached after the loop.
                if (rowVJ == null)
                    throw new Exception("Error copying 'Tiergruppen': Row with ID '" + dr["PK_Tiergruppe"].ToString() + "' was not found!");
                // ItemArray returns a new array, so changing it leaves the VJ row untouched.
                // Positions come from the target table's columns, so both tables need the same
                // column order.
                object[] oaNewItems = rowVJ.ItemArray;
                oaNewItems[targetTierGruppe.Columns.IndexOf("PK_Tiergruppe")] = Guid.NewGuid();
                oaNewItems[targetTierGruppe.Columns.IndexOf("FK_KonZertSaison")] = fk_konzertSaison;
                // With fAcceptChanges false the row stays in the Added state, so Update inserts
                // it; the fresh key means LoadDataRow finds no existing row to overwrite.
                targetTierGruppe.LoadDataRow(oaNewItems, false);

                // Child rows are matched on the old group key; each copy gets a new key, points to
                // the new group key held in oaNewItems and moves to the target season.
                DataRow[] almSoemmVJ = DsDaten.Tables["AlmSoemmerungNeuVJ"].Select("FK_Tiergruppe = '" + dr["PK_Tiergruppe"].ToString() + "'");
                foreach (DataRow eachVJrow in almSoemmVJ)
                {
                    object[] oaNewAlmSommer = eachVJrow.ItemArray;
                    oaNewAlmSommer[DsDaten.Tables["AlmSoemmerungNeuVJ"].Columns.IndexOf("PK_AlmSoemmerungNeu")] = Guid.NewGuid();
                    oaNewAlmSommer[DsDaten.Tables["AlmSoemmerungNeuVJ"].Columns.IndexOf("FK_Tiergruppe")] = oaNewItems[targetTierGruppe.Columns.IndexOf("PK_Tiergruppe")];
                    oaNewAlmSommer[DsDaten.Tables["AlmSoemmerungNeuVJ"].Columns.IndexOf("FK_KonZertSaison")] = fk_konzertSaison;
                    // Indexes come from AlmSoemmerungNeuVJ, but the row goes into
                    // AlmSoemmerungNeu, so both need the same column order.
                    targetAlmSoem.LoadDataRow(oaNewAlmSommer, false);
                }
            }
            // Saves the copies together with any other pending changes in the three saved tables,
            // in one transaction.
            Update();
        }

        public DataTable Get_AlleLeistungskategorien(string Object, string fk_tierstamm, string fk_landwirt)
        {
            DataTable ResTable = new DataTable();
            // A null or empty Tierstamm key is replaced by the Guid.Empty string before querying.
            if (fk_tierstamm == null || fk_tierstamm == "")
            {
                fk_tierstamm = Guid.Empty.ToString();
            }
            ResTable = GetAlleLeistungskategorien(Object, fk_tierstamm, fk_landwirt);

            // The result is merged into DsDaten only if a table named "hil" plus Object already
            // exists there, and that table is emptied first; otherwise the result is only
            // returned.
            if (DsDaten.Tables.Contains("hil" + Object))
            {
                DsDaten.Tables["hil" + Object].Clear();
                DsDaten.Merge(ResTable);
            }
            return ResTable;
        }

        public string GetPK_Tiergruppe(string fk_tier, string fk_landwirt)
        {
            // A fresh Guid as the key practically never matches a row, so this overload
            // effectively adds a new Tiergruppe row and returns its key.
            return GetPK_Tiergruppe(fk_tier, fk_landwirt, Guid.NewGuid().ToString());
        }

        public string GetPK_Tiergruppe(string fk_tier, string fk_landwirt, string pk_tiergruppe)
        {
            DataTable dtTiergruppe = DsDaten.Tables["Tiergruppe"];
            string sNeuPK;
            // The filter is built by concatenating strings, so pk_tiergruppe must be a plain Guid
            // string.
            DataRow[] foundRow = dtTiergruppe.Select("Pk_Tiergruppe = '" + pk_tiergruppe + "'");
            // Exactly one match returns its first column as the key; zero or several matches go on
            // to add a row with pk_tiergruppe as its key.
            if (foundRow.Length == 1)
            {
                sNeuPK = foundRow[0][0].ToString();
            }
            else
            {
                //neue
                DataRow newRow = Add_Tiergruppe(pk_tiergruppe, fk_tier, fk_landwirt);
                sNeuPK = newRow[0].ToString();
            }
            return sNeuPK;
        }

        public DataRow Add_Tiergruppe(string pk_tiergruppe, string fk_tier, string fk_landwirt)
        {
            // Adds an in-memory row only; new Guid throws for null or malformed strings, and the
            // remaining columns take their defaults.
            DataRow newRow = DsDaten.Tables["Tiergruppe"].NewRow();
            newRow["PK_Tiergruppe"] = new Guid(pk_tiergruppe);
            newRow["FK_Landwirt"] = new Guid(fk_landwirt);
            newRow["FK_Tier"] = new Guid(fk_tier);
            DsDaten.Tables["Tiergruppe"].Rows.Add(newRow);
            return newRow;
        }

        /// <summary>
        /// Returns the key of the first AlmSoemmerungNeu row for the group and person, or adds a
        /// row for the given season and returns its new key.
        /// </summary>
        public string GetPK_AlmSoemmerungZuT(string fk_Tiergruppe, string fk_PersonAlt, string fk_Konzertsaison, string AlmaufDatum)
        {
            DataTable dtAlmS = DsDaten.Tables["AlmSoemmerungNeu"];
            string sNeuPK = "";
            string sNeuLAWZusatz = "";
            if (fk_PersonAlt == "")
            {
                sNeuLAWZusatz = " and (FK_Person is null or FK_Person = '" + Guid.Empty.ToString() + "')";
            }
            else
            {
                sNeuLAWZusatz = " and FK_Person = '" + fk_PersonAlt + "'";
            }
            DataRow[] foundRow = dtAlmS.Select("FK_Tiergruppe = '" + fk_Tiergruppe + "'" + sNeuLAWZusatz);
            if (foundRow.Length != 0)
            {
                sNeuPK = foundRow[0]["PK_AlmSoemmerungNeu"].ToString();
            }
            else
            {
                //neue
                DataRow newRow = Add_AlmSoemmerungZuTiergr(Convert.ToString(Guid.NewGuid()), fk_Tiergruppe, fk_Konzertsaison, AlmaufDatum);
                // newRow[0] is taken as the key, so PK_AlmSoemmerungNeu must be the first column.
                sNeuPK = newRow[0].ToString();
            }
            return sNeuPK;
        }

        private DataRow Add_AlmSoemmerungZuTiergr(string pk_AlmSoemmerung, string fk_Tiergruppe, string fk_Konzertsaison, string AlmaufDatum)
        {
            // Creates an in-memory row with zeroed counters, an empty remark, and no Alm or
            // Almabtrieb.
            DataRow newRow = DsDaten.Tables["AlmSoemmerungNeu"].NewRow();
            newRow["PK_AlmSoemmerungNeu"] = new Guid(pk_AlmSoemmerung);
            newRow["FK_Tiergruppe"] = new Guid(fk_Tiergruppe);
            newRow["FK_Konzertsaison"] = new Guid(fk_Konzertsaison);
            // The current year is appended to AlmaufDatum and the text is parsed with the current
            // culture, so AlmaufDatum must be a day-and-month prefix that forms a valid date with
            // the year; otherwise Convert.ToDateTime throws.
            newRow["Almauftrieb"] = Convert.ToDateTime(AlmaufDatum + DateTime.Now.Year.ToString());
            newRow["Almabtrieb"] = System.DBNull.Value;
            // A new row uses the empty Guid for the person, not null; a later lookup with an
            // empty person matches both null and the empty Guid, so it finds this row.
            newRow["FK_Person"]= new Guid(Guid.Empty.ToString());
            newRow["FK_Alm"] = System.DBNull.Value ;
            newRow["Anmerkung"] = "";
            newRow["Tage"] = 0;
            newRow["AnzahlTiere"] = 0;
            newRow["NGesamt"] = 0;
            newRow["FutterbedarfInDtTS"] = 0;
            newRow["GVE"] = 0;
            newRow["DGVE"] = 0;
            DsDaten.Tables["AlmSoemmerungNeu"].Rows.Add(newRow);
            return newRow;

        }

        public string GetStandardEinheit(string FK_Tierstamm)
        {
            DataTable ResTable = new DataTable();
            string StandardEinheit = "";
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectGet_StandardEinheitZuTierstamm = getDataAccessObject("Get_StandardEinheitZuTierstamm");
            doDataAccessObjectGet_StandardEinheitZuTierstamm.Sprache = Sprache;
            doDataAccessObjectGet_StandardEinheitZuTierstamm.User = User;

            ResTable = doDataAccessObjectGet_StandardEinheitZuTierstamm.GetDaten(new string[] { FK_Tierstamm });
            // Returns an empty string when the Tierstamm has no row; otherwise the first row's
            // StandardEinheit as text.
            if (ResTable.Rows.Count > 0) StandardEinheit = Convert.ToString(ResTable.Rows[0]["StandardEinheit"]);
            return StandardEinheit;
        }

        public DataTable Get_Alm(string FK_Person, string Code, string Nummer)
        {
            DataTable ResTable = new DataTable();
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectGetAlm = getDataAccessObject("Get_Alm");
            doDataAccessObjectGetAlm.Sprache = Sprache;
            doDataAccessObjectGetAlm.User = User;

            ResTable = doDataAccessObjectGetAlm.GetDaten(new string[] { FK_Person, Code, Nummer });
            return ResTable;
        }

        /// <summary>
        /// Replaces the rows of ErtragVorjahr with a fresh query result; on the first call the
        /// queried table itself is added to DsDaten.
        /// </summary>
        public void GetErtragVorjahr(string fk_landwirt, string fk_konzertsaison, string fk_tierstamm, string Ertrag)
        {
            DataTable ResTable = new DataTable();
            IDataAccessLayerBase.IDataAccessObject doDataAccessObjectErtragVorjahr = getDataAccessObject("ErtragVorjahr");
            ResTable = doDataAccessObjectErtragVorjahr.GetDaten(new string[] { fk_landwirt, fk_konzertsaison, fk_tierstamm, Ertrag });
            if (DsDaten.Tables.Contains("ErtragVorjahr"))
            {
                // Clearing before the merge drops rows of an earlier call that the new result does
                // not contain.
                DsDaten.Tables["ErtragVorjahr"].Clear();
                DsDaten.Tables["ErtragVorjahr"].Merge(ResTable);
            }
            else DsDaten.Tables.Add(ResTable);
        }
        #endregion
    };
}
