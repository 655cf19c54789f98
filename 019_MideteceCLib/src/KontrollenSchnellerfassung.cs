/*
 * Backs a quick-entry page for inspection orders (KonzertSammelauftrag rows). Lookup tables are
 * loaded into a static metadata DataSet shared by all instances. The order row, services,
 * inspectors, preset times and guideline rankings are loaded into DsDaten, and the edited order
 * row is written back in a transaction. Calls depend on order: setKDLs and FK_KontrollArt feed
 * GetDaten and GetDienstLeistungZuKontrollstelle, and GetKontrollarten must have added
 * hilKontrollArten before service marking. GetKontrollenSchnellErfassungCheck must run before
 * saveAuftrag, which copies error fields from its result. Two settings read in the constructor
 * switch automatic checking of services and the per-service inspector lists.
 */
using Midetec.Core;
using Midetec.Core.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using static Midetec.eCLib.eCDataLib;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{

    /// <summary>
    /// KontrollenSchnellerfassungV2.aspx
    /// </summary>
    public class KontrollenSchnellerfassung: eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		/// <summary>
		/// Static, so the metadata loaded by any instance is shared by every instance.
		/// </summary>
		private static DataSet _dsMeta = null;
		/// <summary>
		/// Guards the remove-then-merge of hilHauptverantwortlicher in the shared static metadata,
		/// which could otherwise interleave between instances.
		/// </summary>
		private static readonly object _hvLock = new object();
        /// <summary>
        /// Setting, default false; when true, GetDienstLeistungZuKontrollstelle auto-checks
        /// services flagged ServiceHasInspectionType in the Schnellerfassung and Neu modes.
        /// </summary>
        private bool ActivateInspectionService;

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
        /// Setting read as text with default "false"; gates GetKontrollorZuDienstleistung and
        /// filterKontrollore.
        /// </summary>
        public bool CheckKontrollor { get; private set; }

        /// <summary>
        /// Two filter slots for the Dienstleistungen view, combined by AddRowFIlter; slot 0 holds
        /// the checked-only filter.
        /// </summary>
        private string[] RowFilters = new string[] {"", ""};
        /// <summary>
        /// Set by GetKontrollenSchnellErfassungCheck; saveAuftrag reads its first row.
        /// </summary>
        private DataTable DtKontrollenSchnellErfassungCheck;

        public KontrollenSchnellerfassung() : base()
		{
            ActivateInspectionService = LoadEinstellung("InspectionDirectEntry_ActivateInspectionService", false);

            CheckKontrollor = Convert.ToBoolean(LoadEinstellung("KontrolldirekterfassungCheckKDLKontrollorAdditionally", "false"));
        }

        public override void GetMetaDaten()
		{
            // A new DataSet replaces the shared metadata for every instance.
            DsMeta = new DataSet();
            DataSet dataSet = DsMeta;

            #region Prioritätsschema
            DataTable dt = GetHilfsDaten("KontrollAuftragPrioritaet", StDeletedRow.Show);
			// Renamed so the priority lookup is found as hilPrioritaet.
			dt.TableName = "hilPrioritaet";
			dataSet.Tables.Add(dt);
            #endregion

            #region ZielSaison
            DataTable dtZielSaison = GetKonZertSaison(new string[] { "Saison" }, true);
			dataSet.Tables.Add(dtZielSaison);

			// A DataTable can belong to only one DataSet, and table names must be unique, so the
			// second season table is a copy named ZielSaison holding the same rows.
			dtZielSaison = dtZielSaison.Copy();
			dtZielSaison.TableName = "ZielSaison";
			dataSet.Tables.Add(dtZielSaison);
            #endregion

            #region FO-Group
            DataTable dt_FO_Group = GetHilfsDaten("FO-Group", StDeletedRow.Show);
            InsertRowForNothingSelected(dt_FO_Group);
            dataSet.Tables.Add(dt_FO_Group);
            #endregion

            #region Auditbegleitung
            DataTable dt_Auditbegleitung = GetHilfsDaten("Auditbegleitung", StDeletedRow.Show);
            dataSet.Tables.Add(dt_Auditbegleitung);
            #endregion

            #region Kontrollstellen
            DataTable dt_Kontrollstellen = GetAlleKontrollstellen("KontrollStellen");
            dataSet.Tables.Add(dt_Kontrollstellen);
            #endregion
        }

        /// <summary>
        /// Hauptverantwortliche abfragen
        /// </summary>
        /// <param name="pk_person"></param>
        public void GetDatenHauptverantwortliche(Guid pk_person, Guid pk_HV_Current)
		{
			IDataAccessObject da = getDataAccessObject("Hauptverantwortlicher");
			// The person and the current main responsible are both passed, and the result is
			// stored under hilHauptverantwortlicher.
			DataTable dtHV = da.GetDaten(new string[] { pk_person.ToString(), pk_HV_Current.ToString()  });
			dtHV.TableName = "hilHauptverantwortlicher";
            
            InsertRowForNothingSelected(dtHV);

            lock (_hvLock)
            {
                // The old table is removed first, because Merge into an existing table of the same
                // name would add rows to it instead of replacing it.
                if (DsMeta.Tables.Contains("hilHauptverantwortlicher"))
                    DsMeta.Tables.Remove("hilHauptverantwortlicher");
                DsMeta.Merge(dtHV);
            }
		}

        /// <summary>
        /// Abfrage, ob die Zuordnung eines AP zu mehreren Auftragnehmern innerhalb eines KZAs einstellbar ist
        /// </summary>
        /// <param name="FK_KonZertSammelauftrag"></param>
        /// <returns></returns>
        public bool GetZuordnungAuftragnehmerAP(Guid FK_KonZertSammelauftrag, Guid[] kdls)
        {
            // Service keys are joined with "|"; a null array sends null for that parameter.
            DataTable DT = getDataAccessObject("VorgegebeneZeitenZuKZASettings").GetDaten(
                                                      new string[] {
                                                                     FK_KonZertSammelauftrag.ToString(),
                                                                     kdls == null ? null : string.Join("|", kdls.Select(g => g.ToString()))
                                                      });
            // Only the first row's ZuordnungAuftragnehmerAP counts; with no rows the answer is
            // false.
            if (DT.Rows.Count > 0)
            {
                return ((bool)DT.Rows[0]["ZuordnungAuftragnehmerAP"]);
            }
            return false;
        }

        /// <summary>
        /// Vorgegebene Zeiten abfragen
        /// </summary>
        /// <param name="FK_KonZertSammelauftrag"></param>
        /// <param name="kdls"></param>
        public void GetDatenVorgegebeneZeiten(Guid FK_KonZertSammelauftrag, Guid[] kdls)
		{
			DataTable dt = getDataAccessObject("VorgegebeneZeitenZuKZA").GetDaten(new string[] { FK_KonZertSammelauftrag.ToString(),
                                                                                                kdls == null ? null : string.Join("|", kdls.Select(g => g.ToString()))});
			// The first load just adds the table; later loads reconcile the existing table so its
			// row states stay usable for UpdateVorgegebeneZeiten.
			if (!DsDaten.Tables.Contains(dt.TableName))
			{
                DsDaten.Tables.Add(dt);
            }
            else
            {
                var table = DsDaten.Tables["VorgegebeneZeitenZuKZA"];
                // Select() skips rows already deleted, and iterating its array keeps Delete from
                // changing the collection mid-loop; rows missing from the new result are marked
                // deleted, and an Added row is removed outright.
                foreach (var existingRow in table.Select())
                {
                    // Rows.Find needs a primary key on the freshly queried table.
                    var foundRow = dt.Rows.Find(existingRow["PK_VorgegebeneZeitenZuKZA"]);
                    if(foundRow == null)
                        existingRow.Delete();
                }

                // Merge then matches rows by primary key, updating rows that exist and adding new
                // ones.
                table.Merge(dt);
            }

			// The view is re-sorted after every load, for the first load and the reconcile alike.
			DsDaten.Tables["VorgegebeneZeitenZuKZA"].DefaultView.Sort = "NameGroupParent, NameGroup";
        }

        public DataTable GetInspectionOrdersFromPerson(Guid fk_Kunde)
        {
            IDataAccessObject da = getDataAccessObject("KonZertSammelauftragZuKunde");
            // The result is returned only and never added to DsDaten.
            DataTable dt = da.GetDaten(new string[] { fk_Kunde.ToString() });
            return dt;
        }

        /// <summary>
        /// alle bereits zugeordnete Vorgegebene Zeiten überschreiben:
        /// Grapparent/group/ap/auftragnehmer/gesetzt werden bei update wieder gesetzt
        /// nur die eingaben sowie der PK + bearbeitungsStatus bleibt
        /// </summary>
        /// <param name="FK_KonZertSammelauftrag"></param>
        /// <param name="FK_KDLs"></param>
        public void OverrideVorgegebeneZeitenZuKZA(Guid fk_KonZertSammelauftrag, string fk_KDLs)
        {
            // Needs GetDatenVorgegebeneZeiten to have loaded the table; nothing is saved until
            // UpdateVorgegebeneZeiten.
            DataTable dt_VorgeZeitenAll = DsDaten.Tables["VorgegebeneZeitenZuKZA"];

            DataTable dt_VorgeZeitenNeu = getDataAccessObject("VorgegebeneZeitenZuKZA").GetDaten(new string[] { fk_KonZertSammelauftrag.ToString(), fk_KDLs });


            foreach (DataRow r_alle in dt_VorgeZeitenAll.Rows)
            {
                // Deleted rows are skipped because reading their current values throws
                // DeletedRowInaccessibleException.
                if (r_alle.RowState != DataRowState.Deleted)
                {
                    foreach (DataRow r_neu in dt_VorgeZeitenNeu.Rows)
                    {
                        // A row matches when parent group, child group and work package are equal;
                        // DBNull equals DBNull, so two rows both without a work package match.
                        if (r_alle["FK_GroupParent"].Equals(r_neu["FK_GroupParent"]) &&
                            r_alle["FK_GroupChild"].Equals(r_neu["FK_GroupChild"]) &&
                            r_alle["FK_Arbeitspaket"].Equals(r_neu["FK_Arbeitspaket"]))
                        {

                            // Only the planned hours and minutes are copied; no rows are added or
                            // removed, and all other columns keep their entered values.
                            r_alle["GeplantH"] = r_neu["GeplantH"];
                            r_alle["GeplantMin"] = r_neu["GeplantMin"];
                        }
                    }
                }
            }
        }

		public DataTable GetKontrollArtenTable(string[] param)
		{
			IDataAccessObject da = getDataAccessObject("AlleKonZertArten");
			DataTable dtKontrollArten = da.GetDaten(param);
			dtKontrollArten.TableName = "hilKontrollArten";
			// Relies on column order from the query: the second column becomes Bezeichnung and the
			// first becomes the key, which lets GetDienstLeistungZuKontrollstelle use Rows.Find.
			dtKontrollArten.Columns[1].ColumnName = "Bezeichnung";
			dtKontrollArten.PrimaryKey = new DataColumn[] { dtKontrollArten.Columns[0] };
			return dtKontrollArten;
		}

		public DataTable GetKontrollarten(string[] param)
		{
			// Registering in DsDaten is what makes HilKontrollArten return this table.
			return addDsTable(GetKontrollArtenTable(param));
		}

		public void GetCostCenterToInspectionOrder(string fk_kza)
        {
			
			IDataAccessObject da = getDataAccessObject("CostCenterToInspectionOrder");
			DataTable dt = da.GetDaten(new string[] { fk_kza}) ;
			
			// The returned table is merged whole into DsDaten, under whatever name the query gives
			// it.
			DsDaten.Merge(dt);
		}

		public DataTable DtKontrollenSchnellerfassung
		{
			get
			{
				return DsDaten.Tables["KontrollenSchnellerfassung"];
			}
		}

		public DataTable DtDienstleistungen
		{
			get
			{
				return DsDaten.Tables["Dienstleistungen"];
			}
		}
		public DataTable DtKontrollor
		{
			get
			{
				return DsDaten.Tables["Kontrollor"];
			}
		}
		public DataTable HilKontrollArten
		{
			get
			{
				return DsDaten.Tables["hilKontrollArten"];
			}
		}
		public DataTable DtHauptverantwortlicher
		{
			get
			{
				// Lives in the metadata set, so it exists only after GetDatenHauptverantwortliche.
				return DsMeta.Tables["hilHauptverantwortlicher"];
			}
		}
		/// <summary>
		/// Set only by setKDLs; null until then.
		/// </summary>
		public Guid[] FK_KDLs { get; private set; }
        public Guid FK_KontrollStelle { get; set; }
        public Guid FK_KontrollArt { get; set; }

        /// <summary>
        /// Daten der letzten/aktuellen Sammelaufträge laden
        /// </summary>
        /// <param name="param">
        /// 0=PK_KundeID
        /// 1=PK_PersonID
        /// </param>
        [Obsolete("Getdaten mit parameter aufrufen ist besser")]
        public void GetDaten(string[] param)
        {
            DsDaten.Merge(getDataAccessObject("KontrollenSchnellerfassung").GetDaten(param));
            // FK_KDLs must already be set by setKDLs; its GUIDs are concatenated into the first
            // parameter and the second is null.
            GetKontrollarten(new string[] { string.Join("", FK_KDLs), null });
        }
        /// <summary>
        /// FK_ZertAuftrag is sent in the third and FK_ZertAntrag in the fourth position.
        /// </summary>
        public void GetDaten(Guid PK_Konzertsammelauftrag, Guid FK_KZA, Guid FK_ZertAuftrag, Guid FK_ZertAntrag, Guid FK_AuditProject)
        {
            // Parameter order is order key, KZA, ZertAuftrag, ZertAntrag, then audit project.
            DsDaten.Merge(getDataAccessObject("KontrollenSchnellerfassung")
                .GetDaten(new string[]
                {
                    PK_Konzertsammelauftrag.ToString()
                    ,FK_KZA.ToString()
                    ,FK_ZertAuftrag.ToString()
                    ,FK_ZertAntrag.ToString()
                    ,FK_AuditProject.ToString()
                }));
            GetKontrollarten(new string[] { string.Join("", FK_KDLs), null });
        }

        public DataTable GetKontrollenSchnellErfassungCheck(Guid[] PK_Person)
        {
            IDataAccessObject da = getDataAccessObject("KontrollenSchnellErfassungCheck");
             // Person keys are joined with "|", and the result is kept for saveAuftrag.
             DtKontrollenSchnellErfassungCheck = da.GetDaten(new string[] 
                    { 
                        string.Join("|",PK_Person.Select(g => g.ToString()).ToArray()) 
                    });
                return DtKontrollenSchnellErfassungCheck;
        }

        /// <summary>
        /// DT KontrollenSchnellerfassung mit den neuen DAtem aktualsieren und speichern
        /// </summary>
        public Guid saveAuftrag(string anmerkKon, string anmerkKon2, string anmerkZert,
                            Guid fk_Kunde, Guid fk_Person, Guid fk_Saison, Guid fk_KontrollStelle,
                            Guid fk_KontrollArt,
                            object prioritaet, string kontaktTage, bool insInfoPortal,
                            object planDatum, object kontrolleVon, object kontrolleBis, object kontrollAktVersendet, object buchungsDatum,
                            bool kontrollArtVonGrid,
                            Guid pk_KZAvon,
                            KontrollSchnellErfassungsModus modus,
                            Guid fk_Kontrollor,
                            Guid fk_LeitfadenReihungMerge,
                            string additionalInfo)
        {
            // Clears pending state so only this call's edits count; the table must already hold a
            // row, and only row 0 is edited.
            this.DtKontrollenSchnellerfassung.AcceptChanges();
            DataRow drNew = this.DtKontrollenSchnellerfassung.Rows[0];

            switch (modus)
            {
                case KontrollSchnellErfassungsModus.Schnellerfassung:
                case KontrollSchnellErfassungsModus.Neu:
                case KontrollSchnellErfassungsModus.Edit:
                    break;
                case KontrollSchnellErfassungsModus.KontrollAuftragsVergabe:
                    // This mode saves under a new combed GUID; accepting changes again makes the
                    // new key part of the original state, not an edit.
                    drNew["PK_Konzertsammelauftrag"] = GuidEx.NewCombGuid();
                    this.DtKontrollenSchnellerfassung.AcceptChanges();
                    break;
            }

            drNew["FK_Kunde"] = fk_Kunde;
            drNew["FK_Person"] = fk_Person;
            drNew["FK_Saison"] = fk_Saison;
            drNew["FK_Kontrollstelle"] = fk_KontrollStelle;
            drNew["FK_Kontrollart"] = fk_KontrollArt;
            // The info-portal flag is stored only when it is requested and an inspector is given.
            drNew["InfoPortal"] = (insInfoPortal && fk_Kontrollor != Guid.Empty);
            drNew["FK_Prioritaet"] = prioritaet;
            // Empty remarks are stored as DBNull rather than empty strings.
            if (!string.IsNullOrEmpty(anmerkKon))
                drNew["AnmerkungKontrollor"] = anmerkKon;
            else
                drNew["AnmerkungKontrollor"] = DBNull.Value;
			if (!string.IsNullOrEmpty(anmerkKon2))
				drNew["AnmerkungKontrollor2"] = anmerkKon2;
			else
				drNew["AnmerkungKontrollor2"] = DBNull.Value;
			if (!string.IsNullOrEmpty(anmerkZert))
                drNew["AnmerkungZertifizierer"] = anmerkZert;
            else
                drNew["AnmerkungZertifizierer"] = DBNull.Value;
            // An empty KontaktTage leaves the current value unchanged instead of clearing it.
            if (!string.IsNullOrEmpty(kontaktTage))
                drNew["KontaktTage"] = kontaktTage;

            if (fk_LeitfadenReihungMerge != Guid.Empty)
                drNew["FK_LeitfadenReihungMerge"] = fk_LeitfadenReihungMerge;
            else
                drNew["FK_LeitfadenReihungMerge"] = DBNull.Value;
			if (!string.IsNullOrEmpty(additionalInfo))
				drNew["AdditionalInfo"] = additionalInfo;
			else
				drNew["AdditionalInfo"] = DBNull.Value;

			drNew["PlanDatum"] = planDatum;
            drNew["KontrolleVon"] = kontrolleVon;
            drNew["KontrolleBis"] = kontrolleBis;
            drNew["DatumKontrollaktVersendet"] = kontrollAktVersendet;

            StringBuilder sb = new StringBuilder();
            // For each checked service, its key and an inspection type are appended with no
            // separator. The type comes from the grid row or from fk_KontrollArt, so two checked
            // services give four GUIDs in a row. With none checked, the column keeps its old
            // value.
            DataRow[] ckecked_KDLs = this.DtDienstleistungen.Select("Checked = 1");
            if (ckecked_KDLs != null && ckecked_KDLs.Length > 0)
            {
                foreach (DataRow r in ckecked_KDLs)
                {
                    if (kontrollArtVonGrid)
                        sb.AppendFormat("{0}{1}", r["PK_KonZertDienstleistung"], r["FK_Kontrollart"]);
                    else
                        sb.AppendFormat("{0}{1}", r["PK_KonZertDienstleistung"], fk_KontrollArt);
                }
                drNew["Dienstleistungen"] = sb.ToString();
            }

            drNew["FK_Kontrollor"] = fk_Kontrollor.ToDBValue();
            drNew["BuchungsDatum"] = buchungsDatum;
            drNew["KontrollSchnellErfassungsModus"] = modus.ToString();
			// webKZA
			drNew["FK_KZA"] = pk_KZAvon.ToDBValue();

            // Needs a prior GetKontrollenSchnellErfassungCheck that returned at least one row;
            // only that first row's error fields are copied.
            drNew["ErrorKontrollor"] = DtKontrollenSchnellErfassungCheck.Rows[0]["ErrorKontrollor"];
            drNew["ErrorOnAssign"] = DtKontrollenSchnellErfassungCheck.Rows[0]["ErrorOnAssign"];
            drNew["ErrorKO"] = DtKontrollenSchnellErfassungCheck.Rows[0]["Zustand"];
            drNew["ErrorOA"] = DtKontrollenSchnellErfassungCheck.Rows[0]["ZustandOA"];

            // SetModified works only on an Unchanged row, so it is called only when the state is
            // not already Modified, and Update then sees the row as changed.
            if (drNew.RowState != DataRowState.Modified)
                drNew.SetModified();
            this.Update();
            // In KontrollAuftragsVergabe mode this is the newly generated key.
            return ((Guid)(drNew["PK_Konzertsammelauftrag"]));
        }

        public enum KontrollSchnellErfassungsModus
        {
            Schnellerfassung,
            Neu,
            Edit,
            KontrollAuftragsVergabe,
        }

        public void UpdateFacilityFristenManagement(Guid pk_KZA)
        {
            // The procedure gets the order key, a DBNull deadline-management key and the current
            // user's person key.
            this.ExecuteProcedurNonQuery("eCert_FacilityFristenManagement@Upd",
                                        new IDataAccessLayerBase.ProzedurParameter[] {
                                        new IDataAccessLayerBase.ProzedurParameter("@FK_Konzertsammelauftrag", pk_KZA),
                                        new IDataAccessLayerBase.ProzedurParameter("@PK_FristenManagement", DBNull.Value),
                                        new IDataAccessLayerBase.ProzedurParameter("@FK_User", Midetec.eCLib.User.PK_Person) },
                                        300);
        }

        public void Update()
        {

            IDataAccessObject iDAO = this.getDataAccessObject("KontrollenSchnellerfassung", true);
            try
            {
                this.BeginnTran();
                // Only the KontrollenSchnellerfassung table is written; on failure the transaction
                // is rolled back and the exception rethrown.
                iDAO.Update(this.DsDaten.Tables["KontrollenSchnellerfassung"]);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }
		public void UpdateVorgegebeneZeiten()
		{
			IDataAccessObject iDAO = this.getDataAccessObject("VorgegebeneZeitenZuKZA", true);
			try
			{
				this.BeginnTran();
				// Sends the deletions, updates and additions left by GetDatenVorgegebeneZeiten and
				// OverrideVorgegebeneZeitenZuKZA.
				iDAO.Update(this.DsDaten.Tables["VorgegebeneZeitenZuKZA"]);
				this.CommitTran();
			}
			catch
			{
				this.RollBackTran();
				throw;
			}
		}

		public DataTable GetDienstleistungDauer()
		{
			IDataAccessObject da = getDataAccessObject("KDLKontrollArtDauer");
			// Called with Guid.Empty as the service key; the result is named KontrollArtDauer and
			// returned without being added to DsDaten.
			return da.GetDaten(new IDataAccessLayerBase.ProzedurParameter[] { new IDataAccessLayerBase.ProzedurParameter("@FK_KonZertDienstleistung", Guid.Empty) }, "KontrollArtDauer");
		}

        public Guid[] setKDLs(string[] fk_KDLs)
		{
			// With null input an empty array is returned and FK_KDLs keeps its previous value.
			Guid[] guids = new Guid[0];
			if (fk_KDLs != null)
			{
				List<Guid> liste = new List<Guid>(fk_KDLs.Length);
				for (int i = 0; i < fk_KDLs.Length; i++)
				{
					// Entries that convert to Guid.Empty are dropped, so FK_KDLs holds only
					// non-empty keys.
					Guid guid = TB.strToGuid(fk_KDLs[i]);
					if (guid != Guid.Empty)
						liste.Add(guid);
				}
				FK_KDLs = guids = liste.ToArray();
			}

			return guids;
		}

        /// <summary>
        /// gibt die Dienstleistungen zurück, welche an der Kontrollstelle ausgeführt werden können!
        /// </summary>
        /// <param name="PK_Kontrollstelle"></param>
		/// <param name="fk_saison"></param>
		/// <param name="fk_kunde"></param>
		/// <param name="fk_kza"></param>
		/// <param name="modus"></param>
        public void GetDienstLeistungZuKontrollstelle(Guid PK_Kontrollstelle,
                                                        Guid fk_saison, Guid fk_kunde, Guid fk_kza, 
                                                        KontrollSchnellErfassungsModus modus,
                                                        Guid FK_KonzertArt,
                                                        Guid FK_AuditProject)
        {
            DataTable dataTable = this.addDsTable("KontrollenSchnellerfassungDienstLeistungZuKontrollstelle",
                                                "Dienstleistungen",
                                                !IDataAccessLayerBase.ApplicationSettings.IsWebApp,
                                                false,
                                                new string[] {
                                                            Core.ConvertEx.ToString(PK_Kontrollstelle), 
                                                            Core.ConvertEx.ToString(fk_saison), 
                                                            modus == KontrollSchnellErfassungsModus.KontrollAuftragsVergabe ? null :  Core.ConvertEx.ToString(fk_kunde), 
                                                            Core.ConvertEx.ToString(fk_kza),
                                                            modus.ToString(),
                                                            false.ToString(),
                                                            Core.ConvertEx.ToString(FK_KonzertArt),
                                                            FK_AuditProject.ToString()
                                                });

            // Services are pre-checked in KontrollAuftragsVergabe and Schnellerfassung, in Edit
            // only when FK_KDLs is set, and never in Neu.
            bool markKDLs;
			switch (modus)
			{
				case KontrollSchnellErfassungsModus.KontrollAuftragsVergabe:
				case KontrollSchnellErfassungsModus.Schnellerfassung:
                    markKDLs = true;
					break;
				default:
                    markKDLs = modus == KontrollSchnellErfassungsModus.Edit && FK_KDLs != null;
                    break;
			}
			if (markKDLs)
			{
                // Needs GetKontrollarten to have added hilKontrollArten with its key, because
                // Rows.Find relies on that key.
                DataTable hildtKontrollArten = this.HilKontrollArten;
                DataRow drKontrollArt = hildtKontrollArten.Rows.Find(this.FK_KontrollArt);
                string kontrollArt = "---";
                if (drKontrollArt != null)
                {
                    kontrollArt = Convert.ToString(drKontrollArt["Bezeichnung"]);
                }

                // In the two always-mark modes FK_KDLs must be set, because its Length is read.
                for (int i = 0; i < this.FK_KDLs.Length; i++)
				{
					// Rows.Find needs a key on Dienstleistungen; selected keys not in the table
					// are ignored.
					DataRow r = dataTable.Rows.Find(this.FK_KDLs[i]);
					if (r != null)
					{
						r["checked"] = true;
                        // The grid's inspection type is overwritten only when FK_KontrollArt was
                        // found in the lookup.
                        if (drKontrollArt != null)
                        {
                            r["FK_Kontrollart"] = this.FK_KontrollArt;
                            r["Kontrollart"] = kontrollArt;
                        }
                    }
				}

				// Accepting the pre-checks keeps them from counting as user edits.
				dataTable.AcceptChanges();

				// In KontrollAuftragsVergabe mode only the checked services stay visible, using
				// filter slot 0.
				if (modus == KontrollSchnellErfassungsModus.KontrollAuftragsVergabe)
					this.AddRowFIlter("checked = 1", 0);
			}

            // Dienstleistungen mit Prüfungsart sind automatisch angehakt
            if (ActivateInspectionService && (modus == KontrollSchnellErfassungsModus.Schnellerfassung || modus == KontrollSchnellErfassungsModus.Neu))
            {
                // Runs after the AcceptChanges above, so these automatic checks stay as pending
                // changes.
                foreach (var row in dataTable.Rows.Cast<DataRow>())
                {
                    if (Convert.ToBoolean(row["ServiceHasInspectionType"]))
					{
                        row["Checked"] = true;
					}
                }
            }
		}

        /// <summary>
        /// gibt die Kontrollor zurück, welcher bei der Kontrollstelle aufgelistet sind, und manuell geführt werden
        /// </summary>
        /// <param name="PK_Kontrollstelle"></param>
		public DataTable GetKontrollorZuKontrollstelle(Guid PK_Kontrollstelle, Guid FK_Kontrollart, KontrollSchnellErfassungsModus modus)
        {
			DataTable dt = this.addDsTable("KontrollorZuKSt", "Kontrollor",
				true, false,
				new string[] {
                         Core.ConvertEx.ToString(PK_Kontrollstelle), Core.ConvertEx.ToString(FK_Kontrollart)
             });
            InsertRowForNothingSelected(dt);

			return dt;
        }

		public void loadDetailData(Guid fk_Kontrollstelle, Guid fk_Saison, Guid fk_Kunde, Guid pk_KZA, Guid fk_KonzertArt, Guid fk_Kontrollor, KontrollSchnellErfassungsModus modus, Guid fk_AuditProject)
		{
			// Order matters: services first, then the station's inspectors, then, when
			// CheckKontrollor is on, a per-service inspector table that is also named Kontrollor.
			GetDienstLeistungZuKontrollstelle(fk_Kontrollstelle, fk_Saison, fk_Kunde, pk_KZA, modus, fk_KonzertArt, fk_AuditProject);
			GetKontrollorZuKontrollstelle(fk_Kontrollstelle, fk_KonzertArt, modus);
			GetKontrollorZuDienstleistung(fk_Kontrollstelle, fk_Saison, fk_Kunde, pk_KZA, modus);
		}


        /// <summary>
        /// Filter erstellen um bereits markierte KDL zu bekommen
        /// </summary>
        public void AddRowFIlter(string RFilter, int FilterIndex)
        {
            // FilterIndex must be 0 or 1; the new text replaces that slot before all slots are
            // combined.
            RowFilters[FilterIndex] = RFilter;

            string filter = "";

            // Empty slots are skipped, so "checked = 1" and "x" give "(checked = 1) and (x)", and
            // two empty slots clear the filter.
            foreach (string item in RowFilters)
            {
                if (item.Length == 0)
                    continue;
                if (filter.Length == 0)
                    filter = "(" + item + ")";
                else
                    filter += " and (" + item + ")";
            }
            this.DsDaten.Tables["Dienstleistungen"].DefaultView.RowFilter = filter;
        }

		#region executeProcedureKontrollenSchnellerfassung

		public void ExecuteKontrollenSchnellerfassung(ProzedurParameterCollection Parameter)
		{
			ExecuteProcedurNonQuery("eCert_KontrollenSchnellerfassung@Execute", Parameter);
		}

		#endregion

        #region GetKontrollor

        public DataRow GetKontrollor(Guid PK_Kontrollor)
        {
            IDataAccessObject da = getDataAccessObject("KontrollorData");
            DataTable dt = da.GetDaten(new string[] { PK_Kontrollor.ToString(),null });
            // The first row is returned; with no rows, Rows[0] throws.
            return dt.Rows[0];
        }

        public void GetKontrollorZuDienstleistung(Guid PK_Kontrollstelle,
                                                Guid fk_saison, Guid fk_kunde, Guid fk_kza, KontrollSchnellErfassungsModus modus)
        {
            if (CheckKontrollor)
            {
                // In KontrollAuftragsVergabe mode the customer is sent as null, the same as for
                // the service list.
                string[] param = {
                        Core.ConvertEx.ToString(PK_Kontrollstelle),
                        Core.ConvertEx.ToString(fk_saison),
                        modus == KontrollSchnellErfassungsModus.KontrollAuftragsVergabe ? null : Core.ConvertEx.ToString(fk_kunde),
                        Core.ConvertEx.ToString(fk_kza),
                        modus.ToString()
                    };

				DataTable dt2 = this.getDataAccessObject("KontrollorZuKStZuKdl").GetDaten(param, "Kontrollor");
				InsertRowForNothingSelected(dt2);

				// The table is added through addDsTable under the name Kontrollor.
				addDsTable(dt2, true, false, false);
			}
		}

        /// <summary>
        /// gibt alle Kontrollor zurück die diese Dienstleistungen ausführen können
        /// </summary>
        /// <param name="list"></param>
        public void filterKontrollore(List<Guid> list)
        {
            if (CheckKontrollor)
            {
                // Sorts the caller's list in place.
                list.Sort();

                List<Guid> kontrFilter = new List<Guid>();
                DataTable dt_Kontrollor = this.DsDaten.Tables["Kontrollor"];
                DataRow[] rows = dt_Kontrollor.Select();
                for (int i = 0; i < rows.Length; i++)
                {
                    // The Guid.Empty row is never tested and stays visible through the filter
                    // below.
                    Guid pk_kontrollor = (Guid)rows[i]["PK_Kontrollor"];
                    if (pk_kontrollor != Guid.Empty)
                    {
                        // The inspector's services come as a "|"-separated list; each entry must
                        // parse as a GUID, or new Guid throws.
                        string[] kdls = rows[i]["FK_KDLs"].ToString().Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        List<Guid> eilineg = new List<Guid>(list);
                        for (int j = 0; j < kdls.Length; j++)
                        {
                            // Every occurrence of each covered service is removed; whatever is
                            // left is a chosen service this inspector lacks.
                            while (eilineg.Remove(new Guid(kdls[j]))) { ;}
                        }
                        // Example: chosen {A,B} and FK_KDLs "A|C" leave B, so this inspector is
                        // hidden; an empty list hides no one.
                        if (eilineg.Count > 0)
                            kontrFilter.Add(pk_kontrollor);
                    }
                }

                if (kontrFilter.Count > 0)
                {
                    // Keeps the Guid.Empty row plus every inspector not in the exclusion list,
                    // joined with and.
                    dt_Kontrollor.DefaultView.RowFilter =
                        string.Format("PK_Kontrollor = '{0}' or (PK_Kontrollor <> '{1}')", Guid.Empty, string.Join("' and PK_Kontrollor <> '", kontrFilter));
                }
                else
                    dt_Kontrollor.DefaultView.RowFilter = string.Empty;
            }
        }
        #endregion

        public DataTable filterLeitfadenReihung(Guid[] fk_KDL, Guid fk_LeitfadenReihung)
        {
            // Service keys are joined with "|" and sent together with the current ranking key.
            string filter = string.Join("|", fk_KDL);
            var dtOld = this.DsDaten.Tables["LeitfadenReihungCmb"];
            // When the table already exists, BeginLoadData suspends its notifications, index
            // upkeep and constraints during the reload; on the first call it is null and skipped.
            dtOld?.BeginLoadData();
            DataTable cmbDataTable = this.addDsTable("LeitfadenReihungZuKDL", "LeitfadenReihungCmb",
                                                    true,
                                                    false,
                                                    new string[]
                                                    {
                                                     filter,
                                                     fk_LeitfadenReihung.ToString()
                                                    });
            InsertRowForNothingSelected(cmbDataTable);
            dtOld?.EndLoadData();
            // Accepting changes keeps the reloaded rows and the added row from appearing as
            // pending changes.
            cmbDataTable.AcceptChanges();
            return cmbDataTable;
        }

        public void ResetKonZertSammelauftrag(Guid pk_KZA)
        {
            // The returned table is discarded.
            this.getDataAccessObject("ResetKonZertSammelauftrag").GetDaten(new string[] {
                pk_KZA.ToString()
            }
                                        );
        }
    }



}
