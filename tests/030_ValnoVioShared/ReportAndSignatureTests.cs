/*
 * Tests HtmlTemplateBuilder, which fills a body template from a DataTable. Data-bind markers
 * repeat header cells, rows and columns; settings supply value maps, formats and hidden columns;
 * and the args give the row filter and the culture. Also tests Signature, which reduces a
 * signature to its body content and places it relative to a memo's text.
 */
using System;
using System.Data;
using System.Globalization;
using ValnoVio.Shared.Correspondence;
using ValnoVio.Shared.Reports;
using Xunit;

namespace Tests.SharedTests
{
    public class ReportAndSignatureTests
    {
        [Fact]
        public void HtmlFragmentIsBuiltFromATableWithMapsAndHiddenColumns()
        {
            // Map ok turns True into ja and anything else into nein. The Erfuellt column uses this
            // map, and the Intern header template hides that column.
            const string definition =
                "<settings>" +
                "<map name=\"ok\"><val src=\"True\">ja</val><val default=\"true\">nein</val></map>" +
                "<template column=\"Erfuellt\" type=\"System.Boolean\" map=\"ok\">{{value}}</template>" +
                "<headertemplate column=\"Intern\" visible=\"false\"></headertemplate>" +
                "</settings>" +
                "<bodytemplate><table><tr><th data-bind=\"headers\"></th></tr>" +
                "<tr data-bind=\"rows\"><td data-bind=\"columns\"></td></tr></table></bodytemplate>";
            var table = new DataTable();
            // The header shows the caption, not the column name.
            table.Columns.Add("Punkt", typeof(string)).Caption = "Prüfpunkt";
            table.Columns.Add("Erfuellt", typeof(bool));
            table.Columns.Add("Intern", typeof(string));
            table.Rows.Add("Hygiene <A>", true, "x");
            table.Rows.Add("Lager", false, "y");

            // The row filter removes the Lager row before rendering.
            string html = new HtmlTemplateBuilder(definition).Build(new HtmlTemplateBuilderArgs
            {
                Table = table,
                RowFilter = "Punkt <> 'Lager'",
                Culture = CultureInfo.InvariantCulture
            });

            Assert.Contains("<th><span>Prüfpunkt</span></th>", html);
            // Cell text is HTML-encoded, while the mapped value ja is written without a span
            // wrapper.
            Assert.Contains("<td><span>Hygiene &lt;A&gt;</span></td><td>ja</td>", html);
            Assert.DoesNotContain("Lager", html);
            Assert.DoesNotContain("Intern", html);
            // The data-bind attributes are stripped from the output.
            Assert.DoesNotContain("data-bind", html);
        }

        [Fact]
        public void SignatureIsPlacedAboveTheOriginalMessage()
        {
            var signature = new Signature();
            // AddStandardSignature keeps only the inner content of the body.
            string clean = signature.AddStandardSignature("<html><body><b>M. Muster</b></body></html>");
            Assert.Equal("<b>M. Muster</b>", clean);

            // The memo text goes into a pre element after an original message marker, with the
            // signature above both.
            string memo = signature.UpdateSignature("Guten Tag", clean);

            int sig = memo.IndexOf("<b>M. Muster</b>");
            int original = memo.IndexOf("original message");
            int text = memo.IndexOf("<pre style=\"font-family:'Times New Roman',serif; font-size:12pt;\">Guten Tag</pre>");
            Assert.True(sig >= 0 && sig < original && original < text, memo);
        }

        [Fact]
        public void DefinitionWithoutBodyAndValueWithoutMapEntryAreRefused()
        {
            // A definition without a bodytemplate fails already in the constructor.
            Assert.Equal("No body template defined!", Assert.Throws<Exception>(() => new HtmlTemplateBuilder("<settings></settings>")).Message);

            var table = new DataTable();
            table.Columns.Add("Status", typeof(string));
            table.Rows.Add("offen");
            // The map has no default entry, so the value offen matches nothing.
            var builder = new HtmlTemplateBuilder("<settings><map name=\"s\"><val src=\"zu\">geschlossen</val></map>" +
                "<template column=\"Status\" map=\"s\"></template></settings><bodytemplate><p data-bind=\"rows\"><b data-bind=\"columns\"></b></p></bodytemplate>");
            var error = Assert.Throws<Exception>(() => builder.Build(new HtmlTemplateBuilderArgs { Table = table, Culture = CultureInfo.InvariantCulture }));
            // Build throws, naming the unmapped value.
            Assert.Equal("no map found for value offen", error.Message);
        }

        [Fact]
        public void NumberFormatUsesTheCultureOfTheArgs()
        {
            var table = new DataTable();
            table.Columns.Add("Menge", typeof(decimal));
            table.Rows.Add(1234.5m);
            string html = new HtmlTemplateBuilder("<settings><template column=\"Menge\" format=\"N2\">{{value}}</template></settings>" +
                "<bodytemplate><p data-bind=\"rows\"><b data-bind=\"columns\"></b></p></bodytemplate>")
                .Build(new HtmlTemplateBuilderArgs { Table = table, Culture = new CultureInfo("de-DE") });
            Assert.Contains("1.234,50", html);
        }

        [Fact]
        public void SignatureFollowsAMemoThatIsAnHtmlDocument()
        {
            // For a memo that is a full HTML document, the signature is placed after the memo
            // text.
            string memo = new Signature().UpdateSignatureWithoutOriginalMessage("<html><body><p>Guten Tag</p></body></html>", "<b>M. Muster</b>");
            int text = memo.IndexOf("Guten Tag"), sig = memo.IndexOf("<b>M. Muster</b>");
            Assert.True(text >= 0 && text < sig, memo);
        }
    }
}
