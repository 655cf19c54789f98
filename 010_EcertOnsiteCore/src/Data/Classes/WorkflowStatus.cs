/*
 * Wraps one row that links a workflow status to a step. ID is the link key, IDStatus is the status
 * key, and ToString returns Name so bound lists show the label.
 */
using System;

using ValnoVio.Shared;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class WorkflowStatus : DataRowContainer
    {
        public WorkflowStatus(DataRow row) : base(row)
        {
        }

        public Guid ID
        {
            get { return this.GetValue<Guid>("PK_WfStatusZuWfSchritt", Guid.Empty); }
        }

        public Guid IDStatus
        {
            get { return this.GetValue<Guid>("FK_WfStatus", Guid.Empty); }
        }

        public string Name
        {
            get { return this.GetValue<string>("Bezeichnung", ""); }
        }

        #region Overrides

        public override string ToString()
        {
            return this.Name;
        }

        #endregion Overrides
    }
}
