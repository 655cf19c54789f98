/*
 * Loads, edits and saves a person's scope record, its UMAF counterpart and their child tables,
 * plus a separate set of site tables with their exclude tables, all held in the shared Daten
 * DataSet. GetDaten or GetDatenSite must run first: they fill the main tables, create an empty row
 * when none exists, and then call loadDaten or loadDatenSite to fill the child tables and the
 * species status helper tables. Update and UpdateSite later write those same tables back inside
 * one transaction. Update also runs the document copy procedure for both the scope key pair and
 * the UMAF key pair. The four key properties cache values read from the row that each table's
 * "Position" extended property points at, and setPositionForHistory moves that position to a
 * history row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlTypes;
using BusinessLayerBase;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core;
using Midetec.Core.Data;
using ValnoVio.eCInterfaces;

namespace Midetec.eCLib.MSC
{
    public sealed class CocScope : eCDataLib, IDataLib
    {
        // IDataLib: param[0] is the person (FK_Person); saving keeps the scope files as they are.
        void IDataLib.GetDaten(string[] param) { GetDaten(new Guid(param[0])); }
        void IDataLib.Update() { Update(new List<Guid>(), new List<Guid>()); }

        /// <summary>
        /// These names serve as DataSet table names, FillDaten sources and data access object
        /// names, so a rename must match everywhere they are used.
        /// </summary>
        public const string TableName = "COCScope";
        public const string TableNameUmaf = "COCScopeUMAF";
        public const string TableNameCocScopeClientActivity = "COCScopeClientActivity";
        public const string TableNameCocScopeSpecies = "COCScopeSpecies";
        public const string TableNameCocScopeFisheryToUmaf = "COCScopeFisheryToUMAF";

        public const string TableNameSite = "COCScopeSite";
        public const string TableNameSiteHistory = "COCScopeSiteHistory";
        public const string TableNameSiteSpeciesExclude = "COCScopeSiteSpeciesExclude";
        public const string TableNameSiteClientActivityExclude = "COCScopeSiteClientActivityExclude";
        public const string TableNameSiteFisheryToUmafExclude = "COCScopeSiteFisheryToUMAFExclude";
        
        /// <summary>
        /// Guid.Empty here means the key has not been read yet; see PkCocScopeOld.
        /// </summary>
        private Guid _pkCocScopeOld;
        /// <summary>
        /// Sent as "1" or "0" to the species status loads in loadDaten.
        /// </summary>
        private bool isASCScope;
        /// <summary>
        /// Constructor
        /// </summary>
        public CocScope()
        {
            // bool.Parse accepts only "true" or "false" (ignoring case), so any other stored
            // setting makes the constructor throw FormatException.
            isASCScope = bool.Parse(LoadEinstellung("ASCScope", "false"));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CocScope(DataSet daten)
            : this()
        {
            // All table reads and writes in this class go through Daten, so a preloaded DataSet
            // can be edited and saved without calling GetDaten.
            Daten = daten;
            isASCScope = bool.Parse(LoadEinstellung("ASCScope", "false"));
        }

        protected override DataSet _DsMeta { get; set; }

        /// <summary>
        /// Gets primary key of scope certificate.
        /// </summary>
        public Guid PkCocScopeOld
        {
            get
            {
                // The key is read once and then cached, so a later change of the table's Position
                // has no effect until a setter stores a new value, as setPositionForHistory does.
                // A stored key that really is Guid.Empty is read again on every access.
                if (_pkCocScopeOld == Guid.Empty)
                    _pkCocScopeOld = getPk(TableName, "PK_COCScopeOld");

                return _pkCocScopeOld;
            }
            private set { _pkCocScopeOld = value; }
        }

        private Guid _pkCocScopeNew;
        /// <summary>
        /// Gets primary key of scope certificate
        /// </summary>
        public Guid PkCocScopeNew
        {
            get
            {
                if (_pkCocScopeNew == Guid.Empty)
                    _pkCocScopeNew = getPk(TableName, "PK_COCScope");

                return _pkCocScopeNew;
            }
            private set { _pkCocScopeNew = value; }
        }

        private Guid _pkCocScopeUmafOld;
        /// <summary>
        /// Gets primary key of UMAF scope certificate.
        /// </summary>
        public Guid PkCocScopeUmafOld
        {
            get
            {
                if (_pkCocScopeUmafOld == Guid.Empty)
                    _pkCocScopeUmafOld = getPk(TableNameUmaf, "PK_COCScopeUMAFOld");

                return _pkCocScopeUmafOld;
            }
            private set { _pkCocScopeUmafOld = value; }
        }

        private Guid _pkCocScopeUmafNew;
        /// <summary>
        /// Gets primary key of UMAF scope certificate
        /// </summary>
        public Guid PkCocScopeUmafNew
        {
            get
            {
                if (_pkCocScopeUmafNew == Guid.Empty)
                    _pkCocScopeUmafNew = getPk(TableNameUmaf, "PK_COCScopeUMAF");

                return _pkCocScopeUmafNew;
            }
            private set { _pkCocScopeUmafNew = value; }
        }

        /// <summary>
        /// Returns the primary key at the table's current position
        /// </summary>
        private Guid getPk(string tableName, string column)
        {
            int position;

            // A missing or non-numeric Position property leaves position at 0, so the first row is
            // used; a stored 2 selects row 2.
            int.TryParse((Daten.Tables[tableName].ExtendedProperties["Position"] ?? "").ToString(), out position);
            return Daten.FieldWithCheck<Guid>(tableName, column, position);
        }

        /// <summary>
        /// Updates data. Returns all required data in the temporary tables.
        /// </summary>
        public void Update(List<Guid> uploadedFiles, List<Guid> deletedFiles)
        {
            try
            {
                var daoCocScope = getDataAccessObject(TableName, true);
                var daoCocScopeUmaf = getDataAccessObject(TableNameUmaf, true);
                var daoCocScopeClientActivity = getDataAccessObject(TableNameCocScopeClientActivity, true);
                var daoCocScopeSpecies = getDataAccessObject(TableNameCocScopeSpecies, true);
                var daoCocScopeFisheryToUmaf = getDataAccessObject(TableNameCocScopeFisheryToUmaf, true);

                // The data access objects are created before the transaction starts, so an error
                // while creating them does not reach the rollback.
                BeginnTran();

                // The scope and UMAF tables are passed whole, so their added, changed and deleted
                // rows all go to the data access object.
                daoCocScope.Update(Daten.Tables[TableName]);
                daoCocScopeUmaf.Update(Daten.Tables[TableNameUmaf]);
                // Select with CurrentRows returns only added, modified and unchanged rows, so rows
                // deleted in these three child tables are not in the array handed to Update.
                daoCocScopeClientActivity.Update(Daten.Tables[TableNameCocScopeClientActivity].Select("", null, DataViewRowState.CurrentRows));
                daoCocScopeSpecies.Update(Daten.Tables[TableNameCocScopeSpecies].Select("", null, DataViewRowState.CurrentRows));
                daoCocScopeFisheryToUmaf.Update(Daten.Tables[TableNameCocScopeFisheryToUmaf].Select("", null, DataViewRowState.CurrentRows));
                // The document copy runs in the same transaction as the table saves, so a failed
                // copy also rolls back the saved rows.
                updateScopeFiles(uploadedFiles, deletedFiles, PkCocScopeOld, PkCocScopeNew, PkCocScopeUmafOld, PkCocScopeUmafNew);

                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                // The bare throw keeps the original stack trace after the rollback.
                throw;
            }
        }

        /// <summary>
        /// Runs only the document copy, in its own transaction, using keys the caller passes in
        /// rather than the cached properties.
        /// </summary>
        public void UpdateScopeFiles(List<Guid> uploadedFiles, List<Guid> deletedFiles, Guid pkCocScopeOld, Guid pkCocScopeNew, Guid pkCocScopeUmafOld, Guid pkCocScopeUmafNew)
        {
            try
            {
                BeginnTran();

                updateScopeFiles(uploadedFiles, deletedFiles, pkCocScopeOld, pkCocScopeNew, pkCocScopeUmafOld, pkCocScopeUmafNew);

                CommitTran();
            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }

        /// <summary>
        /// Calls the same procedure twice, first for the scope key pair and then for the UMAF key
        /// pair, with the same deleted and uploaded file lists both times and a timeout of 300. An
        /// error in the second call leaves the first call's work to the caller's rollback.
        /// </summary>
        private void updateScopeFiles(List<Guid> uploadedFiles, List<Guid> deletedFiles, Guid pkCocScopeOld, Guid pkCocScopeNew, Guid pkCocScopeUmafOld, Guid pkCocScopeUmafNew)
        {
            ExecuteProcedurNonQuery(
                "Ecert_CocScopeCopyDocuments",
                new ProzedurParameter[]
                {
                    new ProzedurParameter("@FK_ObjektOld", pkCocScopeOld),
                    new ProzedurParameter("@FK_ObjektNew", pkCocScopeNew),
                    new ProzedurParameter("@DeletedFiles", buildStandardXML(deletedFiles)),
                    new ProzedurParameter("@NewFiles", buildStandardXML(uploadedFiles)),
                    new ProzedurParameter("@FK_User", User)
                },
                300);

            ExecuteProcedurNonQuery(
                "Ecert_CocScopeCopyDocuments",
                new ProzedurParameter[]
                {
                    new ProzedurParameter("@FK_ObjektOld", pkCocScopeUmafOld),
                    new ProzedurParameter("@FK_ObjektNew", pkCocScopeUmafNew),
                    new ProzedurParameter("@DeletedFiles", buildStandardXML(deletedFiles)),
                    new ProzedurParameter("@NewFiles", buildStandardXML(uploadedFiles)),
                    new ProzedurParameter("@FK_User", User)
                },
                300);
        }

        /// <summary>
        /// Retrieves the meta data for this Scope object from the database.
        /// </summary>
        public override void GetMetaDaten()
        {
            // DsMeta is rebuilt on every call, so calling again reloads the lookup tables instead
            // of adding to an old set.
            DsMeta = new DataSet();
            var dtMetaFisheryAll = FillDaten("FisheryAll", new string[0], BusinessLayerBase.BusinessBaseObject.SearchMethod.GetAll, "FisheryAll");
            DsMeta.Merge(dtMetaFisheryAll, false, MissingSchemaAction.Add);

            var dtMetaFarmsAll = FillDaten("FarmsAll", new string[0], BusinessLayerBase.BusinessBaseObject.SearchMethod.GetAll, "FarmsAll");
            DsMeta.Merge(dtMetaFarmsAll, false, MissingSchemaAction.Add);

            var dtMetaClientActivity = FillDaten("COCMarineActivity", new[] { "3029122" }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default, "COCMarineActivity");
            // With a primary key, rows that arrive again with the same PK_ClientActivity are
            // matched and updated during Merge instead of being appended twice.
            dtMetaClientActivity.PrimaryKey = new DataColumn[] { dtMetaClientActivity.Columns["PK_ClientActivity"] };
            DsMeta.Merge(dtMetaClientActivity, false, MissingSchemaAction.Add);

            // The lookup tables are merged into DsDaten as well, so the data set also holds them.
            DsDaten.Merge(DsMeta, false, MissingSchemaAction.Add);
        }

        public void GetDaten(Guid fkPerson, bool history = false)
        {
            // Meta tables are merged only into an empty DsDaten, so repeated calls do not merge
            // them again.
            if (DsDaten.Tables.Count == 0)
                DsDaten.Merge(DsMetaDaten, false, MissingSchemaAction.Add);

            // create data for scope
            var dtScope = FillDaten(TableName, new string[] { fkPerson.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);

            // The history query uses the same source with a null second argument and "1" as third,
            // and writes into a table named COCScopeHistory.
            var dtScopeHistory = FillDaten(TableName, new string[] { fkPerson.ToString(), null, "1" }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default, "COCScopeHistory");
            
            // create data for scope umaf
            var dtScopeUmaf = FillDaten(TableNameUmaf, new string[] { fkPerson.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);

            FillDaten(TableNameUmaf, new string[] { fkPerson.ToString(), null, "1" }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default, "COCScopeUMAFHistory");

            // RowState here is a column of the result table, not DataRow.RowState, and the filter
            // keeps rows whose value is 0 or more.
            foreach (DataRow row in dtScopeHistory.Select("RowState >= 0"))
            {
                // DateTime.Parse throws when HistoryDate is null, because DBNull turns into an
                // empty string.
                var _date = DateTime.Parse(row["HistoryDate"].ToString());
                // HSelect becomes the timestamp, formatted in the current culture, followed by a
                // space and the history user.
                row["HSelect"] = _date + " " + row["HistoryUser"];
            }

            var createdNew = false;
            if (dtScope.Rows.Count > 0)
            {
                // Only the first row is used. Both key columns must hold GUIDs, because Guid.Parse
                // throws FormatException on a null that became an empty string.
                PkCocScopeNew = Guid.Parse(dtScope.Rows[0]["PK_COCScope"].ToString());
                PkCocScopeOld = Guid.Parse(dtScope.Rows[0]["PK_COCScopeOld"].ToString());
            }
            else
            {
                // initialize PKs if we have anything to work with
                PkCocScopeNew = GuidEx.NewCombGuid();

                // create a new empty record for this person
                var row = dtScope.NewRow();
                row["PK_COCScope"] = PkCocScopeNew;
                row["FK_Person"] = fkPerson;
                row["Date"] = DateTime.Today;
                dtScope.Rows.Add(row);

                // createdNew forces loadDaten below, even in history mode, so a new person always
                // gets child tables and foreign key defaults.
                createdNew = true;
            }


            if (dtScopeUmaf.Rows.Count > 0)
            {
                PkCocScopeUmafNew = Guid.Parse(dtScopeUmaf.Rows[0]["PK_COCScopeUMAF"].ToString());
                PkCocScopeUmafOld = Guid.Parse(dtScopeUmaf.Rows[0]["PK_COCScopeUMAFOld"].ToString());
            }
            else
            {
                // initialize PKs if we have anything to work with
                PkCocScopeUmafNew = GuidEx.NewCombGuid();

                // create a new empty record for this person
                var row = dtScopeUmaf.NewRow();
                row["PK_COCScopeUMAF"] = PkCocScopeUmafNew;
                row["FK_Person"] = fkPerson;
                row["Date"] = DateTime.Today;
                dtScopeUmaf.Rows.Add(row);
            }

            // In history mode for an existing record, the child tables are left for
            // setPositionForHistory to load.
            if (!(history) || createdNew)
                loadDaten(PkCocScopeNew, PkCocScopeOld, PkCocScopeUmafNew, PkCocScopeUmafOld);
        }

        public void setPositionForHistory(Guid pkScope)
        {
            // Both keys are set before the lookup, so they keep pkScope even when no matching row
            // is found and the method returns early.
            PkCocScopeOld = PkCocScopeNew = pkScope;

            var dtScope = Daten.Tables[TableName];
            var dtScopeUmaf = Daten.Tables[TableNameUmaf];

            // A Guid prints only hex digits and hyphens, so the quoted literal in the filter is
            // always well formed.
            var rsScope = dtScope.Select("PK_COCScopeOld = '" + pkScope + "'");
            if (!rsScope.Any()) return;

            var iPositionScope = dtScope.Rows.IndexOf(rsScope[0]);
            var rowstate = rsScope[0]["RowState"].ToString();

            // The UMAF row is paired by an equal RowState column value. rsUmaf[0] throws
            // IndexOutOfRangeException when no UMAF row has that value.
            var rsUmaf = dtScopeUmaf.Select("RowState = '" + rowstate + "'");
            var iPositionUmaf = dtScopeUmaf.Rows.IndexOf(rsUmaf[0]);

            PkCocScopeUmafOld = PkCocScopeUmafNew = rsUmaf[0].Field<Guid>("PK_COCScopeUMAFOld");

            // Storing the positions makes later getPk calls read these history rows.
            dtScope.ExtendedProperties["Position"] = iPositionScope;
            dtScopeUmaf.ExtendedProperties["Position"] = iPositionUmaf;

            // Children are loaded by the history keys, while fresh keys become the FK_COCScope
            // defaults, so rows added from here do not point at the history record.
            loadDaten(GuidEx.NewCombGuid(), pkScope, GuidEx.NewCombGuid(), PkCocScopeUmafOld);
        }

        /// <summary>
        /// get additional information for species branch
        /// </summary>
        public DataTable CheckSpeciesStatus(string pkSpecies)
        {
            // The copy keeps the filter off the shared table's DefaultView, and ToTable returns
            // only the matching rows. pkSpecies is placed inside quotes in the filter, so it must
            // not contain a quote.
            var dt = Daten.Tables["hilCOCScopeSpeciesStatus"].Copy();
            dt.DefaultView.RowFilter = "FK_Species = '" + pkSpecies + "'";
            return dt.DefaultView.ToTable();
        }

        public DataTable CheckFisherySpeciesStatus(string pkFishery, string pkSpecies)
        {
            // Queries the database directly. The result is not merged into Daten.
            var dao = this.getDataAccessObject("COCMarineFSStatus");
            return dao.GetDaten(new string[] { pkFishery, pkSpecies });
        }

        private void loadDaten(Guid pkCocScope, Guid pkCocScopeOld, Guid pkCocScopeUmaf, Guid pkCocScopeUmafOld)
        {
            // Each child source takes the old key first and the new key second. The UMAF child
            // table uses the UMAF pair.
            FillDaten(TableNameCocScopeClientActivity, new string[] { pkCocScopeOld.ToString(), pkCocScope.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);
            FillDaten(TableNameCocScopeSpecies, new string[] { pkCocScopeOld.ToString(), pkCocScope.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);
            FillDaten(TableNameCocScopeFisheryToUmaf, new string[] { pkCocScopeUmafOld.ToString(), pkCocScopeUmaf.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);

            var isASCString = isASCScope ? "1" : "0";

            #region load tables for certifcation wizard SpeciesBranch as virtual tables (no tables)

            // table for SpeciesBranch
            var dtSpecies = FillDaten("COCScopeSpeciesStatus", new string[] { "1", "0", isASCString }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default, "hilCOCScopeSpeciesStatus");
            dtSpecies.PrimaryKey = new[] { dtSpecies.Columns["FK_Species"] };
            Daten.Merge(dtSpecies, false, MissingSchemaAction.Add);

            // Table for SpeciesBranch with UMAF Server
            var dtSpeciesUMAF = FillDaten("COCScopeSpeciesStatus", new string[] { "1", "1", isASCString }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default, "hilCOCScopeSpeciesStatusUMAF");
            dtSpeciesUMAF.PrimaryKey = new[] { dtSpeciesUMAF.Columns["FK_Species"] };
            Daten.Merge(dtSpeciesUMAF, false, MissingSchemaAction.Add);

            #endregion load tables for certifcation wizard SpeciesBranch as virtual tables (no tables)

            SetMod(Daten.Tables[TableNameCocScopeClientActivity]);
            SetMod(Daten.Tables[TableNameCocScopeSpecies]);
            SetMod(Daten.Tables[TableNameCocScopeFisheryToUmaf]);

            // New child rows added later get the current key by default. The UMAF child table
            // defaults to the UMAF key instead.
            Daten.Tables[TableNameCocScopeClientActivity].Columns["FK_COCScope"].DefaultValue = pkCocScope;
            Daten.Tables[TableNameCocScopeSpecies].Columns["FK_COCScope"].DefaultValue = pkCocScope;
            Daten.Tables[TableNameCocScopeFisheryToUmaf].Columns["FK_COCScope"].DefaultValue = pkCocScopeUmaf;
        }

        public void StartCertificationOfUmaf(Guid? fkPersonCoC, Guid? fkPersonFisheryOrKunde)
        {
            try
            {
                BeginnTran();

                string automaticUpdatePK = LoadEinstellung("AutomaticUpdatePK", null);
                // The procedure runs under the AutomaticUpdatePK setting when it is set, and
                // otherwise under the current user.
                if (string.IsNullOrEmpty(automaticUpdatePK)) automaticUpdatePK = User;

                ExecuteProcedurNonQuery("Ecert_COCScopeCopyFromUmafToScope@Upd",
                    new ProzedurParameter[]
                    {
                        new ProzedurParameter("@FK_PersonCoC", fkPersonCoC.HasValue ? (object)fkPersonCoC.Value : DBNull.Value),
                        new ProzedurParameter("@FK_PersonFisheryOrKunde", fkPersonFisheryOrKunde.HasValue ? (object)fkPersonFisheryOrKunde.Value : DBNull.Value),
                        new ProzedurParameter("@FK_User", automaticUpdatePK),
                        new ProzedurParameter("@Sprache", Sprache)
                    },
                    300);

                CommitTran();
            }
            catch (Exception exception)
            {
                // The exception is logged and rethrown, so the caller can tell that the
                // copy failed and was rolled back.
                RollBackTran();

                // Logging happens after the rollback, so a failure while logging could replace the
                // original exception.
                ExceptionLogger.Instance.Log(exception);
                throw;
            }
        }

        public void GetDatenSite(Guid fkPersonGroup, Guid fkPersonSite, bool history = false)
        {
            if (DsDaten.Tables.Count == 0)
                DsDaten.Merge(DsMetaDaten, false, MissingSchemaAction.Add);

            // create data for scope
            var dtSite = FillDaten(TableNameSite, new string[] { fkPersonGroup.ToString(), fkPersonSite.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);
            // Site history is loaded with GetAll, unlike the Default search used for the site row.
            var dtSiteHistory = FillDaten(TableNameSiteHistory, new string[] { fkPersonGroup.ToString(), fkPersonSite.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.GetAll);

            foreach (DataRow row in dtSiteHistory.Rows)
            {
                var _date = DateTime.Parse(row["TimeStamp"].ToString());
                // The label is causer, timestamp and history user, separated by spaces. A null
                // TimeStamp makes DateTime.Parse throw.
                row["HSelect"] = row["causer"].ToString() + " " + _date + " " + row["HistoryUser"];
            }
            
            if (dtSite.Rows.Count == 0)
            {
                // initialize PKs if we have anything to work with
                PkCocScopeNew = GuidEx.NewCombGuid();

                // create a new empty record for this person
                var row = newRow(dtSite);
                row["PK_COCScopeSite"] = PkCocScopeNew;
                row["FK_Person"] = fkPersonSite;
            }

            // History mode skips the child load, which getDatenSiteHistory then does for a chosen
            // record.
            if (!(history))
                loadDatenSite(fkPersonSite);
        }

        public void getDatenSiteHistory(Guid fkPersonSite, Guid pkCoCScopeSite)
        {
            // The history record is loaded into the site table itself, so loadDatenSite then reads
            // its keys from row 0.
            FillDaten(TableNameSiteHistory, pkCoCScopeSite, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default, TableNameSite);
            loadDatenSite(fkPersonSite, true);
        }

        private void loadDatenSite(Guid fkPersonSite, bool history = false)
        {
            // PK and OldPK of scope site
            Guid pkCocScopeSite = Daten.FieldWithCheck<Guid>(TableNameSite, "PK_COCScopeSite", 0);
            Guid pkCocScopeSiteOld = Daten.FieldWithCheck<Guid>(TableNameSite, "PK_COCScopeSiteOld", 0);
            Guid fkCocScope = Daten.FieldWithCheck<Guid>(TableNameSite, "FK_COCScopeOrigin", 0);

            FillDaten(TableNameSiteClientActivityExclude, new string[] { pkCocScopeSiteOld.ToString(), pkCocScopeSite.ToString(), fkCocScope.ToString(), fkPersonSite.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);
            FillDaten(TableNameSiteSpeciesExclude, new string[] { pkCocScopeSiteOld.ToString(), pkCocScopeSite.ToString(), fkCocScope.ToString(), fkPersonSite.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);
            FillDaten(TableNameSiteFisheryToUmafExclude, new string[] { pkCocScopeSiteOld.ToString(), pkCocScopeSite.ToString(), fkCocScope.ToString(), fkPersonSite.ToString() }, BusinessLayerBase.BusinessBaseObject.SearchMethod.Default);

            // Returning before SetMod leaves the history exclude tables unmarked.
            if (history) return;

            SetMod(Daten.Tables[TableNameSiteClientActivityExclude]);
            SetMod(Daten.Tables[TableNameSiteSpeciesExclude]);
            SetMod(Daten.Tables[TableNameSiteFisheryToUmafExclude]);
        }

        public void UpdateSite()
        {
            // These objects are created outside the try, so a failure here throws before any
            // transaction exists and needs no rollback.
            var dao = this.getDataAccessObject(DALName.Ecert, TableNameSite, true);
            var daoActivityExclude = this.getDataAccessObject(DALName.Ecert, TableNameSiteClientActivityExclude, true);
            var daoSpeciesExclude = this.getDataAccessObject(DALName.Ecert, TableNameSiteSpeciesExclude, true);
            var daoFisheryToUmafExclude = this.getDataAccessObject(DALName.Ecert, TableNameSiteFisheryToUmafExclude, true);
            try
            {
                BeginnTran();

                // Unlike Update, all four tables are passed whole, so their deleted rows are sent
                // as well.
                dao.Update(Daten.Tables[TableNameSite]);
                daoActivityExclude.Update(Daten.Tables[TableNameSiteClientActivityExclude]);
                daoSpeciesExclude.Update(Daten.Tables[TableNameSiteSpeciesExclude]);
                daoFisheryToUmafExclude.Update(Daten.Tables[TableNameSiteFisheryToUmafExclude]);
                CommitTran();

            }
            catch (Exception)
            {
                RollBackTran();
                throw;
            }
        }
    }
}
