using System;
using System.Data;

namespace Midetec.eCLib.Reminder
{
  /// <summary>
  /// Records one call of a task detail under a transaction.
  /// </summary>
  public class TaskDetailsCallInserter : eCDataLib
  {
    public void Update(TaskDetails taskDetail, ExecutionStatus executionStatus, Guid transactionId)
    {
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTaskDetailCallsSchema");

      DataTable callDataTable = dao.GetDaten();

      DataRow row = callDataTable.NewRow();

      // The call key equals the detail key, so a second call for the same detail reuses the key.
      row["PK_WSTaskDetailCall"] = taskDetail.PK_WSTaskDetails;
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
        RollBackTran();
      }
      
   
    }
  }
}
