using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValnoVio.eCInterfaces;
using System.Data;
using IDataAccessLayerBase;
using BusinessLayerBase;

using Midetec.Core.Data;
using Midetec.Core;

namespace Midetec.eCLib
{
    /// <summary>
    /// Stellt die Daten der Subkontraktoren bereit
    /// </summary>
    public sealed class Subcontractor : eCDataLib, IDataLib
    {
        #region Protected members
        /// <summary>
        /// Die Meta-Daten
        /// </summary>
        /// <value><see cref="DataSet" /> mit den Metadaten</value>
        protected override DataSet _DsMeta { get; set; }
        #endregion

        #region Constants
        /// <summary>
        /// Tabellen-Name der Subcontractor-Daten
        /// </summary>
        public const string TABLE_NAME = "Subcontractor";
        /// <summary>
        /// Tabellen-Name der Subcontractor-Direkteinstiege
        /// </summary>
        public const string TABLE_NAME_ACTIVITIES = "SubcontractorActivities";
        /// <summary>
        /// Tabellen-Name für die Abfrage der Historien-Daten
        /// </summary>
        public const string TABLE_NAME_HISTORY = "SubcontractorHistory";

        /// <summary>
        /// "CM_" tables hold a second copy of the loaded data, used to compare against when saving.
        /// </summary>
        private const string TABLE_PREFIX_CM = "CM_";
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Constructor for usage of all operations
        /// </summary>
        public Subcontractor()
            : base()
        { }

        /// <summary>
        /// Constructor for initialising the dataset
        /// </summary>
        /// <param name="daten">DataSet to be initialised</param>
        public Subcontractor(DataSet daten)
            : this()
        {
            this.Daten = daten;
        }
        #endregion

        #region Methoden
        #region IDataLib-Interfaces

        #region Lesefunktionen
        /// <summary>
        /// Lädt die MetaDaten der aktuell verwendeten Klasse
        /// </summary>
        public override void GetMetaDaten()
        {
            this.DsMeta = new DataSet();

            DataTable dtLaender = GetLaender("StLaender");
            // Countries are keyed by ISO code, so lookups and merges go by that code.
            dtLaender.PrimaryKey = new DataColumn[] { dtLaender.Columns["ISOCode"] };

            this.DsMeta.Tables.Add(dtLaender);
        }

        /// <summary>
        /// Ermittelt das sachlich unmögliche Lesen über die Schnittstelle
        /// </summary>
        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Ermittelt die Daten für den Detail-Bildschirm
        /// </summary>
        /// <param name="pkPersonSubContractor">Identifikation der Person</param>
        /// <param name="pkSubContractor">Identifikation des Subkontraktors</param>
        public void GetDaten(Guid pkPersonSubContractor, string pkSubContractor = null)
        {
            // Extra loading only happens when exactly one subcontractor comes back. Zero rows or
            // several rows leave the activities and "CM_" copies unloaded.
            this.FillDaten(TABLE_NAME, new string[] { pkPersonSubContractor.ToString(), pkSubContractor });

            if (this.Daten.Tables[TABLE_NAME].Rows.Count == 1)
            {
                // With no subcontractor id given, the id of the single loaded row is used. The
                // row's value falls back to an empty Guid, which is passed on to new Guid.
                if (String.IsNullOrEmpty(pkSubContractor))
                    pkSubContractor = this.Daten.Tables[TABLE_NAME].Rows[0].FieldI<Guid>("PK_SubContractor", Guid.Empty).ToString();

                this.FillDaten(TABLE_NAME_ACTIVITIES, new Guid(pkSubContractor));

                // The same queries are loaded again into "CM_" tables as the comparison copy that
                // Update checks against.
                this.FillDaten(TABLE_NAME, new string[] { pkPersonSubContractor.ToString(), pkSubContractor }, default(BusinessBaseObject.SearchMethod), String.Format("{0}{1}", TABLE_PREFIX_CM, TABLE_NAME));
                this.FillDaten(TABLE_NAME_ACTIVITIES, new Guid(pkSubContractor), default(BusinessBaseObject.SearchMethod), String.Format("{0}{1}", TABLE_PREFIX_CM, TABLE_NAME_ACTIVITIES));
            }

            this.mergeMetadatenToDsDaten();
        }

        /// <summary>
        /// Ermittelt die Daten für die Übersicht auf Basis der Suchkriterien
        /// </summary>
        /// <param name="searchFilter">Die Suchkriterien</param>
        public void GetDatenSuche(Guid fkPersonContractor, string[] searchFilter)
        {
            this.FillDaten(TABLE_NAME, new string[] { fkPersonContractor.ToString() }.Concat<string>(searchFilter).ToArray(), BusinessBaseObject.SearchMethod.LIKESEARCH);
            // Any old history table is dropped so it doesn't merge with the new search.
            if (DsDaten.Tables.Contains(TABLE_NAME_HISTORY)) DsDaten.Tables.Remove(TABLE_NAME_HISTORY);
            this.mergeMetadatenToDsDaten();
        }
        #endregion

        #region Schreibfunktionen
        /// <summary>
        /// Aktualisiert die geänderten Datensätze über die Schnittstelle
        /// </summary>
        public void Update()
        {
            IDataAccessObject locAccessObj = this.getDataAccessObject(TABLE_NAME, true);
            IDataAccessObject locAccessObjAct = this.getDataAccessObject(TABLE_NAME_ACTIVITIES, true);

            try
            {
                DataTable dtSC = this.DsDaten.Tables[TABLE_NAME];
                // This assumes DsDaten holds exactly one subcontractor row, as GetDaten or
                // CreateNewSubcontractor leave it. An empty table throws here.
                DataRow zw = dtSC.Rows[0];
                DataTable dtActivities = this.DsDaten.Tables[TABLE_NAME_ACTIVITIES];

                //Update nur auf Subkontraktor-Daten wird erlaubt sobald auch Direkteinstiege geändert wurden
                bool changedSQorActivities = DataRowState.Added.Equals(zw.RowState) || this.checkChangedActivities(dtActivities);
                //Änderung der Direkteinstiege bzw. Änderung nur auf Subkontraktor-Daten?
                bool changedSubContractor = changedSQorActivities || this.checkChangedSubContractor(dtSC);

                switch (zw.RowState)
                {
                    case DataRowState.Added:
                        break;

                    case DataRowState.Modified:
                        // If the row is modified but matches its "CM_" copy, its changes are
                        // accepted, so nothing is written for it.
                        if (changedSubContractor)
                            zw.SetFieldI("ChangedSCorActivities", true, false);
                        else
                            dtSC.AcceptChanges();
                        break;

                    case DataRowState.Deleted:
                        // Deleting the subcontractor writes no activity changes.
                        dtActivities.AcceptChanges();
                        break;
                }

                //Wird auf Subkontraktor-Datenebene geändert muss es auch auf Aktivitäten-Ebene 
                if (!(changedSQorActivities || changedSubContractor)) dtActivities.AcceptChanges();

                bool scDeleted = DataRowState.Deleted.Equals(zw.RowState);
                Guid fkPersonSCDeleted = scDeleted ? (zw["FK_PersonSubContractor", DataRowVersion.Original] as Guid? ?? Guid.Empty) : Guid.Empty;
                this.BeginnTran();
                locAccessObj.Update(dtSC);
                // The key is read after the subcontractor row is saved. Every modified activity is
                // then pointed at that key before the activities are written.
                Guid pkSCnew = scDeleted ? Guid.Empty : dtSC.Rows[0].FieldI<Guid>("PK_SubContractor", Guid.Empty);
                foreach (DataRow drA in dtActivities.Rows.Cast<DataRow>().Where<DataRow>(dr => DataRowState.Modified.Equals(dr.RowState)))
                    drA["PK_SubContractorNew"] = pkSCnew;
                locAccessObjAct.Update(dtActivities);
                this.CommitTran();

                // Reloads from the saved row, which refreshes the "CM_" copies. After a delete
                // the person key read before saving is used.
                this.GetDaten(scDeleted ? fkPersonSCDeleted : dtSC.Rows[0].FieldI<Guid>("FK_PersonSubContractor", Guid.Empty));
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Aktualisiert die geänderten Datensätze über die Schnittstelle
        /// </summary>
        public void UpdateOverview()
        {
            IDataAccessObject locAccessObj = this.getDataAccessObject(TABLE_NAME, true);

            try
            {
                DataTable dtSC = this.DsDaten.Tables[TABLE_NAME];

                // Negatives Löschen, Werte müssen sonst erst eingelesen werden.
                dtSC.AcceptChanges();
                for (int i = 0; i < dtSC.Rows.Count; i++)
                {
                    DataRow drSC = dtSC.Rows[i];
                    // Only rows that are both checked and editable are deleted.
                    if (drSC.FieldI<bool>("Checked", false) && drSC.FieldI<bool>("CanEdit", false))
                        drSC.Delete();
                }

                this.BeginnTran();
                locAccessObj.Update(dtSC);
                this.CommitTran();
            }
            catch
            {
                this.RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Legt einen neuen Subcontractor an und belegt diese mit den Defaultwerten für diese Verwendung
        /// </summary>
        /// <param name="fkPersonContractor">Fremdschlüssel auf den Contractor</param>
        /// <returns>Den PK der aktuell angelegten Subcontractor</returns>
        public Guid CreateNewSubcontractor(Guid fkPersonContractor)
        {
            Guid result = Guid.NewGuid();

            // Loading with an empty Guid sets up the table structure the new row is added to.
            GetDaten(Guid.Empty, null);
            DataTable dtTemp = Daten.Tables[TABLE_NAME];
            DataRow row = dtTemp.NewRow();
            // The PK and ID are the same new Guid. A new Guid is also made up for the
            // subcontracting person.
            row["PK_SubContractor"] = row["ID_SubContractor"] = result;
            row["FK_PersonContractor"] = fkPersonContractor;
            row["FK_PersonSubContractor"] = Guid.NewGuid();
            row["CanEdit"] = true;
            dtTemp.Rows.Add(row);

            FillDaten(TABLE_NAME_ACTIVITIES, result);

            this.mergeMetadatenToDsDaten();

            return result;
        }
        #endregion
        #endregion

        #region Hilfsroutinen
        private bool checkChangedActivities(DataTable dt)
        {
            // Pending activity changes are accepted here, so afterwards only the rows marked by
            // SetModified count as changes.
            dt.AcceptChanges();

            StringBuilder sb = new StringBuilder();
            // The selected activity ids are sorted and joined into one string for each side. For
            // example, selections 3 and 12 give "312", whatever order they were picked in.
            foreach (DataRow dr in dt.Rows.Cast<DataRow>().OrderBy<DataRow, object>(dr => dr["FK_ClientActivity"]).Where<DataRow>(dr => dr.FieldI<bool>("selected", false)))
            {
                dr.SetModified();  //Wichtig, da gelöschte Aktivitäten auch wieder angehakt werden können, dies will ich aber als Änderung sehen
                sb.Append(dr.FieldI<int>("FK_ClientActivity", 0));
            }

            StringBuilder sbCM = new StringBuilder();
            DataTable dtCM = this.DsDaten.Tables[String.Format("{0}{1}", TABLE_PREFIX_CM, TABLE_NAME_ACTIVITIES)];
            foreach (DataRow dr in dtCM.Rows.Cast<DataRow>().OrderBy<DataRow, object>(dr => dr["FK_ClientActivity"]).Where<DataRow>(dr => dr.FieldI<bool>("selected", false)))
                sbCM.Append(dr.FieldI<int>("FK_ClientActivity", 0));

            bool changedActivities = !sbCM.ToString().Equals(sb.ToString());

            return changedActivities;
        }

        private bool checkChangedSubContractor(DataTable dt)
        {
            DataRow dr = dt.Rows[0];
            if (DataRowState.Deleted.Equals(dr.RowState)) return true;
            DataRow drCM = DsDaten.Tables[String.Format("{0}{1}", TABLE_PREFIX_CM, TABLE_NAME)].Rows[0];

            // Any column whose value differs from the "CM_" copy counts as a change. A value
            // compares unequal to a DBNull.
            bool changedActivities = dt.Columns.Cast<DataColumn>().Any<DataColumn>(dc => !dr[dc.ColumnName].Equals(drCM[dc.ColumnName]));

            return changedActivities;
        }

        /// <summary>
        /// Ermittelt die Aufbereitung der Historie für den Historien-Combo
        /// </summary>
        /// <param name="fkPersonContractor">Der Person-ID zur Ermittlung</param>
        public DataTable GetDatenHistory(Guid fkPersonContractor, string[] searchFilter)
        {
            var locResult = this.FillDaten(TABLE_NAME_HISTORY, new string[] { fkPersonContractor.ToString() }.Concat<string>(searchFilter).ToArray());

            foreach (DataRow dr in locResult.Rows)
                dr["HistoryUI"] = ((DateTime)dr["History"]).ToString();

            return locResult;
        }

        /// <summary>
        /// Ermittelt die Stammdaten auf Basis der ID's zur Historie
        /// </summary>
        /// <param name="fkPersonContractor">Identifikation der Person</param>
        /// <param name="searchFilter">Weitere Inhalte</param>
        /// <param name="historyTS">Zeitstempel zu Referenzierung der Historie</param>
        public void GetDatenSucheHistoricView(Guid fkPersonContractor, string[] searchFilter, DateTime historyTS)
        {
            // The historic view is loaded into the main "Subcontractor" table, with the timestamp
            // added as the last filter value.
            FillDaten(TABLE_NAME_HISTORY, new string[] { fkPersonContractor.ToString() }.Concat<string>(searchFilter).Concat<string>(new string[] { historyTS.ToString() }).ToArray(), BusinessBaseObject.SearchMethod.LIKESEARCH, TABLE_NAME);
        }
        #endregion
        #endregion
    }
}
