using System.Data;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;

namespace Midetec.eCLib.UploadExcel
{
    /// <summary>
    /// Helpers of the file uploads: the kind of a CSV file and configuration XML read into a DataSet.
    /// </summary>
    public static class UploadExcel
    {
        /// <summary>
        /// Reads the first line and takes the delimiter it holds most often (semicolon, comma or
        /// tab; semicolon when none is found). The reader is left where it stopped.
        /// </summary>
        public static CsvType DetectCsvType(StreamReader reader)
        {
            string line = reader.ReadLine() ?? string.Empty;
            int semicolons = line.Count(c => c == ';'), commas = line.Count(c => c == ','), tabs = line.Count(c => c == '\t');
            if (tabs > semicolons && tabs > commas) return CsvType.TabDelimited;
            if (commas > semicolons) return CsvType.CommaDelimited;
            return CsvType.SemicolonDelimited;
        }

        /// <summary>
        /// Reads XML text into a DataSet (one table per repeated element, schema inferred).
        /// </summary>
        public static DataSet XmlZuDataSet(string xml)
        {
            var ds = new DataSet();
            using (var reader = new StringReader(xml ?? string.Empty))
                ds.ReadXml(reader, XmlReadMode.InferSchema);
            return ds;
        }
    }
}
