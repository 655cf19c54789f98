/*
 * Searches project imports. GetDaten replaces the rows in DsDaten with the "ProjektImportBASuche"
 * result, and GetCountForIneCert summarises that result as found rows over total rows.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class ProjektImportBASuche : eCDataLib, IDataLib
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

		public ProjektImportBASuche()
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

		public void GetDaten(string[] param)
		{
          DataSet ds = new DataSet();
			try
			{
				IDataAccessObject doProjektImportBASuche = getDataAccessObject("ProjektImportBASuche");

            ds.Tables.Add(doProjektImportBASuche.GetDaten(param));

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
		}

		#endregion

      /// <summary>
      /// Counts the rows whose IsFound equals 1 and formats the result as "found / total". Example:
      /// 3 flagged rows out of 10 give "3 / 10". If called before GetDaten, the table lookup yields
      /// null and Select throws.
      /// </summary>
      public string GetCountForIneCert()
      {
         int lcount = 0;
         lcount = DsDaten.Tables["ProjektImportBASuche"].Select("IsFound = 1").Length;
         return lcount.ToString() + " / " + DsDaten.Tables["ProjektImportBASuche"].Rows.Count.ToString();
      }
  }
}
