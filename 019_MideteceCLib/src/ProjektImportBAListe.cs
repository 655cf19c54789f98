/*
 * Loads a list of project imports. GetDaten replaces the rows in DsDaten with the result of the
 * "ProjektImportBAListe" query, and the metadata holds no tables.
 */
using System;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
   public class ProjektImportBAListe : eCDataLib, IDataLib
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

      public ProjektImportBAListe()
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
            IDataAccessObject doProjekt = getDataAccessObject("ProjektImportBAListe");

            ds.Tables.Add(doProjekt.GetDaten(param));

            // Clear removes the rows from every table already in DsDaten, so rows from earlier
            // calls do not mix with the new result.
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
   }
}
