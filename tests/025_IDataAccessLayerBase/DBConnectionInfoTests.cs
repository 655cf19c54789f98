/*
 * Tests DBConnectionInfo. It derives a database mode from a connection string's catalog, and
 * SetConnection loads a named configuration entry into static properties. Those properties are
 * shared by every caller, so the configuration test restores the default connection and design
 * mode in a finally block.
 */
using System;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Xunit;

namespace Tests.IDataAccessLayerBaseTests
{
    public class DBConnectionInfoTests
    {
        /// <summary>
        /// Each case varies the catalog. The third case uses a server named test, showing that the
        /// server name does not change the mode.
        /// </summary>
        [Theory]
        [InlineData("Data Source=.;Initial Catalog=eCertRelease", DatabaseModeEnum.Release)]
        [InlineData("Data Source=.;Initial Catalog=eCertDemo", DatabaseModeEnum.Test)]
        [InlineData("Data Source=test;Initial Catalog=eCert", DatabaseModeEnum.Productiv)]
        public void DatabaseModeComesFromTheCatalogOnly(string connectionString, DatabaseModeEnum mode)
        {
            Assert.Equal(mode, DBConnectionInfo.GetDatabaseMode(connectionString));
        }

        [Fact]
        public void SetConnectionReadsTheConfigFile()
        {
            // Design mode is switched off around the SetConnection calls and set back to true
            // afterwards.
            ApplicationSettings.IsDesignMode = false;
            try
            {
                DBConnectionInfo.SetConnection("DB_Demo");
                Assert.Equal(DatabaseModeEnum.Test, DBConnectionInfo.DatabaseMode);
                Assert.Equal("Demo", DBConnectionInfo.DisplayName);
                Assert.Equal("eCertDemo", DBConnectionInfo.DataBaseName);
                Assert.True(new DataSource(DBConnectionInfo.ConnectionString).UseIntegretedSecurity);

                // The catalog can be replaced; pooling is added where the entry has no Pooling key.
                DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection, "eCertRelease");
                var source = new DataSource(DBConnectionInfo.ConnectionString);
                Assert.Equal(DatabaseModeEnum.Release, DBConnectionInfo.DatabaseMode);
                Assert.Equal("127.0.0.1", source.Server);
                Assert.Equal("eCertRelease", source.Database);
                Assert.EndsWith(";Pooling=true;Max Pool Size=300", DBConnectionInfo.ConnectionString);

                // A name with no entry in the configuration is refused with ArgumentException.
                Assert.Throws<ArgumentException>(() => DBConnectionInfo.SetConnection("DB_Missing"));
            }
            finally
            {
                // Reloads the default entry so later tests find the same static connection state.
                DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
                ApplicationSettings.IsDesignMode = true;
            }
        }
    }
}
