/*
 * Loads WorkflowUebergangToParameter rows for one fkWorkflowUebergang key through addDsTable, with
 * a second overload that also passes a module key and an execution type. Update and UpdateModule
 * both write the DsDaten table named WorkflowUebergangToParameter, each through its own data
 * access object and without a transaction.
 */
using System;
using ValnoVio.eCInterfaces;
using IBusinessLayerBase;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class WorkflowUebergangToParameter : eCDataLib, IDataLib
    {
        public void GetDaten(Guid fkWorkflowUebergang)
        {
            addDsTable("WorkflowUebergangToParameter", fkWorkflowUebergang.ToString());
        }
        public void GetDaten(Guid fkWorkflowUebergang, String fkModule, int execType)
        {
            // execType is passed as its decimal string, for example 2 becomes "2".
            addDsTable("WorkflowUebergangToParameterToModule", "WorkflowUebergangToParameter", true, fkWorkflowUebergang.ToString(), fkModule, execType.ToString());
        }

        public override void GetMetaDaten()
        {
            DsMetaDaten.Tables.Add(this.GetHilfsDatenLeer("ExecutionType", StDeletedRow.Show));
        }

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
            IDataAccessObject dao = getDataAccessObject("WorkflowUebergangToParameter");
            dao.Update(DsDaten.Tables["WorkflowUebergangToParameter"]);
        }
        public void UpdateModule()
        {
            IDataAccessObject dao = getDataAccessObject("WorkflowUebergangToParameterToModule");
            dao.Update(DsDaten.Tables["WorkflowUebergangToParameter"]);
        }
        #endregion
    }
}
