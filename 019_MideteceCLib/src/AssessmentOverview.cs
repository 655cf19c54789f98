/*
 * Loads the assessment overview for a tree view and works out whether the current user belongs to
 * a control body. GetDaten either loads a single audit type or, when none is chosen, loads two
 * fixed types one after the other into DsDaten. It then builds a master table with one row per
 * person to drive the tree. IsCBMember and FK_KontrollStelle share two cached string fields that
 * checkForCB fills on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces;
using System.Windows.Forms;

namespace Midetec.eCLib
{
    public class AssessmentOverview : eCDataLib, IDataLib
    {
        #region Variablen
        public static string OBJEKT = "AssessmentOverview";

        private static DataSet _dsMeta;
        #endregion

        /// <summary>
        /// isCBMember starts as null, which TryParse rejects, so the first read runs checkForCB.
        /// That call stores "true" or "false", and later reads parse the cached value without
        /// querying again.
        /// </summary>
        public bool IsCBMember
        {
            get
            {

                bool isCB = false;
                if (bool.TryParse(isCBMember, out isCB)) return isCB;

                return checkForCB();
                
               
            }
        }

        /// <summary>
        /// Stays null until a read of IsCBMember has run checkForCB and it found a row with
        /// FK_PersonKST.
        /// </summary>
        public string FK_KontrollStelle
        {
            get { return kst; }
        }

        private string isCBMember = null;
        private string kst = null;

        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public AssessmentOverview()
        {
            
        }
        /// <summary>
        /// Meta Daten erzeugen
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;
            try
            {
                dsMeta.Tables.Add(GetHilfsDatenLeer("FisheryRegion", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("CFHWorkflowProcess", StDeletedRow.Show));
                dsMeta.Tables.Add(GetHilfsDaten("AuditType", StDeletedRow.Show));

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void GetDaten(string[] param)
        {

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject(OBJEKT);
            DsDaten.Clear();
            // param[5] carries the selected audit type key; the array needs at least eight
            // entries, because param[7] is read below.
            if (string.IsNullOrEmpty(param[5]))
            {
                // No type selected, load all
                //Load standard questions
                string[] paramSQ = new string[]
                { 
                    param[0],
                    param[1],
                    param[2],
                    param[3],
                    param[4],
                    null,
                    null,
                    param[7]
                };
                // The key in paramSQ[5] and its display name in paramSQ[6] are passed together.
                // Rows.Find needs hilAuditType to exist with a primary key and a row for the key,
                // or the name lookup throws.
                paramSQ[5] = "a51";
                paramSQ[6] = this.DsMeta.Tables["hilAuditType"].Rows.Find("a51")["Name"].ToString();
                DataTable dtSQ = dao.GetDaten(paramSQ);
                // Giving each result a primary key on its first column lets Merge match rows that
                // have equal keys when the second result arrives, instead of simply appending
                // them.
                dtSQ.PrimaryKey = new DataColumn[] { dtSQ.Columns[0] };
                this.DsDaten.Merge(dtSQ);
                // Load footpart
                paramSQ[5] = "a53";
                paramSQ[6] = this.DsMeta.Tables["hilAuditType"].Rows.Find("a53")["Name"].ToString();
                DataTable dtFP = dao.GetDaten(paramSQ);
                dtFP.PrimaryKey = new DataColumn[] { dtFP.Columns[0] };
                this.DsDaten.Merge(dtFP);
                //Merge the master tables to control the treeview
                DataTable dtMasterView = new DataTable("AssessmentOverviewMaster");
                dtMasterView.Columns.Add(new DataColumn("pk", typeof(Guid)));
                dtMasterView.Columns.Add(new DataColumn("PK_Person", typeof(Guid)));
                dtMasterView.Columns.Add(new DataColumn("NType", typeof(string)));
                dtMasterView.PrimaryKey = new DataColumn[] { dtMasterView.Columns[0] };

                // Only the first row seen for each PK_Person becomes a master row, and rows whose
                // pk is Guid.Empty are skipped. For example, rows (pk A, person P) and (pk B,
                // person P) give one master row with pk A and NType built from Name plus Type.
                System.Collections.Generic.List<Guid> added = new System.Collections.Generic.List<Guid>();

                foreach (DataRow row in this.DsDaten.Tables["AssessmentOverview"].Rows)
                {
                    // The casts need both columns to be non-null Guids.
                    if (added.Contains((Guid)row["PK_Person"])
                        || (Guid.Empty.Equals((Guid)row["pk"]))) continue;
                    dtMasterView.Rows.Add(new object[] 
                                        {
                                            row["pk"],
                                            row["PK_Person"],
                                            row["Name"].ToString() + row["Type"].ToString()
                                        });
                    added.Add((Guid)row["PK_Person"]);
                }
                this.DsDaten.Merge(dtMasterView);
            }
            else
            {
                // Type selected, load data accordingly
                DataTable dt = dao.GetDaten(param);
                dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
                DsDaten.Merge(dt);
            }
           
            DsDaten.Merge(DsMetaDaten);
        }

        public void GetDatenSuche(string[] param)
        {

            // Reads through a data-access object named "Dummy", not OBJEKT.
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("Dummy");

            DsDaten.Clear();
            DataTable dt = dao.GetDaten(param);
            DsDaten.Merge(dt);
            DsDaten.Merge(DsMetaDaten);
        }

        /// <summary>
        /// Datenupdates
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Uses the first row with a non-null FK_PersonKST. It stores that value in kst and narrows
        /// the hilCodeKST view to it, but only when that table exists and contains a matching
        /// PK_Person; otherwise the view keeps its current filter.
        /// </summary>
        private bool checkForCB()
        {
           bool isCB = false;

            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("ConformationKontrollstelle");
            DataTable dt = dao.GetDaten();
            DataRow[] rows = dt.Select("FK_PersonKST is not null");
            if (rows.Length != 0)
            {
                kst = rows[0]["FK_PersonKST"].ToString();
                this.isCBMember = "true";
                isCB = true;
                if(this.DsMetaDaten.Tables.Contains("hilCodeKST") && this.DsMetaDaten.Tables["hilCodeKST"].Select("PK_Person ='" + kst + "'").Length != 0)
                    this.DsMetaDaten.Tables["hilCodeKST"].DefaultView.RowFilter = "PK_Person='" + kst + "'";
                
            }
            else this.isCBMember = "false";

            return isCB;
        }
    }
}
