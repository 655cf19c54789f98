/*
 * Checks Midetec.Core.Data's DataRow, DataTable and DataSet extensions on a small Person table.
 * The table has a Guid key, a Name limited to five characters and an int Alter. The tests cover
 * reads that fall back to defaults, writes that skip missing columns and unchanged values, text
 * longer than MaxLength, and change detection. They also cover automatic comb-GUID keys, replacing
 * a table already bound in a DataSet, and lookup through a key column.
 */
using System;
using System.Data;
using Midetec.Core.Data;
using Xunit;

namespace Tests.MidetecCoreTests
{
    public class DataExtensionsTests
    {
        private static DataTable CreateTable()
        {
            DataTable table = new DataTable("Person");
            table.Columns.Add("PK_Person", typeof(Guid));
            // The five-character limit is what the nine-letter name in the MaxLength test runs
            // into.
            table.Columns.Add("Name", typeof(string)).MaxLength = 5;
            table.Columns.Add("Alter", typeof(int));
            table.PrimaryKey = new[] { table.Columns["PK_Person"] };
            return table;
        }

        [Fact]
        public void FieldIGivesTheDefaultForDbNullMissingColumnAndNoRow()
        {
            DataTable table = CreateTable();
            DataRow row = table.Rows.Add(Guid.NewGuid(), "Anna", DBNull.Value);

            Assert.Equal(-1, row.FieldI("Alter", -1));
            // A column the table doesn't have gives the supplied default instead of throwing.
            Assert.Equal("x", row.FieldI("Fehlt", "x"));
            Assert.Null(row.FieldNullable<int>("Alter"));
            Assert.Equal("Anna", row.FieldI<string>("Name"));
            // With arguments 3 and 7 the result is 7, and an empty DataTable gives int's default
            // 0.
            Assert.Equal(7, table.FieldWithCheck("Alter", 3, 7));
            Assert.Equal(0, new DataTable().FieldWithCheck<int>("Alter"));

            // Once accepted and then deleted, a plain row["Name"] would throw
            // DeletedRowInaccessibleException. FieldI is expected to still return the name, so it
            // reads the original version.
            row.AcceptChanges();
            row.Delete();
            Assert.Equal("Anna", row.FieldI<string>("Name"));
        }

        [Fact]
        public void SetFieldIWritesDbNullSkipsMissingColumnsAndUnchangedValues()
        {
            DataTable table = CreateTable();
            DataRow row = table.Rows.Add(Guid.NewGuid(), "Anna", 3);
            table.AcceptChanges();

            // Writing the same value leaves the row Unchanged, and writing to a missing column is
            // skipped. Passing false as the third argument writes anyway and marks the row
            // Modified.
            row.SetFieldI("Name", "Anna");
            row.SetFieldI("Fehlt", 1);
            Assert.Equal(DataRowState.Unchanged, row.RowState);
            row.SetFieldI("Name", "Anna", false);
            Assert.Equal(DataRowState.Modified, row.RowState);

            // null is stored as DBNull.
            row.SetFieldI("Alter", (object)null);
            Assert.True(row.IsNull("Alter"));
        }

        [Fact]
        public void SetFieldIRaisesMaxLengthOrCutsTheText()
        {
            DataTable table = CreateTable();
            DataRow row = table.Rows.Add(Guid.NewGuid(), "Anna", 3);

            // With overflowMaxLen false the text is cut to MaxLength, so Annabella becomes Annab.
            // By default the write keeps the full text, so the column's limit must grow.
            row.SetFieldI("Name", "Annabella", overflowMaxLen: false);
            Assert.Equal("Annab", row["Name"]);
            row.SetFieldI("Name", "Annabella");
            Assert.Equal("Annabella", row["Name"]);
        }

        [Fact]
        public void ChangedColumnsAreThoseWhoseValueDiffers()
        {
            DataTable table = CreateTable();
            DataRow row = table.Rows.Add(Guid.NewGuid(), "Anna", 3);
            table.AcceptChanges();

            // Assigning the equal Name still marks the row Modified in ADO.NET. GetChangedColumns
            // compares values, so only Alter is listed.
            row["Name"] = "Anna";
            row["Alter"] = 4;
            Assert.Equal(new[] { "Alter" }, row.GetChangedColumns());
        }

        [Fact]
        public void AutoSetPKGivesNewRowsACombGuidOnce()
        {
            // Registering twice must still produce a single row with one non-empty key.
            DataTable table = CreateTable().RegisterAutoSetPK().RegisterAutoSetPK();
            // No PK_Person is given; the registered handler is expected to fill it.
            DataRow row = table.AddRow(new System.Collections.Generic.Dictionary<string, object> { { "Name", "Bert" } });

            Assert.NotEqual(Guid.Empty, row.FieldI<Guid>("PK_Person"));
            Assert.Equal(1, table.Rows.Count);
        }

        [Fact]
        public void AddDsTableKeepsTheBoundTableObjectOrReplacesIt()
        {
            DataSet daten = new DataSet();
            DataTable first = CreateTable();
            first.Rows.Add(Guid.NewGuid(), "Anna", 1);
            DataTable bound = daten.addDsTable(first, true, false, false);

            DataTable reload = CreateTable();
            reload.Rows.Add(Guid.NewGuid(), "Bert", 2);
            // With true as the second argument, a table already in the set keeps its object
            // identity, and reload's rows replace its old ones.
            Assert.Same(bound, daten.addDsTable(reload, true, false, false));
            Assert.Equal(1, bound.Rows.Count);
            Assert.Equal("Bert", bound.Rows[0]["Name"]);

            DataTable other = CreateTable();
            // With false, the passed table object itself goes into the set and is then found there
            // by name.
            Assert.Same(other, daten.addDsTable(other, false, false, false));
            Assert.Same(other, daten.GetTable("Person", null));
        }

        [Fact]
        public void SelectIFindsTheValueByKeyColumn()
        {
            DataTable table = CreateTable();
            table.Rows.Add(Guid.NewGuid(), "Anna", 3111419);
            // Finds the row whose Alter matches the text "3111419" and returns its Name. When no
            // row matches, the given default comes back.
            Assert.Equal("Anna", table.SelectI<string>("3111419", "Alter", "Name"));
            Assert.Equal("-", table.SelectI("1", "Alter", "Name", "-"));
        }
    }
}
