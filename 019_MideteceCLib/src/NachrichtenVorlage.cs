/*
 * Loads message templates together with the lookup tables an editor needs, and saves templates and
 * their category links in one transaction. GetMetaDaten builds a fresh DsMeta from group data,
 * priorities, kinds, media, action categories, template categories and responsibilities, renaming
 * each table with a "hil" prefix. GetDaten runs seven queries with the same parameter array and
 * replaces the rows of DsDaten with their results. Update looks up the two saved tables by name,
 * so GetDaten must have loaded them first.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
   public class NachrichtenVorlage : eCDataLib, IDataLib
   {
      /// <summary>
      /// The field is static, so every instance of this class shares the metadata set built by
      /// GetMetaDaten.
      /// </summary>
      private static DataSet _dsMeta;
      protected override DataSet _DsMeta
      {
         get { return _dsMeta; }
         set { _dsMeta = value; }
      }

      public NachrichtenVorlage()
      {
      }

      public override void GetMetaDaten()
      {
         DsMeta = new DataSet();
         DataSet dsMeta = DsMeta;
         try
         {
            dsMeta.Tables.Add(GetGruppen("0", "Gruppe", false, false, false));
            IDataAccessObject doaArten = getDataAccessObject("STA_Arten");
            IDataAccessObject doaMedien = getDataAccessObject("STA_Medien");
            IDataAccessObject doaPrioritäten = getDataAccessObject("STA_Prioritaeten");
            IDataAccessObject doaStaktionskategorien = getDataAccessObject("STAktionskategorien");
            IDataAccessObject doaNachrichten_KategorieV = getDataAccessObject("Nachrichten_KategorieVorlage");

            // Only these three objects get the language. The action-category and template-category
            // objects are queried without it.
            doaArten.Sprache = Sprache;
            doaMedien.Sprache = Sprache;
            doaPrioritäten.Sprache = Sprache;

            // Each lookup gets a one-element array holding an empty string as its parameter, and
            // is renamed before it is added to DsMeta.
            DataTable dtPrioritäten = doaPrioritäten.GetDaten(new string[] { "" });
            dtPrioritäten.TableName = "hilSTAPrioritaeten";
            dsMeta.Tables.Add(dtPrioritäten);

            DataTable dtArten = doaArten.GetDaten(new string[] { "" });
            dtArten.TableName = "hilSTAArten";
            dsMeta.Tables.Add(dtArten);

            DataTable dtMedien = doaMedien.GetDaten(new string[] { "" });
            dtMedien.TableName = "hilSTAMedien";
            dsMeta.Tables.Add(dtMedien);

            DataTable dtStaktionskategorien = doaStaktionskategorien.GetDaten(new string[] { "" });
            dtStaktionskategorien.TableName = "hilSTAktionskategorien";
            dsMeta.Tables.Add(dtStaktionskategorien);

            DataTable dtNachrichten_KatV = doaNachrichten_KategorieV.GetDaten(new string[]{Guid.Empty.ToString()});
            dtNachrichten_KatV.TableName = "hilNachrichtenKategorieVorlage";
            dsMeta.Tables.Add(dtNachrichten_KatV);

            IDataAccessObject doaVerantwortlichkeiten = getDataAccessObject("Get_AlleVerantwortlichkeiten");
            doaVerantwortlichkeiten.Sprache = Sprache;
            doaVerantwortlichkeiten.User = User;
            // The responsibilities query is the only lookup here that also gets the current user.
            DataTable dtVerantwortlichkeitenArt = doaVerantwortlichkeiten.GetDaten(new string[] { "" });
            dtVerantwortlichkeitenArt.TableName = "hilVerantwortlichkeitenArt";
            // Adds a "---" row whose first column is DBNull and whose text is in the second
            // column, so the list offers an entry with no value.
            DataRow drNew = dtVerantwortlichkeitenArt.NewRow();
            drNew[0] = DBNull.Value;
            drNew[1] = "---";
            // AllowDBNull must be switched on before Rows.Add, because adding a row with DBNull in
            // a column that forbids nulls throws.
            dtVerantwortlichkeitenArt.Columns[0].AllowDBNull = true;
            dtVerantwortlichkeitenArt.Rows.Add(drNew);
            dsMeta.Tables.Add(dtVerantwortlichkeitenArt);
         }
         catch (Exception ex)
         {
            throw ex;
         }
      }

      public void GetDaten(string[] param)
      {
         DataSet dsTmp = new DataSet();

         IDataAccessObject doaStatus = getDataAccessObject("STA_Stati");
         IDataAccessObject doaArten = getDataAccessObject("STA_Arten");
         IDataAccessObject doaMedien = getDataAccessObject("STA_Medien");
         IDataAccessObject doaPrioritäten = getDataAccessObject("STA_Prioritaeten");
         IDataAccessObject doaStaktionskategorien = getDataAccessObject("STAktionskategorien");

         IDataAccessObject doaNachrichten_Details = getDataAccessObject("NachrichtenVorlage");
         IDataAccessObject doaNachrichten_KategorieV = getDataAccessObject("Nachrichten_KategorieVorlage");
         try
         {
            // Language and user are set on status, kinds, media and priorities only. The
            // action-category, template and template-category objects run without them.
            doaStatus.Sprache = Sprache;
            doaStatus.User = User;
            doaArten.Sprache = Sprache;
            doaArten.User = User;
            doaMedien.Sprache = Sprache;
            doaMedien.User = User;
            doaPrioritäten.Sprache = Sprache;
            doaPrioritäten.User = User;

            // All seven queries receive the same param array unchanged, whatever each query
            // expects.
            dsTmp.Tables.Add(doaStatus.GetDaten(param));
            dsTmp.Tables.Add(doaArten.GetDaten(param));
            dsTmp.Tables.Add(doaMedien.GetDaten(param));
            dsTmp.Tables.Add(doaPrioritäten.GetDaten(param));
            dsTmp.Tables.Add(doaStaktionskategorien.GetDaten(param));

            dsTmp.Tables.Add(doaNachrichten_Details.GetDaten(param));

            dsTmp.Tables.Add(doaNachrichten_KategorieV.GetDaten(param));

            // Clear keeps the table schemas in DsDaten and drops their rows, so the merge refills
            // them.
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
         IDataAccessObject doaNachrichten_Details = getDataAccessObject("NachrichtenVorlage", true);
         IDataAccessObject doaNachrichten_KategorieV = getDataAccessObject("Nachrichten_KategorieVorlage", true);

         try
         {
            // The template table is written before the template-category table. A failure in
            // either rolls back both and rethrows.
            BeginnTran();
            doaNachrichten_Details.Update(DsDaten.Tables["NachrichtenVorlage"]);
            doaNachrichten_KategorieV.Update(DsDaten.Tables["Nachrichten_KategorieVorlage"]);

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
