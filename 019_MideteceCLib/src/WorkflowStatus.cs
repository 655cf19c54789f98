/*
 * Loads and saves workflow statuses in the same replace-then-merge way as the role class. Before
 * merging, it sets defaults for the user, the timestamp and the name. The lookup set is empty.
 */
using System;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.ActiveDirectoryAccess;
using IBusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using BusinessLayerBase;

namespace Midetec.eCLib
{
    public class WorkflowStatus : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return WorkflowStatus._dsMeta; }
            set { WorkflowStatus._dsMeta = value; }
        }

        public WorkflowStatus()
            : base() { }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet(); 
        }

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();
            IDataAccessObject oDaoWorkflowStatus = getDataAccessObject("WorkflowStatus");
            dsDaten.Tables.Add(oDaoWorkflowStatus.GetDatenSuche(param));
            // New status rows default to the current ticket user's key, parsed into a Guid, and to
            // today's date with no time part. These defaults are set on the freshly loaded table,
            // before Merge.
            dsDaten.Tables["WorkflowStatus"].Columns["FK_User"].DefaultValue = new Guid(((IUserLight)(BusinessLayerBase.BusinessBaseObject.Ticket.User)).PK_User);
            dsDaten.Tables["WorkflowStatus"].Columns["TimeStamp"].DefaultValue = DateTime.Today;
            dsDaten.Tables["WorkflowStatus"].Columns["Bezeichnung"].DefaultValue = "";
            // Clearing before Merge replaces earlier rows instead of stacking a second load on top
            // of them.
            this.DsDaten.Clear();
            this.DsDaten.Merge(dsDaten);
        }

        public void Update()
        {
            try
            {
                IDataAccessObject oDaoWorkflowStatus = getDataAccessObject("WorkflowStatus");
                BeginnTran();
                oDaoWorkflowStatus.Update(this.DsDaten.Tables["WorkflowStatus"]);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }
    }
}
