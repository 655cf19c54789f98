/*
 * Fills DsDaten with the UnassignedTaskListPA table from a parameterised query, or with the result
 * of running a filter instance. It also exposes the control type marked as last inspection as a
 * cached display string. The constructor registers the unassigned task list table in
 * AutoClearDataTables.
 */
namespace Midetec.eCLib.InfoPortal
{
	using System;
	using System.Data;
	using System.Linq;
	using Midetec.Core.Data;
	using Midetec.eCDal;

	public class InfoPortalKalender : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		#region Konstante

		public const string _InfoPortalKalender = "InfoPortalKalender";
		public const string _UnassignedTaskListPA = "UnassignedTaskListPA";

		#endregion

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta { get { return _dsMeta; } set { _dsMeta = value; } }
		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
		}

		private string _lastKzaAuditType;
		private bool _lastKzaAuditTypeLoaded = false;

		public InfoPortalKalender()
			: base()
		{
			AutoClearDataTables = new string[] { _UnassignedTaskListPA };
		}

		#region Properties

		/// <summary>
		/// Queried once per instance. Only a single KontrollArten row with LastInspection true
		/// yields a value, wrapped in parentheses (e.g. KontrollArt A gives "(A)"); none or several
		/// rows give an empty string, which is cached as well.
		/// </summary>
		public string LastKzaAuditType
		{
			get
			{
				if (!_lastKzaAuditTypeLoaded)
				{
					IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("KontrollArten");
					DataRow[] drs = dao.GetDaten().Select("LastInspection = true");
					if (drs.Length == 1)
						_lastKzaAuditType = string.Format($"({Convert.ToString(drs[0]["KontrollArt"])})");
					else
						_lastKzaAuditType = string.Empty;
					_lastKzaAuditTypeLoaded = true;
				}
				return _lastKzaAuditType;
			}
		}
		#endregion

		#region Property for Datatables

		public DataTable DtUnassignedTaskList
		{
			get
			{
				return DsDaten.Tables[_UnassignedTaskListPA];
			}
		}

		void ValnoVio.eCInterfaces.IDataLib.GetDaten(string[] param)
		{
		}


		#endregion Property for Datatables

		/// <summary>
		/// Runs the filter instance, adds the result table to DsDaten and returns the table that
		/// addDsTable hands back.
		/// </summary>
		public DataTable GetDatenTaskListSuchePaSelf(Filters.FilterInstance instance, bool init)
		{
			Filters.FilterData fd = new Filters.FilterData();
			DataTable dt = fd.ExecInstance(instance, init);
			DataTable dtNew = this.addDsTable(dt);
			return dtNew;
		}

		public void GetDatenTaskListPA(Guid pk_Person, DateTime? dateFrom, DateTime? dateTo, Guid fk_KonZertSaison, string filter, bool kontrolle, bool backOffice, bool zertifizierung, bool pool, bool abgeschlossen)
		{
			// Dates are sent as strings from DateTime.ToString, so their format follows the
			// current culture; a missing date and a blank or whitespace filter are sent as null.
			IDataAccessLayerBase.ProzedurParameter[] prp = 
			{
				new IDataAccessLayerBase.ProzedurParameter ("@FK_Person", pk_Person),
				new IDataAccessLayerBase.ProzedurParameter ("@DateFrom", dateFrom?.ToString()),
				new IDataAccessLayerBase.ProzedurParameter ("@DateTo", dateTo?.ToString()),
				new IDataAccessLayerBase.ProzedurParameter ("@FK_KonZertSaison", fk_KonZertSaison),
				new IDataAccessLayerBase.ProzedurParameter ("@Filter", string.IsNullOrWhiteSpace (filter) ? null : filter),
				new IDataAccessLayerBase.ProzedurParameter ("@Kontrolle", kontrolle),
				new IDataAccessLayerBase.ProzedurParameter ("@BackOffice", backOffice),
				new IDataAccessLayerBase.ProzedurParameter ("@Zertifizierung", zertifizierung),
				new IDataAccessLayerBase.ProzedurParameter ("@pool", pool),
				new IDataAccessLayerBase.ProzedurParameter ("@abgeschlossen", abgeschlossen),
			};

			// 1. Daten abholen
			IDataAccessLayerBase.IDataAccessObject daoV = this.getDataAccessObjectPA(_UnassignedTaskListPA);
			// The result is added to DsDaten, where DtUnassignedTaskList reads it.
			DataTable dt = this.addDsTable(daoV.GetDaten(prp));
		}

		#region Update

		public void Update()
		{
			try
			{
				BeginnTran();

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

		#endregion
	}
}
