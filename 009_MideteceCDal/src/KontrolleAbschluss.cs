/*
 * Marks a collective control order's inspection and certification as finished by sending rows
 * through the adapter's insert command to a finish procedure.
 */
using DataAccessLayerBase;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;


namespace Midetec.eCDal
{
	public class KontrolleAbschluss : Dal
	{

		#region Constructors
        public KontrolleAbschluss()
            : base()
		{
			
		}
		

		#endregion

		#region Private Methodes

		protected override void InitUpdateCommands()
		{
			DataAdapter.InsertCommand.Parameters.Clear();
			// Only the insert command is set here, so rows must be in the Added state for the
			// adapter to send them to this procedure; modified rows use the update command
			// instead.
			DataAdapter.InsertCommand.CommandText="Up_KonZertSammelauftragFinish";
			DataAdapter.InsertCommand.CommandType=CommandType.StoredProcedure;
			DataAdapter.InsertCommand.Parameters.Add("@PK_KonZertSammelauftrag",SqlDbType.UniqueIdentifier,0,"PK_KonZertSammelauftrag");
			DataAdapter.InsertCommand.Parameters.Add("@KontrolleFinished",SqlDbType.Bit,0,"KontrolleFinished");
			DataAdapter.InsertCommand.Parameters.Add("@ZertifizierungFinished",SqlDbType.Bit,0,"ZertifizierungFinished");
			DataAdapter.InsertCommand.Parameters.AddWithValue("@FK_User", User);
		}
		#endregion
	
	}

}
