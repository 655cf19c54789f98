/*
 * Loads and saves the vessels of one fishery and their detail rows. GetDatenOverview fills the
 * vessel and detail overview tables and remembers the first vessel key. GetDaten and
 * CreateNewFisheryDetail fill the single-detail table. Update writes the vessel and detail
 * overview tables, UpdateDetail writes the single-detail table, and DeleteRow calls a stored
 * procedure, each inside its own transaction. UniqueIDPerFisheryCheck checks a registration number
 * against the detail overview while leaving out the detail currently loaded.
 */
using System;
using System.Data;

using BusinessLayerBase;
using Midetec.eCLib;
using IDataAccessLayerBase;

using System.Linq;

using ValnoVio.eCInterfaces;

using Midetec.Core.Data;

namespace Midetec.eCLib
{

	public class FisheryVessel : eCDataLib
	{

		public const string DataTableFisheryVessel = "FisheryVessel";

		public const string DataTableFisheryVesselDetailOverview = "FisheryVesselDetailOverview";

		public const string DataTableFisheryVesselDetail = "FisheryVesselDetail";

		public Guid PkFishery;
		public Guid PkFisheryVessel;


		/// <summary>
		/// Reads the key from row 0 of the single-detail table, with Guid.Empty as the fallback, so
		/// it depends on GetDaten or CreateNewFisheryDetail having run.
		/// </summary>
		public Guid PKFisheryVesselDetail
		{
			get { return DtFisheryVesselDetail.FieldWithCheck<Guid>("PK_FisheryVesselDetail", 0,Guid.Empty); }

		}

		public DataTable DtFisheryVessel
		{
			get { return DsDaten.Tables[DataTableFisheryVessel]; }
		}

		public DataTable DtFisheryVesselDetailOverview
		{
			get { return DsDaten.Tables[DataTableFisheryVesselDetailOverview]; }
		}

		public DataTable DtFisheryVesselDetail
		{
			get { return DsDaten.Tables[DataTableFisheryVesselDetail]; }
		}

		public FisheryVessel(Guid pkFishery)
		{
			PkFishery = pkFishery;
		}


		public override void GetMetaDaten()
		{
			DataSet ds = DsMeta = new DataSet();

			ds.Tables.Add(GetHilfsDaten("FisheryVesselNumberType", StDeletedRow.Hide));

			IDataAccessObject dao;

			dao = getDataAccessObject("EinheitFaktorCmb");

			dao.Sprache = Sprache;
			DataTable dt = dao.GetDaten(new string[] { "5" });
			ds.Tables.Add(dt);
		}

		/// <summary>
		/// A null or empty ID passes. Otherwise the overview is loaded when missing or when refresh
		/// is set, and every detail whose key differs from PKFisheryVesselDetail is compared.
		/// Single quotes are doubled for the filter literal. The first check uses ID as given and
		/// the second uses it trimmed, so " AB1 " fails when another detail holds "AB1". Stored
		/// values are compared untrimmed.
		/// </summary>
		public bool UniqueIDPerFisheryCheck(string ID, bool refresh = false)
		{
			//DE: 11662: "Schiffsregistrierung: Gibt es bei einem anderen Schiff den gleichen Wert, so wird die Arterfassung nicht gespeichert.  "
			//ES: 11662 "Custom Start of State: Wenn bei einem anderen Schiff der gleiche Wert vorliegt, dann wird die Speicherung im ES System NICHT angenommen." 

			if (String.IsNullOrEmpty(ID))
			{
				//in diesem Fall ist das nicht relevant
				return true;
			}

			if (DtFisheryVesselDetailOverview == null | refresh)
			{
				addDsTable(DataTableFisheryVesselDetailOverview, new string[] { PkFishery.ToString() });
			}

			if (DtFisheryVesselDetailOverview.Select(String.Format("PK_FisheryVesselDetail <> '{1}' and RegistrationNumber = '{0}'", ID.Replace("'", "''"), PKFisheryVesselDetail)).Length > 0)
				return false;

			if (DtFisheryVesselDetailOverview.Select(String.Format("PK_FisheryVesselDetail <> '{1}' and RegistrationNumber = '{0}'", ID.Trim().Replace("'", "''"), PKFisheryVesselDetail)).Length > 0)
				return false;

			return true;
		}

		public void GetDatenOverview()
		{
			FillDaten(DataTableFisheryVessel, new string[] { PkFishery.ToString() });
			// New vessel rows default to this fishery. The remembered vessel key is that of row 0,
			// or Guid.Empty when there are no rows.
			DtFisheryVessel.Columns["FK_Fishery"].DefaultValue = PkFishery;
			PkFisheryVessel = DtFisheryVessel.FieldWithCheck<Guid>("PK_FisheryVessel", 0, Guid.Empty);

			FillDaten(DataTableFisheryVesselDetailOverview, new string[] { PkFishery.ToString() });
		}


		public void Update()
		{

			IDataAccessObject daFisheryVessel = getDataAccessObject(DataTableFisheryVessel, true);
			IDataAccessObject daFisheryVesselDetail = getDataAccessObject(DataTableFisheryVesselDetail, true);

			BeginnTran();

			try
			{


				// Vessels are written before details, and the details are saved from the overview
				// table, not from the single-detail table.
				daFisheryVessel.Update(DtFisheryVessel);

				daFisheryVesselDetail.Update(DtFisheryVesselDetailOverview);

				CommitTran();

			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}


		}


		public void GetDaten(Guid PK_FisheryVesselDetail, Guid FK_FisheryVessel)
		{
			FillDaten(DataTableFisheryVesselDetail, new string[] { PK_FisheryVesselDetail.ToString() });
			DtFisheryVesselDetail.Columns["FK_FisheryVessel"].DefaultValue = FK_FisheryVessel;
		}

		public Guid CreateNewFisheryDetail(Guid FK_FisheryVessel)
		{
			// Fills with a newly generated key instead of an existing one, then newRow adds a row.
			// The returned key is read from row 0, or is Guid.Empty.
			FillDaten(DataTableFisheryVesselDetail, new string[] { Guid.NewGuid().ToString() });
			DtFisheryVesselDetail.Columns["FK_FisheryVessel"].DefaultValue = FK_FisheryVessel;
			newRow(DtFisheryVesselDetail);
			return DtFisheryVesselDetail.FieldWithCheck<Guid>("PK_FisheryVesselDetail", 0, Guid.Empty);
		}


		public void UpdateDetail()
		{
			IDataAccessObject daFisheryVesselDetail = getDataAccessObject(DataTableFisheryVesselDetail, true);

			BeginnTran();

			try
			{

				daFisheryVesselDetail.Update(DtFisheryVesselDetail);

				CommitTran();

			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}

		}


		public void DeleteRow(Guid PK_FisheryVesselDetail)
		{

			BeginnTran();

			try
			{
				// Deletes through a stored procedure inside a transaction and does not touch the
				// loaded tables, so they still show the row until reloaded.
				ExecuteProcedur("eCert_FisheryVesselDetail@Del", new ProzedurParameter("@PK_FisheryVesselDetail", PK_FisheryVesselDetail));

				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

	}
}
