using System;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using ValnoVio.DocumentManager.DataLib;
using Xunit;
using Document = ValnoVio.DocumentManagerBase.Document;

namespace Tests.DocumentManagerDataLibTests
{
    public class DocumentMetadataTests
    {
        [Fact]
        public void CheckoutLoadsTheDocumentRowThroughTheConventionProcedureAndFailsOnTheConnection()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var document = new Document { PK = Guid.NewGuid() };

            // Tracing is switched on only around the call, so that the failing call is the last
            // one recorded.
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(() => new CheckoutDocument().CheckOut(document));
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            var call = RuntimeTracing.GetDbCalls().Last();
            // The procedure follows the "{ns}_{type}@Sel" convention: eCert_DocumentManager@Sel.
            Assert.Equal("exec eCert_DocumentManager@Sel", call.SqlCall);
            Assert.Contains("SqlException", call.Log);
        }
    }
}
