using System;
using System.Data.SqlClient;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>Products of a certificate of conformity.</summary>
    public class COCToProductTests
    {
        [Fact]
        public void A_failed_load_of_the_products_is_reported()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(typeof(COCToProduct).FullName);

            // No SQL Server runs here (tests/App.config: 127.0.0.1).
            Assert.Throws<SqlException>(() => new COCToProduct().GetDaten(Guid.NewGuid().ToString()));
        }
    }
}
