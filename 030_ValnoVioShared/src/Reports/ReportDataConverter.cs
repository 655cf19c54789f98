/*
 * Abstract base for a named step that receives report data as a DataSet through Process, with
 * string arguments, report parameters and a data provider set beforehand.
 */
using Midetec.Core;
using System.Collections.Generic;
using System.Data;

namespace ValnoVio.Shared.Reports
{
    public abstract class ReportDataConverter
    {
        public Dictionary<string, string> Args { get; } = new Dictionary<string, string>();
        public Dictionary<string, object> ReportParameters { get; set; } = new Dictionary<string, object>();
        public abstract void Process(DataSet data);

        public string Name { get; set; }
        public IDataConverterDataProvider DataProvider { get; set; }
    }
}
