/*
 * Wraps one workflow action row for a step, with its Guid key, its action text and its display
 * name. It also fetches the transitions that belong to the action.
 */
using System;
using System.Linq;

using ValnoVio.Shared;
using System.Data;

namespace Ecert.Onsite.Core.Data.Classes
{
    public class WorkflowAktion : DataRowContainer
    {
        public WorkflowAktion(DataRow row)
            : base(row)
        {
        }

        public Guid ID
        {
            get { return this.GetValue<Guid>("PK_WfAktionZuWfSchritt", Guid.Empty); }
        }

        public string Aktion
        {
            get { return this.GetValue<string>("Aktion", ""); }
        }

        public string Name
        {
            get { return this.GetValue<string>("Bezeichnung", ""); }
        }

        public WorkflowUebergang[] GetWorkflowUebergaenge()
        {
            // The filter compares FK_WfAktionZuWfSchritt with this action's ID written as quoted
            // text, so only transitions whose IDAktionZuSchritt matches are built, for example
            // '<guid>'.
            var list = BuildObjectListFromRows<WorkflowUebergang>(
                "WorkflowUebergang",
                string.Format("FK_WfAktionZuWfSchritt = '{0}'", this.ID),
                "");
            return list.ToArray();
        }

        #region Overrides

        public override string ToString()
        {
            return this.Name;
        }

        #endregion Overrides
    }
}
