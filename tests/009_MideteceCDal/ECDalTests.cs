/*
 * Tests the data-access layer against a connection with no server behind it. The factory builds
 * Person objects both by full type name and by short name, and copies its static User and Sprache
 * into what Create builds. SetPKConstraints gives a DataTable its key, descending int keys and
 * defaults. StatusTexte falls back to fixed texts until Refresh runs a localization procedure,
 * which is traced even when it fails. Static state on Factory and RuntimeTracing is reset in
 * finally blocks so later tests do not inherit it.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCDal;
using Midetec.eCMessages;
using Xunit;

namespace Tests.ECDalTests
{
    public class ECDalTests
    {
        // DefaultDBConnection in the tests' App.config: 127.0.0.1, where no SQL Server listens.
        static readonly string conn = ConfigurationManager.ConnectionStrings["DefaultDBConnection"].ConnectionString;

        [Fact]
        public void FactoryCreatesTheLayersOwnDaoWhichFailsOnOpeningItsConnection()
        {
            Factory.Init();
            var byFullName = DAOBaseFactory.Instance.CreateInstance(conn, "Midetec.eCDal.Person");
            // User and Sprache are set after byFullName already exists, so the asserts check them
            // only on byShortName, which Create builds afterwards.
            Factory.User = "7d3b5c1e-0000-0000-0000-000000000001";
            Factory.Sprache = "fr";
            try
            {
                Dal byShortName = Factory.Create("Person");

                Assert.IsType<Person>(byFullName);
                Assert.Equal(conn, byFullName.ConnectionString);
                Assert.IsType<Person>(byShortName);
                Assert.Equal(Factory.User, byShortName.User);
                Assert.Equal("fr", byShortName.Sprache);
                // GetDaten has to open the connection, so with no server it throws SqlException
                // instead of returning rows.
                Assert.Throws<SqlException>(() => byFullName.GetDaten(new[] { Guid.NewGuid().ToString() }));
            }
            finally
            {
                Factory.User = null;
                Factory.Sprache = null;
            }
        }

        [Fact]
        public void LoadedTableGetsNegativeIntKeysTheFirstGuidPkColumnAsKeyAndDefaults()
        {
            var dt = new DataTable();
            dt.Columns.Add("Nr", typeof(int));
            dt.Columns.Add("FK_Person", typeof(Guid));
            dt.Columns.Add("PK_Adresse", typeof(Guid));
            dt.Columns.Add("PK_Zweit", typeof(Guid));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Betrag", typeof(decimal));
            dt.Columns.Add("Del", typeof(bool));

            // The key is PK_Adresse: FK_Person comes before it but lacks the PK_ prefix, and
            // PK_Zweit is a later Guid PK column that is not taken.
            new Dal().SetPKConstraints(dt);
            // Nr is passed as null and still gets -25. The NewRow on the next line takes -26 even
            // though that row is never added, so each new row draws the next lower number. Name,
            // Betrag and Del are not passed and take the defaults asserted below.
            DataRow first = dt.Rows.Add(null, null, Guid.NewGuid());
            DataRow second = dt.NewRow();

            Assert.Equal(new[] { dt.Columns["PK_Adresse"] }, dt.PrimaryKey);
            Assert.Equal(-25, first["Nr"]);
            Assert.Equal(-26, second["Nr"]);
            Assert.Equal("", first["Name"]);
            Assert.Equal(0m, first["Betrag"]);
            Assert.Equal(false, first["Del"]);
        }

        [Fact]
        public void StatusTextsBeforeRefreshFallBackToTheKeyANoticeOrTheCallersText()
        {
            string found;

            Assert.False(StatusTexte.IsInitialized());
            // When no text is loaded, the out value is the key itself and the method returns
            // false.
            Assert.False(StatusTexte.StatusText("AppName", out found));
            Assert.Equal("AppName", found);
            Assert.Equal("Error: StatusText 'NoRecordFound' not found!", StatusTexte.StatusText(StatusMessages.NoRecordFound));
            Assert.Equal("Keine Daten", StatusTexte.StatusText(StatusMessages.NoRecordFound, "Keine Daten"));
        }

        [Fact]
        public void StatusTextsLoadThroughTheBaseLocalizationProcedureAndFailOnTheConnection()
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;
            IDataAccessLayerBase.DBConnectionInfo.SetConnection(IDataAccessLayerBase.DBConnectionInfo.DefaultDBConnection); // 127.0.0.1
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(() => StatusTexte.Refresh("fr", Guid.NewGuid().ToString()));
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            var call = RuntimeTracing.GetDbCalls().Last();
            // The trace keeps the full exec text with its parameters even though the call failed.
            // Last picks it because the failing Refresh is the most recent traced call.
            Assert.Equal("exec Base_Lokalisierung@Sel @Objekt='StatusTexte', @Mode=NULL, @Sprache='fr', @PK_User=NULL", call.SqlCall);
            Assert.Contains("SqlException", call.Log);
        }
    }
}
