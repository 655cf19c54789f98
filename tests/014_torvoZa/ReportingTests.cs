using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using Ecert.Onsite.Core.Commands.Reporting;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.UI;
using Xunit;

namespace Tests.Reporting
{
    /// <summary>
    /// The Reporting module as the Onsite program loads it from beside its exe: Main runs in its own
    /// application domain (as in the 012 start tests) and a probe prints the local inspection report
    /// once the window is idle. Needs a display: run under Xvfb.
    /// </summary>
    public class ReportingTests
    {
        private const string ProfileName = "TestReporting";

        private static string RunProgram(string probe)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string config = Path.Combine(Path.GetTempPath(), ProfileName + ".config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(dir, "Ecert.Onsite.exe.config"))
                .Replace("Name=\"Local\"", "Name=\"" + ProfileName + "\"")
                .Replace("OnStartup\" value=\"true\"", "OnStartup\" value=\"false\""));
            AppDomain domain = AppDomain.CreateDomain(ProfileName, null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = config });
            try
            {
                domain.SetData("probe", probe);
                domain.DoCallBack(Probe.Install);
                domain.ExecuteAssembly(Path.Combine(dir, "Ecert.Onsite.exe"));
                return (string)domain.GetData("answer");
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(config);
                var data = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Example Vendor", "Ecert.Onsite", "Profiles." + ProfileName));
                if (data.Exists)
                    data.Delete(true);
            }
        }

        /// <summary>
        /// Runs inside the program's domain: "print" puts a report template into the reporting
        /// service's folder, opens it through the "OpenReport" command with the order's report data
        /// (as a report datasource loader builds it) and exports the previewed report; "config"
        /// imports report files and a configuration and reads back what the service offers.
        /// </summary>
        private static class Probe
        {
            public static void Install()
            {
                Application.Idle += Idle;
            }

            private static void Idle(object sender, EventArgs e)
            {
                Application.Idle -= Idle;
                HostForm host = (HostForm)ServiceManager.Current.GetService<IRuntimeService>();
                try
                {
                    if ((string)AppDomain.CurrentDomain.GetData("probe") == "config")
                        ReadConfiguration();
                    else
                        PrintReport(host);
                }
                catch (Exception ex)
                {
                    AppDomain.CurrentDomain.SetData("answer", ex.ToString());
                }
                host.Close();
            }

            private static void ReadConfiguration()
            {
                IReportingService reporting = ServiceManager.Current.GetService<IReportingService>();
                bool before = reporting.HasReportFile();
                reporting.ImportFile(new MemoryStream(Encoding.UTF8.GetBytes(
                    "<ReportConfigurations><ReportConfiguration><Name>Inspection report</Name><Filename>InspectionReport</Filename>" +
                    "<LoaderType>L</LoaderType><FilemanagerFormKey>33</FilemanagerFormKey><Systemfileart>x</Systemfileart><Parameters>" +
                    "<Parameter Name=\"@Modus\" Type=\"System.Int32\" Value=\"2\" Visible=\"true\" /><Parameter Name=\"@Sprache\" Type=\"System.String\" />" +
                    "</Parameters></ReportConfiguration></ReportConfigurations>")), "ReportConfiguration.xml");
                bool imported = reporting.HasReportFile();
                reporting.ImportFilesFinished();
                reporting.Refresh();
                ReportConfiguration report = reporting.GetAvailableReports(false).Single();
                AppDomain.CurrentDomain.SetData("answer", string.Join(";", before, imported, reporting.HasReportFile(),
                    report.Name, report.Filename, report.FilemanagerFormKey, report.Systemfileart == null,
                    string.Join(",", report.Parameters.Select(p => p.Name + "=" + p.Value + "/" + p.Visible))));
            }

            private static void PrintReport(HostForm host)
            {
                IReportingService reporting = ServiceManager.Current.GetService<IReportingService>();
                File.WriteAllText(Path.Combine(reporting.Directory.FullName, "InspectionReport.rpt"),
                                  "<Report Title=\"Inspection report\"><Parameter Name=\"@Sprache\" /></Report>");

                DataSet data = new DataSet("DefaultReportDatasource");
                DataTable entryPage = data.Tables.Add("EntryPage");
                entryPage.Columns.Add("InspectedClient");
                entryPage.Columns.Add("InspectionNo");
                entryPage.Rows.Add("Muster AG", "K-4711");

                using (ProgressForm progress = new ProgressForm())
                {
                    var args = new OpenReportCommandArgument { ProgressForm = progress, CurrentItem = Guid.NewGuid(), CurrentItemText = "Muster AG" };
                    args.ReportStartInfo.Reportname = "InspectionReport";
                    args.ReportStartInfo.Datasource = new DataSetReportDatasource(data);
                    args.ReportStartInfo.Parameters.Add(new ReportParameter(typeof(string), "@Sprache", "DE", false));
                    ServiceManager.Current.GetService<ICommandProviderService>().Execute("OpenReport", args);
                }

                Form preview = host.MdiChildren.Single(f => f.Name == "PreviewForm");
                CrystalReportViewer viewer = preview.Controls.OfType<CrystalReportViewer>().Single();
                string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
                ((ReportDocument)viewer.ReportSource).ExportToDisk(ExportFormatType.PortableDocFormat, pdf);
                AppDomain.CurrentDomain.SetData("answer", Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(pdf)));
                File.Delete(pdf);
            }
        }

        [Fact]
        public void TheInspectionReportOpensInAPreviewAndIsExportedWithTheOrdersData()
        {
            string pdf = RunProgram("print");

            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("(Inspection report)", pdf);
            Assert.Contains("(@Sprache: DE)", pdf);
            Assert.Contains("(Muster AG | K-4711)", pdf);
        }
    
        [Fact]
        public void ImportedReportsCountOnceFinishedAndTheirConfigurationIsRead()
        {
            // No files, files without the version stamp, stamped; then the configuration: a
            // non-integer Systemfileart is dropped, a missing Visible reads as false.
            Assert.Equal("False;False;True;Inspection report;InspectionReport;33;True;@Modus=2/True,@Sprache=/False",
                         RunProgram("config"));
        }
    }
}
