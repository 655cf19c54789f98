/*
 * Records one call of a task detail, with its status and transaction, as a new row. The row is
 * built on the WSTaskDetailCalls schema and saved in a transaction.
 */
using System;
using System.Data;

namespace Midetec.eCLib.Reminder
{
  public class TaskDetailsCallInserter : eCDataLib
  {
    public void Update(TaskDetails taskDetail, ExecutionStatus executionStatus, Guid transactionId)
    {
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTaskDetailCallsSchema");

      // The schema query supplies the table whose columns the new row follows.
      DataTable callDataTable = dao.GetDaten();

      DataRow row = callDataTable.NewRow();

      // Each call gets a key of its own; the detail key goes to FK_WSTaskDetails.
      row["PK_WSTaskDetailCall"] = Guid.NewGuid();
      row["FK_WSTaskDetails"] = taskDetail.PK_WSTaskDetails;
      row["TransactionId"] = transactionId;
      row["StatusId"] = executionStatus;

      callDataTable.Rows.Add(row);

      try
      {
        IDataAccessLayerBase.IDataAccessObject daoCall = this.getDataAccessObject("WSTaskDetailCalls");        
        BeginnTran();
        daoCall.Update(callDataTable);
        CommitTran();
      }
      catch 
      {
        // A failed save is rolled back and swallowed, so the caller is not told that the call went
        // unrecorded.
        RollBackTran();
      }
      
   
    }
  }
}
