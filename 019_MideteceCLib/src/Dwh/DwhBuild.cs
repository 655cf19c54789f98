/*
 * Builds, checks and refreshes a data warehouse from metadata tables held in DsDaten. It works
 * against a dwh database and a raw database, whose connections CreateDwhDatasource and
 * CreateRawDatasource take either from settings or from EnvironmentName. Rebuild runs Validate
 * first, then executes ordered creation scripts on both databases and updates synonyms; UpdateData
 * reruns a rebuild procedure one table at a time. Assertions need a fixed order of calls:
 * GetDatenAdmin fills a result table with licensed, resolved assertions, then RunAssertions
 * compiles them into one in-memory assembly and reports each outcome through a callback. Progress,
 * scripts and errors go to the DwhBuildLogger, whose cancellation flag is checked between steps.
 */
using System;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Microsoft.CSharp;
using ValnoVio.eCInterfaces;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core;

namespace Midetec.eCLib.Dwh
{
    public class DwhBuild : eCDataLib, IDataLib
    {

        /// <summary>
        /// Transformation names that Validate's switch compares with the Transformation column;
        /// only the Loc, LocInt and ST names get property checks there, and the date conversion
        /// name gets none.
        /// </summary>
        public const string STR_DwhTransformation_Resolve_ST_Name = "RESOLVE_ST_NAME";
        public const string STR_DwhTransformation_Resolve_Loc_Name = "RESOLVE_LOC_NAME";
        public const string STR_DwhTransformation_Resolve_LocInt_Name = "RESOLVE_LOCINT_NAME";
        public const string STR_DwhTransformation_Resolve_Person_Name = "RESOLVE_PERSON_NAME";
        public const string STR_DwhTransformation_Convert_DateTime_Date = "CONVERT_DATETIME_DATE";

        /// <summary>
        /// Names of the tables in DsDaten; the DT_ properties below look tables up by these names,
        /// and GetDatenAdmin adds its result table under STR_DwhAssertionResult.
        /// </summary>
        public const string STR_DwhAssertion = "DwhAssertion";
        public const string STR_DwhAssertionResult = "DwhAssertionResult";
        public const string STR_DwhModule = "DwhModule";
        public const string STR_DwhPackage = "DwhPackage";
        public const string STR_DwhTable = "DwhTable";
        public const string STR_DwhTableIndex = "DwhTableIndex";
        public const string STR_DwhTableIndexColumn = "DwhTableIndexColumn";
        public const string STR_DwhTableRef = "DwhTableRef";
        public const string STR_DwhTableRelation = "DwhTableRelation";
        public const string STR_DwhTableRelationColumn = "DwhTableRelationColumn";
        public const string STR_DwhColumn = "DwhColumn";
        public const string STR_DwhTransformation = "DwhTransformation";
        public const string STR_DwhTransformationProperty = "DwhTransformationProperty";
        public const string STR_DwhAvailableTransformation = "DwhAvailableTransformation";

        #region table identities
        /// <summary>
        /// Kept as a byte in the SourceQueryType column; Validate casts the column to this enum and
        /// sends its number as text to the DwhGenerateColumns lookup, so View is sent as "2".
        /// </summary>
        public enum SourceQueryType : byte
        {
            Table = 1,
            View = 2,
            StoredProcedure = 3,
            TableValuedFunction = 4,
        }

        public enum TransformationType : byte
        {
            None = 0,
            Expression = 1,
            Function = 2,
        }
        #endregion

        /// <summary>
        /// Static, so every DwhBuild instance reads and replaces the same meta DataSet through
        /// _DsMeta.
        /// </summary>
        private static DataSet _dsMeta = null;

        /// <summary>
        /// Both constructors default to connections taken from settings (UseSystemValues true) and
        /// to an empty environment name.
        /// </summary>
        public DwhBuild()
        {
            UseSystemValues = true;
            EnvironmentName = "";
        }

        /// <summary>
        /// Works on a DataSet.Copy of the package's data, so tables added later (DwhAssertionResult
        /// and the script tables) and the resolved assertion text stay out of the package's own
        /// DsDaten.
        /// </summary>
        public DwhBuild( DwhAdmin objPackage )
        {
            DsDaten = objPackage.DsDaten.Copy();
            UseSystemValues = true;
            EnvironmentName = "";
        }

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

        /// <summary>
        /// Replaces the shared meta DataSet with a new, empty one; no meta tables are loaded.
        /// </summary>
        public override void GetMetaDaten()
        {
            DataSet objDsMetaTmp = DsMeta = new DataSet();
        }

        /// <summary>
        /// Calls through the IDataLib interface do nothing here.
        /// </summary>
        void IDataLib.GetDaten( string[] param )
        {
        }


        #region Returns member objects

        /// <summary>
        /// Each of these properties returns null when DsDaten holds no table of that name, because
        /// DataTableCollection's string indexer returns null for unknown names.
        /// </summary>
        public DataTable DT_DwhAssertion
        {
            get { return DsDaten.Tables[STR_DwhAssertion]; }
        }

        public DataTable DT_DwhAssertionResult
        {
            get { return DsDaten.Tables[STR_DwhAssertionResult]; }
        }

        public DataTable DT_DwhPackage
        {
            get { return DsDaten.Tables[STR_DwhPackage]; }
        }
        public DataTable DT_DwhTable
        {
            get { return DsDaten.Tables[STR_DwhTable]; }
        }

        public DataTable DT_DwhTableRef
        {
            get { return DsDaten.Tables[STR_DwhTableRef]; }
        }

        public DataTable DT_DwhTableRelation
        {
            get { return DsDaten.Tables[STR_DwhTableRelation]; }
        }

        public DataTable DT_DwhTableRelationColumn
        {
            get { return DsDaten.Tables[STR_DwhTableRelationColumn]; }
        }

        public DataTable DT_DwhTableIndex
        {
            get { return DsDaten.Tables[STR_DwhTableIndex]; }
        }

        public DataTable DT_DwhTableIndexColumn
        {
            get { return DsDaten.Tables[STR_DwhTableIndexColumn]; }
        }

        public DataTable DT_DwhColumn
        {
            get { return DsDaten.Tables[STR_DwhColumn]; }
        }

        public DataTable DT_DwhModule
        {
            get { return DsDaten.Tables[STR_DwhModule]; }
        }

        public DataTable DT_DwhTransformation
        {
            get { return DsDaten.Tables[STR_DwhTransformation]; }
        }

        public DataTable DT_DwhTransformationProperty
        {
            get { return DsDaten.Tables[STR_DwhTransformationProperty]; }
        }

        #endregion

        /// <summary>
        /// When true, both connection factories read connection strings from settings; when false
        /// they reuse the current connection string and set a database name built from
        /// EnvironmentName.
        /// </summary>
        public bool UseSystemValues
        {
            get;
            set;
        }

        /// <summary>
        /// Inserted between a fixed prefix and the "_Dwh" or "_Raw" suffix of the database name
        /// when UseSystemValues is false; empty by default.
        /// </summary>
        public string EnvironmentName
        {
            get;
            set;
        }

        /// <summary>
        /// Must run before RunAssertions, which reads the table built here. It can run only once
        /// per DsDaten, because adding a second DwhAssertionResult, DwhScripts or RawScripts table
        /// raises a duplicate-name error. The result table starts as a full copy of DwhAssertion,
        /// rows included, and gets three extra columns.
        /// </summary>
        public void GetDatenAdmin()
        {
            DataTable dtAssertionResult = DT_DwhAssertion.Copy();
            dtAssertionResult.TableName = STR_DwhAssertionResult;
            DsDaten.Tables.Add( dtAssertionResult );
            DT_DwhAssertionResult.Columns.Add( "Selected", typeof(bool) );
            DT_DwhAssertionResult.Columns.Add( "Success", typeof(bool) );
            DT_DwhAssertionResult.Columns.Add( "Message", typeof(string) );

            DwhExpressionResolver resolver = new DwhExpressionResolver( DT_DwhPackage, DT_DwhTable, DT_DwhColumn );

            // Assertions whose FK_DwhTable is absent from this licensed list are deleted below;
            // the rest are marked selected and not yet successful.
            IDataAccessObject adoDwhLicensedTables = getDataAccessObject( "DwhLicensedTables" );
            DataTable DT_DwhLicensedTables = adoDwhLicensedTables.GetDaten();

            // Select() returns an array snapshot, so deleting rows inside the loop does not
            // disturb the iteration.
            foreach( DataRow dr in DT_DwhAssertionResult.Select() )
            {
                Guid pkDwhTable = (Guid)dr["FK_DwhTable"];
                if( DT_DwhLicensedTables.Select( String.Format( "PK_DwhTable = '{0}'", pkDwhTable ) ).Length == 0 ) {
                    dr.Delete();
                }
                else {
                    dr["Selected"] = true;
                    dr["Success"] = false;
                    // Expression, QueryDwh and QueryRaw are resolved in place, and RunAssertions
                    // then uses them as they stand.
                    dr["Expression"] = resolver.ResolveExpression( (Guid)dr["FK_DwhTable"], dr["Expression"].ToString() );
                    dr["QueryDwh"] = resolver.ResolveExpression( (Guid)dr["FK_DwhTable"], dr["QueryDwh"].ToString() );
                    dr["QueryRaw"] = resolver.ResolveExpression( (Guid)dr["FK_DwhTable"], dr["QueryRaw"].ToString() );
                }
            }
            // AcceptChanges turns the deletions into real removals, so later Select and Rows.Find
            // calls see only licensed assertions, and it marks the resolved values as unchanged.
            DT_DwhAssertionResult.AcceptChanges();

            // Two empty script tables with the same three columns; RawScripts is copied from
            // DwhScripts before anything is written to it, so it starts empty too.
            DataTable dtScripts = new DataTable( "DwhScripts" );
            dtScripts.Columns.Add( "PK_Script", typeof(Guid) );
            dtScripts.Columns.Add( "Name", typeof(String) );
            dtScripts.Columns.Add( "Script", typeof(String) );
            DsDaten.Tables.Add( dtScripts );

            dtScripts = dtScripts.Copy();
            dtScripts.TableName = "RawScripts";
            DsDaten.Tables.Add( dtScripts );
        }

        /// <summary>
        /// With UseSystemValues, the connection string comes from the "Dwh.DwhConnectionString"
        /// setting, which defaults to an empty string; GetTables then returns no rows. Otherwise
        /// the current connection is reused with its database replaced, so EnvironmentName "Test"
        /// gives a name ending in "Test_Dwh".
        /// </summary>
        public DataSource CreateDwhDatasource()
        {
            if( UseSystemValues ) {
                string sConnectionString = LoadEinstellung<String>( "Dwh.DwhConnectionString", "" );
                DataSource dsResult = new DataSource( sConnectionString );
                return dsResult;
            }
            else {
                DataSource dsResult = new DataSource( DBConnectionInfo.ConnectionString );
                dsResult.Database = "eCert" + EnvironmentName + "_Dwh";
                return dsResult;
            }
        }

        /// <summary>
        /// Same choice as CreateDwhDatasource but for the raw database: the
        /// "Dwh.RawConnectionString" setting, or a database name ending in EnvironmentName plus
        /// "_Raw".
        /// </summary>
        public DataSource CreateRawDatasource()
        {
            if( UseSystemValues ) {
                string sConnectionString = LoadEinstellung<String>( "Dwh.RawConnectionString", "" );
                DataSource dsResult = new DataSource( sConnectionString );
                return dsResult;
            }
            else {
                DataSource dsResult = new DataSource( DBConnectionInfo.ConnectionString );
                dsResult.Database = "eCert" + EnvironmentName + "_Raw";
                return dsResult;
            }
        }

        /// <summary>
        /// The three replication methods below read only the first row's IsPublished and
        /// Publication columns, so an empty result or a null IsPublished makes them throw.
        /// </summary>
        public DataTable GetReplicationInfo()
        {
            IDataAccessObject adoReplicationInfo = getDataAccessObject( "DwhReplicationInfo" );
            return adoReplicationInfo.GetDaten();
        }

        /// <summary>
        /// Runs the article procedure only when the database is published and otherwise only logs.
        /// The publication name is logged but not passed to the procedure, and no data source is
        /// given.
        /// </summary>
        public void UpdateArticles( DwhBuildLogger logger )
        {
            logger.WriteLog( "Creating Articles..." );
            DataTable dt = GetReplicationInfo();
            if( (bool)dt.Rows[0]["IsPublished"] ) {
                string publicationName = dt.Rows[0]["Publication"].ToString();
                logger.WriteLog( "Publication name is " + publicationName );
                ExecuteProcedurNonQuery( "eCert_DwhReplicationCreateArticles@Upd" );
            }
            else {
                logger.WriteLog( "Database not published..." );
            }
            logger.WriteLog( "Finished..." );
        }

        /// <summary>
        /// Unlike the other two replication steps, this passes the publication name and runs on the
        /// dwh data source with a 300 second timeout; the reader is disposed at once, because only
        /// the procedure's side effect is used.
        /// </summary>
        public void UpdateSubscriber( DwhBuildLogger logger )
        {
            logger.WriteLog( "Updating subscriber..." );
            DataTable dt = GetReplicationInfo();
            if( (bool)dt.Rows[0]["IsPublished"] ) {
                string publicationName = dt.Rows[0]["Publication"].ToString();
                logger.WriteLog( "Publication name is " + publicationName );
                using( SqlDataReader rdr = ExecuteCommandReader( "eCert_DwhReplicationStartSubscriberJob@Upd", CommandType.StoredProcedure, new[] { new ProzedurParameter( "@publication", publicationName ) }, null, 300, CreateDwhDatasource() ) ) {
                }
            }
            else {
                logger.WriteLog( "Database not published..." );
            }
            logger.WriteLog( "Finished..." );
        }

        /// <summary>
        /// Same published check as UpdateArticles, then the snapshot procedure runs with no
        /// parameters.
        /// </summary>
        public void UpdateSnapshot( DwhBuildLogger logger )
        {
            logger.WriteLog( "Updating snapshot..." );
            DataTable dt = GetReplicationInfo();
            if( (bool)dt.Rows[0]["IsPublished"] ) {
                string publicationName = dt.Rows[0]["Publication"].ToString();
                logger.WriteLog( "Publication name is " + publicationName );
                ExecuteProcedurNonQuery( "eCert_DwhReplicationStartSnapshotAgent@Upd" );
            }
            else {
                logger.WriteLog( "Database not published..." );
            }
            logger.WriteLog( "Finished..." );
        }

        /// <summary>
        /// Runs the rebuild procedure once for each table listed in the dwh database's
        /// information_schema, on the raw data source. A failing table is logged and recorded, and
        /// the loop goes on. After the loop the summary is logged and an exception is thrown that
        /// carries the message of the last failure, because firstException is overwritten on each
        /// one. Cancellation returns at once, with no summary and no exception.
        /// </summary>
        public void UpdateData( DwhBuildLogger logger, string[] tableFilter = null )
        {
            logger.WriteLog( "Updating data on dwh database..." );
            DataTable dataTables = GetTables();
            DataSource datasource = CreateRawDatasource();
            string firstException = "";
            double totalSeconds = 0;

            StringBuilder failedLog = new StringBuilder();

            foreach( DataRow dataTableRow in dataTables.Rows ) {
                if( logger.IsCancellationRequested ) return;
                var tablename = dataTableRow["Table_Name"].ToString();
                // The DwhBuildInfo table is never rebuilt here.
                if( tablename == "DwhBuildInfo" )
                    continue;
                // Filter entries match table names case-insensitively, so "orders" matches
                // "Orders"; the schema is ignored, so same-named tables in different schemas are
                // all rebuilt.
                if( tableFilter != null ) {
                    if( !tableFilter.Any( f => String.Compare( tablename, f, true ) == 0 ) ) {
                        continue;
                    }
                }
                // The table name goes in as the @tables parameter and is not spliced into the
                // command text.
                var cmd = "exec eCert_DwhRebuild@Upd @rebuild = 1, @rebuild_tables = @tables";
                var sw = Stopwatch.StartNew();
                try {
                    using( SqlDataReader result = ExecuteCommandReader( cmd, CommandType.Text, new[] { new ProzedurParameter( "@tables", tablename ) }, null, 0, datasource ) ) {
                    }
                }
                catch( Exception ex ) {
                    firstException = ex.Message;
                    logger.WriteError( "Failed updating table " + tablename + ":" + ex.Message );
                    failedLog.AppendLine( "Failed updating table " + tablename + ":" + ex.Message );
                }
                finally {
                    // finally runs after success and after failure, so the time of every attempted
                    // table, failed ones included, is added to totalSeconds.
                    sw.Stop();
                    logger.WriteLog( "Updating table " + tablename + " finished in " + sw.Elapsed.TotalSeconds.ToString() + " seconds..." );
                    totalSeconds += sw.Elapsed.TotalSeconds;
                }
            }
            logger.WriteLog( "Updating data finished in " + totalSeconds.ToString() + " seconds..." );
            if( failedLog.Length > 0 ) {
                logger.WriteLog( "=======================================================" );
                logger.WriteLog( "Updating data failed with following errors:" );
                logger.WriteLog( failedLog.ToString() );
            }
            if( firstException != "" ) throw new Exception( firstException );
        }

        /// <summary>
        /// Returns false on validation errors or at the first failing stage, and true on success;
        /// cancellation also returns true. The stages run in a fixed order: validation, init
        /// objects, dwh objects, raw objects, synonyms. With test set, scripts are logged but not
        /// executed, and synonyms and the final log line are skipped. A table filter skips the init
        /// objects and the synonyms.
        /// </summary>
        public Boolean Rebuild( DwhBuildLogger logger, Boolean test, string[] tableFilter = null )
        {
            logger.WriteLog( "Rebuilding dwh..." );
            try {
                // first we validate if we have any errors
                logger.WriteLog( "Validating settings..." );
                DataTable validationReport = Validate( logger, tableFilter );
                if( validationReport.Rows.Count > 0 ) {
                    logger.WriteError( "====================================================" );
                    logger.WriteError( "Found validation errors:" );
                    foreach( DataRow dr in validationReport.Rows ) {
                        logger.WriteError( dr["Message"].ToString() );
                    }
                    return false;
                }

                // create init-objects
                try {
                    // Init objects are created only when there is no filter; the empty array gives
                    // the data access object no arguments.
                    if( tableFilter == null ) UpdateDwhObjects( test, false, logger, CreateDwhDatasource(), "DwhCreateDwhInitObjects", new string[0] );
                }
                catch( Exception ex ) {
                    logger.WriteError( "Failed writing dwh init objects:" + ex.Message );
                    return false;
                }

                if( logger.IsCancellationRequested ) return true;
                // create dwh-objects
                try {
                    var datasource = CreateDwhDatasource();
                    // The build info may come back as several rows; the first column of every row
                    // is joined in order into one string, so rows "ab" and "cd" give "abcd". It
                    // stays null when there are no rows or the first value is null.
                    DataTable BuildInfos = GetDwhData( "exec eCert_DwhBuildInfo@Sel" );
                    string lastdwhversion = null;
                    if( BuildInfos.Rows.Count > 0 && !BuildInfos.Rows[0].IsNull( 0 ) ) {
                        StringBuilder allrows = new StringBuilder();
                        foreach( DataRow row in BuildInfos.Rows ) allrows.Append( row[0].ToString() );
                        lastdwhversion = allrows.ToString();
                    }
                    // The filter reaches the script generator as one pipe-joined string, so
                    // {"Orders","Items"} becomes "Orders|Items"; null means all tables.
                    UpdateDwhObjects( test, false, logger, datasource, "DwhCreateDwhObjects", new[] { lastdwhversion, tableFilter == null ? null : string.Join( "|", tableFilter ) } );
                }
                catch( Exception ex ) {
                    logger.WriteError( "Failed writing dwh objects:" + ex.Message );
                    return false;
                }

                if( logger.IsCancellationRequested ) return true;
                // create raw-objects
                try {
                    // isRaw true sends these scripts to the raw script log instead of the dwh one.
                    UpdateDwhObjects( test, true, logger, CreateRawDatasource(), "DwhCreateRawObjects", new[] { tableFilter == null ? null : string.Join( "|", tableFilter ) } );
                }
                catch( Exception ex ) {
                    logger.WriteError( "Failed writing raw objects:" + ex.Message );
                    return false;
                }
                if( logger.IsCancellationRequested ) return true;

                if( !test ) {
                    try {
                        if( tableFilter == null ) {
                            DataSource dwhDatasource = CreateDwhDatasource();
                            // The raw database's synonyms are rebuilt from the dwh database name,
                            // and only after a full build that is not a test.
                            UpdateRawSynonyms( dwhDatasource.Database, logger );
                        }
                    }
                    catch( Exception ex ) {
                        logger.WriteError( "Failed updating synonyms:" + ex.Message );
                        return false;
                    }
                    logger.WriteLog( "Rebuilding done..." );
                }

            }
            finally {
            }
            return true;
        }

        /// <summary>
        /// Generates the raw-side trigger scripts and executes them; a failure is logged and
        /// swallowed, so callers are not told of it.
        /// </summary>
        public void UpdateRawTriggers( DwhBuildLogger logger )
        {
            logger.WriteLog( "Updating triggers..." );
            try {
                UpdateDwhObjects( false, true, logger, CreateRawDatasource(), "DwhCreateRawTriggers", new string[0] );
            }
            catch( Exception ex ) {
                logger.WriteError( "Failed writing dwh init objects:" + ex.Message );
            }
        }

        /// <summary>
        /// Runs on the raw database and passes the dwh database name and the fixed prefix
        /// "DwhTarget".
        /// </summary>
        public void UpdateRawSynonyms( string database, DwhBuildLogger logger )
        {
            logger.WriteLog( "Updating synonyms..." );
            string dataAccessObject = "eCert_DwhCreateSynonyms@Upd";
            using( SqlDataReader newReader = ExecuteCommandReader( dataAccessObject, CommandType.StoredProcedure, new[] { new ProzedurParameter( "@Database", database ), new ProzedurParameter( "@Prefix", "DwhTarget" ) }, null, 60, CreateRawDatasource() ) ) {
            }
        }

        /// <summary>
        /// The named data access object, called with args, returns one row per object with
        /// objectName, creationScript and creationOrder. Each script is written to the raw or dwh
        /// script log, depending on isRaw, and, unless test is set, executed as text with a 60
        /// second timeout. The first failing script is logged and rethrown, so later scripts do not
        /// run; cancellation stops without an error.
        /// </summary>
        public void UpdateDwhObjects( Boolean test, Boolean isRaw, DwhBuildLogger logger, DataSource datasource, String dataAccessObject, String[] args )
        {
            logger.WriteLog( "Building objects for database " + datasource.Database + "..." );
            var dao = getDataAccessObject( dataAccessObject );
            DataTable dd = dao.GetDaten( args );
            // The empty filter selects every row, and the sort argument orders them by ascending
            // creationOrder.
            foreach( DataRow row in dd.Select( "", "creationOrder" ) ) {
                if( logger.IsCancellationRequested ) return;
                var name = row["objectName"].ToString();
                var script = row["creationScript"].ToString();
                if( isRaw ) logger.WriteRawScript( name, script );
                else logger.WriteDwhScript( name, script );
                logger.WriteLog( name + "..." );
                if( !test ) {
                    try {
                        using( SqlDataReader newReader = ExecuteCommandReader( script, CommandType.Text, new ProzedurParameter[] { }, null, 60, datasource ) ) {
                        }
                    }
                    catch( Exception ex ) {
                        logger.WriteError( "Failed to process script " + name + ":" + ex.Message );
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Calls the test-environment procedure with create set and drop cleared;
        /// DropTestEnvironment calls the same procedure with both flags reversed.
        /// </summary>
        public void UpdateTestEnvironment( DwhBuildLogger logger, string name )
        {
            logger.WriteLog( "Building test environment " + name + "..." );
            ExecuteCommandNonQuery( "eCert_DwhUpdateTestEnvironment@Upd", CommandType.StoredProcedure, new[] {
                new ProzedurParameter( "@name", name ),
                new ProzedurParameter("@drop", false),
                new ProzedurParameter("@create", true)
            }, null, 0 );
            logger.WriteLog( "Succeeded" );
        }

        public void DropTestEnvironment( DwhBuildLogger logger, string name )
        {
            logger.WriteLog( "Dropping test environment " + name + "..." );
            ExecuteCommandNonQuery( "eCert_DwhUpdateTestEnvironment@Upd", CommandType.StoredProcedure, new[] {
                new ProzedurParameter( "@name", name ),
                new ProzedurParameter("@drop", true),
                new ProzedurParameter("@create", false)
            }, null, 0 );
            logger.WriteLog( "Succeeded" );
        }

        /// <summary>
        /// Lists every table in the dwh database; information_schema.tables also lists views. When
        /// the dwh connection string is empty, it returns an empty table with no columns, so
        /// UpdateData has nothing to loop over.
        /// </summary>
        public DataTable GetTables()
        {
            string query = "select Table_Name, Table_Schema from information_schema.tables";
            DataSource datasource = CreateDwhDatasource();
            DataTable dt = new DataTable();
            dt.TableName = "DwhTargetTable";
            if( String.IsNullOrEmpty( datasource.ConnectionString ) ) return dt;
            using( SqlDataReader rdground = ExecuteCommandReader( query, CommandType.Text, new ProzedurParameter[] { }, null, 60, datasource ) ) {
                dt.Load( rdground );
            }
            return dt;
        }

        public DataTable GetTableData( string schema, string tableName )
        {
            // Closing brackets are doubled so each name stays inside its bracket quoting, so "a]b"
            // becomes [a]]b]; a null schema or table name formats as empty brackets.
            string query = string.Format( "select * from [{0}].[{1}]", schema == null ? schema : schema.Replace( "]", "]]" ), tableName == null ? tableName : tableName.Replace( "]", "]]" ) );
            DataTable dt = new DataTable();
            using( SqlDataReader rdground = ExecuteCommandReader( query, CommandType.Text, new ProzedurParameter[] { }, null, 60, CreateDwhDatasource() ) ) {
                dt.Load( rdground );
            }
            return dt;
        }

        /// <summary>
        /// Runs command text on the raw database with a 60 second timeout and loads the whole
        /// result into a new table; RunAssertions sends assertion queries through here and through
        /// GetDwhData.
        /// </summary>
        private DataTable GetRawData( string cmd )
        {
            string query = cmd;
            DataTable dt = new DataTable();
            using( SqlDataReader rdground = ExecuteCommandReader( query, CommandType.Text, new ProzedurParameter[] { }, null, 60, CreateRawDatasource() ) ) {
                dt.Load( rdground );
            }
            return dt;
        }

        /// <summary>
        /// Same as GetRawData, but on the dwh data source.
        /// </summary>
        private DataTable GetDwhData( string cmd )
        {
            string query = cmd;
            DataTable dt = new DataTable();
            using( SqlDataReader rdground = ExecuteCommandReader( query, CommandType.Text, new ProzedurParameter[] { }, null, 60, CreateDwhDatasource() ) ) {
                dt.Load( rdground );
            }
            return dt;
        }

        public DataTable GetLocalisierungsart()
        {
            IDataAccessObject adoLocalisierungsart = getDataAccessObject( "Localisierungsart" );
            return adoLocalisierungsart.GetDaten();
        }

        /// <summary>
        /// Returns the first current property row for this transformation and property name, or
        /// null when there is none; Validate reports a null row and an empty Value the same way.
        /// </summary>
        private DataRow GetTransformationProperty( Guid PK_DwhTransformation, string property )
        {
            return DT_DwhTransformationProperty.Select( "FK_DwhTransformation = '" + PK_DwhTransformation + "' and Property = '" + property + "'", "", DataViewRowState.CurrentRows ).FirstOrDefault();
        }

        /// <summary>
        /// Passes no data source, unlike the dwh and raw helpers, and reads the first column of the
        /// first returned row as a bool; CheckColumnExists works the same way.
        /// </summary>
        private bool CheckTableExists( string table )
        {
            using( SqlDataReader rdr = ExecuteCommandReader( "select dbo.eCert_CheckTableExists@Sel(@table) as Exist", CommandType.Text, new[] { new ProzedurParameter( "@table", table ) }, null, 30, null ) ) {
                rdr.Read();
                return (bool)rdr[0];
            }
        }

        private bool CheckColumnExists( string table, string column )
        {
            using( SqlDataReader rdr = ExecuteCommandReader( "select dbo.eCert_CheckTableColumnExists@Sel(@table, @column) as Exist", CommandType.Text, new[] { new ProzedurParameter( "@table", table ), new ProzedurParameter( "@column", column ) }, null, 30, null ) ) {
                rdr.Read();
                return (bool)rdr[0];
            }
        }

        public string GetTriggerText( string tableName, bool testMode = false )
        {
            return ExecuteProcedurScalar( "eCert_DwhCreateRawTriggerScript@Sel", new[] {
                new ProzedurParameter("@table", tableName), 
                new ProzedurParameter("@triggernamequalified", String.Format("Trig_Dwh_{0}_Recalc", tableName)), 
                new ProzedurParameter("@testmode", testMode),
                new ProzedurParameter("@select", true)
            } ).ToString();
        }

        /// <summary>
        /// Checks only TABLE references that have a RecalcField. It runs a query that returns no
        /// rows, so the server still has to resolve the field, the table and the join. RecalcField
        /// "t.Id" with SourceObject "Orders" and no join gives "select top 0 t.Id from [Orders] t".
        /// A failure is rethrown as a new exception that names the dwh table, tableName and the
        /// server message.
        /// </summary>
        public void ValidateTriggerText( string tableName, DataRow rowRef )
        {
            if( rowRef["SourceObjectType"].ToString() == "TABLE" && !String.IsNullOrEmpty( rowRef["RecalcField"].ToString() ) ) {
                string testQuery = String.Format( "select top 0 {0} from [{1}] t", rowRef["RecalcField"], rowRef["SourceObject"] );
                string join = rowRef["RecalcJoin"].ToString();
                // Rows.Find needs a primary key on the DwhTable table and returns null when
                // FK_DwhTable matches no row, so indexing the result then throws.
                string dwhTableName = DT_DwhTable.Rows.Find( rowRef["FK_DwhTable"] )["Tablename"].ToString();
                if( !String.IsNullOrEmpty( join ) ) testQuery += " " + join;
                try {
                    ExecuteCommandNonQuery( testQuery, CommandType.Text, null );
                }
                catch( Exception ex ) {
                    throw new Exception( String.Format( "Trigger validation failed! DwhTable {0}, RefTable {1}, error {2}", dwhTableName, tableName, ex.Message ) );
                }
            }
        }

        /// <summary>
        /// Wraps ], [, % and * in brackets and doubles single quotes before a name is placed in a
        /// quoted DataTable.Select filter, so "O'Neil[1]" becomes "O''Neil[[]1[]]". A null value
        /// throws at value.Length.
        /// </summary>
        private string EscapeLikeValue( string value )
        {
            StringBuilder sb = new StringBuilder( value.Length );
            for( int i = 0; i < value.Length; i++ ) {
                char c = value[i];
                switch( c ) {
                    case ']':
                    case '[':
                    case '%':
                    case '*':
                        sb.Append( "[" ).Append( c ).Append( "]" );
                        break;

                    case '\'':
                        sb.Append( "''" );
                        break;

                    default:
                        sb.Append( c );
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns one row with a Message for each problem; an empty table means valid, and bad
        /// metadata throws nothing. Table checks cover only licensed tables and, when a filter is
        /// given, only names in it, compared case-insensitively. The relation and index name checks
        /// run over all rows and ignore the filter. Each assertion is compiled on its own, so a
        /// compile error is tied to its assertion.
        /// </summary>
        public DataTable Validate( DwhBuildLogger logger, string[] tableFilter = null )
        {
            DataTable dtValidation = new DataTable();
            dtValidation.Columns.Add( "Message", typeof(String) );
            // LoadDataRow with true adds the row as unchanged; since the table has no primary key,
            // every call adds a new row.
            Action<String> addValidation = s => dtValidation.LoadDataRow( new String[] { s }, true );

            DwhExpressionResolver resolver = new DwhExpressionResolver( DT_DwhPackage, DT_DwhTable, DT_DwhColumn );

            DataTable dtLocalisierungsart = GetLocalisierungsart();
            DataTable dtStartAll = DtSTartAll;

            IDataAccessObject adoDwhGenerateColumns = getDataAccessObject( "DwhGenerateColumns" );
            IDataAccessObject adoDwhTableLicensed = getDataAccessObject( "DwhTableLicensed" );
            DataTable dtDwhGenerateColumns = null;
            DataTable dtDwhTableLicensed = adoDwhTableLicensed.GetDaten();

            List<String> tableNames = new List<string>();
            // Filter names are lowercased once, so the Contains checks below are case-insensitive.
            if( tableFilter != null ) tableNames.AddRange( tableFilter.Select( s => s.ToLower() ) );

            foreach( DataRow dr in DT_DwhTable.Select( "", "", DataViewRowState.CurrentRows ) ) {
                Guid pkTable = (Guid)dr["PK_DwhTable"];
                Guid fkPackage = (Guid)dr["FK_DwhPackage"];
                // Holds the table's Tablename, which every table message below reports.
                String packageName = dr["Tablename"].ToString();

                if( dtDwhTableLicensed.Rows.Find( pkTable ) == null ) {
                    continue;
                }
                if( tableNames.Any() && !tableNames.Contains( packageName.ToLower() ) ) {
                    continue;
                }
                logger.WriteLog( String.Format( "Validating table {0}...", packageName ) );

                if( packageName.IndexOf( "'" ) >= 0 ) addValidation( String.Format( "Invalid character in table '{0}'", packageName ) );

                if( String.IsNullOrEmpty( dr["SourceQuery"].ToString() ) ) addValidation( String.Format( "SourceQuery empty in table '{0}'", packageName ) );

                if( String.IsNullOrEmpty( dr["Tablename"].ToString() ) ) addValidation( String.Format( "Tablename empty" ) );

                // A duplicate name in the same package is reported, and the remaining checks for
                // that table are skipped, so its columns, keys and assertions go unchecked in this
                // run.
                DataRow[] dupTables = dtDwhTableLicensed.Select( String.Format( "Tablename = '{0}' and PK_DwhTable <> '{1}' and FK_DwhPackage = '{2}'", EscapeLikeValue( packageName ), pkTable, fkPackage ), "", DataViewRowState.CurrentRows );
                if( dupTables.Any() ) {
                    addValidation( String.Format( "Duplicate tablename '{0}'", packageName ) );
                    continue;
                }

                String source = dr["SourceQuery"].ToString();
                SourceQueryType sourceType = (SourceQueryType)dr["SourceQueryType"];
                // The column list of the source object is fetched from the database once per
                // table, from the source text and the numeric SourceQueryType; source columns are
                // then looked up in it by name.
                dtDwhGenerateColumns = adoDwhGenerateColumns.GetDaten( new String[] { source, ((Byte)sourceType).ToString() } );

                // Only columns that are not excluded are checked.
                foreach( DataRow drColumn in DT_DwhColumn.Select( String.Format( "FK_DwhTable = '{0}' and IsExcluded = false", pkTable ), "", DataViewRowState.CurrentRows ) ) {
                    Guid columnId = (Guid)drColumn["PK_DwhColumn"];
                    String columnName = drColumn["Columnname"].ToString();
                    String columnType = drColumn["ColumnType"].ToString();
                    Int32 columnSize = drColumn["ColumnSize"].ToInt32();
                    Int32 columnScale = drColumn["ColumnScale"].ToInt32();
                    String sourceColumn = drColumn["SourceColumn"].ToString();

                    DataRow[] colDwhTrans = DT_DwhTransformation.Select( String.Format( "FK_DwhColumn = '{0}'", columnId ), "", DataViewRowState.CurrentRows );

                    if( String.IsNullOrEmpty( sourceColumn ) ) addValidation( String.Format( "Source column empty in table '{0}'", packageName ) );
                    DataRow dataGenRow = dtDwhGenerateColumns.Select( String.Format( "name ='{0}'", sourceColumn ) ).FirstOrDefault();
                    // A source column that is missing is reported, and the type, size and scale
                    // comparisons are skipped for that column.
                    if( dataGenRow == null ) addValidation( String.Format( "Source column '{0}' not found in table '{1}'", sourceColumn, packageName ) );
                    if( !drColumn["ColumnSize"].IsNull() ) columnSize = drColumn["ColumnSize"].ToInt32();

                    if( columnName.IndexOf( "'" ) >= 0 ) addValidation( String.Format( "Invalid character in column '{0}' in table '{1}'", columnName, packageName ) );
                    if( String.IsNullOrEmpty( columnType ) ) addValidation( String.Format( "Column type empty in column '{0}' in table '{1}'", columnName, packageName ) );
                    if( dataGenRow != null ) {
                        short o_columnSize = (short)dataGenRow["max_length"];
                        byte o_columnScale = (byte)dataGenRow["scale"];
                        String o_columnType = dataGenRow["typename"].ToString();
                        // Type, size and scale are compared only for columns without any
                        // transformation, and the type comparison ignores case. A column defined
                        // with size 50 whose source reports max_length 100 gets a size message.
                        if( !colDwhTrans.Any() ) {
                            if( o_columnType.ToLower() != columnType.ToLower() ) addValidation( String.Format( "Type mismatch for column '{0}' in table '{1}', defined was {2} but is currently {3}", columnName, packageName, columnType, o_columnType ) );
                            if( columnSize != o_columnSize ) addValidation( String.Format( "Size for column '{0}' in table '{1}' was defined with {2} but is currently {3}", columnName, packageName, columnSize, o_columnSize ) );
                            if( columnScale != o_columnScale ) addValidation( String.Format( "Size for column '{0}' in table '{1}' was defined with {2} but is currently {3}", columnName, packageName, columnScale, o_columnScale ) );
                        }
                    }

                    if( String.IsNullOrEmpty( drColumn["Columnname"].ToString() ) ) addValidation( String.Format( "Column name empty in table '{0}'", packageName ) );

                    // Another column of the same table with the same name, not excluded, counts as
                    // a duplicate; each of the two reports the other, so one clash gives two
                    // messages.
                    DataRow[] mergeCols = DT_DwhColumn.Select( String.Format( "Columnname = '{0}' and FK_DwhTable = '{1}' and PK_DwhColumn <> '{2}' and IsExcluded = false", EscapeLikeValue( columnName ), pkTable, columnId ), "", DataViewRowState.CurrentRows );
                    if( mergeCols.Any() ) addValidation( String.Format( "Duplicate columnname '{0}' in table '{1}'", columnName, packageName ) );

                    foreach( DataRow drTran in colDwhTrans ) {
                        Guid id = (Guid)drTran["PK_DwhTransformation"];
                        String transName = drTran["Transformation"].ToString();

                        // Transformation names without a case here pass with no checks.
                        switch( transName ) {
                            case STR_DwhTransformation_Resolve_Loc_Name:
                            case STR_DwhTransformation_Resolve_LocInt_Name: {
                                    // All three properties are required, and each one that is
                                    // missing or empty adds its own message.
                                    DataRow dataRowArt = GetTransformationProperty( id, "Art" );
                                    DataRow dataRowTable = GetTransformationProperty( id, "Table" );
                                    DataRow dataRowColumn = GetTransformationProperty( id, "TextColumn" );

                                    if( dataRowArt == null || String.IsNullOrEmpty( dataRowArt["Value"].ToString() ) ) addValidation( String.Format( "No property 'Art' for transformation in column '{0}' in table '{1}'", columnName, packageName ) );
                                    if( dataRowTable == null || String.IsNullOrEmpty( dataRowTable["Value"].ToString() ) ) addValidation( String.Format( "No property 'Table' for transformation in column '{0}' in table '{1}'", columnName, packageName ) );
                                    if( dataRowColumn == null || String.IsNullOrEmpty( dataRowColumn["Value"].ToString() ) ) addValidation( String.Format( "No property 'TextColumn' for transformation in column '{0}' in table '{1}'", columnName, packageName ) );

                                    if( dataRowArt != null ) {
                                        int resolveArt = 0;
                                        // Text that cannot be parsed leaves resolveArt at 0, and 0
                                        // must then exist as a key in the Localisierungsart table
                                        // to pass.
                                        int.TryParse( dataRowArt["Value"].ToString(), out resolveArt );
                                        if( dtLocalisierungsart.Rows.Find( resolveArt ) == null ) addValidation( String.Format( "Property 'Art' invalid for transformation in column '{0}' in table '{1}'", columnName, packageName ) );
                                    }
                                    if( dataRowTable != null ) {
                                        // These two checks query the database, once for each such
                                        // transformation.
                                        if( !CheckTableExists( dataRowTable["Value"].ToString() ) ) addValidation( String.Format( "Property 'Table' invalid for transformation in column '{0}' in table '{1}'", columnName, packageName ) );
                                    }
                                    if( dataRowColumn != null && dataRowTable != null ) {
                                        if( !CheckColumnExists( dataRowTable["Value"].ToString(), dataRowColumn["Value"].ToString() ) ) addValidation( String.Format( "Property 'TextColumn' invalid for transformation in column '{0}' in table '{1}'", columnName, packageName ) );
                                    }
                                }
                                break;

                            case STR_DwhTransformation_Resolve_ST_Name: {
                                    DataRow dataRowStart = GetTransformationProperty( id, "STArt" );

                                    if( dataRowStart == null || String.IsNullOrEmpty( dataRowStart["Value"].ToString() ) ) addValidation( String.Format( "No property 'STArt' for transformation in column '{0}' in table '{1}'", columnName, packageName ) );

                                    if( dataRowStart != null ) {
                                        int resolveStart = 0;
                                        int.TryParse( dataRowStart["Value"].ToString(), out resolveStart );
                                        // Same parsing rule as Art: text that cannot be parsed
                                        // becomes 0, which is then looked up by key in DtSTartAll.
                                        if( dtStartAll.Rows.Find( resolveStart ) == null ) addValidation( String.Format( "Property 'STArt' invalid for transformation in column '{0}' in table '{1}'", columnName, packageName ) );
                                    }
                                }
                                break;
                        }
                    }
                }

                // At least one column flagged IsPrimaryKey is required; excluded columns also
                // count here.
                int cntPk = DT_DwhColumn.Select( String.Format( "FK_DwhTable = '{0}' and IsPrimaryKey = true", pkTable ), "", DataViewRowState.CurrentRows ).Length;
                if( cntPk == 0 ) addValidation( String.Format( "No primary key for table '{0}'", packageName ) );

                foreach( DataRow drAssert in DT_DwhAssertion.Select( String.Format( "FK_DwhTable = '{0}'", pkTable ), "", DataViewRowState.CurrentRows ) ) {
                    string assertionname = drAssert["AssertionName"].ToString();
                    
                    // Placeholders are resolved against this table's pkTable, in the same way as
                    // in GetDatenAdmin.
                    DwhAssertionBuildItem item = new DwhAssertionBuildItem
                    {
                        PK_DwhAssertion = (Guid)drAssert["PK_DwhAssertion"],
                        Expression = resolver.ResolveExpression( pkTable, drAssert["Expression"].ToString() ),
                        QueryDwh = resolver.ResolveExpression( pkTable, drAssert["QueryDwh"].ToString() ),
                        QueryRaw = resolver.ResolveExpression( pkTable, drAssert["QueryRaw"].ToString() )
                    };

                    // Only the expression and the dwh query are checked for leftover placeholders.
                    if( resolver.HasPlaceHolder( item.Expression ) ) addValidation( String.Format( "Assertion '{0}' of table '{1}' has unresolved tokens in expression", assertionname, packageName ) );
                    if( resolver.HasPlaceHolder( item.QueryDwh ) ) addValidation( String.Format( "Assertion '{0}' of table '{1}' has unresolved tokens in dwh query", assertionname, packageName ) );

                    try {
                        // Compiling the single item also sets its FunctionName; a compile failure
                        // arrives as an exception whose text lists the compiler errors.
                        GenerateAssertionAssembly( new[] { item } );
                    }
                    catch( Exception validationEx ) {
                        if( validationEx.InnerException != null )
                            addValidation( String.Format( "Error compiling assertion '{0}' of table '{1}' ('{2}')", assertionname, packageName, validationEx.InnerException.Message ) );
                        else
                            addValidation( String.Format( "Error compiling assertion '{0}' of table '{1}' ('{2}')", assertionname, packageName, validationEx.Message ) );
                    }
                }
            }

            logger.WriteLog( "Validating Relations..." );
            // Relation names must be unique across all relations; the message says "Duplicate
            // tablename" here and for indexes too.
            foreach( DataRow dr in DT_DwhTableRelation.Select( "", "", DataViewRowState.CurrentRows ) ) {
                Guid pkTable = (Guid)dr["PK_DwhTableRelation"];
                String tableName = dr["RelationName"].ToString();
                DataRow[] dupTables = DT_DwhTableRelation.Select( String.Format( "RelationName = '{0}' and PK_DwhTableRelation <> '{1}'", EscapeLikeValue( tableName ), pkTable ), "", DataViewRowState.CurrentRows );
                if( dupTables.Any() ) addValidation( String.Format( "Duplicate tablename '{0}'", tableName ) );
            }

            logger.WriteLog( "Validating indexes..." );
            // Index names must be unique across all indexes, not just within one table.
            foreach( DataRow dr in DT_DwhTableIndex.Select( "", "", DataViewRowState.CurrentRows ) ) {
                Guid pkTable = (Guid)dr["PK_DwhTableIndex"];
                String tableName = dr["IndexName"].ToString();
                DataRow[] dupTables = DT_DwhTableIndex.Select( String.Format( "IndexName = '{0}' and PK_DwhTableIndex <> '{1}'", EscapeLikeValue( tableName ), pkTable ), "", DataViewRowState.CurrentRows );
                if( dupTables.Any() ) addValidation( String.Format( "Duplicate tablename '{0}'", tableName ) );
            }

            logger.WriteLog( "Validating triggers..." );
            List<string> triggerAutoGenerated = new List<string>();
            // Only TABLE references whose dwh table is licensed and passes the filter have their
            // recalculation query tested; each failure becomes one message.
            foreach( DataRow dr in DT_DwhTableRef.Select( "SourceObjectType = 'TABLE'", "", DataViewRowState.CurrentRows ) ) {
                var tableName = dr["SourceObject"].ToString();
                var dwhTableId = (Guid)dr["FK_DwhTable"];
                var dwhTableRow = DT_DwhTable.Rows.Find( dwhTableId );
                var dwhTableName = dwhTableRow["Tablename"].ToString();
                if( dtDwhTableLicensed.Rows.Find( dwhTableId ) == null ) {
                    continue;
                }
                if( tableNames.Any() && !tableNames.Contains( dwhTableName.ToLower() ) ) {
                    continue;
                }
                try {
                    ValidateTriggerText( tableName, dr );
                }
                catch( Exception ex ) {
                    addValidation( ex.Message );
                }
                triggerAutoGenerated.Add( tableName.ToLower() );
            }

            return dtValidation;
        }

        /// <summary>
        /// Needs GetDatenAdmin first, because it reads the resolved, licensed rows of
        /// DwhAssertionResult. All assertions are compiled into one assembly, so a single compile
        /// error throws before any callback runs. They then run one after another on a task that
        /// this method waits for, so the caller blocks until every callback has run.
        /// </summary>
        public void RunAssertions( Action<DwhAssertionBuildItem, bool, string> resultCallbackFunction )
        {
            DwhAssertionBuildItem[] items = DT_DwhAssertionResult.Select().Select( dr => new DwhAssertionBuildItem
            {
                PK_DwhAssertion = (Guid)dr["PK_DwhAssertion"],
                Expression = dr["Expression"].ToString(),
                QueryDwh = dr["QueryDwh"].ToString(),
                QueryRaw = dr["QueryRaw"].ToString()
            } ).ToArray();
            Assembly aez = GenerateAssertionAssembly( items );
            // CreateInstance looks up the type named Assertions in the generated assembly and
            // builds it with its default constructor; the instance is shared by every assertion.
            object oobj = aez.CreateInstance( "Assertions" );
            Type objType = oobj.GetType();
            Task task = Task.Factory.StartNew( () => {
                foreach( DwhAssertionBuildItem currentAssertion in items ) {
                    // FunctionName was set by GenerateAssertionAssembly, so the third item in
                    // items calls Assert_2.
                    MethodInfo nfo = objType.GetMethod( currentAssertion.FunctionName, BindingFlags.Public | BindingFlags.Instance );
                    DataRow drResult = DT_DwhAssertionResult.Rows.Find( currentAssertion.PK_DwhAssertion );

                    try {
                        DataTable dwhData = null;
                        DataTable rawData = null;
                        // An empty query leaves its table null, so the assertion body gets null
                        // for dwh or raw.
                        if( !String.IsNullOrEmpty( currentAssertion.QueryDwh ) ) dwhData = GetDwhData( currentAssertion.QueryDwh );
                        if( !String.IsNullOrEmpty( currentAssertion.QueryRaw ) ) rawData = GetRawData( currentAssertion.QueryRaw );
                        // An exception thrown in the assertion body comes out of Invoke wrapped in
                        // a TargetInvocationException, so InnerException holds the assertion's own
                        // message; query errors arrive unwrapped.
                        nfo.Invoke( oobj, new object[] { dwhData, rawData } );
                        resultCallbackFunction( currentAssertion, true, "Success" );
                    }
                    catch( Exception ex ) {
                        if( ex.InnerException != null )
                            resultCallbackFunction( currentAssertion, false, ex.InnerException.Message );
                        else
                            resultCallbackFunction( currentAssertion, false, ex.Message );
                    }
                }
            } );
            task.Wait();
        }

        /// <summary>
        /// Each item's Expression becomes the body of a public void method taking DataTable dwh and
        /// DataTable raw, named Assert_ plus the item's index, so two items give Assert_0 and
        /// Assert_1. The methods replace the //{PLACEHOLDER} marker in the embedded template, which
        /// is compiled in memory with references to System, System.Data and System.Xml. Items are
        /// changed in place: FunctionName is set before compiling, even when compiling then fails.
        /// </summary>
        public static Assembly GenerateAssertionAssembly( DwhAssertionBuildItem[] items )
        {
            CodeDomProvider provider = new CSharpCodeProvider();
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateExecutable = false;
            parameters.IncludeDebugInformation = false;
            parameters.GenerateInMemory = true;
            parameters.ReferencedAssemblies.Add( "System.dll" );
            parameters.ReferencedAssemblies.Add( "System.Data.dll" );
            parameters.ReferencedAssemblies.Add( "System.Xml.dll" );
            StringBuilder allFunctions = new StringBuilder();
            int counter = 0;

            string buffer = "";

            foreach( DwhAssertionBuildItem item in items ) {
                allFunctions.AppendLine();
                string currentAssertion = item.Expression;
                string functionName = "Assert_" + counter.ToString();
                allFunctions.AppendLine( String.Format( "public void {0}(DataTable dwh, DataTable raw) {{", functionName ) );
                allFunctions.AppendLine( currentAssertion );
                allFunctions.AppendLine( String.Format( "}}" ) );
                item.FunctionName = functionName;
                counter++;
            }

            // The resource name must match the template's embedded name exactly.
            using( Stream stream = typeof(DwhBuild).Assembly.GetManifestResourceStream( "Midetec.eCLib.Dwh.AssertionClassTemplate.txt" ) ) {
                using( StreamReader reader = new StreamReader( stream ) ) {
                    buffer = reader.ReadToEnd();
                    buffer = buffer.Replace( "//{PLACEHOLDER}", allFunctions.ToString() );
                }
            }

            // The template and all the methods compile as one unit, so one bad expression fails
            // every item passed in.
            CompilerResults cr = provider.CompileAssemblyFromSource( parameters, new[] { buffer } );

            StringCollection sc = cr.Output;

            // Any entry in Errors throws, with the text of every entry on its own line; CodeDom
            // also puts warnings in this collection, so a warning fails the build as well.
            if( cr.Errors.Count > 0 ) {
                StringBuilder errors = new StringBuilder();
                foreach( CompilerError ce in cr.Errors ) errors.AppendLine( ce.ErrorText );
                throw new Exception( errors.ToString() );
            }
            return cr.CompiledAssembly;
        }

        /// <summary>
        /// Has an empty body; calling it changes nothing.
        /// </summary>
        public void Update()
        {
        }
    }

}
