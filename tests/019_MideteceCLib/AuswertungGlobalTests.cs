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
    /// <summary>Global evaluation: the certifier list follows the inspection body and season filters.</summary>
    public class AuswertungGlobalTests
    {
        [Fact]
        public void A_body_filter_with_every_season_shows_the_certifiers_of_that_body()
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(typeof(AuswertungGlobal).FullName);
            var auswertung = new AuswertungGlobal { DsDaten = new DataSet() };
            DataTable dt = auswertung.DsDaten.Tables.Add("AuswertungZertifizierer");
            dt.Columns.Add("FK_Kontrollstelle", typeof(string));
            dt.Columns.Add("Checked", typeof(bool));
            dt.Rows.Add("A", true);
            dt.Rows.Add("B", true);

            // "1=1" is the season list's "all seasons".
            auswertung.GetZertifizierer("FK_Kontrollstelle = 'A'", "1=1");

            Assert.Equal(1, dt.DefaultView.Count);
            Assert.False((bool)dt.Rows[1]["Checked"]);
        }
    }
}
