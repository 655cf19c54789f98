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
    public class AuditReportTests
    {
        /// <summary>Keeps the names of the supply-chain rows as they reach the save.</summary>
        class SavedNames : DataAccessBaseObject
        {
            public readonly System.Collections.Generic.List<string> Names;
            public SavedNames(System.Collections.Generic.List<string> names) { Names = names; }
            public override void Update(DataTable daten)
            {
                if (daten != null && daten.TableName == "AuditReportSupplyChainTC")
                    foreach (DataRow r in daten.Rows)
                        Names.Add((string)r["Name"]);
            }
        }

        class Report : AuditReport
        {
            public readonly System.Collections.Generic.List<string> Saved = new System.Collections.Generic.List<string>();
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new SavedNames(Saved); }
        }

        [Fact]
        public void An_edited_purchase_row_of_the_supply_chain_is_saved_with_its_edit()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            MetadatenBroker.CheckMetadaten(typeof(Report).FullName);
            var report = new Report();
            foreach (string name in AuditReport.TableNames)
                report.DsDaten.Tables.Add(name);

            // As GetDaten leaves it: the base table and a purchase and a sale copy of all its rows.
            DataTable chain = report.DsDaten.Tables["AuditReportSupplyChainTC"];
            chain.Columns.Add("PK", typeof(Guid));
            chain.Columns.Add("Art", typeof(string));
            chain.Columns.Add("Name", typeof(string));
            chain.PrimaryKey = new[] { chain.Columns[0] };
            chain.Rows.Add(Guid.NewGuid(), "P", "Einkauf");
            chain.Rows.Add(Guid.NewGuid(), "S", "Verkauf");
            chain.AcceptChanges();
            foreach (string copy in new[] { "AuditReportSupplyChainTCPurchase", "AuditReportSupplyChainTCSale" })
            {
                DataTable dt = chain.Copy();
                dt.TableName = copy;
                report.DsDaten.Tables.Add(dt);
            }

            report.DsDaten.Tables["AuditReportSupplyChainTCPurchase"].Rows[0]["Name"] = "Einkauf neu";
            report.Update();

            Assert.Equal(new[] { "Einkauf neu", "Verkauf" }, report.Saved.ToArray());
        }
    }
}
