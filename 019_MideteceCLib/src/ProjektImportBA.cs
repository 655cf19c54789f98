/*
 * Supports importing a project. GetDaten runs four queries with the same parameters: the import
 * record, the existing Nr1/Nr2 values, projects, and operating data. It replaces the rows in
 * DsDaten with all four results. Update saves three of these tables in a fixed order within one
 * transaction. The existence table is only read, by ExistsNr1 and ExistsNr2, which check a number
 * against the loaded rows without another query.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class ProjektImportBA : eCDataLib, IDataLib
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

		public ProjektImportBA()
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
				IDataAccessObject doProjekt = getDataAccessObject("ProjektImportBA");
            IDataAccessObject doExistsNr1Nr2 = getDataAccessObject("ProjektImportBAExistsNr1OrNr2");
            IDataAccessObject doProjekte = getDataAccessObject("ProjektImportBAProjekte");
            IDataAccessObject doBetriebsDaten = getDataAccessObject("ProjektImportBABetriebsDaten");

            ds.Tables.Add(doProjekt.GetDaten(param));
            ds.Tables.Add(doExistsNr1Nr2.GetDaten(param));
            ds.Tables.Add(doProjekte.GetDaten(param));
            ds.Tables.Add(doBetriebsDaten.GetDaten(param));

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
         // These access objects are created outside the try block, so a failure while creating
         // them skips RollBackTran.
         IDataAccessObject doMTChanging1 = getDataAccessObject("ProjektImportBA", true);
         IDataAccessObject doMTChanging2 = getDataAccessObject("ProjektImportBAProjekte", true);
         IDataAccessObject doMTChanging3 = getDataAccessObject("ProjektImportBABetriebsDaten", true);
         try
			{
				BeginnTran();
            doMTChanging1.Update(DsDaten.Tables["ProjektImportBA"]);
            doMTChanging2.Update(DsDaten.Tables["ProjektImportBAProjekte"]);
            doMTChanging3.Update(DsDaten.Tables["ProjektImportBABetriebsDaten"]);
            CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

      /// <summary>
      /// Returns true only when exactly one loaded row has this Nr1. Zero matches, two or more
      /// matches, and an empty or missing table all give false. Example: two rows with Nr1 "123"
      /// give false.
      /// </summary>
      public bool ExistsNr1(string Nr1)
      {
         DataTable tbl = DsDaten.Tables["ProjektImportBAExistsNr1OrNr2"];
         DataRow[] rows = null;

         if (tbl != null && tbl.Rows.Count > 0)
            rows = tbl.Select("Nr1 = '" + Nr1 + "'");
         return (rows != null && rows.Length == 1) ? true : false;
      }

      /// <summary>
      /// Applies the same exactly-one-match rule as ExistsNr1, here to the Nr2 column.
      /// </summary>
      public bool ExistsNr2(string Nr2)
      {
         DataTable tbl = DsDaten.Tables["ProjektImportBAExistsNr1OrNr2"];
         DataRow[] rows = null;

         if (tbl != null && tbl.Rows.Count > 0)
            rows = tbl.Select("Nr2 = '" + Nr2 + "'");
         return (rows != null && rows.Length == 1) ? true : false;
      }
		#endregion
   }
}
