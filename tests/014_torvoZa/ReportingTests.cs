/*
 * Drives the Onsite program end to end through OnsiteProgramDomain: each test starts Main in a
 * fresh domain under ProfileName and passes a probe word that Probe reads back with GetData.
 * Probe.Install runs first in that domain and hooks Application.Idle, so the probe code runs once
 * the program's window is idle and then closes the host. Either the probe's result or the text of
 * its exception comes back as the domain's "answer" string. For "print" that string is the
 * exported PDF, and for "config" it is a semicolon-joined list of values read from the reporting
 * service.
 */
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
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.Modules.InspectionOrder.ReportDatasources;
using Ecert.Onsite.UI;
using ValnoVio.Shared;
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
        /// <summary>
        /// Names the temporary config copy and the "Profiles." data folder that OnsiteProgramDomain
        /// deletes after each run.
        /// </summary>
        private const string ProfileName = "TestReporting";

        private static string RunProgram(string probe)
        {
            return OnsiteProgramDomain.Run(ProfileName, probe, Probe.Install);
        }

        /// <summary>
        /// Runs inside the program's domain: "print" puts a report template into the reporting
        /// service's folder, opens it through the "OpenReport" command with the report data 013's
        /// report datasource loader builds from an order, and exports the previewed report; "config"
        /// imports report files and a configuration and reads back what the service offers.
        /// </summary>
        private static class Probe
        {
            /// <summary>
            /// Called through DoCallBack before ExecuteAssembly, so the handler is in place before
            /// Main runs.
            /// </summary>
            public static void Install()
            {
                Application.Idle += Idle;
            }

            private static void Idle(object sender, EventArgs e)
            {
                // Unhooked first because Idle fires each time the message queue empties; left
                // hooked, the probe would run again, for example while the preview is open.
                Application.Idle -= Idle;
                // The program registers its HostForm as the runtime service; the probe needs it to
                // find the preview and to close the window.
                HostForm host = (HostForm)ServiceManager.Current.GetService<IRuntimeService>();
                try
                {
                    // Any probe word other than "config" prints, so "print" takes the else branch.
                    if ((string)AppDomain.CurrentDomain.GetData("probe") == "config")
                        ReadConfiguration();
                    else
                        PrintReport(host);
                }
                catch (Exception ex)
                {
                    // A failure becomes the answer as full exception text, so the failing
                    // assertion in the test shows where the probe broke.
                    AppDomain.CurrentDomain.SetData("answer", ex.ToString());
                }
                // Closed after either path, success or failure, so the program's window does not
                // stay open.
                host.Close();
            }

            private static void ReadConfiguration()
            {
                IReportingService reporting = ServiceManager.Current.GetService<IReportingService>();
                // In the fresh profile there is no report file yet, so the first value is expected
                // to be False.
                bool before = reporting.HasReportFile();
                // Imports one configuration with FilemanagerFormKey 33, a non-integer
                // Systemfileart and two parameters, where @Sprache has neither Value nor Visible.
                reporting.ImportFile(new MemoryStream(Encoding.UTF8.GetBytes(
                    "<ReportConfigurations><ReportConfiguration><Name>Inspection report</Name><Filename>InspectionReport</Filename>" +
                    "<LoaderType>L</LoaderType><FilemanagerFormKey>33</FilemanagerFormKey><Systemfileart>x</Systemfileart><Parameters>" +
                    "<Parameter Name=\"@Modus\" Type=\"System.Int32\" Value=\"2\" Visible=\"true\" /><Parameter Name=\"@Sprache\" Type=\"System.String\" />" +
                    "</Parameters></ReportConfiguration></ReportConfigurations>")), "ReportConfiguration.xml");
                bool imported = reporting.HasReportFile();
                // Must come between the import and the third HasReportFile check, which the test
                // expects to be True.
                reporting.ImportFilesFinished();
                // Refresh makes the imported configuration part of what the service offers; Single
                // throws unless exactly one report is listed.
                reporting.Refresh();
                ReportConfiguration report = reporting.GetAvailableReports(false).Single();
                // Each parameter is written as Name=Value/Visible and joined with ",", so @Sprache
                // with no value reads "@Sprache=/False".
                AppDomain.CurrentDomain.SetData("answer", string.Join(";", before, imported, reporting.HasReportFile(),
                    report.Name, report.Filename, report.FilemanagerFormKey, report.Systemfileart == null,
                    string.Join(",", report.Parameters.Select(p => p.Name + "=" + p.Value + "/" + p.Visible))));
            }

            /// <summary>
            /// Adds a table to ds whose columns come in pairs of name and Type; an odd-length list
            /// throws when it reads the missing type at columns[i + 1].
            /// </summary>
            private static DataTable Table(DataSet ds, string name, params object[] columns)
            {
                DataTable table = ds.Tables.Add(name);
                for (int i = 0; i < columns.Length; i += 2)
                    table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
                return table;
            }

            /// <summary>
            /// An order file with its header and entrance data and the (empty) tables the report
            /// data is read from.
            /// </summary>
            private static InspectionOrder LoadOrder(string file)
            {
                var storage = new InspectionDataSetStorage();
                DataSet ds = storage.Data;
                // HeaderData and Einstiegsseite get one row each; the Einstiegsseite row supplies
                // "Hof Muster" and "K-4711", which the print test looks for in the PDF.
                Table(ds, "HeaderData", "PK_KonZertSammelauftrag", typeof(Guid), "Version", typeof(int), "PK_Person", typeof(Guid), "HasLocalChanges", typeof(bool))
                    .Rows.Add(Guid.NewGuid(), 3, Guid.NewGuid(), false);
                Table(ds, "Einstiegsseite", "FK_Kunde", typeof(Guid), "KontrolliertePerson", typeof(string), "InspectionNumber", typeof(string))
                    .Rows.Add(Guid.NewGuid(), "Hof Muster", "K-4711");
                Table(ds, "Kontrolle", "PK_Kontrolle", typeof(Guid), "Bezeichnung", typeof(string));
                Table(ds, "KontrolleCheckListe", "PK_KontrolleCheckListe", typeof(Guid));
                Table(ds, "KontrolleCheckListeLeitfaden", "PK_KontrolleCheckListeLeitfaden", typeof(Guid));
                Table(ds, "STMemoSubject", "PK_ST", typeof(int), "FK_STParent", typeof(int));
                Table(ds, "Notizen", "PK_Notizen", typeof(Guid), "FK_Person", typeof(Guid), "Betreff", typeof(string));
                Table(ds, "KontrolleCheckListeZuAbweichungMassnahme", "FK_KontrolleCheckliste", typeof(Guid), "ID_CheckListeZuAbweichungZuMassnahme", typeof(Guid));
                Table(ds, "SanktionUndFristenManagement", "PK_SanktionUndFristenManagement", typeof(Guid), "FK_ID", typeof(Guid));
                Table(ds, "KontrollbegleitungZuEinstiegsseite", "BegleitungName", typeof(string));
                Table(ds, "AuditbegleitungZuEinstiegsseite", "BegleitungName", typeof(string));

                // Saved and then read into a second storage, so the order is loaded from the file
                // as the program would load it, not from the in-memory DataSet.
                using (var stream = File.Create(file))
                    storage.Save(stream);
                var read = new InspectionDataSetStorage();
                using (var stream = File.OpenRead(file))
                    read.Read(stream);
                // The file must still exist at this point; PrintReport deletes it only after the
                // loader has run.
                return new InspectionOrder(file, read);
            }

            private static void PrintReport(HostForm host)
            {
                IReportingService reporting = ServiceManager.Current.GetService<IReportingService>();
                // The template goes into the service's own folder, under the name that matches the
                // Reportname set below.
                File.WriteAllText(Path.Combine(reporting.Directory.FullName, "InspectionReport.rpt"),
                                  "<Report Title=\"Inspection report\"><Parameter Name=\"@Sprache\" /></Report>");

                // The report data as PrintInspectionReportCommand builds it: the order's report
                // datasource loader over the order file.
                string orderFile = Path.GetTempFileName();
                DataSet data = ((DataSetReportDatasource)new DefaultReportDatasourceLoader().Load(LoadOrder(orderFile))).Data;
                // The order file is needed only while loading, because the DataSet now holds the
                // data.
                File.Delete(orderFile);

                // The progress form is disposed as soon as the command returns, but the preview
                // that OpenReport opened stays as an MDI child of the host.
                using (ProgressForm progress = new ProgressForm())
                {
                    // CurrentItemText repeats the name in the order data; CurrentItem is just a
                    // fresh Guid.
                    var args = new OpenReportCommandArgument { ProgressForm = progress, CurrentItem = Guid.NewGuid(), CurrentItemText = "Hof Muster" };
                    args.ReportStartInfo.Reportname = "InspectionReport";
                    args.ReportStartInfo.Datasource = new DataSetReportDatasource(data);
                    // The test expects this DE value to appear as "(@Sprache: DE)" in the exported
                    // PDF.
                    args.ReportStartInfo.Parameters.Add(new ReportParameter(typeof(string), "@Sprache", "DE", false));
                    ServiceManager.Current.GetService<ICommandProviderService>().Execute("OpenReport", args);
                }

                // Single throws unless OpenReport left exactly one MDI child named PreviewForm, so
                // a missing preview comes back as exception text.
                Form preview = host.MdiChildren.Single(f => f.Name == "PreviewForm");
                CrystalReportViewer viewer = preview.Controls.OfType<CrystalReportViewer>().Single();
                string pdf = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
                ((ReportDocument)viewer.ReportSource).ExportToDisk(ExportFormatType.PortableDocFormat, pdf);
                // ISO-8859-1 maps each byte to one char, so the binary PDF passes through as a
                // string whose literal text can be searched with Contains.
                AppDomain.CurrentDomain.SetData("answer", Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(pdf)));
                File.Delete(pdf);
            }
        }

        [Fact]
        public void TheInspectionReportOpensInAPreviewAndIsExportedWithTheOrdersData()
        {
            string pdf = RunProgram("print");

            // Every PDF starts with %PDF-; the parenthesised strings below are PDF text literals.
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains("(Inspection report)", pdf);
            Assert.Contains("(@Sprache: DE)", pdf);
            Assert.Contains("([EntryPage])", pdf);
            // Hof Muster and K-4711 come only from the Einstiegsseite row built in LoadOrder,
            // which shows that the order's data reached the report.
            Assert.Contains(" | Hof Muster | ", pdf);
            Assert.Contains(" | K-4711 | ", pdf);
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
