/*
 * Loads and edits the interview data of an audit plan. GetDatenInterviews fills the overview, day
 * and cluster tables for a collective order and a person. GetDatenInterviewDetails loads one
 * interview with its checklist clusters, the result lookup and the clause answers, and adds a bool
 * column to the cluster table for each result. StartInterview, UndoInterview,
 * SyncAuditplanInterview and UpdateCheckPointResult each run one stored procedure in its own
 * transaction, passing a user taken from the current ticket. UpdateDetails writes back only the
 * interview table. InitFilter must run before DtFilter or FilterRow are read; the settable
 * selection properties are only stored here.
 */
using System.Data;
using System.Linq;
using IBusinessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib.KontrollWorkFlow
{
    internal class InterviewData
    {

    }

    public class Interviews : eCDataLib, IDataLib
    {
        #region KONSTANTEN

        public const string _InterviewsOverview = "InterviewsOverview";
        public const string _InterviewsDays = "InterviewsDays";
        public const string _AuditplanInterview = "AuditplanInterview";
        public const string _AuditplanInterviewChecklisteCluster = "AuditplanInterviewChecklisteCluster";
        public const string _HilErgebnisse = "hilErgebnis";
        public const string _AuditplanInterviewClusterClauseAntworten = "AuditplanInterviewClusterClauseAntworten";
        public const string _ClusterZuPersonKZAAll = "ClusterZuPersonKZAAll";

        #endregion

        #region CONSTRUCTOR

        #endregion

        #region PROPERTIES

        public System.Data.DataTable DtInterviewsOverview
        {
            get { return DsDaten.Tables[_InterviewsOverview]; }
        }

        public DataTable DtInterviewsDays
        {
            get { return DsDaten.Tables[_InterviewsDays]; }
        }    

        public DataTable DtAuditplanInterview
        {
            get { return DsDaten.Tables[_AuditplanInterview]; }
        }
        
        public DataTable DtAuditplanInterviewChecklisteCluster
        {
            get { return DsDaten.Tables[_AuditplanInterviewChecklisteCluster]; }
        }

        public DataTable DtHilErgebnisse
        {
            get { return DsDaten.Tables[_HilErgebnisse]; }
        }

        public DataTable DtAuditplanInterviewClusterClauseAntworten
        {
            get { return DsDaten.Tables[_AuditplanInterviewClusterClauseAntworten]; }
        }

        public DataTable DtClusterZuPersonKZAAll
        {
            get { return DsDaten.Tables[_ClusterZuPersonKZAAll]; }
        }

        public DataTable DtFilter
        {
            get { return DsDaten.Tables["FilterTable"]; }
        }

        public DataRow FilterRow
        {
            // Only valid after InitFilter, which creates the single filter row.
            get { return DtFilter.Rows[0]; }
        }


        /// <summary>
        /// Reads through the default view, so with a sort or RowFilter on the view it can differ
        /// from FK_AuditplanInterview, which reads Rows[0]. Returns null when the table is missing
        /// or empty.
        /// </summary>
        public System.Guid? PK_SelectedInterview
        {
            get
            {
                if (CurrentDrAuditplanInterview != null)
                {
                    return CurrentDrAuditplanInterview.FieldI("PK_AuditplanInterview", default(System.Guid));
                }
                return null;
            }
        }

        public System.Guid PK_AuditplanEvent { get; set; }

        /// <summary>
        /// First interview row in view order, or null when the table is missing or empty.
        /// </summary>
        public System.Data.DataRow CurrentDrAuditplanInterview
        {
            get
            {
                if (DtAuditplanInterview != null && DtAuditplanInterview.Rows.Count > 0)
                {
                    return DtAuditplanInterview.DefaultView[0].Row;
                }
                return null;
            }
        }

        public bool ReadOnly { get; set; }
        public System.Guid? PK_SelectedCluster { get; set; }
        public System.Guid? PK_SelectedKontrolleCheckliste { get; set; }
        public System.Guid? PK_Person { get; set; }

        public System.Guid? FK_PersonFacility { get; set; }
        #endregion

        #region PUBLIC METHODS

        #region IDataLib Members
        /// <summary>
        /// Interface members left empty; loading and saving go through the named methods below.
        /// </summary>
        public void GetDaten(string[] param)
        {
        }

        public void Update()
        {
        }

        #endregion
        public void UpdateDetails()
        {
            // Only the interview table is written here; clause results are saved through
            // UpdateCheckPointResult.
            var dao = getDataAccessObject(_AuditplanInterview, true);
            try
            {
                BeginnTran();
                dao.Update(DtAuditplanInterview);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
            
        }

        public void InitFilter(System.Guid pK_Auditor, System.Guid pK_Location, string location, string begleitungName)
        {
            var dt = new DataTable("FilterTable");
            dt.Columns.Add("PK_Auditor", typeof(System.Guid));
            dt.Columns.Add("PK_Location", typeof(System.Guid));
            dt.Columns.Add("Location", typeof(string));
            dt.Columns.Add("BegleitungName", typeof(string));
            // dt is replaced by the table addDsTable returns, so the row is added to that table.
            dt = addDsTable(dt, false, false, false);
            dt.Rows.Add(dt.NewRow());
            var dr = dt.Rows[0];
            dr.SetFieldI("PK_Auditor", pK_Auditor, false);
            dr.SetFieldI("PK_Location", pK_Location, false);
            dr.SetFieldI("Location", location, false);
            dr.SetFieldI("BegleitungName", begleitungName, false);
            // AcceptChanges marks the row Unchanged, so the filter values do not appear as pending
            // changes.
            dt.AcceptChanges();
        }

        public void GetDatenInterviews(System.Guid? pK_KonZertSammelauftrag, System.Guid? pK_Person, System.Guid? fk_PersonLocation)
        {
            // A null Guid? is passed as the empty string that Nullable.ToString returns. The
            // overview and day tables take the same three arguments.
            var dtDayIds = addDsTable(_InterviewsOverview, pK_KonZertSammelauftrag.ToString(), pK_Person.ToString(), fk_PersonLocation.ToString());
            dtDayIds = addDsTable(_InterviewsDays, pK_KonZertSammelauftrag.ToString(), pK_Person.ToString(), fk_PersonLocation.ToString());
            // This table takes the person first, then the collective order, then a fixed third
            // argument, the same order StageOneTwo.GetDatenStageOne uses.
            var dtcluster = addDsTable(_ClusterZuPersonKZAAll, pK_Person.ToString(), pK_KonZertSammelauftrag.ToString(), "1");
        }

        /// <summary>
        /// Same key as PK_SelectedInterview but read from Rows[0], ignoring any view sort or
        /// filter.
        /// </summary>
        public System.Guid? FK_AuditplanInterview
        {
            get
            {
                if (DtAuditplanInterview != null && DtAuditplanInterview.Rows.Count > 0)
                {
                    return DtAuditplanInterview.Rows[0].FieldI("PK_AuditplanInterview", default(System.Guid));
                }
                return null;
            }
               
        }

        public void GetDatenInterviewDetails(System.Guid? fK_AuditplanEvent, System.Guid? fK_Person)
        {
            // Order matters: the interview row must be loaded first, because
            // FK_AuditplanInterview.Value on the next line throws InvalidOperationException when
            // no interview row exists.
            var dt = addDsTable(_AuditplanInterview, fK_Person.ToString(), fK_AuditplanEvent.ToString());
            dt = addDsTable(_AuditplanInterviewChecklisteCluster, FK_AuditplanInterview.Value.ToString());
            // The result lookup is stored as hilErgebnis, which the loop below reads through
            // DtHilErgebnisse.
            dt = addDsTable("STKontrollErgebnis", _HilErgebnisse, true, false, "");
            // Answers are keyed on PK_SelectedInterview, the first interview row in view order.
            addDsTable(_AuditplanInterviewClusterClauseAntworten, PK_SelectedInterview.ToString(), null, null);

            // Adds one bool column per result, named after its ColName. Existing columns are
            // skipped, so loading again does not hit a duplicate column name.
            foreach (DataRow dr in DtHilErgebnisse.Rows)
            {
                if (!DtAuditplanInterviewChecklisteCluster.Columns.Contains(dr.FieldI("ColName", (string)null)))
                {
                    DtAuditplanInterviewChecklisteCluster.Columns.Add(dr.FieldI("ColName", (string)null), typeof(bool));
                }
            }
        }

        public void StartInterview(System.Guid pK_KonZertSammelauftrag, KontrollModusEnum mode, System.Guid? FK_AuditplanEvent = null)
        {
            var pc = new ProzedurParameterCollection();
            pc.Add("@FK_KonZertSammelauftrag", pK_KonZertSammelauftrag);
            pc.Add("@FK_AuditplanEvent", FK_AuditplanEvent);
            pc.Add("@FK_KontrollModus", mode);
            // The user is the ticket user's FK_Person; the language is also taken from the ticket.
            pc.Add("@FK_User", BusinessLayerBase.BusinessBaseObject.Ticket.User.FK_Person);
            pc.Add("@Sprache", BusinessLayerBase.BusinessBaseObject.Ticket.Sprache);

            try
            {
                BeginnTran();
                // One procedure call per transaction; a failure rolls back and rethrows.
                ExecuteProcedurNonQuery("eCert_AuditplanInterviewAllInterviews@Ins", pc);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Runs the delete procedure for the same collective order and optional event. Unlike
        /// StartInterview, it passes no mode and no language.
        /// </summary>
        public void UndoInterview(System.Guid pK_KonZertSammelauftrag, System.Guid? fK_AuditplanEvent = null)
        {
            var pc = new ProzedurParameterCollection();
            pc.Add("@FK_KonZertSammelauftrag", pK_KonZertSammelauftrag);
            pc.Add("@FK_AuditplanEvent", fK_AuditplanEvent);
            pc.Add("@FK_User", BusinessLayerBase.BusinessBaseObject.Ticket.User.FK_Person);

            try
            {
                BeginnTran();
                ExecuteProcedurNonQuery("eCert_AuditplanInterviewAllInterviews@Del", pc);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void SyncAuditplanInterview(System.Guid? pK_SelectedInterview)
        {
            var pc = new ProzedurParameterCollection();
            pc.Add("@PK_AuditplanInterview", pK_SelectedInterview);
            // The timestamp is local time from DateTime.Now.
            pc.Add("@Timestamp", System.DateTime.Now);
            // Here @FK_User receives the ticket user's PK_User through IUserLight, while the other
            // procedures receive FK_Person.
            pc.Add("@FK_User", ((IBusinessLayerBase.Authentication.IUserLight)BusinessLayerBase.BusinessBaseObject.Ticket.User).PK_User);
            pc.Add("@Sprache", BusinessLayerBase.BusinessBaseObject.Ticket.Sprache);

            try
            {
                BeginnTran();
                ExecuteProcedurNonQuery("eCert_AuditplanInterviewSync@Upd", pc);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Stores the result of one clause for a cluster of the interview, with a local timestamp
        /// and the user's FK_Person.
        /// </summary>
        public void UpdateCheckPointResult(System.Guid pk_AuditplanInterviewChecklisteCluster, int fk_KontrollErgebnis, System.Guid fk_KontrolleCheckliste)
        {
            var pc = new ProzedurParameterCollection();
            pc.Add("@PK_AuditplanInterviewChecklisteCluster", pk_AuditplanInterviewChecklisteCluster);
            pc.Add("@FK_KontrollErgebnis", fk_KontrollErgebnis);
            pc.Add("@FK_KontrolleCheckliste", fk_KontrolleCheckliste);
            pc.Add("@Timestamp", System.DateTime.Now);
            pc.Add("@FK_User", BusinessLayerBase.BusinessBaseObject.Ticket.User.FK_Person);

            try
            {
                BeginnTran();
                ExecuteProcedurNonQuery("eCert_AuditplanInterviewChecklisteClauseErgebnis@Upd", pc);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        #endregion
    }
}
