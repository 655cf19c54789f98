/*
 * States a workflow step moves through, from Pending to Finished, Error or Skipped.
 */
namespace Ecert.Onsite.Core.Threading
{
    public enum WorkflowStepStatus
  {
      Pending,

      InProgress,

      Finished,

      Error,

      Skipped
  }
}
