/*
 * Event arguments that carry an array of DataRow objects to handlers.
 */
using System;
using System.Data;

namespace Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline
{
    public class ApplyToChecklistEventArgs : EventArgs
    {
        public DataRow[] Rows { get; set; }
    }
}
