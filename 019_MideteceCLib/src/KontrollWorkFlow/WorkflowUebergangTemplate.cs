/*
 * Edits workflow transition templates together with their transitions per workflow and their
 * linked KonZert workflows. GetDaten loads the template table and both detail tables. The two
 * ZuTemplate methods then narrow each detail table's default view to one template, reloading from
 * the database only when asked to or when nothing cached matches. Update saves all three tables in
 * a single transaction.
 */
using System;
using System.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib.KontrollWorkFlow
{
    public class WorkflowUebergangTemplate : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so the meta data behind _DsMeta is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get
            {
                return _dsMeta;
            }
            set
            {
                _dsMeta = value;
            }
        }

        public WorkflowUebergangTemplate()
            : base()
        {}

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            var daoWF = getDataAccessObject("WorkflowsSetUpProdukt");
            DsMeta.Tables.Add(daoWF.GetDaten());
            // The loaded table is renamed so it is found as hilWorkflowsSetUpProdukt in the meta
            // set.
            DsMeta.Tables["WorkflowsSetUpProdukt"].TableName = "hilWorkflowsSetUpProdukt";
            DsMeta.Tables.Add(GetHilfsDaten("FristenKategorie", StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            // Loading the detail tables with Guid.Empty leaves their views filtered on an empty
            // template until one is chosen.
            RegisterAutoSetPK(addDsTable("WorkflowUebergangTemplate"));
            GetUebergaegeZuTemplate(System.Guid.Empty, System.Guid.Empty, true);
            GetKonzertworkflowZuTemplate(System.Guid.Empty, true);
        }

        public void GetKonzertworkflowZuTemplate(System.Guid pk_template, bool fetchNewFromDB)
        {
            string filter = string.Format("FK_WorkflowUebergangTemplate = '{0}'", pk_template);
            // The first call loads the table without parameters. Later calls reload for the
            // template when fetchNewFromDB is set or no cached row matches; Guid.Empty never
            // triggers a reload here.
            if (!DsDaten.Tables.Contains("WorkflowUebergangTemplateZuKonZertWorkflow"))
                addDsTable("WorkflowUebergangTemplateZuKonZertWorkflow");
            else if (pk_template != System.Guid.Empty && (fetchNewFromDB || DsDaten.Tables["WorkflowUebergangTemplateZuKonZertWorkflow"].Select(filter).Length == 0))
            {
                var dtKonZertWf = addDsTable("WorkflowUebergangTemplateZuKonZertWorkflow", "WorkflowUebergangTemplateZuKonZertWorkflow", true, true, pk_template.ToString());
            }
            // Whatever was loaded, the default view shows only rows of pk_template.
            DsDaten.Tables["WorkflowUebergangTemplateZuKonZertWorkflow"].DefaultView.RowFilter = filter;

        }

        public void GetUebergaegeZuTemplate(System.Guid pk_template, System.Guid FK_workflow, bool fetchNewFromDB)
        {
            string filter = string.Format("FK_WorkflowUebergangTemplate = '{0}' and PK_Workflow = '{1}' ",pk_template, FK_workflow);
            
            // Uses the same caching as GetKonzertworkflowZuTemplate, keyed on both template and
            // workflow. It has no Guid.Empty check, so an empty template can also trigger a
            // reload.
            if (!DsDaten.Tables.Contains("WfUebergangZuWfZuModuleZuWFTemplate"))
            {
                addDsTable("WfUebergangZuWfZuModuleZuWFTemplate");
            }
            else if (fetchNewFromDB || DsDaten.Tables["WfUebergangZuWfZuModuleZuWFTemplate"].Select(filter).Length == 0)
            {
                var dtUe = addDsTable("WfUebergangZuWfZuModuleZuWFTemplate", "WfUebergangZuWfZuModuleZuWFTemplate", true, true, pk_template.ToString(),FK_workflow.ToString());
            }
           
            DsDaten.Tables["WfUebergangZuWfZuModuleZuWFTemplate"].DefaultView.RowFilter = filter;
        }

        public void Update()
        {
            var dao = getDataAccessObject("WorkflowUebergangTemplate", true);
            var daoWF = getDataAccessObject("WfUebergangZuWfZuModuleZuWFTemplate", true); 
            var daoKonZWF = getDataAccessObject("WorkflowUebergangTemplateZuKonZertWorkflow", true);
            try
            {
                // Saves the template first, then the transitions, then the KonZert links, all in
                // one transaction; a failure in any of them rolls back all three and rethrows.
                BeginnTran();
                dao.Update(DsDaten.Tables["WorkflowUebergangTemplate"]);
                daoWF.Update(DsDaten.Tables["WfUebergangZuWfZuModuleZuWFTemplate"]);
                daoKonZWF.Update(DsDaten.Tables["WorkflowUebergangTemplateZuKonZertWorkflow"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                throw ex;
            }
        }
    }
}
