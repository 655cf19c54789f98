/*
 * Loads one release script task together with two branch lists for its release product, and loads
 * its script list in a separate call. The task and the list are saved in one transaction.
 */
namespace Midetec.eCLib
{
    using ValnoVio.eCInterfaces;
    using System;
    using System.Data;

    public class ReleaseScriptTodo : eCDataLib, IDataLib
    {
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

        public ReleaseScriptTodo() : base() { }

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
        }

        public void GetDaten(string[] param)
        {
            DsDaten.Clear();

            var iDataAccessObject = getDataAccessObject("ReleaseScriptTodo");

            // The returned table is merged into the cleared set. It must be named
            // ReleaseScriptTodo and hold at least one row, because the next lines read Rows[0].
            DsDaten.Merge(iDataAccessObject.GetDaten(param));

            // The same Branches fetch, keyed by the task's FK_ReleaseProdukt, is stored twice,
            // under hilBranchesFrom and hilBranchesTo, each with its own nothing-selected row. The
            // lookups right after rely on addDsTable placing the tables in DsDaten under those
            // names.
            addDsTable("Branches", "hilBranchesFrom", false, new string[] { null, DsDaten.Tables["ReleaseScriptTodo"].Rows[0]["FK_ReleaseProdukt"].ToString() });
            InsertRowForNothingSelected(DsDaten.Tables["hilBranchesFrom"]);
            addDsTable("Branches", "hilBranchesTo", false, new string[] { null, DsDaten.Tables["ReleaseScriptTodo"].Rows[0]["FK_ReleaseProdukt"].ToString() });
            InsertRowForNothingSelected(DsDaten.Tables["hilBranchesTo"]);
        }

        public void GetDatenScriptList(string[] param)
        {
            // Update also writes ReleaseScriptTodoList, so it expects this method to have loaded
            // that table beforehand.
            addDsTable("ReleaseScriptTodoList", param);
        }

        public void Update()
        {
            var daoReleaseScriptTodo = getDataAccessObject("ReleaseScriptTodo", true);
            var daoReleaseScriptTodoList = getDataAccessObject("ReleaseScriptTodoList", true);

            try
            {
                BeginnTran();

                daoReleaseScriptTodo.Update(DsDaten.Tables["ReleaseScriptTodo"]);
                daoReleaseScriptTodoList.Update(DsDaten.Tables["ReleaseScriptTodoList"]);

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
