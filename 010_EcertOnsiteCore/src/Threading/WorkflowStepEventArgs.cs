/*
 * Event data for a worker's step notifications. The base type carries the step, the start variant
 * lets listeners set Skip, and the finish variant reports success and any exception.
 */
using System;

namespace Ecert.Onsite.Core.Threading
{
    public class WorkflowStepEventArgs : EventArgs
    {
        public WorkflowStepEventArgs(WorkflowStep step)
        {
            Step = step;
        }

        public WorkflowStep Step { get; internal set; }

    }

    public class WorkflowStepStartEventArgs : WorkflowStepEventArgs
    {
        public WorkflowStepStartEventArgs(WorkflowStep step, bool skip) : base(step)
        {
            Skip = skip;
        }

        /// <summary>
        /// The worker creates this as false and reads it after StepStarted. If true, the delegate
        /// is not called, no StepFinished is raised, and the step stays InProgress.
        /// </summary>
        public bool Skip { get; set; }
    }

    public class WorkflowStepFinishedEventArgs : WorkflowStepEventArgs
    {
        public WorkflowStepFinishedEventArgs(WorkflowStep step, bool success, Exception error)
            : base(step)
        {
            Success = success;
            Error = error;
        }

        public bool Success { get; set; }

        public System.Exception Error { get; set; }
    }
}
