using System;
using System.IO;
using Midetec.eCLib.FinanceImport;
using Xunit;

namespace Tests.ECLibSub
{
    public class SubExportTests
    {
        static string TempFile(string ext) => Path.Combine(Path.GetTempPath(), "eclib-" + Guid.NewGuid().ToString("N") + "." + ext);

        [Fact]
        public void Finance_import_stops_at_the_spreadsheet_licence()
        {
            string path = TempFile("csv");
            File.WriteAllText(path, "Konto;Betrag\n0042;10\n");
            Assert.Throws<InvalidOperationException>(() => new FinanceCsvImport().Load(path));
            Assert.Throws<InvalidOperationException>(() => new FinanceExcelImport().Load(path));
        }
    }
}
