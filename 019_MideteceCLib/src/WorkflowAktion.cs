/*
 * Handles workflow actions through two separate table paths. GetDaten and Update work on the
 * WorkflowAktion table. GetWfAktionenJaNein and UpdateWfAktionen work on WorkflowAktionen. Each
 * Update writes its one table in its own transaction and rolls back and rethrows on failure. The
 * lookup set holds only the STAktionen result.
 */
using System.Diagnostics.CodeAnalysis;
using ValnoVio.eCInterfaces;
using System.Data;
using Midetec.ActiveDirectoryAccess;
using IDataAccessLayerBase;
using DataAccessLayerBase;
using BusinessLayerBase.Authentication;
using Midetec.Core;
using BusinessLayerBase.PA;
using BusinessLayerBase;
using ValnoVio.Shared;
using IBusinessLayerBase;
using Midetec.eCMessages;

namespace Midetec.eCLib
{
    public class WorkflowAktion : eCDataLib, IDataLib
    {
        static DataSet _dsMeta;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public WorkflowAktion()
            : base()
        {
        }

        public override void GetMetaDaten()
        {
            DataSet dsMeta = DsMeta = new DataSet(); // Meta-daten neu aufbauen

            IDataAccessObject oDaoAktionen = getDataAccessObject("STAktionen");
            DataTable dt1 = oDaoAktionen.GetDaten("-1"); // Leeres Ergebnis wg best. Meta-daten
            dt1.TableName = "hilSTAktionen";
            dsMeta.Tables.Add(dt1);
        }

        public void GetDaten(string[] param)
        {
            IDataAccessObject oDao = getDataAccessObject("WorkflowAktion");
            this.addDsTable(oDao.GetDatenSuche(param));
            // After the search result is added, the metadata tables are merged into DsDaten as
            // well.
            this.mergeMetadatenToDsDaten();
        }

		public void GetWfAktionenJaNein(bool isAdmin)
		{
            // The admin flag is passed as the single parameter "1" or "0".
            this.addDsTable("WorkflowAktionen", isAdmin ? "1" : "0");
		}

		/// <summary>
		/// GetWfAktionenJaNein must have run first; otherwise Tables["WorkflowAktionen"] is null.
		/// </summary>
		public void UpdateWfAktionen()
		{
			IDataAccessObject oDaoWorkflowAktionen = getDataAccessObject("WorkflowAktionen", true);

			try
			{
				BeginnTran();
                oDaoWorkflowAktionen.Update(this.DsDaten.Tables["WorkflowAktionen"]);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				throw;
			}
		}

		public void Update()
        {
            IDataAccessObject oDaoWorkflowAktion = getDataAccessObject("WorkflowAktion", true);

			try
			{
				BeginnTran();
				oDaoWorkflowAktion.Update(this.DsDaten.Tables["WorkflowAktion"]);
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
