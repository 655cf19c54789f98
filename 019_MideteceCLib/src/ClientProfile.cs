/*
 * Loads and saves ClientProfile data. GetDaten replaces DsDaten's rows with the ClientProfileMain
 * result for the given parameters plus the ClientProfile result for two null parameters.
 * GetClientProfileGroupDataRow reloads one group's profile rows and facility rows for a person
 * into two tables named after a tab. Update writes ClientProfileMain before ClientProfile in one
 * transaction, and the metadata holds only the OrganicCertificationStatus lookup.
 */
using System;
using System.Data;

using ValnoVio.eCInterfaces;

namespace Midetec.eCLib
{
  public class ClientProfile : eCDataLib, IDataLib
  {
    private static DataSet _dsMeta;

    public ClientProfile()
    {
    }

    protected override DataSet _DsMeta { get => _dsMeta; set => _dsMeta = value; }


    public override void GetMetaDaten()
    {
      if (DsMeta != null) DsMeta.Dispose();
      DsMeta = new DataSet();

      DsMeta.Tables.Add(GetHilfsDatenLeer("OrganicCertificationStatus", eCDataLib.StDeletedRow.Show));
    }

    public void GetDaten(string[] param)
    {
      //param - nichts für Dataset -> alles vom User
      DsDaten.Clear();

      IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ClientProfileMain");
      DsDaten.Merge(da.GetDaten(param));

      IDataAccessLayerBase.IDataAccessObject da2 = getDataAccessObject("ClientProfile");
      DsDaten.Merge(da2.GetDaten(new string[2]));
    }

    public void GetClientProfileGroupDataRow(string FK_Person, string FK_Gruppe, string TabName)
    {
      DataTable dt;

      //Erstmal alle Rows entfernen
      string tableName = TabName.Replace("tab", "");

      // Replace removes every "tab" in the name, so tabDelivery yields the tables Delivery and
      // DeliveryFacility; Clear drops rows but keeps the table and its columns for the merge.
      if (DsDaten.Tables.Contains(tableName))
      {
        DsDaten.Tables[tableName].Clear();
      }


      IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ClientProfile");
      dt = da.GetDaten(new string[] { FK_Person, FK_Gruppe });
      dt.TableName = tableName;
      DsDaten.Merge(dt);


      tableName += "Facility";
      if (DsDaten.Tables.Contains(tableName))
      {
        DsDaten.Tables[tableName].Clear();
      }

      IDataAccessLayerBase.IDataAccessObject da2 = getDataAccessObject("ClientProfileFacility");
      dt = da2.GetDaten(new string[] { FK_Person, FK_Gruppe });
      dt.TableName = tableName;
      DsDaten.Merge(dt);

    }

    public void Update()
    {
      IDataAccessLayerBase.IDataAccessObject da = getDataAccessObject("ClientProfileMain", true);
      IDataAccessLayerBase.IDataAccessObject da1 = getDataAccessObject("ClientProfile", true);

      // A failure in either table rolls back both and rethrows.
      try
      {
        BeginnTran();
        da.Update(DsDaten.Tables["ClientProfileMain"]);
        da1.Update(DsDaten.Tables["ClientProfile"]);
        CommitTran();

      }
      catch
      {
        RollBackTran();
        throw;
      }
    }

  }
}
