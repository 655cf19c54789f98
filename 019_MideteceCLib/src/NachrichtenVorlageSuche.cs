/*
 * Runs the template search through GetDatenSuche and hands the result table to addDsTable. The
 * metadata set is empty and Update writes nothing.
 */
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
   public class NachrichtenVorlageSuche : eCDataLib, IDataLib
   {
      private static DataSet _dsMeta;
      protected override DataSet _DsMeta
      {
         get { return _dsMeta; }
         set { _dsMeta = value; }
      }

      public NachrichtenVorlageSuche()
      {
      }

      public override void GetMetaDaten()
      {
         DsMeta = new DataSet();
         DataSet dsMeta = DsMeta;
      }

      public void GetDaten(string[] param)
      {
         IDataAccessObject doaNachrichten_Details = getDataAccessObject("NachrichtenVorlageSuche");
         addDsTable(doaNachrichten_Details.GetDatenSuche(param));
      }

      public void Update()
      {
      }
   }
}
