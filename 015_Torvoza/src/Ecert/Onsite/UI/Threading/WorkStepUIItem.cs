using Ecert.Onsite.Core.Threading;

namespace Ecert.Onsite.UI.Threading
{
    /// <summary>
    /// One row of the WorkflowWorkerForm grid; the grid's column keys are these property names.
    /// </summary>
    public class WorkStepUIItem
    {
        public string Name { get; set; }

        public string Status { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The step the row shows; the form finds a step's row by this reference.
        /// </summary>
        public WorkflowStep WorkflowStep { get; set; }
    }
}
