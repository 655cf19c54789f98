/*
 * Loads settings-monitoring results from stored procedures into DsDaten and writes log rows back.
 * GetDaten(db, settingType) runs an update procedure, then a select whose result tables replace
 * DsDaten. It then adds a SettingTypes summary table with one row per non-empty result table,
 * linked to it by a relation on PK_Settingsmonitoring. Update writes back every DsDaten table that
 * has a PK_SettingsMonitoringLog column inside one transaction. GetMetaDaten fills the metadata
 * set shared by all instances with a database list named hilDatabases.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.eCInterfaces;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
    public class SettingsMonitoring : eCDataLib, IDataLib
    {
        #region Properties

        /// <summary>
        /// Static, so one metadata set is shared by every instance of this class.
        /// </summary>
        private static DataSet _dsMeta;

        /// <summary>
        /// das Meta-Daten Dataset
        /// </summary>
        protected override DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }
        #endregion


        public SettingsMonitoring() { }

        #region Metadaten

        /// <summary>
        /// Holt die Meta Daten
        /// </summary>
        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();
            DataSet dsTmp = this.DsMeta;
            IDataAccessObject da = getDataAccessObject("SettingsMonitoringDB");
            DataTable dtDataBase = da.GetDaten();

            addRowAll(dtDataBase);
            dtDataBase.TableName = "hilDatabases";
            dsTmp.Tables.Add(dtDataBase);
        }
        #endregion

        /// <summary>
        /// Liefert alle Daten für das Weblayer.
        /// </summary>
        /// <param name="param"></param>
        public void GetDaten(string[] param)
        {
            DataSet dsTmp = new DataSet();
            try
            {
                DsDaten.Merge(RegisterAutoSetPK(addDsTable("MetaDataMerge")));
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        public DataSet GetDaten(string db,string settingType)
        {
            ExecuteProcedurNonQuery("eCert_SettingsMonitoring@Upd");

            // Assigning DsDaten discards whatever the instance held before.
            DsDaten = ExecuteProcedurDS("eCert_SettingsMonitoring@SEL", new ProzedurParameter[] { new ProzedurParameter("@SettingType", settingType),
                                        new ProzedurParameter("@DB", db) }, null);

            DataTable dtSettingsMonitoring = new DataTable("SettingTypes");
            dtSettingsMonitoring.Columns.Add("PK_Settingsmonitoring",typeof(int));
            dtSettingsMonitoring.Columns.Add("Finished",typeof(bool));
            dtSettingsMonitoring.Columns.Add("Setting", typeof(string));
            // Setting is the key, so two result tables with the same SettingsType would make the
            // Rows.Add below throw, as would a duplicate relation name.
            dtSettingsMonitoring.PrimaryKey = new DataColumn[] { dtSettingsMonitoring.Columns["Setting"] };
            DsDaten.Tables.Add(dtSettingsMonitoring);

            // More than one table means the select returned at least one table besides the
            // SettingTypes table just added.
            if (DsDaten.Tables.Count > 1)
                foreach (DataTable dt in DsDaten.Tables)
                    if (dt.TableName != "SettingTypes")
                        if (dt.Rows.Count > 0)
                        {
                            DataRow row = dtSettingsMonitoring.NewRow();
                            row["PK_Settingsmonitoring"] = dt.Rows[0]["PK_Settingsmonitoring"];
                            row["Finished"] = false;
                            row["Setting"] = dt.Rows[0]["SettingsType"];
                            dtSettingsMonitoring.Rows.Add(row);
                            // Marks the summary row Unchanged, so it is not treated as a pending
                            // insert.
                            dtSettingsMonitoring.AcceptChanges();
                            // Example: a result table whose first row has PK_Settingsmonitoring 5
                            // and SettingsType "X" gives summary row (5, false, "X") and a
                            // relation named "X" from it to that table.
                            DsDaten.Relations.Add(Convert.ToString(row["Setting"]), DsDaten.Tables["SettingTypes"].Columns["PK_Settingsmonitoring"], dt.Columns["PK_Settingsmonitoring"]);
                        }
            return DsDaten;
        }



        /// <summary>
        /// Updatevorgang in den Interfaces
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessObject da = getDataAccessObject("SettingsMonitoringLog",true);
                da.BatchSize = 100;

                BeginnTran();

                // Only log tables are written; SettingTypes and result tables without that column
                // are skipped.
                foreach (DataTable dt in DsDaten.Tables) {
                    if (dt.Columns.Contains("PK_SettingsMonitoringLog")) da.Update(dt);
                }

                CommitTran();
            }
            catch (Exception exc)
            {
                // Undoes any partial batch writes before rethrowing.
                RollBackTran();
                throw exc;
            }
        }
    }
}
