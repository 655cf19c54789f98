/*
 * Builds the selection data for mapping orders to helpdesk tickets. GetDaten empties DsDaten and
 * loads tables for projects, assigned users, statuses, severities, relations and workitem states,
 * and most of them get a leading boolean "JaNein" column used for ticking entries. The other
 * methods fetch bugs, bug notes and file names for given filters. They also start the
 * "eCert_MantisSyncTFS@Refresh" procedure and read its log by the key that the start call returns.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using BusinessLayerBase;
using System.Collections;

namespace Midetec.eCLib
{
    /// <summary>
    /// businesslibrary eCert
    /// </summary>
    public class AuftragZuHelpdeskMapping : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        /// <summary>
        /// Static, so all instances share one metadata set.
        /// </summary>
        private static System.Data.DataSet _dsMeta;

        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        #region GetMetaDaten
        public override void GetMetaDaten()
        {
            DsMeta = new System.Data.DataSet();
            var dsD = DsMeta;
        }
        #endregion

        #region GetDaten
        public void GetDaten(string[] param)
        {
            DsDaten.Clear();
            FillDaten("MantisProjects", null, BusinessBaseObject.SearchMethod.FillDaten);
            AddJaNeinCol(DsDaten.Tables["MantisProjects"], false);
            FillDaten("MantisUser", null, BusinessBaseObject.SearchMethod.FillDaten, "MantisUserAssignedTo");
            AddJaNeinCol(DsDaten.Tables["MantisUserAssignedTo"], false);
            // A primary key on "id" lets Merge and Rows.Find match rows of this table by id.
            DsDaten.Tables["MantisUserAssignedTo"].PrimaryKey = new[] { DsDaten.Tables["MantisUserAssignedTo"].Columns["id"] };

            var dt = GetHilfsDaten("AZ Mantis Status", StDeletedRow.Hide);
            dt.TableName = "MantisStatus";
            AddJaNeinCol(dt, false);
            DsDaten.Tables.Add(dt);
            // The status rows are copied into a second table, "MantisStatusNot", so each table can
            // be ticked on its own. The copy already carries the JaNein column, so the
            // AddJaNeinCol call that follows only moves that column to position 0 again.
            dt = dt.Copy();
            dt.TableName = "MantisStatusNot";
            DsDaten.Tables.Add(dt);
            AddJaNeinCol(dt, false);

            dt = GetHilfsDaten("AZ Mantis severity", StDeletedRow.Hide);
            dt.TableName = "MantisSeverity";
            AddJaNeinCol(dt, false);
            DsDaten.Tables.Add(dt);

            FillDaten("MantisRelation", null, BusinessBaseObject.SearchMethod.FillDaten, "MantisRelation");
            DsDaten.Tables["MantisRelation"].PrimaryKey = new[] { DsDaten.Tables["MantisRelation"].Columns["id"] };

            FillDaten("TfsWorkitemStatus", null, BusinessBaseObject.SearchMethod.FillDaten, "WorkitemStatus");
            DsDaten.Tables["WorkitemStatus"].PrimaryKey = new[] { DsDaten.Tables["WorkitemStatus"].Columns["Name"] };
            AddJaNeinCol(DsDaten.Tables["WorkitemStatus"], false);
        }

        /// <summary>
        /// Adds a boolean "JaNein" column if the table has none and always moves it to the first
        /// position. With a non-null value, every row is set to that value; with null, existing
        /// cells are left alone, so a new column holds DBNull.
        /// </summary>
        private void AddJaNeinCol(DataTable dt, bool? value)
        {
            if (!dt.Columns.Contains("JaNein")) dt.Columns.Add("JaNein", typeof(bool));
            dt.Columns["JaNein"].SetOrdinal(0);
            if (value != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    dr["JaNein"] = value;
                }
            }
        }


        public DataTable GetMantisProjects(bool? enabled)
        {
            // A null flag is passed on as a null parameter, otherwise as "True" or "False" from
            // bool.ToString.
            return base.FillDatenTable("MantisProjects", new [] {enabled == null ? null : enabled.ToString()});
        }

        public DataTable GetFilterForWorkflow()
        {
            // Passes three fixed parameter values, and the first one is left null.
            return base.FillDatenTable("STZuWorkflowZuModule", new [] { null, "04AB0E4B-1C04-452A-AF32-132E394FC3EB", "3076942" });
        }

        public DataTable GetMantisBugNotes(string ticketID)
        {
            IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("MantisBugNotes");
            return accObj.GetDaten(new String[] { ticketID });
        }

        public void GetMantisBugs(string ticketID, string projectIDs, string handlerIDs, string statusIDs, string statusIDsNot, string releationIDs, string severityIDs, string workitemStatus)
        {
            // Bug rows from an earlier search are removed first so Merge does not mix them with
            // the new result. The eight filters are passed by position in exactly this order.
            if (DsDaten.Tables.Contains("MantisBugs")) DsDaten.Tables["MantisBugs"].Clear();
            IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("MantisBugs");
            DsDaten.Merge(accObj.GetDaten(new String[] { ticketID, projectIDs, handlerIDs, statusIDs, statusIDsNot, releationIDs, severityIDs, workitemStatus }));
        }
        #endregion

        #region Update
        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject accObj = getDataAccessObject("AuftragZuHelpdeskMapping", true);
            try
            {
                BeginnTran();
                CommitTran();
            }
            catch (System.Exception exp)
            {
                RollBackTran();
                throw exp;
            }
        }
        #endregion

        #region SyncMantisTFS
        public Guid SyncMantisTFS(Boolean simulate)
        {
            // A new key is created here and passed as PK_ID to the procedure. The caller can hand
            // the returned Guid to GetLastSyncResultLog to read the log of this run.
            var PK_ID = Guid.NewGuid();
            var pc = new IDataAccessLayerBase.ProzedurParameterCollection();
            pc.Add("PK_ID", PK_ID);
            pc.Add("FK_User", Midetec.eCLib.User.PK_Person);
            pc.Add("Simulate", simulate);
            this.ExecuteProcedurNonQuery("eCert_MantisSyncTFS@Refresh", pc);
            return PK_ID;
        }

        public DataTable GetLastSyncResultLog(Guid id)
        {
            return this.addDsTable("MantisSyncTFSLog", new[] { id.ToString() });
        }

        #endregion
		
		public Hashtable LoadHelpdeskFiles(Object TicketID)
        {
            // Loads the file rows for the ticket, then keeps only the rows whose bug_id equals
            // TicketID. The filter string is built by concatenation, so TicketID must format as a
            // numeric literal. Each source file name becomes a key mapped to its new name, and
            // Hashtable.Add throws if a source name repeats.
            DataTable dt = addDsTable("MantisFiles", new [] { TicketID.ToString() } );
            var files = new Hashtable();
			foreach(DataRow dr in dt.Select("bug_id = "+ TicketID))
            {
				files.Add(dr["diskFilenameSource"], dr["diskFilenameNew"]);                
            }

            return files;
        }
    }
}
