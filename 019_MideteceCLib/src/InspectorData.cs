/*
 * Loads, caches and saves the InspectorDataZuArbeitspakete rows of one inspector data record, and
 * reads single-row lookups for a Kontrollor and for invoice status through the eCDataLib base.
 * GetDaten either reloads the table from the data access layer or keeps the rows already in
 * DsDaten. It decides by comparing the services string with the one remembered from the previous
 * call, and when it keeps the rows it can copy refreshed PlannedDays from a fresh load. It then
 * filters the table's default view to the requested record and marks rows flagged NewEntry as
 * modified, so the next Update call writes them inside one transaction. The Kontrollor properties
 * read the first row of KontrollorData after GetKontrollorDaten, and ReKoFertig and ReZeFertig
 * need GetRechnungsStatus to have run first.
 */
using System;
using System.Linq;
using System.Data;

using ValnoVio.eCInterfaces;
using Midetec.Core.Data;
using ValnoVio;


namespace Midetec.eCLib
{
    public class InspectorData : eCDataLib, IDataLib
    {
        /// <summary>
        /// Static, so every InspectorData instance reads and writes the same metadata set through
        /// _DsMeta.
        /// </summary>
        static DataSet _dsMeta = null;
        /// <summary>
        /// Services string from the previous GetDaten call; it starts null, so the first call with
        /// any non-null string counts as a change and forces a load.
        /// </summary>
        private string PK_KDLs;
        
        protected override System.Data.DataSet _DsMeta
        {
            get { return _dsMeta; }
            set { _dsMeta = value; }
        }

        public InspectorData(): base()
        {
        }

        #region IDataLib members
        public override void GetMetaDaten()
        {

        }

        public void GetDaten(string[] param)
        {
                // Always throws; callers must use the typed overload below.
                throw new Exception("please use other getdaten");
        }

        /// <summary>
        /// InspectorDaten holen
        /// </summary>
        /// <param name="pk_inspectorData">PK InspectorData.</param>
        /// <param name="pk_KZa">PK KZA.</param>
        /// <param name="pkServicesString">PK KDLs comma separated without last comma.</param>
        /// <param name="forceLoadTemplateData">If true, unchanged templates will be upadted from new templates.</param>
        /// <param name="mergeNewTemplateData">If true, deleted templates will be marked for delete and new templates will be added</param>
        public void GetDaten(Guid pk_inspectorData, Guid pk_KZa, string pkServicesString, bool forceLoadTemplateData = false, bool mergeNewTemplateData = false)
        {
            // A Guid concatenates as its hyphenated string, so the filter matches the
            // PK_InspectorData text; the same filter is reused for Select, the refresh loop and
            // the view filter.
            string filter = "PK_InspectorData = '" + pk_inspectorData + "'";
            DataRow[] rows = null;
            // Wenn dieser Nachweiss von einer anderen KDL kommt, dann darf er nicht so genutzt, sondern muss neue Pakete anziehen.
            if (DsDaten.Tables.Contains("InspectorDataZuArbeitspakete"))
                rows = DsDaten.Tables["InspectorDataZuArbeitspakete"].Select(filter);

            // Example: previous call "a,b" and now "a,b,c" gives true, so the table is reloaded
            // even when rows for this record are already cached.
            bool isDifferentKDL = (PK_KDLs != pkServicesString);

            string[] parameter = new string[] { 
                        pk_inspectorData.ToString(), 
                        pk_KZa.ToString(), 
                        pkServicesString,
                        forceLoadTemplateData.ToString(),
                        mergeNewTemplateData.ToString()
                    };

            //// If the table is empty or we change the KDL to inspect.
            //// Create new Table with paket data - inspector data, otherwise reuse
            if ((rows == null || rows.Length == 0) || isDifferentKDL)
            {
                // Reloads whenever this record has no cached rows or the services string changed;
                // the fourth argument passes whether the services string is unchanged.
                addDsTable("InspectorDataZuArbeitspakete", "InspectorDataZuArbeitspakete", true, !isDifferentKDL, parameter);
                // Entgegen der DB ist PlannedDays nicht 0er default wert
                DsDaten.Tables["InspectorDataZuArbeitspakete"].Columns["PlannedDays"].DefaultValue = 0;
                // Set after each load so added rows default PlannedDays to 0 and a null value is
                // rejected instead of stored.
                DsDaten.Tables["InspectorDataZuArbeitspakete"].Columns["PlannedDays"].AllowDBNull = false;
            }
            else
            {
                // refresh unchanged templates to current checkliste template
                if (forceLoadTemplateData)
                {
                    // parameter for template new data.
                    IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("InspectorDataZuArbeitspakete");
                    // loading new template data from checlist
                    DataTable dt = dao.GetDaten(parameter);

                    // now we iterate all existing inspectorData and overwrite them with new version. 
                    foreach (DataRow row in DsDaten.Tables["InspectorDataZuArbeitspakete"].Select(filter))
                    {
                        // Matches by PK_Arbeitspaket; only PlannedDays is copied, and only when
                        // exactly one fresh row matches, so zero or duplicate matches leave the
                        // cached value as is.
                        DataRow[] newRow = dt.Select("PK_Arbeitspaket = '" + row["PK_Arbeitspaket"] + "'");
                        {
                            if (newRow.Length == 1)
                                row["PlannedDays"] = newRow[0]["PLannedDays"];
                        }
                    }

                }
            }
            // Stored only after loading got this far, so a load that throws keeps the previous
            // services string for the next comparison.
            PK_KDLs = pkServicesString;
            // Bound views then show only the rows of the requested inspector data.
            DsDaten.Tables["InspectorDataZuArbeitspakete"].DefaultView.RowFilter = filter;
            foreach (DataRowView drv in DsDaten.Tables["InspectorDataZuArbeitspakete"].DefaultView)
            {
                // SetModified is only allowed on Unchanged rows, hence the state check; this makes
                // freshly loaded NewEntry rows count as changes for Update.
                if (Convert.ToBoolean(drv.Row["NewEntry"]) && drv.Row.RowState == DataRowState.Unchanged)
                    drv.Row.SetModified();
            }
        }


        public void ChangeMainInspector(Guid fk_personKoMainOld, Guid fk_personKoMainNew)
        {
            
        }

        public void Update()
        {
            IDataAccessLayerBase.IDataAccessObject dao = getDataAccessObject("InspectorDataZuArbeitspakete", true);
            // The whole table is written inside a transaction; on any failure it is rolled back
            // and the exception passed on to the caller, so partial writes are not committed.
            try
            {
                BeginnTran();
                dao.Update(DsDaten.Tables["InspectorDataZuArbeitspakete"]);
                CommitTran();
            }
            catch (Exception ex)
            {
                RollBackTran();
                // Exception weitergeben für die aufrufenden Forms
                throw ex;
            }
        }


        public void GetKontrollorDaten(Guid FK_Kontrollor, Guid FK_Person)
        {
            // Loads KontrollorData for the given Kontrollor and person; the properties below read
            // only its first row.
            addDsTable("KontrollorData", new string[] { FK_Kontrollor.ToString(), FK_Person.ToString() });
        }

        public void GetAuditorRoleSettings()
        {
            addDsTable("AuditorRoleSetting");
        }

        public Guid PK_Kontrollor
        {
            get
            {
                // Returns Guid.Empty when GetKontrollorDaten has not run or found nothing; the
                // stored value is turned into a Guid through its string form.
                if (DsDaten.Tables.Contains("KontrollorData") &&
                    DsDaten.Tables["KontrollorData"].Rows.Count > 0)
                {
                    return new Guid(Convert.ToString(DsDaten.Tables["KontrollorData"].Rows[0]["PK_Kontrollor"]));
                }
                else
                    return Guid.Empty;
            }
        }

        public Guid PK_Person
        {
            get
            {
                if (DsDaten.Tables.Contains("KontrollorData") &&
                    DsDaten.Tables["KontrollorData"].Rows.Count > 0)
                {
                    return new Guid(Convert.ToString(DsDaten.Tables["KontrollorData"].Rows[0]["FK_Person"]));
                }
                else
                    return Guid.Empty;
            }
        }


        public string KontrollorName
        {
            get
            {
                // Falls back to an empty string when no Kontrollor row is loaded, like Code below.
                if (DsDaten.Tables.Contains("KontrollorData") &&
                    DsDaten.Tables["KontrollorData"].Rows.Count > 0)
                {
                    return Convert.ToString(DsDaten.Tables["KontrollorData"].Rows[0]["Name"]);
                }
                else
                    return "";
            }
        }

        public bool Aktiv
        {
            get
            {
                // Falls back to false when no Kontrollor row is loaded.
                if (DsDaten.Tables.Contains("KontrollorData") &&
                    DsDaten.Tables["KontrollorData"].Rows.Count > 0)
                {
                    return Convert.ToBoolean(DsDaten.Tables["KontrollorData"].Rows[0]["Aktiv"]);
                }
                else
                    return false;
            }
        }

        public string Code
        {
            get
            {
                if (DsDaten.Tables.Contains("KontrollorData") &&
                    DsDaten.Tables["KontrollorData"].Rows.Count > 0)
                {
                    return Convert.ToString(DsDaten.Tables["KontrollorData"].Rows[0]["Code"]);
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Get Rechnungsdaten
        /// </summary>
        /// <param name="pk_KonZertSammelAuftrag"></param>
        public void GetRechnungsStatus(Guid pk_KonZertSammelAuftrag)
        {
            // Loads the status rows for the given KZA key; both status properties read its first
            // row.
            addDsTable("KzaRechnungStatus", new string[1] { pk_KonZertSammelAuftrag.ToString() });
        }

        public bool ReKoFertig
        {
            get
            {
                // Unlike the Kontrollor properties, this does not check that the table exists, so
                // GetRechnungsStatus must run first; with no rows it returns false.
                if (DsDaten.Tables["KzaRechnungStatus"].Rows.Count > 0)
                    return Convert.ToBoolean(DsDaten.Tables["KzaRechnungStatus"].Rows[0]["ReKoFertig"]);
                else
                    return false;
            }
        }

        public bool ReZeFertig
        {
            get
            {
                if (DsDaten.Tables["KzaRechnungStatus"].Rows.Count > 0)
                    return Convert.ToBoolean(DsDaten.Tables["KzaRechnungStatus"].Rows[0]["ReZeFertig"]);
                else
                    return false;
            }
        }

        #endregion

    }
}
