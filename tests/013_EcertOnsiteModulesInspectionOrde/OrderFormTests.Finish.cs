using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
using Ecert.Onsite.UI;
using Xunit;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    public partial class OrderFormTests
    {
        internal static partial class Probe
        {
            /// <summary>
            /// The inspection's result (in the service's spelling), the reasons and workflow steps
            /// the finish page offers (none chosen here).
            /// </summary>
            private static void AddFinishTables(DataSet ds)
            {
                ds.Tables["Kontrolle"].Columns.Add("FK_STKontrollorErgebniss", typeof(int));
                Table(ds, "Begruendungen", "PK_ST", typeof(int), "Bezeichnung", typeof(string));
                Table(ds, "WorkflowAktion", "PK_WfAktionZuWfSchritt", typeof(Guid));
                Table(ds, "WorkflowStatus", "PK_WfStatusZuWfSchritt", typeof(Guid));
            }

            /// <summary>
            /// The order's finish page ("Status / Journal"): the columns it shows, in their order,
            /// and the inspection's row below the all row.
            /// </summary>
            private static void Finish(HostForm host)
            {
                InspectionOrderForm form = OpenFromList(host, WriteOrder());
                var grid = Field<C1FlexGrid>(Page<FinishPage>(form, "Status / Journal"), "grdFinish");
                var shown = ((DataGridView)grid).Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.Name);
                Answer(string.Join(",", shown), grid.Rows.Count, grid.Rows[2]["Fullname"], grid.Rows[2]["KontrollorFertig"]);
            }
        }

        [Fact]
        public void TheFinishPageShowsEachInspectionWithItsFinishState()
        {
            Assert.Equal("Level,Fullname,KontrollArt,KontrollorFertig,KontrollorFertigDatum,FK_STKontrollorErgebnis,NichtKontrolliert,Anmerkung,FK_Begruendung,"
                + "FK_InspectionRiskRating;3;Bio;False", RunProgram("Finish"));
        }
    }
}
