// Stand-in for Crystal Reports' CrystalDecisions.CrystalReports.Engine: a report document that loads a
// template, takes a DataSet and parameter values, and renders them as lines of text (shown by the viewer,
// exported as a plain PDF). It reads templates written for this stand-in (XML: <Report Title="…"> with
// <Parameter Name="…" Linked="true|false"/> and <Subreport Name="…"/>); any other file (a real .rpt)
// loads as a report with no parameters and no subreports.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ParameterFieldDefinition
    {
        private ParameterValues m_values = new ParameterValues();
        private readonly bool m_linked;

        internal ParameterFieldDefinition(string name, bool linked)
        {
            Name = name;
            m_linked = linked;
        }

        public string Name { get; private set; }

        public string ParameterFieldName
        {
            get { return Name; }
        }

        public bool IsLinked()
        {
            return m_linked;
        }

        /// <summary>
        /// A copy of the applied values; changes count once handed to ApplyCurrentValues.
        /// </summary>
        public ParameterValues CurrentValues
        {
            get
            {
                ParameterValues copy = new ParameterValues();
                copy.AddRange(m_values);
                return copy;
            }
        }

        public void ApplyCurrentValues(ParameterValues values)
        {
            m_values = new ParameterValues();
            m_values.AddRange(values);
        }
    }

    public class ParameterFieldDefinitions : List<ParameterFieldDefinition>
    {
    }

    public class DataDefinition
    {
        internal DataDefinition()
        {
            ParameterFields = new ParameterFieldDefinitions();
        }

        public ParameterFieldDefinitions ParameterFields { get; private set; }
    }

    public class Subreports : List<ReportDocument>
    {
    }

    public class ReportDocument : Component
    {
        private DataSet m_data;
        private string m_title;

        public ReportDocument()
        {
            ExportOptions = new ExportOptions();
            DataDefinition = new DataDefinition();
            Subreports = new Subreports();
        }

        public static void EnableEventLog(EventLogLevel level)
        {
        }

        public string Name { get; private set; }

        public string FilePath { get; private set; }

        public ExportOptions ExportOptions { get; private set; }

        public DataDefinition DataDefinition { get; private set; }

        public Subreports Subreports { get; private set; }

        public ParameterFields ParameterFields
        {
            get { return new ParameterFields(DataDefinition.ParameterFields); }
        }

        public void Load(string filename)
        {
            Load(filename, OpenReportMethod.OpenReportByDefault);
        }

        /// <summary>
        /// Reads the template; the stand-in reads the file itself either way, it never changes it.
        /// </summary>
        public void Load(string filename, OpenReportMethod openMethod)
        {
            // A missing file gives FileNotFoundException here. The Crystal Reports engine reports
            // a failed load with its own LoadSaveReportException.
            if (!File.Exists(filename))
                throw new FileNotFoundException("Report file not found.", filename);

            Close();
            FilePath = filename;
            Name = Path.GetFileNameWithoutExtension(filename);
            m_title = Name;

            XmlDocument template = new XmlDocument();
            try
            {
                template.Load(filename);
            }
            catch (XmlException)
            {
                return;
            }
            if (template.DocumentElement == null || template.DocumentElement.Name != "Report")
                return;

            ReadTemplate(template.DocumentElement);
        }

        private void ReadTemplate(XmlElement report)
        {
            if (report.HasAttribute("Title"))
                m_title = report.GetAttribute("Title");

            foreach (XmlElement parameter in report.SelectNodes("Parameter"))
                DataDefinition.ParameterFields.Add(new ParameterFieldDefinition(parameter.GetAttribute("Name"),
                                                                                parameter.GetAttribute("Linked") == "true"));

            foreach (XmlElement subreport in report.SelectNodes("Subreport"))
            {
                ReportDocument sub = new ReportDocument { Name = subreport.GetAttribute("Name"), FilePath = FilePath };
                sub.ReadTemplate(subreport);
                sub.m_title = sub.Name;
                Subreports.Add(sub);
            }
        }

        public void SetDataSource(DataSet dataSet)
        {
            m_data = dataSet;
        }

        public ReportDocument OpenSubreport(string subreportName)
        {
            ReportDocument sub = Subreports.FirstOrDefault(s => s.Name == subreportName);
            if (sub == null)
                throw new ArgumentException("Subreport " + subreportName + " not found.", "subreportName");
            return sub;
        }

        /// <summary>
        /// The report as lines: title, parameter values, then every table of the data source with
        /// its column names and rows.
        /// </summary>
        internal IList<string> Render()
        {
            if (FilePath == null)
                throw new InvalidOperationException("No report loaded.");

            List<string> lines = new List<string> { m_title };
            foreach (ParameterFieldDefinition parameter in DataDefinition.ParameterFields)
                lines.Add(parameter.Name + ": " + string.Join(", ", parameter.CurrentValues.Select(v => Convert.ToString(v.Value))));

            if (m_data != null)
            {
                foreach (DataTable table in m_data.Tables)
                {
                    lines.Add(string.Empty);
                    lines.Add("[" + table.TableName + "]");
                    lines.Add(string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted)
                            lines.Add(string.Join(" | ", row.ItemArray.Select(v => Convert.ToString(v))));
                    }
                }
            }
            return lines;
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            // The Crystal Reports engine also exports to formats such as Word, Excel and RTF
            // through this call. Here, every format but PDF throws.
            if (formatType != ExportFormatType.PortableDocFormat)
                throw new NotSupportedException("The stand-in exports PDF only.");

            File.WriteAllBytes(fileName, PdfWriter.Write(Render()));
        }

        public void Close()
        {
            m_data = null;
            FilePath = null;
            DataDefinition = new DataDefinition();
            Subreports = new Subreports();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
