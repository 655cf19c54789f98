/*
 * Manages the breeds assigned to a customer. The current assignments go into DsDaten through
 * GetDaten, whose overloads build the parameter array from the customer key, a kind value and
 * optionally a history date. GetDatenHist puts history rows into DsMeta under a table name the
 * caller chooses. Update saves only the "RassenZuKunde" table.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class RassenZuKunde : eCDataLib, IDataLib
	{
		#region Eigenschaften

		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion
		#region Konstruktor

		public RassenZuKunde()
			: base()
		{
		}
		#endregion
		#region IDataLib Mitglieder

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

      public void GetDaten(string fk_kunde, string art)
      {
         GetDaten(new string[] { fk_kunde, art });
      }

      public void GetDaten(string fk_kunde, string art, DateTime dtHistory)
      {
         // DateTime.ToString() uses the current culture's default pattern, so the query receives a
         // culture-dependent date string.
         GetDaten(new string[] { fk_kunde, art, dtHistory.ToString() });
      }

      /// <summary>
      /// Clears any rows already in the named table first, so calling again with the same name
      /// replaces the rows instead of adding to them. A new name adds a new table to DsMeta.
      /// </summary>
      public void GetDatenHist(string fk_kunde, string art, string tableName)
      {
         IDataAccessObject doRassenZuKunde = getDataAccessObject("RassenZuKundeHist");
         DataTable tblHist = doRassenZuKunde.GetDaten(new string[] { fk_kunde, art });
         // The table is renamed before the merge so that Merge matches it to the table of that
         // name.
         tblHist.TableName = tableName;

         if (DsMeta.Tables.Contains(tableName))
            DsMeta.Tables[tableName].Clear();
         
         DsMeta.Merge(tblHist);
      }

      public void GetDaten(string[] param)
		{
			DataSet ds = new DataSet();
			try
			{
				IDataAccessObject doRassenZuKunde = getDataAccessObject("RassenZuKunde");
				ds.Tables.Add(doRassenZuKunde.GetDaten(param));
				DsDaten.Clear();
				DsDaten.Merge(ds);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public void Update()
		{
			IDataAccessObject doMTChanging = getDataAccessObject("RassenZuKunde", true);
			try
			{
				BeginnTran();
				doMTChanging.Update(DsDaten.Tables["RassenZuKunde"]);
				CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

		#endregion
	}
}
