/*
 * Loads and saves a person's scope data in two parallel forms. One is a scope with species,
 * client-activity and fishery child tables; the other is a site scope with exclude tables for the
 * same three kinds. GetDaten or GetDatenSites reads the person's scope rows, stores the old and
 * new scope keys, copies one chosen row into a Selected table, and then loads the child tables
 * keyed by those stored values. LoadHistory and LoadSiteHistory reuse the already loaded scope
 * table to switch to another row, and Update and UpdateSite write the tables back in one
 * transaction. Two small search classes fill person-keyed search tables, one with an optional edit
 * history.
 */
using ValnoVio.eCInterfaces;
using System;
using System.Data;
using System.Linq;

using BusinessLayerBase;
using IDataAccessLayerBase;


using Midetec.DataServices;
using DataRow = System.Data.DataRow;
using Midetec.Core;
using Midetec.Core.Data;

namespace Midetec.eCLib.MSC
{

    public class COCScopeUmaf : eCDataLib, IDataLib
    {
        /// <summary>
        /// pk_Scope holds the old scope key and pk_ScopeNew the new one; the load methods set them,
        /// and the child-table queries that follow are built from them.
        /// </summary>
        private Guid pk_Scope;
        public Guid PK_Scope
        {
            get { return pk_Scope; }
        }

        private Guid pk_ScopeNew;
        public Guid PK_ScopeNew
        {
            get { return pk_ScopeNew; }
        }

        /// <summary>
        /// Read by both species loads, which pass its negation as the third query argument.
        /// </summary>
        public bool isMSC { get; set; }


        public COCScopeUmaf()
            : base()
        {
        }


        public override void GetMetaDaten()
        {
            DsMeta = new DataSet();

            // PK_ClientActivity is made the key before the Copy below, so COCMarineActivity_Orig
            // gets the same key and rows; the copy is independent, so later edits to
            // COCMarineActivity leave it as loaded.
            DataTable dt = FillDaten("COCMarineActivity", new string[] { "3029122" }, BusinessBaseObject.SearchMethod.EqualTo, "COCMarineActivity");
            dt.PrimaryKey = new DataColumn[] { dt.Columns["PK_ClientActivity"] };
            DsMeta.Merge(dt);

            DataTable dt1 = dt.Copy();
            dt1.TableName = "COCMarineActivity_Orig";
            DsMeta.Merge(dt1);

            // Both lookups are queried with an empty parameter array.
            DataTable dtFishery = FillDaten("FisheryAll", new string[] { }, BusinessBaseObject.SearchMethod.LikeEnd, "FisheryAll");
            DsMeta.Merge(dtFishery);

            DataTable dtFarms = FillDaten("FarmsAll", new string[] { }, BusinessBaseObject.SearchMethod.LikeEnd, "FarmsAll");
            DsMeta.Merge(dtFarms);

            // All meta tables are merged into DsDaten as well, so the working set holds
            // COCMarineActivity and the lookups next to the scope data.
            DsDaten.Merge(DsMeta);
        }

        protected override DataSet _DsMeta
        {
            get;
            set;
        }

        public void GetDaten(string[] param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Rows[0] is read without a row-count check, so the person must have at least one COCScope
        /// row or this throws; both scope keys come from that first row.
        /// </summary>
        public void GetDaten(Guid PK_Person)
        {
            var dt = addDsTable("COCScope", new string[] { PK_Person.ToString() });

            pk_Scope = ConvertEx.GuidFromString(dt.Rows[0]["PK_COCScopeOld"].ToString());
            pk_ScopeNew = ConvertEx.GuidFromString(dt.Rows[0]["PK_COCScope"].ToString());

            // Status bleibt auf dem gleichen Wert wegen Fingisch-Überprüfung
            dt.Rows.Find(pk_ScopeNew).SetModified();

            var dtSelected = dt.Clone();
            dtSelected.TableName = "COCScopeSelected";

            // Picks rows whose RowState column holds 0; a row is copied into COCScopeSelected only
            // when exactly one matches, so zero or several matches leave that table out.
            var rows = dt.Select("RowState = 0");
            if (rows.Length == 1)
            {
                dtSelected.ImportRow(rows[0]);
                addDsTable(dtSelected);
            }

            // Each child query gets the old key then the new key, so pk_Scope and pk_ScopeNew must
            // already be set from the row above.
            addDsTable("COCScopeSpecies", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString() });
            addDsTable("COCScopeClientActivity", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString() });
            addDsTable("COCScopeFisheryToUMAF", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString() });

            // COCMarineActivity is taken from the meta data only when DsDaten does not already
            // hold a table of that name.
            if (!DsDaten.Tables.Contains("COCMarineActivity")) 
                DsDaten.Merge(DsMetaDaten.Tables["COCMarineActivity"]);

            // SetMod runs only after all three child tables have been loaded under these names.
            this.SetMod(Daten.Tables["COCScopeClientActivity"]);
            this.SetMod(Daten.Tables["COCScopeSpecies"]);
            this.SetMod(Daten.Tables["COCScopeFisheryToUMAF"]);
        }

        /// <summary>
        /// Site counterpart of GetDaten; unlike it, it accepts an empty COCScopeSite result, and it
        /// also passes the scope group and the person key to the three exclude queries.
        /// </summary>
        public void GetDatenSites(Guid PK_Person)
        {
            Guid pk_COCScopeGroup = Guid.Empty;
            Guid fk_PersonManager = Guid.Empty;

            var dt = addDsTable("COCScopeSite", new string[] { PK_Person.ToString() });

            // With no rows the key fields keep their values from any earlier load, and the exclude
            // queries below then use those values.
            if (dt.Rows.Count > 0)
            {
                pk_Scope = ConvertEx.GuidFromString(dt.Rows[0]["PK_COCScopeSiteOld"].ToString());
                pk_ScopeNew = ConvertEx.GuidFromString(dt.Rows[0]["PK_COCScopeSite"].ToString());
                pk_COCScopeGroup = ConvertEx.GuidFromString(dt.Rows[0]["FK_COCScopeGroup"].ToString());
                fk_PersonManager = ConvertEx.GuidFromString(dt.Rows[0]["FK_PersonManager"].ToString());

                // Status bleibt auf dem gleichen Wert wegen Fingisch-Überprüfung
                dt.Rows.Find(pk_ScopeNew).SetModified();
            }

            var dtSelected = dt.Clone();
            dtSelected.TableName = "COCScopeSiteSelected";
            var rows = dt.Select("SortEx = 1"); // aktueller Standort hat den Status 1
            // Only a single matching row is copied into COCScopeSiteSelected.
            if (rows.Length == 1)
            {
                dtSelected.ImportRow(rows[0]);
                addDsTable(dtSelected);
            }

            // Argument order for each exclude query: old key, new key, scope group, person.
            addDsTable("COCScopeSiteSpeciesExclude", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString(), pk_COCScopeGroup.ToString(), PK_Person.ToString() });
            addDsTable("COCScopeSiteClientActivityExclude", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString(), pk_COCScopeGroup.ToString(), PK_Person .ToString()});
            addDsTable("COCScopeSiteFisheryToUMAFExclude", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString(), pk_COCScopeGroup.ToString(), PK_Person.ToString() });
        }

        /// <summary>
        /// Switches to an already loaded COCScopeSite row chosen by PK_COCScopeSite, without a new
        /// site query, so GetDatenSites must have run first for the table to exist.
        /// </summary>
        public void LoadSiteHistory(Guid PK_Scope)
        {
            var dt = DsDaten.Tables["COCScopeSite"];
            var dtSelected = dt.Clone();
            dtSelected.TableName = "COCScopeSiteSelected";
            var rows = dt.Select(string.Format("PK_COCScopeSite = '{0}'", PK_Scope));

            // pk_ScopeNew stays Guid.Empty here, and both keys stay Guid.Empty when no single row
            // matches, so the exclude queries then run with empty keys.
            pk_ScopeNew = Guid.Empty;
            pk_Scope = Guid.Empty;

            Guid pk_COCScopeGroup = Guid.Empty;
            Guid fk_PersonManager = Guid.Empty;

            if (rows.Length == 1)
            {
                pk_Scope = ConvertEx.GuidFromString(rows[0]["PK_COCScopeSiteOld"].ToString());
                pk_COCScopeGroup = ConvertEx.GuidFromString(rows[0]["FK_COCScopeGroup"].ToString());
                fk_PersonManager = ConvertEx.GuidFromString(rows[0]["FK_PersonManager"].ToString());

                dtSelected.ImportRow(rows[0]);
                addDsTable(dtSelected);
            }

            // The fourth argument here is the row's FK_PersonManager, where GetDatenSites passes
            // the person key.
            addDsTable("COCScopeSiteSpeciesExclude", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString(), pk_COCScopeGroup.ToString(), fk_PersonManager.ToString() });
            addDsTable("COCScopeSiteClientActivityExclude", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString(), pk_COCScopeGroup.ToString(), fk_PersonManager.ToString() });
            addDsTable("COCScopeSiteFisheryToUMAFExclude", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString(), pk_COCScopeGroup.ToString(), fk_PersonManager.ToString() });
        }

        /// <summary>
        /// Same switch for COCScope, matched on PK_COCScopeOld; pk_Scope takes that row's old key
        /// and pk_ScopeNew stays Guid.Empty, so the child queries get an empty new key. GetDaten
        /// must have loaded COCScope first.
        /// </summary>
        public void LoadHistory(Guid PK_Scope)
        {
            var dt = DsDaten.Tables["COCScope"];
            var dtSelected = dt.Clone();
            dtSelected.TableName = "COCScopeSelected";
            var rows = dt.Select(string.Format("PK_COCScopeOld = '{0}'", PK_Scope));

            pk_ScopeNew = Guid.Empty;
            pk_Scope = Guid.Empty;

            if (rows.Length == 1)
            {
                pk_Scope = ConvertEx.GuidFromString(rows[0]["PK_COCScopeOld"].ToString());
                dtSelected.ImportRow(rows[0]);
                addDsTable(dtSelected);
            }

            addDsTable("COCScopeSpecies", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString() });
            addDsTable("COCScopeClientActivity", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString() });
            addDsTable("COCScopeFisheryToUMAF", new string[] { pk_Scope.ToString(), pk_ScopeNew.ToString() });
        }


        /// <summary>
        /// Queries species status into hilCOCScopeSpeciesStatus with widthDel, uamf and the
        /// negation of isMSC. It then adds three display columns and merges the table into Daten.
        /// </summary>
        public void loadAllSpecies(bool widthDel, bool uamf)
        {
            DataTable dt = FillDaten("COCScopeSpeciesStatus", new string[] { widthDel.ToString(), uamf.ToString(), (!isMSC).ToString()},
                BusinessBaseObject.SearchMethod.EqualTo, "hilCOCScopeSpeciesStatus");
            // allowSelect starts as true, and CssPostFix and AddedText as empty strings; adding a
            // column with a DefaultValue fills that value into rows already present too.
            DataColumn dc = new DataColumn("allowSelect");
            dc.DefaultValue = true;
            DataColumn dc1 = new DataColumn("CssPostFix");
            dc1.DefaultValue = "";
            DataColumn dc2 = new DataColumn("AddedText");
            dc2.DefaultValue = "";

            // FK_Species is made the key before the merge, so Daten.Merge matches incoming rows to
            // existing ones by species instead of appending them.
            dt.PrimaryKey = new DataColumn[1] { dt.Columns["FK_Species"] };
            dt.Columns.Add(dc);
            dt.Columns.Add(dc1);
            dt.Columns.Add(dc2);
            Daten.Merge(dt);
        }
        /// <summary>
        /// Same COCScopeSpeciesStatus query, stored as hilCOCScopeSpeciesStatusUMAF, keyed by
        /// FK_Species but without the extra display columns.
        /// </summary>
        public void loadAllUmafSpecies(bool widthDel, bool uamf)
        {
            DataTable dt = FillDaten("COCScopeSpeciesStatus", new string[] { widthDel.ToString(), uamf.ToString(), (!isMSC).ToString() },
                BusinessBaseObject.SearchMethod.EqualTo, "hilCOCScopeSpeciesStatusUMAF");
            dt.PrimaryKey = new DataColumn[1] { dt.Columns["FK_Species"] };
            Daten.Merge(dt);
        }

        /// <summary>
        /// Writes COCScope, its three child tables and ScopeUmafFiles in one transaction; any
        /// failure rolls back and rethrows the original exception.
        /// </summary>
        public void Update()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoCOCScope = getDataAccessObject("COCScope", true);
                IDataAccessLayerBase.IDataAccessObject daoCOCScopeClientActivity = getDataAccessObject("COCScopeClientActivity", true);
                IDataAccessLayerBase.IDataAccessObject daoCOCScopeSpecies = getDataAccessObject("COCScopeSpecies", true);
                IDataAccessLayerBase.IDataAccessObject daoCOCScopeFisheryToUMAF = getDataAccessObject("COCScopeFisheryToUMAF", true);
                IDataAccessLayerBase.IDataAccessObject daoScopeUmafFiles = getDataAccessObject("COCScopeFiles", true);

                BeginnTran();
                // COCScope is passed as a whole table, the others as rows selected in CurrentRows
                // state. That state covers unchanged, added and modified rows but not deleted
                // ones, so deleted rows of those tables are not handed to their data access
                // objects.
                daoCOCScope.Update(Daten.Tables["COCScope"]);
                daoCOCScopeClientActivity.Update(Daten.Tables["COCScopeClientActivity"].Select("", null, DataViewRowState.CurrentRows));
                daoCOCScopeSpecies.Update(Daten.Tables["COCScopeSpecies"].Select("", null, DataViewRowState.CurrentRows));
                daoCOCScopeFisheryToUMAF.Update(Daten.Tables["COCScopeFisheryToUMAF"].Select("", null, DataViewRowState.CurrentRows));
                // ScopeUmafFiles is written through the data access object named COCScopeFiles.
                daoScopeUmafFiles.Update(Daten.Tables["ScopeUmafFiles"].Select("", null, DataViewRowState.CurrentRows));
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Same transactional pattern for the site scope and its three exclude tables; no files
        /// table is written here.
        /// </summary>
        public void UpdateSite()
        {
            try
            {
                IDataAccessLayerBase.IDataAccessObject daoCOCScope = getDataAccessObject("COCScopeSite", true);
                IDataAccessLayerBase.IDataAccessObject daoCOCScopeClientActivity = getDataAccessObject("COCScopeSiteClientActivityExclude", true);
                IDataAccessLayerBase.IDataAccessObject daoCOCScopeSpecies = getDataAccessObject("COCScopeSiteSpeciesExclude", true);
                IDataAccessLayerBase.IDataAccessObject daoCOCScopeFisheryToUMAF = getDataAccessObject("COCScopeSiteFisheryToUMAFExclude", true);

                BeginnTran();
                daoCOCScope.Update(Daten.Tables["COCScopeSite"]);
                daoCOCScopeClientActivity.Update(Daten.Tables["COCScopeSiteClientActivityExclude"].Select("", null, DataViewRowState.CurrentRows));
                daoCOCScopeSpecies.Update(Daten.Tables["COCScopeSiteSpeciesExclude"].Select("", null, DataViewRowState.CurrentRows));
                daoCOCScopeFisheryToUMAF.Update(Daten.Tables["COCScopeSiteFisheryToUMAFExclude"].Select("", null, DataViewRowState.CurrentRows));
                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

    }




    /// <summary>
    /// Fills the SiteSearch table for one person; DtSearch reads it back under the same constant
    /// name.
    /// </summary>
    public class SiteSearch : eCDataLib
    {
        public const string DataTableNameSearch = "SiteSearch";

        public DataTable DtSearch => GetDataTable(DataTableNameSearch, false);

        public void GetDaten(Guid fkPerson)
        {
            FillDaten(DataTableNameSearch, new string[] { fkPerson.ToString() }, BusinessBaseObject.SearchMethod.EqualTo);
        }
    }
    /// <summary>
    /// Loads a person's subcontractor search and, on request, an edit history from which the search
    /// can be queried as of a past entry.
    /// </summary>
    public class SubcontractorSearch : eCDataLib
    {
        public const string DataTableNameSearch = "SubcontractorSearch";
        public const string DataTableNameSearchHistory = "SubcontractorSearchHistory";
        public const string DataTableNameEditHistory = "FacilityZuPersonEditHistory";

        public void GetDaten(Guid fkPerson, bool loadHistory)
        {
            FillDaten(DataTableNameSearch, new string[] { fkPerson.ToString() }, BusinessBaseObject.SearchMethod.EqualTo);

            if (loadHistory)
                GetDatenEditHistory(fkPerson);
        }


        /// <summary>
        /// Loads the history if missing, finds the entry whose key is historyId and queries the
        /// search at that entry's Timestamp. DataTableNameSearch, the name the current search uses,
        /// is passed as the last argument.
        /// </summary>
        public void GetDatenHistory(Guid fkPerson, int historyId)
        {
            if (DtEditHistory == null)
                GetDatenEditHistory(fkPerson);

            if (DtEditHistory != null)
            {
                // Rows.Find needs the history table to carry a primary key comparable to
                // historyId; the timestamp is then passed as DateTime.ToString(), whose text
                // follows the current culture.
                DateTime timestamp = DtEditHistory.Rows.Find(historyId).FieldI("Timestamp", default(DateTime));
                FillDaten(DataTableNameSearchHistory, new string[] { fkPerson.ToString(), timestamp.ToString() }, BusinessBaseObject.SearchMethod.EqualTo, DataTableNameSearch);
            }
        }

        /// <summary>
        /// Queries the edit log for the person with a fixed log type, then writes each row's
        /// Timestamp as text into TimestampLocalized.
        /// </summary>
        private void GetDatenEditHistory(Guid fkPerson)
        {
            int ecLogType = 7000301; // FacilityZuPersonSearch
            FillDaten(DataTableNameEditHistory, new string[] { fkPerson.ToString(), ecLogType.ToString() }, BusinessBaseObject.SearchMethod.EqualTo);

            foreach (DataRow dr in DtEditHistory.Rows)
            {
                dr.SetFieldI("TimestampLocalized", dr.FieldI("Timestamp", default(DateTime)).ToString(), false); // timestamp in local dateTime convert
            }
        }

        #region properties
        public DataTable DtSubcontractorSearch
        {
            get { return Daten.Tables[DataTableNameSearch]; }
        }

        public DataTable DtEditHistory
        {
            get { return Daten.Tables[DataTableNameEditHistory]; }
        }
        #endregion
    }
}
