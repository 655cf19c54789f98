/*
 * Loads one workflow definition into DsDaten: the workflow row, its roles, steps, transitions,
 * messages, transition permissions, step groups and reminder recipients, plus the action, role and
 * status lookup tables. After loading, column defaults are set so that new rows get the current
 * user and the right parent key. SetToWfSchritt and WfUeberGangChange filter the child views to
 * one step or one transition and retarget those defaults. Update writes every table back inside
 * one transaction. The lookup DataSet is static, so all instances share it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using BusinessLayerBase;
using BusinessLayerBase.PA;
using IBusinessLayerBase;
using Midetec.Core;
using IDataAccessLayerBase;
using Midetec.ActiveDirectoryAccess;

namespace Midetec.eCLib
{
	public class Workflow : eCDataLib, IDataLib
	{
		/// <summary>
		/// Static, so the lookup set built by GetMetaDaten is shared by every Workflow instance in
		/// the process; the override below points base-class metadata access at it.
		/// </summary>
		static DataSet _dsMeta;

		protected override DataSet _DsMeta
		{
			get { return Workflow._dsMeta; }
			set { Workflow._dsMeta = value; }
		}

		/// <summary>
		/// Fixed keys of specific workflow records, public so that other code can compare against
		/// them.
		/// </summary>
		public static readonly Guid PK_SelbstAuskunft			= new Guid("59FA3C76-002C-4B7E-96F6-11E8A670DBBA");
		public static readonly Guid PK_ImportProduct_Workflow	= new Guid("68847D90-A0C7-439A-84CF-3CAAB4269F65");
		public static readonly Guid PK_Konzertsammelauftrag_Workflow = new Guid("770A1D19-3C89-4C92-BECD-072AB9B5599D");

		public Workflow()
			: base() { }

		/// <summary>
		/// These accessors look tables up by name; DataTableCollection returns null for a missing
		/// name, so each one is null until GetDaten (or ReLoadHilfsDaten for the hil tables) has
		/// added its table.
		/// </summary>
		public DataTable DtWorkFlow
		{
			get { return DsDaten.Tables["Workflow"]; }
		}

		public DataTable DtWorkFlowSchritt
		{
			get { return DsDaten.Tables["WorkflowSchritt"]; }
		}

		public const string _WorkflowUebergang = "WorkflowUebergang";
		public DataTable DtWorkflowUebergang
		{
			get { return DsDaten.Tables[Workflow._WorkflowUebergang]; }
		}

		public DataTable DtWfStatusZuWfSchritt
		{
			get { return DsDaten.Tables["WorkflowStatusZuWorkflowSchritt"]; }
		}

		public DataTable DtWfAktionZuWfSchritt
		{
			get { return DsDaten.Tables["WorkflowAktionZuWorkflowSchritt"]; }
		}

		public DataTable DtWfSchrittGruppe
		{
			get { return DsDaten.Tables["WorkflowSchrittGruppe"]; }
		}

		public DataTable DtWfRolleZuWorkFlow
		{
			get { return DsDaten.Tables["WorkflowRolleZuWorkflow"]; }
		}

		public DataTable HilWorkflowAktion
		{
			get { return DsDaten.Tables["hilWorkflowAktion"]; }
		}

		public DataTable HilWorkflowRolle
		{
			get { return DsDaten.Tables["hilWorkflowRolle"]; }
		}

		public DataTable HilWorkflowStatus
		{
			get { return DsDaten.Tables["hilWorkflowStatus"]; }
		}

		public DataTable DtWorkflowNachricht
		{
			get { return DsDaten.Tables["WorkflowNachricht"]; }
		}

		public DataTable DtWfUebergangBerechtigung
		{
			get { return DsDaten.Tables["WfUebergangBerechtigung"]; }
		}

		/// <summary>
		/// Example: after SetToWfSchritt(g), the three default views show only rows whose
		/// FK_Workflowschritt equals g, and a row added to any of these tables gets g as its
		/// FK_Workflowschritt by default. The tables must already be loaded, or the property access
		/// fails on null.
		/// </summary>
		public void SetToWfSchritt(Guid pk)
		{
			string strFilter = string.Format("FK_Workflowschritt = '{0}'", pk);
			
			this.DtWfAktionZuWfSchritt.DefaultView.RowFilter = strFilter;
			this.DtWfStatusZuWfSchritt.DefaultView.RowFilter = strFilter;
			this.DtWfSchrittGruppe.DefaultView.RowFilter = strFilter;

			this.DtWfAktionZuWfSchritt.Columns["FK_Workflowschritt"].DefaultValue = pk;
			this.DtWfStatusZuWfSchritt.Columns["FK_Workflowschritt"].DefaultValue = pk;
			this.DtWfSchrittGruppe.Columns["FK_Workflowschritt"].DefaultValue = pk;
  		}

		/// <summary>
		/// Rebuilds the static lookup set on each call. It holds reminder recipients, action
		/// categories renamed to hilSTAktionskategorien, message templates renamed to
		/// hilNachrichtenVorlage, and template groups.
		/// </summary>
		public override void GetMetaDaten()
		{
			(DsMeta = new DataSet()).Tables.Add(GetHilfsDaten("Reminderempfänger", StDeletedRow.Show));
			IDataAccessObject oDao = getDataAccessObject("STAktionskategorien");
			DataTable dt = oDao.GetDaten("");
			dt.TableName = "hilSTAktionskategorien";
			(DsMeta).Tables.Add(dt);
			IDataAccessObject oDao2 = getDataAccessObject("NachrichtenVorlageSuche");
			DataTable dt2 = oDao2.GetDaten("");
			dt2.TableName = "hilNachrichtenVorlage";
			(DsMeta).Tables.Add(dt2);
			(DsMeta).Tables.Add(GetHilfsDaten("VorlagenGruppe", StDeletedRow.Show));
		}

		//
		// WorkflowAktion, WorkflowRolle, WorkflowStatus sollen einmal als "Meta-daten"
		// geladen werden und nach Änderungen des dsDaten.WorkflowXX nachgeladen werden
		// ReLoadHilfsDaten ist für das Nachladen gedacht.
		//
		public void ReLoadHilfsDaten()
		{
			// The lock serializes reloads on the same DsDaten. Merge is used when the table
			// already exists, because Tables.Add would throw on a second table with the same name.
			lock (this.DsDaten)
			{
				// hilWorkflowAktion
				DataTable dt = getDataAccessObject("WorkflowAktion").GetDatenSuche("1");
				dt.TableName = "hilWorkflowAktion";
				if (DsDaten.Tables.Contains(dt.TableName))
					DsDaten.Merge(dt);
				else
					DsDaten.Tables.Add(dt);

				// hilWorkflowRolle
				dt = getDataAccessObject("WorkflowRolle").GetDatenSuche("");
				dt.TableName = "hilWorkflowRolle";
				if (DsDaten.Tables.Contains(dt.TableName))
					DsDaten.Merge(dt);
				else
					DsDaten.Tables.Add(dt);


				// hilWorkflowStatus
				dt = getDataAccessObject("WorkflowStatus").GetDatenSuche("");
				dt.TableName = "hilWorkflowStatus";
				if (DsDaten.Tables.Contains(dt.TableName))
					DsDaten.Merge(dt);
				else
					DsDaten.Tables.Add(dt);
			}
			
		}

		/// <summary>
		/// Called through IDataLib, this load does nothing; the workflow is loaded by the Guid
		/// overload below.
		/// </summary>
		void IDataLib.GetDaten(string[] param)
		{}

		/// <summary>
		/// The tables are added in this order so that the message and permission tables exist
		/// before WfUeberGangChange filters them. The lookup tables are reloaded last.
		/// </summary>
		public void GetDaten(Guid pk_workflow)
		{
			string[] param = new string[]{pk_workflow.ToString()};
			// The user string becomes the FK_User default on most tables loaded here.
			Guid pk_User = ConvertEx.GuidFromString(this.User);

			// Workflow
			DataTable dtWorkflow = addDsTable("Workflow", param);
			dtWorkflow.Columns["FK_User"].DefaultValue = pk_User;

			//WorkflowRolleZuWorkflow
			DataTable dtWorkflowRolle = addDsTable(getDataAccessObject("WorkflowRolleZuWorkflow").GetDatenSuche(param));
			dtWorkflowRolle.Columns["FK_User"].DefaultValue = pk_User;
			dtWorkflowRolle.Columns["FK_Workflow"].DefaultValue = pk_workflow ;

			// WorkflowSchritt
			DataTable dt = RegisterAutoSetPK(addDsTable("WorkflowSchritt", new string[]{pk_workflow.ToString()}));
			dt.Columns["FK_User"].DefaultValue = pk_User;
			dt.Columns["Bezeichnung"].DefaultValue = "";
			dt.Columns["Reihung"].DefaultValue = 99; // neu eingefügter Schritt hinten anstellen
			dt.Columns["FK_Workflow"].DefaultValue = pk_workflow;
			dt.Columns["Bezeichnung"].DefaultValue = "";

			// WorkflowAktionZuWorkflowSchritt
			DataTable dtWorkflowAktionZuWorkflowSchritt = RegisterAutoSetPK( addDsTable(
				getDataAccessObject("WorkflowAktionZuWorkflowSchritt").GetDatenSuche(param)));
			dtWorkflowAktionZuWorkflowSchritt.Columns["FK_User"].DefaultValue = pk_User;

			// WorkflowStatusZuWorkflowSchritt
			DataTable dtWorkflowStatusZuWorkflowSchritt = RegisterAutoSetPK(addDsTable(
				getDataAccessObject("WorkflowStatusZuWorkflowSchritt").GetDatenSuche(param)));
			dtWorkflowStatusZuWorkflowSchritt.Columns["FK_User"].DefaultValue = pk_User;

			// WorkflowÜbergang
			DataTable dt2 = addDsTable(Workflow._WorkflowUebergang, new string[]{pk_workflow.ToString()});
			RegisterAutoSetPK(dt2);
			dt2.Columns["FK_Workflow"].DefaultValue = pk_workflow;
			dt2.Columns["Aktiv"].DefaultValue = true;
			dt2.Columns["AllowUndo"].DefaultValue = false;
			dt2.Columns["Reihung"].DefaultValue = 99; // neu eingefügter Schritt hinten anstellen

			// The first loaded transition becomes the initial selection. With no transitions the
			// key stays Guid.Empty, and the message and permission views then show only rows whose
			// FK_WorkflowUebergang is the empty GUID.
			Guid PK_WorkflowUebergang = Guid.Empty;
			if (dt2.Rows.Count > 0)
				PK_WorkflowUebergang = (Guid) dt2.Rows[0]["PK_WorkflowUebergang"];

			// WorkflowNachricht
			DataTable dt3 = addDsTable("WorkflowNachricht", new string[] { pk_workflow.ToString() });
			// New message rows start with Verantwortlich and Info set to 0.
			dt3.Columns["Verantwortlich"].DefaultValue = 0;
			dt3.Columns["Info"].DefaultValue = 0;
 
			RegisterAutoSetPK(dt3);

			// Wf_Übergang_Berechtigung
			DataTable dt4 = addDsTable("WfUebergangBerechtigung", new string[] { pk_workflow.ToString() });
			RegisterAutoSetPK(dt4);

			// This must follow the adds of dt3 and dt4, because WfUeberGangChange reaches them
			// through DtWorkflowNachricht and DtWfUebergangBerechtigung.
			WfUeberGangChange(PK_WorkflowUebergang);

			//WorkflowGruppe
			DataTable dt5 = addDsTable(getDataAccessObject("WorkflowSchrittGruppe").GetDatenSuche(param));
			dt5.Columns["FK_User"].DefaultValue = pk_User;
			dt5.Columns["del"].DefaultValue = false;

			// The table is not touched again here, but it stays in DsDaten so that Update writes
			// ReminderEmpfaengerTypZuWorkflow back.
			DataTable dt6 = addDsTable("ReminderEmpfaengerTypZuWorkflow", param);

			ReLoadHilfsDaten();
		}

		/// <summary>
		/// This works like SetToWfSchritt, but for the two tables below a transition: the views are
		/// filtered to pk_WfUebergang, and new rows default to that transition.
		/// </summary>
		public void WfUeberGangChange(Guid pk_WfUebergang)
		{
			DataTable dtWfNachricht = this.DtWorkflowNachricht;
			DataTable dtWfUebergangBerechtigung = this.DtWfUebergangBerechtigung;

			string strFilter = string.Format("FK_WorkflowUebergang = '{0}'", pk_WfUebergang);

			dtWfNachricht.DefaultView.RowFilter = strFilter;
			dtWfUebergangBerechtigung.DefaultView.RowFilter = strFilter;

			dtWfNachricht.Columns["FK_WorkflowUebergang"].DefaultValue = pk_WfUebergang;
			dtWfUebergangBerechtigung.Columns["FK_WorkflowUebergang"].DefaultValue = pk_WfUebergang;
		}

		public void Update()
		{
			IDataAccessObject oDaoWorkflow = getDataAccessObject("Workflow", true);
			IDataAccessObject oDaoWorkflowRolle = getDataAccessObject("WorkflowRolleZuWorkflow", true);
			IDataAccessObject oDaoWorkflowSchritt = getDataAccessObject("WorkflowSchritt", true);
			IDataAccessObject oDaoWorkflowAktionZuWorkflowSchritt = getDataAccessObject("WorkflowAktionZuWorkflowSchritt", true);
			IDataAccessObject oDaoWorkflowStatusZuWorkflowSchritt = getDataAccessObject("WorkflowStatusZuWorkflowSchritt", true);
			IDataAccessObject oDaoWorkflowUebergang = getDataAccessObject(Workflow._WorkflowUebergang, true);
			IDataAccessObject oDaoWorkflowNachricht = getDataAccessObject("WorkflowNachricht", true);
			IDataAccessObject oDaoWorkflowUeberGangBerechtigung = getDataAccessObject("WfUebergangBerechtigung", true);
			IDataAccessObject oDaoWorkflowGruppe = getDataAccessObject("WorkflowSchrittGruppe", true);
			IDataAccessObject oDaoWorkflowEmpfaenger = getDataAccessObject("ReminderEmpfaengerTypZuWorkflow", true);

			try
			{
				// All ten tables are written in one transaction. The workflow row goes before the
				// tables whose FK_Workflow points to it, steps go before the step-linked tables,
				// and transitions go before the message and permission rows that carry
				// FK_WorkflowUebergang.
				BeginnTran();

				oDaoWorkflow.Update(this.DsDaten.Tables["Workflow"]);
				oDaoWorkflowRolle.Update(this.DsDaten.Tables["WorkflowRolleZuWorkflow"]);
				oDaoWorkflowSchritt.Update(this.DtWorkFlowSchritt);
				oDaoWorkflowAktionZuWorkflowSchritt.Update(this.DsDaten.Tables["WorkflowAktionZuWorkflowSchritt"]);
				oDaoWorkflowStatusZuWorkflowSchritt.Update(this.DsDaten.Tables["WorkflowStatusZuWorkflowSchritt"]);
				oDaoWorkflowGruppe.Update(this.DsDaten.Tables["WorkflowSchrittGruppe"]);
				oDaoWorkflowUebergang.Update(this.DtWorkflowUebergang);
				oDaoWorkflowNachricht.Update(this.DsDaten.Tables["WorkflowNachricht"]);
				oDaoWorkflowUeberGangBerechtigung.Update(this.DsDaten.Tables["WfUebergangBerechtigung"]);
				oDaoWorkflowEmpfaenger.Update(this.DsDaten.Tables["ReminderEmpfaengerTypZuWorkflow"]);
				CommitTran();
			}
			catch
			{
				RollBackTran();
				// The exception is rethrown with its stack midetec after the rollback.
				throw;
			}
		}
 
		/// <summary>
		/// Adds the row to memory only; it reaches the database when Update runs. DtWorkFlow must
		/// already exist, so GetDaten has to run first.
		/// </summary>
		public Guid NewWorkflow()
		{
			Guid pk_User = ConvertEx.GuidFromString(this.User);
			Guid pk_Workflow = Guid.NewGuid();
			DataTable dtWorkflow = this.DtWorkFlow;
			DataRow dr = dtWorkflow.NewRow();
			dr["PK_Workflow"] = pk_Workflow;
			dr["Bezeichnung"] = "<new>";
			dr["Del"] = 0;
			dr["TimeStamp"] = DateTime.Now;
			dr["FK_User"] = pk_User;
			dtWorkflow.Rows.Add(dr);
			// Retargets the defaults so that steps and roles added afterwards belong to the new
			// workflow and not to the one loaded before.
			this.DtWorkFlowSchritt.Columns["FK_Workflow"].DefaultValue = pk_Workflow;
			this.DtWfRolleZuWorkFlow.Columns["FK_Workflow"].DefaultValue = pk_Workflow;
			return pk_Workflow;
		}
	}
}
