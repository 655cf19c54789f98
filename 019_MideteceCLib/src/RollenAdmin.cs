/*
 * Administers roles and the users assigned to them. GetDaten loads all roles, ignoring its
 * parameter, and then the user links for the empty key. GetPersonZuRolle fetches one role's links
 * on demand and filters the default view to that role, and Update writes both tables in one
 * transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class RollenAdmin : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta 
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}	
		
		public RollenAdmin()
		{
		}

		public override void GetMetaDaten()
		{
			DataSet       ds;

			try
			{
				DsMeta = new DataSet();
				ds = DsMeta;
			}
			catch (Exception err)
			{
				throw err;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();

			try
			{
				IDataAccessObject resultSetDAO;
				resultSetDAO = getDataAccessObject("RollenAdmin");

				ds.Tables.Add(resultSetDAO.GetDaten());

				DsDaten.Clear();
				DsDaten.Merge(ds);

				GetPersonZuRolle(Guid.Empty);

			}
			catch (Exception err)
			{
				throw err;
			}

		}
		public void GetPersonZuRolle(Guid PK_Rolle)
		{
			DataTable tblExportZuSpalten = null;
			DataRow[] dr = null;
			if (DsDaten.Tables.Contains("ExportZuSpalten"))
			{
				tblExportZuSpalten = DsDaten.Tables["ExportZuSpalten"];
				// The fetch is skipped only when an ExportZuSpalten table exists and holds a row
				// whose FK_Export equals the key. In every other case the links are read and
				// merged into DsDaten.
				dr = tblExportZuSpalten.Select("FK_Export = '" + PK_Rolle.ToString() + "'");
			}
			if (tblExportZuSpalten == null || dr.Length == 0)
			{
				IDataAccessObject resultSetDAO;
				resultSetDAO = getDataAccessObject("RolleZuPersonUser");

				DataTable dt = resultSetDAO.GetDaten(PK_Rolle.ToString());

				DsDaten.Merge(dt);
			}

			// The filter only hides other roles' rows in the default view. Rows merged for earlier
			// roles stay in the table, and Update still writes them.
			DsDaten.Tables["RolleZuPersonUser"].DefaultView.RowFilter = "FK_Rolle = '" + PK_Rolle.ToString() + "'";
		}
		public void Update()
		{
			try
			{
				IDataAccessObject rollenAdminDAO;
				rollenAdminDAO = getDataAccessObject("RollenAdmin", true);

				IDataAccessObject rollePersonDAO;
				rollePersonDAO = getDataAccessObject("RolleZuPersonUser", true);

				BeginnTran();

				rollenAdminDAO.Update(DsDaten.Tables["RollenAdmin"]);
				rollePersonDAO.Update(DsDaten.Tables["RolleZuPersonUser"]);

				CommitTran();
			}
			catch (Exception err)
			{
				RollBackTran();
				throw err;
			}
		}
	}
}
