/*
 * Wraps a client row, exposing its id and name.
 */
namespace Ecert.Onsite.Core.Data.Classes
{
	public class Client : ValnoVio.Shared.DataRowContainer
	{
		#region Constructor
		/// <summary>
		/// Creates a client with no row behind it.
		/// </summary>
		public Client()
			: base(null)
		{		
		}

		public Client(System.Data.DataRow row)
			: base(row)
		{
	
		}
		#endregion
		#region PrinciplePropertis
		/// <summary>
		/// Defaults to -1 for PK_Client, and Name defaults to "---".
		/// </summary>
		public int PK_Client
		{
			get { return GetValue<int>("PK_Client", -1); }
			set { SetValue<int>("PK_Client", value); }
		}

		public string Name
		{
			get { return GetValue<string>("Name", "---"); }
			set { SetValue<string>("Name", value); }
		}
		#endregion
	}
}
