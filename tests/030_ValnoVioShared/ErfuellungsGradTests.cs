/*
 * Tests ErfuellungsGradCalc. It reads inspections and their checklist rows from an
 * InspectionDataSetStorage, computes fulfilment rows per calculation scheme (GlobalGap, TNC,
 * GRASP) and writes an inspector result back into the Kontrolle row. The tests build the needed
 * tables by hand with a column-spec helper, add inspections through AddInspection, and run the
 * calculation twice to show that recalculating gives the same rows and results. GRASPView then
 * turns the GRASP rows into an overview per inspection.
 */
using System;
using System.Data;
using System.Linq;
using ValnoVio.Shared;
using ValnoVio.Shared.Checkliste;
using ValnoVio.Shared.Checkliste.Erfuellungsgrad;
using Xunit;

namespace Tests.SharedTests
{
    public class ErfuellungsGradTests
    {
        /// <summary>
        /// Every inspection added uses this one service and inspection kind, so the result rows in
        /// KonZertErgebnisseZuKDL match them.
        /// </summary>
        private static readonly Guid Kdl = Guid.NewGuid(), Art = Guid.NewGuid();

        /// <summary>
        /// Adds a table whose columns are given as space-separated name:type pairs. g means Guid, b
        /// bool, d decimal, and any other letter int; for example "Art:i" adds an int column Art.
        /// </summary>
        private static DataTable Table(DataSet ds, string name, string columns)
        {
            var table = ds.Tables.Add(name);
            foreach (var col in columns.Split(' '))
            {
                var parts = col.Split(':');
                table.Columns.Add(parts[0], parts[1] == "g" ? typeof(Guid) : parts[1] == "b" ? typeof(bool) : parts[1] == "d" ? typeof(decimal) : typeof(int));
            }
            return table;
        }

        // One guideline with one criterion (Art 1) and its criteria points (Art 2) with kind and inspector result.
        private static Guid AddInspection(DataSet ds, ChecklisteBerechnungsArt scheme, params (int kind, int result)[] points)
        {
            Guid pk = Guid.NewGuid(), lf = Guid.NewGuid(), chapter = Guid.NewGuid();
            // Values follow the Kontrolle column order: not finished, the scheme as int, not a
            // master checklist, and no inspector result yet.
            ds.Tables["Kontrolle"].Rows.Add(pk, lf, Kdl, false, (int)scheme, false, Art, DBNull.Value);
            var kcl = ds.Tables["KontrolleCheckliste"];
            // The criterion row has Art 1 and the guideline as predecessor. Each point row has Art
            // 2 and the chapter as predecessor, which ties the points to the criterion.
            kcl.Rows.Add(Guid.NewGuid(), pk, lf, chapter, 1, DBNull.Value, DBNull.Value);
            foreach (var p in points)
                kcl.Rows.Add(Guid.NewGuid(), pk, chapter, Guid.NewGuid(), 2, p.kind, p.result);
            return pk;
        }

        [Fact]
        public void FulfilmentIsComputedForGlobalGapAndTncAndStaysOnRecalculation()
        {
            using (var storage = new InspectionDataSetStorage())
            {
                var ds = storage.Data;
                Table(ds, "Kontrolle", "PK_Kontrolle:g FK_Leitfaden:g FK_KonZertDienstleistung:g KontrollorFertig:b FK_ChecklistenBerechungsart:i IsMasterCL:b FK_KontrollArt:g FK_KontrollorErgebniss:g");
                Table(ds, "KontrolleCheckliste", "PK_KontrolleCheckliste:g FK_Kontrolle:g FK_Vorgaenger:g FK_Checkliste:g Art:i FK_Kriterien:i KoFK_STKontrollErgebnis:i");
                // Criteria kind 7 has a critical threshold of 80, which the GlobalGap points below
                // use.
                Table(ds, "Kriterienart", "FK_Kriterien:i KritischerBereich:i").Rows.Add(7, 80);
                var results = Table(ds, "KonZertErgebnisseZuKDL", "FK_KonZertDienstleistung:g FK_KontrollArt:g FK_ST:i KO:i ZE:i PK_Kontrollergebnisse:g");
                Guid nichtErfuellt = Guid.NewGuid(), sehrGut = Guid.NewGuid();
                // Two candidate inspector results for the service: ST 60000061 under the name
                // nichtErfuellt, and sehrGut. The test expects their Guids to be written to
                // FK_KontrollorErgebniss.
                results.Rows.Add(Kdl, Art, 60000061, 1, 0, nichtErfuellt);
                results.Rows.Add(Kdl, Art, (int)Enums.ST_KontrollErgebnis.sehrGut, 1, 0, sehrGut);
                Table(ds, "ErfGradTNCKo", "FK_Kontrolle:g FK_KriterienArt:i FK_Modul:g KontrollPunkte:i NichtRelevant:i NichtKontrolliert:i Anzahl:i AnzahlErfuellt:i Prozent:d Del:b");
                storage.Modus = ErfGradCalcModus.Kontrolle;

                // GlobalGap: 3 of 4 relevant points fulfilled (5), one not relevant (3) -> 75 %, below the critical 80 %.
                var gap = AddInspection(ds, ChecklisteBerechnungsArt.GlobalGap, (7, 5), (7, 5), (7, 5), (7, 1), (7, 3));
                // TNC: critical, obligatory and recommended criteria all met -> "sehr gut".
                var tnc = AddInspection(ds, ChecklisteBerechnungsArt.TNC_Berechnungsmodell, (60000076, 5), (60000074, 5), (60000074, 3), (60000075, 5));

                // The second pass runs over the rows the first pass wrote, so equal results show
                // that recalculation neither adds nor alters rows.
                for (int run = 0; run < 2; run++)
                {
                    // Two inspections were added, and two entries come back on each pass.
                    Assert.Equal(2, ErfuellungsGradCalc.BerechneErfuellungsGrad(storage).Count());

                    // The total row is the one without a module. 3 fulfilled out of 4 relevant
                    // points gives 75.
                    var total = storage.GetErfGradGlobalGapKo().Select($"FK_Kontrolle = '{gap}' and FK_Modul is null").Single();
                    Assert.Equal(75m, total["Prozent"]);
                    Assert.Equal(1, total["NichtRelevant"]);
                    Assert.Equal(nichtErfuellt, ds.Tables["Kontrolle"].Select($"PK_Kontrolle = '{gap}'")[0]["FK_KontrollorErgebniss"]);

                    Assert.Equal(3, ds.Tables["ErfGradTNCKo"].Select($"FK_Kontrolle = '{tnc}'").Length);
                    Assert.Equal(sehrGut, ds.Tables["Kontrolle"].Select($"PK_Kontrolle = '{tnc}'")[0]["FK_KontrollorErgebniss"]);
                    // Clears the TNC result so the second pass has to write it again.
                    ds.Tables["Kontrolle"].Select($"PK_Kontrolle = '{tnc}'")[0]["FK_KontrollorErgebniss"] = DBNull.Value;
                }
            }
        }

        [Fact]
        public void GraspKeepsModuleAndClosingTalkRowsOnRecalculationAndTheOverviewSumsEachInspection()
        {
            using (var storage = new InspectionDataSetStorage())
            {
                var ds = storage.Data;
                var kontrolle = Table(ds, "Kontrolle", "PK_Kontrolle:g FK_Leitfaden:g FK_KonZertDienstleistung:g KontrollorFertig:b FK_ChecklistenBerechungsart:i IsMasterCL:b FK_KontrollArt:g FK_KontrollorErgebniss:g");
                Table(ds, "KontrolleCheckliste", "PK_KontrolleCheckliste:g FK_Kontrolle:g FK_Vorgaenger:g FK_Checkliste:g Art:i FK_Kriterien:i KoFK_STKontrollErgebnis:i");
                storage.Modus = ErfGradCalcModus.Kontrolle;

                // A closing-talk point (3142662) in the same module as three ordinary points.
                var a = AddInspection(ds, ChecklisteBerechnungsArt.GRASP, (0, 5), (0, 5), (0, 5), (3142662, 5));
                var b = AddInspection(ds, ChecklisteBerechnungsArt.GRASP, (0, 5), (0, 1));
                for (int run = 0; run < 2; run++)
                {
                    Assert.Equal(2, ErfuellungsGradCalc.BerechneErfuellungsGrad(storage).Count());
                    // Rows of inspection a that are not deleted, ordered by FK_KriterienArt, hold
                    // 3 and 1 control points. The three ordinary points and the closing-talk point
                    // are counted apart.
                    var rows = storage.GetErfGradGRASPKO().Select($"FK_Kontrolle = '{a}' and Del = false", "FK_KriterienArt");
                    Assert.Equal(new[] { 3, 1 }, rows.Select(r => (int)r["KontrollPunkte"]));
                }

                // An empty LeitfadenReihung table on its own data set is all GetDaten gets here.
                var reihung = Table(new DataSet(), "LeitfadenReihung", "FK_Kriterien:i FK_Checkliste:g FK_Kontrolle:g Art:i");
                var overview = new GRASPView().GetDaten(storage.GetErfGradGRASPKO(), reihung, null, kontrolle).Tables["ErfGradGRASP"];
                // The overview keeps inspection a's three ordinary points. Inspection b, with one
                // of its two points fulfilled, shows 50 percent.
                Assert.Equal(3, overview.Select($"FK_Kontrolle = '{a}'")[0]["KontrollPunkte"]);
                Assert.Equal(50m, overview.Select($"FK_Kontrolle = '{b}'")[0]["Prozent"]);
            }
        }
    }
}
