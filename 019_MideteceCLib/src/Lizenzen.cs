/*
 * Reads licence rows and online-user rows through named data access objects, writes licence
 * changes back in a transaction, and records, checks and deletes session pings through stored
 * procedures. GetDaten replaces DsDaten with both tables, GetLizenzDatenZuModul merges one
 * module's licence rows into it when they are missing, and Update then writes the Lizenz table.
 * The ping and cleanup methods call procedures directly and leave DsDaten unchanged.
 */
using System;
using System.Data;

namespace Midetec.eCLib
{
	public class Lizenzen : eCDataLib, ValnoVio.eCInterfaces.IDataLib
	{
		/// <summary>
		/// Static, so every instance of this class reads and writes the same meta DataSet through
		/// _DsMeta.
		/// </summary>
		private static DataSet _dsMeta;

		/// <summary>
		/// Meta Dataset
		/// </summary>
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}

		public Lizenzen()
		{
		}


		override public void GetMetaDaten()
		{
			this.DsMeta = new DataSet();
		}

		public void GetDaten(string[] param)
		{
			// Tables are gathered in a new DataSet and only assigned to DsDaten once both loads
			// succeed, so a failing load leaves the previous DsDaten in place.
			DataSet dsDaten = new DataSet();
			try
			{
				IDataAccessLayerBase.IDataAccessObject datengbtLizenz = getDataAccessObject("Lizenz");
				IDataAccessLayerBase.IDataAccessObject datengbtUserOnline = getDataAccessObject("UserOnline");

				dsDaten.Tables.Add(datengbtLizenz.GetDaten(param));
				dsDaten.Tables.Add(datengbtUserOnline.GetDaten(param));
				this.DsDaten = dsDaten;
			}
			catch ( Exception ex ) 
			{
				throw ex;
			}
		}

		public void GetLizenzDatenZuModul(string FK_Modul)
		{
			// Loads only when no Lizenz table exists yet or it has no row whose FK_Module equals
			// the given key. For example, calling twice with the same module reaches the database
			// once, as long as the first call returned a row. The new rows are merged, so rows of
			// other modules stay.
			if (!this.DsDaten.Tables.Contains("Lizenz") || this.DsDaten.Tables["Lizenz"].Select("FK_Module = '" + FK_Modul +"'").Length == 0)
				this.DsDaten.Merge(this.addDsTable("Lizenz","Lizenz",true,true,new string[] {FK_Modul}));
		}

		public void Update()
		{
			// The data access object is obtained before the transaction starts; any failure inside
			// rolls back and rethrows.
			IDataAccessLayerBase.IDataAccessObject dai = getDataAccessObject("Lizenz", true);
			try 
			{
				BeginnTran();

				// Update
				dai.Update(DsDaten.Tables["Lizenz"]);

				CommitTran();
			} 
			catch ( Exception ex ) 
			{
				RollBackTran();
				throw ex;
			}
		}
        public void CleanUserOnline()
		{
			// Runs the cleanup procedure with no parameters and reads no result.
			this.ExecuteProcedurNonQuery("eCert_UserOnline@Clean");
		}
		public void SendPing(Guid SessionGuid,bool WebUser)
		{
			// Besides the session key and WebUser flag, the ping carries the current user, the
			// local time, and the static user's admin flag and computer details.
			IDataAccessLayerBase.ProzedurParameterCollection param = new IDataAccessLayerBase.ProzedurParameterCollection();
			param.Add("FK_Person",this.User);
			param.Add("FK_SessionGuid",SessionGuid);
			param.Add("Ping",System.DateTime.Now);
			param.Add("WebUser",WebUser);
			param.Add("SysAdminUser",Midetec.eCLib.User.IsSystemAdmin);
			param.Add("ComputerName",Midetec.eCLib.User.ComputerInfo.ComputerName);
			param.Add("ComputerIP",Midetec.eCLib.User.ComputerInfo.ComputerIP);
			param.Add("ComputerDomain",Midetec.eCLib.User.ComputerInfo.ComputerDomain);
			param.Add("ComputerUser",Midetec.eCLib.User.ComputerInfo.ComputerUser);
			param.Add("eCertVersion",Midetec.eCLib.User.ComputerInfo.eCertVersion);

			try
			{
				this.ExecuteProcedurNonQuery("eCert_UserOnlinePing@Send",param);
			} 
			catch (System.Data.SqlClient.SqlException ex)
			{
				// An SqlException with this ErrorCode is swallowed and the ping is skipped
				// silently. Other SqlExceptions are rethrown, and non-SQL exceptions pass through
				// uncaught.
				if (ex.ErrorCode != -2146232060) throw ex;
			}


		}
		public bool CheckExistsPing(Guid SessionGuid)
		{
			IDataAccessLayerBase.ProzedurParameterCollection param = new IDataAccessLayerBase.ProzedurParameterCollection();
			param.Add("FK_SessionGuid",SessionGuid);

			try
			{
				// The scalar result is unboxed straight to bool, so a result that is not a boolean
				// throws here.
				return (bool)this.ExecuteProcedurScalar("eCert_UserOnlinePing@Check",param);
			} 
			catch (System.Data.SqlClient.SqlException ex)
			{
				// For this ErrorCode the check answers true, so the caller treats the session as
				// still present.
				if (ex.ErrorCode != -2146232060) throw ex;
				else return true;				
			}

		}
		public void DeletePing(Guid SessionGuid)
		{
			IDataAccessLayerBase.ProzedurParameterCollection param = new IDataAccessLayerBase.ProzedurParameterCollection();
			param.Add("FK_SessionGuid",SessionGuid);

			try
			{
				this.ExecuteProcedurNonQuery("eCert_UserOnlinePing@Del",param);
			} 
			catch (System.Data.SqlClient.SqlException ex)
			{
				// As in SendPing, only this ErrorCode is ignored; every other SqlException is
				// rethrown.
				if (ex.ErrorCode != -2146232060) throw ex;
			}

		}
		public void UserOnlineSuche(string[] param)
		{
			IDataAccessLayerBase.IDataAccessObject datengbtUserOnline = getDataAccessObject("UserOnlineSuche");
			DataTable _dt = datengbtUserOnline.GetDaten(param); 
			// Existing rows are cleared first, so the merge replaces earlier search results
			// instead of adding to them; the table's schema is kept.
			if (this.DsDaten.Tables.Contains("UserOnlineSuche")) this.DsDaten.Tables["UserOnlineSuche"].Clear();
			this.DsDaten.Merge(_dt);
		}


	}
}
