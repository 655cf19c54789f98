/*
 * Wraps a DataSet of inspection tables and exposes each table through a read-only property that
 * looks it up by a fixed name. The first row of the HeaderData table supplies the current job and
 * person keys, which are cached after the first non-empty read. That row also holds the guideline
 * ordering key, which can be written back. Through IErfGradBerechnValues the class hands tables
 * from the same DataSet to the calculation code, and some score tables are created with a fixed
 * schema the first time they are requested. The owner must assign a delegate that supplies the
 * checklist tree, and Dispose clears that delegate before running base disposal.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.Shared.Checkliste;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;

#endregion

namespace ValnoVio.Shared
{
	/// <summary>
	/// DataTable-Kontroller für das DataSet, das die Konfigurations-Parameter der Kontroll-Modul-App enthält.
	/// Das Hauptformular erstellt jeweils direkt nach dem Laden eine Instanz dieser Klasse. 
	/// Damit wird das DataSet initialisiert, mit Daten aus der DB gefüllt, oder Default-Werte gesetzt, falls aufgrund von DB-Fehlern das Laden aus der DB scheitert.
	/// </summary>
	public class InspectionDataSetStorage : DataSetStorage, IErfGradBerechnValues
	{
		/// <summary>
		/// Parameterless form that leaves the setup of Data to the base class. The table properties
		/// below only return tables once Data holds tables with the expected names.
		/// </summary>
		public InspectionDataSetStorage()
		{

		}


		/// <summary>
		/// Passes an existing DataSet to the base class, which exposes it as Data. Every accessor
		/// and interface method here reads from that same DataSet. Tables created lazily further
		/// down are added to it, so they become visible to any other holder of the DataSet.
		/// </summary>
		public InspectionDataSetStorage( DataSet ds )
			: base( ds )
		{
		}


		#region Tabellennamen

		/// <summary>
		/// Public table names that other code can use to address the same tables. Each has a
		/// matching Dt_ or DT_ property below.
		/// </summary>
		public const string _STAllgemeineBetriebsAngaben = "STAllgemeineBetriebsAngaben";
		public const string _AllgemeineBetriebsAngaben = "AllgemeineBetriebsAngaben";
		public const string _STInspectionRiskRating = "STInspectionRiskRating";
		public const string _CustomFieldSet = "CustomFieldSet";
		public const string _CustomFieldResultSet = "CustomFieldResultSet";
		public const string _PersonCustomFieldGroups = "PersonCustomFieldGroups";
		public const string _KontrolleChecklisteCustomFieldResultSet = "KontrolleChecklisteCustomFieldResultSet";
		public const string _KzaProdukte = "KzaProdukte";
		public const string _KontrolleChecklisteFristCreateOnsite = "KontrolleChecklisteFristCreateOnsite";
		public const string _KontrolleChecklisteMultiplierItem = "KontrolleChecklisteMultiplierItem";
		public const string _KontrolleScoringTargetScore= "KontrolleScoringTargetScore";

		public const string _AZKontrolle = "AZKontrolle";
		public const string _AZKontrolleDatum = "AZKontrolleDatum";
		public const string _AZKontrolleAZ = "AZKontrolleAZ";
		public const string _AZKontrolleAZTemplate = "AZKontrolleAZTemplate";
		public const string _AZKontrolleSpesen = "AZKontrolleSpesen";
		public const string _AZKontrolleSpesenTemplate = "AZKontrolleSpesenTemplate";
		public const string _AZSperren = "AZSperren";

		public const string _IxberaReportGruppen = "IxberaReportGruppen";
		public const string _IxberaReportServices = "IxberaReportServices";
		public const string _STAssignedFacilities = "FacilityZuPersonZuKZA";

		/// <summary>
		/// Private names are used only inside this class. Outside code reaches these tables through
		/// the Dt_ properties, for example _Dokumente through Dt_Documents.
		/// </summary>
		private const string _HeaderData = "HeaderData";
		private const string _WorkflowInstanz = "WorkflowInstanz";
		private const string _WorkflowStatus = "WorkflowStatus";
		private const string _WorkflowAktion = "WorkflowAktion";
		private const string _WorkflowUebergang = "WorkflowUebergang";
		private const string _Einstiegsseite = "Einstiegsseite";
		private const string _KontrollZeitZuEinstiegsSeite = "KontrollZeitZuEinstiegsSeite";
		private const string _AuditplanAuditbegleitungPersonen = "AuditplanAuditbegleitungPersonen";
		private const string _KontrollZeitZuKunde = "KontrollZeitZuKunde";
		private const string _KontrollbegleitungZuEinstiegsseite = "KontrollbegleitungZuEinstiegsseite";
		private const string _AuditbegleitungZuEinstiegsseite = "AuditbegleitungZuEinstiegsseite";
		private const string _AllgemeineAngaben = "AllgemeineAngaben";
		private const string _Client = "Client";
		private const string _Nummern = "Nummern";
		private const string _Nummerart = "Nummerart";
		private const string _Kontrolle = "Kontrolle";
		private const string _KontrolleCheckListeLeitfaden = "KontrolleCheckListeLeitfaden";
		private const string _LeitfadenReihungZuCheckliste = "LeitfadenReihungZuCheckliste";
		private const string _KontrolleLeitfadenReihung = "KontrolleLeitfadenReihung";
		private const string _KontrolleCheckListe = "KontrolleCheckListe";
		private const string _KontrolleChecklisteAbhaengigVon = "KontrolleChecklisteAbhaengigVon";
		private const string _KontrolleCheckListeZuAbweichungMassnahme = "KontrolleCheckListeZuAbweichungMassnahme";
		private const string _KontrolleCheckListeZuAbweichungMassnahmeReihung = "KontrolleCheckListeZuAbweichungMassnahmeReihung";
		private const string _KontrolleChecklisteUeberpruefungsMethode = "KontrolleChecklisteUeberpruefungsMethode";
		private const string _KontrolleChecklisteAntworten = "KontrolleChecklisteAntworten";
		private const string _CheckListeZuKontrollErgebnis = "CheckListeZuKontrollErgebnis";
		private const string _KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod = "KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod";
		private const string _CheckListeZuKontrollErgebnisZuHinweisTexte = "CheckListeZuKontrollErgebnisZuHinweisTexte";
		private const string _CheckListeZuUeberpruefungsMethode = "CheckListeZuUeberpruefungsMethode";
		private const string _CheckListeZuAbweichungZuMassnahmeZuConformationMethod = "CheckListeZuAbweichungZuMassnahmeZuConformationMethod";
		private const string _SanktionsstufenModell = "SanktionsstufenModell";
		private const string _SanktionsStufe = "SanktionsStufe";
		private const string _SanktionUndFristen = "SanktionUndFristen";
		private const string _STKontrollergebnisse = "STKontrollergebnisse";
		private const string _STKontrollbegleitungen = "STKontrollbegleitungen";
		private const string _STConformationMethods = "STConformationMethods";
		private const string _STUeberpruefungsmethoden = "STUeberpruefungsmethoden";
		private const string _STWitterungen = "STWitterungen";
		private const string _STAuditbegleitungen = "STAuditbegleitungen";
		private const string _AlleVerantwortlichkeiten = "AlleVerantwortlichkeiten";
		private const string _Begruendungen = "Begruendungen";
		private const string _Waehrungen = "Waehrungen";
		private const string _KontrolleErgebnisse = "KontrolleErgebnisse";
		private const string _KonZertPrioritaeten = "KonZertPrioritaeten";
		private const string _KontrollErgebnisZuKontrolle = "KontrollErgebnisZuKontrolle";
		private const string _KonZertWorkFlowMenu = "KonZertWorkFlowMenu";
		private const string _WorkflowValidators = "WorkflowValidators";
		private const string _KDLWorkflowValidators = "KDLWorkflowValidators";
		private const string _Kriterienart = "Kriterienart";
		private const string _COOPKontrollbericht = "COOPKontrollbericht";
		private const string _VerarbeitungsproduktZuVerarbeiter = "VerarbeitungsproduktZuVerarbeiter";
		private const string _SanktionUndFristenManagement = "SanktionUndFristenManagement";
		private const string _FristenManagementHist = "FristenManagementHist";
		private const string _STKontrollbegleitung = "STKontrollbegleitung";
		private const string _STZeiteinheiten = "STZeiteinheiten";
		private const string _STFristart = "STFristart";
		private const string _STAbweichungKategorie = "STAbweichungKategorie";
		private const string _STFMInfo1 = "STFMInfo1";
		private const string _STFMInfo2 = "STFMInfo2";
		private const string _STFMInfo3 = "STFMInfo3";
		private const string _FristBezugZeitpunktCmb = "FristBezugZeitpunktCmb";
		private const string _STFristStatus = "STFristStatus";
		private const string _STMassnahmenstatus = "STMassnahmenstatus";
		private const string _FMSanktionsstufenModell = "FMSanktionsstufenModell";
		private const string _FMSanktionsStufe = "FMSanktionsStufe";
		private const string _Verantwortlichkeit = "Verantwortlichkeit";
		private const string _STErfuellungsnachweisStatus = "STErfuellungsnachweisStatus";
		private const string _KDLZuFristenManagement = "KDLZuFristenManagement";
		private const string _FMKontrollArten = "FMKontrollArten";
		private const string _Dokumente = "Dokumente";
		private const string _DocumentGruppe = "DocumentGruppe";

		#endregion

		#region Properties für DataTables

		/// <summary>
		/// Each accessor looks the table up by name on every call and keeps no reference, so a
		/// table replaced in Data is seen at once. A DataTableCollection lookup by a name that is
		/// not present returns null, so a table that was never loaded comes back as null, not as an
		/// exception.
		/// </summary>
		public DataTable Dt_HeaderData => Data.Tables[ _HeaderData ];

		public DataTable Dt_WorkflowInstanz => Data.Tables[ _WorkflowInstanz ];
		public DataTable Dt_WorkflowStatus => Data.Tables[ _WorkflowStatus ];
		public DataTable Dt_WorkflowAktion => Data.Tables[ _WorkflowAktion ];
		public DataTable Dt_WorkflowUebergang => Data.Tables[ _WorkflowUebergang ];
		public DataTable Dt_Einstiegsseite => Data.Tables[ _Einstiegsseite ];
		public DataTable Dt_KontrollZeitZuEinstiegsSeite => Data.Tables[ _KontrollZeitZuEinstiegsSeite ];
		public DataTable Dt_AuditplanAuditbegleitungPersonen => Data.Tables[ _AuditplanAuditbegleitungPersonen ];
		public DataTable Dt_KontrollZeitZuKunde => Data.Tables[ _KontrollZeitZuKunde ];
		public DataTable Dt_AZKontrolle => Data.Tables[ _AZKontrolle ];
		public DataTable Dt_AZKontrolleDatum => Data.Tables[ _AZKontrolleDatum ];
		public DataTable Dt_AZKontrolleAZ => Data.Tables[ _AZKontrolleAZ ];
		public DataTable Dt_AZKontrolleAZTemplate => Data.Tables[ _AZKontrolleAZTemplate ];
		public DataTable Dt_AZKontrolleSpesen => Data.Tables[ _AZKontrolleSpesen ];
		public DataTable Dt_AZKontrolleSpesenTemplate => Data.Tables[ _AZKontrolleSpesenTemplate ];
		public DataTable Dt_AZSperren => Data.Tables[ _AZSperren ];
		public DataTable Dt_KontrollbegleitungZuEinstiegsseite => Data.Tables[ _KontrollbegleitungZuEinstiegsseite ];
		public DataTable Dt_AuditbegleitungZuEinstiegsseite => Data.Tables[ _AuditbegleitungZuEinstiegsseite ];
		public DataTable Dt_AllgemeineAngaben => Data.Tables[ _AllgemeineAngaben ];
		public DataTable Dt_Nummern => Data.Tables[ _Nummern ];
		public DataTable Dt_Nummerart => Data.Tables[ _Nummerart ];
		public DataTable Dt_Client => Data.Tables[ _Client ];
		public DataTable Dt_Kontrolle => Data.Tables[ _Kontrolle ];
		public DataTable Dt_KontrolleCheckListeLeitfaden => Data.Tables[ _KontrolleCheckListeLeitfaden ];
		public DataTable Dt_LeitfadenReihungZuCheckliste => Data.Tables[ _LeitfadenReihungZuCheckliste ];
		public DataTable Dt_KontrolleLeitfadenReihung => Data.Tables[ _KontrolleLeitfadenReihung ];
		public DataTable Dt_KontrolleCheckListe => Data.Tables[ _KontrolleCheckListe ];
		public DataTable Dt_KontrolleChecklisteAbhaengigVon => Data.Tables[ _KontrolleChecklisteAbhaengigVon ];
		public DataTable Dt_KontrolleCheckListeZuAbweichungMassnahme => Data.Tables[ _KontrolleCheckListeZuAbweichungMassnahme ];
		public DataTable Dt_KontrolleCheckListeZuAbweichungMassnahmeReihung => Data.Tables[ _KontrolleCheckListeZuAbweichungMassnahmeReihung ];
		public DataTable Dt_KontrolleChecklisteUeberpruefungsMethode => Data.Tables[ _KontrolleChecklisteUeberpruefungsMethode ];
		public DataTable Dt_CheckListeZuKontrollErgebnis => Data.Tables[ _CheckListeZuKontrollErgebnis ];
		public DataTable Dt_KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod => Data.Tables[ _KontrolleChecklisteZuAbweichungMassnahmeZuConformationMethod ];
		public DataTable Dt_CheckListeZuKontrollErgebnisZuHinweisTexte => Data.Tables[ _CheckListeZuKontrollErgebnisZuHinweisTexte ];
		public DataTable Dt_CheckListeZuUeberpruefungsMethode => Data.Tables[ _CheckListeZuUeberpruefungsMethode ];
		public DataTable Dt_CheckListeZuAbweichungZuMassnahmeZuConformationMethod => Data.Tables[ _CheckListeZuAbweichungZuMassnahmeZuConformationMethod ];
		public DataTable Dt_SanktionsstufenModell => Data.Tables[ _SanktionsstufenModell ];
		public DataTable Dt_SanktionsStufe => Data.Tables[ _SanktionsStufe ];
		public DataTable Dt_SanktionUndFristen => Data.Tables[ _SanktionUndFristen ];
		public DataTable Dt_STKontrollergebnisse => Data.Tables[ _STKontrollergebnisse ];
		public DataTable Dt_STKontrollbegleitungen => Data.Tables[ _STKontrollbegleitungen ];
		public DataTable Dt_STConformationMethods => Data.Tables[ _STConformationMethods ];
		public DataTable Dt_STUeberpruefungsmethoden => Data.Tables[ _STUeberpruefungsmethoden ];
		public DataTable Dt_STWitterungen => Data.Tables[ _STWitterungen ];
		public DataTable Dt_STAuditbegleitungen => Data.Tables[ _STAuditbegleitungen ];
		public DataTable Dt_AlleVerantwortlichkeiten => Data.Tables[ _AlleVerantwortlichkeiten ];
		public DataTable Dt_Begruendungen => Data.Tables[ _Begruendungen ];
		public DataTable Dt_Waehrungen => Data.Tables[ _Waehrungen ];
		public DataTable Dt_KontrolleErgebnisse => Data.Tables[ _KontrolleErgebnisse ];
		public DataTable Dt_KonZertPrioritaeten => Data.Tables[ _KonZertPrioritaeten ];
		public DataTable Dt_KontrollErgebnisZuKontrolle => Data.Tables[ _KontrollErgebnisZuKontrolle ];
		public DataTable Dt_KonZertWorkFlowMenu => Data.Tables[ _KonZertWorkFlowMenu ];
		public DataTable Dt_WorkflowValidators => Data.Tables[ _WorkflowValidators ];
		public DataTable Dt_KDLWorkflowValidators => Data.Tables[ _KDLWorkflowValidators ];
		public DataTable Dt_Kriterienart => Data.Tables[ _Kriterienart ];
		public DataTable Dt_COOPKontrollbericht => Data.Tables[ _COOPKontrollbericht ];
		public DataTable Dt_VerarbeitungsproduktZuVerarbeiter => Data.Tables[ _VerarbeitungsproduktZuVerarbeiter ];
		public DataTable Dt_SanktionUndFristenManagement => Data.Tables[ _SanktionUndFristenManagement ];
		public DataTable Dt_FristenManagementHist => Data.Tables[ _FristenManagementHist ];
		public DataTable Dt_STKontrollbegleitung => Data.Tables[ _STKontrollbegleitung ];
		public DataTable Dt_STZeiteinheiten => Data.Tables[ _STZeiteinheiten ];
		public DataTable Dt_STFristart => Data.Tables[ _STFristart ];
		public DataTable Dt_STAbweichungKategorie => Data.Tables[ _STAbweichungKategorie ];
		public DataTable Dt_STFMInfo1 => Data.Tables[ _STFMInfo1 ];
		public DataTable Dt_STFMInfo2 => Data.Tables[ _STFMInfo2 ];
		public DataTable Dt_STFMInfo3 => Data.Tables[ _STFMInfo3 ];
		public DataTable Dt_FristBezugZeitpunktCmb => Data.Tables[ _FristBezugZeitpunktCmb ];
		public DataTable Dt_STFristStatus => Data.Tables[ _STFristStatus ];
		public DataTable Dt_STMassnahmenstatus => Data.Tables[ _STMassnahmenstatus ];
		public DataTable Dt_FMSanktionsstufenModell => Data.Tables[ _FMSanktionsstufenModell ];
		public DataTable Dt_FMSanktionsStufe => Data.Tables[ _FMSanktionsStufe ];
		public DataTable Dt_Verantwortlichkeit => Data.Tables[ _Verantwortlichkeit ];
		public DataTable Dt_STErfuellungsnachweisStatus => Data.Tables[ _STErfuellungsnachweisStatus ];
		public DataTable Dt_KDLZuFristenManagement => Data.Tables[ _KDLZuFristenManagement ];
		public DataTable Dt_FMKontrollArten => Data.Tables[ _FMKontrollArten ];
		/// <summary>
		/// The property is named Dt_Documents, but it reads the table stored under the value of
		/// _Dokumente.
		/// </summary>
		public DataTable Dt_Documents => Data.Tables[ _Dokumente ];
		public DataTable Dt_DocumentGruppe => Data.Tables[ _DocumentGruppe ];
		public DataTable Dt_STAllgemeineBetriebsAngaben => Data.Tables[ _STAllgemeineBetriebsAngaben ];
		public DataTable Dt_AllgemeineBetriebsAngaben => Data.Tables[ _AllgemeineBetriebsAngaben ];
		public DataTable Dt_STInspectionRiskRating => Data.Tables[ _STInspectionRiskRating ];
		public DataTable Dt_CustomFieldSet => Data.Tables[ _CustomFieldSet ];
		public DataTable Dt_CustomFieldResultSet => Data.Tables[ _CustomFieldResultSet ];
		public DataTable Dt_PersonCustomFieldGroups => Data.Tables[ _PersonCustomFieldGroups ];
		public DataTable Dt_KontrolleChecklisteCustomFieldResultSet => Data.Tables[ _KontrolleChecklisteCustomFieldResultSet ];
		public DataTable Dt_KzaProdukte => Data.Tables[ _KzaProdukte ];
		public DataTable Dt_KontrolleChecklisteFristCreateOnsite => Data.Tables[ _KontrolleChecklisteFristCreateOnsite ];
		/// <summary>
		/// This accessor uses the DT_ prefix, so a search for Dt_ will not find it.
		/// </summary>
		public DataTable DT_KontrolleChecklisteMultiplierItem => Data.Tables[ _KontrolleChecklisteMultiplierItem ];
		public DataTable Dt_IxberaReportGruppen => Data.Tables[ _IxberaReportGruppen ];
		public DataTable Dt_IxberaReportServices => Data.Tables[ _IxberaReportServices ];
		/// <summary>
		/// Reads the table stored under the string in _STAssignedFacilities, so the property name,
		/// the constant name and the table name all differ.
		/// </summary>
		public DataTable Dt_AssignedFacilities => Data.Tables[ _STAssignedFacilities ];
		public DataTable Dt_KontrolleScoringTargetScore => Data.Tables[ _KontrolleScoringTargetScore ];

		#endregion

		/// <summary>
		/// Signature of the callback that produces the checklist navigation tree. This class builds
		/// no tree itself.
		/// </summary>
		public delegate Checkliste.KontrolleNavTreeModel GetChecklisteTreeDelegate();

		/// <summary>
		/// The owner must assign this before GetChecklisteTree is called. Invoking it while it is
		/// null throws a NullReferenceException, and Dispose puts it back into that state.
		/// </summary>
		public InspectionDataSetStorage.GetChecklisteTreeDelegate callGetChecklisteTree = null;
		public Checkliste.KontrolleNavTreeModel GetChecklisteTree()
		{
			// Calls the assigned delegate on every request; nothing is cached here, so each call
			// gets whatever the owner's function returns at that moment.
			return this.callGetChecklisteTree();
		}

		#region check/set Werte in Dataset

		/// <summary>
		/// Cache for PK_KonZertSammelAuftrag. Guid.Empty also means "not yet read", so the getter
		/// keeps retrying the header table for as long as the cache stays empty.
		/// </summary>
		private Guid pk_KonZertSammelauftrag;
		/// <summary>
		/// PK des gerade in Bearbeitung befindlichen KonZertSammelauftrags; GUID.Empty wenn kein Stornieren möglich ist.
		/// </summary>
		public Guid PK_KonZertSammelAuftrag
		{
			get
			{
				// The header row is read only while the cache is empty. Once a non-empty key is
				// stored, later changes to that cell are no longer picked up by this getter.
				if ( pk_KonZertSammelauftrag == Guid.Empty )
				{
					var dtHd = Dt_HeaderData;
					// With no header row the key stays Guid.Empty and the next call tries again.
					// The cast expects a Guid in row 0; a DBNull in that cell makes the unboxing
					// throw InvalidCastException.
					if ( dtHd.Rows.Count > 0 )
					{
						pk_KonZertSammelauftrag = (Guid)dtHd.Rows[ 0 ][ "PK_KonZertSammelauftrag" ];
					}
				}

				return pk_KonZertSammelauftrag;
			}
		}

		/// <summary>
		/// Same lazy caching scheme as pk_KonZertSammelauftrag, but reading column PK_Person from
		/// row 0 of the header table.
		/// </summary>
		private Guid pk_Person;
		/// <summary>
		/// PK des gerade in Bearbeitung befindlichen Mitarbeiters; GUID.Empty wenn kein Stornieren möglich ist.
		/// </summary>
		public Guid PK_Person
		{
			get
			{
				// Example: if the header table is still empty on the first call, the getter
				// returns Guid.Empty. After a row with PK_Person set has been loaded, the next
				// call reads that value and caches it for all later calls.
				if ( pk_Person == Guid.Empty )
				{
					var dtHd = Dt_HeaderData;
					if ( dtHd.Rows.Count > 0 )
					{
						pk_Person = (System.Guid)dtHd.Rows[ 0 ][ "PK_Person" ];
					}
				}

				return pk_Person;
			}
		}

		/// <summary>
		/// Ist null wenn im SammelAuftrag nicht definiert
		/// Enthält nur einen Wert, wird direkt auf den Leitfaden zurueckgewiesen
		/// Enthält mehrere Werte, so ist hier einer von ihnen angegeben bzw gesetzt, falls der Wert bis jetzt noch nicht existierte
		/// </summary>
		/// <returns></returns>
		public Guid? FK_LeitfadenReihung
		{
			get
			{
				DataTable dt = Dt_HeaderData;

				Guid? result = null;
				if ( dt.Rows.Count > 0 )
				{
					// GuidFromValue converts the raw cell. Only a result other than Guid.Empty is
					// reported, so a missing header row and an empty key both come out as null.
					System.Guid fk_LeitfadenReihung = dt.Rows[ 0 ][ "FK_LeitfadenReihung" ].GuidFromValue();
					if ( fk_LeitfadenReihung != Guid.Empty )
					{
						result = fk_LeitfadenReihung;
					}
				}
				return result;
			}
			set
			{
				DataTable dt = Dt_HeaderData;

				// Without a header row the assignment is dropped silently and no row is created.
				if ( dt.Rows.Count > 0 )
				{
					// Null and Guid.Empty are both stored as DBNull, which keeps the value
					// consistent with the getter. For example, setting Guid.Empty and reading the
					// property back gives null.
					if ( value == null || value == Guid.Empty )
					{
						dt.Rows[ 0 ][ "FK_LeitfadenReihung" ] = System.DBNull.Value;
					}
					else
					{
						// value is a Guid? here. Boxing a nullable that holds a value stores the
						// plain Guid in the cell.
						dt.Rows[ 0 ][ "FK_LeitfadenReihung" ] = value;
					}
				}
			}
		}


		/// <summary>
		/// LeitfadenReihung bezueglich der Mangementmeldungen der Checklisten.
		/// </summary>
		public Guid FK_LeitfadenReihungMerge
		{
			get
			{
				DataTable dt = Dt_HeaderData;
				// Unlike FK_LeitfadenReihung, this returns Guid.Empty rather than null when the
				// header row is missing or the cell converts to Guid.Empty. It also has no setter.
				Guid result = Guid.Empty;
				if ( dt.Rows.Count > 0 )
				{
					result = dt.Rows[ 0 ][ "FK_LeitfadenReihungMerge" ].GuidFromValue();

				}
				return result;
			}
		}

		#endregion

		#region interface IErfGradBerechnValues

		/// <summary>
		/// These explicit members can be reached only through an IErfGradBerechnValues reference.
		/// They return the DataTable objects of Data themselves, so rows the calculation changes
		/// land directly in this DataSet.
		/// </summary>
		DataSet IErfGradBerechnValues.DsDaten => Data;

		DataTable IErfGradBerechnValues.GetKontrolle()
		{
			return Data.Tables[ _Kontrolle ];
		}

		DataTable IErfGradBerechnValues.GetKontrolleCheckliste()
		{
			return Data.Tables["KontrolleCheckliste"];
		}

		DataTable IErfGradBerechnValues.GetSanktionsStufe()
		{
			return Data.Tables[ _SanktionsStufe ];
		}

		DataTable IErfGradBerechnValues.GetKontrolleChecklisteErgebnisse()
		{
			return Data.Tables["ChecklisteZuKontrollErgebnis"];
		}

		DataTable IErfGradBerechnValues.GetAbweichungMassnahme(Guid[] pk_KontrolleCheckliste )
		{
			return Data.Tables["KontrolleChecklisteZuAbweichungMassnahme"];
		}

		/// <summary>
		/// Returns null if the table is not present; unlike the KO getters below, it never creates
		/// one.
		/// </summary>
		DataTable IErfGradBerechnValues.GetErfGradGlobalGap()
		{
			// wird aus auf der Serverseite aus der Datenbank geholt.
			return Data.Tables[ "ErfGradGlobalGap" ];
		}

		/// <summary>
		/// Holt s YoE-tabelle für globalGap ko
		/// </summary>
		/// <returns></returns>
		public System.Data.DataTable GetErfGradGlobalGapKo()
		{
			// Returns the table already in Data if there is one. Otherwise it builds the KO schema
			// once, names it and adds it, so later calls and any code reading Data see that same
			// instance and the rows written into it.
			System.Data.DataTable dt = Data.Tables[ "ErfGradGlobalGapKo" ];

			if ( dt == null )
			{
				//ErfGradGlobalGapTable erstellen
				dt = this.createGlobalGapTable( true );
				// The name must be set before Tables.Add, because the collection registers a table
				// under its TableName. An unnamed table would get a generated name, and the lookup
				// above would miss it on the next call, creating a second table.
				dt.TableName = "ErfGradGlobalGapKo";
				dt.AcceptChanges();


				Data.Tables.Add( dt );
			}

			return dt;
		}

		/// <summary>
		/// holt tabelle für GRASP Ko
		/// </summary>
		/// <returns></returns>
		public System.Data.DataTable GetErfGradGRASPKO()
		{
			// Same get-or-create pattern as GetErfGradGlobalGapKo, under the name ErfGradGRASPKo.
			System.Data.DataTable dt = Data.Tables["ErfGradGRASPKo"];

			if (dt == null)
			{
				// Reuses the GlobalGap KO schema, so the key column of this table is named
				// PK_ErfGradGlobalGapKo.
				dt = this.createGlobalGapTable(true);
				dt.TableName = "ErfGradGRASPKo";
				dt.AcceptChanges();


				Data.Tables.Add(dt);
			}

			return dt;
		}

		/// <summary>
		/// Builds the empty score schema. The ko flag only chooses the key column name:
		/// PK_ErfGradGlobalGapKo when true, PK_ErfGradGlobalGap when false. Both callers in this
		/// class pass true.
		/// </summary>
		private System.Data.DataTable createGlobalGapTable( bool ko )
			{
			System.Data.DataTable dt = new System.Data.DataTable();

			// zwischenzeitlich sind section und chapterdynamisch, da kein fester aufbau
			if ( ko )
			{
				dt.AddColumn( "PK_ErfGradGlobalGapKo", typeof( System.Guid ) );
			}
			else
			{
				dt.AddColumn( "PK_ErfGradGlobalGap", typeof( System.Guid ) );
			}

			dt.AddColumn( "FK_Kontrolle", typeof( System.Guid ) );
			dt.AddColumn( "FK_KriterienArt", typeof( int ) );
				dt.AddColumn( "FK_Modul", typeof( System.Guid ) ); //id des kapitels/paragraphen/element/module (eben noch wie immer genau)
			dt.AddColumn( "KontrollPunkte", typeof( int ) );
			dt.AddColumn( "NichtRelevant", typeof( int ) );
			dt.AddColumn( "NichtKontrolliert", typeof( int ) );
			dt.AddColumn( "Anzahl", typeof( int ) );
			dt.AddColumn( "AnzahlErfuellt", typeof( int ) );
			dt.AddColumn( "Prozent", typeof( decimal ) );
			// DateTime.Today is evaluated once, when the column is defined, so every row added
			// later gets the date the table was built, not the date of the insert. For example, a
			// table built before midnight and filled after midnight still stamps the earlier day.
			dt.AddColumn( "TimeStampAnl", typeof( System.DateTime ) ).DefaultValue = DateTime.Today;
			dt.AddColumn( "FK_UserAnl", typeof( System.Guid ) );
			dt.AddColumn( "Del", typeof( bool ) ).DefaultValue = false;

			// New rows start as not deleted and with FK_KontrollergebnisST set to 0 unless the
			// caller sets them. The key and count columns have no DefaultValue and start as
			// DBNull.
			dt.AddColumn("FK_KontrollergebnisST", typeof(int)).DefaultValue = 0;

			dt.AcceptChanges();
			return dt;
		}

		DataTable IErfGradBerechnValues.GetErfGradTNC()
		{
			return Data.Tables[ "ErfGradTNC" ];
		}

		DataTable IErfGradBerechnValues.GetErfGradTNCKo()
		{
			return Data.Tables[ "ErfGradTNCKo" ];
		}

		DataTable IErfGradBerechnValues.GetErfGradBRC()
		{
			return Data.Tables[ "ErfGradBRC" ];
		}

		#region IFS_RATING

		DataTable IErfGradBerechnValues.GetErfGradFoodAliance()
		{
			return Data.Tables["ErfGradFoodAliance"];
		}

		public System.Data.DataTable GetIFS_Rating_KO()
		{

			// Same get-or-create pattern as GetErfGradGlobalGapKo, using the rating schema from
			// createIF_RatingTable.
			System.Data.DataTable dt = Data.Tables[ "IFS_Rating_KO" ];

			if ( dt == null )
			{
				dt = createIF_RatingTable();
				dt.TableName = "IFS_Rating_KO";


				Data.Tables.Add( dt );
			}

			// A freshly built table already has both columns, so these checks only change a table
			// that was already in Data without them. That table gains the missing columns here.
			if ( !dt.Columns.Contains( "Bezeichnung" ) )
			{
				dt.AddColumn<string>( "Bezeichnung", String.Empty );
			}

			if ( !dt.Columns.Contains( "StandardScore" ) )
			{
				dt.AddColumn( "StandardScore", typeof( decimal ) );
			}

			return dt;
		}

		/// <summary>
		/// Same contract as GetIFS_Rating_KO, under the table name Syrivo_Score_KO. It shares the
		/// IFS rating schema, including the PK_IFS_Rating key column name.
		/// </summary>
		public System.Data.DataTable GetSyrivo_Score_KO()
		{

			System.Data.DataTable dt = Data.Tables[ "Syrivo_Score_KO" ];

			if ( dt == null )
			{
				dt = createIF_RatingTable();
				dt.TableName = "Syrivo_Score_KO";


				Data.Tables.Add( dt );
			}

			// Repeats the column completion done in GetIFS_Rating_KO, so both KO tables end up
			// with Bezeichnung and StandardScore whichever way they entered Data.
			if ( !dt.Columns.Contains( "Bezeichnung" ) )
			{
				dt.AddColumn<string>( "Bezeichnung", String.Empty );
			}

			if ( !dt.Columns.Contains( "StandardScore" ) )
			{
				dt.AddColumn( "StandardScore", typeof( decimal ) );
			}

			return dt;
		}

		/// <summary>
		/// Builds the rating schema used by the IFS and Syrivo KO tables. The Result_* columns and
		/// the AISC columns have no default, so they hold DBNull until they are filled.
		/// </summary>
		private System.Data.DataTable createIF_RatingTable()
		{
			System.Data.DataTable dt = new System.Data.DataTable();

			// Key and link columns are typed Guid with no default, so PK_IFS_Rating and the FK_
			// columns of a new row stay DBNull until the code filling the table assigns them.
			dt.AddColumn( "PK_IFS_Rating", typeof( System.Guid ) );
			dt.AddColumn( "FK_IFS_RatingPrev", typeof( System.Guid ) );
			dt.AddColumn<string>( "Bezeichnung", String.Empty );
			dt.AddColumn( "Score", typeof( decimal ) );
			dt.AddColumn( "StandardScore", typeof( decimal ) );
			dt.AddColumn( "FK_Kontrolle", typeof( System.Guid ) );
			dt.AddColumn<int>( "Kontrollmodus", 0 ); // wahrscheinlich nicht wichtig, da nur kontrollliste sinn
			dt.AddColumn<int>( "Sort", 0 );
			dt.AddColumn<int>( "Ebene", 0 );
			dt.AddColumn( "FK_Checkliste", typeof( System.Guid ) );
			dt.AddColumn( "FK_KontrolleCheckliste", typeof( System.Guid ) );
			dt.AddColumn( "FK_Produktkategorie", typeof( System.Guid ) );
			dt.AddColumn( "FK_Verarbeitungsprodukt", typeof( System.Guid ) );
			dt.AddColumn( "FK_KriterienArt", typeof( int ) );
			dt.AddColumn<bool>( "isStore", false ); // wir ein itemstage
			dt.AddColumn<bool>( "isActivity", false );
			dt.AddColumn<bool>( "isDeclination", false );
			dt.AddColumn<bool>( "isStage", false );
			dt.AddColumn( "Result_A", typeof( int ) );
			dt.AddColumn( "Result_B", typeof( int ) );
			dt.AddColumn( "Result_C", typeof( int ) );
			dt.AddColumn( "Result_D", typeof( int ) );
			dt.AddColumn( "Result_E", typeof( int ) );
			dt.AddColumn( "Result_NE", typeof( int ) );
			dt.AddColumn( "Result_NA", typeof( int ) );
			dt.AddColumn( "KO", typeof( int ) ); // Ergänzung für AISC
			dt.AddColumn( "KO_Unique", typeof( int ) ); // Ergänzung für AISC
			dt.AddColumn( "Alert", typeof(int)); // Ergänzung für AISC
			dt.AddColumn("Alert_Unique", typeof(int)); // Ergänzung für AISC
			dt.AddColumn("DirtySurface", typeof(int)); // Ergänzung für AISC
			dt.AddColumn("SumDirtySurface", typeof(decimal)); // Ergänzung für AISC
			dt.AddColumn("PastUsedBy", typeof(int)); // Ergänzung für AISC
			dt.AddColumn("SumPastUsedBy", typeof(decimal)); // Ergänzung für AISC
			dt.AddColumn("PastBestBefore", typeof(int)); // Ergänzung für AISC
			dt.AddColumn("SumPastBestBefore", typeof(decimal)); // Ergänzung für AISC
			dt.AddColumn("TotalPoints", typeof(int)); // Ergänzung für AISC
			dt.AddColumn("Penalty", typeof(int)); // Ergänzung für AISC
			dt.AddColumn("TotalCount", typeof(int)); // Ergänzung für AISC
			dt.AddColumn<bool>( "Del", true );
			// DateTime.Now is read once while the schema is built, so this argument is one fixed
			// moment shared by the whole table, not a per-row insert time.
			dt.AddColumn<DateTime>( "TimeStamp", DateTime.Now ); // needs to be inserted at db after save


			dt.AcceptChanges();
			return dt;
		}

		/// <summary>
		/// Unlike the KO getters, the ZE tables are only looked up and never created, so this and
		/// GetSyrivo_Score_ZE return null when the DataSet lacks them.
		/// </summary>
		DataTable IErfGradBerechnValues.GetIFS_Rating_ZE()
		{
			return Data.Tables["IFS_Rating_ZE"];
		}

		DataTable IErfGradBerechnValues.GetSyrivo_Score_ZE()
		{
			return Data.Tables["Syrivo_Score_ZE"];
		}
		#endregion

		DataTable IErfGradBerechnValues.GetKriterienArt( Guid fk_Leitfaden )
		{
			return Data.Tables[ InspectionDataSetStorage._Kriterienart ];
		}

		DataTable IErfGradBerechnValues.GetKonZertErgebnisseJeKDL(Guid fk_KDL)
		{
			return Data.Tables["KonZertErgebnisseZuKDL"];
		}

		DataTable IErfGradBerechnValues.GetKontrollErgebnisZuKontrolle()
		{
			return Data.Tables[ _KontrollErgebnisZuKontrolle ];
		}

		DataTable IErfGradBerechnValues.GetKonZertPrioritaeten()
		{
			return Data.Tables[ _KonZertPrioritaeten ];
		}

		/// <summary>
		/// Starts as the default value of ErfGradCalcModus. It is only stored here; no method in
		/// this class reads or sets it.
		/// </summary>
		public ErfGradCalcModus Modus { get; set; }
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Clears the delegate first and then runs base disposal. After Dispose, GetChecklisteTree
		/// fails because callGetChecklisteTree is null again.
		/// </summary>
		public override void Dispose()
		{
			// lambda funktion loseelösen (dass garbage collection des aufrufers funktioniert). 
			// da downcast nicht funktioniert, auch bei virtuellem funktionsaufruf, kann nur hier loseelëst werden.
			this.callGetChecklisteTree = null;

			// base disposed auch
			base.Dispose();
		}

		#endregion
	}
}
