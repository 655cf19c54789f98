using IDataAccessLayerBase;
using Xunit;

namespace Tests.IDataAccessLayerBaseTests
{
    public class DBConnectionInfoTests
    {
        [Theory]
        [InlineData("Data Source=.;Initial Catalog=eCertRelease", DatabaseModeEnum.Release)]
        [InlineData("Data Source=.;Initial Catalog=eCertDemo", DatabaseModeEnum.Test)]
        [InlineData("Data Source=test;Initial Catalog=eCert", DatabaseModeEnum.Productiv)]
        public void DatabaseModeComesFromTheCatalogOnly(string connectionString, DatabaseModeEnum mode)
        {
            Assert.Equal(mode, DBConnectionInfo.GetDatabaseMode(connectionString));
        }
    }
}
