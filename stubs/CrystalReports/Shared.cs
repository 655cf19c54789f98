// Stand-in for Crystal Reports' CrystalDecisions.Shared: the enums, export options and parameter
// values 014 Reporting uses.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        PortableDocFormat
    }

    public enum ExportDestinationType
    {
        DiskFile
    }

    public enum EventLogLevel
    {
        Off
    }

    public enum OpenReportMethod
    {
        OpenReportByDefault,
        OpenReportByTempCopy
    }

    public class ExportOptions
    {
        public ExportFormatType ExportFormatType { get; set; }

        public ExportDestinationType ExportDestinationType { get; set; }
    }

    public class ParameterDiscreteValue
    {
        public object Value { get; set; }
    }

    /// <summary>
    /// Values of one parameter; two discrete values are the same when their values are equal.
    /// </summary>
    public class ParameterValues : List<ParameterDiscreteValue>
    {
        public new bool Contains(ParameterDiscreteValue value)
        {
            return Exists(v => Equals(v.Value, value.Value));
        }
    }

    /// <summary>
    /// The parameter fields of a report, as handed to the viewer.
    /// </summary>
    public class ParameterFields : ReadOnlyCollection<ParameterFieldDefinition>
    {
        public ParameterFields(IList<ParameterFieldDefinition> fields) : base(fields)
        {
        }
    }
}
