/*
 * Loads two message-history tables, one from a right-hand query and one from a left-hand query,
 * into DsDaten, and saves the first table of DsDaten back. GetDaten gives both data access objects
 * the current language and user and passes the same parameter array to each. It then replaces the
 * rows of DsDaten with the results, followed by the metadata, which is an empty data set here.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
   public class NachrichtenVerlaeufe : eCDataLib, IDataLib
   {
      /// <summary>
      /// The field is static, so every instance of this class shares one metadata set.
      /// </summary>
      private static DataSet _dsMeta;
      protected override DataSet _DsMeta
      {
         get { return _dsMeta; }
         set { _dsMeta = value; }
      }

      public NachrichtenVerlaeufe()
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

         IDataAccessObject doaNachrichten_DetailsRE = getDataAccessObject("NachrichtenVerlaeufeRechts");
         IDataAccessObject doaNachrichten_DetailsLI = getDataAccessObject("NachrichtenVerlaeufeLinks");

         try
         {
            doaNachrichten_DetailsRE.Sprache = Sprache;
            doaNachrichten_DetailsRE.User = User;
            doaNachrichten_DetailsLI.Sprache = Sprache;
            doaNachrichten_DetailsLI.User = User;
            dsTmp.Tables.Add(doaNachrichten_DetailsRE.GetDaten(param));
            dsTmp.Tables.Add(doaNachrichten_DetailsLI.GetDaten(param));

            // Clear removes the rows of every table but keeps the tables, so the merge refills
            // them rather than adding to the old rows.
            DsDaten.Clear();
            DsDaten.Merge(dsTmp);
            DsDaten.Merge(DsMetaDaten);
         }
         catch (Exception ex)
         {
            throw ex;
         }
      }

      public void Update()
      {
         IDataAccessObject doaNachrichten_Details = getDataAccessObject("NachrichtenVerlaeufe", true);

         try
         {
            BeginnTran();
            // Tables[0] is whichever table was first added to DsDaten, and it is the only table
            // saved. If the update throws, the transaction is rolled back.
            doaNachrichten_Details.Update(DsDaten.Tables[0]);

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
