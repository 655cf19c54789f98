/*
 * Loads one search result set into DsDaten and writes its first table back between BeginnTran and
 * CommitTran. Any exception triggers RollBackTran and is rethrown.
 */
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public class PersonSucheDaten : eCDataLib, IDataLib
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
		public PersonSucheDaten()
		{
		}
		#endregion
		#region Öffentliche Methoden

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DsMeta.EnforceConstraints = false;
		}
		
        /// <summary>
        /// erzeugt das Result-DataSet in dem die Daten der Suche liegen
        /// </summary>
        /// <param name="param"></param>
		public void GetDaten(string[] param)
		{
			// DataSet.Clear removes rows but keeps tables and schema, so the merge refills the
			// existing tables.
			DsDaten.Clear();
			IDataAccessObject dao = getDataAccessObject("PersonSucheDaten");

			DsDaten.Merge(dao.GetDaten(param));
		}

		public void Update()
		{
			IDataAccessObject dao = getDataAccessObject("PersonSucheDaten",true);

			try
			{
				BeginnTran();
				// Only the first table of DsDaten is saved.
				dao.Update(DsDaten.Tables[0]);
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
