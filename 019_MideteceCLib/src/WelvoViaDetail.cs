/*
 * Loads one detail table for the given parameters and replaces the rows of DsDaten with it. The
 * metadata set is empty, and Update writes nothing back.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
   public class WelvoViaDetail : eCDataLib, IDataLib
   {
      /// <summary>
      /// The field is static, so every instance shares the same empty metadata set.
      /// </summary>
      private static DataSet _dsMeta;
      protected override DataSet _DsMeta
      {
         get { return _dsMeta; }
         set { _dsMeta = value; }
      }

      public WelvoViaDetail()
      {
      }

      public override void GetMetaDaten()
      {
         DsMeta = new DataSet();
         DataSet dsMeta = DsMeta;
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
         DataSet dsTmp = new DataSet();

         IDataAccessObject doaWelvoVia = getDataAccessObject("WelvoViaDetail");
         try
         {
            dsTmp.Tables.Add(doaWelvoVia.GetDaten(param));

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
      }
   }
}
