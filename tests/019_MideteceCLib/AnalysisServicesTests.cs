using System;
using System.Data;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    public class AnalysisServicesTests
    {
        static DataTable Components(string name, string key)
        {
            var dt = new DataTable(name);
            dt.Columns.Add(key, typeof(Guid));
            foreach (string c in new[] { "Code", "Group", "ChemicalFamily", "Bezeichnung" })
                dt.Columns.Add(c);
            return dt;
        }

        [Fact]
        public void A_code_of_no_component_on_a_row_of_no_component_empties_the_row()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(typeof(AnalysisServices).FullName);
            var services = new AnalysisServices();
            DataTable lookup = Components("hilActiveComponents", "PK_ActiveComponents");
            lookup.PrimaryKey = new[] { lookup.Columns[0] };
            lookup.Rows.Add(Guid.NewGuid(), "C1", "G", "F", "Wirkstoff");
            services.DsMetaDaten.Tables.Add(lookup);
            DataTable linked = Components("AnalysisServicesZuActiveComponents", "FK_ActiveComponents");
            services.DsDaten.Tables.Add(linked);
            DataRow row = linked.Rows.Add(Guid.NewGuid(), "X9", "G", "F", "alt");

            services.SetActiveComponentFromCode(row, "X9");

            Assert.True(row.IsNull("FK_ActiveComponents") && row.IsNull("Code") && row.IsNull("Bezeichnung"));
        }
    }
}
