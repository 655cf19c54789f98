/*
 * Loads person links for one of two sides into separate DataSets, choosing the side from the
 * second parameter, and saves both sides together. Update reads the first table of each side, so
 * GetDaten should have filled both before it runs. The meta DataSet holds a Zuordnungsart table
 * and is shared by all instances through a static field.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class PersonVerknuepfung : eCDataLib, IDataLib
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

		private DataSet _dsPersonVerknuepfungLinks = new DataSet();
		public DataSet dsPersonVerknuepfungLinks
		{
			get {return _dsPersonVerknuepfungLinks;}
			set {_dsPersonVerknuepfungLinks = value;}
		}

		private DataSet _dsPersonVerknuepfungRechts = new DataSet();
		public DataSet dsPersonVerknuepfungRechts
		{
			get {return _dsPersonVerknuepfungRechts;}
			set {_dsPersonVerknuepfungRechts = value;}
		}

		#endregion
		#region Konstruktoren

		public PersonVerknuepfung()
		{
		}

		#endregion
		#region Öffentliche Methoden

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DsMeta.EnforceConstraints = false;
			DsMeta.Tables.Add(GetZuordnungsart("PersonVerknuepfung"));
		}	
		
		public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			IDataAccessObject dao = getDataAccessObject("PersonVerknuepfung");
			dao.Sprache = Sprache;
			dao.User = User;

      IDataAccessObject dao1 = getDataAccessObject("PersonVerknuepfungKategorie");
      dao1.Sprache = Sprache;
      dao1.User = User;

			// Both results go into a fresh DataSet first, so the two returned tables must have
			// different names, or Tables.Add throws.
			ds.Tables.Add(dao.GetDaten(param));
      ds.Tables.Add(dao1.GetDaten(param));

			string nameTable = "PersonVerknuepfungKategoie" + param[1];
			string nameTabelle = "PersonVerknuepfung" + param[1];

			// Only the exact string "0" selects the left set; any other value replaces the right
			// set. param needs at least two entries. Clearing before the merge stops old rows from
			// piling up with the new ones.
			if(param[1] == "0")
			{
				_dsPersonVerknuepfungLinks.Clear();
				_dsPersonVerknuepfungLinks.Merge(ds);
			}
			else
			{
				_dsPersonVerknuepfungRechts.Clear();
				_dsPersonVerknuepfungRechts.Merge(ds);
			}
		}	

		public void Update()
		{
			try
			{
				IDataAccessObject dao = getDataAccessObject("PersonVerknuepfung",true);

				BeginnTran();
				// Both sides use one data-access object between BeginnTran and CommitTran, and a
				// failure on either rolls back and rethrows.
				dao.Update(dsPersonVerknuepfungLinks.Tables[0]);
				dao.Update(dsPersonVerknuepfungRechts.Tables[0]);
				CommitTran();
			}
			catch(System.Exception exc)
			{
				RollBackTran();
				throw exc;
			}
		}	
		#endregion
	}

}
