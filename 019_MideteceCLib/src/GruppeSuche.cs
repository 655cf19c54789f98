/*
 * Loads the group search result and the main-group lookup table into the dataset, and reads and
 * writes a person's system and free group assignments. GetDaten fills its tables through
 * addDsTable and then merges DsMetaDaten into DsDaten. The two GetXGruppenZuPerson methods refill
 * the DsDaten tables that Update later writes back inside one transaction.
 */
using Midetec.ActiveDirectoryAccess;
using Midetec.ActiveDirectoryAccessClient;
using Midetec.Core;
using ValnoVio.eCInterfaces;
using Midetec.ProzedurAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Linq;

namespace Midetec.eCLib
{
	public class GruppeSuche : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so every instance shares one meta dataset; GetMetaDaten replaces it with an
		/// empty one.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return GruppeSuche._dsMeta; }
			set { GruppeSuche._dsMeta = value; }
		}
		public GruppeSuche() : base() { }
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
		}

		void IDataLib.GetDaten(string[] param)
		{
		}
		public void GetDaten(string filterText, int gruppeArt, string fk_Gruppe, Int32 fk_Mandant, bool excludeAutoVergabe, int UserGroup, Personenart personenart, bool ConsiderAdminGroup = true, bool? KontrollRelevant = null, string FK_PersonTarget = null, bool? InspAssignmentRelevant = false)
		{
			// Flags go through as "1"/"0". The nullable filters go through as null when unset, so
			// KontrollRelevant = null differs from false.
			DataTable dtGruppe = base.addDsTable("GruppeSuche", filterText, gruppeArt.ToString(), fk_Gruppe, fk_Mandant.ToString(), excludeAutoVergabe ? "1" : "0", UserGroup.ToString(), ((int)personenart).ToString(), ConsiderAdminGroup ? "1" : "0", KontrollRelevant.HasValue ? KontrollRelevant.Value ? "1" : "0" : null, InspAssignmentRelevant.HasValue ? InspAssignmentRelevant.Value ? "1" : "0" : null, FK_PersonTarget);
			// Rows.Find needs a primary key on the table. The row whose key is 0 is dropped from
			// the search result.
			var findGruppe = dtGruppe.Rows.Find(0);
			if (findGruppe != null)
				dtGruppe.Rows.Remove(findGruppe);

			// Here InspAssignmentRelevant = null is sent as "0", unlike the call above, which
			// sends null.
			dtGruppe = base.addDsTable("PersonSucheHauptGruppen", "hilGruppe", true, false, ((int)personenart).ToString(), InspAssignmentRelevant.GetValueOrDefault() ? "1" : "0");
			var rows = dtGruppe.Select("PK_Gruppe = 0");
			if (rows.Length > 0)
			{
				rows[0]["Gruppe"] = "---";
				// Code must be made writable first, because assigning to a read-only column
				// throws.
				dtGruppe.Columns["Code"].ReadOnly = false;
				rows[0]["Code"] = "-";
			}

			DsDaten.Merge(DsMetaDaten);
		}
		public void Update()
		{
			try
			{
				IDataAccessLayerBase.IDataAccessObject systemGruppeAdapter = getDataAccessObject("SystemGruppe", true);
				IDataAccessLayerBase.IDataAccessObject gruppeZuPersAdapter = getDataAccessObject("PersonZuGruppe", true);

				// Both tables are written in one transaction. If either update fails, the whole
				// transaction is rolled back and the exception is rethrown.
				BeginnTran();

					if (DsDaten.Tables.Contains("SystemGruppe"))
						systemGruppeAdapter.Update(DsDaten.Tables["SystemGruppe"]);

					if (DsDaten.Tables.Contains("PersonZuGruppe"))
						gruppeZuPersAdapter.Update(DsDaten.Tables["PersonZuGruppe"]);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
		public DataTable GetSystemGruppenZuPerson(string PK_Person, bool ignoreDataRoles = false)
		{
			IDataAccessLayerBase.IDataAccessObject adapter = getDataAccessObject("SystemGruppe");
			// Clearing first keeps rows from an earlier person out of the table, since Merge only
			// adds or updates rows.
			if (DsDaten.Tables.Contains("SystemGruppe"))
				DsDaten.Tables["SystemGruppe"].Clear();

			DsDaten.Merge(adapter.GetDaten(PK_Person, ignoreDataRoles.ToBitStr()));

			return DsDaten.Tables["SystemGruppe"];
		}
		public DataTable GetFreieGruppenZuPerson(string PK_Person, bool ignoreDataRoles = false)
		{
			IDataAccessLayerBase.IDataAccessObject adapter = getDataAccessObject("PersonZuGruppe");
			if (DsDaten.Tables.Contains("PersonZuGruppe"))
				DsDaten.Tables["PersonZuGruppe"].Clear();

			DsDaten.Merge(adapter.GetDaten(PK_Person, ignoreDataRoles.ToBitStr()));

			return DsDaten.Tables["PersonZuGruppe"];
		}
	}
}
