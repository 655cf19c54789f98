/*
 * Loads self-assessment search results and their lookup metadata into the instance's DataSet,
 * shapes them for display, and writes edits and deletions back inside transactions. GetMetaDaten
 * fills a metadata set shared by every instance; the search methods run a data-source query
 * through addDsTable and then call mergeMetadatenToDsDaten so lookups sit beside the results.
 * GetDaten takes the product filter from the FilterProducts table, which AddFilterProduct fills
 * beforehand. On the web app the step and service filters are not sent to the query but are
 * applied afterwards as a row filter on the result view. Update, DeleteSelbstauskunft and
 * SammelReview each wrap their write in BeginnTran/CommitTran and roll back and rethrow on any
 * exception.
 */
using System;
using System.Data;
using System.Linq;
using BusinessLayerBase;
using Midetec.Core;
using IBusinessLayerBase.Authentication;
using DataAccessLayerBase;
using ValnoVio.eCInterfaces;
using Midetec.eCLib.Filters;
using Midetec.eCLib.Wizard;
using System.Collections.Generic;
using System.Diagnostics;

namespace Midetec.eCLib.KontrollWorkFlow
{
	/// <summary>
	/// Klasse zur Suche in dtSelbstAuskunftSuche
	/// </summary>
	public class SelbstAuskunftSuche : eCDataLib, IDataLib
	{
		#region -------------- Konstante -------------------

		public enum SelbstAuskunftMenue { ReviewerPool = 1231, Review = 1232, Abgeschlossen = 1233, Selbstauskunft = 1230 };
		#endregion

		#region -------------- Datadeklaration -------------------
		public const string _SelbstAuskunftSuche = "SelbstAuskunftSuche";
		public const string _SelbstAuskunftSuchePA = "SelbstAuskunftSuchePA";

		/// <summary>
		/// Static, so metadata built by any instance through GetMetaDaten is seen by every instance
		/// in the process and is replaced on each rebuild.
		/// </summary>
		private static DataSet _dsMeta;

		#endregion


        /// <summary>
        /// Appended to the result table name in GetDaten, so each variant keeps its results in its
        /// own table.
        /// </summary>
        public String SearchVariant = "";

		public SelbstAuskunftSuche()
		{
			//Tabelle Filter Produkte initialisieren
			DataTable t = DsDaten.Tables.Add("FilterProducts");
			// GetDaten reads the PK column of this table to build the product filter, so these
			// columns must exist before the first search.
			t.Columns.Add("PK", typeof(Guid));
			t.Columns.Add("Name", typeof(String));
		}

		#region -------------- Metadatenfunktionen -------------------
		/// <summary>
		/// Metadaten kapseln
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		/// <summary>
		/// Metadaten aufbauen
		/// </summary>
		public override void GetMetaDaten()
		{
			DataSet ds = DsMeta = new DataSet();

			// Konzertsaison
			DataTable dtKonzertSaison = GetKonZertSaison(new String[] { "KonzertSaison" }, true);
			InsertRowForNothingSelected(dtKonzertSaison);
			ds.Tables.Add(dtKonzertSaison);

			// Konzert-Dienstleistung
			IDataAccessLayerBase.IDataAccessObject daoKdl = getDataAccessObject("KonZertDienstleistung");
			ds.Tables.Add(daoKdl.GetDatenSuche(new String[] { }));


			// Tab-Steuerung.
			IDataAccessLayerBase.IDataAccessObject daoWorkflowSchrittLoc = getDataAccessObject("WorkflowSchrittLoc");
			DataTable dtSchritt = daoWorkflowSchrittLoc.GetDaten(new String[] { null, WellKnownWizards.SelbstaAuskunft_COOP_IA.ToString() });
			if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
			{
				// DataRowCollection.Find needs a primary key on the step table; on the web app
				// this one step row is removed, and AcceptChanges makes the removal final instead
				// of leaving it as a pending delete.
				DataRow dr = dtSchritt.Rows.Find(new Guid("1A195174-6F15-4A92-A6A0-97A3173DF515")); // Rückgabe des Reviewers nicht notwendig
				if (dr != null)
				{
					dr.Delete();
					dtSchritt.AcceptChanges();
				}
			}

			ds.Tables.Add(dtSchritt);

			// Produktart zur Einschränkung der Ergebnisse
            DataTable dtProduktStammSucheArt = GetHilfsDaten("ProduktStammSucheArt", false, StDeletedRow.Show);

            // sicherstellen, dass die Produktkategorie in einer Feldklausel nicht per Einzelauswahl ausgewählt werden kann, da es hierzu keine korrekte Verarbeitung in der DB gibt
            foreach (DataRow dr in dtProduktStammSucheArt.Select("PK_ST not in (1026310, 1026308, 1026312)"))
                dr.Delete();

			// Runs after the delete loop, so the row added here is not removed by the PK_ST
			// filter; AcceptChanges then commits both the deletions and the insert.
			InsertRowForNothingSelected(dtProduktStammSucheArt);
            dtProduktStammSucheArt.AcceptChanges();

			ds.Tables.Add(dtProduktStammSucheArt);
		}
		#endregion



		#region -------------- Funktionen zur Auffrischung der Daten -------------------
		/// <summary>
		/// Dtabellen für Schritt0
		/// </summary>
		public DataTable DtSelbstAuskunftSuche
		{
			get { return DsDaten.Tables[_SelbstAuskunftSuche]; }

		}

        /// <summary>
        /// Dtabellen für Schritt0
        /// </summary>
        public DataTable DtSelbstAuskunftSuchePA
        {
            get { return DsDaten.Tables[_SelbstAuskunftSuchePA]; }

        }


        /// <summary>
        /// DataTable zur Filtermarkierung von Produkten
        /// </summary>
        public DataTable DtFilterProducts
        {
            get { return DsDaten.Tables["FilterProducts"]; }
        }

		/// <summary>
		/// The explicit interface member does nothing; callers must use the typed GetDaten overload
		/// to load data.
		/// </summary>
		void IDataLib.GetDaten(String[] param)
		{

		}


		/// <summary>
		/// Selbstauskunft-Einträge suchen und in das DataSet laden
		/// </summary>
		public void GetDaten(Guid pk_KonZertSammelauftrag, Guid fkKunde, String kunde, Guid fkPersonReviewer, String reviewerName, Guid fkZertAuftrag, String auftrag,
			Guid fKWfSchritt, String menue, Guid fkKonZertDienstleistung, Guid fkKonZertSaison, DateTime? dtVon, DateTime? dtBis, DateTime? dtFaelligVon = null,
			DateTime? dtFaelligBis = null, DateTime? dtErhaltenVon = null, DateTime? dtErhaltenBis = null, String handelsBezeichung = null, int fk_ProduktStammSucheArt = 0)
		{

            var tbl = DtFilterProducts;
            string pkIn = null;
            // A product filter is built only when a product kind was chosen; with kind 0, pkIn
            // stays null and no product list is sent.
            if (tbl != null && fk_ProduktStammSucheArt != 0)
            {
                List<Guid> list = new List<Guid>(tbl.Rows.Count);
                for (int i = 0; i < tbl.Rows.Count; ++i)
                {
                    Guid pk = (Guid)tbl.Rows[i]["PK"];
                    // Duplicates are tolerated in FilterProducts because AddFilterProduct never
                    // checks them; they are dropped here.
                    if (!list.Contains(pk)) list.Add(pk);
                }

                // Joins the distinct keys with a pipe, e.g. two products give "guidA|guidB".
                pkIn = String.Join("|", list);
            }

            // Parameter fksWfSchritt und KDL ist für APlus nicht relevant ist.. 
            Guid pfksWfSchritt = fKWfSchritt;
            Guid pfkKDL = fkKonZertDienstleistung;
            // On the web app the step and service are sent as Guid.Empty and are filtered after
            // loading instead, further down in this method.
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                pfksWfSchritt = Guid.Empty;
                pfkKDL = Guid.Empty;
            }


            // Die Menschen des Reviews sehen immer ihre eigenen Aufträge..
            bool hideCompletedForCurrentUser = LoadEinstellung("Fristenmanagement.Meldungsempfaenger", false);
            Guid pkRolleUser = new Guid("89AFCBE6-A2A8-44FC-A430-4645CCB37050"); // CoOp Responsible
            // If the user holds the role in a non-deleted role row, completed entries are not
            // hidden regardless of the loaded setting.
            DataRow []drUser = BusinessBaseObject.Ticket.User.Rollen.Select(String.Format("FK_Rolle = '{0}' and Del = 0", pkRolleUser));
            if (drUser.Length != 0)
                hideCompletedForCurrentUser = false;

            // Auch Sekundärcontoe sehen ihre Aufträge..
            Guid pkUser = (BusinessBaseObject.Ticket.User.UserConformationParent.PkUser != null ? (Guid)BusinessBaseObject.Ticket.User.UserConformationParent.PkUser : new Guid(((IUserLight)BusinessBaseObject.Ticket.User).PK_User));

            // The 22 values must keep this order; only the first key becomes null when empty,
            // while the other Guid.Empty keys are sent as their text form.
            DataTable dt = addDsTable(
				   _SelbstAuskunftSuche + SearchVariant,
				  _SelbstAuskunftSuche,
				  !IDataAccessLayerBase.ApplicationSettings.IsWebApp,
				  new String[]	{
						pk_KonZertSammelauftrag == Guid.Empty ? null : pk_KonZertSammelauftrag.ToString(),
					  fkKunde.ToString(),
					  kunde,
					  fkPersonReviewer.ToString(),
					  reviewerName,
					  fkZertAuftrag.ToString(),
					  auftrag,
					  pfksWfSchritt.ToString(),
					  menue,
					  pfkKDL.ToString(),
					  fkKonZertSaison.ToString(),
					  dtVon.HasValue ? dtVon.Value.ToShortDateString() : null,
					  dtBis.HasValue ? dtBis.Value.ToShortDateString() : null,
					  dtFaelligVon.HasValue ? dtFaelligVon.Value.ToShortDateString() : null,
					  dtFaelligBis.HasValue ? dtFaelligBis.Value.ToShortDateString() : null,
					  dtErhaltenVon.HasValue ? dtErhaltenVon.Value.ToShortDateString() : null,
					  dtErhaltenBis.HasValue ? dtErhaltenBis.Value.ToShortDateString() : null,
                      handelsBezeichung,
                      fk_ProduktStammSucheArt > 0 ? fk_ProduktStammSucheArt.ToString() : null,
                      pkIn,
                      hideCompletedForCurrentUser.ToString(),
                      pkUser.ToString()
					  });
			mergeMetadatenToDsDaten();

            // Guarded with Contains because this table exists in DsDaten only if the merge brought
            // it in; its default view then shows only rows with SelfAssessment = 1.
            if (DsDaten.Tables.Contains("KonZertDienstleistung"))
                DsDaten.Tables["KonZertDienstleistung"].DefaultView.RowFilter = "SelfAssessment = 1";

            // Verschniedenen Kontrollorkommentare zusammenfügen.
            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
            {
                if (!DsDaten.Tables[_SelbstAuskunftSuche].Columns.Contains("AnmerkungenKontrollor"))
                    DsDaten.Tables[_SelbstAuskunftSuche].Columns.Add("AnmerkungenKontrollor", typeof(String));

                foreach (DataRow dr in DsDaten.Tables[_SelbstAuskunftSuche].Rows)
                {
                    String original1 = dr.Field<String>("AnmerkungKontrollor");
                    String original2 = dr.Field<String>("AnmerkungKontrollor2");
                    String combined;
                    // Both comments are joined by a line break only when both have text and the
                    // first is under 500 characters; otherwise they are joined by a space and
                    // trimmed, e.g. null and "ok" give "ok".
                    if (!String.IsNullOrWhiteSpace(original1) && !String.IsNullOrWhiteSpace(original2) && original1.Length < 500) combined = original1 + "\n" + original2;
                    else combined = (original1 + " " + original2).Trim();

                    // Long texts are cut at the first space at or after index 505; for a
                    // 600-character text with a space at 510 the result is 510 characters plus
                    // "...", and with no such space it is cut at 505.
                    if (combined.Length > 505)
                    {
                        int cut = combined.IndexOf(" ", 505);
                        combined = combined.Substring(0, cut >= 0 ? cut : 505) + "...";
                    }

                    dr["AnmerkungenKontrollor"] = combined;
                }
            }

            if (IDataAccessLayerBase.ApplicationSettings.IsWebApp)
			{
				flagMetadataBySearchResultTable(dt, "FK_WfSchritt", "WorkflowSchrittLoc");
				flagMetadataBySearchResultTable(dt, "FK_KDLs", "KonZertDienstleistung");
				String filter = String.Empty;

				// Builds the view filter from the original arguments, e.g. both set gives "FK_KDLs
				// = '...' and FK_WfSchritt = '...'", and neither set gives an empty filter that
				// shows all rows.
				if (fkKonZertDienstleistung != Guid.Empty)
				{
					filter = String.Format("FK_KDLs = '{0}'", fkKonZertDienstleistung);
				}

				if (fKWfSchritt != Guid.Empty)
				{
					if (filter != String.Empty) filter += " and ";

					filter = String.Format("{0}FK_WfSchritt = '{1}'", filter, fKWfSchritt);
				}

				dt.DefaultView.RowFilter = filter;
			}
		}

        public void checkEditCol(DataTable dtn = null)
        {
            // Falls back to the main result table when no table is passed; nothing happens if
            // neither exists.
            DataTable dt = dtn ?? DtSelbstAuskunftSuche; 
            if (dt != null)
            {
                if (!dt.Columns.Contains("Edit")) 
                {
                    DataColumn dc = new DataColumn("Edit", typeof(Int32));
                    // Rows with no step keep this default 0 when the column is newly added, since
                    // the loop below only touches rows with a step.
                    dc.DefaultValue = 0;

                    dt.Columns.Add(dc);
                }

                
                DataRow[] drs = dt.Select("FK_WfSchritt is not null");
                for (int i = 0; i < drs.Length; i ++)
                {
                    DataRow dr = drs[i];

                    Guid pk_WfSchritt = (Guid)dr["FK_WfSchritt"];
                    
                    // Every row with a step gets 2 for the first listed step, 1 for the other two,
                    // and 3 for any other step.
                    if (pk_WfSchritt == new Guid("1A195174-6F15-4A92-A6A0-97A3173DF515")) dr["Edit"] = 2;    //Vergabe des personeneigenen Konzertzertifikates
                    else if (pk_WfSchritt == new Guid("80B41C50-1103-4494-BAA3-6646F1EDB777") || 
                        pk_WfSchritt == new Guid("14ADAC83-E3ED-49EB-9453-8B20317A340B"))     
                        dr["Edit"] = 1;                                                                           //Aktuelle Selbstauskunft || Abgeschlossene Selbstauskunft
                    else dr["Edit"] = 3;
                }

                // Commits the Edit marks so they are not left as pending row changes for a later
                // Update.
                dt.AcceptChanges();
            }
        }

        public void GetDatenSuchePaSelf(FilterInstance instance, bool init)
        {
            // Loads the filter result into the DataSet and then adds the Edit column to that
            // result table rather than to the main one.
            DataTable dtResult = addDsTable(new FilterData().ExecInstance(instance, init));

            checkEditCol(dtResult);
        }
		/// <summary>
		/// Selbstauskunft-Einträge für das Infoportal suchen und in das DataSet laden
		/// </summary>
		public void GetDatenInfoPortal(String menue, Guid fk_KonZertSaison, Guid fk_Kunde, String kundeName, Guid fk_ZertAuftrag,
			String auftrag, Guid fK_WfSchritt, int fk_Menue, Guid fk_KonZertDienstleistung, DateTime? dtVon, DateTime? dtBis)
		{
			// A chosen customer key takes precedence, so the typed name is not sent.
			if (fk_Kunde != Guid.Empty) kundeName = null;

			String menueName = null;

			// The menu number is sent only when no step is chosen, so a step selection overrides
			// the menu.
			if (fK_WfSchritt == Guid.Empty && fk_Menue > 0)
				menueName = fk_Menue.ToString();

			String dateVon = null;
			// Only the date part is kept, turned to text with the current culture's default
			// format.
			if (dtVon != null)
				dateVon = dtVon.Value.Date.ToString();
			String dateBis = null;
			if (dtBis != null)
				dateBis = dtBis.Value.Date.ToString();

			// The menu text picks the data source, with spaces turned into underscores, e.g. "A B"
			// becomes "A_B"; the 12 values must keep this order.
			DataTable dt = addDsTable(
				  _SelbstAuskunftSuche,
				  menue.Replace(' ', '_'),
				   false,
				  new String[]	{
					  fk_Kunde.ToString(),
					  kundeName,
					  null,
					  null,
					  fk_ZertAuftrag.ToString(),
					  auftrag,
					  fK_WfSchritt.ToString(),
					  menueName,
					  fk_KonZertDienstleistung.ToString(),
					  fk_KonZertSaison.ToString(),
					  dateVon,
					  dateBis
					  });
				
		   mergeMetadatenToDsDaten();
		}
		#endregion

		#region --------------Update & Delete -------------------

		/// <summary>
		/// Loescht eine Zeile aus dem Datenset
		/// </summary>
		public void DeleteSelbstauskunft(DataRow[] rows)
		{
			Debug.Assert(rows != null && rows.Length != 0);
			// Return, wenn keine Zeile vorhanden ist.
			if (rows == null) { return; }

			// Rows are marked deleted before the transaction starts; if the write fails they stay
			// marked deleted in the DataSet after the rollback.
			foreach (DataRow row in rows)
			{
				row.Delete();
			}

			// Die Zeile wird in der Datenbank geloescht
			try
			{
				BeginnTran();

				IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KonZertSammelauftrag", true);
				dao.Update(rows);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

        /// <summary>
        /// Alle Selbstauskünfte, die noch zu einem review gehören, wenn der reviewer zugewiesen wird, auf den gleichen setzen
        /// </summary>
        /// <param name="pK_KonZertSammelauftrag"></param>
        /// <param name="dtErgebnis"></param>
        public void SammelReview(Guid pK_KonZertSammelauftrag, DataTable dtErgebnis)
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("SammelReview", true);

            try
            {
                BeginnTran();

                // The key is matched as text in a DataTable.Select expression against the loaded
                // search table.
                DataRow[] ldr = DsDaten.Tables[_SelbstAuskunftSuche].Select("PK_KonZertSammelauftrag='" + pK_KonZertSammelauftrag.ToString() + "'");

                if (ldr.Length != 0)
                {
                    // Rows.Find needs a primary key on dtErgebnis; it looks up the result row by
                    // the service key of the first matching entry.
                    DataRow fr = dtErgebnis.Rows.Find(ldr[0]["FK_KDLs"]);

                    if (fr != null)
                    {
                        // Only the first matching entry receives the result and remark, and only
                        // when a result row was found.
                        ldr[0]["FK_ErgebnisZertifizierer"] = fr["FK_ZertifiziererErgebniss"];
                        ldr[0]["Anmerkung"] = fr["Anmerkung"];
                    }
                }

                // Writes the selected rows even if nothing was copied into them; with no match an
                // empty array is passed.
                dao.Update(ldr);

                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }



        /// <summary>
		/// Merzeile aendert sich in den Datebanktabellen Vertrag, PM_KonSammelauftrag
		/// </summary>
		public void Update()
		{
			IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(_SelbstAuskunftSuche, true);

			try
			{
				BeginnTran();

				// Sends all pending changes of the main result table in one transaction.
				dao.Update(DsDaten.Tables[_SelbstAuskunftSuche]);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
		#endregion

        public void AddFilterProduct(Guid PK_ProduktStamm, String name)
        {
            // Adds a row with its changes accepted; the table has no primary key, so a repeated
            // product adds another row.
            DtFilterProducts.LoadDataRow(new object[] { PK_ProduktStamm, name }, true);
        }
    }
}
