/*
 * Wraps one inspection order held in a DataSet and gives the onsite screens typed access to it. On
 * load, UpdateStructure adds any tables and columns older order files lack, and Init builds the
 * object lists (Kontrollen, documents, notes, checklist points) that later queries read. Change
 * tracking runs in three steps. BeginTrackChanges adds a __RowStatus column to every table outside
 * doNotTrackTables. EndTrackChanges, called by Save, copies the ADO.NET row states into that
 * column before the file is written. CommitChanges later removes rows marked 3 and clears the
 * marks. The AZ_ methods keep working-time, day and expense rows in step through the DefaultViews
 * of the storage tables; AZ_Init and AZ_SetFilter must run first, because they set the person, the
 * dates and the view filters the other methods read.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Globalization;

using Ecert.Onsite.Core.Services;
using Midetec.Core.Data;
using Midetec.Core;
using Midetec.Core.IO;

using ValnoVio.Shared;
using ValnoVio.Shared.Checkliste;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;

using Ecert.Onsite.DocumentBase;

namespace Ecert.Onsite.Core.Data.Classes
{
	/// <summary>
	/// Summary description for InspectionOrder.
	/// </summary>
	public class InspectionOrder : DataRowContainer
	{
		/// <summary>
		/// CanEdit compares the header Version with this value, so an order file carrying any other
		/// version number opens read-only.
		/// </summary>
		public const int ORDERVERSION = 3;
		/// <summary>
		/// Every table this class reads or writes lives in this storage's DataSet; the object lists
		/// below are built from it and stay bound to its rows.
		/// </summary>
		public readonly InspectionDataSetStorage m_DataStorage;
		private readonly string m_Filename;
		public bool MergeConflict;
		/// <summary>
		/// Set by SetChanged and cleared by Save; HasChanges returns true on this flag only after
		/// it has found that the DataSet has pending changes.
		/// </summary>
		bool hasChanges;
		/// <summary>
		/// Filled once in Init and not rebuilt afterwards, so rows added to these tables later do
		/// not appear in these lists.
		/// </summary>
		private List<Kontrolle> m_Kontrollen;
		private List<Kriterienart> m_KriterienArten;
		private List<ChecklistPoint> m_ChecklistPoints;
		private List<VerarbeitungsproduktZuVerarbeiter> m_Products;

		/// <summary>
		/// Tables kept out of __RowStatus tracking: BeginTrackChanges, EndTrackChanges,
		/// CommitChanges and HasChanges all skip them, and every check compares names ignoring
		/// case.
		/// </summary>
		public static readonly List<string> doNotTrackTables = new List<string>(
				new string[]{
					"WorkflowStatus",
					"WorkflowAktion",
					"WorkflowUebergang",
					"KontrolleCheckListeLeitfaden",
					"LeitfadenReihungZuCheckliste",
					"KontrolleLeitfadenReihung",
					"KontrolleChecklisteAbhaengigVon",
					"KontrolleCheckListeZuAbweichungMassnahmeReihung",
					"CheckListeZuKontrollErgebnis",
					"CheckListeZuKontrollErgebnisZuHinweisTexte",
					"SanktionsStufeZuLeitfaden",
					"SanktionsStufe",
					"STKontrollergebnisse",
					"STZeiteinheiten",
					"STKontrollbegleitungen",
					"STConformationMethods",
					"STUeberpruefungsmethoden",
					"STWitterungen",
					"STAuditbegleitungen",
					"AlleVerantwortlichkeiten",
					"Waehrungen",
					"KontrolleErgebnisse",
					"KonZertPrioritaeten",
					"KontrollErgebnisZuKontrolle",
					"KonZertWorkFlowMenu",
					"WorkflowValidators",
					"ValidierungRiskCategoryAuditTypes",
					"ValidierungFilearten",
					"Kriterienart",
					"STKontrollbegleitung",
					"STFristart",
					"STFMInfo1",
					"STFMInfo2",
					"STFMInfo3",
					"FristBezugZeitpunktCmb",
					"STFristStatus",
					"STMassnahmenstatus",
					"FMSanktionsstufenModell",
					"FMSanktionsStufe",
					"Verantwortlichkeit",
					"STErfuellungsnachweisStatus",
					"KDLZuFristenManagement",
					"FMKontrollArten",
					"STSystemfileart",
					"STDocumentWebStatus",
					"STDokumentpruefstatus",
					"STFilemanagerForm",
					"STKategorien",
					"STStatus",
					"STMemoSubject",
					"STPhysicalCoordinationStatus",
					"STOnsiteDocumentStatus",
					"STOnsiteQueuePriority",
					"STAbweichungKategorie",
					"IFS_Rating_KO",
					"ErfGradGlobalGapKo",
					"ErfGradGRASPKo"
				}
				);

		private ChecklistenDaten _ChecklistData;
		/// <summary>
		/// Built on first access and cached until Dispose clears it; when no settings service is
		/// registered, an empty settings dictionary is used so construction still works.
		/// </summary>
		public ChecklistenDaten ChecklistData
		{
			get
			{
				if (_ChecklistData == null)
				{
					// The settings service is used directly as the string dictionary the checklist
					// data expects.
					IDictionary<string, string> settings = ServiceManager.Current.GetService<ISystemSettingsService>();
					if (settings == null)
					{
						settings = new System.Collections.Generic.Dictionary<string, string>();
					}

					_ChecklistData = new ChecklistenDaten(m_DataStorage, settings);
				}

				return _ChecklistData;
			}
		}

		/// <summary>
		/// Init also hands this method to the storage as a callback, so the storage can ask for the
		/// checklist tree without holding a reference to the order.
		/// </summary>
		public KontrolleNavTreeModel GetChecklisteTree()
		{
			return ChecklistData.GetChecklisteTree();
		}

		/// <summary>
		/// Opens an order from a bare DataSet: no file name is kept and BeginTrackChanges is not
		/// called, unlike the file constructor.
		/// </summary>
		public InspectionOrder(DataSet data)
			: base(null)
		{
			m_DataStorage = new InspectionDataSetStorage(data);

			Init(m_DataStorage);
		}

		/// <summary>
		/// The file constructor starts tracking before Init runs, so the __RowStatus columns and
		/// the new-row handler exist before the schema upgrade adds anything.
		/// </summary>
		public InspectionOrder(string filename, InspectionDataSetStorage storage)
			: base(null)
		{
			m_DataStorage = storage;
			m_Filename = filename;
			BeginTrackChanges();
			Init(storage);

			// Accepting here makes the columns and default values Init added the baseline, so they
			// do not count as user edits in HasChanges or EndTrackChanges.
			storage.Data.AcceptChanges();
		}

		public bool IsNull(object obj)
		{
			return CompareEx.IsNull(obj);
		}

		/// <summary>
		/// Returns the fallback for null or DBNull, otherwise the value itself;
		/// AZ_CheckEingabeSpesen uses it to read empty amount cells as 0 or 1.
		/// </summary>
		public object IsNull(object obj, object ReturnValue)
		{
			if (CompareEx.IsNull(obj))
				return ReturnValue;
			else
				return obj;
		}

		/// <summary>
		/// Builds the in-memory model after the schema upgrade, so every column the objects read
		/// exists by the time they are created.
		/// </summary>
		void Init(InspectionDataSetStorage storage)
		{
			UpdateStructure();

			// Wires the storage's tree callback back to this order.
			storage.callGetChecklisteTree = GetChecklisteTree;

			// OrderItem is keyed by the header's PK_KonZertSammelauftrag and is only passed to the
			// document coordinator.
			OrderItem orderItem = new OrderItem(this.IDKonzertSammelauftrag);
			m_Kontrollen = BuildObjectListFromRows<Kontrolle>(m_DataStorage.Data, "Kontrolle", "", "Bezeichnung");
			m_KriterienArten = BuildObjectListFromRows<Kriterienart>(m_DataStorage.Data, "Kriterienart", "", "Bezeichnung");
			m_Products = BuildObjectListFromRows<VerarbeitungsproduktZuVerarbeiter>(m_DataStorage.Data, "VerarbeitungsproduktZuVerarbeiter", "", "ProductCategory");

			InitDocuments(orderItem);

			// Each Kontrolle gets its back-reference to this order before it adds its checklist
			// points, so every point in the shared list can reach the order.
			m_ChecklistPoints = new List<ChecklistPoint>();
			foreach (Kontrolle kon in m_Kontrollen)
			{
				kon.Order = this;
				kon.GetAllChecklistPoints(m_ChecklistPoints);
			}
			m_DataStorage.Dt_HeaderData.RowChanged += new DataRowChangeEventHandler(Dt_HeaderData_RowChanged);
		}

		/// <summary>
		/// Loads documents, document groups and notes only when a Dokumente table exists; otherwise
		/// it assigns empty lists, so these properties never return null.
		/// </summary>
		void InitDocuments(OrderItem orderItem)
		{
			if (m_DataStorage.Data.Tables.Contains("Dokumente"))
			{
				// Adds the columns Added, HasLocalChanges and FK_DocumentHistory to files that
				// lack them; the Document objects built below read these columns.
				if (!m_DataStorage.Data.Tables["Dokumente"].Columns.Contains("Added"))
				{
					m_DataStorage.Data.Tables["Dokumente"].Columns.Add("Added", typeof(bool));
				}

				if (!m_DataStorage.Data.Tables["Dokumente"].Columns.Contains("HasLocalChanges"))
				{
					m_DataStorage.Data.Tables["Dokumente"].Columns.Add("HasLocalChanges", typeof(bool));
				}
				if (!m_DataStorage.Data.Tables["Dokumente"].Columns.Contains("FK_DocumentHistory"))
				{
					m_DataStorage.Data.Tables["Dokumente"].Columns.Add("FK_DocumentHistory", typeof(Guid));
				}

				// The Notizen table is read whenever Dokumente exists, so a file holding documents
				// must also carry Notizen.
				documents = BuildObjectListFromRows<Document>(m_DataStorage.Data, "Dokumente", "", "Filename");
				documentGruppe = BuildObjectListFromRows<DocumentGruppe>(m_DataStorage.Data, "DocumentGruppe", "", "PK_DocumentGruppe");
				notizen = BuildObjectListFromRows<Notiz>(m_DataStorage.Data, "Notizen");

				// Notes whose row is marked with __RowStatus 3 still sit in the table until
				// CommitChanges, so they are dropped from the list here and the screens do not
				// show them.
				DataRow[] rowsToDelete = m_DataStorage.Data.Tables["Notizen"].Select("__RowStatus = 3");

				for (int i = 0; i < rowsToDelete.Length; i++)
				{
					DataRow rtd = rowsToDelete[i];
					// When no object matches, FirstOrDefault gives null and List.Remove(null) just
					// returns false, so the loop goes on.
					Notiz removeMe = notizen.ToList().FirstOrDefault(n => n.ID == (Guid)rtd["PK_Notizen"]);
					notizen.Remove(removeMe);
				}

				notizenKategorien = BuildObjectListFromRows<NotizKategorie>(m_DataStorage.Data, "NotizenKategorien");

				foreach (Notiz notiz in notizen)
				{
					// Each note gets the categories whose Notizen column holds its ID; unlike
					// RebuildNotizKategorien, this pass does not drop categories flagged Deleted.
					notiz.NotizKategorien = notizenKategorien.Where(notizKat => notizKat.Notizen == notiz.ID).ToList();
				}


				// Runs after the lists are complete, so the coordinator sees every document and
				// group at once.
				DocumentCoordinator coordinator = new DocumentCoordinator();
				coordinator.CoordinateDocuments(documents, documentGruppe, orderItem);
			}
			else
			{
				// Empty lists keep callers from having to check for null when the order has no
				// document tables.
				documents = new List<Document>();
				documentGruppe = new List<DocumentGruppe>();
				notizen = new List<Notiz>();
				notizenKategorien = new List<NotizKategorie>();
			}
		}

		/// <summary>
		/// Reloads the full category list without rows marked 3, then reassigns the categories of
		/// just this note, skipping any flagged Deleted; other notes keep the lists they already
		/// hold.
		/// </summary>
		public void RebuildNotizKategorien(Notiz notiz)
		{
			// The category list is replaced wholesale, so any references to the old list stop
			// seeing updates.
			notizenKategorien = BuildObjectListFromRows<NotizKategorie>(m_DataStorage.Data, "NotizenKategorien", "__RowStatus <> 3");
			notiz.NotizKategorien = notizenKategorien.Where(notizKat => notizKat.Notizen == notiz.ID && !notizKat.Deleted).ToList();
		}

		/// <summary>
		/// Upgrades an older order file in place. Each step first checks whether its table or
		/// column already exists, so running it on every load adds only what is missing. The
		/// AddColumn calls run on every load without a Contains check.
		/// </summary>
		void UpdateStructure()
		{
			// Check1 and Check2 are added as a pair and keyed on Check1 alone, and both start
			// false on the entry row.
			if (Einstiegsrow != null)
				if (!Einstiegsrow.Table.Columns.Contains("Check1"))
				{
					Einstiegsrow.Table.Columns.Add("Check1", typeof(bool));
					Einstiegsrow.Table.Columns.Add("Check2", typeof(bool));

					Einstiegsrow["Check1"] = false;
					Einstiegsrow["Check2"] = false;
				}

			DataTable hdt = m_DataStorage.Dt_HeaderData;
			// This block runs only for files whose header Version is 2; such files also stay
			// read-only through CanEdit.
			if (Version == 2)
			{
				if (!hdt.Columns.Contains("FK_LeitfadenReihung"))
				{
					hdt.Columns.Add("FK_LeitfadenReihung", typeof(Guid));
				}

				if (!hdt.Columns.Contains("ChecklistEdited"))
				{
					hdt.Columns.Add("ChecklistEdited", typeof(bool));
					// The header table is taken to have exactly one row; every header property in
					// this class reads Rows[0].
					hdt.Rows[0]["ChecklistEdited"] = false;
				}

				if (!hdt.Columns.Contains("PK_Person"))
				{
					hdt.Columns.Add("PK_Person", typeof(Guid));
					hdt.Rows[0]["PK_Person"] = Guid.Empty;
				}

				// Existing result rows get Standard false, so code casting the new column to bool
				// does not meet DBNull.
				if (!m_DataStorage.Dt_CheckListeZuKontrollErgebnis.Columns.Contains("Standard"))
				{
					m_DataStorage.Dt_CheckListeZuKontrollErgebnis.Columns.Add("Standard", typeof(bool));

					foreach (DataRow row in m_DataStorage.Dt_CheckListeZuKontrollErgebnis.Rows)
						row["Standard"] = false;
				}

				if (!m_DataStorage.Dt_CheckListeZuKontrollErgebnis.Columns.Contains("HinweisText"))
				{
					m_DataStorage.Dt_CheckListeZuKontrollErgebnis.Columns.Add("HinweisText", typeof(string));
				}

				if (!m_DataStorage.Dt_STKontrollergebnisse.Columns.Contains("ColName"))
				{
					m_DataStorage.Dt_STKontrollergebnisse.Columns.Add("ColName", typeof(string));

					// ColName is seeded from KurzBez for existing rows.
					foreach (DataRow row in m_DataStorage.Dt_STKontrollergebnisse.Rows)
						row["ColName"] = row["KurzBez"];
				}

				if (!m_DataStorage.Data.Tables.Contains("LeitfadenReihungZuCheckliste"))
				{
					DataTable t = m_DataStorage.Data.Tables.Add("LeitfadenReihungZuCheckliste");
					t.Columns.Add("PK_LeitfadenReihung", typeof(Guid));
					t.Columns.Add("Bezeichnung", typeof(string));
					t.Columns.Add("FreigabeAm", typeof(DateTime));
					t.Columns.Add("EndeFreigabeAm", typeof(DateTime));
					t.Columns.Add("Signifikanz", typeof(int));
				}

				if (!m_DataStorage.Data.Tables.Contains("KontrolleChecklisteAbhaengigVon"))
				{
					DataTable t = m_DataStorage.Data.Tables.Add("KontrolleChecklisteAbhaengigVon");
					t.Columns.Add("PK_ChecklisteAbhaengigVon", typeof(Guid));
					t.Columns.Add("FK_ChecklisteMaster", typeof(Guid));
					t.Columns.Add("FK_Checkliste", typeof(Guid));
					t.Columns.Add("FK_StKontrollErgebnis", typeof(int));
					t.Columns.Add("AktiviertFrage", typeof(bool));
					t.Columns.Add("FK_StKontrollErgebnisSet", typeof(int));
				}

				// The reset to false runs over all rows for each listed name, whether or not the
				// column was just added, so on a version 2 file these flags are false after every
				// load.
				foreach (string name in new string[] { "KontMussMassnDelBegruenden", "ZertMussMassnDelBegruenden", "KontMussMassnSetBegruenden", "ZertMussMassnSetBegruenden", "KontMussMassnEditBegruenden", "ZertMussMassnEditBegruenden", "KontMussAbwEditBegruenden", "ZertMussAbwEditBegruenden" })
				{
					if (!m_DataStorage.Dt_Kontrolle.Columns.Contains(name))
					{
						m_DataStorage.Dt_Kontrolle.Columns.Add(name, typeof(bool));
					}

					foreach (DataRow row in m_DataStorage.Dt_Kontrolle.Rows)
						row[name] = false;
				}
			}

			// These value and comment columns are added on every load when the table exists,
			// whatever the file version.
			DataTable kct = m_DataStorage.Dt_KontrolleCheckListe;
			if (kct != null)
			{
				kct.AddColumn("ValueDateKo", typeof(DateTime));
				kct.AddColumn("ValueNumericKo", typeof(decimal));
				kct.AddColumn("ValueDateZert", typeof(DateTime));
				kct.AddColumn("ValueNumericZert", typeof(decimal));
				kct.AddColumn("ValueBoolKo", typeof(bool));
				kct.AddColumn("ValueBoolZert", typeof(bool));
				kct.AddColumn("KOComment2", typeof(string));
				kct.AddColumn("ZertComment2", typeof(string));
			}

			if (m_DataStorage.Data.Tables.Contains("Dokumente"))
			{
				if (!m_DataStorage.Data.Tables["Dokumente"].Columns.Contains("LinkedPerson"))
				{
					m_DataStorage.Data.Tables["Dokumente"].Columns.Add("LinkedPerson", typeof(string));
				}
			}

			// The default of false lets the Uploading property read old files as not uploading.
			if (!m_DataStorage.Dt_HeaderData.Columns.Contains("HasUploading"))
			{
				DataColumn col = new DataColumn("HasUploading", typeof(bool));
				col.DefaultValue = false;
				m_DataStorage.Dt_HeaderData.Columns.Add(col);
			}

			// AddColumn is called here with either a type or a default value;
			// FK_MergeGroupFreieMassnahme alone is guarded by an explicit Contains check.
			DataTable cca = m_DataStorage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
			if (cca != null)
			{
				cca.AddColumn("FK_AbweichungKategorie", typeof(Int32));
				cca.AddColumn("FK_MergeGroup", typeof(Guid));
				cca.AddColumn("GroupIndex", typeof(Int32));
				cca.AddColumn("MergeFristen", false);
				cca.AddColumn("FK_Info1", typeof(Int32));
				cca.AddColumn("FK_Info2", typeof(Int32));
				cca.AddColumn("FK_Info3", typeof(Int32));
				cca.AddColumn("Leitfaden", string.Empty);
				cca.AddColumn("SanctionmodelEditableInKoChecklist", false);
				cca.AddColumn("Erfuellungsmethode", string.Empty);
				cca.AddColumn("ErfuellungsmethodeLocked", false);

				if (!cca.Columns.Contains("FK_MergeGroupFreieMassnahme"))
				{
					cca.AddColumn("FK_MergeGroupFreieMassnahme", typeof(Guid));
				}
			}

			if (!hdt.Columns.Contains("FK_LeitfadenReihungMerge"))
			{
				hdt.Columns.Add("FK_LeitfadenReihungMerge", typeof(Guid));
			}

			// These columns carry the deadline data that RefreshSanktionenUndFristen and the
			// sanction lists fill in.
			DataTable suf = m_DataStorage.Dt_SanktionUndFristenManagement;
			if (suf != null)
			{
				if (!suf.Columns.Contains("FK_AbweichungKategorie"))
				{
					suf.Columns.Add("FK_AbweichungKategorie", typeof(Int32));
				}
				if (!suf.Columns.Contains("MergeFristen"))
				{
					suf.Columns.Add("MergeFristen", typeof(bool)).DefaultValue = false;
				}
				if (!suf.Columns.Contains("FK_MergeGroup"))
				{
					suf.Columns.Add("FK_MergeGroup", typeof(Guid));
				}
				if (!suf.Columns.Contains("GroupIndex"))
				{
					suf.Columns.Add("GroupIndex", typeof(Int32));
				}
				suf.AddColumn("RootCauseAnalysis", string.Empty);
				suf.AddColumn("ExtendAnalysis", string.Empty);
				suf.AddColumn("ImplementationCheck", string.Empty);
				suf.AddColumn("ParentCluster", false);

				suf.AddColumn("MassnahmeResponsible", string.Empty);
				suf.AddColumn("ExtendedAnalysisDeadline", typeof(DateTime));
				suf.AddColumn("ExtendedAnalysisResponsible", string.Empty);
				suf.AddColumn("ImplementationCheckDeadline", typeof(DateTime));

				suf.AddColumn("ChecklistName", typeof(string));
			}

			// DataTableCollection returns null for a table name it does not hold, so the null
			// checks here are what skip tables a file lacks.
			DataTable fmh = m_DataStorage.Data.Tables["FristenManagementHist"];
			if (fmh != null)
			{
				if (!fmh.Columns.Contains("FK_AbweichungKategorie"))
				{
					fmh.Columns.Add("FK_AbweichungKategorie", typeof(Int32));
				}
				fmh.AddColumn("AnmerkungKCL", string.Empty);
				fmh.AddColumn("RootCauseAnalysis", string.Empty);
				fmh.AddColumn("ExtendAnalysis", string.Empty);
				fmh.AddColumn("ImplementationCheck", string.Empty);
				fmh.AddColumn("ParentCluster", false);
				fmh.AddColumn("ParentClusterID_CheckListenChilds", string.Empty);


				fmh.AddColumn("MassnahmeResponsible", string.Empty);
				fmh.AddColumn("ExtendedAnalysisDeadline", typeof(DateTime));
				fmh.AddColumn("ExtendedAnalysisResponsible", string.Empty);
				fmh.AddColumn("ImplementationCheckDeadline", typeof(DateTime));
			}

			// The table is looked up by name first and then again through the storage property;
			// each block is guarded on its own.
			DataTable lrz = m_DataStorage.Data.Tables["KontrolleCheckListeLeitfaden"];
			if (lrz != null)
			{
				lrz.AddColumn("FK_Objekt", typeof(Guid));
				lrz.AddColumn("HistFrist", 0);
			}

			lrz = m_DataStorage.Dt_KontrolleCheckListeLeitfaden;
			if (lrz != null)
			{
				lrz.AddColumn("Referenz", typeof(string));
				lrz.AddColumn("AllowGlobalCorrectiveActions", typeof(bool));
				lrz.AddColumn("HasCustomFieldSet", typeof(int));
				lrz.AddColumn("Multiplier", typeof(bool));
			}

			if (!lrz.Columns.Contains("Comment2"))
			{
				lrz.AddColumn("Comment2", typeof(string));
			}

			DataTable klr = m_DataStorage.Dt_KontrolleLeitfadenReihung;
			if (klr != null)
			{
				klr.AddColumn("Referenz", typeof(string));
				klr.AddColumn("Multiplier", typeof(bool));
				klr.AddColumn("HasCustomFieldSet", typeof(int));
				klr.AddColumn("Comment2", typeof(string));
			}

			DataTable cca2 = m_DataStorage.Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung;
			if (cca2 != null && !cca2.Columns.Contains("MergeFristen"))
			{
				cca2.Columns.Add("MergeFristen", typeof(bool)).DefaultValue = false;
			}

			DataTable eek = m_DataStorage.Dt_Einstiegsseite;
			if (eek != null && !eek.Columns.Contains("UseKontrollZeitZuEinstiegsSeite"))
			{
				eek.AddColumn("UseKontrollZeitZuEinstiegsSeite", false);
			}

			if (eek != null && !eek.Columns.Contains("KOUnannounced"))
			{
				eek.AddColumn("KOUnannounced", false);
			}

			if (eek != null && !eek.Columns.Contains("KontrollArtLoc"))
			{
				eek.AddColumn("KontrollArtLoc", "");
			}

			// The table is created with its own __RowStatus column (default 0), because
			// BeginTrackChanges has already run and will not see a table added later.
			if (m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite == null)
			{
				DataTable twce = new DataTable("KontrollZeitZuEinstiegsSeite");

				twce.AddColumn("PK_KontrollZeitZuEinstiegsSeite", typeof(Guid));
				twce.AddColumn("FK_KonZertSammelAuftrag", typeof(Guid));
				twce.AddColumn("Datum", typeof(DateTime));
				twce.AddColumn("ZeitVon", typeof(DateTime));
				twce.AddColumn("ZeitBis", typeof(DateTime));
				twce.AddColumn("Dauer", typeof(Int32));
				twce.AddColumn("Stunden", typeof(Int32));
				twce.AddColumn("Minuten", typeof(Int32));
				twce.AddColumn("Beschreibung", typeof(string));
				twce.AddColumn("TimeStamp", typeof(DateTime));
				twce.AddColumn("__RowStatus", 0);

				// Accepting before the table joins the DataSet means the new empty table registers
				// as no change.
				twce.AcceptChanges();
				m_DataStorage.Data.Tables.Add(twce);
			}

			if (m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite != null)
			{
				m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite.AddColumn("Auditors", "");
				m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite.AddColumn("Confirmed", typeof(bool));
				m_DataStorage.Dt_KontrollZeitZuEinstiegsSeite.AddColumn("AuditorNames", typeof(string));
			}

			if (m_DataStorage.Dt_AuditplanAuditbegleitungPersonen == null)
			{
				DataTable twcep = new DataTable("AuditplanAuditbegleitungPersonen");

				twcep.AddColumn("PK_AuditbegleitungZuEinstiegsseite", typeof(Guid));
				twcep.AddColumn("PK_Person", typeof(Guid));
				twcep.AddColumn("Selected", typeof(bool));
				twcep.AddColumn("BegleitungName", typeof(string));
				twcep.AddColumn("Auditbegleitung", typeof(string));
				twcep.AddColumn("isCoAuditor", typeof(bool));
				twcep.AddColumn("cssClass", typeof(string));

				twcep.AcceptChanges();
				m_DataStorage.Data.Tables.Add(twcep);
			}

			if (m_DataStorage.Dt_KontrollZeitZuKunde == null)
			{
				DataTable twzk = new DataTable("KontrollZeitZuKunde");
				twzk.AddColumn("PK_KontrollZeitZuKunde", typeof(Guid));
				twzk.AddColumn("FK_Kunde", typeof(Guid));
				twzk.AddColumn("DatumVon", typeof(DateTime));
				twzk.AddColumn("DatumBis", typeof(DateTime));
				twzk.AddColumn("UhrzeitVon", typeof(DateTime));
				twzk.AddColumn("UhrzeitBis", typeof(DateTime));
				twzk.AddColumn("Mo", typeof(bool));
				twzk.AddColumn("Di", typeof(bool));
				twzk.AddColumn("Mi", typeof(bool));
				twzk.AddColumn("Do", typeof(bool));
				twzk.AddColumn("Fr", typeof(bool));
				twzk.AddColumn("Sa", typeof(bool));
				twzk.AddColumn("So", typeof(bool));
				twzk.AddColumn("Anmerkung", typeof(string));
				twzk.AddColumn("Del", typeof(bool));
				twzk.AddColumn("TimeStamp", typeof(DateTime));
				twzk.AddColumn("__RowStatus", 0);

				twzk.AcceptChanges();
				m_DataStorage.Data.Tables.Add(twzk);
			}
			// New KontrollZeitZuKunde rows default to the customer on the entry row; this needs
			// the Einstiegsseite table to have a row.
			m_DataStorage.Dt_KontrollZeitZuKunde.Columns["FK_Kunde"].DefaultValue = this.Einstiegsrow["FK_Kunde"];

			if (m_DataStorage.Data.Tables.Contains("Notizen"))
			{
				if (!m_DataStorage.Data.Tables["Notizen"].Columns.Contains("Inspection"))
				{
					m_DataStorage.Data.Tables["Notizen"].Columns.Add("Inspection", typeof(string));
				}

				if (!m_DataStorage.Data.Tables["Notizen"].Columns.Contains("IsEditable"))
				{
					m_DataStorage.Data.Tables["Notizen"].Columns.Add("IsEditable", typeof(bool));
				}

				if (!m_DataStorage.Data.Tables["Notizen"].Columns.Contains("ErstelltVon"))
				{
					m_DataStorage.Data.Tables["Notizen"].Columns.Add("ErstelltVon", typeof(string));
				}

				if (!m_DataStorage.Data.Tables["Notizen"].Columns.Contains("Notizbetreff"))
				{
					m_DataStorage.Data.Tables["Notizen"].Columns.Add("Notizbetreff", typeof(string));
				}
			}

			// STMemoSubject is taken to exist; old rows get parent 0, and the table is accepted so
			// the backfill is not seen as an edit.
			if (!m_DataStorage.Data.Tables["STMemoSubject"].Columns.Contains("FK_STParent"))
			{
				m_DataStorage.Data.Tables["STMemoSubject"].Columns.Add("FK_STParent", typeof(int));

				foreach (DataRow row in m_DataStorage.Data.Tables["STMemoSubject"].Rows)
					row["FK_STParent"] = 0;

				m_DataStorage.Data.Tables["STMemoSubject"].AcceptChanges();
			}

			// dynamic sanction model
			{ 
				// Sanction data migration. It runs only when SanktionsStufeZuLeitfaden exists and
				// the measure table has no FK_SanktionsstufenModell column yet, so each file is
				// migrated once. It builds any missing SanktionsStufenModell and SanktionsStufe
				// tables from the per-guideline stage rows, then points every measure row at its
				// model and stage.
				DataTable sslf = m_DataStorage.Data.Tables["SanktionsStufeZuLeitfaden"];
				DataTable fms = m_DataStorage.Data.Tables["SanktionsStufenModell"];
				DataTable ss = m_DataStorage.Data.Tables["SanktionsStufe"];
				DataTable cca3 = m_DataStorage.Dt_KontrolleCheckListeZuAbweichungMassnahme;

				// Both key columns are added before the tables are built, so the backfill loop
				// further down can write into them.
				if (sslf != null && !cca3.Columns.Contains("FK_SanktionsstufenModell"))
				{
					cca3.AddColumn<Guid>("FK_SanktionsstufenModell", Guid.Empty);
					cca3.AddColumn<Guid>("FK_Sanktionsstufe", Guid.Empty);

					DataColumn dcLap;

					//create sankionmodel if required
					Boolean newFMS = false;
					// A newly created model table starts with one placeholder row taken from the
					// column defaults.
					if (fms == null)
					{
						fms = new DataTable("SanktionsStufenModell");
						dcLap = fms.AddColumn<Guid>("PK_Sanktionsstufenmodell", Guid.Empty);
						fms.PrimaryKey = new DataColumn[] { dcLap };
						fms.AddColumn<string>("Sanktionsstufenmodell", "---");
						// The placeholder row is added before the loop, so the lookup lists below
						// start with Guid.Empty to match it.
						fms.Rows.Add(fms.NewRow());
						newFMS = true;
					}
					//create sanction if required
					Boolean newSS = false;
					// Same pattern for the stage table: one placeholder row from the column
					// defaults, then one row per distinct stage found in the guideline rows.
					if (ss == null)
					{
						ss = new DataTable("SanktionsStufe");
						dcLap = ss.AddColumn<Guid>("PK_SanktionsStufe", Guid.Empty);
						ss.PrimaryKey = new DataColumn[] { dcLap };
						ss.AddColumn<Guid>("FK_SanktionsStufenModell", Guid.Empty);
						ss.AddColumn<string>("Stufe", "---");
						ss.AddColumn<int>("Punkte", 0);
						ss.AddColumn<int>("Reihung", 0);
						ss.AddColumn("Frist", typeof(int));
						ss.AddColumn<string>("ZeitEinheit", "---");
						ss.AddColumn("Maxdatum", typeof(DateTime));
						ss.Rows.Add(ss.NewRow());
						newSS = true;
					}

					//fill the sanction model from the existing data

					DataRow[] SSZLrows = sslf.Select("", "Reihung");

					// Maps each FK_Leitfaden to the model of its first stage row in Reihung order;
					// later rows for the same guideline do not change it.
					Dictionary<Guid, Guid> modelLeitfadenLookup = new Dictionary<Guid, Guid>();
					List<Guid> modelSSLookup = new List<Guid>();
					// Seeding with Guid.Empty means a row with an empty key never adds a table
					// row, and each other key is added once, so the primary key never sees a
					// duplicate. Example: stage rows pointing at keys G1, G1 and empty add one
					// stage row, for G1.
					modelSSLookup.Add(Guid.Empty);
					List<Guid> modelFMSlookup = new List<Guid>();
					modelFMSlookup.Add(Guid.Empty);

					Dictionary<Guid, Guid> modelSSZLLookup = new Dictionary<Guid, Guid>();

					for (int i = 0; i < SSZLrows.Length; i++)
					{
						Guid lap = SSZLrows[i].FieldI<Guid>("PK_SanktionsstufeZuLeitfaden", Guid.Empty);
						Guid loFa = SSZLrows[i].FieldI<Guid>("FK_Leitfaden", Guid.Empty);
            
                        Guid loSt = SSZLrows[i].FieldI<Guid>("FK_SanktionsStufe", Guid.Empty);
                        // Dictionary.Add needs each PK_SanktionsstufeZuLeitfaden to appear only
                        // once in the source table.
                        modelSSZLLookup.Add(lap, loSt);

                        Guid lFK_SanktionsstufenModell = SSZLrows[i].FieldI<Guid>("FK_SanktionsStufenModell", Guid.Empty);
						string StufeValue = SSZLrows[i]["Stufe"].ToString();

                        // Stage rows are copied only into a table created here; an existing
                        // SanktionsStufe table is left as it is.
                        if (newSS && !modelSSLookup.Contains(loSt))
                        {
                            DataRow nSS = ss.NewRow();
                            nSS["PK_SanktionsStufe"] = loSt;
                            nSS["FK_SanktionsStufenModell"] = lFK_SanktionsstufenModell;
                            nSS["Stufe"] = StufeValue;
                            nSS["Punkte"] = SSZLrows[i]["Punkte"];
                            nSS["Reihung"] = SSZLrows[i]["Reihung"];
                            ss.Rows.Add(nSS);
						    modelSSLookup.Add(loSt);
                        }
    
                        if (newFMS && !modelFMSlookup.Contains(lFK_SanktionsstufenModell))
                        {
                            var nFMS = fms.NewRow();
                            nFMS["PK_Sanktionsstufenmodell"] = lFK_SanktionsstufenModell;
                            fms.Rows.Add(nFMS);
						    modelFMSlookup.Add(lFK_SanktionsstufenModell);
                        }

                        // Guidelines are visited in Reihung order, so the first guideline row
                        // decides the model for all measures of that guideline.
                        if (!modelLeitfadenLookup.ContainsKey(loFa))
						{
							modelLeitfadenLookup.Add(loFa, lFK_SanktionsstufenModell);
						}
					}

					// Each measure row gets its model through its guideline and its stage through
					// its FK_SanktionsstufeZuLeitfaden; rows whose keys are not in the lookups
					// keep Guid.Empty.
					DataRow[] leitfadensTofill = cca3.Select();

					for (int i = 0; i < leitfadensTofill.Length; i++)
					{
						Guid leitfadenPK = leitfadensTofill[i].FieldI<Guid>("FK_Leitfaden", Guid.Empty);
						if (modelLeitfadenLookup.ContainsKey(leitfadenPK))
						{
							leitfadensTofill[i]["FK_SanktionsStufenModell"] = modelLeitfadenLookup[leitfadenPK];
						}

						Guid sslfPK = leitfadensTofill[i].FieldI<Guid>("FK_SanktionsstufeZuLeitfaden", Guid.Empty);
						if (modelSSZLLookup.ContainsKey(sslfPK))
						{
							leitfadensTofill[i]["FK_Sanktionsstufe"] = modelSSZLLookup[sslfPK];
						}
					}
					// Accepted so the backfill is not reported by HasChanges or stamped by
					// EndTrackChanges as a local edit.
					cca3.AcceptChanges();

					// New tables are accepted before they are added, so their rows arrive
					// unchanged.
					if (newFMS)
					{
						fms.AcceptChanges();
						m_DataStorage.Data.Tables.Add(fms);
					}
					if (newSS)
					{
						ss.AcceptChanges();
						m_DataStorage.Data.Tables.Add(ss);
					}
                }
			}
			// dynamic sanction model end
			DataTable cps = m_DataStorage.Dt_Kontrolle;
			// Kontrolle rows get a risk rating key defaulting to 0; RefreshRiskRating reads it per
			// Kontrolle.
			if (!cps.Columns.Contains("FK_InspectionRiskRating"))
			{
				cps.AddColumn<int>("FK_InspectionRiskRating", 0);
			}

			// Creates empty Nummern, Nummerart and Client tables with primary keys when missing,
			// so GetNumberTypes, GetClients and Rows.Find calls work on files that never carried
			// them.
			DataTable nr = m_DataStorage.Dt_Nummern;
			if (nr == null)
			{
				nr = new DataTable("Nummern");
				nr.Columns.Add("PK_Nummer", typeof(Guid));
				nr.Columns.Add("FK_NummerArt", typeof(Guid));
				nr.Columns.Add("FK_Person", typeof(Guid));
				nr.Columns.Add("Bezeichnung", typeof(string));
				nr.Columns.Add("Vorspann", typeof(string));
				nr.Columns.Add("Nummer", typeof(string));
				nr.Columns.Add("VorspPlusNumm", typeof(string));
				nr.Columns.Add("Del", typeof(bool));
				nr.Columns.Add("Time_stamp", typeof(DateTime));
				nr.Columns.Add("StartSeite", typeof(bool));
				nr.Columns.Add("StartSeite2", typeof(bool));
				nr.Columns.Add("TimeStamp", typeof(DateTime));
				nr.Columns.Add("MeinMandant", typeof(bool));
				nr.Columns.Add("FK_Mandant", typeof(Int32));
				nr.Columns.Add("CodeArt", typeof(string));
				nr.Columns.Add("Datum", typeof(DateTime));
				nr.Columns.Add("Comment", typeof(string));
				nr.Columns.Add("EditableInKoWF", typeof(bool));
				nr.Columns.Add("__RowStyle", typeof(string));
				nr.Columns.Add("FK_STChangeType", typeof(Int32));
				nr.PrimaryKey = new DataColumn[] { nr.Columns["PK_Nummer"] };
				m_DataStorage.Data.Tables.Add(nr);
			}

			DataTable nra = m_DataStorage.Dt_Nummerart;
			if (nra == null)
			{
				nra = new DataTable("Nummerart");
				nra.Columns.Add("PK_NummerArt", typeof(Guid));
				nra.Columns.Add("Code", typeof(Int32));
				nra.Columns.Add("Bezeichnung", typeof(string));
				nra.Columns.Add("FeldlaengeMin", typeof(Int32));
				nra.Columns.Add("FeldlaengeMax", typeof(Int32));
				nra.Columns.Add("VorspannMoegl", typeof(bool));
				nra.Columns.Add("VorspannNotw", typeof(bool));
				nra.Columns.Add("FK_NummerFormat", typeof(Int32));
				nra.Columns.Add("AufEindeutigkPruefen", typeof(bool));
				nra.Columns.Add("Del", typeof(bool));
				nra.Columns.Add("AutoWert", typeof(bool));
				nra.Columns.Add("StartAuto", typeof(bool));
				nra.Columns.Add("StartSeite", typeof(bool));
				nra.Columns.Add("StartSeite2", typeof(bool));
				nra.Columns.Add("FK_Person", typeof(Guid));
				nra.Columns.Add("WebUser", typeof(bool));
				nra.Columns.Add("InWebAbfrageEinbeziehen", typeof(bool));
				nra.Columns.Add("Lizenzpartner", typeof(string));
				nra.Columns.Add("TimeStamp", typeof(DateTime));
				nra.Columns.Add("PersonMulti", typeof(bool));
				nra.Columns.Add("FK_NrKreis", typeof(Guid));
				nra.Columns.Add("MeinMandant", typeof(bool));
				nra.Columns.Add("MandantNr", typeof(Int32));
				nra.Columns.Add("MehrfachZuordnungJeMandant", typeof(bool));
				nra.Columns.Add("AnzahlZugeordnet", typeof(Int32));
				nra.Columns.Add("LieferantenMangegementWeb", typeof(bool));
				nra.Columns.Add("Nr3", typeof(bool));
				nra.Columns.Add("RelvantForSQS", typeof(bool));
				nra.Columns.Add("CodeArt", typeof(string));
				nra.Columns.Add("ReadOnly", typeof(bool));
				nra.Columns.Add("AssignOnPersonCreation", typeof(bool));
				nra.Columns.Add("EditableInKoWF", typeof(bool));
				nra.PrimaryKey = new DataColumn[] { nra.Columns["PK_NummerArt"] };
				m_DataStorage.Data.Tables.Add(nra);
			}

			DataTable cl = m_DataStorage.Dt_Client;
			if (cl == null)
			{
				cl = new DataTable("Client");
				cl.Columns.Add("PK_Client", typeof(Int32));
				cl.Columns.Add("Nummer", typeof(string));
				cl.Columns.Add("Name", typeof(string));
				cl.Columns.Add("Beschreibung", typeof(string));
				cl.Columns.Add("Bemerkung", typeof(string));
				cl.Columns.Add("FK_Nr1", typeof(Guid));
				cl.Columns.Add("FK_Nr2", typeof(Guid));
				cl.Columns.Add("FK_KonzertSaison", typeof(Guid));
				cl.Columns.Add("Del", typeof(bool));
				cl.Columns.Add("Timestamp", typeof(DateTime));
				cl.Columns.Add("FK_User", typeof(Guid));
				cl.PrimaryKey = new DataColumn[] { cl.Columns["PK_Client"] };
				m_DataStorage.Data.Tables.Add(cl);
			}

			// New number rows default to the person on the entry row; this line needs the Nummern
			// table, which the block above creates if needed.
			m_DataStorage.Dt_Nummern.Columns["FK_Person"].DefaultValue = this.IDPerson;

			// Each flag column added below is filled with false for existing rows and accepted at
			// once, so the getters' direct bool casts never meet DBNull and the upgrade is not
			// counted as a change.
			if (!m_DataStorage.Dt_HeaderData.Columns.Contains("IsCoAuditor"))
			{
				m_DataStorage.Dt_HeaderData.Columns.Add("IsCoAuditor", typeof(bool));
				foreach (DataRow dr in m_DataStorage.Dt_HeaderData.Rows)
					dr["IsCoAuditor"] = false;
				m_DataStorage.Dt_HeaderData.AcceptChanges();
			}

			if (!m_DataStorage.Dt_HeaderData.Columns.Contains("CheckoutAllowedBySeveralUsers"))
			{
				m_DataStorage.Dt_HeaderData.Columns.Add("CheckoutAllowedBySeveralUsers", typeof(bool));
				foreach (DataRow dr in m_DataStorage.Dt_HeaderData.Rows)
					dr["CheckoutAllowedBySeveralUsers"] = false;
				m_DataStorage.Dt_HeaderData.AcceptChanges();
			}

			if (!m_DataStorage.Dt_KontrolleCheckListe.Columns.Contains("TimeStamp_ChecklistPoint"))
			{
				m_DataStorage.Dt_KontrolleCheckListe.Columns.Add("TimeStamp_ChecklistPoint", typeof(DateTime));
				foreach (DataRow dr in m_DataStorage.Dt_KontrolleCheckListe.Rows)
					dr["TimeStamp_ChecklistPoint"] = DBNull.Value;
				m_DataStorage.Dt_KontrolleCheckListe.AcceptChanges();
			}

			if (m_DataStorage.Dt_DocumentGruppe != null && !m_DataStorage.Dt_DocumentGruppe.Columns.Contains("EditDuringWorkflow"))
			{
				m_DataStorage.Dt_DocumentGruppe.Columns.Add("EditDuringWorkflow", typeof(bool));
				foreach (DataRow dr in m_DataStorage.Dt_DocumentGruppe.Rows)
					dr["EditDuringWorkflow"] = false;
				m_DataStorage.Dt_DocumentGruppe.AcceptChanges();
			}

			// A primary key on PK_Fristenmanagement is needed for Rows.Find on deadline rows; it
			// is set only when the table has none.
			if (m_DataStorage.Dt_SanktionUndFristenManagement != null && m_DataStorage.Dt_SanktionUndFristenManagement.PrimaryKey.Length == 0)
			{
				m_DataStorage.Dt_SanktionUndFristenManagement.PrimaryKey = new DataColumn[] { m_DataStorage.Dt_SanktionUndFristenManagement.Columns["PK_Fristenmanagement"] };
			}

			if (m_DataStorage.Dt_FristenManagementHist != null && m_DataStorage.Dt_FristenManagementHist.PrimaryKey.Length == 0)
			{
				m_DataStorage.Dt_FristenManagementHist.PrimaryKey = new DataColumn[] { m_DataStorage.Dt_FristenManagementHist.Columns["PK_Fristenmanagement"] };
			}

			// New AZ rows default to the date at load time and may not be null; AZ_CheckEingabe
			// reads ZeitVon and ZeitBis and aligns them to the row's Datum.
			if (m_DataStorage.Dt_AZKontrolleAZ != null)
			{
                m_DataStorage.Dt_AZKontrolleAZ.Columns["ZeitVon"].DefaultValue = DateTime.Now.Date;
                m_DataStorage.Dt_AZKontrolleAZ.Columns["ZeitBis"].DefaultValue = DateTime.Now.Date;
				m_DataStorage.Dt_AZKontrolleAZ.Columns["ZeitVon"].AllowDBNull = false;
				m_DataStorage.Dt_AZKontrolleAZ.Columns["ZeitBis"].AllowDBNull = false;
			}

			DataTable ctss = m_DataStorage.Dt_KontrolleScoringTargetScore;

			if (ctss != null)
			{
				ctss.AddColumn("CommentCertificationOfficer", typeof(string));
			}
		}

		void Dt_HeaderData_RowChanged(object sender, DataRowChangeEventArgs e)
		{
		}


		/// <summary>
		/// Handler attached by BeginTrackChanges to every tracked table present at that point; it
		/// fills Del and the creation time stamps on each new row before callers set their own
		/// values.
		/// </summary>
		private void table_TableNewRow(object sender, DataTableNewRowEventArgs e)
		{
			// Standardwerte für alle Tabellen eintragen ..

			if (e.Row.Table.Columns.Contains("Del"))
				e.Row["Del"] = false;

			if (e.Row.Table.Columns.Contains("TimeStampAnl"))
				e.Row["TimeStampAnl"] = DateTime.Now;
			if (e.Row.Table.Columns.Contains("TimeStamp"))
				e.Row["TimeStamp"] = DateTime.Now;
		}

		/// <summary>
		/// Builds a read-only DataSet for the coop overview with Modules, SubModules linked by a
		/// relation on PK to FK, and Gesamt holding one overall grade per coop result. Only
		/// calculators of type CoopModell contribute; other results are ignored.
		/// </summary>
		public DataSet GetCoopOverview()
		{
			DataSet ret = new DataSet();

			DataTable modules = ret.Tables.Add("Modules");
			// AutoIncrement assigns PK when NewRow is called, so a submodule can copy its parent's
			// key before the parent row is added.
			modules.Columns.Add("PK", typeof(int)).AutoIncrement = true;
			modules.Columns.Add("Name", typeof(string));
			modules.Columns.Add("ErfGrad", typeof(decimal));
			modules.Columns.Add("ErfGradProgress", typeof(decimal));
			modules.Columns.Add("NR", typeof(bool));
			modules.Columns.Add("Vollstaendig", typeof(bool));
			modules.Columns.Add("Reihung", typeof(int));

			DataTable subModules = ret.Tables.Add("SubModules");
			subModules.Columns.Add("FK", typeof(int));
			subModules.Columns.Add("Name", typeof(string));
			subModules.Columns.Add("ErfGrad", typeof(decimal));
			subModules.Columns.Add("ErfGradProgress", typeof(decimal));
			subModules.Columns.Add("NR", typeof(bool));
			subModules.Columns.Add("Vollstaendig", typeof(bool));
			subModules.Columns.Add("Reihung", typeof(int));

			DataTable gesamt = ret.Tables.Add("Gesamt");
			gesamt.Columns.Add("GesErfGrad", typeof(decimal));

			// The fulfilment calculation runs over the whole storage each time the overview is
			// requested.
			var erfGradeCalcs = ErfuellungsGradCalc.BerechneErfuellungsGrad(this.m_DataStorage);


			// When several coop models are returned, Gesamt gets one row for each.
			foreach (IErfuellungsGradCalc calcItem in erfGradeCalcs)
				if (calcItem is CoopModell)
				{
					CoopModell coop = (CoopModell)calcItem;

					gesamt.LoadDataRow(new object[] { coop.GesErfGrad }, true);

					foreach (Module m in coop.Modules)
					{
						// Label and order come from the first KontrolleCheckListeLeitfaden row
						// with the same FK_Checkliste; each module is taken to have such a row.
						DataRow[] row = m_DataStorage.Data.Tables["KontrolleCheckListeLeitfaden"].Select("FK_Checkliste = '" + m.Row["FK_Checkliste"].ToString() + "'");

						DataRow dr = modules.NewRow();
						dr["Name"] = row[0]["Code"] + " " + row[0]["CheckListe_Bezeichnung"];
						// ErfGrad holds the percentage as a fraction for percent formatting, while
						// ErfGradProgress keeps the raw figure for progress bars; for example 85
						// gives 0.85 and 85.
						dr["ErfGrad"] = m.ErfGrad / 100;
						dr["ErfGradProgress"] = m.ErfGrad;
						dr["NR"] = m.NichtRel;
						dr["Vollstaendig"] = m.Vollstaendig;
						dr["Reihung"] = row[0]["EintragIndex"];
						modules.Rows.Add(dr);

						foreach (Module sm in m.SubModules)
						{
							row = m_DataStorage.Data.Tables["KontrolleCheckListeLeitfaden"].Select("FK_Checkliste = '" + sm.Row["FK_Checkliste"].ToString() + "'");

							DataRow fdr = subModules.NewRow();

							// Links the submodule to the module row created just above through its
							// autoincrement key.
							fdr["FK"] = dr["PK"];
							fdr["Name"] = sm.Row["debugText"];
							fdr["ErfGrad"] = sm.ErfGrad / 100;
							fdr["ErfGradProgress"] = sm.ErfGrad;
							fdr["NR"] = sm.NichtRel;
							fdr["Vollstaendig"] = sm.Vollstaendig;
							fdr["Reihung"] = row[0]["EintragIndex"];

							subModules.Rows.Add(fdr);
						}
					}
				}

			// Adding the relation also adds a foreign key constraint, so every SubModules FK must
			// match a Modules PK, which the loop guarantees.
			ret.Relations.Add(modules.Columns["PK"], subModules.Columns["FK"]);

			return ret;
		}

		/// <summary>
		/// Counts the checklist points of all Kontrollen by the KurzBez of their KO result and
		/// returns one row with one int column per code; points without a KO result are skipped.
		/// </summary>
		public DataTable GetCoopOverviewChart1Data(DataSet source)
		{
			DataTable retTable = new DataTable();

			Dictionary<string, int> loesungen = new Dictionary<string, int>();

			// Example: three points with code J and one with N give columns J = 3 and N = 1; with
			// no results the table has no columns and one empty row.
			foreach (Kontrolle kontrolle in this.Kontrollen)
				foreach (ChecklistPoint cp in kontrolle.GetAllChecklistPoints())
					if (cp.ResultKO != null)
					{
						if (!loesungen.ContainsKey(cp.ResultKO.KurzBez))
							loesungen.Add(cp.ResultKO.KurzBez, 0);

						loesungen[cp.ResultKO.KurzBez] = loesungen[cp.ResultKO.KurzBez] + 1;
					}

			// Columns are created in the order the dictionary returns its keys.
			foreach (string key in loesungen.Keys)
				retTable.Columns.Add(key, typeof(int));

			var retRow = retTable.NewRow();

			foreach (string key in loesungen.Keys)
				retRow[key] = loesungen[key];

			retTable.Rows.Add(retRow);

			return retTable;
		}

		/// <summary>
		/// Writes the order to its file. The file must already exist, because FileMode.Truncate
		/// fails on a missing file.
		/// </summary>
		public void Save()
		{
			IErfuellungsGradCalc[] erfGradeCalcs = ErfuellungsGradCalc.BerechneErfuellungsGrad(this.m_DataStorage).ToArray();

			// Stamps __RowStatus from the current row states and accepts them before writing, so
			// the file carries the statuses rather than ADO.NET change states.
			this.EndTrackChanges();

			// The whole storage is written through a transactional stream opened with no sharing,
			// replacing the previous file contents.
			using (FileStream stream = new TransactionalFileStream(m_Filename, FileMode.Truncate, FileAccess.Write, FileShare.None))
			{
				Storage.Save(stream);
			}
			hasChanges = false;
		}

		/// <summary>
		/// Applies tracked changes for good after an upload: rows marked 3 are removed, rows marked
		/// 1 or 2 lose their mark, and rows marked 0 stay as they are. Untracked tables are
		/// skipped.
		/// </summary>
		public void CommitChanges()
		{
			foreach (DataTable dt in m_DataStorage.Data.Tables)
			{
				if (doNotTrackTables.Contains(dt.TableName, System.StringComparer.InvariantCultureIgnoreCase))
					continue;

				// Row.Delete only marks the rows; the AcceptChanges at the end removes them from
				// the table.
				foreach (DataRow row in dt.Select(string.Format("{0} = 3", "__RowStatus")))
				{
					row.Delete();
				}

				// Cleared marks become DBNull; BeginTrackChanges turns DBNull back into 0 the next
				// time tracking starts.
				foreach (DataRow row in dt.Select(string.Format("{0} = 1 or {0} = 2", "__RowStatus")))
				{
					row["__RowStatus"] = DBNull.Value;
				}
			}

			// Leaves the DataSet with no pending changes, so HasChanges returns false right after
			// a commit.
			m_DataStorage.Data.AcceptChanges();
		}


		/// <summary>
		/// Builds a new CultureInfo from the header Language on each read; an unknown culture name
		/// makes the CultureInfo constructor throw.
		/// </summary>
		public CultureInfo Sprache
		{
			get
			{
				return new CultureInfo(m_DataStorage.Dt_HeaderData.Rows[0]["Language"].ToString());
			}
		}

		/// <summary>
		/// This and IsCoAuditor cast directly; UpdateStructure fills both columns with false on old
		/// files, so the cast finds a bool.
		/// </summary>
		public bool CheckoutAllowedBySeveralUsers
		{
			get
			{
				return (bool)m_DataStorage.Dt_HeaderData.Rows[0]["CheckoutAllowedBySeveralUsers"];
			}
		}

		public bool IsCoAuditor
		{
			get
			{
				return (bool)m_DataStorage.Dt_HeaderData.Rows[0]["IsCoAuditor"];
			}
		}

		/// <summary>
		/// A missing or empty Version reads as 0.
		/// </summary>
		public int Version
		{
			get { return GetValue(this.m_DataStorage.Dt_HeaderData.Rows[0], "Version", 0); }
		}

		public bool Uploaded
		{
			get
			{
				return GetValue(this.m_DataStorage.Dt_HeaderData.Rows[0], "HasUploaded", false);
			}
		}

		public bool Uploading
		{
			get
			{
				return GetValue(this.m_DataStorage.Dt_HeaderData.Rows[0], "HasUploading", false);
			}
		}

		/// <summary>
		/// Example: an unfinished, not uploaded file whose header Version is 2 gives false, because
		/// only version 3 files are editable.
		/// </summary>
		public bool CanEdit
		{
			get
			{
				return !Finished && !Uploaded && Version == ORDERVERSION;
			}
		}


		public bool Finished
		{
			get
			{
				return GetValue(this.m_DataStorage.Dt_HeaderData.Rows[0], "HasFinished", false);
			}
		}

		public InspectionDataSetStorage Storage
		{
			get
			{
				return m_DataStorage;
			}
		}

		public void SetChanged()
		{
			this.hasChanges = true;
		}

		/// <summary>
		/// Decides whether the user has edited anything. It reads the DataSet's pending changes and
		/// ignores untracked tables, columns listed as ignored, and Guid cells where only null and
		/// Guid.Empty trade places.
		/// </summary>
		public bool HasChanges()
		{
			DataSet changeSet = this.m_DataStorage.Data.GetChanges();
			// With no pending changes at all the result is false even when SetChanged was called.
			if (changeSet == null)
				return false;

			// After that check, a SetChanged call counts as a change without a column scan.
			if (this.hasChanges)
				return true;

			// "*" excludes a whole table; other entries name single columns. These names are
			// matched case-sensitively, unlike doNotTrackTables.
			Dictionary<string, List<string>> ignoreColumns = new Dictionary<string, List<string>>();
			ignoreColumns.Add("FristenManagementHist", new List<string>(new string[] { "*" }));
			ignoreColumns.Add("SanktionUndFristen", new List<string>(new string[] { "*" }));
			ignoreColumns.Add("ErfGradGlobalGapKo", new List<string>(new string[] { "*" }));
			ignoreColumns.Add("ErfGradGRASPKo", new List<string>(new string[] { "*" }));
			ignoreColumns.Add("HeaderData", new List<string>(new string[] { "FK_LeitfadenReihung" }));
			ignoreColumns.Add("Dokumente", new List<string>(new string[] { "Icon", "PhysicalCoordinationStatus", "PhysicalCoordinationStatusTranslated", "PhysicalAvailable" }));

			foreach (DataTable dt in changeSet.Tables)
			{   // shortcut check added/deleted rows
				if (doNotTrackTables.Contains(dt.TableName, System.StringComparer.InvariantCultureIgnoreCase))
					continue;

				List<string> ignore = new List<string>();
				if (ignoreColumns.ContainsKey(dt.TableName))
					ignore = ignoreColumns[dt.TableName];

				// Tables ignored with "*" are skipped here even when they hold added or deleted
				// rows; SanktionUndFristen is one of them, so a RefreshSanktionenUndFristen run on
				// its own does not count as an edit.
				if (!ignore.Contains("*"))
				{
					// Any added or deleted row in a tracked table counts at once; only modified
					// rows are compared column by column.
					foreach (DataRow row in dt.Rows)
						if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Added)
							return true;
						else 
						{
							foreach (DataColumn col in dt.Columns)
							{
								if (!ignore.Contains(col.ColumnName))
								{
									object currentValue = row[col];
									if (row.HasVersion(DataRowVersion.Original))
									{
										object originalValue = row[col, DataRowVersion.Original];

										// DBNull and Guid.Empty are treated alike here; example: a
										// key going from DBNull to Guid.Empty is not reported as a
										// change.
										if (col.DataType == typeof(Guid))
										{
											Guid g1 = Guid.Empty, g2 = Guid.Empty;

											if (!CompareEx.IsNull(currentValue))
												g1 = (Guid)currentValue;

											if (!CompareEx.IsNull(originalValue))
												g2 = (Guid)originalValue;

											if (g1 == g2)
												continue;
										}
										// Other types use object.Equals, so DBNull against an
										// empty string does count as a change.
										if (!object.Equals(currentValue, originalValue))
											return true;
									}

								}
							}
						}
				}
			}

			return false;
		}

		/// <summary>
		/// Records the workflow action and status on the first workflow instance row, optionally
		/// the booking date, and marks the header finished; after this CanEdit returns false.
		/// Nothing is accepted or saved here.
		/// </summary>
		public void FinishOrder(Guid wfAktion, Guid wfStatus, bool setFinishDate, DateTime buchungsDatum)
		{
			DataRow row = m_DataStorage.Dt_WorkflowInstanz.Rows[0];
			row["FK_WfAktionZuWfSchritt"] = wfAktion;
			row["FK_WfStatusZuWfSchritt"] = wfStatus;

			if (setFinishDate)
				row["BuchungsDatum"] = buchungsDatum;

			// Finished reads this column, and CanEdit then blocks further editing.
			m_DataStorage.Dt_HeaderData.Rows[0]["HasFinished"] = true;
		}

		/// <summary>
		/// The three Mark methods set the header flags HasLocalChanges, HasUploaded and
		/// HasUploading in fixed combinations: uploaded is false, true, false; uploading is false,
		/// false, true; downloaded is all false.
		/// </summary>
		public void MarkUploaded()
		{
			DataRow row = m_DataStorage.Dt_HeaderData.Rows[0];
			row["HasLocalChanges"] = false;
			row["HasUploaded"] = true;
			row["HasUploading"] = false;

			// Accepting the whole DataSet also drops the change state of every other pending edit,
			// so edits not yet stamped by EndTrackChanges lose their Added or Modified status.
			m_DataStorage.Data.AcceptChanges();
		}

		/// <summary>
		/// Leaves the order in the uploading state; the Uploading property reads HasUploading and
		/// CanEdit ignores it.
		/// </summary>
		public void MarkUploading()
		{
			DataRow row = m_DataStorage.Dt_HeaderData.Rows[0];
			row["HasLocalChanges"] = false;
			row["HasUploaded"] = false;
			row["HasUploading"] = true;

			m_DataStorage.Data.AcceptChanges();
		}

		/// <summary>
		/// Resets all three flags to false, as for a freshly downloaded order.
		/// </summary>
		public void MarkDownloaded()
		{
			DataRow row = m_DataStorage.Dt_HeaderData.Rows[0];
			row["HasLocalChanges"] = false;
			row["HasUploaded"] = false;
			row["HasUploading"] = false;

			m_DataStorage.Data.AcceptChanges();
		}

		/// <summary>
		/// Prepares each tracked table: adds __RowStatus (default 0) and __RowChangedate when
		/// missing, turns null statuses into 0, and attaches the new-row handler.
		/// </summary>
		public void BeginTrackChanges()
		{
			foreach (DataTable dt in m_DataStorage.Data.Tables)
				if (!doNotTrackTables.Contains(dt.TableName, System.StringComparer.InvariantCultureIgnoreCase))
				{
					// Tables created after this call get no column here; UpdateStructure adds
					// __RowStatus to the tables it builds itself.
					if (!dt.Columns.Contains("__RowStatus"))
						dt.Columns.Add("__RowStatus", typeof(int)).DefaultValue = 0;
					if (!dt.Columns.Contains("__RowChangedate"))
						dt.Columns.Add("__RowChangedate", typeof(DateTime));

					// Rows left with a null status by CommitChanges start again at 0.
					foreach (DataRow row in dt.Rows)
						if (row.IsNull("__RowStatus"))
							row["__RowStatus"] = 0;

					// Each call attaches the handler again to every tracked table.
					dt.TableNewRow += new DataTableNewRowEventHandler(table_TableNewRow);
				}
			// Sets the baseline from which EndTrackChanges and HasChanges measure edits.
			m_DataStorage.Data.AcceptChanges();
		}

		/// <summary>
		/// Turns the row states of all tracked tables into __RowStatus values and sets
		/// HasLocalChanges on the header when any row changed. It then accepts everything, so the
		/// DataSet returns to a clean state.
		/// </summary>
		public void EndTrackChanges()
		{
			bool changedStart = false;
			foreach (DataTable dt in m_DataStorage.Data.Tables)
				if (!doNotTrackTables.Contains(dt.TableName, System.StringComparer.InvariantCultureIgnoreCase))
				{
					// The compound |= on bool does not short-circuit, so all three state passes
					// run on every table even after one has found rows.
					changedStart |= EndTrackRowChanges(dt, DataViewRowState.Added, (int)EnumRowState.Added);
					changedStart |= EndTrackRowChanges(dt, DataViewRowState.ModifiedCurrent, (int)EnumRowState.Modified);
					changedStart |= EndTrackRowChanges(dt, DataViewRowState.Deleted, (int)EnumRowState.Deleted);
				}
			// The header flag is written after the stamping, and the AcceptChanges that follows
			// accepts it too.
			if (changedStart)
				m_DataStorage.Dt_HeaderData.Rows[0]["HasLocalChanges"] = true;

			m_DataStorage.Data.AcceptChanges();
		}

		private void BeginTrackRowChanges(DataTable table, DataViewRowState state, int rowStatusValue)
		{
		}



		/// <summary>
		/// Stamps one row state of one table with a status value and a UTC change time, and returns
		/// whether any row matched.
		/// </summary>
		private bool EndTrackRowChanges(DataTable table, DataViewRowState state, int rowStatusValue)
		{
			bool hasChanges = false;
			foreach (DataRow row in table.Select("", "", state))
			{
				// A deleted row is restored with RejectChanges so it stays in the table carrying
				// its deletion mark; CommitChanges removes it later. A row added and deleted in
				// the same session is already detached and never reaches this pass.
				if (state == DataViewRowState.Deleted)
					row.RejectChanges();

				// -1 marks a null status, so it differs from every status value and the row gets
				// its new status unless the kept-Added case below applies.
				int originalValue = -1;

				if (!row.IsNull("__RowStatus"))
					originalValue = (int)row["__RowStatus"];

				if (originalValue != rowStatusValue)
					if (!(rowStatusValue == (int)EnumRowState.Modified && originalValue == (int)EnumRowState.Added)) //added überschreiben nicht mit updated
						row["__RowStatus"] = rowStatusValue;

				if (row.Table.Columns.Contains("__RowChangedate"))
					row["__RowChangedate"] = System.DateTime.Now.ToUniversalTime();

				hasChanges = true;
			}
			return hasChanges;
		}

		#region public methods
		/// <summary>
		/// Returns a copy, so callers cannot add to or remove from the order's list.
		/// </summary>
		public Kontrolle[] Kontrollen
		{
			get { return m_Kontrollen.ToArray(); }
		}

		public Kriterienart[] Kriterienarten
		{
			get { return m_KriterienArten.ToArray(); }
		}

		/// <summary>
		/// Unlike Kontrollen, this returns the live list that Init filled, so changes made through
		/// it affect the order.
		/// </summary>
		public List<ChecklistPoint> ChecklistPoints
		{
			get { return m_ChecklistPoints; }
		}

		public List<VerarbeitungsproduktZuVerarbeiter> Products
		{
			get { return m_Products; }
		}

		private List<Document> documents;

		public List<Document> Documents
		{
			get { return documents; }
		}

		private List<DocumentGruppe> documentGruppe;

		public List<DocumentGruppe> DocumentGruppe
		{
			get { return documentGruppe; }
		}

		private List<Notiz> notizen;

		public List<Notiz> Notizen
		{
			get { return notizen; }
		}

		private List<NotizKategorie> notizenKategorien;

		public List<NotizKategorie> NotizenKategorien
		{
			get { return notizenKategorien; }
		}

		
		/// <summary>
		/// Saves or removes the certification officer's target result for one checklist point. A
		/// null row deletes the existing target and sets AktivCMWF; a detail row from
		/// GetChecklistScoringDetail writes its result and deviation keys into a new or existing
		/// target and clears AktivCMWF.
		/// </summary>
		public void SetChecklistScoringTargetScore(Guid FK_Kontrolle, Guid FK_KontrolleCheckliste, DataRow row, string CommentCertificationOfficer)
		{
			DataTable dt = m_DataStorage.Data.Tables["KontrolleScoringTargetScore"];
			if (dt == null) return;

			ChecklistPoint point = this.m_ChecklistPoints.Find(pt => pt.ID == FK_KontrolleCheckliste);
			// Only rows not marked 3 and not deleted in the DataTable count as the existing
			// target; the first such row is used.
			DataRow[] rows = dt.Select(string.Format("FK_KontrolleCheckliste = '{0}' and __RowStatus <> 3", FK_KontrolleCheckliste), "", DataViewRowState.CurrentRows);
			// Deleting the row leaves only the ADO.NET deletion, which EndTrackChanges later turns
			// into status 3.
			if (row == null)
			{
				if (rows.Any())
					rows[0].Delete();

				point.AktivCMWF = true;
			}
			else
			{
				DataRow tscoreRow = null;
				if (rows.Any())
				{
					tscoreRow = rows[0];
				}
				else
				{
					// A new target gets a sequential comb Guid and is linked to both the Kontrolle
					// and the checklist point.
					tscoreRow = dt.NewRow();
					tscoreRow["PK_KontrolleScoringTargetScore"] = GuidEx.NewCombGuid();
					tscoreRow["FK_Kontrolle"] = FK_Kontrolle;
					tscoreRow["FK_KontrolleCheckliste"] = FK_KontrolleCheckliste;
					tscoreRow["CommentCertificationOfficer"] = CommentCertificationOfficer;

					dt.Rows.Add(tscoreRow);
				}

				// The column names read here are the ones GetChecklistScoringDetail puts in its
				// rows, so the row must come from such a table.
				tscoreRow["FK_KOTargetChecklisteZuAbweichung"] = row["FK_ChecklisteZuAbweichung"];
				tscoreRow["FK_KOTargetChecklisteZuAbweichungMassnahme"] = row["FK_ChecklisteZuAbweichungMassnahme"];
				tscoreRow["FK_KOTargetChecklisteZuKontrollergebnis"] = row["FK_KontrollErgebnis"];
				tscoreRow["CommentCertificationOfficer"] = CommentCertificationOfficer;

				point.AktivCMWF = false;
			}
		}

		/// <summary>
		/// Returns the first live target row for the point, or null when none exists or the order
		/// has no KontrolleScoringTargetScore table.
		/// </summary>
		public DataRow GetChecklistScoringKOTarget(Guid PK_KontrolleCheckliste)
		{
			DataTable dt = m_DataStorage.Data.Tables["KontrolleScoringTargetScore"];
			DataRow retVal = null;

			if (dt != null)
			{
				retVal = dt.Select(string.Format("FK_KontrolleCheckliste = '{0}' and __RowStatus <> 3", PK_KontrolleCheckliste), "", DataViewRowState.CurrentRows).FirstOrDefault();
			}

			return retVal;
		}

		public DataRow GetKontrolleScoringTargetScore(Guid pK_KontrolleCheckliste)
		{
			DataTable dt = m_DataStorage.Data.Tables["KontrolleScoringTargetScore"];

			return this.GetChecklistScoringKOTarget(pK_KontrolleCheckliste);
		}

		/// <summary>
		/// Returns an empty table with the column set the fill overload below and
		/// SetChecklistScoringTargetScore expect.
		/// </summary>
		public DataTable GetChecklistScoringDetail(Guid PK_KontrolleCheckliste)
		{
			DataTable retVal = new DataTable("ChecklistScoringDetail");
			retVal.Columns.AddRange(new DataColumn[]{
																							new DataColumn("JaNeinBool", typeof(bool)),
																							new DataColumn("JaNeinBoolAllowed", typeof(bool)),
																							new DataColumn("ImageIndex", typeof(int)),
																							new DataColumn("InspectionResult", typeof(int)),
																							new DataColumn("Code", typeof(string)),
																							new DataColumn("Abweichung_Text", typeof(string)),
																							new DataColumn("FK_Kontrolle", typeof(Guid)),
																							new DataColumn("FK_KontrollErgebnis", typeof(Guid)),
																							new DataColumn("FK_ChecklisteZuAbweichung", typeof(Guid)),
																							new DataColumn("FK_ChecklisteZuAbweichungMassnahme", typeof(Guid))
																						});
			return retVal;
		}


		/// <summary>
		/// Refills the table with one row per deviation and measure of the point. It marks the row
		/// matching the saved target, or the current KO result when there is none. It allows
		/// choosing only results scored higher than the current one.
		/// </summary>
		public void GetChecklistScoringDetail(DataTable dt, Guid PK_KontrolleCheckliste)
		{
			dt.Rows.Clear();

			ChecklistPoint point = this.m_ChecklistPoints.Find(
				pt => pt.ID == PK_KontrolleCheckliste
			);

			DataTable actual = this.Storage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
			DataTable scores = this.m_DataStorage.Data.Tables["KontrolleScoringTargetScore"];

			DataRow targetScore = this.GetChecklistScoringKOTarget(PK_KontrolleCheckliste);

			int scoreInProgress = 0;

			foreach (AbweichungMassnahme am in point.LoadAlleAbweichungMassnahmen(actual))
			{
				DataRow row = dt.NewRow();
				// A row is current when its result has the same IDKontrollErgebnis as the point's
				// KO result.
				bool coIsActive = point.ResultKO.IDKontrollErgebnis == am.Result.IDKontrollErgebnis;
				// A saved target result takes precedence over the current KO result when deciding
				// which row is ticked.
				if (targetScore != null && targetScore["FK_KOTargetChecklisteZuKontrollergebnis"] != DBNull.Value)
					row["JaNeinBool"] = (Guid)targetScore["FK_KOTargetChecklisteZuKontrollergebnis"] == am.Result.ID;
				else
					row["JaNeinBool"] = coIsActive;

				// Records the value of the current result; when no row is current it stays 0.
				if (coIsActive)
					scoreInProgress = Convert.ToInt32(am.Result.Value);

				row["ImageIndex"] = am.ImageIndex;
				row["InspectionResult"] = Convert.ToInt32(am.Result.Value);
				row["Code"] = point.Code;
				row["Abweichung_Text"] = am.AbweichungText;
				row["FK_Kontrolle"] = point.IDKontrolle;
				row["FK_KontrollErgebnis"] = am.Result.ID;
				row["FK_ChecklisteZuAbweichung"] = am.AbweichungID;
				row["FK_ChecklisteZuAbweichungMassnahme"] = am.MassnahmeID;
				dt.Rows.Add(row);
			}

			// Example: results valued 0, 1 and 2 with the current KO result at 1 allow only the
			// row valued 2; with no current result every row above 0 is allowed.
			foreach (DataRow row in dt.Rows)
			{
				row["JaNeinBoolAllowed"] = (int)row["InspectionResult"] > scoreInProgress;
			}
		}

		/// <summary>
		/// Collects the selected deviations and measures that need a deadline entry, keyed by their
		/// ID; the first occurrence of an ID wins. RefreshSanktionenUndFristen uses the result to
		/// sync the deadline table.
		/// </summary>
		public Dictionary<Guid, AbweichungMassnahme> GetAlleAbweichungen()
		{
			DataTable issueItems = m_DataStorage.Dt_KontrolleCheckListeZuAbweichungMassnahme;
			Dictionary<Guid, AbweichungMassnahme> processed = new Dictionary<Guid, AbweichungMassnahme>();

			List<AbweichungMassnahme> emptyList = new List<AbweichungMassnahme>();

			// Groups the live measure rows by checklist point once, skipping rows with no point or
			// measure key and rows marked 3, so each point only looks up its own rows.
			var abMaCheckLookup = issueItems.Select("FK_KontrolleCheckliste is not null and ID_CheckListeZuAbweichungZuMassnahme is not null and __RowStatus <> 3", "", DataViewRowState.CurrentRows).ToLookup(dr => (Guid)dr["FK_KontrolleCheckliste"]);

			foreach (ChecklistPoint point in ChecklistPoints)
			{
				bool tmpSMassFristWriteAllowedKo = false;
				bool tmpSMassFristWriteAllowedZert = false;
				// The flag from the result whose IDKontrollErgebnis is -2 goes into the Ko
				// variable, and the flag from the point's KO result goes into the Zert variable.
				var fmodell = point.Results.FirstOrDefault(c => c.IDKontrollErgebnis == -2);
				if (fmodell != null)
				{
					tmpSMassFristWriteAllowedKo = fmodell.KontrollErgebnis.FristenManagement;
				}

				// With no KO result the Zert flag stays false, which excludes every measure that
				// is not free.
				if (point.ResultKO != null)
				{
					tmpSMassFristWriteAllowedZert = point.ResultKO.KontrollErgebnis.FristenManagement;
				}

				// Points without measure rows get an empty list instead of a lookup miss.
				var cpAbweichungen = abMaCheckLookup.Contains(point.ID) ? abMaCheckLookup[point.ID].Select(dr => new AbweichungMassnahme(point, dr)) : emptyList;

				foreach (AbweichungMassnahme am in cpAbweichungen)
				{
					// Only measures with Selected equal to 1 are considered.
					if (!processed.ContainsKey(am.ID) && am.Selected == 1)
					{
						// Together the two conditions mean: a non-free measure needs the KO
						// result's deadline flag; a free measure needs that flag too, plus either
						// a FK_FristenMassnahmeKey or the flag of the -2 result. Example: free, no
						// key, -2 flag false gives no entry.
						if (am.Frei || tmpSMassFristWriteAllowedZert)
							if (!am.Frei || am.FK_FristenMassnahmeKey != Guid.Empty || tmpSMassFristWriteAllowedKo)
							{
								if (am.ChecklistPoint != null)
								{
									// A criterion type with KeineFristen set for the point's
									// guideline and criterion excludes the measure even when the
									// checks above pass.
									Kriterienart ka = this.m_KriterienArten.FirstOrDefault(k => k.FK_LeitFaden == am.ChecklistPoint.Kontrolle.IDLeitfaden && k.FK_Kriterien == am.ChecklistPoint.FK_Kriterienart);
									if (ka != null && ka.KeineFristen)
										continue;                  
								}

								processed.Add(am.ID, am);
							}
					}
				}
			}
			return processed;
		}

		public SanktionsUndFristenNanagementList GetSanktionsUndFristenManagement(bool aktivOnly)
		{
			return SanktionsUndFristenNanagementList.BuildFristen(this, aktivOnly);
		}

		public SanktionsUndFristenNanagementList GetSanktionsUndFristenManagementHistory(bool aktivOnly, Guid[] ID_ChecklistFilter)
		{
			return SanktionsUndFristenNanagementList.BuildHistFristen(this, aktivOnly, ID_ChecklistFilter);
		}

		/// <summary>
		/// Brings the SanktionUndFristen table in line with GetAlleAbweichungen. Rows whose FK_ID
		/// no longer appears are deleted; each remaining item has its row updated or created with
		/// due date, stage, function, remark and Kontrolle.
		/// </summary>
		public void RefreshSanktionenUndFristen()
		{
			DataTable cca = m_DataStorage.Dt_SanktionUndFristen;
			DataTable ckcl = m_DataStorage.Dt_KontrolleCheckListe;

			Dictionary<Guid, AbweichungMassnahme> processed = GetAlleAbweichungen();

			List<Guid> SMAsProcessed = new List<Guid>();

			// Only live rows with an FK_ID are checked; rows kept here are remembered so the
			// second loop does not add them again.
			foreach (DataRow row in cca.Select(string.Format("{0} <> 3", "__RowStatus"), "", DataViewRowState.CurrentRows))
				if (!row.IsNull("FK_ID"))
				{
					if (!processed.ContainsKey((Guid)row["FK_ID"]))
					{
						row.Delete();
					}
					else
					{
						SMAsProcessed.Add((Guid)row["FK_ID"]);
					}
				}

			// The dictionary key and processed[id].ID are the same value, because
			// GetAlleAbweichungen keys each item by its ID.
			foreach (Guid id in processed.Keys)
			{
				DataRow[] rows = cca.Select("FK_ID = '" + processed[id].ID.ToString() + "' and __RowStatus <> 3", "", DataViewRowState.CurrentRows);
				DataRow row = null;

				if (rows.Length != 0)
				{
					row = rows[0];
				}
				else
				{
					// A new row gets a fresh key, its FK_ID and "?" as a placeholder number, and
					// the responsibility only when the measure names one.
					row = cca.NewRow();
					SetValue<Guid>(row, "PK_FristenManagement", Guid.NewGuid());
					SetValue<Guid>(row, "FK_ID", processed[id].ID);
					SetValue<String>(row, "NrFrist", "?");

					if (processed[id].IDMassnahmeVerantwortlichkeit != Guid.Empty)
						SetValue<Guid>(row, "FK_Verantwortlichkeit", processed[id].IDMassnahmeVerantwortlichkeit);
				}

				// Every synced entry is reset to not done on each refresh.
				SetValue<bool>(row, "Erledigt", false);

				// A due date is computed from the Kontrolle date only when the item has a time
				// unit other than "" or "---" and a non-zero period.
				if (processed[id].Zeiteinheit != "" && processed[id].Zeiteinheit != "---" && processed[id].Frist != 0)
				{
					SetValue<DateTime>(row, "FaelligAm", SanktionUndFristenManagement.CalcFaelligAm(processed[id].ChecklistPoint.Kontrolle.KontrollDatum, processed[id].Frist, processed[id].Zeiteinheit));
				}
				else
				{
					// Without a due date, a "?" placeholder number becomes empty; a number already
					// assigned is kept.
					row["FaelligAm"] = DBNull.Value;
					
					if (GetValue<string>(row, "NrFrist", "?") == "?")
						SetValue<String>(row, "NrFrist", "");
				}

				// The item's stage ID refers to a SanktionsStufe object from the item's model (all
				// stages when the model is null); its IDSanktionsstufe is what the row stores.
				if (processed[id].IDSanktionsStufe != Guid.Empty) 
				{
					SetValue<Guid>(row, "FK_Sanktionsstufe", GetSanktionsStufen(processed[id].FK_SanktionsstufenModell ?? Guid.Empty).ToList().Find(sslf => sslf.ID == processed[id].IDSanktionsStufe).IDSanktionsstufe);
				}
				else if(row.Table.Columns.Contains("FK_Sanktionsstufe")) {
					row["FK_Sanktionsstufe"] = DBNull.Value;
				}
                
				if (processed[id].IDKontrollbegleitung != 0)
				{
					SetValue<int>(row, "FK_Funktion", processed[id].IDKontrollbegleitung);
				}
				else if(row.Table.Columns.Contains("FK_Funktion")) {
					row["FK_Funktion"] = DBNull.Value;
				}

				SetValue<String>(row, "Anmerkung", processed[id].Anmerkung);

				SetValue<Guid>(row, "PK_Kontrolle", processed[id].ChecklistPoint.Kontrolle.ID);

				// New rows are added only here, after all their values are set; rows found in the
				// table were updated in place.
				if (!SMAsProcessed.Contains(id))
					cca.Rows.Add(row);
			}


			return;
		}

		/// <summary>
		/// Builds the deadline objects from SanktionUndFristen and attaches their measure object
		/// when a matching measure row exists. The checklist point passed along is found by both
		/// Kontrolle ID and checklist key and may be null.
		/// </summary>
		public SanktionUndFrist[] GetSanktionenUndFristen()
		{
			var retVal = BuildObjectListFromRows<SanktionUndFrist>(this.m_DataStorage.Data, "SanktionUndFristen").ToArray();

			foreach (SanktionUndFrist suf in retVal)
			{
				if (suf.HasAbweichungMassnahme)
				{
					DataRow[] rows = this.m_DataStorage.Data.Tables["KontrolleCheckListeZuAbweichungMassnahme"].Select("PK_KontrolleCheckListeZuAbweichungMassnahme = '" + suf.IDAbweichungMassnahme.ToString() + "'");

					if (rows.Length > 0)
					{
						// The point must belong to the same Kontrolle as the deadline and to the
						// measure row's checklist.
						ChecklistPoint loPt = this.m_ChecklistPoints.Find(pt => pt.Kontrolle.ID == suf.IDKontrolle && pt.ID == (Guid)rows[0]["FK_KontrolleCheckliste"]);

						suf.Massnahme = new AbweichungMassnahme(loPt, rows[0]);
					}
				}
			}

			return retVal;
		}

		/// <summary>
		/// Returns only the workflow statuses that at least one transition of the filtered actions
		/// leads to.
		/// </summary>
		public WorkflowStatus[] GetWorkflowStatus()
		{
			var aktionen = GetWorkflowAktion();

			var retVal = new List<WorkflowStatus>(
				this.BuildObjectListFromRows<WorkflowStatus>(
					this.m_DataStorage.Data, "WorkflowStatus")
				.ToArray());

			// Iterates over a copy, so statuses can be removed from the list inside the loop.
			foreach (WorkflowStatus status in retVal.ToArray())
			{
				bool hasData = false;
				foreach (WorkflowAktion aktion in aktionen)
				{
					foreach (WorkflowUebergang ueb in aktion.GetWorkflowUebergaenge())
					{
						if (ueb.IDStatusZuSchritt == status.ID)
						{
							hasData = true;
							break;
						}
					}
				}

				if (!hasData)
					retVal.Remove(status);
			}

			return retVal.ToArray();
		}

		/// <summary>
		/// Keeps only actions that pass isControlAndNotEinteilung, again iterating over a copy
		/// while removing.
		/// </summary>
		public WorkflowAktion[] GetWorkflowAktion()
		{
			List<WorkflowAktion> retVal = new List<WorkflowAktion>(
				BuildObjectListFromRows<WorkflowAktion>(this.m_DataStorage.Data, "WorkflowAktion"));

			foreach (WorkflowAktion w in retVal.ToArray())
				if (!this.isControlAndNotEinteilung(w.Row))
                    retVal.Remove(w);

			return retVal.ToArray();
		}

		/// <summary>
		/// True when Modus is not Einteilung, KontextMenue is false and Modus is not blank;
		/// example: "Control" with KontextMenue true gives false, and an empty Modus gives false.
		/// </summary>
		private bool isControlAndNotEinteilung(DataRow dr)
		{
			string modus = dr["Modus"].ToString();

			bool hasConText = Convert.ToBoolean(dr["KontextMenue"]);

			// Any non-blank Modus already passes the last condition, so the "Control" comparison
			// adds no further case.
			return modus != "Einteilung" && !hasConText && (modus == "Control" || !String.IsNullOrWhiteSpace(modus));
		}

		public NumberType[] GetNumberTypes()
		{
			List<NumberType> retList = new List<NumberType>();
			foreach (DataRow dr in m_DataStorage.Dt_Nummerart.Select("", "Bezeichnung", DataViewRowState.CurrentRows))
			{
				retList.Add(new NumberType(dr));
			}

			return retList.ToArray();
		}

		/// <summary>
		/// The first entry is an empty Client, giving pick lists a blank choice before the clients
		/// sorted by name; the Get methods below that start with an empty object do the same.
		/// </summary>
		public Client[] GetClients()
		{
			List<Client> retList = new List<Client>();
			retList.Add(new Client());
			foreach (DataRow dr in m_DataStorage.Dt_Client.Select("", "Name", DataViewRowState.CurrentRows))
			{
				retList.Add(new Client(dr));
			}

			return retList.ToArray();
		}


		public Auditbegleitung[] GetAuditbegleitungen()
		{
			List<Auditbegleitung> retList = new List<Auditbegleitung>();
            retList.Add(new Auditbegleitung());
            foreach (DataRow dr in this.m_DataStorage.Data.Tables["STAuditbegleitungen"].Select("", "", DataViewRowState.CurrentRows))
			{
				retList.Add(new Auditbegleitung(dr));
			}

			return retList.ToArray();
		}

		public Kontrollbegleitung[] GetKontrollbegleitungen()
		{
			List<Kontrollbegleitung> retList = new List<Kontrollbegleitung>();
            retList.Add(new Kontrollbegleitung());
            foreach (DataRow dr in this.m_DataStorage.Data.Tables["STKontrollbegleitungen"].Select("", "", DataViewRowState.CurrentRows))
			{
				retList.Add(new Kontrollbegleitung(dr));
			}

			return retList.ToArray();
		}

		public ConformationMethod[] GetConformationMethods()
		{
			List<ConformationMethod> retList = new List<ConformationMethod>();
			foreach (DataRow dr in this.m_DataStorage.Data.Tables["STConformationMethods"].Select("", "", DataViewRowState.CurrentRows))
			{
				retList.Add(new ConformationMethod(dr));
			}

			return retList.ToArray();
		}

		public Zeiteinheit[] GetZeiteinheiten()
		{
			List<Zeiteinheit> retList = new List<Zeiteinheit>();
            retList.Add(new Zeiteinheit(null));
            foreach (DataRow dr in this.m_DataStorage.Data.Tables["STZeiteinheiten"].Select("", "", DataViewRowState.CurrentRows))
			{
				retList.Add(new Zeiteinheit(dr));
			}

			return retList.ToArray();
		}


		/// <summary>
		/// Builds the result filter list keyed by result code: -1 for all, 0 for open, then each
		/// distinct code found on checklist-point nodes. Values come back in ascending code order.
		/// </summary>
		public IList<STKontrollErgebnis> GetChecklistResultFilters()
		{
			SortedList<int, STKontrollErgebnis> retValue = new SortedList<int, STKontrollErgebnis>();

			// Because -1 and 0 are taken first, a result whose code is -1 or 0 never replaces
			// these entries.
			retValue.Add(-1, new AllSTKontrollErgebnis());
			retValue.Add(0, new OpenSTKontrollErgebnis(this.m_DataStorage.Data));

			foreach (Kontrolle kontrolle in this.Kontrollen)
			{
				foreach (ChecklistPoint cp in kontrolle.GetAllChecklistPoints())
				{
					if (cp.Type == ValnoVio.eCInterfaces.Checkliste.LeitfadenKnotenType.CheckListPoint)
					{
						foreach (ChecklistPointResult result in cp.Results)
						{
							// For codes shared by several points, the first KontrollErgebnis met
							// is the one listed.
							if (!retValue.ContainsKey(result.Code))
							{
								retValue.Add(result.Code, result.KontrollErgebnis);
							}
						}
					}
				}
			}

			return retValue.Values;
		}

		public ValidierungFileArt[] GetValidierungFileArten()
		{
			return BuildObjectListFromRows<ValidierungFileArt>(this.m_DataStorage.Data, "ValidierungFilearten").ToArray();
		}

		/// <summary>
		/// Returns the general farm details that are not deleted and point to a requirement above
		/// 0, enriched with that requirement's label, order and code when it is found.
		/// </summary>
		public AllgemeineBetriebsAngabe[] GetAllgemeineBetriebsangaben()
		{
			List<AllgemeineBetriebsAngabe> retValue = new List<AllgemeineBetriebsAngabe>();
			List<STEintrag> anforderungen = GetHilfsDaten("STAllgemeineBetriebsangaben");
			foreach (AllgemeineBetriebsAngabe item in BuildObjectListFromRows<AllgemeineBetriebsAngabe>(this.m_DataStorage.Data, "AllgemeineBetriebsAngaben").ToArray())
			{
				if (!item.Del && item.FkAnforderung > 0)
				{
					// Keys are compared as strings, because PK_ST is held as object; a boxed 5 and
					// the int 5 both give "5". Items without a match are still returned, just
					// without the extra values.
					STEintrag tmp = anforderungen.Find(x => x.PK_ST.ToString() == item.FkAnforderung.ToString());
					if (tmp != null)
					{
						item.Anforderung = tmp.Bezeichnung;
						item.Reihung = tmp.Reihnung;
						item.Code = tmp.Code;
					}
					retValue.Add(item);
				}
			}

			return retValue.ToArray();
		}

		public AllgemeineAngabe[] GetAllgemeineAngaben()
		{
			return BuildObjectListFromRows<AllgemeineAngabe>(this.m_DataStorage.Data, "AllgemeineAngaben").ToArray();
		}

		public Witterung[] GetWitterungen()
		{
			List<Witterung> retValue = new List<Witterung>();
			foreach (DataRow dr in this.Storage.Data.Tables["STWitterungen"].Select("", "Bezeichnung"))
			{
				retValue.Add(new Witterung(dr));
			}

			return retValue.ToArray();
		}

		public PaymentMethod[] GetPaymentMethods()
		{
			List<PaymentMethod> retValue = new List<PaymentMethod>();
			foreach (DataRow dr in this.m_DataStorage.Data.Tables["STPaymentMethod"].Select("", "Bezeichnung"))
			{
				retValue.Add(new PaymentMethod(dr));
			}

			return retValue.ToArray();
		}

		public Begruendung[] GetBegruendungen()
		{
			List<Begruendung> retValue = new List<Begruendung>();
			foreach (DataRow dr in this.m_DataStorage.Data.Tables["Begruendungen"].Select("", "Bezeichnung"))
			{
				retValue.Add(new Begruendung(dr));
			}

			return retValue.ToArray();
		}

		public List<STInspectionRiskRating> GetInspectionRiskRatings()
		{
			List<STInspectionRiskRating> retList = new List<STInspectionRiskRating>();

			DataTable dt = m_DataStorage.Dt_STInspectionRiskRating;
			if (dt != null)
			{
				foreach (DataRow r in dt.Select("", "Reihung", DataViewRowState.CurrentRows))
				{
					retList.Add(new STInspectionRiskRating(r));
				}
			}

			return retList;
		}

		/// <summary>
		/// Dictionary.Add throws when two currency rows share a PK_Waehrung.
		/// </summary>
		public Dictionary<object, string> GetWaehrungenDict()
		{
			Dictionary<object, string> retValue = new Dictionary<object, string>();
			foreach (DataRow dr in this.m_DataStorage.Data.Tables["Waehrungen"].Select("", "Bezeichnung_ISO", DataViewRowState.CurrentRows))
			{
				retValue.Add(dr["PK_Waehrung"], dr["Bezeichnung_ISO"].ToString());
			}

			return retValue;
		}

		/// <summary>
		/// Unlike GetWaehrungenDict, this returns an empty array when the order has no Waehrungen
		/// table.
		/// </summary>
		public Waehrung[] GetWaehrungen()
		{
			List<Waehrung> retValue = new List<Waehrung>();

			if (!this.m_DataStorage.Data.Tables.Contains("Waehrungen"))
			{
				return retValue.ToArray();
			}

			foreach (DataRow dr in this.m_DataStorage.Data.Tables["Waehrungen"].Select("", "Bezeichnung_ISO", DataViewRowState.CurrentRows))
			{
				retValue.Add(new Waehrung(dr));
			}

			return retValue.ToArray();
		}

		public STKontrollErgebnis[] GetStKontrollErgebnisse()
		{
			List<STKontrollErgebnis> retValue = new List<STKontrollErgebnis>();
			foreach (DataRow dr in this.m_DataStorage.Data.Tables["STKontrollErgebnisse"].Select("", "Ergebnis", DataViewRowState.CurrentRows))
			{
				retValue.Add(new STKontrollErgebnis(dr));
			}

			return retValue.ToArray();
		}

		public Dictionary<int, STKontrollErgebnis> GetStKontrollErgebnisseDict()
		{
			Dictionary<int, STKontrollErgebnis> retValue = new Dictionary<int, STKontrollErgebnis>();

			foreach (DataRow dr in this.m_DataStorage.Data.Tables["STKontrollErgebnisse"].Select("", "Ergebnis", DataViewRowState.CurrentRows))
			{
				STKontrollErgebnis item = new STKontrollErgebnis(dr);
				retValue.Add(item.ID, item);
			}

			return retValue;
		}

		/// <summary>
		/// Returns the stages of one sanction model in Reihung order; Guid.Empty returns the stages
		/// of every model.
		/// </summary>
		public SanktionsStufe[] GetSanktionsStufen(Guid fk_Sanktionsstufenmodell)
		{
			List<SanktionsStufe> retValue = new List<SanktionsStufe>();
			string filter = "";

			// The Guid is formatted into the filter string, as the other lookups in this class do.
			if (fk_Sanktionsstufenmodell != Guid.Empty)
			{
				filter = string.Format("FK_SanktionsStufenModell = '{0}'", fk_Sanktionsstufenmodell.ToString());
			}

			foreach (DataRow dr in this.m_DataStorage.Data.Tables["SanktionsStufe"].Select(filter, "Reihung", DataViewRowState.CurrentRows))
			{
				retValue.Add(new SanktionsStufe(dr));
			}

			return retValue.ToArray();
		}

		public HinweisText[] GetHinweisTexte(ChecklistPoint point, int idErgebnis)
		{
			List<HinweisText> retValue = new List<HinweisText>();

			string filter = string.Format("FK_CheckListe = '{0}' and FK_KontrollErgebnis = {1}", point.IDChecklist, idErgebnis);
			foreach (DataRow dr in this.m_DataStorage.Data.Tables["CheckListeZuKontrollErgebnisZuHinweisTexte"].Select(filter))
			{
				retValue.Add(new HinweisText(dr));
			}

			return retValue.ToArray();
		}

		public List<STEintrag> GetHilfsDaten(string tableName)
		{
			return this.GetHilfsDaten(this.Storage.Data.Tables[tableName]);
		}

		/// <summary>
		/// Turns a lookup table into PK, label, code and order entries. The sort is alphabetical
		/// when the first row's AlphabeticalOrder is true, by Reihung when that column exists, and
		/// otherwise the table's own order.
		/// </summary>
		public List<STEintrag> GetHilfsDaten(DataTable dt)
		{
			List<STEintrag> ret = new List<STEintrag>();
			if (dt != null)
			{
				DataRow[] rows = null;
				// The flag is read from the first row only and governs the whole table; an empty
				// table skips it and falls through to Reihung or table order.
				if ((dt.Columns.Contains("AlphabeticalOrder")) && ((dt.Rows.Count > 0) && Convert.ToBoolean(dt.Rows[0]["AlphabeticalOrder"])))
				{
					rows = dt.Select("", "Bezeichnung");
				}
				else if (dt.Columns.Contains("Reihung"))
				{
					rows = dt.Select("", "Reihung");
				}
				else
				{
					rows = dt.Select("");
				}
				for (int i = 0; i < rows.Length; i++)
				{
					object pkSt = rows[i]["PK_ST"];
					string bez = rows[i].FieldI<string>("Bezeichnung", null);
					string code = string.Empty;
					int reihung = 0;

					if (dt.Columns.Contains("Code"))
					{
						code = rows[i].FieldI<string>("Code", null);
					}

					if (dt.Columns.Contains("Reihung"))
					{
						reihung = rows[i].FieldI<int>("Reihung", 0);
					}

					ret.Add(new STEintrag { PK_ST = pkSt, Bezeichnung = bez, Code = code, Reihnung = reihung });
				}
			}

			return ret;
		}

		/// <summary>
		/// Same ordering rules as GetHilfsDaten, limited to one file manager form. A leading "---"
		/// entry with key 0 grants every right; the rows take their key from FK_Syskat.
		/// </summary>
		public List<STEintragWithDocumentReights> GetHilfsDatenSystemFileKategorien(string tableName, int fk_filemanagerFormKey)
		{
			DataTable dt = this.Storage.Data.Tables[tableName];

			List<STEintragWithDocumentReights> ret = new List<STEintragWithDocumentReights>();
            ISystemSettingsService settings = ServiceManager.Current.GetService<ISystemSettingsService>();
            if (dt != null)
			{
				DataRow[] rows = null;
				if ((dt.Columns.Contains("AlphabeticalOrder")) && ((dt.Rows.Count > 0) && Convert.ToBoolean(dt.Rows[0]["AlphabeticalOrder"])))
				{
					rows = dt.Select("PK_FilemanagerForm=" + fk_filemanagerFormKey.ToString(), "Bezeichnung");
				}
				else if (dt.Columns.Contains("Reihung"))
				{
					rows = dt.Select("PK_FilemanagerForm=" + fk_filemanagerFormKey.ToString(), "Reihung");
				}
				else
				{
					rows = dt.Select("PK_FilemanagerForm=" + fk_filemanagerFormKey.ToString());
				}

				// The blank entry is always first, whether or not the table exists.
				ret.Add(new STEintragWithDocumentReights { PK_ST = 0, Bezeichnung = "---", Upload = true, UploadFileType = true, Visible = true, ShowFileType = true });
				for (int i = 0; i < rows.Length; i++)
				{
					ret.Add(new STEintragWithDocumentReights {
						PK_ST = rows[i]["FK_Syskat"],
						Bezeichnung = rows[i]["Bezeichnung"].ToString(),
						RechtDR = Convert.ToInt32(rows[i]["RechtDR"]),
						ShowFileType = Convert.ToBoolean(rows[i]["ShowFileType"]),
						UploadFileType = Convert.ToBoolean(rows[i]["UploadFileType"]),
						Upload = Convert.ToBoolean(rows[i]["Upload"]),
						Visible = Convert.ToBoolean(rows[i]["Visible"])
					});
				}

			}
			return ret;
		}


		public List<STEintrag> GetHilfsDatenLeer(string tableName)
		{
			return this.GetHilfsDatenLeer(this.Storage.Data.Tables[tableName]);
		}

		/// <summary>
		/// Like GetHilfsDaten but with a leading "---" entry whose key is DBNull, and without code
		/// and order values.
		/// </summary>
		public List<STEintrag> GetHilfsDatenLeer(DataTable dt)
		{
			List<STEintrag> ret = new List<STEintrag>();

			ret.Add(new STEintrag() { PK_ST = DBNull.Value, Bezeichnung = "---" });

			if (dt != null)
			{
				DataRow[] rows = null;
				if ((dt.Columns.Contains("AlphabeticalOrder")) && ((dt.Rows.Count > 0) && Convert.ToBoolean(dt.Rows[0]["AlphabeticalOrder"])))
				{
					rows = dt.Select("", "Bezeichnung");
				}
				else if (dt.Columns.Contains("Reihung"))
				{
					rows = dt.Select("", "Reihung");
				}
				else
				{
					rows = dt.Select("");
				}
				for (int i = 0; i < rows.Length; i++)
				{
					ret.Add(new STEintrag() { PK_ST = rows[i]["PK_ST"], Bezeichnung = rows[i]["Bezeichnung"].ToString() });
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns the FK_STDefault of the form's row, or 0 when the form is not listed.
		/// </summary>
		public int GetDefaultFileType(int filemanagerForm)
		{
			DataRow[] rows = this.Storage.Data.Tables["STFileManagerForm"].Select("PK_ST = " + filemanagerForm.ToString());
			if (rows.Length > 0)
			{
				return this.GetValue<int>(rows[0], "FK_STDefault", 0);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// The blank entry carries a DBNull key; the others take FK_WfSchritt as key and are sorted
		/// by Reihung.
		/// </summary>
		public List<FristBezugsZeitpunkt> GetFristBezugsZeitpunkt()
		{
			List<FristBezugsZeitpunkt> ret = new List<FristBezugsZeitpunkt>();

			DataTable dt = this.Storage.Dt_FristBezugZeitpunktCmb;
			ret.Add(new FristBezugsZeitpunkt(DBNull.Value, "---", string.Empty));
			DataRow[] rows = dt.Select("", "Reihung");
			for (int i = 0; i < rows.Length; i++)
			{
				ret.Add(new FristBezugsZeitpunkt(rows[i]["FK_WfSchritt"], rows[i]["Bezeichnung"].ToString(), rows[i]["Code"].ToString()));
			}
			return ret;
		}

		public List<FMVerantwortlichkeit> GetVerantwortlichkeit()
		{
			List<FMVerantwortlichkeit> ret = new List<FMVerantwortlichkeit>();

			DataTable dt = this.Storage.Dt_Verantwortlichkeit;
			ret.Add(new FMVerantwortlichkeit(DBNull.Value, "---", DBNull.Value, "---"));
			foreach (DataRow dr in dt.Select("", "Verantwortlichkeit"))
			{
				ret.Add(new FMVerantwortlichkeit(dr["PK_Verantwortlichkeit"], dr["Verantwortlichkeit"].ToString(), dr["FK_PersonVerantwortlich"], dr["Name"].ToString()));
			}
			return ret;
		}

		/// <summary>
		/// With no deadline ID (null or Guid.Empty) it lists a blank entry and every KDL row; with
		/// an ID it lists only the rows of the given Kontrolle and no blank. A non-null fk_ID must
		/// hold a Guid for the cast.
		/// </summary>
		public List<KDLZuFristenManagement> GetKDLZuFristenManagement(object fk_Kontrolle, object fk_ID)
		{
			List<KDLZuFristenManagement> ret = new List<KDLZuFristenManagement>();
			DataTable dt = this.Storage.Dt_KDLZuFristenManagement;
			// CompareEx.IsNull is checked first, so the Guid cast only runs on a non-null value.
			if (CompareEx.IsNull(fk_ID) || (Guid)fk_ID == Guid.Empty)
			{
				ret.Add(new KDLZuFristenManagement(DBNull.Value, "---", DBNull.Value, DBNull.Value, DBNull.Value));
				foreach (DataRow dr in dt.Select("", "Bezeichnung"))
				{
					ret.Add(new KDLZuFristenManagement(dr["PK_KDL"], dr["Bezeichnung"].ToString(), dr["FK_KontrollArt"], dr["FK_Kontrolle"], dr["FK_SanktionsStufenModell"]));
				}
			}
			else
			{
				foreach (DataRow dr in dt.Select(string.Format("FK_Kontrolle = '{0}'", fk_Kontrolle), "Bezeichnung"))
				{
					ret.Add(new KDLZuFristenManagement(dr["PK_KDL"], dr["Bezeichnung"].ToString(), dr["FK_KontrollArt"], dr["FK_Kontrolle"], dr["FK_SanktionsStufenModell"]));
				}
			}
			return ret;
		}

		/// <summary>
		/// Fills the given list, or a new one when null. With no KDL it lists a blank entry and all
		/// inspection types by Reihung; with a KDL and a type it lists only that type; with a KDL
		/// and no type the list ends up empty.
		/// </summary>
		public List<FMKontrollArten> GetFMKontrollArten(object fk_KDL, object fk_KontrollArt, List<FMKontrollArten> ret)
		{
			DataTable dt = this.Storage.Dt_FMKontrollArten;
			// Passing in an existing list lets bound controls keep the same list instance.
			if (ret == null)
			{
				ret = new List<FMKontrollArten>();
			}
			else
			{
				ret.Clear();
			}
			// A blank KDL opens the full choice, including the "---" entry.
			if (CompareEx.IsNull(fk_KDL))
			{
				ret.Add(new FMKontrollArten(DBNull.Value, "---"));
				DataRow[] rows = dt.Select("", "Reihung");
				for (int i = 0; i < rows.Length; i++)
				{
					ret.Add(new FMKontrollArten(rows[i]["PK_KontrollArten"], rows[i]["Bezeichnung"].ToString()));
				}
			}
			else if (CompareEx.IsNotNull(fk_KontrollArt))
			{
				// The selected type is the only entry, which fixes the choice to the type the KDL
				// brings.
				DataRow[] rows = dt.Select(string.Format("PK_KontrollArten = '{0}'", fk_KontrollArt), "");
				for (int i = 0; i < rows.Length; i++)
				{
					ret.Add(new FMKontrollArten(rows[i]["PK_KontrollArten"], rows[i]["Bezeichnung"].ToString()));
				}
			}

			return ret;
		}


		public bool HasWorkflowMenu(string key)
		{
			return m_DataStorage.Dt_KonZertWorkFlowMenu.Select("ItemName = '" + key + "'").Length > 0;
		}

		/// <summary>
		/// Lazily yields the menu rows that directly follow the row named keyStart and sit on the
		/// given level, stopping at the first row on another level. Example: A(1), B(2), C(2), D(1)
		/// with start A and level 2 yields B and C.
		/// </summary>
		public IEnumerable<DataRow> WorkflowMenuEbene(string keyStart, int ebene)
		{
			var dt = m_DataStorage.Dt_KonZertWorkFlowMenu;
			var loStart = m_DataStorage.Dt_KonZertWorkFlowMenu.Select("ItemName = '" + keyStart + "'").FirstOrDefault();

			if (loStart != null)
			{
				int liStart = m_DataStorage.Dt_KonZertWorkFlowMenu.Rows.IndexOf(loStart);

				// Table order is the menu order; with duplicate names the first matching row is
				// the start. Nothing runs until the result is enumerated.
				for (int i = liStart + 1; i < dt.Rows.Count; i++)
				{
					if ((int)dt.Rows[i]["Ebene"] != ebene)
						break;

					yield return dt.Rows[i];
				}
			}
		}

		/// <summary>
		/// Adds count multiplier item rows numbered from the number of rows in the view plus one,
		/// optionally deleting the rows in the view first. "#" in the template marks where the
		/// number goes.
		/// </summary>
		public void RecalcMultiplierItems(DataView rows, int count, string template, bool replace)
		{
			if (replace)
				foreach (DataRowView row in rows)
					row.Delete();

			// Counted after any deletion; example: 2 rows in view, count 3 and template "Item #"
			// give "Item 3", "Item 4" and "Item 5".
			int liItem = rows.Count + 1;

			// String.Format reads any braces in the template as format items.
			string fmtTemplate = template.Replace("#", "{0}");

			for (int i = 0; i < count; i++)
			{
				DataRow row = rows.Table.NewRow();

				row["PK_KontrolleChecklisteMultiplierItem"] = GuidEx.NewCombGuid();

				rows.Table.Rows.Add(row);

				row["ItemText"] = String.Format(fmtTemplate, liItem);
				liItem++;
			}
		}

		/// <summary>
		/// Sets the order's risk rating to the rating with the lowest Reihung among those used by
		/// Kontrollen that were inspected, and writes that Reihung as the calculated value. Nothing
		/// happens when the header has no InspectionRiskRating column.
		/// </summary>
		public void RefreshRiskRating()
		{
			DataTable dt = this.m_DataStorage.Dt_HeaderData;
			if (dt.Columns.Contains("InspectionRiskRating"))
			{
				OrderedHashtable ret = new OrderedHashtable();

				List<int> results = new List<int>();

				// Kontrollen flagged as not inspected add no rating.
				foreach (Kontrolle kontrolle in this.Kontrollen)
					if (!kontrolle.NichtKontrolliert)
						results.Add(kontrolle.FK_InspectionRiskRating);

				STInspectionRiskRating rr = null;
				int sum = 0;
				// Ratings come in Reihung order and the loop stops at the first one in use.
				// Example: A(1), B(2), C(3) with Kontrollen on B and C picks B and sum 2; with no
				// match sum stays 0.
				foreach (STInspectionRiskRating r in this.GetInspectionRiskRatings())
				{
					if (results.Contains(r.ID))
					{
						sum += r.Reihung;
						if (rr != null && r.Reihung <= rr.Reihung)
							break;

						rr = r;
						break;
					}

				}

				// The name is written only when it differs from the stored one.
				if (rr != null && dt.Columns.Contains("InspectionRiskRating"))
					if (dt.Rows[0]["InspectionRiskRating"].ToString() != rr.Name)
						dt.Rows[0]["InspectionRiskRating"] = rr.Name;

				// The calculated figure is written even when no rating matched, as 0.
				if (dt.Columns.Contains("InspectionRiskRatingCalculated"))
					dt.Rows[0]["InspectionRiskRatingCalculated"] = sum;
			}
		}

		#endregion

		/// <summary>
		/// First row of the Einstiegsseite table; all entry-page properties below read and write
		/// this single row.
		/// </summary>
		private DataRow Einstiegsrow
		{
			get { return m_DataStorage.Data.Tables["Einstiegsseite"].Rows[0]; }
		}

		/// <summary>
		/// This and the read-only properties that follow each return one entry-row column, passing
		/// GetValue an empty string, 0, Guid.Empty or DateTime.MinValue as fallback.
		/// </summary>
		public string ClientNumber1
		{
			get { return GetValue<string>(this.Einstiegsrow, "ClientNumber1", ""); }
		}

		public string ClientNumber2
		{
			get { return GetValue<string>(this.Einstiegsrow, "ClientNumber2", ""); }
		}

		public string ClientNumberTVD
		{
			get { return GetValue<string>(this.Einstiegsrow, "ClientNumberTVD", ""); }
		}

		public string Customer
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePerson", ""); }
		}

		public string CustomerAdditional
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonZusatz", ""); }
		}

		public string CustomerFirstname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonVorname", ""); }
		}

		public string CustomerLastname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonNachname", ""); }
		}

		public string CustomerAnrede
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAnrede", ""); }
		}

		public string CustomerTitle
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonTitel", ""); }
		}

		public string CustomerEMail
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonEMail", ""); }
		}

		public string CustomerMobile
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonMobil", ""); }
		}

		public string CustomerPhone
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonTelefon", ""); }
		}

		public string CustomerHomepage
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonHomepage", ""); }
		}

		public string CustomerFax
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonFax", ""); }
		}

		public string CustomerStateShort
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonBundeslandKurz", ""); }
		}

		public string CustomerState
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonBundesland", ""); }
		}

		public string ClientIDs
		{
			get { return GetValue<string>(this.Einstiegsrow, "ClientIDs", ""); }
		}

		public string Country
		{
			get { return GetValue<string>(this.Einstiegsrow, "Country", ""); }
		}

		public Guid FK_PersonInspector
		{
			get { return GetValue<Guid>(this.Einstiegsrow, "FK_PersonKontrollor", Guid.Empty); }
		}

		public string InspectorName
		{
			get { return GetValue<string>(this.Einstiegsrow, "Kontrollor", ""); }
		}

		public string InspectorPhone
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollorTelefon", ""); }
		}

		public string InspectorMobile
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollorMobil", ""); }
		}

		public string InspectorMail
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollorEmail", ""); }
		}


		public string InspectorCode
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollorCode", ""); }
		}

		public string InspectorFirstname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollorVorname", ""); }
		}

		public string InspectorLastname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollorNachname", ""); }
		}

		public string InspectorSignature
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollorUnterschrift", ""); }
		}

		public Guid FK_KontrollStelle
		{
			get { return GetValue<Guid>(this.Einstiegsrow, "FK_KontrollStelle", Guid.Empty); }
		}

		public string InspectionBodyName
		{
			get { return GetValue<string>(this.Einstiegsrow, "Kontrollstelle", ""); }
		}

		public string InspectionBodyFirstname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollstelleVorname", ""); }
		}

		public string InspectionBodyLastname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollstelleNachname", ""); }
		}

		public string InspectionBodyAddressStreet
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollstelleAdrStrasse", ""); }
		}

		public string InspectionBodyAddressPostal
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollstelleAdrPlz", ""); }
		}

		public string InspectionBodyAddressCity
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollstelleAdrOrt", ""); }
		}

		public string InspectionBodyAddressCountry
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrollstelleAdrLand", ""); }
		}

		public Guid FK_PersonCertificationOfficer
		{
			get { return GetValue<Guid>(this.Einstiegsrow, "FK_PersonCertificationOfficer", Guid.Empty); }
		}

		public string CertificationOfficer
		{
			get { return GetValue<string>(this.Einstiegsrow, "CertificationOfficer", ""); }
		}

		public string InspectionNumber
		{
			get { return GetValue<string>(this.Einstiegsrow, "InspectionNumber", ""); }
		}

		public string CustomerAddress
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdr", ""); }
		}

		public string CustomerAddressStreet
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrStrasse", ""); }
		}

		public string CustomerAddressStreet2
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrStrasse2", ""); }
		}

		public string CustomerAddressPostal
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrPlz", ""); }
		}

		public string CustomerAddressCity
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrOrt", ""); }
		}

		public string CustomerAddressLand
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrLand", ""); }
		}

		public string CustomerAddressMunicipality
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrGemeinde", ""); }
		}

		public string CustomerAddressDistrict
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrBezirk", ""); }
		}

		public string CustomerAddressName
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrBezeichnung", ""); }
		}

		public int CustomerIDAddressType
		{
			get { return GetValue<int>(this.Einstiegsrow, "KontrolliertePersonAdrFK_Addressart", 0); }
		}

		public string CustomerAddressType
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrAddressart", ""); }
		}

		public int CustomerAddressIDDeliveryType
		{
			get { return GetValue<int>(this.Einstiegsrow, "KontrolliertePersonAdrFK_Zustellservice", 0); }
		}

		public string CustomerAddressDeliveryType
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAdrZustellservice", ""); }
		}

		public string CustomerAnsprechpartnerAnrede
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAnsprechpartnerAnrede", ""); }
		}

		public string CustomerAnsprechpartnerVorname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAnsprechpartnerVorname", ""); }
		}

		public string CustomerAnsprechpartnerNachname
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonAnsprechpartnerNachname", ""); }
		}

		public string Betriebstyp
		{
			get { return GetValue<string>(this.Einstiegsrow, "Betriebstyp", ""); }
		}

		public string GFVorname
		{
			get { return GetValue<string>(this.Einstiegsrow, "GFVorname", ""); }
		}

		public string GFNachname
		{
			get { return GetValue<string>(this.Einstiegsrow, "GFNachname", ""); }
		}

		public string Verkaufsregion
		{
			get { return GetValue<string>(this.Einstiegsrow, "Verkaufsregion", ""); }
		}

		public string Verkaufsgruppe
		{
			get { return GetValue<string>(this.Einstiegsrow, "Verkaufsgruppe", ""); }
		}

		public string Format
		{
			get { return GetValue<string>(this.Einstiegsrow, "Format", ""); }
		}

		public string Saison
		{
			get { return GetValue<string>(this.Einstiegsrow, "Saison", ""); }
		}

		public Guid IDKonzertSammelauftrag
		{
			get { return GetValue<Guid>(this.m_DataStorage.Dt_HeaderData.Rows[0], "PK_KonZertSammelauftrag", Guid.Empty); }
		}

		public Guid IDPerson
		{
			get { return GetValue<Guid>(this.Einstiegsrow, "FK_Person", Guid.Empty); }
		}

		/// <summary>
		/// DateTime.MinValue is the fallback when no inspection date is stored.
		/// </summary>
		public DateTime DatumKontrolle
		{
			get { return GetValue<DateTime>(this.Einstiegsrow, "DatumKontrolle", DateTime.MinValue); }
		}


		/// <summary>
		/// The nullable properties return null for an empty cell rather than a fallback.
		/// </summary>
		public DateTime? AuditFromDate
		{
			get { return GetValueNullable<DateTime>(this.Einstiegsrow, "AuditFromDate"); }
		}

		public DateTime? AuditToDate
		{
			get { return GetValueNullable<DateTime>(this.Einstiegsrow, "AuditToDate"); }
		}		

		public DateTime? PlannedDate
		{
			get { return GetValueNullable<DateTime>(this.Einstiegsrow, "PlanDatum"); }
		}

		/// <summary>
		/// The settable properties write straight into the entry row, so their edits become tracked
		/// changes like any other row edit.
		/// </summary>
		public bool KontrolleAngemeldet
		{
			get { return GetValue<bool>(this.Einstiegsrow, "KontrolleAngemeldet", false); }
			set { SetValue<bool>(this.Einstiegsrow, "KontrolleAngemeldet", value); }
		}

		public bool KontrolleUnmoeglich
		{
			get { return GetValue<bool>(this.Einstiegsrow, "KontrolleUnmoeglich", false); }
			set { SetValue<bool>(this.Einstiegsrow, "KontrolleUnmoeglich", value); }
		}

		public bool KOUnannounced
		{
			get { return GetValue<bool>(this.Einstiegsrow, "KOUnannounced", false); }
			set { SetValue<bool>(this.Einstiegsrow, "KOUnannounced", value); }
		}

		public bool Check1
		{
			get { return GetValue<bool>(this.Einstiegsrow, "Check1", false); }
			set { SetValue<bool>(this.Einstiegsrow, "Check1", value); }
		}
		public bool Check2
		{
			get { return GetValue<bool>(this.Einstiegsrow, "Check2", false); }
			set { SetValue<bool>(this.Einstiegsrow, "Check2", value); }
		}

		public string KontrolleUnmoeglichGrund
		{
			get { return GetValue<string>(this.Einstiegsrow, "KontrolleUnmoeglichGrund", ""); }
			set { SetValue<string>(this.Einstiegsrow, "KontrolleUnmoeglichGrund", value); }
		}
		public decimal KontrollKosten
		{
			get { return GetValue<decimal>(this.Einstiegsrow, "KontrollKosten", 0M); }
			set { SetValue<decimal>(this.Einstiegsrow, "KontrollKosten", value); }
		}

		public string Anmerkungen
		{
			get { return GetValue<string>(this.Einstiegsrow, "Anmerkungen", ""); }
			set { SetValue<string>(this.Einstiegsrow, "Anmerkungen", value); }
		}

		public string Empfehlungen
		{
			get { return GetValue<string>(this.Einstiegsrow, "Empfehlungen", ""); }
			set { SetValue<string>(this.Einstiegsrow, "Empfehlungen", value); }
		}

		public string Frei1
		{
			get { return GetValue<string>(this.Einstiegsrow, "Frei1", ""); }
			set { SetValue<string>(this.Einstiegsrow, "Frei1", value); }
		}
		public decimal Temperatur
		{
			get { return GetValue<decimal>(this.Einstiegsrow, "Temperatur", 0); }
			set { SetValue<decimal>(this.Einstiegsrow, "Temperatur", value); }
		}
		public int Witterung
		{
			get { return GetValue<int>(this.Einstiegsrow, "Witterung", 0); }
			set { SetValue<int>(this.Einstiegsrow, "Witterung", value); }
		}

		/// <summary>
		/// This and Vorbereitung fall back to 1, not 0, when the cell is empty.
		/// </summary>
		public int UeberDok
		{
			get { return GetValue<int>(this.Einstiegsrow, "UeberDok", 1); }
			set { SetValue<int>(this.Einstiegsrow, "UeberDok", value); }
		}

		public int Vorbereitung
		{
			get { return GetValue<int>(this.Einstiegsrow, "Vorbereitung", 1); }
			set { SetValue<int>(this.Einstiegsrow, "Vorbereitung", value); }
		}

		public string CompanyBackground
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "CompanyBackground", "");
			}

			set
			{
				SetValue<string>(this.Einstiegsrow, "CompanyBackground", value);
			}
		}

		public string PositiveDevelopments
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "PositiveDevelopments", "");
			}

			set
			{
				SetValue<string>(this.Einstiegsrow, "PositiveDevelopments", value);
			}
		}

		public DateTime? WSFinishedDate
		{
			get
			{
				return GetValueNullable<DateTime>(this.Einstiegsrow, "WSFinishedDate");
			}
		}

		public string InspectedClientLanguage
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "KontrolliertePersonSprache", "");
			}
		}

		public string SchemeBackground
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "SchemeBackground", "");
			}
		}

		public string InspectionBodyAddressCountryName
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "KontrollstelleAdrLandName", "");
			}
		}

		public string InspectionBodyPhone
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "KontrollstelleTelefon", "");
			}
		}

		public string InspectionBodyEmail
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "KontrollstelleEmail", "");
			}
		}

		public string InspectionBodyWebsite
		{
			get
			{
				return GetValue<string>(this.Einstiegsrow, "KontrollstelleHomepage", "");
			}
		}

		/// <summary>
		/// True only when the AZKontrolle table exists, has a row and its first row has
		/// SpesenAufAuftrag set; it decides whether expenses are summed for the whole order or per
		/// working-time row.
		/// </summary>
		public bool SpesenAufAuftrag
		{
			get
			{
				return Storage.Dt_AZKontrolle != null && Storage.Dt_AZKontrolle.Rows.Count > 0 && (bool)Storage.Dt_AZKontrolle.Rows[0]["SpesenAufAuftrag"];
			}
		}

		public bool UseKontrollZeitZuEinstiegsSeite
		{
			get
			{
				return GetValue<bool>(this.Einstiegsrow, "UseKontrollZeitZuEinstiegsSeite", false);
			}
			set
			{
				SetValue<bool>(this.Einstiegsrow, "UseKontrollZeitZuEinstiegsSeite", value);
			}
		}

		/// <summary>
		/// The setter writes both KontrollDatumVon and DatumKontrolle, so the two stay equal;
		/// AZ_Init and AZ_RefreshKontrolldatum read this value.
		/// </summary>
		public DateTime? KontrolleVon
		{
			get
			{
				return GetValueNullable<DateTime>(this.Einstiegsrow, "KontrollDatumVon");
			}
			set
			{
				// Storing the same value in DatumKontrolle keeps the DatumKontrolle property in
				// step with the start date.
				SetValueNullable<DateTime>(this.Einstiegsrow, "KontrollDatumVon", value);
				SetValueNullable<DateTime>(this.Einstiegsrow, "DatumKontrolle", value);
			}
		}

		public DateTime? KontrolleVonZeit
		{
			get
			{
				return GetValueNullable<DateTime>(this.Einstiegsrow, "KontrolleVonZeit");
			}
			set
			{
				SetValueNullable<DateTime>(this.Einstiegsrow, "KontrolleVonZeit", value);
			}
		}

		public DateTime? KontrolleBis
		{
			get
			{
				return GetValueNullable<DateTime>(this.Einstiegsrow, "KontrollDatumBis");
			}
			set
			{
				SetValueNullable<DateTime>(this.Einstiegsrow, "KontrollDatumBis", value);
			}
		}

		public DateTime? KontrolleBisZeit
		{
			get
			{
				return GetValueNullable<DateTime>(this.Einstiegsrow, "KontrolleBisZeit");
			}
			set
			{
				SetValueNullable<DateTime>(this.Einstiegsrow, "KontrolleBisZeit", value);
			}
		}

		public enum WorkingTimeModeEnum
		{
			ExactWorkingTimeEntryMode,
			DurationEntryMode,
			PlannedDaysMode,
			ChargeableMode,
			// Modes the working-time and expense pages test for.
			Disabled,
			Projektspesen
		}

		/// <summary>
		/// Day whose AZ rows are shown; set by AZ_SetFilter and used for the day totals in
		/// AZ_CalculateGesamt and AZ_CalculateSpesen.
		/// </summary>
		public DateTime CurrentDate { get; private set; }

		/// <summary>
		/// Inspection start date cached by AZ_Init and AZ_RefreshKontrolldatum; date rows equal to
		/// it are flagged IsKoDatum.
		/// </summary>
		public DateTime? AZ_KontrollDatum { get; private set; }
		/// <summary>
		/// From the setting Kontrolle.AZ.VonKontrollDatum (default true); decides whether the
		/// inspection date replaces today as default day.
		/// </summary>
		bool AZ_VonKontrollDatum { get; set; }

		/// <summary>
		/// Person whose AZ, day and expense rows are shown; AZ_Init takes it from the header
		/// FK_KontrollorPerson and AZ_SetFilter replaces it.
		/// </summary>
		public Guid PK_PersonMa { get; private set; }

		/// <summary>
		/// Set by AZ_Init from settings; PlannedDaysMode changes how default days and date rows are
		/// handled.
		/// </summary>
		public WorkingTimeModeEnum WorkingTimeMode { get; set; }

		/// <summary>
		/// Default day for new entries: in PlannedDaysMode the first row of the date view as it is
		/// currently filtered and sorted; otherwise the inspection date when that setting is on;
		/// else today.
		/// </summary>
		public DateTime AZ_GetDatumDefault()
		{
			// In this mode the date view must hold a row, or indexing Rows[0] throws; AZ_Init adds
			// one when the date table is empty.
			if (WorkingTimeMode == WorkingTimeModeEnum.PlannedDaysMode)
			{
				return Convert.ToDateTime(Storage.Dt_AZKontrolleDatum.DefaultView.ToTable().Rows[0]["Datum"]);
			}
			else if (AZ_VonKontrollDatum && this.AZ_KontrollDatum.HasValue)
			{
				return this.AZ_KontrollDatum.Value.Date;
			}
			else
			{
				return DateTime.Now.Date;
			}
		}

		/// <summary>
		/// Adds the condition that excludes rows marked 3 to a row filter, unless the filter
		/// already names __RowStatus (any case). Example: "" gives "__RowStatus &lt;&gt; 3" and
		/// "Datum = x" gives "(Datum = x) and __RowStatus &lt;&gt; 3".
		/// </summary>
		public string GetSafeRowFilter(string filter)
		{
			// Filters built from a view's RowFilter already carry the condition, so it is not
			// added twice.
			if (filter.IndexOf("__RowStatus", StringComparison.InvariantCultureIgnoreCase) >= 0)
			{
				return filter;
			}
			else
			{
				if (string.IsNullOrEmpty(filter))
				{
					return string.Format("{0} <> 3", "__RowStatus");
				}
				else
				{
					return string.Format("({0}) and {1} <> 3", filter, "__RowStatus");
				}
			}
		}

		/// <summary>
		/// CurrentRows also leaves out rows deleted in the DataTable, so only live rows without
		/// mark 3 come back.
		/// </summary>
		public DataRow[] SelectRows(DataTable table, string filter = "", string sort = "")
		{
			return table.Select(this.GetSafeRowFilter(filter), sort, DataViewRowState.CurrentRows);
		}

		/// <summary>
		/// Makes sure the current person (and AZ row, when given) has one expense row per template
		/// expense type, then filters the expense table's DefaultView to those rows and returns it.
		/// Later calls read that view filter.
		/// </summary>
		public DataView AZ_GetOrCreateSpesenTable(Guid PK_AZ)
		{
			string filter = string.Format("FK_Person = '{0}'", PK_PersonMa);
			if (PK_AZ != Guid.Empty)
			{
				filter += string.Format(" and FK_AZ = '{0}'", PK_AZ);
			}
			// Each template type is checked on its own, so a type that already has a row is not
			// duplicated.
			foreach (DataRow dr in this.Storage.Dt_AZKontrolleSpesenTemplate.Rows)
			{
				string f = filter;
				f += string.Format(" and FK_Spesenart = '{0}'", dr["FK_Spesenart"]);
				// The filter adds the expense type to the person and AZ conditions; only live rows
				// count.
				if (SelectRows(Storage.Dt_AZKontrolleSpesen, f).Length == 0)
				{
					DataRow newDr = Storage.Dt_AZKontrolleSpesen.NewRow();
					foreach (DataColumn dc in dr.Table.Columns)
					{
						newDr[dc.ColumnName] = dr[dc.ColumnName];
					}
					newDr["PK_AZZuSpesenart"] = Guid.NewGuid();
					if (PK_AZ != Guid.Empty)
					{
						newDr["FK_AZ"] = PK_AZ;
					}
					// Expenses booked on the order carry the order's PK_Auftrag; otherwise the
					// order key is left empty.
					if (this.SpesenAufAuftrag)
					{
						newDr["FK_Auftrag"] = Storage.Dt_AZKontrolle.Rows[0]["PK_Auftrag"];
					}
					else
					{
						newDr["FK_Auftrag"] = DBNull.Value;
					}

					Storage.Dt_AZKontrolleSpesen.Rows.Add(newDr);
					// Accepting the new row makes it a baseline row, so a template row nobody
					// fills in is not reported as an edit.
					newDr.AcceptChanges();
				}
			}

			// The shared DefaultView filter set here is what AZ_CheckDeleteSpesen and
			// AZ_CalculateSpesen later work from.
			Storage.Dt_AZKontrolleSpesen.DefaultView.RowFilter = this.GetSafeRowFilter(filter);

			return Storage.Dt_AZKontrolleSpesen.DefaultView;
		}


		/// <summary>
		/// Sets up working-time entry for this order. Must run before the other AZ_ methods, since
		/// it sets the mode, the person and the inspection date they read. It also adds the
		/// starting date rows and keeps a snapshot of the expenses for AZ_ResetSpesenToOriginal.
		/// </summary>
		public void AZ_Init()
		{
			var settings = ServiceManager.Current.GetService<ISystemSettingsService>();
			// Setting values other than the three named ones, including a missing setting, fall
			// back to DurationEntryMode; Disabled and Projektspesen are never chosen here.
			switch (settings.GetSetting<string>("AZ.SetWorkingTimeMode", "DurationEntryMode"))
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

			// Direct cast, so the header must hold a person key.
			PK_PersonMa = (Guid)Storage.Dt_HeaderData.Rows[0]["FK_KontrollorPerson"];

			// The setting is read with true as default.
			this.AZ_VonKontrollDatum = settings.GetSetting<bool>("Kontrolle.AZ.VonKontrollDatum", true);

			if (KontrolleVon.HasValue)
			{
				this.AZ_KontrollDatum = KontrolleVon.Value;
			}

			// Outside PlannedDaysMode the inspection date gets its own date row.
			if (AZ_KontrollDatum.HasValue && WorkingTimeMode != WorkingTimeModeEnum.PlannedDaysMode)
			{
				AZ_AddDatumRow(AZ_KontrollDatum.Value);
			}
			// Today is added as well when the inspection date is not the default day or is
			// unknown. Example: setting off with a known inspection date gives rows for that date
			// and today; AZ_AddDatumRow skips today when it already has a row.
			if (!AZ_VonKontrollDatum || !AZ_KontrollDatum.HasValue)
			{
				AZ_AddDatumRow(DateTime.Now);
			}

			// PlannedDaysMode needs at least one date row, because AZ_GetDatumDefault reads the
			// first one.
			if (WorkingTimeMode == WorkingTimeModeEnum.PlannedDaysMode && Storage.Dt_AZKontrolleDatum.Rows.Count == 0)
			{
				AZ_AddDatumRow(DateTime.Now);
			}

			// The snapshot is a full Copy, so later edits to the live table do not reach it.
			if (Storage.Dt_AZKontrolleSpesen != null)
			{
				this.dtSpesenOriginalTemp = Storage.Dt_AZKontrolleSpesen.Copy();
			}
		}

		/// <summary>
		/// Follows a change of the inspection start date. It clears IsKoDatum on every live date
		/// row and deletes rows that are not today and have no time or expense. It then records the
		/// new date and, outside PlannedDaysMode, adds its row. Nothing happens while KontrolleVon
		/// is null or unchanged.
		/// </summary>
		public void AZ_RefreshKontrolldatum()
		{
			if (KontrolleVon.HasValue)
			{
				DateTime newDate = KontrolleVon.Value;
				if (AZ_KontrollDatum != newDate)
				{
					// The rows are selected without a person filter, so date rows of all persons
					// are affected.
					foreach (DataRow dr in SelectRows(Storage.Dt_AZKontrolleDatum))
					{
						if ((bool)dr["IsKoDatum"])
						{
							dr["IsKoDatum"] = false;
						}

						DateTime dt = (DateTime)dr["Datum"];
						// Days holding booked time or expenses are kept even when they are no
						// longer the inspection date; they only lose the flag.
						if (dt.Date != DateTime.Now.Date && Midetec.Core.ConvertEx.ToInt32(dr["ZeitTag"]) == 0 && Midetec.Core.ConvertEx.ToInt32(dr["SpesenTag"]) == 0)
						{
							dr.Delete();
						}
					}
					AZ_KontrollDatum = newDate;
					// AZ_AddDatumRow flags the new row as the inspection date because
					// AZ_KontrollDatum was just updated.
					if (WorkingTimeMode != WorkingTimeModeEnum.PlannedDaysMode)
					{
						AZ_AddDatumRow(AZ_KontrollDatum.Value);
					}
				}
			}
		}

		/// <summary>
		/// Selects the day and person to edit: sets the AZ view to that person and day sorted by
		/// Arbeitspaket and the date view to that person sorted by Datum. When the day has no AZ
		/// rows yet, it copies the AZ template rows into it.
		/// </summary>
		public void AZ_SetFilter(DateTime date, Guid PK_Ma)
		{
			CurrentDate = date;
			PK_PersonMa = PK_Ma;

			// The view filters set here are the base the check and total methods append their
			// conditions to with " and ".
			Storage.Dt_AZKontrolleAZ.DefaultView.RowFilter = this.GetSafeRowFilter(string.Format("  FK_PersonMa='{0}' and Datum='{1}'  ", PK_PersonMa, CurrentDate.Date));
			Storage.Dt_AZKontrolleAZ.DefaultView.Sort = "Arbeitspaket";
			Storage.Dt_AZKontrolleDatum.DefaultView.RowFilter = this.GetSafeRowFilter(string.Format("FK_PersonMa='{0}'", PK_PersonMa));
			Storage.Dt_AZKontrolleDatum.DefaultView.Sort = "Datum";

			// Template columns are copied only where the AZ table has the same column, and each
			// copy gets a new key, the person and the day; these rows remain added rows.
			if (Storage.Dt_AZKontrolleAZ.DefaultView.Count == 0 && Storage.Dt_AZKontrolleAZTemplate.Rows.Count > 0)
			{
				foreach (DataRow dr in Storage.Dt_AZKontrolleAZTemplate.Rows)
				{
					DataRow newDr = Storage.Dt_AZKontrolleAZ.NewRow();
					foreach (DataColumn dc in dr.Table.Columns)
					{
						if (newDr.Table.Columns.Contains(dc.ColumnName))
						{
							newDr[dc.ColumnName] = dr[dc.ColumnName];
						}
					}
					newDr["PK_AZ"] = GuidEx.NewCombGuid();
					newDr["FK_PersonMa"] = PK_Ma;
					newDr["Datum"] = date.Date;
					Storage.Dt_AZKontrolleAZ.Rows.Add(newDr);
				}
			}
		}

		/// <summary>
		/// Adds a date row for the current person unless one already exists for that day, and
		/// returns whether it added one. New rows start with zero time and expenses.
		/// </summary>
		public bool AZ_AddDatumRow(DateTime Datum)
		{
			// The existence check runs on a copy of the date view, so only rows the current view
			// filter shows are considered.
			DataTable dt = Storage.Dt_AZKontrolleDatum.DefaultView.ToTable();
			DataRow[] found = SelectRows(dt, string.Format("Datum = '{0}' and FK_PersonMa = '{1}'", Datum.Date, PK_PersonMa));
			if (found.Length == 0)
			{
				DataRow dr = Storage.Dt_AZKontrolleDatum.NewRow();
				dr["PK_Unique"] = Guid.NewGuid();
				dr["Datum"] = Datum.Date;
				dr["FK_PersonMa"] = PK_PersonMa;
				dr["ZeitTag"] = 0;
				dr["SpesenTag"] = 0;
				// IsKoDatum compares the full DateTime values, so a value carrying a time of day,
				// such as DateTime.Now from AZ_Init, only matches an inspection date with the same
				// time.
				dr["IsKoDatum"] = this.AZ_KontrollDatum.HasValue ? Datum == this.AZ_KontrollDatum.Value : false;
				Storage.Dt_AZKontrolleDatum.Rows.Add(dr);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The date argument is not read: every AZ row visible in the current AZ view, that is the
		/// day chosen by AZ_SetFilter, goes through AZ_DeleteAZ, which deletes it or resets it.
		/// </summary>
		public void AZ_ResetDatum(DateTime date)
		{
			foreach (DataRow dr in Storage.Dt_AZKontrolleAZ.DefaultView.ToTable().Rows)
			{
				this.AZ_DeleteAZ((Guid)dr["PK_AZ"]);
			}
		}

		/// <summary>
		/// Deletes an AZ row when AZ_CheckDeleteAZ allows it and recalculates the time total and,
		/// for per-row expenses, the expense totals. Otherwise the row is kept and only its values
		/// and expenses are reset.
		/// </summary>
		public void AZ_DeleteAZ(Guid PK_AZ)
		{
			// The last row of a package or activity is never removed, only cleared.
			if (AZ_CheckDeleteAZ(PK_AZ))
			{
				Storage.Dt_AZKontrolleAZ.Rows.Find(PK_AZ).Delete();
				AZ_CalculateGesamt();
				if (!SpesenAufAuftrag)
				{
					AZ_CalculateSpesen();
				}
			}
			else
			{
				// Passing true also clears the row's expenses.
				AZ_ResetAZ(PK_AZ, true);
			}
		}

		/// <summary>
		/// Deletes an expense row when AZ_CheckDeleteSpesen allows it, else clears its values; no
		/// totals are recalculated here.
		/// </summary>
		public void AZ_DeleteSpesen(Guid PK_AZZuSpesenart)
		{
			if (AZ_CheckDeleteSpesen(PK_AZZuSpesenart))
			{
				DataRow dr = Storage.Dt_AZKontrolleSpesen.Rows.Find(PK_AZZuSpesenart);
				if (dr != null)
				{
					dr.Delete();
					return;
				}
			}
			else
			{
				AZ_ResetSpesen(PK_AZZuSpesenart);
			}
		}

		/// <summary>
		/// Clears an expense row's amounts and notes and puts rate, share and price back to their
		/// starting values.
		/// </summary>
		public void AZ_ResetSpesen(Guid PK_AZZuSpesenart)
		{
			DataRow dr = Storage.Dt_AZKontrolleSpesen.Rows.Find(PK_AZZuSpesenart);
			if (dr != null)
			{
				dr["Einheiten"] = DBNull.Value;
				dr["EinheitenVer"] = DBNull.Value;
				dr["Gesamt"] = DBNull.Value;
				dr["GesamtVer"] = DBNull.Value;
				dr["TotalCurrency"] = DBNull.Value;
				dr["Total"] = DBNull.Value;
				// Needs a currency whose BuchKurs is 1; without one the indexer on the empty
				// result throws.
				dr["FK_Waehrung"] = this.Storage.Data.Tables["Waehrungen"].Select("BuchKurs = 1")[0]["PK_Waehrung"];
				dr["TransitionRate"] = 1;
				dr["ClusteredAudit"] = 0;
				dr["ClusteredAoNumbers"] = DBNull.Value;
				dr["Percentage"] = 1;
				dr["Anmerkung"] = DBNull.Value;
				// The unit price goes back to the original price kept in PreisProEinheitOrig.
				dr["PreisProEinheit"] = dr["PreisProEinheitOrig"];
				dr["FK_PaymentMethod"] = DBNull.Value;
				dr["FilesExists"] = 0;
			}
		}

		/// <summary>
		/// Keeps the AZ row but empties its time, description and distance and, when asked and
		/// expenses are per row, its expense rows and expense columns; totals are then
		/// recalculated.
		/// </summary>
		public void AZ_ResetAZ(Guid PK_AZ, bool alsoDeleteSpesen)
		{
			DataRow[] found = SelectRows(Storage.Dt_AZKontrolleAZ, string.Concat("PK_AZ = '", PK_AZ, "'"), "");
			if (found.Length != 0)
			{
				DateTime z;
				// Both times are set to midnight of the ZeitVon date, so the row's span becomes
				// zero on its own day.
				z = Convert.ToDateTime(found[0]["ZeitVon"]);
				found[0]["ZeitVon"] = z.Date;
				found[0]["ZeitBis"] = z.Date;
				found[0]["ZeitH"] = DBNull.Value;
				found[0]["ZeitMin"] = DBNull.Value;
				found[0]["ZeitHVer"] = DBNull.Value;
				found[0]["ZeitMinVer"] = DBNull.Value;
				found[0]["Beschreibung"] = DBNull.Value;
				found[0]["Km"] = DBNull.Value;
				// The non-short-circuit & on two bools gives the same result as &&; both sides are
				// evaluated.
				if (!SpesenAufAuftrag & alsoDeleteSpesen)
				{
					// Checked before SpesenKO is cleared below, because AZ_SpesenExists reads that
					// column.
					if (AZ_SpesenExists(PK_AZ) && Storage.Dt_AZKontrolleSpesen != null)
					{
						foreach (DataRow dr in SelectRows(Storage.Dt_AZKontrolleSpesen, string.Concat("FK_AZ = '", PK_AZ, "'")))
						{
							// Only added or modified expense rows are deleted; unchanged rows,
							// such as accepted template rows from AZ_GetOrCreateSpesenTable, stay.
							if (dr.RowState == DataRowState.Modified || dr.RowState == DataRowState.Added)
							{
								dr.Delete();
							}
						}
					}
					found[0]["SpesenKO"] = DBNull.Value;
					found[0]["SpesenZE"] = DBNull.Value;
				}

				this.AZ_CalculateGesamt();
				if (!SpesenAufAuftrag & alsoDeleteSpesen)
				{
					this.AZ_CalculateSpesen();
				}
			}
		}

		/// <summary>
		/// Copies an expense row into a new one placed right after it, with a new key, empty
		/// amounts, notes and payment method, and no files.
		/// </summary>
		public void AZ_CloneSpesen(Guid PK_AZZuSpesenart)
		{
			DataRow[] found = SelectRows(Storage.Dt_AZKontrolleSpesen, string.Format("PK_AZZuSpesenart = '{0}'", PK_AZZuSpesenart));
			if (found.Length != 0)
			{
				DataRow nDr = Storage.Dt_AZKontrolleSpesen.NewRow();
				foreach (DataColumn dc in found[0].Table.Columns)
				{
					object defaultValue;
					switch (dc.ColumnName)
					{
						case "PK_AZZuSpesenart":
							defaultValue = System.Guid.NewGuid();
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
							defaultValue = DBNull.Value;
							break;
						case "FilesExists":
							defaultValue = 0;
							break;
						default:
							defaultValue = found[0][dc.ColumnName];
							break;
					}
					nDr[dc.ColumnName] = defaultValue;
				}
				// InsertAt puts the copy directly after the original in table order, so it shows
				// next to it.
				Storage.Dt_AZKontrolleSpesen.Rows.InsertAt(nDr, Storage.Dt_AZKontrolleSpesen.Rows.IndexOf(found[0]) + 1);
			}
		}


		/// <summary>
		/// Copies an AZ row into a new row at the end of the table, marked new, with both times at
		/// midnight of the original day and time, description, distance and expenses cleared.
		/// </summary>
		public void AZ_CloneAZ(Guid PK_AZ)
		{
			DataRow[] found = SelectRows(Storage.Dt_AZKontrolleAZ, string.Concat("PK_AZ = '", PK_AZ, "'"));
			if (found.Length != 0)
			{
				DataRow nDr = Storage.Dt_AZKontrolleAZ.NewRow();
				foreach (DataColumn dc in nDr.Table.Columns)
				{
					object defaultValue;
					switch (dc.ColumnName)
					{
						case "PK_AZ":
							defaultValue = System.Guid.NewGuid();
							break;
						case "Neu":  //Kennzeichnung neu = true
							defaultValue = true;
							break;
						case "ZeitVon":
						case "ZeitBis":
							defaultValue = Convert.ToDateTime(found[0][dc.ColumnName]).Date;
							break;
						case "ZeitH": //Datum und Zeit
						case "ZeitMin": //Datum und Zeit
						case "ZeitHVer": //Datum und Zeit
						case "ZeitMinVer": //Datum und Zeit 
						case "Beschreibung":	//AP	
						case "Km":	//AP	
						case "SpesenKO":
						case "SpesenZE":
							defaultValue = DBNull.Value;
							break;
						default:
							defaultValue = found[0][dc.ColumnName];
							break;
					}
					nDr[dc.ColumnName] = defaultValue;
				}
				Storage.Dt_AZKontrolleAZ.Rows.Add(nDr);
			}
		}

		/// <summary>
		/// Keeps an AZ row consistent after an edit to one column. Both times are first moved to
		/// the row's Datum. A time edit then recomputes the hours and minutes, an hours or minutes
		/// edit recomputes ZeitBis, and a ZeitMinVer edit carries excess minutes into ZeitHVer.
		/// </summary>
		public void AZ_CheckEingabe(Guid pk_AZ, string column)
		{
			DataRow k = Storage.Dt_AZKontrolleAZ.Rows.Find(pk_AZ);
			if (k == null)
			{
				return;
			}
			DateTime vonDayTime = Midetec.Core.ConvertEx.ValueOrDefault<DateTime>(k["ZeitVon"], DateTime.Today);
			DateTime bisDayTime = Midetec.Core.ConvertEx.ValueOrDefault<DateTime>(k["ZeitBis"], DateTime.Today);
			DateTime datumDayTime = (DateTime)k["Datum"];

			// Only the date part moves; example: ZeitVon at 08:00 on another day becomes 08:00 on
			// the row's day.
			if (vonDayTime.Date != datumDayTime.Date)
			{
				vonDayTime = datumDayTime.Date.Add(vonDayTime.TimeOfDay);
				k["ZeitVon"] = vonDayTime;
			}

			if (bisDayTime.Date != datumDayTime.Date)
			{
				bisDayTime = datumDayTime.Date.Add(bisDayTime.TimeOfDay);
				k["ZeitBis"] = bisDayTime;
			}

			// For time edits the span sets both the duration and its Ver copy; example: 08:15 to
			// 10:45 gives 2 hours and 30 minutes.
			if (column == "ZeitVon" || column == "ZeitBis")
			{
				TimeSpan diff = bisDayTime - vonDayTime;
				// A negative span moves the other end onto the edited one and zeroes all
				// durations; example: ZeitBis set to 07:00 against ZeitVon 08:00 moves ZeitVon to
				// 07:00.
				if (diff.Minutes < 0 || diff.Hours < 0)
				{
					if (column == "ZeitVon")
					{
						k["ZeitBis"] = vonDayTime;
					}
					else
					{
						k["ZeitVon"] = bisDayTime;
					}
					k["ZeitH"] = "0";
					k["ZeitMin"] = "0";
					k["ZeitHVer"] = "0";
					k["ZeitMinVer"] = "0";
				}
				else
				{
					k["ZeitH"] = diff.Hours;
					k["ZeitMin"] = diff.Minutes;
					k["ZeitHVer"] = diff.Hours;
					k["ZeitMinVer"] = diff.Minutes;
				}
			}
			// Text that is not a non-negative whole number resets the value and its Ver copy to 0;
			// TryParse also leaves 0 in the variable.
			if (column == "ZeitH" || column == "ZeitMin")
			{
				uint newHours;
				// The hours cell may hold any value; it is read through its string form.
				if (!uint.TryParse(Convert.ToString(k["ZeitH"]), out newHours))
				{
					k["ZeitH"] = k["ZeitHVer"] = 0;
				}
				uint newMinutes;
				if (!uint.TryParse(Convert.ToString(k["ZeitMin"]), out newMinutes))
				{
					k["ZeitMin"] = k["ZeitMinVer"] = 0;
				}
				// Minutes above 59 are carried into hours only when the minutes column was edited;
				// example: 1 hour and 135 minutes becomes 3 hours and 15 minutes.
				if (column == "ZeitMin" && newMinutes > 59)
				{
					uint moreHours = Convert.ToUInt32(Math.Floor((decimal)newMinutes / 60));
					newHours += moreHours;
					k["ZeitH"] = newHours;
					newMinutes -= moreHours * 60;
					k["ZeitMin"] = newMinutes;
				}
				// Only the edited column's Ver copy is refreshed; after a carry ZeitHVer keeps its
				// earlier value.
				k[column + "Ver"] = k[column];
				// ZeitBis follows the entered duration; example: 3 hours 15 minutes from 08:00
				// gives 11:15.
				k["ZeitBis"] = vonDayTime.AddMinutes(newHours * 60 + newMinutes);
			}
			// Here excess minutes go into ZeitHVer only; example: 75 adds 1 hour and leaves 15
			// minutes. The row's times are not touched.
			if (column == "ZeitMinVer")
			{
				uint minutesVer;
				if (!uint.TryParse(Convert.ToString(k["ZeitMinVer"]), out minutesVer))
				{
					k["ZeitMinVer"] = 0;
					return;
				}
				if (minutesVer > 59)
				{
					uint moreHoursVer = Convert.ToUInt32(Math.Floor((decimal)minutesVer / 60));
					k["ZeitHVer"] = (Convert.ToInt32(k["ZeitHVer"]) + moreHoursVer);
					k["ZeitMinVer"] = (minutesVer - moreHoursVer * 60);
				}

			}
		}

		/// <summary>
		/// Applies the side effect of an edited expense column, then recomputes the row's totals.
		/// Gesamt is units times price, TotalCurrency is Gesamt divided by TransitionRate, and
		/// Total is TotalCurrency times Percentage; GesamtVer is worked out the same way from the
		/// Ver columns.
		/// </summary>
		public void AZ_CheckEingabeSpesen(Guid PK_AZZuSpesenart, string column)
		{
			DataRow k = Storage.Dt_AZKontrolleSpesen.Rows.Find(PK_AZZuSpesenart);
			if (k == null)
			{
				return;
			}
			// Each case keeps a related column in step: units and price copy into their Ver
			// columns, a currency change takes its BuchKurs as rate, and switching off clustering
			// resets the share to 1.
			switch (column)
			{
				case "Einheiten":
					k["EinheitenVer"] = k["Einheiten"];

					break;
				case "EinheitenVer":
					if (IsNull(k["Einheiten"]))
					{
						k["Einheiten"] = 0;
					}

					break;
				case "PreisProEinheit":
					k["PreisProEinheitVer"] = k["PreisProEinheit"];

					break;
				// An empty or unknown currency leaves the rate as it is.
				case "FK_Waehrung":
					string currency = Convert.ToString(k["FK_Waehrung"]);
					if (string.IsNullOrEmpty(currency))
					{
						break;
					}

					DataRow waehrung = Storage.Data.Tables["Waehrungen"].Rows.Find(currency);
					if (waehrung == null)
					{
						break;
					}

					k["TransitionRate"] = waehrung["BuchKurs"];

					break;
				case "ClusteredAudit":
					if (!Convert.ToBoolean(k["ClusteredAudit"]))
					{
						k["ClusteredAoNumbers"] = DBNull.Value;
						k["Percentage"] = 1;
					}

					break;
				// A share outside 0 to 1, or none, is reset to 1.
				case "Percentage":
					if (IsNull(k["Percentage"]) ||
										Convert.ToDecimal(k["Percentage"]) > 1 ||
										Convert.ToDecimal(k["Percentage"]) < 0)
					{
						k["Percentage"] = 1;
					}

					break;
			}

			// Empty cells count as 0 for units and prices and as 1 for rate and share.
			decimal units = Convert.ToDecimal(IsNull(k["Einheiten"], 0).ToString());
			decimal rate = Convert.ToDecimal(IsNull(k["PreisProEinheit"], 0).ToString());
			decimal unitsVer = Convert.ToDecimal(IsNull(k["EinheitenVer"], 0).ToString());
			decimal rateVer = Convert.ToDecimal(IsNull(k["PreisProEinheitVer"], 0).ToString());
			decimal transitionRate = Convert.ToDecimal(IsNull(k["TransitionRate"], 1).ToString());
			decimal percentage = Convert.ToDecimal(IsNull(k["Percentage"], 1).ToString());

			// Totals are computed only when both price and units hold a value; otherwise all three
			// are cleared.
			if (Convert.ToString(k["PreisProEinheit"]) != "" && Convert.ToString(k["Einheiten"]) != "")
			{
				k["Gesamt"] = Convert.ToDecimal(units * rate).ToString("0.00");
				if (transitionRate != 0)
				{
					// Example: 3 units at 12.50 give 37.50; at rate 1.25 that is 30.00, and at
					// share 0.5 the total is 15.00. A rate of 0 gives a currency total of 0.
					k["TotalCurrency"] = Convert.ToDecimal(Convert.ToDecimal(k["Gesamt"])/ transitionRate).ToString("0.00");
				}
				else
				{
					k["TotalCurrency"] = 0;
				}
				// Each step is rounded to two decimals through a "0.00" string before the next one
				// reads it.
				k["Total"] = Convert.ToDecimal(Convert.ToDecimal(k["TotalCurrency"]) * percentage).ToString("0.00");
			}
			else
			{
				k["Gesamt"] = DBNull.Value;
				k["TotalCurrency"] = DBNull.Value;
				k["Total"] = DBNull.Value;
			}

			// The Ver total depends only on the Ver units and price.
			if (Convert.ToString(k["PreisProEinheitVer"]) != "" && Convert.ToString(k["EinheitenVer"]) != "")
			{
				k["GesamtVer"] = Convert.ToDecimal(unitsVer * rateVer).ToString("0.00");
			}
			else
			{
				k["GesamtVer"] = DBNull.Value;
			}
		}

		/// <summary>
		/// Says whether working time on the given date is locked. No date, no lock row or a lock
		/// not active in the workflow mean unlocked. An automatic lock works out a lock boundary
		/// day and a day it takes effect from the current month or the month before; a manual lock
		/// uses SperrDatum.
		/// </summary>
		public bool AZ_GetAZSperreAktiv(DateTime? date)
		{
			// The settings are read from the first AZSperren row only.
			if (!date.HasValue)
			{
				return false;
			}

			if(Storage.Dt_AZSperren.Rows.Count == 0)
			{
				return false;
			}
			
			DataRow dr = Storage.Dt_AZSperren.Rows[0];
			if (!Convert.ToBoolean(dr["SperreInWorkflow"]))
			{
				return false;
			}

			DateTime today;
			DateTime freeDay = DateTime.Now.Date;

			bool azSperreAktiv;
			// The unlocked-month exception compares CurrentDate's month number only, not its year.
			if (Convert.ToBoolean(dr["AutoSperre"]))
			{
				// Month lengths come from the calendar of the current UI culture.
				if (CurrentDate.Month == Convert.ToInt32(dr.FieldI<int>("AufgesperrtMonat", 0)))
				{
					return false;
				}

				Calendar calendar = System.Globalization.CultureInfo.CurrentUICulture.Calendar;
				// In January the previous month is December of the year before.
				int tmpMonth = DateTime.Now.Month - 1;
				int tmpYear = DateTime.Now.Year;
				if (tmpMonth == 0)
				{
					tmpMonth = 12;
					tmpYear = DateTime.Now.Year - 1;
				}

				// The boundary is day AutoSperreTag of the previous or current month, capped at
				// that month's last day; example: day 31 in a 30-day month gives the 30th.
				if (Convert.ToBoolean(dr["AutoSperreTagVormonat"]))
				{
					if (calendar.GetDaysInMonth(tmpYear, tmpMonth) < Convert.ToInt32(dr["AutoSperreTag"].ToString()))
					{
						today = new DateTime(tmpYear, tmpMonth, calendar.GetDaysInMonth(tmpYear, tmpMonth));
					}
					else
					{
						today = new DateTime(tmpYear, tmpMonth, Convert.ToInt32(dr["AutoSperreTag"].ToString()));
					}
				}
				else
				{
					if (calendar.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month) < Convert.ToInt32(dr["AutoSperreTag"].ToString()))
					{
						today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, calendar.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
					}
					else
					{
						today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Convert.ToInt32(dr["AutoSperreTag"].ToString()));
					}
				}

				// The effective day is picked the same way from AutoSperreWirksamTag.
				if (Convert.ToBoolean(dr["AutoSperreWirksamVormonat"]))
				{
					if (calendar.GetDaysInMonth(tmpYear, tmpMonth) < Convert.ToInt32(dr["AutoSperreWirksamTag"].ToString()))
					{
						freeDay = new DateTime(tmpYear, tmpMonth, calendar.GetDaysInMonth(tmpYear, tmpMonth));
					}
					else
					{
						freeDay = new DateTime(tmpYear, tmpMonth, Convert.ToInt32(dr["AutoSperreWirksamTag"].ToString()));
					}
				}
				else
				{
					if (calendar.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month) < Convert.ToInt32(dr["AutoSperreWirksamTag"].ToString()))
					{
						freeDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, calendar.GetDaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
					}
					else
					{
						freeDay = new DateTime(DateTime.Now.Year, DateTime.Now.Month, Convert.ToInt32(dr["AutoSperreWirksamTag"].ToString()));
					}
				}

				// The lock never takes effect before its own boundary day.
				if (freeDay < today)
				{
					freeDay = today;
				}

				DateTime last = DateTime.Now;
				last = last.Date;
				// The first day of the previous month; dates before it are locked whether or not
				// the effective day has come.
				DateTime editableMonth = last.AddMonths(-1);
				editableMonth = new DateTime(editableMonth.Year, editableMonth.Month, 1);
				// Example: boundary on the 25th of last month and effective day on the 5th; on the
				// 3rd, the 20th of last month is still open, while anything before last month is
				// locked.
				azSperreAktiv = (date.Value.Date <= today && (DateTime.Now.Date >= freeDay.Date || date.Value.Date < editableMonth));
			}
			else
			{
				// A manual lock includes SperrDatum itself; the date is compared with its time, so
				// a value after midnight on that day compares later.
				today = Convert.ToDateTime(dr["SperrDatum"].ToString());
				azSperreAktiv = date <= today.Date;
			}

			return azSperreAktiv;
		}

		/// <summary>
		/// Restores the expense rows captured by AZ_Init by clearing the table and merging the copy
		/// back. The snapshot is used once; later calls do nothing until AZ_Init runs again.
		/// </summary>
		public void AZ_ResetSpesenToOriginal()
		{
			if (this.dtSpesenOriginalTemp != null)
			{
				Storage.Dt_AZKontrolleSpesen.Clear();
				
				// Merge brings the rows back with the row states they had when the copy was taken.
				Storage.Dt_AZKontrolleSpesen.Merge(this.dtSpesenOriginalTemp);

				// Dropping the snapshot keeps a second call from restoring the same state again.
				this.dtSpesenOriginalTemp = null;
			}
		}

		/// <summary>
		/// False when expenses are booked on the order or the AZ row is missing; otherwise true
		/// when the row's SpesenKO total is above 0.
		/// </summary>
		public bool AZ_SpesenExists(Guid PK_AZ)
		{
			if (this.SpesenAufAuftrag)
			{
				return false;
			}

			DataRow k = Storage.Dt_AZKontrolleAZ.Rows.Find(PK_AZ);
			if (k == null)
			{
				return false;
			}
			return Convert.ToDecimal(k.FieldI<decimal>(this.AZ_SpesenCol, 0)) > 0;
		}

		/// <summary>
		/// An expense row may be deleted when its type has more than one row under the current
		/// expense view filter, or when the type is not shown by default. Example: a single
		/// default-shown row gives false, so AZ_DeleteSpesen resets it instead.
		/// </summary>
		public bool AZ_CheckDeleteSpesen(Guid PK_AZZuSpesenart)
		{
			DataRow k = Storage.Dt_AZKontrolleSpesen.Rows.Find(PK_AZZuSpesenart);
			if (k == null)
			{
				return false;
			}
			// Starts from the filter AZ_GetOrCreateSpesenTable put on the view; it already names
			// __RowStatus, so SelectRows adds nothing more.
			string filter = Storage.Dt_AZKontrolleSpesen.DefaultView.RowFilter;
			if (filter.Length > 0)
			{
				filter += " And ";
			}
			filter = filter + "FK_Spesenart = '" + k["FK_Spesenart"] + "' ";

			DataRow[] loRows = this.SelectRows(Storage.Dt_AZKontrolleSpesen, filter);

			int liCount = loRows.Length;
			bool isDefaultSpez = false;

			// Whether the type is shown by default is read from the first matching row.
			isDefaultSpez = loRows[0].FieldI<bool>("ShowByDefault", false);
			return liCount > 1 || isDefaultSpez == false;
		}

		/// <summary>
		/// An AZ row may be deleted only when at least two live rows in the current AZ view belong
		/// to the same group. The group is the work package (and, when the column exists, the same
		/// or no activity within it) for rows with packages, else the order activity.
		/// </summary>
		public bool AZ_CheckDeleteAZ(Guid PK_AZ)
		{
			DataRow k = Storage.Dt_AZKontrolleAZ.Rows.Find(PK_AZ);
			if (k == null)
			{
				return false;
			}
			bool containsAPs = Convert.ToBoolean(k["ContainsAPs"]);
			string filter = Storage.Dt_AZKontrolleAZ.DefaultView.RowFilter;
			// The added conditions start with "and", so this relies on the view filter set by
			// AZ_SetFilter.
			if (containsAPs)
			{
				if (Storage.Dt_AZKontrolleAZ.Columns.Contains("FK_ArbeitspaketZuTaetigkeit"))
				{
					filter += string.Format(" and ( (FK_ArbeitspaketZuTaetigkeit = '{0}' OR FK_ArbeitspaketZuTaetigkeit is null) AND FK_Auftragzuarbeitspaket  = '{1}')", k["FK_ArbeitspaketZuTaetigkeit"], k["FK_Auftragzuarbeitspaket"]);
				}
				else
				{
					filter += string.Format(" and FK_Auftragzuarbeitspaket  = '{0}'", k["FK_Auftragzuarbeitspaket"]);
				}
			}
			else
			{
				filter += string.Format(" and FK_AuftragZuTaetigkeit = '{0}'", k["FK_AuftragZuTaetigkeit"]);
			}

			// Fewer than two rows means this is the group's last row, which is kept.
			DataRow[] rows = this.SelectRows(Storage.Dt_AZKontrolleAZ, filter);
			if (rows.Length < 2)
			{
				return false;
			}
			return true;
		}

		public void AZ_CalculateSpesen()
		{
			this.AZ_CalculateSpesen(Guid.Empty);
		}
		/// <summary>
		/// Recomputes expense totals from the visible expense rows. With expenses on the order the
		/// sum goes straight into SpesenGesamt. Otherwise it goes into the given AZ row, then into
		/// the day's SpesenTag, then into SpesenGesamt as the sum of all visible days.
		/// </summary>
		public void AZ_CalculateSpesen(Guid PK_AZ)
		{
			// Totals are summed only over the rows the current expense view shows.
			decimal totalMonthExpenseAmount = 0, totalMonthExpenseAmountVer = 0;
			if (Storage.Dt_AZKontrolleSpesen != null)
			{
				foreach (DataRowView kView in Storage.Dt_AZKontrolleSpesen.DefaultView)
				{
					if (kView.Row.RowState != DataRowState.Deleted && kView.Row.RowState != DataRowState.Detached)
					{
						totalMonthExpenseAmount += Convert.ToDecimal(kView.Row.FieldI<decimal>("Total", 0));
						totalMonthExpenseAmountVer += Convert.ToDecimal(kView.Row.FieldI<decimal>("GesamtVer", 0));
					}
				}
				// When no final totals exist but Ver amounts do, the Ver sum is used.
				if (totalMonthExpenseAmount == 0 && totalMonthExpenseAmountVer != 0)
				{
					totalMonthExpenseAmount = totalMonthExpenseAmountVer;
				};
			}


			// Per-order mode stops here; per-row and per-day columns are not touched.
			if (this.SpesenAufAuftrag)
			{
				Storage.Dt_AZKontrolle.Rows[0]["SpesenGesamt"] = totalMonthExpenseAmount;
				return;
			}
			else
			{
				// Only with a given AZ key is the sum written into that row's SpesenKO; Guid.Empty
				// just refreshes the day and order totals.
				if (PK_AZ != Guid.Empty && Storage.Dt_AZKontrolleSpesen != null)
				{
					Storage.Dt_AZKontrolleAZ.Rows.Find(PK_AZ)[this.AZ_SpesenCol] = totalMonthExpenseAmount;
				}
				decimal totalWorkExpenseAmount = 0;
				// Example: expense totals 20 and 15 give 35 on the AZ row; with another AZ row of
				// 10 the day gets 45, and with another day of 30 the order gets 75.
				foreach (DataRowView kView in Storage.Dt_AZKontrolleAZ.DefaultView)
				{
					if (kView.Row.RowState != DataRowState.Deleted && kView.Row.RowState != DataRowState.Detached)
					{
						totalWorkExpenseAmount += Convert.ToDecimal(kView.Row.FieldI<decimal>(AZ_SpesenCol, 0));
					}

				}
				// The day row is updated only when exactly one row matches the current date under
				// the date view filter.
				DataRow[] found = SelectRows(Storage.Dt_AZKontrolleDatum, Storage.Dt_AZKontrolleDatum.DefaultView.RowFilter + " and Datum = '" + this.CurrentDate.Date + "'");
				if (found.Length == 1)
				{
					found[0]["SpesenTag"] = totalWorkExpenseAmount;
				}

				totalWorkExpenseAmount = 0;
				// Days are summed over the date view, that is, all days of the current person.
				foreach (DataRowView kView in Storage.Dt_AZKontrolleDatum.DefaultView)
				{
					if (kView.Row.RowState != DataRowState.Deleted && kView.Row.RowState != DataRowState.Detached)
					{
						totalWorkExpenseAmount += Convert.ToDecimal(kView.Row.FieldI<decimal>("SpesenTag", 0));
					}
				}
				Storage.Dt_AZKontrolle.Rows[0]["SpesenGesamt"] = totalWorkExpenseAmount;
			}
		}

		/// <summary>
		/// Sums hours and minutes of the visible AZ rows into the current day's ZeitTag as decimal
		/// hours, then totals ZeitTag over all live days of the person into ZeitGesamt.
		/// </summary>
		public void AZ_CalculateGesamt()
		{
			int cHours = 0;
			int cMinutes = 0;
			// Cells that do not parse as integers are skipped.
			foreach (DataRowView kView in Storage.Dt_AZKontrolleAZ.DefaultView)
			{
				DataRow k = kView.Row;
				int newHours;
				if (int.TryParse(Convert.ToString(k["ZeitH"]), out newHours))
				{
					cHours += newHours;
				}
				int addMinutes;
				if (int.TryParse(Convert.ToString(k["ZeitMin"]), out addMinutes))
				{
					cMinutes += addMinutes;
				}
			}

			// Example: 4 hours and 75 minutes become 5 hours and 15 minutes, and ZeitTag is (5 ×
			// 60 + 15) / 60 = 5.25.
			if (cMinutes > 59)
			{
				int minutesTemp = cMinutes % 60;
				cHours += cMinutes / 60;
				cMinutes = minutesTemp;
			}
			else
				if (cMinutes < -59)
				{
					int minutesTemp = cMinutes % 60;
					cHours += cMinutes / 60;
					cMinutes = minutesTemp;
				}
			// The day row is looked up by person and CurrentDate, so AZ_SetFilter must have chosen
			// the day.
			DataRow[] rows = SelectRows(Storage.Dt_AZKontrolleDatum, string.Concat("FK_PersonMA='", PK_PersonMa, "' and Datum='", CurrentDate.Date, "'"));
			if (rows.Length != 0)
			{
				rows[0]["ZeitTag"] = Decimal.Round(Convert.ToDecimal((cHours * 60d + cMinutes) / 60d), 2);
			}

			decimal gesamt = 0;
			// Every live day row of the person adds to the grand total.
			foreach (DataRow kMa in SelectRows(Storage.Dt_AZKontrolleDatum, string.Concat("FK_PersonMA='", PK_PersonMa, "'")))
			{
				gesamt += Convert.ToDecimal(kMa["ZeitTag"]);
			}
			Storage.Dt_AZKontrolle.Rows[0]["ZeitGesamt"] = gesamt;


		}

		/// <summary>
		/// Clears the AZ rows of the day shown in the view, then deletes the person's date row
		/// unless it is the protected day, and returns whether it deleted one. The AZ rows are
		/// cleared even when the date row stays.
		/// </summary>
		public bool AZ_DeleteDatum(DateTime date)
		{
			// AZ_ResetDatum works on the current AZ view, so the view must show the day being
			// deleted.
			this.AZ_ResetDatum(date);
			if (this.AZ_CheckDeleteDatum(date))
			{
				DataRow[] rows = SelectRows(Storage.Dt_AZKontrolleDatum, string.Format("FK_PersonMa = '{0}' and Datum = '{1}'", PK_PersonMa, date.Date));
				if (rows.Length != 0)
				{
					rows[0].Delete();
					return true;
				}
			}
			return false;
		}
		private DataTable dtSpesenOriginalTemp = null;

		/// <summary>
		/// The inspection date, or today when none is cached, cannot be deleted; any other day may
		/// be.
		/// </summary>
		public bool AZ_CheckDeleteDatum(DateTime date)
		{
			if (date.Date != (AZ_KontrollDatum.HasValue ? AZ_KontrollDatum.Value.Date : DateTime.Now.Date))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Column that holds each AZ row's expense total; AZ_SpesenExists and AZ_CalculateSpesen
		/// read it.
		/// </summary>
		public string AZ_SpesenCol
		{
			get { return "SpesenKO"; }
		}

		/// <summary>
		/// Releases the order. Unsaved edits are discarded through RejectChanges before the storage
		/// is disposed, so Save has to run first for them to reach the file.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			this._ChecklistData = null;

			if (this.m_DataStorage != null)
			{
				// RejectChanges runs after base.Dispose and before the storage goes away.
				this.m_DataStorage.Data.RejectChanges();
				this.m_DataStorage.Dispose();
			}
		}
	}
}
