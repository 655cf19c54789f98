/*
 * Loads and saves audit projects for a form. GetMetaDaten fills a lookup DataSet with seasons,
 * inspection bodies, project types, statuses, countries and contact types, and that DataSet is
 * held in a static field shared by every instance. GetDaten with project keys loads the project
 * row, its milestones, the AuditProjectKontrollore and AuditProjectToAuditProject tables and the
 * history into DsDaten, then merges the lookup tables in. The GetDaten overload with a string
 * array fills a separate AuditProjectSuche table instead. Several loaders read the PK_AuditProject
 * property, so they only work on a real project after the keyed GetDaten has set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using BusinessLayerBase.PA;
using ValnoVio.Shared;
using Midetec.Core;

namespace Midetec.eCLib.AuditProject
{
    /// <summary>
    /// Klassenbeschreibung für AuditProject Datenzugriff
    /// </summary>
    public class AuditProject : eCDataLib, ValnoVio.eCInterfaces.IDataLib
    {
        #region PrivateProperty
        /// <summary>
        /// Datenschema für AuditProject
        /// </summary>
        private static DataSet _dsMeta;
        /// <summary>
        /// Because the backing field is static, every instance of this class sees the same lookup
        /// DataSet, and a GetMetaDaten call on any instance replaces it for all of them.
        /// </summary>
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

        #endregion

        #region PublicProperty

        /// <summary>
        /// PK von Projekt 
        /// </summary>
        public Guid PK_AuditProject
        {
            get;
            private set;
        }

        /// <summary>
        /// PK vom Projekttyp
        /// </summary>
        public Guid PK_AuditProjectType
        {
            get;
            private set;
        }


        #endregion

        #region Constructor
        #endregion

        /// <summary>
        /// Metadaten für Formularanlage bereit stellen
        /// </summary>
        public override void GetMetaDaten()
        {
            // The lookup set is rebuilt from scratch on each call. RefreshAuditProjectTypes below
            // reads DsMeta directly, so it has to run after this assignment.
            DsMeta = new DataSet();
            DataSet dsMeta = DsMeta;

            try
            {
                //Konzertsaison
                dsMeta.Tables.Add(this.GetAlleKonZertSaisonen("Saison"));

                #region Status

                //Die Dropdowns für Kontrollstelle, Auditprojecttype und Status befinden sich im Satus Block.
                IDataAccessObject dao2 = getDataAccessObject("AuditProjectKontrollstellen");
                DataTable dt = dao2.GetDaten(new string[] { });
                dt.TableName = "hilAuditProjectIB";
                InsertRowForNothingSelected(dt);

                dsMeta.Tables.Add(dt);
                // Adds hilAuditProjectType and hilAuditProjectTypeToInspectionBodyCmb. The same
                // method can be called later on its own to reload just these two tables.
                RefreshAuditProjectTypes();

                //Status
                dsMeta.Tables.Add(GetHilfsDaten("AuditProjectStatus", StDeletedRow.Show));

                //Status Filter
                DataTable dtHilStatusFilter = GetHilfsDatenLeer("AuditProjectStatus", StDeletedRow.Show);
                // The status lookup is loaded a second time under its own name, so the filter
                // dropdown and the status column each get their own table and DefaultView.
                dtHilStatusFilter.TableName = "hilAuditProjectStatusFilter";
                dsMeta.Tables.Add(dtHilStatusFilter);

                //STLaender
                dsMeta.Tables.Add(GetAlleLaender("STLaender", true));

                //KontaktArt
                dsMeta.Tables.Add(GetHilfsDaten("KontaktArt", StDeletedRow.Show));

                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Reloads the two project-type lookups in DsMeta. Each table is removed first when
        /// present, because DataSet.Tables.Add throws on a name that is already in the set, and
        /// this lets the method be called repeatedly.
        /// </summary>
        public void RefreshAuditProjectTypes()
        {
            IDataAccessObject dao2 = getDataAccessObject("AuditProjectTypeSuche");
            DataTable dt2 = dao2.GetDaten(new string[] { true.ToString() });
            // The primary key moves to ID_AuditProjectType, which
            // AuditProjectType.NeueVersionErstellen copies to every new version, and the
            // per-version PK column is dropped. Setting this key throws if the query returns two
            // rows with the same ID.
            dt2.PrimaryKey = new DataColumn[] { dt2.Columns["ID_AuditProjectType"] };
            dt2.Columns.Remove("PK_AuditProjectType");
            InsertRowForNothingSelected(dt2);
            dt2.TableName = "hilAuditProjectType";

            if (DsMeta.Tables.Contains(dt2.TableName)) DsMeta.Tables.Remove(dt2.TableName);

            DsMeta.Tables.Add(dt2);

            // This mapping of project types to inspection bodies is later narrowed to one
            // Kontrollstelle by FilterProjectType through its DefaultView.
            IDataAccessObject dao3 = getDataAccessObject("AuditProjectTypeToInspectionBodyCmb");
            DataTable dt3 = dao3.GetDaten(new string[] { });
            dt3.TableName = "hilAuditProjectTypeToInspectionBodyCmb";
            InsertRowForNothingSelected(dt3);
            if (DsMeta.Tables.Contains(dt3.TableName)) DsMeta.Tables.Remove(dt3.TableName);

            DsMeta.Tables.Add(dt3);
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="param">Daten für das Formular die über die GetDaten des IBuGojblayers geliefert werden</param>
        public void GetDaten(Guid PK_AuditProject, Guid FK_Kunde, Guid FK_ProjectType, Guid FK_Konzertsaison, Guid FK_Kontrollstelle, bool createIfNotExists, string Comment2)
        {
            // Both keys are stored before loading, because GetAuditProjectKontrollore,
            // GetLinkedAuditProjects and RefreshMilestones read them from the properties rather
            // than from parameters.
            this.PK_AuditProject = PK_AuditProject;
            this.PK_AuditProjectType = FK_ProjectType;

            addDsTable("AuditProject", new string[] { PK_AuditProject.ToString(), FK_Kunde.ToString(), FK_ProjectType.ToString(), FK_Konzertsaison.ToString(), FK_Kontrollstelle.ToString(), createIfNotExists.ToString(), Comment2 });
            // The milestone table returned by addDsTable is registered with RegisterAutoSetPK.
            this.RegisterAutoSetPK(addDsTable("AuditProjectToMilestones", new string[] { PK_AuditProject.ToString(), FK_ProjectType.ToString() }));

            // Sort must be non-null because GetMaxMsStatus orders by it and CreateMilestone
            // computes max(sort) over it. The MaxLength settings make the DataTable reject longer
            // text before it reaches the database.
            DsDaten.Tables["AuditProjectToMilestones"].Columns["Sort"].AllowDBNull = false;

            DsDaten.Tables["AuditProjectToMilestones"].Columns["Milestone"].MaxLength = 255;
            DsDaten.Tables["AuditProjectToMilestones"].Columns["Comment"].MaxLength = 1000;

            // When no type is passed, it is taken from the loaded project row. That row must then
            // exist, because Rows[0] on an empty table throws. The replaced value is used only for
            // the inspection-body lookup below.
            if (FK_ProjectType == Guid.Empty)
            {
                FK_ProjectType = new Guid(Convert.ToString(DsDaten.Tables["AuditProject"].Rows[0]["FK_AuditProjectType"]));
            }

            // check if already exists, could be possible by using a comment2 or any other filter
            if (!DsDaten.Tables.Contains("hilInspectionBodyToAuditProjectTypeCmb"))
            {
                // Once the table is renamed with the hil prefix, the check above finds it, so
                // later calls on the same instance reuse it instead of loading it again.
                addDsTable("InspectionBodyToAuditProjectTypeCmb", new string[] { FK_ProjectType.ToString() });
                DsDaten.Tables["InspectionBodyToAuditProjectTypeCmb"].TableName = "hilInspectionBodyToAuditProjectTypeCmb";
            }

            GetAuditProjectKontrollore();
            GetLinkedAuditProjects();
            GetAuditProjectHistory(PK_AuditProject);
            // Guid.Empty is passed here. GetAuditProjectToMilestonesHistory can be called again
            // later with a specific milestone key.
            GetAuditProjectToMilestonesHistory(Guid.Empty);


            // Merging the lookup tables last leaves DsDaten holding both the loaded data and the
            // lookup tables.
            DsDaten.Merge(DsMetaDaten);

        }

        /// <summary>
        /// Loads the project's links to Konzertsammelauftrag rows. UpdateLinkedInspectionOrders
        /// writes this table back; Update does not.
        /// </summary>
        public void GetLinkedKza(Guid PK_AuditProject)
        {
            IDataAccessObject dao = getDataAccessObject("AuditProjectZuKonzertsammelauftrag");
            DsDaten.Merge(dao.GetDaten(new string[] { PK_AuditProject.ToString() }));
        }

        public void GetAuditProjectHistory(Guid PK_AuditProject)
        {
            IDataAccessObject dao = getDataAccessObject("AuditProjectHistory");

            // When the history table already exists, new rows go through addDsTable with the given
            // flags; otherwise a plain Merge creates the table. GetAuditProjectToMilestonesHistory
            // follows the same pattern.
            if (DsDaten.Tables.Contains("AuditProjectHistory"))
            {
                addDsTable(dao.GetDaten(new string[] { PK_AuditProject.ToString() }), true, false, false);
            }
            else
            {
                DsDaten.Merge(dao.GetDaten(new string[] { PK_AuditProject.ToString() }));
            }

        }

        public void GetAuditProjectToMilestonesHistory(Guid PK_AuditProjectToMilestone)
        {

            //AuditProjectToMilestonesHistory
            IDataAccessObject dao = getDataAccessObject("AuditProjectToMilestonesHistory");

            if (DsDaten.Tables.Contains("AuditProjectToMilestonesHistory"))
            {
                addDsTable(dao.GetDaten(new string[] { PK_AuditProjectToMilestone.ToString() }), true, false, false);
            }
            else
            {
                DsDaten.Merge(dao.GetDaten(new string[] { PK_AuditProjectToMilestone.ToString() }));
            }

        }

        /// <summary>
        /// Reloads the milestones for the stored project and type keys. Both are Guid.Empty until
        /// the keyed GetDaten has run.
        /// </summary>
        public void RefreshMilestones()
        {
            this.addDsTable("AuditProjectToMilestones", new string[] { PK_AuditProject.ToString(), PK_AuditProjectType.ToString() });
        }

        /// <summary>
        /// Daten für eCert-Formular liefern
        /// </summary>
        /// <param name="param">Daten für das Formular die über die GetDaten des IBuGojblayers geliefert werden</param>
        public void GetDaten(string[] param)
        {
            DataAccessProzedurAdapter dao = getProzedurAdapter(ProzedurAdapter.ProzedurAdapterModul.AuditProject, ProzedurAdapter.ProzedurAdapterKategorie.AuditProject, ProzedurAdapter.ProzedurAdapterAuspraegung.Standard);

            // The old search result is cleared first because DataSet.Merge keeps rows that the new
            // result does not contain. Without this step, rows from a previous search would stay
            // in the list.
            if (DsDaten.Tables.Contains("AuditProjectSuche"))
                DsDaten.Tables["AuditProjectSuche"].Clear();

            DsDaten.Merge(dao.GetDaten(param,"AuditProjectSuche"));
        }

        /// <summary>
        /// Daten in die Datenbank zurückschreiben
        /// </summary>
        public void Update()
        {
            // Each table is written only when it has been loaded, so the same method serves both
            // the detail data and the search list. The writes run one after another through
            // separate data access objects: project, milestones, search list, then linked
            // projects.
            if (DsDaten.Tables.Contains("AuditProject"))
            {
                IDataAccessObject dao = getDataAccessObject("AuditProject", true);

                dao.Update(DsDaten.Tables["AuditProject"]);
            }

            if (DsDaten.Tables.Contains("AuditProjectToMilestones"))
            {
                IDataAccessObject dao = getDataAccessObject("AuditProjectToMilestones", true);
                dao.Update(DsDaten.Tables["AuditProjectToMilestones"]);
            }

            if (DsDaten.Tables.Contains("AuditProjectSuche"))
            {
                // Edits made in the search list go through the same AuditProject data access
                // object as the detail row.
                IDataAccessObject dao = getDataAccessObject("AuditProject", true);
                dao.Update(DsDaten.Tables["AuditProjectSuche"]);
            }

            UpdateLinkedAuditProjects();

        }

        /// <summary>
        /// Adds a row to the loaded milestone table, which must already exist. On a table with no
        /// rows Compute returns DBNull, and that case becomes Sort = 0.
        /// </summary>
        public DataRow CreateMilestone()
        {
            object maxSort = DsDaten.Tables["AuditProjectToMilestones"].Compute("max(sort)", "");
            if (CompareEx.IsNull(maxSort)) maxSort = 0;

            DataRow dr = DsDaten.Tables["AuditProjectToMilestones"].NewRow();

            dr["PK_AuditProjectToMilestones"] = Guid.NewGuid();
            dr["FK_AuditProject"] = this.PK_AuditProject;
            dr["Sort"] = maxSort;

            DsDaten.Tables["AuditProjectToMilestones"].Rows.Add(dr);

            return dr;
        }

        public void UpdateLinkedAuditProjects()
        {
            if (DsDaten.Tables.Contains("AuditProjectToAuditProject"))
            {
                IDataAccessObject dao = getDataAccessObject("AuditProjectToAuditProject", true);
                dao.Update(DsDaten.Tables["AuditProjectToAuditProject"]);
            }
        }

        public void UpdateLinkedInspectionOrders()
        {
            if (DsDaten.Tables.Contains("AuditProjectZuKonzertsammelauftrag"))
            {
                IDataAccessObject dao = getDataAccessObject("AuditProjectZuKonzertsammelauftrag", true);
                dao.Update(DsDaten.Tables["AuditProjectZuKonzertsammelauftrag"]);
            }


        }

        /// <summary>
        /// For each key, the Konzertsammelauftrag is loaded into one shared
        /// KonZertSammelauftragInfoPortal instance and, if found, deleted and written at once. Keys
        /// without a row are skipped.
        /// </summary>
        public void DeleteKonzertSammelauftrag(Guid[] FK_KzaArray)
        {
            KonZertSammelauftragInfoPortal ksa = new KonZertSammelauftragInfoPortal();

            foreach (Guid el in FK_KzaArray)
            {

                ksa.GetDaten(new string[] { el.ToString() });

                DataTable dt = ksa.DsDaten.Tables["KonZertSammelauftragInfoPortal"];

                if (dt.Rows.Count > 0)
                {

                    dt.Rows[0]["DeleteCompletely"] = false;
                    // AcceptChanges turns false into the row's original value. A deleted row only
                    // exposes its Original version, so without this step the delete would carry
                    // the value read from the database instead of false.
                    dt.Rows[0].AcceptChanges();

                    dt.Rows[0].Delete();

                    ksa.Update();

                }

            }
        }

        /// <summary>
        /// Restricts the view of the type-to-inspection-body lookup to the given Kontrollstelle and
        /// to rows with Del = 0. The key is placed into the filter text as a quoted string.
        /// </summary>
        public void FilterProjectType(string PK_Kontrollstelle)
        {
            DsMeta.Tables["hilAuditProjectTypeToInspectionBodyCmb"].DefaultView.RowFilter = "FK_Kontrollstelle = '" + PK_Kontrollstelle + "' and Del = 0";
        }


        /// <summary>
        /// Considers only rows in the Modified state whose Finished flag is true; added rows are
        /// not included. Going from the highest Sort down, it returns the first
        /// FK_FinishProjectStatus above zero, or -1 if there is none. Example: changed finished
        /// rows with Sort 5 (status 0) and Sort 3 (status 2) give 2.
        /// </summary>
        public int GetMaxMsStatus()
        {
            int maxStatus = -1;

            IEnumerable<DataRow> Result
                = DsDaten.Tables["AuditProjectToMilestones"].Select("Finished = true", "Sort DESC", DataViewRowState.ModifiedCurrent);

            foreach (DataRow row in Result)
            {
                if (row["FK_FinishProjectStatus"] != DBNull.Value && Convert.ToInt32(row["FK_FinishProjectStatus"]) > 0)
                {
                    maxStatus = Convert.ToInt32(row["FK_FinishProjectStatus"]);
                    break;
                }
            }

            return maxStatus;
        }

        /// <summary>
        /// Uses the PK_AuditProject property, which stays Guid.Empty until the keyed GetDaten sets
        /// it. The same holds for GetAuditProjectKontrollore.
        /// </summary>
        public void GetLinkedAuditProjects()
        {
            addDsTable("AuditProjectToAuditProject", new string[] { PK_AuditProject.ToString() });
        }

        public void GetAuditProjectKontrollore()
        {
            addDsTable("AuditProjectKontrollore", new string[] { PK_AuditProject.ToString() });
        }

    }
}
