/*
 * Loads a product-to-culture table into DsDaten, along with two child tables: pests, and
 * application areas, for each product-culture link. The child tables are fetched on demand for one
 * parent key and narrowed to it through a DefaultView row filter. GetDaten fills the parent table
 * and calls both child loaders with an empty Guid, then clears DsDaten. That clear drops the rows
 * the child loaders fetched, but the child tables and their filters stay. Update writes all three
 * tables back in one transaction, parent first. DeletePSMInfo runs the delete through a data
 * access object in its own transaction.
 */
using System;
using System.Data;
using System.Linq;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
	public class PSMInfo : eCDataLib, IDataLib
	{
		#region Eigenschaften

		/// <summary>
		/// Static, so every PSMInfo instance shares this one metadata DataSet.
		/// </summary>
		private static DataSet _dsMeta;
		protected override DataSet _DsMeta
		{
			get { return _dsMeta; }
			set { _dsMeta = value; }
		}
		#endregion
		#region Konstruktor

		public PSMInfo()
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
				IDataAccessObject doWelvoViaKulturZuProdukt = getDataAccessObject("WelvoViaKulturZuProdukt");

            ds.Tables.Add(doWelvoViaKulturZuProdukt.GetDaten(param));

            Guid lGuid = Guid.Empty;
            GetSchädlingeZuKultur(lGuid.ToString(), "0");
            lGuid = Guid.Empty;
            GetAnwendungsBereichZuKultur(lGuid.ToString(), "0");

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
         IDataAccessObject doMTChanging1 = getDataAccessObject("WelvoViaKulturZuProdukt", true);
         IDataAccessObject doMTChanging2 = getDataAccessObject("WelvoViaSchaedlingZuKultur", true);
         IDataAccessObject doMTChanging3 = getDataAccessObject("WelvoViaAnwendungsBereichZuKultur", true);
         try
			{
				BeginnTran();
            doMTChanging1.Update(DsDaten.Tables["WelvoViaKulturZuProdukt"]);
            doMTChanging2.Update(DsDaten.Tables["WelvoViaSchaedlingZuKultur"]);
            doMTChanging3.Update(DsDaten.Tables["WelvoViaAnwendungsBereichZuKultur"]);
            CommitTran();
			}
			catch (Exception ex)
			{
				RollBackTran();
				throw ex;
			}
		}

      /// <summary>
      /// The delete runs through GetDaten on the "WelvoViaDeletePSMInfo" access object, with the
      /// key as its only parameter. The returned table is ignored. A failure rolls the transaction
      /// back and rethrows.
      /// </summary>
      public void DeletePSMInfo(string PK_VerarbeitungsproduktZuVerarbeiter)
      {
         IDataAccessObject doPSMDelete = getDataAccessObject("WelvoViaDeletePSMInfo");
         try
         {
            BeginnTran();
            doPSMDelete.GetDaten(new string[] { PK_VerarbeitungsproduktZuVerarbeiter });
            CommitTran();
         }
         catch (Exception ex)
         {
            RollBackTran();
            throw ex;
         }
      }

      /// <summary>
      /// Queries the database only when DsDaten has no pest rows for this parent key, or no such
      /// table yet. The fetched rows are then merged in. If the query returns nothing, the next
      /// call with the same key queries again. The row filter is always set at the end, so the
      /// DefaultView shows only this parent's rows. The key goes into quoted filter text as it
      /// stands.
      /// </summary>
      public void GetSchädlingeZuKultur(string FK_WelvoViaKulturZuProdukt, string FK_Kultur)
      {
         DataTable tbl = DsDaten.Tables["WelvoViaSchaedlingZuKultur"];
         DataRow[] rows = null;

         if (tbl != null)
            rows = tbl.Select("FK_WelvoViaKulturZuProdukt = '" + FK_WelvoViaKulturZuProdukt + "'");
         if (rows == null || rows.Length == 0)
         {
            IDataAccessObject doWelvoViaSchaedlingZuKultur = getDataAccessObject("WelvoViaSchaedlingZuKultur");
            DataTable tblNew = doWelvoViaSchaedlingZuKultur.GetDaten(new string[] { FK_WelvoViaKulturZuProdukt, FK_Kultur });
            DsDaten.Merge(tblNew);
         }
         DsDaten.Tables["WelvoViaSchaedlingZuKultur"].DefaultView.RowFilter = "FK_WelvoViaKulturZuProdukt = '" + FK_WelvoViaKulturZuProdukt + "'";
      }

      /// <summary>
      /// Follows the same cache, fetch and filter steps as GetSchädlingeZuKultur, here for the
      /// application-area table.
      /// </summary>
      public void GetAnwendungsBereichZuKultur(string FK_WelvoViaKulturZuProdukt, string FK_Kultur)
      {
         DataTable tbl = DsDaten.Tables["WelvoViaAnwendungsBereichZuKultur"];
         DataRow[] rows = null;

         if (tbl != null)
            rows = tbl.Select("FK_WelvoViaKulturZuProdukt = '" + FK_WelvoViaKulturZuProdukt + "'");
         if (rows == null || rows.Length == 0)
         {
            IDataAccessObject doWelvoViaAnwendungsBereichZuKultur = getDataAccessObject("WelvoViaAnwendungsBereichZuKultur");
            DataTable tblNew = doWelvoViaAnwendungsBereichZuKultur.GetDaten(new string[] { FK_WelvoViaKulturZuProdukt, FK_Kultur });
            DsDaten.Merge(tblNew);
         }
         DsDaten.Tables["WelvoViaAnwendungsBereichZuKultur"].DefaultView.RowFilter = "FK_WelvoViaKulturZuProdukt = '" + FK_WelvoViaKulturZuProdukt + "'";
      }

      #endregion
   }
}
