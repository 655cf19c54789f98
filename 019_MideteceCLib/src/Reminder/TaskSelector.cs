/*
 * Loads tasks from the WSTasks lookup and fills each one with its provider and details. Every
 * public Select passes a positional key array: id first, then the not-executed flag, then the
 * status name, where null means no filter. Each task row then costs one provider query and one
 * detail query. Each detail adds three queries for its method, plus parsing of its parameter text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Midetec.eCLib.Reminder
{
  public class TaskSelector : eCDataLib
  {
    /// <summary>
    /// Adds one TaskDetails for each row of WSTaskDetailsAll belonging to the task, in row order.
    /// </summary>
    private void Select(Task task)
    {
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTaskDetailsAll");


      foreach (DataRow row in dao.GetDaten(new string[] { task.PK_WSTask.ToString() }).AsEnumerable())
      {
        TaskDetails details = new TaskDetails();
        details.PK_WSTaskDetails = row.Field<Guid>("PK_WSTaskDetails");

        // LastExecuted may be null. StatusID must be an int column, and it is cast to
        // ExecutionStatus without checking the value.
        details.LastExecuted = row.Field<DateTime?>("LastExecuted");
        details.Status = (ExecutionStatus)row.Field<int>("StatusID");

        Guid PK_WSMethod = row.Field<Guid>("fk_WSMethod");
        PrepareMethod prepareMethod = new PrepareMethod();
        details.MethodInfo = prepareMethod.Prepare(PK_WSMethod);

        string parameters = row.Field<string>("parameter");
        details.Parameter = parameters;

        PrepareParameter prepareParameter = new PrepareParameter();
        details.ParameterInfos = prepareParameter.Prepare(parameters);

        task.TaskDetails.Add(details);
      }
    }

    private List<Task> SetTaskValues(DataTable dataTable)
    {
      List<Task> taskList = new List<Task>();


      foreach (DataRow row in dataTable.AsEnumerable())
      {
        Task task = new Task();

        task.PK_WSTask = row.Field<Guid>("PK_WSTasks");
        task.Executed = row.Field<bool>("Executed");
        // Field<DateTime> and Field<bool> throw on a null column, so these columns must be filled
        // in every row.
        task.LastExecuted = row.Field<DateTime>("LastExecuteTime");

        int statusId = row.Field<int>("StatusID");
        task.Status = (ExecutionStatus)statusId;

        Guid PK_Provider = row.Field<Guid>("FK_Provider");
        // The provider is loaded in its constructor, one query per task, which throws if no
        // provider row is found.
        task.ProviderInfo = new ProviderInfo(PK_Provider);

        this.Select(task);

        taskList.Add(task);
      }

      return taskList;
    }
    public Task[] Select(Guid PK_WSTask)
    {
      List<Task> taskList = new List<Task>();
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTasks");
      using (DataTable dataTable = dao.GetDaten(new string[] { PK_WSTask.ToString() }))
      {
        return SetTaskValues(dataTable).ToArray();
      }
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="notexecuted">true =problembehaftet / false =alle</param>
    /// <returns></returns>
    public Task[] Select(bool notexecuted = true)
    {
      List<Task> taskList = new List<Task>();
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTasks");
      // The null first key leaves the id unfiltered, and the flag is sent as "True" or "False".
      using (DataTable dataTable = dao.GetDaten(new string[] { null, notexecuted.ToString() }))
      {
        return SetTaskValues(dataTable).ToArray();
      }
    }

    public Task[] Select(ExecutionStatus executionStatus = ExecutionStatus.None)
    {
      List<Task> taskList = new List<Task>();
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTasks");
      // The status is sent by name, for example "None", not by number.
      using (DataTable dataTable = dao.GetDaten(new string[] { null, null, executionStatus.ToString() }))
      {
        return SetTaskValues(dataTable).ToArray();
      }
    }

    public Task[] Select(Selector selector)
    {
      List<Task> taskList = new List<Task>();
      IDataAccessLayerBase.IDataAccessObject dao = this.getDataAccessObject("WSTasks");

      // Each filter left null becomes a null key, so an all-null Selector applies no filter on
      // these three keys.
      using (DataTable dataTable =
                dao.GetDaten(new string[] { 
                    selector.PK_WSTask == null? null : selector.PK_WSTask.ToString(),
                    selector.NotExecuted == null? null : selector.NotExecuted.ToString(),
                    selector.ExecutionStatus_ == null? null : selector.ExecutionStatus_.ToString()}))
      {
        return SetTaskValues(dataTable).ToArray();
      }
    }
  }
}
