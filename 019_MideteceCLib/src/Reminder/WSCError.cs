/*
 * Stores one error row for a failed task detail call. The row is built on the WSCError schema and
 * saved in a transaction.
 */
using System;
using System.Data;

namespace Midetec.eCLib.Reminder
{
  public class WSCError : eCDataLib
  {
    public void Update(TaskDetails taskDetail, Exception outerException, Guid transactionId)
    {
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSCErrorSchema");

      DataTable wscErrorDataTable = dao.GetDaten();

      DataRow row = wscErrorDataTable.NewRow();

      // Only the outer message and type are kept, inner exceptions are not recorded, and ErrorCode
      // is always empty.
      row["Error"] = outerException.Message;
      row["ErrorCode"] = string.Empty;
      row["TransactionId"] = transactionId;
      // InternError receives the detail's raw parameter text.
      row["InternError"] = taskDetail.Parameter;
      row["ExceptionType"] = outerException.GetType().ToString();

      wscErrorDataTable.Rows.Add(row);

      try
      {
        IDataAccessLayerBase.IDataAccessObject daoCall = this.getDataAccessObject("WSCError");
        BeginnTran();
        daoCall.Update(wscErrorDataTable);
        CommitTran();
      }
      catch
      {

        // A failed save is rolled back and not rethrown.
        RollBackTran();
      }
    }
  }
}
