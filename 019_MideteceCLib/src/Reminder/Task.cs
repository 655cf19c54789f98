/*
 * Holds one scheduled web-service task together with its provider and detail steps.
 */
using System;
using System.Collections.Generic;

namespace Midetec.eCLib.Reminder
{
  public class Task
  {
    #region Constructors

    /// <summary>
    /// Each new Task gets a fresh TransactionId and an empty detail list, so details can be added
    /// right away.
    /// </summary>
    public Task()
    {
        TaskDetails = new List<TaskDetails>();
        TransactionId = Guid.NewGuid();
    }
    #endregion

    #region Properties

    public Guid PK_WSTask { get; set; }
    public Guid TransactionId { get; set; }
    public ProviderInfo ProviderInfo { get; set; }
    public DateTime LastExecuted { get; set; }

    public bool Executed { get; set; }
    public ExecutionStatus Status { get; set; }
    public List<TaskDetails> TaskDetails { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Persists only Executed and Status, through TaskUpdater.
    /// </summary>
    public void Update()
    {
      TaskUpdater taskUpdater = new TaskUpdater();
      taskUpdater.Update(this);
    }

    #endregion
  }
}
