/*
 * Loads and saves workflow roles. GetDaten replaces the rows in DsDaten with a fresh search
 * result, and Update writes the WorkflowRolle table in a transaction. The lookup set holds a group
 * list.
 */
using ValnoVio.eCInterfaces;
using System.Data;
using BusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.ActiveDirectoryAccess;

namespace Midetec.eCLib
{
    public class WorkflowRolle : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return WorkflowRolle._dsMeta; }
            set { WorkflowRolle._dsMeta = value; }
        }

        public WorkflowRolle()
            : base() { }

        public override void GetMetaDaten()
        {
            (DsMeta = new DataSet()).Tables.Add(GetGruppen("0", "Gruppe", false, false, false)); // ohne sich selbst, ohne Namen
        }

        public void GetDaten(string[] param)
        {
            DataSet dsDaten = new DataSet();
            IDataAccessObject oDaoWorkflowRolle = getDataAccessObject("WorkflowRolle");
            dsDaten.Tables.Add(oDaoWorkflowRolle.GetDatenSuche(param));
            // Clear empties every table in DsDaten but keeps their schema. Merge then adds the new
            // rows, so any earlier unsaved changes are discarded.
            this.DsDaten.Clear();
            this.DsDaten.Merge(dsDaten);
        }

        public void Update()
        {
			try
			{
				IDataAccessObject oDaoWorkflowRolle = getDataAccessObject("WorkflowRolle");
				BeginnTran();
				oDaoWorkflowRolle.Update(this.DsDaten.Tables["WorkflowRolle"]);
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
