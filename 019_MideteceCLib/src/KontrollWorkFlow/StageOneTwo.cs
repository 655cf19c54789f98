/*
 * Loads and saves stage one and two cluster data for a person within a collective order.
 * GetDatenStageOne fills the cluster list, GetDatenStageOneDetails loads one cluster with its
 * clauses and nonconformities, and GetDatenMassnahmeForCheckpoint loads the measures of one
 * checklist. The properties read these tables back from DsDaten and return null or false while the
 * tables are missing or empty. UpdateDetails saves the cluster table and UpdateDeleteFrist
 * bulk-writes the measures, each in its own transaction.
 */
using System;
using System.Data;
using System.Linq;
using IBusinessLayerBase;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;
using ValnoVio.eCInterfaces.Checkliste;

namespace Midetec.eCLib.KontrollWorkFlow
{
    public class StageOneTwo : eCDataLib, IDataLib
    {
        #region KONSTANTEN

        public const string _ClusterZuPersonKZA = "ClusterZuPersonKZA";
        public const string _ClusterZuPersonKZAAll = "ClusterZuPersonKZAAll";
        public const string _ClusterZuPersonKZAClausesNonConformities = "ClusterZuPersonKZAClausesNonConformities";
        public const string _KontrolleCheckListeZuAbweichungMassnahme = "KontrolleCheckListeZuAbweichungMassnahme";

        #endregion

        #region PROPERTIES

        public DataTable DtClusterZuPersonKZAAll
        {
            get { return DsDaten.Tables[_ClusterZuPersonKZAAll]; }
        }

        public DataTable DtClusterZuPersonKZA
        {
            get { return DsDaten.Tables[_ClusterZuPersonKZA]; }
        }

        public DataTable DtClusterZuPersonKZAClausesNonConformities
        {
            get { return DsDaten.Tables[_ClusterZuPersonKZAClausesNonConformities]; }
        }

        public DataTable DtKontrolleCheckListeZuAbweichungMassnahme
        {
            get { return DsDaten.Tables[_KontrolleCheckListeZuAbweichungMassnahme]; }
        }

        public System.Guid? PK_ClusterZuPersonKZA
        {
            get
            {
                if (ActiveClusterZuPersonKZA != null)
                {
                    return ActiveClusterZuPersonKZA.FieldI("PK_ClusterZuPersonKZA", default(System.Guid));
                }
                return null;
            }
        }

        /// <summary>
        /// First row of the detail table loaded by GetDatenStageOneDetails, or null before that.
        /// </summary>
        public DataRow ActiveClusterZuPersonKZA
        {
            get
            {
                if (DtClusterZuPersonKZA != null && DtClusterZuPersonKZA.Rows.Count > 0)
                    return DtClusterZuPersonKZA.Rows[0];
                return null;
            }
        }

        /// <summary>
        /// Taken only from the first row of the all-clusters list; false when that table is not
        /// loaded or empty.
        /// </summary>
        public bool InterviewStarted
        {
            get
            {
                if (DtClusterZuPersonKZAAll != null && DtClusterZuPersonKZAAll.Rows.Count > 0)
                {
                    return DtClusterZuPersonKZAAll.Rows[0].FieldI("InterviewStarted", false);
                }
                return false;
            }
        }

        #endregion

        #region CONSTRUCTOR

        #endregion

        #region PUBLIC METHODS

        #region IDataLib Members

        public void GetDaten(string[] param)
        {
            return;
        }

        public void Update()
        {
            return;
        }

        #endregion

        public void GetDatenStageOne(System.Guid? pk_KonzertSammelAuftrag, System.Guid? pk_Person, bool showAoC = true)
        {
            // showAoC is passed in its string form, "True" or "False".
            var dtcluster = addDsTable(_ClusterZuPersonKZAAll, pk_Person.ToString(), pk_KonzertSammelAuftrag.ToString(), showAoC.ToString());
        }

        public void GetDatenStageOneDetails(Guid PK_ClusterZuPersonKZA, bool showAoC = true)
        {
            var dt = addDsTable(_ClusterZuPersonKZA, PK_ClusterZuPersonKZA.ToString());
            dt = addDsTable(_ClusterZuPersonKZAClausesNonConformities, PK_ClusterZuPersonKZA.ToString(), showAoC.ToString()); ;
        }

        public void GetDatenMassnahmeForCheckpoint(Guid pkCL_ToLoad, int kontrollModus)
        {
            DataTable dtAT = addDsTable(_KontrolleCheckListeZuAbweichungMassnahme, pkCL_ToLoad.ToString(), kontrollModus.ToString());
            // The primary key lets measure rows be found with Rows.Find;
            // ChecklistScoringDetail.LoadMassnahmen sets the same key.
            dtAT.PrimaryKey = new DataColumn[] { dtAT.Columns["PK_KontrolleCheckListeZuAbweichungMassnahme"] };
        }

        public void UpdateDetails()
        {
            var dao = getDataAccessObject(_ClusterZuPersonKZA, true);
            try
            {
                BeginnTran();
                dao.Update(DtClusterZuPersonKZA);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        public void UpdateDeleteFrist()
        {
            //Falls neu hinzugefügt werden müssen sie in die Datenbank geschrieben werden
            var dao = getDataAccessObject(_KontrolleCheckListeZuAbweichungMassnahme);
            try
            {
                BeginnTran();
                // BulkUpdate writes the whole measures table in one call inside the transaction.
                dao.BulkUpdate(DtKontrolleCheckListeZuAbweichungMassnahme);
                CommitTran();
            }
            catch
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Chooses the season with Aktuell = 1, otherwise the first row, otherwise LeerGuid.
        /// Example: season A with Aktuell 0 and season B with Aktuell 1 gives B's key. The key is
        /// returned as a string.
        /// </summary>
        public string GetAktuelleKonZertSaison()
        {
            var dt = GetAlleKonZertSaisonen("KonZertSaison");
            var dwFiltered = dt.Select("Aktuell = 1");
            if (dwFiltered.Length > 0)
                return dwFiltered[0]["PK_KonZertSaison"].ToString();
            if (dt.Rows.Count > 0)
                return dt.Rows[0]["PK_KonZertSaison"].ToString();
            return LeerGuid;
        }
        #endregion
    }
}
