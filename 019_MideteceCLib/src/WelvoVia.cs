/*
 * Loads two tables, one from the WelvoVia query and one from the RichtlinienWelvoVia query, and
 * saves both in one transaction. It also looks up an English-language label for a given key.
 * GetMetaDaten adds a single helper table through GetHilfsDatenLeer to a static metadata set
 * shared by all instances. GetDaten replaces the rows of DsDaten, and Update writes both tables
 * back by name. GetLocalisationToFK_ST keeps its last result in DsDaten under WelvoViaGetLoc.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
   public class WelvoVia : eCDataLib, IDataLib
   {
      private static DataSet _dsMeta;
      protected override DataSet _DsMeta
      {
         get { return _dsMeta; }
         set { _dsMeta = value; }
      }

      public WelvoVia()
      {
      }

      public override void GetMetaDaten()
      {
         DsMeta = new DataSet();
         DataSet dsMeta = DsMeta;
         try
         {
            dsMeta.Tables.Add(GetHilfsDatenLeer("WelvoViaInfoTexte", StDeletedRow.Show));
         }
         catch (Exception ex)
         {
            throw ex;
         }
      }

      /// <summary>
      /// The previous rows of WelvoViaGetLoc are cleared before the merge, so DsDaten holds only
      /// this key's localisations. The label of the first row with Sprache 'EN-GB' is returned, or
      /// null if there is none.
      /// </summary>
      public string GetLocalisationToFK_ST(string FK_St)
      {
         DataTable dt;
         IDataAccessObject doaGetLoc = getDataAccessObject("WelvoViaGetLoc");
         dt = doaGetLoc.GetDaten(new string[] { FK_St });
         if (DsDaten.Tables.Contains("WelvoViaGetLoc"))
            DsDaten.Tables["WelvoViaGetLoc"].Clear();
         DsDaten.Merge(dt);
         DataRow[] row = dt.Select("Sprache = 'EN-GB'");
         if (row != null && row.Length > 0)
         {
            return row[0]["Bezeichnung"].ToString();
         }
         else
            return null;
      }

      public void GetDaten(string[] param)
      {
         DataSet dsTmp = new DataSet();

         IDataAccessObject doaWelvoVia = getDataAccessObject("WelvoVia");
         IDataAccessObject doaRichtlinienWelvoVia = getDataAccessObject("RichtlinienWelvoVia");
         try
         {
            // Both queries get the same param array. The language and user are not set on these
            // objects.
            dsTmp.Tables.Add(doaWelvoVia.GetDaten(param));
            dsTmp.Tables.Add(doaRichtlinienWelvoVia.GetDaten(param));

            DsDaten.Clear();
            DsDaten.Merge(dsTmp);
         }
         catch (Exception ex)
         {
            throw ex;
         }
      }

      public void Update()
      {
         IDataAccessObject doaWelvoVia = getDataAccessObject("WelvoVia", true);
         IDataAccessObject doaRichtlinienWelvoVia = getDataAccessObject("RichtlinienWelvoVia", true);

         try
         {
            // The two tables are written in this order. A failure rolls back both and rethrows.
            BeginnTran();
            doaWelvoVia.Update(DsDaten.Tables["WelvoVia"]);
            doaRichtlinienWelvoVia.Update(DsDaten.Tables["RichtlinienWelvoVia"]);
            CommitTran();
         }
         catch (Exception ex)
         {
            RollBackTran();
            throw ex;
         }
      }
   }
}
