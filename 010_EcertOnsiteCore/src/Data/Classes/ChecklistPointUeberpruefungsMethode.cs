/*
 * Wraps one KontrolleChecklisteUeberpruefungsMethode row, a verification method attached to a
 * checklist point; its Selected flag and Anmerkung note are written back to that row.
 */
using System.Data;
using ValnoVio.Shared;

namespace Ecert.Onsite.Core.Data.Classes
{
	public class ChecklistPointUeberpruefungsMethode : DataRowContainer
	{
		#region Constructor
		public ChecklistPointUeberpruefungsMethode(DataRow	 row) : base(row)
		{
		
		}
		#endregion
		#region Properties
		public int IDUeberpruefungsmethode
		{
			get
			{	return GetValue<int>("FK_Ueberpruefungsmethode", 0);	}
		}

		public bool Selected
		{
			get
			{	return GetValue<bool>("Selected", false);				}
			set
			{	SetValue<bool>("Selected", value, true);				}
		}

		/// <summary>
		/// Passes FK_Ueberpruefungsmethode together with STUeberpruefungsmethoden, PK_ST and
		/// Bezeichnung to GetValueRef, with an empty string as the default.
		/// </summary>
		public string Name
		{
			get
			{	return GetValueRef<string, int>("FK_Ueberpruefungsmethode", 0, "STUeberpruefungsmethoden", "PK_ST", 
														"Bezeichnung", "", true);			}
		}

		public string Anmerkung
		{
			get
			{	return GetValue<string>("Anmerkung", "");				}
			set
			{	SetValue<string>("Anmerkung", value, true);				}
		}
		#endregion
	}
}
