/*
 * Loads and saves project records. The constructor builds the metadata right away: project states,
 * all cost units and all persons. It then assigns that metadata to DsMetaDaten, so each new
 * instance runs those lookup queries. GetDaten reads projects using the instance's language and
 * user, and Update writes back the first table in DsDaten.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class Projekt : eCDataLib, IDataLib
	{
		#region Eigenschaften

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion
		#region Konstruktor

		public Projekt()
			: base()
		{
			// A failure in any of the three lookup queries propagates out of the constructor.
			GetMetaDaten();
			DsMetaDaten = DsMeta;
		}
		#endregion
		#region IDataLib Mitglieder

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
				ds.Tables.Add(GetHilfsDaten("ProjektStatus", eCDataLib.StDeletedRow.Show));
				ds.Tables.Add(GetAlleKostentraeger("AlleKostentraeger", false));
				ds.Tables.Add(GetPersonenDaten());
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Fetches all persons with an empty parameter array. It renames the table to
		/// "hilAllePersonen" so the table has a fixed name inside DsMeta.
		/// </summary>
		private DataTable GetPersonenDaten()
		{
			DataTable tbl = new DataTable();
			try
			{
				IDataAccessObject doPersonen = getDataAccessObject("Get_AllePersonen");
				doPersonen.Sprache = this.Sprache;
				doPersonen.User = this.User;
				tbl = doPersonen.GetDaten(new string[] { });
				tbl.TableName = "hilAllePersonen";
			}
			catch (Exception ex)
			{
				throw ex;
			}
			return tbl;
		}

		public void GetDaten(string[] param)
		{
			// Project rows are staged in a local DataSet, then merged into DsDaten after it is
			// cleared; the lookup tables stay in DsMeta.
			DataSet ds = new DataSet();
			try
			{
				IDataAccessObject doProjekt = getDataAccessObject("Projekt");
				doProjekt.Sprache = this.Sprache;
				doProjekt.User = this.User;
				ds.Tables.Add(doProjekt.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(ds);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			try
			{
				IDataAccessObject doMTChanging = getDataAccessObject("Projekt", true);
				BeginnTran();
				// Index 0 is the project table that GetDaten merged in, provided DsDaten held no
				// other table before it.
				doMTChanging.Update(DsDaten.Tables[0]);
				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

		#endregion
	}
}
