/*
 * Maintains roles and their links to groups and persons. GetDaten loads the role table under the
 * name "Rolle" together with GruppeZuRolle, and Update writes both back in one transaction. The
 * check methods query the links of one role without touching DsDaten. The delete methods mark
 * every fetched link row as deleted and write the change straight back through the same object.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class Rolle : eCDataLib, IDataLib
	{
		private static DataSet _dsMeta;

		protected override DataSet _DsMeta 
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}	
		
		public Rolle()
		{
		}

		public override void GetMetaDaten()
		{
			DataSet ds;

			DsMeta = new DataSet();
			ds = DsMeta;

			ds.Tables.Add(GetHilfsDaten("Rollen",eCDataLib.StDeletedRow.Show));
		}
		/// <summary>
		/// Returns true only when no GruppeZuRolle row is found for the role; a single row makes it
		/// false. The using block disposes the fetched table either way.
		/// </summary>
		public bool CheckGruppeZuRolle(Guid PK_Rollen)
		{
			IDataAccessObject DAO;
			DAO = getDataAccessObject("GruppeZuRolle");
			DataTable dt;

            using (dt = DAO.GetDaten(PK_Rollen.ToString()))
            {
                if (dt.Rows.Count > 0)
                    return false;
            }

			return true;
		}

		/// <summary>
		/// Same rule as CheckGruppeZuRolle, applied to the PersonZuDokumentRolle links.
		/// </summary>
		public bool CheckPersonZuRolle(Guid PK_Rollen)
		{
			IDataAccessObject DAO;
			DAO = getDataAccessObject("PersonZuDokumentRolle");
			DataTable dt;

            using ( dt = DAO.GetDaten(PK_Rollen.ToString()))
            {
                if (dt.Rows.Count > 0)
                    return false;
            }

			return true;
		}

		public void DeleteGruppeZuRolle(Guid PK_Rollen)
		{
			IDataAccessObject DAO;
			DAO = getDataAccessObject("GruppeZuRolle");
			
            using (DataTable dt = DAO.GetDaten(PK_Rollen.ToString()))
            {
                foreach (DataRow dr in dt.Rows)
                    dr.Delete();

                DAO.Update(dt);
            }
		}

		public void DeletePersonZuRolle(Guid PK_Rollen)
		{
			IDataAccessObject DAO;
			DAO = getDataAccessObject("PersonZuDokumentRolle");
			
            using (DataTable dt = DAO.GetDaten(PK_Rollen.ToString()))
            {
                foreach (DataRow dr in dt.Rows)
                    dr.Delete();

                DAO.Update(dt);
            }
		}

		public bool checkDatenRolle(Guid pk_Rolle) 
		{
			using (DataTable dt = getDataAccessObject("CheckDatenRolle").GetDaten(pk_Rolle.ToString()))
			{
				// An empty result or an Exist value of false gives false. A DBNull in Exist makes
				// the cast throw.
				if (dt.Rows.Count > 0 && (bool) dt.Rows[0]["Exist"])
					return true;
			}
			return false;
		}

		public void deleteDatenRolle(Guid pk_Rolle)
		{
			IDataAccessObject DAO = getDataAccessObject("CheckDatenRolle");
			using (DataTable dt = DAO.GetDaten(pk_Rolle.ToString()))
			{
				foreach (DataRow dr in dt.Rows)
					dr.Delete();

				DAO.Update(dt);
			}
		}


		public void GetDaten(string[] param)
		{
            // The Rollen object's result is stored as table "Rolle", which is the name Update
            // reads.
            addDsTable("Rollen", "Rolle", !ApplicationSettings.IsWebApp, param);
			addDsTable("GruppeZuRolle", param);

		}

		public void Update()
		{
            IDataAccessObject GruppeZuRolleDAO;
            IDataAccessObject RolleDAO;
            RolleDAO = getDataAccessObject("Rollen", true);
            GruppeZuRolleDAO = getDataAccessObject("GruppeZuRolle", true);

			try
			{
				BeginnTran();

                // Role rows are written before their group links, inside the same transaction.
                RolleDAO.Update(DsDaten.Tables["Rolle"]);
                GruppeZuRolleDAO.Update(DsDaten.Tables["GruppeZuRolle"]);

				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}
	}
}
