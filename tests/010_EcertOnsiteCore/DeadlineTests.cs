/*
 * These tests check how deadline entries get their due dates. The static CalcFaelligAm and the
 * list's UpdateFaelligDatum are given a start date, a period and a unit code. A latest date caps
 * the result, and a zero period or unknown unit leaves no due date. A history entry ignores
 * writes. The last test builds a minimal inspection data set in InspectionDataSetStorage and
 * expects InspectionOrder to turn merged measures into one deadline entry per merge group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Ecert.Onsite.Core.Data.Classes;
using ValnoVio.Shared;
using Xunit;

namespace Tests.EcertOnsiteCore
{
    /// <summary>
    /// Due dates of the deadline management entries, worked out from the start date, the period
    /// and its unit.
    /// </summary>
    public class DeadlineTests
    {
        /// <summary>
        /// The one-row table has only the columns the due-date code touches; FaelligAm, MaxDatum
        /// and Zeiteinheit start as DBNull. The false third argument, unlike the true used for the
        /// history entry, leaves the entry writable.
        /// </summary>
        private static SanktionUndFristenManagement NewEntry(object fristVon)
        {
            var table = new DataTable("SanktionUndFristenManagement");
            table.Columns.Add("FaelligAm", typeof(DateTime));
            table.Columns.Add("MaxDatum", typeof(DateTime));
            table.Columns.Add("FristVonDatum", typeof(DateTime));
            table.Columns.Add("Zeiteinheit", typeof(string));
            DataRow row = table.Rows.Add(DBNull.Value, DBNull.Value, fristVon, DBNull.Value);
            return new SanktionUndFristenManagement(null, row, false, null);
        }

        /// <summary>
        /// Counted from the first day of a month: 10 days give the 11th, 3 weeks the 22nd, 1 month
        /// the first of the next month, and 2 years the same day two years on.
        /// </summary>
        [Theory]
        [InlineData("T", 10, "2026-03-11")]
        [InlineData("W", 3, "2026-03-22")]
        [InlineData("M", 1, "2026-04-01")]
        [InlineData("J", 2, "2028-03-01")]
        public void TheDueDateCountsThePeriodFromTheStartDate(string unit, int frist, string expected)
        {
            var entry = NewEntry(new DateTime(2026, 3, 1));

            // DBNull as the first argument means no latest date, so only the period decides.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(DBNull.Value, frist, unit, entry);

            Assert.Equal(DateTime.Parse(expected), entry.FaelligAm);
            // The update also stores the unit on the entry.
            Assert.Equal(unit, entry.Zeiteinheit);
            // The static calculation gives the same date as the list update.
            Assert.Equal(DateTime.Parse(expected), SanktionUndFristenManagement.CalcFaelligAm(new DateTime(2026, 3, 1), frist, unit));
        }

        [Fact]
        public void ALatestDateWinsAndNoPeriodOrAnUnknownUnitLeavesNoDueDate()
        {
            var capped = NewEntry(new DateTime(2026, 3, 1));
            // The computed date would be the 11th, but the latest date is the 5th, so the 5th is
            // kept.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(new DateTime(2026, 3, 5), 10, "T", capped);
            Assert.Equal(new DateTime(2026, 3, 5), capped.FaelligAm);
            Assert.Equal(DataRowState.Unchanged, capped.Row.RowState);

            var none = NewEntry(new DateTime(2026, 3, 1));
            // A period of zero yields no due date even with a valid unit and start date.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(DBNull.Value, 0, "T", none);
            Assert.Equal(DBNull.Value, none.FaelligAm);

            var unknown = NewEntry(DBNull.Value);
            // An unknown unit with no start date also leaves FaelligAm as DBNull.
            SanktionsUndFristenNanagementList.UpdateFaelligDatum(DBNull.Value, 4, "X", unknown);
            Assert.Equal(DBNull.Value, unknown.FaelligAm);
        }

        [Fact]
        public void AHistoricEntryIsNotWritten()
        {
            var table = new DataTable("FristenManagementHist");
            table.Columns.Add("Erledigt", typeof(bool));
            DataRow row = table.Rows.Add(false);
            // The true third argument marks the entry as history, which is what makes _IsReadOnly
            // true.
            var entry = new SanktionUndFristenManagement(null, row, true, null);

            entry.Erledigt = true;

            // The setter left the row's value false, so a read-only entry does not write through
            // to its row.
            Assert.False((bool)row["Erledigt"]);
            Assert.True(entry._IsReadOnly);
        }

        /// <summary>
        /// Columns are passed as alternating name and type pairs; the table is added to the data
        /// set and returned for rows to be added.
        /// </summary>
        private static DataTable Table(DataSet ds, string name, params object[] columns)
        {
            DataTable table = ds.Tables.Add(name);
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            return table;
        }

        [Fact]
        public void MergedDeadlinesOfTwoGroupsShowTheFirstEntryOfEachGroup()
        {
            // One point with four free measures chosen, all with deadlines merged: two in each of
            // two groups (group index 1 and 2 in each). Each group shows its first entry.
            Guid kontrolle = Guid.NewGuid(), leitfaden = Guid.NewGuid(), point = Guid.NewGuid(), kcl = Guid.NewGuid();
            var storage = new InspectionDataSetStorage();
            DataSet ds = storage.Data;
            Table(ds, "HeaderData", "PK_KonZertSammelauftrag", typeof(Guid), "Version", typeof(int), "PK_Person", typeof(Guid), "HasLocalChanges", typeof(bool))
                .Rows.Add(Guid.NewGuid(), 3, Guid.NewGuid(), false);
            Table(ds, "Einstiegsseite", "FK_Kunde", typeof(Guid)).Rows.Add(Guid.NewGuid());
            Table(ds, "Kontrolle", "PK_Kontrolle", typeof(Guid), "Bezeichnung", typeof(string), "FK_Leitfaden", typeof(Guid)).Rows.Add(kontrolle, "Bio", leitfaden);
            // The single checklist row links the inspection to the point's checklist, and each
            // measure row below refers to it through kcl.
            Table(ds, "KontrolleCheckListe", "PK_KontrolleCheckliste", typeof(Guid), "FK_Kontrolle", typeof(Guid), "FK_Checkliste", typeof(Guid), "FK_Vorgaenger", typeof(Guid),
                "FK_Leitfaden", typeof(Guid), "EintragIndex", typeof(int), "KOFK_KontrollErgebnis", typeof(Guid)).Rows.Add(kcl, kontrolle, point, leitfaden, leitfaden, 1);
            Table(ds, "KontrolleCheckListeLeitfaden", "FK_Kontrolle", typeof(Guid), "FK_Checkliste", typeof(Guid), "Code", typeof(string), "Checkliste_Text", typeof(string))
                .Rows.Add(kontrolle, point, "1.1", "Lager trocken");
            Table(ds, "CheckListeZuKontrollErgebnis", "FK_Checkliste", typeof(Guid));
            Table(ds, "STMemoSubject", "PK_ST", typeof(int), "FK_STParent", typeof(int));
            // The results table gets a primary key on its only column.
            DataTable results = Table(ds, "STKontrollergebnisse", "PK_Kontrollergebnis", typeof(int));
            results.PrimaryKey = new[] { results.Columns[0] };
            Table(ds, "KontrolleChecklisteUeberpruefungsMethode", "PK_Kontrolle", typeof(Guid), "FK_KontrolleCheckliste", typeof(Guid));
            Table(ds, "CheckListeZuUeberpruefungsMethode", "FK_Checkliste", typeof(Guid));
            DataTable measures = Table(ds, "KontrolleCheckListeZuAbweichungMassnahme", "PK_KontrolleCheckListeZuAbweichungMassnahme", typeof(Guid), "FK_KontrolleCheckliste", typeof(Guid),
                "ID_CheckListeZuAbweichungZuMassnahme", typeof(Guid), "JaNein", typeof(int), "Frei", typeof(bool), "Fristen", typeof(bool), "FK_FristenMassnahmeKey", typeof(Guid),
                "MergeFristen", typeof(bool), "FK_MergeGroup", typeof(Guid), "GroupIndex", typeof(int), "FK_SanktionsStufe", typeof(Guid), "FK_SanktionsstufenModell", typeof(Guid));
            var firsts = new List<Guid>();
            foreach (Guid group in new[] { Guid.NewGuid(), Guid.NewGuid() })
                for (int index = 1; index <= 2; index++)
                {
                    Guid measure = Guid.NewGuid();
                    // The values follow the column order: JaNein 1, Frei, Fristen and MergeFristen
                    // true, the group key, then the index within the group. The sanction columns
                    // stay null.
                    measures.Rows.Add(measure, kcl, Guid.NewGuid(), 1, true, true, Guid.NewGuid(), true, group, index);
                    // Only the first entry of each group is expected in the deadline list.
                    if (index == 1)
                        firsts.Add(measure);
                }
            // The deadline table starts empty, so every listed entry has to come from the
            // measures.
            Table(ds, "SanktionUndFristenManagement", "PK_FristenManagement", typeof(Guid), "FK_ID", typeof(Guid), "Erledigt", typeof(bool));
            string file = Path.GetTempFileName();
            try
            {
                // The temp file is only the path InspectionOrder is given and is deleted in the
                // finally block.
                var order = new InspectionOrder(file, storage);

                var list = order.GetSanktionsUndFristenManagement(false);

                // Both sides are sorted because only the set of measure keys is checked, not the
                // order of the list.
                Assert.Equal(firsts.OrderBy(g => g), list.Select(f => (Guid)f.Row["FK_ID"]).OrderBy(g => g));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
