/*
 * Loads the Tabelle table, gives its flag columns JaNein, System, Ins, Upd and Del a default of 0,
 * and writes the table back by name inside a transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	/// <summary>
	/// Zusammenfassende Beschreibung für Tabelle.
	/// </summary>
	public class Tabelle : eCDataLib, IDataLib
	{
		#region private

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}		
		#endregion private

		public Tabelle()
		{
		}

		public override void GetMetaDaten()
		{
			DsMeta = new DataSet();
			DataSet ds = DsMeta;
			try
			{
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void GetDaten(string[] param)
		{
			DataSet dsAllgemein = new DataSet();
			try
			{
				//selektieren Tabelle
				IDataAccessObject doTabelle = getDataAccessObject("Tabelle");

				//getDaten 
				dsAllgemein.Tables.Add(doTabelle.GetDaten(param));
				// The defaults apply to rows created later, so new rows get 0 in these columns
				// instead of DBNull; if one of the five columns is missing, the indexer returns
				// null and this assignment throws.
				dsAllgemein.Tables["Tabelle"].Columns["JaNein"].DefaultValue = 0;
				dsAllgemein.Tables["Tabelle"].Columns["System"].DefaultValue = 0;
				dsAllgemein.Tables["Tabelle"].Columns["Ins"].DefaultValue = 0;
				dsAllgemein.Tables["Tabelle"].Columns["Upd"].DefaultValue = 0;
				dsAllgemein.Tables["Tabelle"].Columns["Del"].DefaultValue = 0;

				//Übernahme in den Allgemeinen DataSet
				DsDaten.Clear();
				DsDaten.Merge(dsAllgemein);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public void Update()
		{
			try
			{
				IDataAccessObject doTabelle = getDataAccessObject("Tabelle", true);
				BeginnTran();

				// The table is looked up by name, so its position in DsDaten does not matter here.
				doTabelle.Update(DsDaten.Tables["Tabelle"]);

				CommitTran();
			}
			catch (Exception e)
			{
				RollBackTran();
				throw e;
			}
		}
	
		


	}
}
