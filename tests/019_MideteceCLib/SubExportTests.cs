/*
 * Tests the export and import layer through its public entry points. Most tests fill a DataTable
 * inside a DataSet, set ExportPropertiesBase (the target file, the person filter or the
 * stand-alone flag) and call ExportStart, then read the written CSV, XML or xlsx back and compare
 * it. Errors come through the ExportError event, so the tests hook it and expect it to stay
 * silent. The Excel export and both finance imports end in an InvalidOperationException at the
 * spreadsheet licence, so the sheet layout is checked by calling the exporter's non-public writer
 * by reflection. The warehouse test swaps in a recording data-access object to see the order in
 * which tables are saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using GemBox.Spreadsheet;
using Midetec.eCLib.FinanceImport;
using Midetec.eCLib.PExport;
using Xunit;

namespace Tests.ECLibSub
{
    public class SubExportTests
    {
        /// <summary>
        /// Each call makes a fresh name in the temp folder, so tests never share or overwrite each
        /// other's output files.
        /// </summary>
        static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), "eclib-" + Guid.NewGuid().ToString("N") + "." + ext);

        /// <summary>
        /// Three source rows for two persons become two pivot rows. Each distinct Label value
        /// becomes a column holding its Wert, and a label a person lacks stays DBNull, as Größe
        /// does for p2 below.
        /// </summary>
        [Fact]
        public void Pivot_turns_label_value_pairs_into_columns_per_key()
        {
            var src = new DataTable();
            src.Columns.Add("PK_Eindeutig", typeof(int));
            src.Columns.Add("PK_Person", typeof(string));
            src.Columns.Add("Name", typeof(string));
            src.Columns.Add("Label", typeof(string));
            src.Columns.Add("Wert", typeof(string));
            src.Rows.Add(1, "p1", "Anna", "Farbe", "rot");
            src.Rows.Add(2, "p1", "Anna", "Größe", "L");
            src.Rows.Add(3, "p2", "Bert", "Farbe", "blau");

            DataTable pivot = Pivot.GetPivot(src, new List<Pivot.PivotColumns> {
                new Pivot.PivotColumns { BezeichnungCol = "Label", WertCol = "Wert", DataTypeOfNewCol = typeof(string) } });

            Assert.Equal(2, pivot.Rows.Count);
            // Single throws if more than one row is left for p1, so this also checks that p1's two
            // source rows were merged.
            DataRow anna = pivot.Select("PK_Person = 'p1'").Single();
            Assert.Equal("rot", anna["Farbe"]);
            Assert.Equal("L", anna["Größe"]);
            Assert.Equal(DBNull.Value, pivot.Select("PK_Person = 'p2'").Single()["Größe"]);
        }

        [Fact]
        public void Csv_export_writes_header_and_rows_without_PK_columns()
        {
            string path = TempFile("csv");
            var dt = new DataTable("T");
            dt.Columns.Add("PK_Person", typeof(Guid));
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Menge", typeof(int));
            dt.Rows.Add(Guid.NewGuid(), "Anna", 3);
            dt.Rows.Add(Guid.NewGuid(), null, 5);
            var exp = new ExportCSVBase();
            Exception error = null;
            // The handler keeps the last exception reported, so the null check at the end catches
            // a failure that ExportStart reports instead of throwing.
            exp.ExportError += (e, aborted) => error = e;
            exp.Properties = new ExportPropertiesBase { FullFileName = path };
            exp.ExportData = new DataSet(); exp.ExportData.Tables.Add(dt);
            exp.FlatExportTable = dt;

            exp.ExportStart();

            Assert.Null(error);
            // The PK_Person column is left out of both the header and the rows, and fields are
            // joined by ';'. The null name of the second row becomes an empty field, which gives
            // ";5".
            Assert.Equal(new[] { "Name;Menge", "Anna;3", ";5" }, File.ReadAllLines(path));
        }

        [Fact]
        public void Xml_export_groups_the_rows_of_each_person()
        {
            string path = TempFile("xml");
            var dt = new DataTable("Betrieb");
            dt.Columns.Add("PK_PersonJob", typeof(string));
            dt.Columns.Add("Name", typeof(string)).Caption = "Name Betrieb";
            dt.Rows.Add("p1", "Hof A");
            dt.Rows.Add("p2", "Hof B");
            var exp = new ExportXmlBase();
            // FK_Personen limits the export to person p1, so the row for p2 must not produce a
            // second Person element.
            exp.Properties = new ExportPropertiesBase { FullFileName = path, FK_Personen = new[] { "p1" } };
            exp.ExportData = new DataSet(); exp.ExportData.Tables.Add(dt);

            exp.ExportStart();

            XElement person = XDocument.Load(path).Root.Elements("Person").Single();
            // The column caption, not its name, becomes the element name, with the space encoded
            // as _x0020_ as XML names require.
            Assert.Equal("Hof A", person.Element("Betrieb").Element("Name_x0020_Betrieb").Value);
        }

        [Fact]
        public void Excel_export_stops_at_the_spreadsheet_licence()
        {
            string path = TempFile("xlsx");
            var exp = new ExportExcelXlsxBase();
            Exception error = null;
            exp.ExportError += (e, aborted) => error = e;
            exp.Properties = new ExportPropertiesBase { Name = "Liste", FullFileName = path };
            // The DataSet holds no tables. The expected InvalidOperationException and the missing
            // file show that nothing is written past the licence check.
            exp.ExportData = new DataSet();

            exp.ExportStart();

            // The licence failure comes through ExportError rather than as an exception out of
            // ExportStart, which would fail the test before this line.
            Assert.IsType<InvalidOperationException>(error);
            Assert.False(File.Exists(path));
        }

        /// <summary>Behind the licence call: the sheets the exporter writes into a workbook.</summary>
        [Fact]
        public void Excel_export_splits_the_table_into_sheets_and_writes_guids_as_text()
        {
            string path = TempFile("xlsx");
            var dt = new DataTable("T");
            dt.Columns.Add("PK_Eindeutig", typeof(int));
            dt.Columns.Add("Key", typeof(Guid));
            dt.Columns.Add("Name", typeof(string));
            Guid g = Guid.NewGuid();
            dt.Rows.Add(1, g, "a"); dt.Rows.Add(2, Guid.NewGuid(), "b"); dt.Rows.Add(3, Guid.NewGuid(), "c");
            var exp = new ExportExcelXlsxBase();
            exp.Properties = new ExportPropertiesBase { Name = "Liste", FullFileName = path };
            // With two lines per sheet, the three rows need two sheets. The first sheet takes rows
            // 1 and 2 under the export's Name, and the second takes row 3 under Name plus "_1".
            exp.Options.LinesPerSheet = 2;
            var ef = new ExcelFile();

            // ExportStart stops at the licence, so the test calls the non-public WriteTableToSheet
            // directly. If that method is renamed, GetMethod returns null and the failure shows
            // only at run time, as a NullReferenceException.
            typeof(ExportExcelBase).GetMethod("WriteTableToSheet", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(exp, new object[] { ef, dt.DefaultView, new TableOptions() });
            // Saving and loading the workbook again checks the sheets as they reach the file, not
            // only as they sit in memory.
            ef.Save(path, GemBox.Spreadsheet.SaveOptions.XlsxDefault);

            ExcelFile back = ExcelFile.Load(path);
            Assert.Equal(new[] { "Liste", "Liste_1" }, back.Worksheets.Select(w => w.Name).ToArray());
            DataTable first = back.Worksheets[0].CreateDataTable(new CreateDataTableOptions { ColumnHeaders = true });
            // PK_Eindeutig is not written to the sheet, so only Key and Name come back as headers.
            Assert.Equal(new[] { "Key", "Name" }, first.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            // The Guid must come back equal to the string of g, which shows it was stored as cell
            // text.
            Assert.Equal(g.ToString(), first.Rows[0]["Key"]);
            Assert.Equal(1, back.Worksheets[1].CreateDataTable(new CreateDataTableOptions { ColumnHeaders = true }).Rows.Count);
        }

        [Fact]
        public void Finance_import_stops_at_the_spreadsheet_licence()
        {
            string path = TempFile("csv");
            File.WriteAllText(path, "Konto;Betrag\n0042;10\n");
            // The CSV reader and the Excel reader are both expected to throw
            // InvalidOperationException for the same small file.
            Assert.Throws<InvalidOperationException>(() => new FinanceCsvImport().Load(path));
            Assert.Throws<InvalidOperationException>(() => new FinanceExcelImport().Load(path));
        }

        [Fact]
        public void Csv_export_quotes_a_text_holding_the_separator_or_a_quote()
        {
            string path = TempFile("csv");
            var dt = new DataTable("T");
            dt.Columns.Add("Name", typeof(string));
            dt.Columns.Add("Menge", typeof(int));
            dt.Rows.Add("Müller; Hans", 3);
            dt.Rows.Add("Rohr 5\"", 4);
            var exp = new ExportCSVBase();
            exp.Properties = new ExportPropertiesBase { FullFileName = path };
            exp.ExportData = new DataSet(); exp.ExportData.Tables.Add(dt);
            exp.FlatExportTable = dt;

            exp.ExportStart();

            // A field holding the separator is wrapped in quotes. A field holding a quote is
            // wrapped too, with the inner quote doubled, so Rohr 5" is written as "Rohr 5""".
            Assert.Equal(new[] { "Name;Menge", "\"Müller; Hans\";3", "\"Rohr 5\"\"\";4" }, File.ReadAllLines(path));
        }

        /// <summary>A cancelled export into a stream deletes no file, whether a file name is set or not.</summary>
        [Fact]
        public void Cancelled_xml_stream_export_leaves_the_files_on_disk_alone()
        {
            string other = TempFile("txt");
            // This file has nothing to do with the export. It must survive every run below,
            // including the runs where FullFileName points to it.
            File.WriteAllText(other, "fremd");
            // Runs all four combinations of StandAlone and file name, each with a fresh exporter
            // and a fresh table.
            foreach (bool standAlone in new[] { false, true })
                foreach (string file in new[] { null, other })
                {
                    var dt = new DataTable("Betrieb");
                    dt.Columns.Add("PK_PersonJob", typeof(string));
                    dt.Rows.Add("p1");
                    var exp = new ExportXmlBase();
                    Exception error = null;
                    exp.ExportError += (e, aborted) => error = e;
                    // The first progress step aborts the export, so each run goes down the cancel
                    // path.
                    exp.ExportStep += (max, act, toDo) => exp.ExportAbort();
                    var props = new ExportPropertiesBase { StandAlone = standAlone, FK_Personen = new[] { "p1" } };
                    if (file != null) props.FullFileName = file;
                    exp.Properties = props;
                    exp.ExportData = new DataSet(); exp.ExportData.Tables.Add(dt);

                    // A MemoryStream is the target, so the file named in the properties must be
                    // neither written nor deleted.
                    exp.ExportStart(new MemoryStream());

                    Assert.Null(error);
                }
            Assert.True(File.Exists(other));
        }

        /// <summary>Keeps the name of each table in the order the tables are saved.</summary>
        class DwhSaveOrder : DataAccessLayerBase.DataAccessBaseObject
        {
            readonly List<string> saved;
            public DwhSaveOrder(List<string> saved) { this.saved = saved; }
            /// <summary>
            /// Records the table names in call order; a null table is recorded as null instead of
            /// throwing.
            /// </summary>
            public override void Update(DataTable daten) { saved.Add(daten?.TableName); }
        }

        class Dwh : Midetec.eCLib.Dwh.DwhAdmin
        {
            public readonly List<string> Saved = new List<string>();
            /// <summary>
            /// Every data-access object the warehouse asks for is the recorder, whatever the name.
            /// All saves therefore land in one list, and none reach a database.
            /// </summary>
            protected override IDataAccessLayerBase.IDataAccessObject getDataAccessObject(string name, bool tran) { return new DwhSaveOrder(Saved); }
        }

        [Fact]
        public void Warehouse_columns_are_saved_before_the_relation_and_index_columns_that_name_them()
        {
            IDataAccessLayerBase.ApplicationSettings.IsDesignMode = false;
            BusinessLayerBase.BusinessBaseObject.Ticket = new BusinessLayerBase.Authentication.TicketExt(Guid.NewGuid(), "de-DE");
            // CheckMetadaten runs before new Dwh(), so the object's lookups count as loaded when
            // it is built.
            Midetec.eCLib.MetadatenBroker.CheckMetadaten(typeof(Dwh).FullName);
            var dwh = new Dwh();
            // Only the table names matter here, so the tables are added empty; the recorder
            // ignores their content.
            foreach (string table in new[] { "DwhColumn", "DwhTableIndexColumn", "DwhTableRelationColumn" })
                dwh.DsDaten.Tables.Add(table);

            dwh.Update();

            int column = dwh.Saved.IndexOf("DwhColumn");
            // The save list is the failure message, so a wrong order shows the whole sequence.
            Assert.True(column < dwh.Saved.IndexOf("DwhTableIndexColumn") && column < dwh.Saved.IndexOf("DwhTableRelationColumn"), string.Join(", ", dwh.Saved));
        }

        [Fact]
        public void An_empty_value_list_parameter_is_set_to_null_in_the_export_query()
        {
            // An empty value-list parameter becomes the unquoted SQL keyword null, not a quoted
            // empty string.
            Assert.Equal("null", new WerteListeBase().GetValueAsSQLString(""));
        }
    }
}
