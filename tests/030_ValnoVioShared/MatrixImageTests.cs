/*
 * Tests CFMatrixToImageConverter. For each report row with a result id, it loads the matrix data,
 * field types and translations through an IDataConverterDataProvider. It then replaces choice
 * values with their texts, renders the matrix table into a PNG and stores it in the image column.
 * Column names come from the converter's Args, and the current culture picks the translation, so
 * the test sets de-CH and restores the previous culture afterwards.
 */
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using ValnoVio.Shared.CustomFields;
using ValnoVio.Shared.Reports;
using Xunit;

namespace Tests.SharedTests
{
    public class MatrixImageTests
    {
        private class MatrixProvider : IDataConverterDataProvider
        {
            public readonly DataTable Data = new DataTable();
            public readonly DataTable Loc = new DataTable();
            public readonly DataTable Settings = new DataTable();

            /// <summary>
            /// Returns the matrix data or the translations by business object name. Any other name
            /// gets the field settings table.
            /// </summary>
            public DataTable Load(string businessObject, string[] args)
            {
                switch (businessObject)
                {
                    case "CustomFieldResultMatrixData": return Data;
                    case "CustomFieldResultMatrixLoc": return Loc;
                    default: return Settings;
                }
            }
        }

        [Fact]
        public void MatrixFieldIsRenderedAsPngWithTranslatedValues()
        {
            var resultId = Guid.NewGuid();
            var provider = new MatrixProvider();
            provider.Data.Columns.Add("PK_Row", typeof(int));
            provider.Data.Columns.Add("PK_CustomFieldResultset", typeof(Guid));
            provider.Data.Columns.Add("CFResultId", typeof(Guid));
            provider.Data.Columns.Add("Farbe", typeof(string));
            provider.Data.Columns.Add("Menge", typeof(string));
            // For the one matrix row tied to resultId, Farbe holds the choice list "1,,2" and
            // Menge holds free text.
            provider.Data.Rows.Add(1, Guid.NewGuid(), resultId, "1,,2", "3 kg");
            provider.Settings.Columns.Add("name", typeof(string));
            provider.Settings.Columns.Add("fieldtype", typeof(int));
            // Farbe is marked as a Dropdown, so its values are translated, and Menge as text
            // input, so it is left as is.
            provider.Settings.Rows.Add("Farbe", (int)CustomFieldEnum.Dropdown);
            provider.Settings.Rows.Add("Menge", (int)CustomFieldEnum.TextInput);
            foreach (var col in new[] { "PropId", "FieldId", "Sprache", "ColName", "Text", "SubId" })
                provider.Loc.Columns.Add(col, col == "PropId" ? typeof(int) : typeof(string));
            // The PropId 3 rows give the Farbe caption, one without a language and one for de-CH.
            // The PropId 2 row gives the text Rot for choice SubId 1.
            provider.Loc.Rows.Add(3, "Matrix1", null, "Farbe", "Farbe", null);
            provider.Loc.Rows.Add(3, "Matrix1", "de-CH", "Farbe", "Couleur", null);
            provider.Loc.Rows.Add(2, "Matrix1", null, "Farbe", "Rot", "1");

            var report = new DataSet();
            var table = report.Tables.Add("Bericht");
            table.Columns.Add("CFResultId", typeof(Guid));
            table.Columns.Add("CFId", typeof(Guid));
            table.Columns.Add("Wert", typeof(string));
            table.Columns.Add("Name", typeof(string));
            // Bild is read-only, yet the converter still writes the PNG into it.
            table.Columns.Add("Bild", typeof(byte[])).ReadOnly = true;
            table.Rows.Add(resultId, Guid.NewGuid(), "m1", "Matrix1", null);
            // This row has no result id and must be left without an image.
            table.Rows.Add(DBNull.Value, Guid.NewGuid(), "m2", "Matrix2", null);

            var converter = new CFMatrixToImageConverter { DataProvider = provider };
            converter.Args["cfresultidcolumn"] = "CFResultId";
            converter.Args["cfidcolumn"] = "CFId";
            converter.Args["valuecolumn"] = "Wert";
            converter.Args["namecolumn"] = "Name";
            converter.Args["imagecolumn"] = "Bild";
            converter.Args["template"] = "<bodytemplate><table><tr><th data-bind=\"headers\"></th></tr>" +
                "<tr data-bind=\"rows\"><td data-bind=\"columns\"></td></tr></table></bodytemplate>";

            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-CH the caption Couleur wins over the one without a language.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-CH");
            try
            {
                converter.Process(report);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var png = (byte[])table.Rows[0]["Bild"];
            // The first four bytes are the PNG file signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { png[0], png[1], png[2], png[3] });
            Assert.True(table.Rows[1].IsNull("Bild"));
            // "1,,2" becomes "Rot, 2". Choice 1 gets its text, the empty entry is dropped, and 2
            // has no translation so it stays as stored.
            Assert.Equal("Rot, 2", provider.Data.Rows[0]["Farbe"]);
            Assert.Equal("Couleur", provider.Data.Columns["Farbe"].Caption);

            converter.Args.Remove("template");
            // Without the template argument, Process throws an exception naming the missing
            // argument.
            Assert.Equal("Could not find argument template", Assert.Throws<Exception>(() => converter.Process(report)).Message);
        }
    }
}
