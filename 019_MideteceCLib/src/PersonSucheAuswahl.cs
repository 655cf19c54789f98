/*
 * Loads and saves two search tables through data-access objects looked up by name, and merges both
 * results plus the meta data into DsDaten. GetDaten must run before Update, because Update writes
 * back the PersonSucheAuswahl and PersonSucheDaten tables that GetDaten put into DsDaten.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class PersonSucheAuswahl : eCDataLib, IDataLib
	{

		#region Eigenschaften

		/// <summary>
		/// Static, so every instance of this class shares one meta DataSet through _DsMeta.
		/// </summary>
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
		public PersonSucheAuswahl()
		{
		}
		#endregion
		#region Öffentliche Methoden

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
     	DsMeta.EnforceConstraints = false;
		}
		
		public void GetDaten(string[] param)
		{
			DsDaten.Clear();
			IDataAccessObject dao1 = getDataAccessObject("PersonSucheAuswahl");
      IDataAccessObject dao2 = getDataAccessObject("PersonSucheDaten");

			// The first object gets only param[0] with an empty string as its second value. The
			// second object gets the whole array, so param needs at least one entry.
			DsDaten.Merge(dao1.GetDaten(new string[] {param[0], ""}));
      DsDaten.Merge(dao2.GetDaten(param));
			DsDaten.Merge(DsMetaDaten);
		}

		public void Update()
		{
      IDataAccessObject dao1 = getDataAccessObject("PersonSucheAuswahl");
      IDataAccessObject dao2 = getDataAccessObject("PersonSucheDaten");

			try
			{
				BeginnTran();
        dao1.Update(DsDaten.Tables["PersonSucheAuswahl"]);
        dao2.Update(DsDaten.Tables["PersonSucheDaten"]);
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
