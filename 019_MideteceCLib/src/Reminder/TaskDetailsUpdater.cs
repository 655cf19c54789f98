/*
 * Writes a task detail's Status back to its WSTaskDetails row.
 */
using System.Data;

namespace Midetec.eCLib.Reminder
{
  public class TaskDetailsUpdater : eCDataLib
  {
    public void Update(TaskDetails taskDetail)
    {
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTaskDetails");

      DataTable dataTable = dao.GetDaten(new string[] { taskDetail.PK_WSTaskDetails.ToString() });

      // Status is set only when exactly one row matches, and otherwise Update runs on the
      // unchanged table. Failures are rolled back and not rethrown.
      if (dataTable.Rows.Count == 1)
      {
        DataRow row = dataTable.Rows[0];

        row["StatusId"] = taskDetail.Status;
      }

      try
      {
        BeginnTran();
        dao.Update(dataTable);
        CommitTran();
      }
      catch
      {
        RollBackTran();
      }
    }
  }
}
