/*
 * Sets up a distribution job and loads its data. VertJobID makes a new job key and creates the job
 * through a stored procedure. PrepareVertJob bulk-inserts task groups. GetDatenVertJobs loads six
 * job tables filtered by that key, plus the caller's DTJobs table, into DsVertJobs and links them
 * with relations. Update writes the ticked tasks and recipients. CleanUpVertJob removes the job
 * unless IsExecuted is set. VertJobID and the DTJobs setter must run before GetDatenVertJobs.
 * GetMetaDaten, GetDaten and UpdateVertJobTemplates work on the lookup and template sets instead.
 */
using System;
using System.Data;
using System.Collections;

using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class VerteilerListeMain : eCLib.eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region Attribute
        /// <summary>
        /// Static, so the metadata set returned by _DsMeta is shared by every instance of this
        /// class, and a later GetMetaDaten call replaces it for all of them.
        /// </summary>
        private static DataSet _dsMeta;
        private eCLib.SammelDruck objSammelDruck = null;
        private Guid _VertJob = Guid.Empty;
        private bool _cancel = false;
        private Hashtable _htJobs = null;
        private DataTable _dtJobs = null;
        private DataSet _dsVertJobs = null;
        /// <summary>
        /// CleanUpVertJob reads this flag; while it is false, that call deletes the job on the
        /// server.
        /// </summary>
        private bool _isExecuted = false;
        #endregion Attribute

        #region Eigenschaften
        public bool IsExecuted
        {
            get { return _isExecuted; }
            set { _isExecuted = value; }
        }
        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public DataSet DsVertJobs
        {
            get { return _dsVertJobs; }
            set { _dsVertJobs = value; }
        }

        public Guid VertJob
        {
            get { return _VertJob; }
        }

        [Obsolete("Veraltet, HtJobs in eCert nicht mehr verwendet, sondern stattdessen DTJobs", false)]
        public Hashtable HtJobs
        {
            // The table is created lazily, so reading this property never returns null unless null
            // was assigned through the setter.
            get
            {
                if (_htJobs == null)
                    _htJobs = new Hashtable();
                return _htJobs;
            }
            set { _htJobs = value; }
        }

        public DataTable DTJobs
        {
            get { return _dtJobs; }
            set { _dtJobs = value; }
        }
        #endregion Eigenschaften

        #region internal User Methods
        /// <summary>
        /// Adds a row with default values to VertMainTemplates and returns it so the caller can
        /// fill in the rest: a fresh key, JaNein and IsReport true, Verteiler false, Count 1.
        /// DsDaten must already contain that table.
        /// </summary>
        public System.Data.DataRow Add_VertMainTemplatesRow()
        {
            DataRow row = DsDaten.Tables["VertMainTemplates"].NewRow();
            row["PK_SammelDruckDetail"] = Guid.NewGuid();
            row["JaNein"] = true;
            row["Verteiler"] = false;
            row["IsReport"] = true;
            row["Count"] = 1;
            DsDaten.Tables["VertMainTemplates"].Rows.Add(row);
            return row;
        }
        #endregion internal User Methods

        #region User Methoden
        #region IDataLibMember

        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet ds = DsMeta;
            // The SammelDruck instance is kept in a field, and its DsMetaDaten supplies the folder
            // lookup tables merged below.
            objSammelDruck = new eCLib.SammelDruck();
            // Versandart
            ds.Tables.Add(GetHilfsDaten("VerteilerListeVersandArt", eCDataLib.StDeletedRow.Show));
            // Ordner
            ds.Merge(objSammelDruck.DsMetaDaten);
            // Auslösender Vertriebsweg
            ds.Tables.Add(GetHilfsDaten("VerteilerListeAusloeser", eCDataLib.StDeletedRow.Show));
            // Vorlagen
            Vorlagen objVorlagen = new Vorlagen();
            DataTable dtTemp = objVorlagen.DtVorlagen("3030648");
            // The table is renamed before it is added, so it appears in the metadata set under
            // this lookup name.
            dtTemp.TableName = "hilVerteilerListeVorlage";
            ds.Tables.Add(dtTemp);
            // Addresse
            ds.Tables.Add(GetHilfsDatenLeer("AdressArt", eCDataLib.StDeletedRow.Show));
        }

        public void GetDaten(string[] param)
        {
            // Clearing first keeps rows from an earlier parameter set out of the merged result.
            DsDaten.Clear();
            IDataAccessObject dao = getDataAccessObject("VertJobTemplates");
            DsDaten.Merge(dao.GetDaten(param));
        }
        public void GetDatenVertJobs()
        {
            // The set is created on first use and then reused, which is why later loads only clear
            // it.
            if (_dsVertJobs == null) _dsVertJobs = new DataSet();
            _dsVertJobs.Clear();
            IDataAccessObject dao1 = getDataAccessObject("VerteilerJobTask");
            IDataAccessObject dao2 = getDataAccessObject("VerteilerJobTaskGroup");
            IDataAccessObject dao3 = getDataAccessObject("VerteilerJobTaskGroupEmpf");
            IDataAccessObject dao4 = getDataAccessObject("VerteilerJob");
            IDataAccessObject dao5 = getDataAccessObject("VerteilerJobVorlagenTemplates");
            IDataAccessObject dao6 = getDataAccessObject("VerteilerJobVorlagenParameterTemplates");

            // Every query gets the current job key as its only parameter. If VertJobID has not
            // run, Guid.Empty is passed.
            _dsVertJobs.Merge(dao1.GetDaten(new string[] { _VertJob.ToString() }));
            _dsVertJobs.Merge(dao2.GetDaten(new string[] { _VertJob.ToString() }));
            _dsVertJobs.Merge(dao3.GetDaten(new string[] { _VertJob.ToString() }));
            _dsVertJobs.Merge(dao4.GetDaten(new string[] { _VertJob.ToString() }));
            _dsVertJobs.Merge(dao5.GetDaten(new string[] { _VertJob.ToString() }));
            _dsVertJobs.Merge(dao6.GetDaten(new string[] { _VertJob.ToString() }));
            // _dtJobs must have been set through DTJobs, or this line throws. Renaming it changes
            // the caller's table too, so it merges as its own table instead of into one of the
            // loaded ones.
            _dtJobs.TableName = "AdditionalTaskGroupData";
            _dsVertJobs.Merge(_dtJobs);

            // Relations survive Clear. They are added only on the first load, because adding them
            // again under the same names would throw.
            if (_dsVertJobs.Relations.Count == 0)
            {
                // The chain is job, then task group, then recipient, then task, plus template to
                // recipient. The false argument means no foreign-key constraints are created, so
                // rows without a parent are accepted.
                _dsVertJobs.Relations.Add("VerteilerJobVerteilerJobTaskGroup", _dsVertJobs.Tables["VerteilerJob"].Columns["PK_VerteilerJob"],
                    _dsVertJobs.Tables["VerteilerJobTaskGroup"].Columns["FK_VerteilerJob"], false);
                _dsVertJobs.Relations.Add("VerteilerJobTaskGroupVerteilerJobTaskGroupEmpf", _dsVertJobs.Tables["VerteilerJobTaskGroup"].Columns["PK_VerteilerJobTaskGroup"],
                    _dsVertJobs.Tables["VerteilerJobTaskGroupEmpf"].Columns["FK_VerteilerJobTaskGroup"], false);
                _dsVertJobs.Relations.Add("VerteilerJobVorlagenTemplateVerteilerJobTaskGroupEmpf",
                    _dsVertJobs.Tables["VerteilerJobVorlagenTemplates"].Columns["PK_VertJobVorlagenTempLates"],
                    _dsVertJobs.Tables["VerteilerJobTaskGroupEmpf"].Columns["FK_VertJobVorlagenTempLates"], false);
                _dsVertJobs.Relations.Add("VerteilerJobTaskGroupEmpfVerteilerJobTask", _dsVertJobs.Tables["VerteilerJobTaskGroupEmpf"].Columns["PK_VerteilerJobTaskGroupEmpf"],
                    _dsVertJobs.Tables["VerteilerJobTask"].Columns["FK_VerteilerJobTaskGroupEmpf"], false);
            }
        }

        public void UpdateVertJobTemplates()
        {
            IDataAccessObject dao2 = getDataAccessObject("VertJobTemplates");
            dao2.Update(DsDaten.Tables["VertJobTemplates"]);
        }

        /// <summary>
        /// This hides the base Update. Only the task and recipient tables are written here.
        /// </summary>
        public new void Update()
        {
            IDataAccessObject dao1 = getDataAccessObject("VerteilerJobTask");
            IDataAccessObject dao2 = getDataAccessObject("VerteilerJobTaskGroupEmpf");
            try
            {
                // Ticked rows get AcceptChanges, so they count as unchanged and the data access
                // object writes nothing for them. Unticked rows are marked for deletion, so the
                // write removes them.
                foreach (DataRow row in DsVertJobs.Tables["VerteilerJobTask"].Rows)
                    if (Convert.ToBoolean(row["JaNein"])) row.AcceptChanges(); else row.Delete();
                foreach (DataRow row in DsVertJobs.Tables["VerteilerJobTaskGroupEmpf"].Rows)
                    if (Convert.ToBoolean(row["JaNein"])) row.AcceptChanges(); else row.Delete();
                dao1.Update(DsVertJobs.Tables["VerteilerJobTask"]);
                dao2.Update(DsVertJobs.Tables["VerteilerJobTaskGroupEmpf"]);
                // Accepts the remaining pending changes across the whole set, including the tables
                // not written above.
                DsVertJobs.AcceptChanges();
            }
            catch
            {
                throw;
            }
        }

        public void VertJobID(string fk_Verteiler)
        {
            // Each call replaces the job key with a new one. GetDatenVertJobs and CleanUpVertJob
            // then act on the new job only.
            _VertJob = Guid.NewGuid();
            ProzedurParameterCollection p = new ProzedurParameterCollection();
            p.Add("@PK_VerteilerJob", _VertJob);
            p.Add("@FK_Verteiler", fk_Verteiler);
            p.Add("@FK_User", User);
            ExecuteProcedurNonQuery("eCert_CreateVerteilerJob@Upd", p);
        }

        public void PrepareVertJob(DataTable dt)
        {
            base.BulkInsert(dt, "VerteilerJobTaskGroup", false);
        }

        /// <summary>
        /// Uses whatever key VertJobID last stored. Calling this after the job has run requires
        /// IsExecuted to be true first, or that job is cleaned up.
        /// </summary>
        public void CleanUpVertJob()
        {
            if (!_isExecuted)
            {
                ProzedurParameter p = new ProzedurParameter("@PK_VerteilerJob", _VertJob);
                ExecuteProcedurNonQuery("eCert_VertJobCleanUp@Upd", p);
            }
        }
        #endregion
        #endregion User Methoden
    }
}
