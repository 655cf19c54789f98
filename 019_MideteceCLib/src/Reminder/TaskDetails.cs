/*
 * One step of a task: a method, its raw parameter text and the ParameterInfos parsed from that
 * text.
 */
using System;

namespace Midetec.eCLib.Reminder
{
  public class TaskDetails
  {
    public Guid PK_WSTaskDetails { get; set; }
    public MethodInfo MethodInfo { get; set; }
    public ParameterInfo[] ParameterInfos { get; set; }
    public string Parameter { get; set; }
    public DateTime? LastExecuted { get; set; }
    public ExecutionStatus Status { get; set; }

    #region Methods

    /// <summary>
    /// Only Status is written back, through TaskDetailsUpdater.
    /// </summary>
    public void Update()
    {
      TaskDetailsUpdater detailsUpdater = new TaskDetailsUpdater();
      detailsUpdater.Update(this);
    }

    #endregion
  }
}
