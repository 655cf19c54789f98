/*
 * Loads the assignment details of one collective control order and saves edits to them through an
 * update procedure. GetDaten selects by the Sammelauftrag key in param[0] and the inherited
 * Sprache. InitUpdateCommands binds eight row columns plus the current User to
 * Up_KontrollAuftragVergabeDetailsNeu, while inserts and deletes go to procedures that receive no
 * parameters.
 */
using System;
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class KontrollAuftragsVergabeDetails : Dal
	{

		#region Constructors
        public KontrollAuftragsVergabeDetails(): base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			// Added rows reach Ins_Dummy, and deleted rows Del_Dummy, without any column values,
			// so only modified rows carry data to the database.
			DataAdapter.InsertCommand.CommandText="Ins_Dummy";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;

			
			
			
			DataAdapter.UpdateCommand.Parameters.Clear();
            DataAdapter.UpdateCommand.CommandText = "Up_KontrollAuftragVergabeDetailsNeu";
			DataAdapter.UpdateCommand.CommandType=CommandType.StoredProcedure;
            // Each parameter reads the same-named column of the modified row, so the table being
            // saved needs all eight columns, from PK_KonZertSammelauftrag down to KontrolleBis.
            DataAdapter.UpdateCommand.Parameters.Add("@PK_KonZertSammelauftrag", SqlDbType.UniqueIdentifier, 0, "PK_KonZertSammelauftrag");
            DataAdapter.UpdateCommand.Parameters.Add("@PK_KonZertAuftrag", SqlDbType.UniqueIdentifier, 0, "PK_KonZertAuftrag");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertDienstleistung", SqlDbType.UniqueIdentifier, 0, "FK_KonZertDienstleistung");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_kontrollor", SqlDbType.UniqueIdentifier, 0, "FK_kontrollor");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_Kunde", SqlDbType.UniqueIdentifier, 0, "FK_Kunde");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertArt", SqlDbType.UniqueIdentifier, 0, "FK_KonZertArt");
            DataAdapter.UpdateCommand.Parameters.Add("@FK_KonZertSaison", SqlDbType.UniqueIdentifier, 0, "FK_KonZertSaison");
            // KontrolleBis is the only DateTime here; the other row values are bound as
            // uniqueidentifier.
            DataAdapter.UpdateCommand.Parameters.Add("@KontrolleBis", SqlDbType.DateTime, 0, "KontrolleBis");
			// User is captured when this method runs, not per row.
			DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

			DataAdapter.DeleteCommand.Parameters.Clear();
			DataAdapter.DeleteCommand.CommandText="Del_Dummy";
			DataAdapter.DeleteCommand.CommandType=CommandType.StoredProcedure;
		}





		#endregion

		#region Methodes



		public override DataTable GetDaten(string[] param)
		{
			DataTable dt=new DataTable();
			try
			{
				DataAdapter.SelectCommand.Parameters.Clear();
				DataAdapter.SelectCommand.CommandType=CommandType.StoredProcedure;
				DataAdapter.SelectCommand.CommandText="Sel_KontrollAuftragVergabeDetails";
				// Only param[0] is read, so param needs at least one entry.
				DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertSammelauftrag",param[0]);
				DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
				
				DataAccessBaseObject.FillData(DataAdapter, dt);
				dt.TableName="KontrollAuftragsVergabeDetails";
                SetPK(dt);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				CleanUp();
			}
			return dt;
		}





		#endregion

		#region Properties
		#endregion

		#region Events
		#endregion
	}

}
