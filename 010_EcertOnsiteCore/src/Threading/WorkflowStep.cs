/*
 * Pairs a name with an EventHandler and an argument object. The owning WorkflowWorker assigns
 * Worker and moves Status through Pending, InProgress and then Finished or Error as it runs the
 * step.
 */
using System;

namespace Ecert.Onsite.Core.Threading
{
    /// <summary>
    /// Defines an step to execute by an work flow worker.
    /// </summary>
    public class WorkflowStep
    {
        public WorkflowStep()
        {
        }

        public WorkflowStep(string name, EventHandler callingDelegate, object args)
        {
            Name = name;
            Delegate = callingDelegate;
            Args = args;
        }

        /// <summary>
        /// Assigned by WorkflowWorker.ResetSteps, so it stays null until the step list has been
        /// reset or run.
        /// </summary>
        public WorkflowWorker Worker { get; internal set; }

        public object Args { get; set; }

        /// <summary>
        /// Invoked with the step itself as sender. It may set Status to Skipped, which the worker
        /// keeps.
        /// </summary>
        public EventHandler Delegate { get; set; }

        public string Name { get; set; }

        #region Status

        private WorkflowStepStatus m_status;

        public WorkflowStepStatus Status
        {
            get { return m_status; }
            set
            {
                m_status = value;
            }
        }
        #endregion


    }
}
