using System;
using System.Data;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>Customer article prices of the accounting data.</summary>
    public class BuchhaltungFinanzenTests
    {
        [Fact]
        public void A_price_row_without_a_client_price_keeps_the_list_price()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(typeof(BuchhaltungFinanzen).FullName);
            var dt = new DataTable("KundenArtikelPreis");
            foreach (string c in new[] { "ArtikelPreis", "Preis", "Prozent", "CalculatedModification", "InvoicedClientPrice" })
                dt.Columns.Add(c, typeof(decimal));
            dt.Columns.Add("UseDefaultPrice", typeof(bool));
            dt.Rows.Add(100m, DBNull.Value, 0m, 0m, 100m, true);
            dt.AcceptChanges();

            new BuchhaltungFinanzen().RecalculateArtikel(dt.DefaultView[0]);

            Assert.True((bool)dt.Rows[0]["UseDefaultPrice"]);
            Assert.Equal(DataRowState.Unchanged, dt.Rows[0].RowState);
        }
    }
}
