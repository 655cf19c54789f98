using System;
using System.Data.SqlClient;
using Ecert.Onsite.Core.Data;
using ValnoVio.CypherLib;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    /// <summary>
    /// The server-side loader against a SQL Server address where none listens: the calls report
    /// the connection error in their results as the code does.
    /// </summary>
    public class DatabaseInspectionOrderLoaderTests
    {
        [Fact]
        public void WithoutTheDatabaseLoginAndPreLoginReportTheConnectionError()
        {
            var connection = new SqlConnection("Data Source=127.0.0.1,1;Initial Catalog=eCert;User ID=onsite;Password=x");
            var loader = new DatabaseInspectionOrderLoader(connection);

            Assert.Contains("Connect Timeout=5", connection.ConnectionString, StringComparison.OrdinalIgnoreCase);

            LoginResult login = loader.Login("jdoe", "hash", HashingModeEnum.Standard, 1, new Version(4, 2));
            Assert.False(login.Success);
            Assert.False(string.IsNullOrEmpty(login.Message));
            Assert.Same(login, loader.LoginResult);

            var settings = loader.GetPreLoginSettings();
            Assert.Equal(1, settings.SettingHashingAlgorithmInt);
            Assert.False(string.IsNullOrEmpty(settings.Message));
        }
    }
}
