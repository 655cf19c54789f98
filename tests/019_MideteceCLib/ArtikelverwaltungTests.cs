using System;
using System.Data;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    public class ArtikelverwaltungTests
    {
        // The lookups as GetMetaDaten leaves them (it needs the database).
        class Articles : Artikelverwaltung { public void Loaded(DataSet ds) { DsMeta = ds; } }
        class InvoiceArticles : ArtikelverwaltungEingangsrechnung { public void Loaded(DataSet ds) { DsMeta = ds; } }

        [Fact]
        public void Article_management_opened_again_keeps_its_lookups_beside_the_incoming_invoice_ones()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(typeof(Articles).FullName);
            MetadatenBroker.CheckMetadaten(typeof(InvoiceArticles).FullName);
            new Articles().Loaded(new DataSet("Artikel"));
            new InvoiceArticles().Loaded(new DataSet("Eingangsrechnung"));

            Assert.Equal("Artikel", new Articles().DsMetaDaten.DataSetName);
            Assert.Equal("Eingangsrechnung", new InvoiceArticles().DsMetaDaten.DataSetName);
        }
    }
}
