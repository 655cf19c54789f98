/*
 * Maintains a person's VerknuepfungZuPerson links whose link type is flagged CBStaffMember=1.
 * GetMetaDaten keeps only those link types and their categories. GetDaten loads the persons
 * returned for param[1] and param[2] into DsMetaDaten, keeps the matching links, copies contact
 * fields from each linked person, and merges it all into DsDaten. GetDaten reads the filtered link
 * types from DsMetaDaten, and Update writes deleted links first, then the rest, in one
 * transaction.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class StaffResponsibility : eCDataLib, IDataLib
  {
    private static DataSet _dsMeta;

    protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }

    #region Constructor
    public StaffResponsibility()
    {
    }
    public static string OBJEKT = "STAFF_RESPONSIBILITY";
    private static string TableName = "StaffResponsibility";
    #endregion

    #region IDaten Members
    public override void GetMetaDaten()
    {
      DsMeta = new DataSet();
      DataSet tmp = DsMeta;

      try
      {
        DataTable dtVerknuepfungsart = FillDatenTable(TABLENAME_VERKNUEPFUNGSART);
        DataTable dtVerknuepfungsartFiltered = dtVerknuepfungsart.Clone();

        // Clone copies schema and table name and ItemArray copies values, so the filtered table
        // keeps the source name that GetDaten looks up; AcceptChanges marks the copies Unchanged.
        foreach (DataRow row in dtVerknuepfungsart.Select("CBStaffMember=1"))
          dtVerknuepfungsartFiltered.Rows.Add(row.ItemArray);

        dtVerknuepfungsartFiltered.AcceptChanges();

        DataTable dtKategorie = FillDatenTable(TABLENAME_VERKNUEPFUNGSKATEGORIE);
        DataTable dtKategorieLoc = dtKategorie.Clone();

        foreach (DataRow row in dtVerknuepfungsartFiltered.Rows)
        {
          // Categories are collected per kept link type by matching FK_VerknuepfungsartZuPerson
          // against its key.
          foreach (DataRow rowKategorie in dtKategorie.Select(string.Format("FK_VerknuepfungsartZuPerson='{0}'",row["PK_VerknuepfungsartZuPerson"])))
            dtKategorieLoc.Rows.Add(rowKategorie.ItemArray);
        }
        dtKategorieLoc.AcceptChanges();

        tmp.Tables.Add(dtVerknuepfungsartFiltered);
        tmp.Tables.Add(dtKategorieLoc);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    public void GetDaten(string[] param)
    {
      //param[0] FK_Person
      //param[1] FK_Mandant
      //param[2] TimeStampDatum

      IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(TableName);
      DsDaten.Clear();

      // The person table is dropped and fetched again on each call, since Clear on DsDaten leaves
      // DsMetaDaten untouched.
      if (DsMetaDaten.Tables.Contains(string.Format("hil{0}",TableName))) DsMetaDaten.Tables.Remove(string.Format("hil{0}", TableName));
      DataTable dtPersonen = da.GetDaten(new string[] { param[1], param[2] });
      dtPersonen.TableName = string.Format("hil{0}",TableName);
      DsMetaDaten.Merge(dtPersonen);

      DataTable dtVerk = FillDatenTable(TABLENAME_VERKNUEPFUNG, new string[] { param[0], "0" });
      DataTable dtVerkLoc = dtVerk.Clone();

      foreach (DataRow row in DsMetaDaten.Tables[TABLENAME_VERKNUEPFUNGSART].Rows)
      {
        // Links are matched on their FK_VerknuepfungsartZuPerson against each staff link type key, so
        // only links that belong to a staff link type are kept.
        foreach (DataRow rowVerk in dtVerk.Select(string.Format("FK_VerknuepfungsartZuPerson='{0}'",row["PK_VerknuepfungsartZuPerson"])))
          dtVerkLoc.Rows.Add(rowVerk.ItemArray);
      }

      // These five columns exist only on this copy and are filled from the person found by
      // FK_Zugeordnete_Person. Rows.Find needs a primary key on the person table, and a link whose
      // person is missing keeps nulls.
      dtVerkLoc.Columns.Add(new DataColumn("Strasse", typeof(string)));
      dtVerkLoc.Columns.Add(new DataColumn("PLZ", typeof(string)));
      dtVerkLoc.Columns.Add(new DataColumn("Ort", typeof(string)));
      dtVerkLoc.Columns.Add(new DataColumn("Telefon", typeof(string)));
      dtVerkLoc.Columns.Add(new DataColumn("EMail", typeof(string)));
      // new Guid throws FormatException unless param[0] is a Guid string.
      dtVerkLoc.Columns["FK_Person"].DefaultValue = new Guid(param[0]);
      dtVerkLoc.Columns["Del"].DefaultValue = 0;

      foreach (DataRow row in dtVerkLoc.Rows)
      {
        DataRow rowPerson = dtPersonen.Rows.Find(row["FK_Zugeordnete_Person"]);
        if (rowPerson != null)
        {
          foreach (string fld in new string[] { "Strasse", "PLZ", "Ort", "Telefon", "EMail" })
          {
            row[fld] = rowPerson[fld];
          }
        }
      }

      // AcceptChanges stops copied rows and filled contact fields from counting as changes, and
      // removing the old table keeps rows of an earlier call out of the merge.
      dtVerkLoc.AcceptChanges();
      if (DsDaten.Tables.Contains(dtVerkLoc.TableName)) DsDaten.Tables.Remove(dtVerkLoc.TableName);
      DsDaten.Merge(dtVerkLoc);
      DsDaten.Merge(DsMetaDaten);
    }

    public void Update()
    {
      IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject(TABLENAME_VERKNUEPFUNG, true);
      BeginnTran();

      try
      {
        // Deleted rows go first as an array, then the whole table with its remaining changes.
        da.Update(DsDaten.Tables[TABLENAME_VERKNUEPFUNG].Select((string)null,(string)null,DataViewRowState.Deleted));
        da.Update(DsDaten.Tables[TABLENAME_VERKNUEPFUNG]);
        CommitTran();
      }
      catch
      {
        RollBackTran();
        throw;
      }
    }
    #endregion

    #region private Members
    /// <summary>
    /// Builds a comma list of quoted category keys for the first staff link type, e.g. two rows
    /// give 'a','b' once Substring cuts the trailing comma.
    /// </summary>
    private string GetVerknuepfungsartKategorien()
    {
      StringBuilder sbKategorien = new StringBuilder();

      DataRow[] foundRows = DsMetaDaten.Tables[TABLENAME_VERKNUEPFUNGSKATEGORIE].Select(string.Format("FK_VerknuepfungsartZuPerson='{0}'", GetVerknuepfungsartZuPerson()));
        
      foreach (DataRow row in foundRows)
      {
        sbKategorien.Append("'");
        sbKategorien.Append(TB.strToGuid(StringFromColumn(row, "PK_KategorieZuVerknuepfungsart")));
        sbKategorien.Append("'");
        sbKategorien.Append(",");
      }

        return sbKategorien.ToString().Substring(0, sbKategorien.Length - 1);
    }

    public static string TABLENAME_VERKNUEPFUNG = "VerknuepfungZuPerson";
    public static string TABLENAME_VERKNUEPFUNGSART = "VerknuepfungsartZuPerson";
    public static string TABLENAME_VERKNUEPFUNGSKATEGORIE = "KategorieZuVerknuepfungsartLoc";

    /// <summary>
    /// Key of the first link type with CBStaffMember=1 in the metadata.
    /// </summary>
    public Guid GetVerknuepfungsartZuPerson()
    {
      return TB.strToGuid(StringFromColumn(DsMetaDaten.Tables[TABLENAME_VERKNUEPFUNGSART].Select("CBStaffMember=1").FirstOrDefault(), "PK_VerknuepfungsartZuPerson"));
    }

    #endregion
  }
}
