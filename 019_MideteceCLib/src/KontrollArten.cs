/*
 * Edits KontrollArten together with their models, model links, workflow-step texts and year
 * numbers in one DsDaten set. GetDaten loads the tables with constraints off, relates
 * KontrollArtenModell to its link table, turns constraints back on and loads the year rows for
 * Guid.Empty. GetDatenWorkflowSchrittText and GetDatenNumberYears fetch rows for one control type
 * only if none are present yet, then filter the table's DefaultView to it. Update saves all five
 * tables in one transaction.
 */
using System;
using System.Xml.Serialization;
using System.Data;
using System.Data.OleDb;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class KontrollArten : eCDataLib, IDataLib
	{
		#region Local Objects

			#region Attributes

			#region Public Attributes
			/// <summary>
			/// Static, so one metadata set is shared by every instance of this class.
			/// </summary>
			private static System.Data.DataSet _dsMeta = null;
			#endregion

			#endregion

			#region Properties
		protected override DataSet _DsMeta
		{
		get{return _dsMeta;}
		set{_dsMeta = value;}
		}
			#endregion

		#endregion
		#region Constructor

		/// <summary>
		/// Standardkonstruktor
		/// </summary>
		public KontrollArten(): base()
		{
		}

		#endregion
		#region public methods

		/// <summary>
		/// Metadaten laden
		/// </summary>
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet lDsMeta = DsMeta;
			// Both lookup tables are added with deleted rows shown; GetMetaDaten runs no other
			// query.
			lDsMeta.Tables.Add(this.GetHilfsDatenLeer("WebWorkflowStatus", StDeletedRow.Show));
			lDsMeta.Tables.Add(this.GetHilfsDatenLeer("NegativerKontrollgrund", StDeletedRow.Show));
		}

		/// <summary>
		/// Methode zum Datenauslesen
		/// </summary>
		/// <param name="param">Parameter falls notwendig</param>
		public void GetDaten(string[] param)
		{
			// ForeignKeyContraint muss ausgeschaltet sein, da die Link-Daten auch
			// an Stellgrösse8 gebunden sind....
			this.DsDaten.EnforceConstraints=false;
			// The rows come from KontrollArtenCheckUsed, but the rest of the class and Update use
			// the name KontrollArten, so the next step renames or copies the table.
			this.RegisterAutoSetPK(this.addDsTable("KontrollArtenCheckUsed"));

			// On the first call the loaded table is simply renamed. On later calls the existing
			// KontrollArten table is emptied and refilled from the fresh load, so the same
			// DataTable object stays in DsDaten.
			if (!this.DsDaten.Tables.Contains("KontrollArten"))
			{
				this.DsDaten.Tables["KontrollArtenCheckUsed"].TableName = "KontrollArten";
			}
			else
			{
				this.DsDaten.Tables["KontrollArten"].Clear();
				this.DsDaten.Tables["KontrollArten"].Merge(this.DsDaten.Tables["KontrollArtenCheckUsed"]);
			}
			// New rows start with UsedInKZA false instead of DBNull.
			this.DsDaten.Tables["KontrollArten"].Columns["UsedInKZA"].DefaultValue=false;

			DataTable dt1 = this.RegisterAutoSetPK(this.addDsTable("KontrollArtenModell", new string[]{"0"}));
			DataTable dt2 = this.addDsTable("KontrollArtenModellZuKontrollArten");
			// Workflow-step texts are loaded here for Guid.Empty only; GetDatenWorkflowSchrittText
			// loads other control types when they are requested.
			DataTable dt4 = this.addDsTable("KontrollartZuWorkflowschrittText", "KontrollartZuWorkflowschrittText", true, true, new string[]{Guid.Empty.ToString()});
			// Added only while dt1 has no child relation, because a repeated GetDaten call would
			// otherwise add a second relation named KontrollArtenModell and throw.
			if (dt1.ChildRelations.Count==0) this.DsDaten.Relations.Add("KontrollArtenModell", dt1.Columns["PK_KontrollArtenModell"], dt2.Columns["FK_KontrollArtenModell"]);
			// Re-enabling constraints checks every loaded row, so a link row whose
			// FK_KontrollArtenModell has no parent throws ConstraintException here.
			this.DsDaten.EnforceConstraints=true;
			// Runs last, so when GetDaten returns, the year table's view shows only rows for
			// Guid.Empty.
			this.GetDatenNumberYears(Guid.Empty);
		}

		/// <summary>
		/// Inputs speichern
		/// </summary>
		public void Update()
		{

			try
			{
				IDataAccessLayerBase.IDataAccessObject lDaoKA    = this.getDataAccessObject("KontrollArten", true);
				IDataAccessLayerBase.IDataAccessObject lDaoKAM   = this.getDataAccessObject("KontrollArtenModell", true);
				IDataAccessLayerBase.IDataAccessObject lDaoKAKA  = this.getDataAccessObject("KontrollArtenModellZuKontrollArten", true);
				IDataAccessLayerBase.IDataAccessObject lDaoKAW   = this.getDataAccessObject("KontrollartZuWorkflowschrittText", true);
				IDataAccessLayerBase.IDataAccessObject lDaoKANY	 = this.getDataAccessObject("KontrollartenZuNumberYears", true);
				
				this.BeginnTran();
				
				// Models and control types are written before the link table whose rows refer to
				// them; text and year rows follow.
				lDaoKAM.Update(this.DsDaten.Tables["KontrollArtenModell"]);
				lDaoKA.Update(this.DsDaten.Tables["KontrollArten"]);
				lDaoKAKA.Update(this.DsDaten.Tables["KontrollArtenModellZuKontrollArten"]);
				lDaoKAW.Update(this.DsDaten.Tables["KontrollartZuWorkflowschrittText"]);
				lDaoKANY.Update(this.DsDaten.Tables["KontrollartenZuNumberYears"]);

				this.CommitTran();
			}
			catch
			{
				this.RollBackTran();
				// The bare throw keeps the original stack trace after the rollback.
				throw;
			}
		}

		/// <summary>
		/// Werte einer Kontrollart aus dem Mapping holen
		/// </summary>
		/// <param name="FK_Kontrollart">Kontrollart</param>
		public void GetDatenWorkflowSchrittText(Guid FK_Kontrollart)
		{
			Guid NEUE_KONTROLLART = FK_Kontrollart;
			// Only the query uses the substitute guid; the Select check and the filter below still
			// use FK_Kontrollart as passed. For Guid.Empty, the existing rows are checked for the
			// empty guid and the load asks for the fixed one.
			if (FK_Kontrollart == Guid.Empty) NEUE_KONTROLLART = new Guid("00000000-0000-0000-0000-000000000001");
			// Tabelle neu aufbauen
			if (!this.DsDaten.Tables.Contains("KontrollartZuWorkflowschrittText") 
				|| this.DsDaten.Tables["KontrollartZuWorkflowschrittText"].Select("FK_Kontrollart = '" + FK_Kontrollart.ToString() + "'").Length == 0) 
				this.addDsTable("KontrollartZuWorkflowschrittText", "KontrollartZuWorkflowschrittText", true, true,new string[]{NEUE_KONTROLLART.ToString()});
			
			// Always sets the filter, whether or not rows were reloaded.
			this.SetDatenWorkflowSchrittText(FK_Kontrollart);
		}

		/// <summary>
		/// Filter der Tabelle Kontrollartenmapping auf Kontrollart setzt
		/// </summary>
		/// <param name="FK_Kontrollart"></param>
		public void SetDatenWorkflowSchrittText(Guid FK_Kontrollart)
		{
			// Filter auf die Kontrollart setzen
			this.DsDaten.Tables["KontrollartZuWorkflowschrittText"].DefaultView.RowFilter = "FK_Kontrollart = '" + FK_Kontrollart.ToString() + "'"; 
		}

		/// <summary>
		/// Werte einer Kontrollart ( eines Jahres Kz1) aus dem Mapping holen
		/// </summary>
		/// <param name="FK_Kontrollart">Kontrollart</param>
		public void GetDatenNumberYears(Guid FK_Kontrollart)
		{
			// Concatenating a Guid gives its hyphenated form, e.g. FK_Kontrollart =
			// '3f2504e0-4f89-11d3-9a0c-0305e82c3301'.
			String filterText = "FK_Kontrollart = '" + FK_Kontrollart + "'";
			// Stays null when the table doesn't exist yet, which, like an empty result, triggers a
			// load for this control type.
			System.Data.DataRow[] foundKontrollArtenYear = null;
			// Tabelle nach Kontrollart durchsuchen
			if (this.DsDaten.Tables.Contains("KontrollartenZuNumberYears")) foundKontrollArtenYear = this.DsDaten.Tables["KontrollartenZuNumberYears"].Select(filterText);

			// wenn nicht gefunden oder leer
			// Tabelle neu aufbauen
			if (foundKontrollArtenYear== null || foundKontrollArtenYear.Length == 0) 
				this.addDsTable("KontrollartenZuNumberYears", "KontrollartenZuNumberYears", true,true,new string[] {FK_Kontrollart.ToString()});
			
			// Filter auf die Kontrollart setzen
			this.DsDaten.Tables["KontrollartenZuNumberYears"].DefaultView.RowFilter = filterText; 
		}
 
		#endregion public methods
	 } 
}
