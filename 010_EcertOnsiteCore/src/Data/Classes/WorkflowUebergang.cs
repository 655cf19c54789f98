/*
 * Wraps one workflow transition row that holds two Guid keys: the status-to-step link and the
 * action-to-step link. WorkflowAktion filters on the second of these.
 */
using System;

using ValnoVio.Shared;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class WorkflowUebergang : DataRowContainer
    {
        public WorkflowUebergang(DataRow row) : base(row)
        {
        }

        public Guid IDStatusZuSchritt
        {
            get { return this.GetValue<Guid>("FK_WfStatusZuWfSchritt", Guid.Empty); }
        }

        public Guid IDAktionZuSchritt
        {
            get { return this.GetValue<Guid>("FK_WfAktionZuWfSchritt", Guid.Empty); }
        }
    }
}
