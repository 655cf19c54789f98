/*
 * Reads and updates FristManagement rows. GetDaten fills a table from eCert_FristManagement@Sel
 * using positional filters from param, each passed through convert, plus the instance's Sprache,
 * and then fixes the primary key. InitUpdateCommands configures only the update command,
 * UP_FristManagement, which takes the row's key, Erledigt, dates, Frist, Zeiteinheit, Anmerkung
 * and Verlaengerung columns plus the current user; insert and delete commands are not set here.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Midetec.eCDal
{
  public class SanktionUndFrist : Dal
  {
    public SanktionUndFrist()
    {

    }

    protected override void InitUpdateCommands()
    {
      DataAdapter.UpdateCommand.Parameters.Clear();
      DataAdapter.UpdateCommand.CommandText = "UP_FristManagement";
      DataAdapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
      // The parameter name may differ from its source column; only the column name has to match
      // the filled table.
      DataAdapter.UpdateCommand.Parameters.Add("@PK_FristenManagement", SqlDbType.UniqueIdentifier, 0, "PK_FristManagement");
      DataAdapter.UpdateCommand.Parameters.Add("@Erledigt", SqlDbType.Bit, 0, "Erledigt");
      DataAdapter.UpdateCommand.Parameters.Add("@MaxDatum", SqlDbType.DateTime, 0, "MaxDatum");
      DataAdapter.UpdateCommand.Parameters.Add("@Frist", SqlDbType.Int, 0, "Frist");
      // Sizes 2 and 4000 set the maximum length sent for Zeiteinheit and Anmerkung; the other
      // parameters leave size 0.
      DataAdapter.UpdateCommand.Parameters.Add("@Zeiteinheit", SqlDbType.NVarChar, 2, "Zeiteinheit");
      DataAdapter.UpdateCommand.Parameters.Add("@Anmerkung", SqlDbType.NVarChar, 4000, "Anmerkung");
      DataAdapter.UpdateCommand.Parameters.Add("@FaelligAm", SqlDbType.DateTime, 0, "FaelligAm");
      DataAdapter.UpdateCommand.Parameters.Add("@Verlaengerung", SqlDbType.Bit, 0, "Verlaengerung");
      // User is captured once when this method runs, so every updated row sends that value.
      DataAdapter.UpdateCommand.Parameters.AddWithValue("@FK_User", User);

    }

    public override DataTable GetDaten(string[] param)
    {
      DataTable data = new DataTable();
      try
      {
        DataAdapter.SelectCommand.Parameters.Clear();
        DataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
        DataAdapter.SelectCommand.CommandText = "eCert_FristManagement@Sel";

        // param needs at least fourteen entries: indexes 0 to 9 and 11 to 13 are read, and index
        // 10 is never used because @Sprache takes the instance's Sprache instead. A twelve-entry
        // array fails at param[12] with IndexOutOfRangeException, which the catch rethrows.
        DataAdapter.SelectCommand.Parameters.AddWithValue("@IsFrist", convert(param[0]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kontrolle", convert(param[1]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Verantwortlich", convert(param[2]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_Kunde", convert(param[3]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KonZertSaison", convert(param[4]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_FristStatus", convert(param[5]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Modus", convert(param[6]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@HistMode", convert(param[7]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@PK_KonZertSammelauftrag", convert(param[8]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@AlleVonHauptVerantwortlichen", convert(param[9]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Sprache", Sprache);
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_TimeStatus", convert(param[11]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@Kunde", convert(param[12]));
        DataAdapter.SelectCommand.Parameters.AddWithValue("@FK_KDL", convert(param[13]));// Kdl Aufträge connecten mit Frist


        DataAccessLayerBase.DataAccessBaseObject.FillData(DataAdapter, data);

        data.TableName = "FristManagement";
        SetPK(data);
        // The key is set explicitly after SetPK, so the key column is PK_FristManagement. The
        // update parameter above reads this same column.
        data.PrimaryKey = new System.Data.DataColumn[] { data.Columns["PK_FristManagement"] };
      }
      catch (Exception exc)
      {
        throw exc;
      }
      finally
      {
        CleanUp();
      }
      return data;
    }
  }
}
