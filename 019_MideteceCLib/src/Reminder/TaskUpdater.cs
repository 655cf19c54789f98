/*
 * Writes a task's Executed flag and Status back to its WSTasks row.
 */
using System.Data;

namespace Midetec.eCLib.Reminder
{
  public class TaskUpdater : eCDataLib
  {
    public void Update(Task task)
    {
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTasks");

      DataTable dataTable = dao.GetDaten(new string[] { task.PK_WSTask.ToString() });

      // Values are set only when exactly one row matches. A failed save is rolled back and not
      // rethrown, so the caller gets no error.
      if (dataTable.Rows.Count == 1)
      {
        DataRow row = dataTable.Rows[0];

        row["Executed"] = task.Executed;
        row["StatusId"] = task.Status;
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
