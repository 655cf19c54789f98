/*
 * Exercises the business layer base against a database address where no SQL Server answers,
 * covering DAO lookup, settings loading, filling with search variants, grid layout saving and
 * transactions. Each test first calls Login, which sets the process-wide design flag, connection
 * and ticket that BusinessBaseObject reads, so the tests depend on those statics rather than on
 * instance state. The nested Kunde opens protected base calls, while EchoDao and LayoutDao answer
 * from memory, so the fill, merge and layout logic runs without SQL. Tests that switch tracing or
 * the under-test transaction restore those statics in finally blocks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using DataAccessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Xunit;

namespace Tests.BusinessLayerBaseTests
{
    public class DataAccessTests
    {
        /// <summary>A business object of the tests; it only opens the protected base calls.</summary>
        class Kunde : BusinessBaseObject
        {
            public IDataAccessObject Dao(string name, bool t1 = false) { return getDataAccessObject(name, t1); }
            public IDataAccessObject Dao(DALName dal, string name) { return getDataAccessObject(dal, name); }
            /// <summary>
            /// Every fill passes the single parameter "1", so EchoDao answers with key "1" for
            /// GetDaten and "1s" for GetDatenSuche.
            /// </summary>
            public DataTable Fill(IDataAccessObject dao, string table, SearchMethod sm) { return FillDaten(dao, table, new[] { "1" }, sm); }
            public void Begin() { BeginnTran(); }
            public void Commit() { CommitTran(); }
        }

        /// <summary>Answers GetDaten and GetDatenSuche with one row telling which was called.</summary>
        class EchoDao : DataAccessBaseObject
        {
            DataTable Answer(string how, string key)
            {
                var dt = new DataTable("x");
                dt.Columns.Add("PK_X", typeof(string));
                dt.Columns.Add("How", typeof(string));
                dt.Rows.Add(key, how);
                // The base class's setPK runs on the answer, so the table reaches the fill the way
                // a real DAO would return it.
                setPK(dt);
                return dt;
            }
            public override DataTable GetDaten(params string[] param) { return Answer("Sel", param[0]); }
            /// <summary>
            /// The appended "s" gives the search answer a different key from the plain one, so
            /// merging keeps both rows instead of replacing the first.
            /// </summary>
            public override DataTable GetDatenSuche(string[] param, bool loc) { return Answer("SelSuche", param[0] + "s"); }
        }

        /// <summary>Grid layouts: none of the user's own, one default row under the empty Guid.</summary>
        class LayoutDao : DataAccessBaseObject
        {
            public readonly DataTable Defaults = Table();
            public readonly System.Collections.Generic.List<DataRow> Written = new System.Collections.Generic.List<DataRow>();
            /// <summary>
            /// The default row belongs to Guid.Empty as user, and AcceptChanges leaves it
            /// Unchanged, so a later write to it would show in its RowState.
            /// </summary>
            public LayoutDao() { Defaults.Rows.Add(Guid.NewGuid(), "grid", PageZuContext, Guid.Empty, "<ND default=\"1\"/>"); Defaults.AcceptChanges(); }
            static DataTable Table()
            {
                var dt = new DataTable(BenutzereinstellungenWeb.OBJEKT);
                dt.Columns.Add(BenutzereinstellungenWeb.PK, typeof(Guid));
                dt.Columns.Add(BenutzereinstellungenWeb.ID, typeof(string));
                dt.Columns.Add(BenutzereinstellungenWeb.FK_PC, typeof(Guid));
                dt.Columns.Add(BenutzereinstellungenWeb.FK_User, typeof(Guid));
                dt.Columns.Add(BenutzereinstellungenWeb.DATA, typeof(string));
                return dt;
            }
            /// <summary>
            /// Only a lookup by the empty Guid finds the default row; any user's own lookup gets a
            /// fresh empty table, so the user has no layout of their own.
            /// </summary>
            public override DataTable GetDaten(params string[] param) { return param[0] == Guid.Empty.ToString() ? Defaults : Table(); }
            /// <summary>
            /// Update only records the rows it is given, so tests can check what would have been
            /// written and in which RowState.
            /// </summary>
            public override void Update(DataRow[] daten) { Written.AddRange(daten); }
        }

        class Layouts : BenutzereinstellungenWeb
        {
            public readonly LayoutDao Dao = new LayoutDao();
            /// <summary>
            /// Every DAO request of this BenutzereinstellungenWeb is routed to the in-memory
            /// LayoutDao, so no database is reached.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return Dao; }
        }

        static readonly Guid PageZuContext = Guid.NewGuid();

        static Kunde Login(Guid pkUser)
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            // The ticket carries the user key and language that generic DAOs copy, as the first
            // test checks.
            BusinessBaseObject.Ticket = new TicketExt(pkUser, "de-DE");
            return new Kunde();
        }

        [Fact]
        public void ConcreteDaoWhereOneExistsElseTheGenericOneWithTheTicketsValues()
        {
            var pkUser = Guid.NewGuid();
            var kunde = Login(pkUser);

            Assert.IsType<ValidTicket>(kunde.Dao("Authentication.ValidTicket"));
            // With the second argument true, the DAO returned is expected to share the business
            // object's transaction.
            var log = (DataAccessBaseObject)kunde.Dao("DataAccessLayerBase.Authentication.LogTicket, DataAccessLayerBase", true);
            Assert.IsType<LogTicket>(log);
            Assert.Same(kunde.Trans, log.Trans);

            // A name with no DAO class yields the generic wrapper, filled from the ticket and the
            // current connection.
            var generic = (DataBaseObjectWrapper)kunde.Dao("LoadEinstellungModul");
            Assert.Equal("eCert", generic.Namespace);
            Assert.Equal("LoadEinstellungModul", generic.Type);
            Assert.Equal(pkUser.ToString(), generic.PK_User);
            Assert.Equal("de-DE", generic.Sprache);
            Assert.Equal(BusinessBaseObject.Ticket.TicketID, generic.TicketID);
            Assert.Equal(DBConnectionInfo.ConnectionString, generic.ConnectionString);

            // A DAO class the files name but nobody wrote: the generic one under its convention.
            var security = (DataBaseObjectWrapper)kunde.Dao("DataAccessLayerBase.Security, DataAccessLayerBase");
            Assert.Equal("Base", security.Namespace);
            Assert.Equal("Security", security.Type);
            // The DALName argument alone chooses the wrapper's Namespace.
            Assert.Equal("FTS", ((DataBaseObjectWrapper)kunde.Dao(BusinessBaseObject.DALName.FTS, "AlleKonZertArten")).Namespace);
            Assert.Equal("eCert", ((DataBaseObjectWrapper)kunde.Dao(BusinessBaseObject.DALName.Ecert, "Site")).Namespace);
        }

        [Fact]
        public void SettingsLoadCallsTheConventionProcedureAndFailsOnTheConnection()
        {
            Login(Guid.NewGuid());
            // Tracing is switched on so the failed SQL calls are recorded; the finally block
            // switches it off again for the other tests.
            RuntimeTracing.IsEnabled = true;
            try
            {
                var settings = new SystemEinstellungen();
                // Both lookups try to load the settings and fail on the unreachable server, so
                // each throws SqlException.
                Assert.Throws<SqlException>(() => settings.isModulSet("zertifizierung"));
                Assert.Throws<SqlException>(() => settings.TryGetValue("HashingMode", out _));
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            // The last recorded call shows the stored procedure name built by convention, and its
            // log keeps the exception.
            var call = RuntimeTracing.GetDbCalls().Last();
            Assert.Equal("exec eCert_LoadAlleEinstellungenZuModul@Sel", call.SqlCall);
            Assert.Contains("SqlException", call.Log);
        }

        [Fact]
        public void SearchVariantsLoadThroughGetDatenSucheAndMergeIntoDaten()
        {
            var kunde = Login(Guid.NewGuid());
            var dao = new EchoDao();

            var first = kunde.Fill(dao, "Kunde", BusinessBaseObject.SearchMethod.Equal);
            // The first fill stores the DAO's table itself in Daten under the given name.
            Assert.Same(kunde.Daten.Tables["Kunde"], first);
            Assert.Equal("Sel", first.Rows[0]["How"]);

            // A Like search goes through GetDatenSuche, and its row is merged into the table
            // already in Daten.
            var merged = kunde.Fill(dao, "Kunde", BusinessBaseObject.SearchMethod.Like);
            Assert.Same(first, merged);
            Assert.Equal(new[] { "Sel", "SelSuche" }, merged.Rows.Cast<DataRow>().Select(r => (string)r["How"]).ToArray());
        }

        [Fact]
        public void GridLayoutChangedFromTheDefaultIsSavedAsTheUsersOwnRow()
        {
            Login(Guid.NewGuid());
            var layouts = new Layouts();
            // With no row of the user's own, the indexer answers from the default row.
            Assert.Equal("<ND default=\"1\"/>", layouts["grid", PageZuContext]);

            layouts["grid", PageZuContext] = "<ND mine=\"1\"/>";
            layouts.Save("grid", PageZuContext);

            // Exactly one row is written, carrying the new layout, while the default row is left
            // as it was.
            Assert.Equal("<ND mine=\"1\"/>", (string)Assert.Single(layouts.Dao.Written)[BenutzereinstellungenWeb.DATA]);
            Assert.Equal("<ND default=\"1\"/>", layouts.Dao.Defaults.Rows[0][BenutzereinstellungenWeb.DATA]);
        }

        [Fact]
        public void GridLayoutSetTwiceBeforeItsFirstSaveIsInserted()
        {
            Login(Guid.NewGuid());
            var layouts = new Layouts();
            layouts["neu", PageZuContext] = "<ND a=\"1\"/>";
            // Setting twice before any save must still produce one row, in Added state, holding
            // the second value.
            layouts["neu", PageZuContext] = "<ND a=\"2\"/>";
            layouts.Save("neu", PageZuContext);

            DataRow written = Assert.Single(layouts.Dao.Written);
            Assert.Equal(DataRowState.Added, written.RowState);
            Assert.Equal("<ND a=\"2\"/>", (string)written[BenutzereinstellungenWeb.DATA]);
        }

        [Fact]
        public void TransactionOfTheObjectOrOfTheTest()
        {
            var kunde = Login(Guid.NewGuid());
            // Outside test mode the object runs and ends its own transaction.
            kunde.Begin();
            Assert.True(kunde.Trans.IsInTransaction);
            kunde.Commit();
            Assert.False(kunde.Trans.IsInTransaction);

            // Under test every object works in the test's transaction, which only the test ends.
            var test = new BusinessTransaction();
            ApplicationSettings.IsUnderTest = true;
            ApplicationSettings.TransactionUnderTest = test;
            try
            {
                // The cache is cleared so OpenCount counts only what this test opens.
                BusinessBaseObject.TransactionInfoCache.Clear();
                kunde.Begin();
                // A second object joins the same test transaction, and the Commit on kunde does
                // not end it, leaving one open transaction.
                new Kunde().Begin();
                kunde.Commit();
                Assert.Same(test, kunde.Trans);
                Assert.True(test.IsInTransaction);
                Assert.Equal(1, BusinessBaseObject.TransactionInfoCache.OpenCount);
            }
            finally
            {
                // These statics are process-wide, so they are reset before other tests run.
                ApplicationSettings.IsUnderTest = false;
                ApplicationSettings.TransactionUnderTest = null;
                test.Dispose();
            }
        }
    }
}
