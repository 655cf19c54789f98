/*
 * Loads search selections and their result rows into DsDaten, saves the first table back, and
 * builds a display name for the current User. Its meta DataSet holds a Person table from
 * GetDemoUser and is shared by all instances through a static field.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class PersonSucheAuswahlSuche : eCDataLib, IDataLib
	{
		#region Eigenschaften
		private static DataSet _dsMeta;
		/// <summary>
		/// Ui2Kernel.dsMeta-Eigenschaft
		/// </summary>
		protected override DataSet _DsMeta
		{
			get {return _dsMeta;}
			set {_dsMeta = value;}
		}
		#endregion
		#region Konstruktoren
		public PersonSucheAuswahlSuche()
		{
		}
		#endregion
		#region Öffentliche Methoden

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DsMeta.EnforceConstraints = false;
			DsMeta.Tables.Add(GetDemoUser("Person"));
		}	
		
		public void GetDaten(string[] param)
		{
			DsDaten.Clear();
			IDataAccessObject dao1 = getDataAccessObject("PersonSucheAuswahl");
			IDataAccessObject dao2 = getDataAccessObject("PersonSucheDaten");

			DsDaten.Merge(dao1.GetDaten(param));

			// With more than one parameter, the second load is keyed only by Guid.Empty and not by
			// the given parameters.
			if(param.Length > 1)
			{
				DsDaten.Merge(dao2.GetDaten(new string[]{Guid.Empty.ToString()}));
			}
			else
				DsDaten.Merge(dao2.GetDaten(param));

			DsDaten.Merge(DsMetaDaten);
		}

		public void Update()
		{
			IDataAccessObject dao1 = getDataAccessObject("PersonSucheAuswahl");

			try
			{
				BeginnTran();
				// Only DsDaten.Tables[0] is written back. The second loaded table is not saved
				// here.
				dao1.Update(DsDaten.Tables[0]);
				CommitTran();
			}
			catch(System.Exception exc)
			{
				RollBackTran();
				throw exc;
			}

		}	

		public string GetPerson()
		{
			string person = "";
			IDataAccessObject dao = getDataAccessObject("Get_Person");
			DataTable dt = dao.GetDaten(new string[] {User});

			// Only the first returned row is used, as surname, a space, then first name. With no
			// rows the result stays an empty string.
			foreach(DataRow dr in dt.Rows)
			{
				person = dr["Nachname"].ToString() + " " + dr["Vorname"].ToString();
				break;
			}

			return person;			
		}
		#endregion
	}

}
