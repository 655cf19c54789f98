/*
 * Manages the local Reports folder under the application data directory and opens reports from it
 * or from the server. The constructor creates the folder and calls Refresh, which parses
 * ReportConfiguration.xml into the cached list that GetAvailableReports returns for offline use.
 * For online use, GetAvailableReports and OpenReport ask the InspectionOrderLoader behind
 * IRuntimeService for report lists and report files. Import methods copy report files into the
 * folder, and ImportFilesFinished stamps them with the application version, which HasReportFile
 * compares later. A local report runs through BeginOpenReport, either directly or on a worker
 * thread. BeginOpenReport creates the document, loads it, sets the data source and parameters,
 * then marshals to the UI thread for ShowReport; failures travel back in an OpenReportState rather
 * than as exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ecert.Onsite.Core.Services.Reporting;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Ecert.Onsite.Core.Host;
using System.Windows.Forms;
using Ecert.Onsite.Core.Commands.Reporting;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core;
using Ecert.Onsite.UI;
using System.Xml;
using Ecert.Onsite.Core.Data;
using Midetec.Core.IO;
using Ecert.Onsite.Core.InspectionOrderService;
using Ecert.Onsite.Modules.Reporting;
using ReportParameter = Ecert.Onsite.Core.Services.Reporting.ReportParameter;

namespace Ecert.Onsite.Modules.Reporting.ServiceImpl
{
    /// <summary>
    /// Represents the standard <see cref="IReportingService"/> implementation.
    /// </summary>
    public class ReportingService : IReportingService
    {
        /// <summary>
        /// The version file sits in the report folder beside the reports; its first line holds the
        /// application version that the reports were imported for.
        /// </summary>
        private string m_VersionFileName = "ReportVersion.txt";

        /// <summary>
        /// Set once from IRuntimeService.ApplicationVersion; written by ImportFilesFinished and
        /// compared by HasReportFile.
        /// </summary>
        private string version;
        private DirectoryInfo m_directory;
        private IModuleHost m_host;
        /// <summary>
        /// Starts true and is changed only by PreInitializeCrystalReports; OpenReport refuses local
        /// reports while it is false.
        /// </summary>
        private bool m_crystalAvailable = true;

        /// <summary>
        /// List of report configurations
        /// </summary>
        private List<ReportConfiguration> m_reportConfigurations = new List<ReportConfiguration>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportingService"/> class.
        /// </summary>
        /// <param name="host">The host.</param>
		public ReportingService(IModuleHost host)
		{
            m_host = host;
            // An IRuntimeService must already be registered, otherwise the next line throws
            // NullReferenceException.
            IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

            version = runtimeService.ApplicationVersion.ToString();
            m_directory = new DirectoryInfo(Path.Combine(runtimeService.ApplicationDataDirectory.FullName, "Reports"));
            if (!m_directory.Exists)
                m_directory.Create();
            
            // Loads the cached configuration right away; if ReportConfiguration.xml does not exist
            // yet, the list simply stays empty.
            Refresh();
        }

        /// <summary>
        /// Gets the directory.
        /// </summary>
        /// <value>The directory.</value>
        public DirectoryInfo Directory
        {
            get { return m_directory; }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Removes every file, including the version file, so HasReportFile returns false
            // afterwards. The cached configuration list is left untouched until the next Refresh.
            foreach (FileInfo file in m_directory.GetFiles())
                file.Delete();

            foreach (DirectoryInfo dir in m_directory.GetDirectories())
                dir.Delete(true);
        }

        /// <summary>
        /// Gets the available reports and filter the collection by the specified category.
        /// </summary>
        /// <param name="onlinePrint">Indicates whether only reports with onlineprint should be included.</param>
        /// <param name="FK_KZA">The primary key FK_KZA.</param>
        public ReportConfiguration[] GetAvailableReports(bool onlinePrint, Guid? FK_KZA)
        {
            // The online branch needs FK_KZA to have a value, or .Value throws
            // InvalidOperationException. It also needs the runtime loader to be an
            // InspectionOrderLoader. The user key and the UI culture name come from the current
            // login and localization service.
            if (onlinePrint == true)
            {
                IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();
                ILocalizationService localizationService = ServiceManager.Current.GetService<ILocalizationService>();
                DataSet ds = ((InspectionOrderLoader)runtimeService.Loader).GetOnlineReports(FK_KZA.Value, ((InspectionOrderLoader)runtimeService.Loader).LoginResult.FK_User, localizationService.CurrentCultureUI.Name);

                List<ReportConfiguration> list = new List<ReportConfiguration>();

                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    ReportConfiguration rpt = new ReportConfiguration();
                    // These casts need the columns to hold boxed int values; a DBNull or another
                    // numeric type throws InvalidCastException.
                    rpt.Systemfileart = (int)row["Systemfileart"];
                    rpt.FilemanagerFormKey = (int)row["FK_FilemanagerForm"];

                    rpt.Filename = row["DocumentName"].ToString();
                    rpt.Name = row["DocumentBezeichnung"].ToString();
                    rpt.PK_Document = (Guid)row["PK_Document"];
                    rpt.Subject = row["Betreff"].ToString();
                    rpt.LoaderType = null;
                    // Every online report gets the same three parameters with placeholder values
                    // (DBNull, empty string, 0); the caller is left to fill them in before
                    // opening.
                    rpt.Parameters.Add(new ReportParameter(typeof(Guid), "@PK_KonZertAuftrag", DBNull.Value, false));
                    rpt.Parameters.Add(new ReportParameter(typeof(string), "@Sprache", "", false));
                    rpt.Parameters.Add(new ReportParameter(typeof(int), "@Modus", 0, false));
                    list.Add(rpt);

                }
                // A new list is built on each call, so online results are never cached and always
                // reflect the server's current answer.
                return list.ToArray();
            }
            else
                return m_reportConfigurations.ToArray();
        }

        /// <summary>
        /// Creates an empty report configuration file
        /// </summary>
        public void CreateEmptyConfig()
        {
            XmlDocument doc = new XmlDocument();
            // Produces a document with only an empty ReportConfigurations root, which Refresh
            // reads as zero configurations.
            doc.AppendChild(doc.CreateElement("ReportConfigurations"));

            string config = Path.Combine(m_directory.FullName, "ReportConfiguration.xml");
            // An existing configuration file is never overwritten.
            if (!File.Exists(config))
                doc.Save(config);
        }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // The list is cleared first, so an exception part way through leaves only the
            // configurations read before it.
            m_reportConfigurations.Clear();

            string config = Path.Combine(m_directory.FullName, "ReportConfiguration.xml");
            if (!File.Exists(config))
                return;

            XmlDocument doc = new XmlDocument();
            doc.Load(config);

            foreach (XmlNode reportConfigurationNode in doc.SelectNodes("//ReportConfiguration"))
            {
                // Name, Filename and LoaderType are required child elements: if one is missing,
                // SelectSingleNode returns null and InnerText throws NullReferenceException.
                string defaultName = reportConfigurationNode.SelectSingleNode("Name").InnerText;
                string defaultFilename = reportConfigurationNode.SelectSingleNode("Filename").InnerText;
                string loader = reportConfigurationNode.SelectSingleNode("LoaderType").InnerText;
                int? filemanagerFormKey = null;
                int? systemfileart = null;

                int intValue;
                bool result = false;

                // FilemanagerFormKey and Systemfileart are optional. Text that parses as an int is
                // kept, for example "12" becomes 12. Missing or unparsable text, such as "abc",
                // leaves the value null.
                if (reportConfigurationNode.SelectSingleNode("FilemanagerFormKey") != null)
                {
                    result = (int.TryParse(reportConfigurationNode.SelectSingleNode("FilemanagerFormKey").InnerText, out intValue));
                    if (result == true)
                    {
                        filemanagerFormKey = intValue;
                    }
                }
                if (reportConfigurationNode.SelectSingleNode("Systemfileart") != null)
                {
                    result = (int.TryParse(reportConfigurationNode.SelectSingleNode("Systemfileart").InnerText, out intValue));
                    if (result == true)
                    {
                        systemfileart = intValue;
                    }
                }
                

                ReportConfiguration configuration = new ReportConfiguration()
                {
                    Filename = defaultFilename,
                    Name = defaultName,
                    LoaderType = loader,
                    FilemanagerFormKey = filemanagerFormKey,
                    Systemfileart = systemfileart

                };

                foreach (XmlNode node in reportConfigurationNode.SelectNodes("Parameters/Parameter"))
                {
                    try
                    {
                        string name = node.Attributes["Name"].Value;
                        string displayName = ((XmlElement)node).GetAttribute("DisplayName");
                        string value = ((XmlElement)node).GetAttribute("Value");

                        // Type.GetType needs a name it can resolve, such as "System.Int32". An
                        // unknown name yields null, and ChangeType then throws; that exception is
                        // rewrapped below.
                        Type type = Type.GetType(node.Attributes["Type"].Value);
                        
                        bool visible = true;
                        bool.TryParse(((XmlElement)node).GetAttribute("Visible"), out visible);

                        ReportParameter parameter = new ReportParameter()
                        {
                            Name = name,
                            DisplayName = displayName,
                            Type = type,
                            Visible = visible
                        };

                        // An empty or absent Value attribute leaves the parameter without a
                        // default. Otherwise the text is converted to the declared type with the
                        // current culture, so "3" with System.Int32 gives the int 3.
                        if (value != null && value != "")
                            parameter.Value = Convert.ChangeType(value, type);

                        configuration.Parameters.Add(parameter);
                    }
                    catch (Exception ex)
                    {
                        // Any failure on a single parameter aborts the whole Refresh, with the
                        // original error kept as the inner exception.
                        throw new Exception("Error loading report parameter!", ex);
                    }
                }

                m_reportConfigurations.Add(configuration);
            }
        }

        /// <summary>
        /// Prepares the Crystal Reports components.
        /// This must be done in order to use the reporting system!
        /// </summary>
        private void PreInitializeCrystalReports(object o)
        {
            try
            {
                // Constructing a document is enough to find out whether the Crystal Reports
                // runtime and its dependencies can be loaded; the object itself is discarded.
                new ReportDocumentEx();
                m_crystalAvailable = true;
            }
            catch
            {
                m_crystalAvailable = false;
            }
        }

        /// <summary>
        /// Determines whether the application has any report files.
        /// </summary>
        public bool HasReportFile()
        {
            FileInfo[] list = m_directory.GetFiles("*.*");
            if (list.Length > 0)
                list = m_directory.GetFiles(m_VersionFileName);
            else
                return false;

            if (list.Length == 0)
                return false;

            using (FileStream stream = list[0].OpenRead())
            {
                using (StreamReader reader = new StreamReader(stream))
                {
                    string line = reader.ReadLine();
                    if (!version.Equals(line, StringComparison.CurrentCultureIgnoreCase))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Imports the file.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="name">The name.</param>
        public void ImportFile(Stream stream, string name)
        {
            // FileMode.Create replaces any existing file of the same name.
            using (FileStream fileStream = new TransactionalFileStream(Path.Combine(m_directory.FullName, name), FileMode.Create,
                                              FileAccess.Write))
            {
                // Read data from the source stream and write it to target stream.
                var data = new Byte[1024];
                int bytesRead;
                // The stream is copied in 1024-byte chunks until Read returns 0. A 2500-byte
                // source is written as 1024, 1024 and 452 bytes. The source stream is read to its
                // end but not closed here.
                while ((bytesRead = stream.Read(data, 0, 1024)) > 0)
                {
                    fileStream.Write(data, 0, bytesRead);
                }
            }
        }

        /// <summary>
        /// Imports the files finished.
        /// </summary>
        public void ImportFilesFinished()
        {
            // Call this after all report files are imported; it overwrites the version file with
            // the current application version so that HasReportFile accepts the folder.
            using (FileStream stream = new TransactionalFileStream(Path.Combine(m_directory.FullName, m_VersionFileName), FileMode.Create, FileAccess.Write))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine(version);
                }
            }

        }

        /// <summary>
        /// Imports a file.
        /// </summary>
        /// <param name="file">The file.</param>
        public void ImportFile(FileInfo file)
        {
            // Overwrites a report of the same name that is already in the folder.
            file.CopyTo(Path.Combine(m_directory.FullName, file.Name), true);
        }

        /// <summary>
        /// Determines whether the specified report exists.
        /// </summary>
        /// <param name="name">The report name.</param>
        public bool HasReport(string name)
        {
            // The name is given without extension: "Invoice" checks for Reports\Invoice.rpt.
            FileInfo file = new FileInfo(Path.Combine(m_directory.FullName, name + ".rpt"));
            return file.Exists;
        }

        /// <summary>
        /// Gets the full file path to the specified report.
        /// </summary>
        /// <param name="name">The name.</param>
        public FileInfo GetReport(string name)
        {
            FileInfo file = new FileInfo(Path.Combine(m_directory.FullName, name + ".rpt"));
            // Returns null instead of throwing when the file is missing; BeginOpenReport depends
            // on HasReport having been checked first.
            return !file.Exists ? null : file;
        }

        /// <summary>
        /// Opens the report.
        /// Online reports are fetched from the server, all others are loaded from the local report directory.
        /// </summary>
        /// <param name="reportArgs">The report args.</param>
        public ReportHandle OpenReport(OpenReportCommandArgument reportArgs)
        {

            ReportStartInfo info = reportArgs.ReportStartInfo;

            OpenReportState state = new OpenReportState();
            state.StartInfo = info;

            // Online reports skip the Crystal availability check, the local file lookup and the
            // progress form, and are always opened synchronously.
            if (info.IsOnline == true) //if the current report is an online report
            {
                IRuntimeService runtimeService = ServiceManager.Current.GetService<IRuntimeService>();

                PrintReportParameters inpar = new PrintReportParameters
                {
                    ReportFileName = reportArgs.ReportStartInfo.Reportname,
                    ReportId = reportArgs.ReportStartInfo.ReportId,
                    Parameters =  reportArgs.ReportStartInfo.Parameters.Select(p =>new Ecert.Onsite.Core.InspectionOrderService.ReportParameter(){ Name = p.Name, Value = p.Value}).ToArray()
                };

                DirectoryInfo tempDir = new DirectoryInfo(Path.GetTempPath());                
                // Each online report gets its own new GUID-named folder under the temp path, so
                // two reports with the same name cannot collide.
                var dirForNewReportAndData =
                    tempDir.CreateSubdirectory(Guid.NewGuid().ToString());  
                
                // The extension is always replaced by ".rpt": "Summary" and "Summary.rpt" both
                // give Summary.rpt.
                string reportFile =
                        Path.Combine(
                            dirForNewReportAndData.FullName,
                            Path.GetFileNameWithoutExtension(reportArgs.ReportStartInfo.Reportname) + ".rpt");

                PrintReportResult lResult = ((InspectionOrderLoader)runtimeService.Loader).PrintOnlineReport(inpar);

                if (lResult.Success)
                {
                    byte[] fileData = lResult.FileData;

                    File.WriteAllBytes(reportFile, fileData);

                    // Erstellung eines neuen ReportingDokumentes
                    ReportDocumentEx lDocument = new ReportDocumentEx();
                    // Unlike the local path, the report is loaded straight from the written file,
                    // not through a temp copy.
                    lDocument.Load(reportFile);

                    // now set the parameters and fill up parameterfields.
                    Hashtable parameterData = new Hashtable();
                    if (lResult.Parameters != null)
                    {
                        foreach (var parameter in lResult.Parameters)
                        {
                            // Hashtable.Add throws ArgumentException if the server returns the
                            // same parameter name twice.
                            parameterData.Add(parameter.Name, parameter.Value);
                        }
                    }

                    lDocument.SetParameters(parameterData);

                    // Anzeige in neuem Vorschaufenster
                    ShowReport(reportArgs, lDocument, info, false);

                }

                // The handle carries the file path whether or not the server call succeeded; when
                // it failed, nothing was written to that path and no window was shown.
                return new ReportHandle{ResultFile = reportFile};
                
            }
            else
            {
                //Wenn nicht Online starten
                // initialize parameters, loading of report, datsource, report window etc
                ReportDocument.EnableEventLog(EventLogLevel.Off);
                // Event logging of the Crystal engine is switched off before every local open.
                if (!m_crystalAvailable)
                    throw new Exception("Crystal reports or some of its dependencies are not installed!");

                if (!HasReport(info.Reportname))
                    throw new Exception("Report file " + info.Reportname + " was not found!");

                ReportHandle handle = new ReportHandle();
                // In async mode the work runs on a thread-pool thread through the delegate's
                // BeginInvoke, with EndOpenReport as the callback. The same state object serves as
                // both the argument and the AsyncState, so EndOpenReport can read the error.
                if (info.Async)
                {
                    OpenReportDelegate del = BeginOpenReport;
                    handle.AsyncResult = del.BeginInvoke(reportArgs, state, EndOpenReport, state);
                }
                else
                {
                    // BeginOpenReport returns null when a step fails, so in that case the error
                    // has already been reported and the caller receives null.
                    handle = BeginOpenReport(reportArgs, state);
                    if (state.Error != null)
                        Exceptions.Handle(state.Error, "Report error");
                }

                return handle;
            }
        }

        private void EndOpenReport(IAsyncResult result)
        {
            // Runs on the worker thread once BeginOpenReport finishes. If an error was recorded,
            // it is handled and the caller's AsyncCallback is not invoked.
            OpenReportState state = (OpenReportState) result.AsyncState;
            if (state.Error != null)
            {
                Exceptions.Handle(state.Error, "Report error");
                return;
            }

            if (state.StartInfo.AsyncCallback != null)
                state.StartInfo.AsyncCallback(result);
        }

        private void CloseProgressForm(object sender, EventArgs e)
        {
            // The sender must be a Form; it is closed and then disposed.
            Form frm = (Form) sender;
            frm.Close();
            frm.Dispose();
        }

        #region Helper classes
        /// <summary>
        /// Carries data between OpenReport, BeginOpenReport and EndOpenReport. A failed step stores
        /// its exception in Error instead of throwing, so the error can cross the async boundary.
        /// </summary>
        private class OpenReportState : IDisposable
        {
            public ReportStartInfo StartInfo { get; set; }
            public Exception Error { get; set; }

            #region IDisposable Members

            public void Dispose()
            {
                StartInfo = null;
            }

            #endregion
        }

        private delegate ReportHandle OpenReportDelegate(OpenReportCommandArgument reportArgs, OpenReportState state);
        #endregion

        /// <summary>
        /// Begins the open report.
        /// </summary>
        /// <param name="reportArgs">The report args.</param>
        /// <param name="state">The state that takes the error of a failed step.</param>
        private ReportHandle BeginOpenReport(OpenReportCommandArgument reportArgs, OpenReportState state)
        {
            // The report path is resolved through the registered IReportingService rather than
            // this instance.
            IReportingService reporting = ServiceManager.Current.GetService<IReportingService>();
            ReportStartInfo info = reportArgs.ReportStartInfo;

            state.StartInfo = info;

            ((ProgressForm) reportArgs.ProgressForm).OperationStep = "Creating report document...";

            ReportDocument document = null;
            try
            {
                document = new ReportDocumentEx();
            }
            catch (TypeInitializationException exception)
            {
                state.Error =
                    new Exception("Failed to create instance of report: " + exception.InnerException.Message, exception);
                return null;
            }
            catch (Exception e)
            {
                state.Error = new Exception("Failed to create report object " + state.StartInfo.Reportname, e);
                return null;
            }

            try
            {
                // OpenReportByTempCopy makes Crystal open a temporary copy, so the file in the
                // Reports folder is not held open by the viewer. If GetReport returns null, the
                // NullReferenceException is reported as a load failure.
                document.Load(reporting.GetReport(state.StartInfo.Reportname).FullName, OpenReportMethod.OpenReportByTempCopy);
            }
            catch (Exception e)
            {
                state.Error = new Exception("Failed to load report file " + state.StartInfo.Reportname, e);
                return null;
            }

            ((ProgressForm) reportArgs.ProgressForm).OperationStep = "Setting datasource...";
            try
            {
                // Only a DataSetReportDatasource supplies data; any other datasource leaves the
                // report with its own connection. Every subreport receives the same DataSet as the
                // main report.
                if (state.StartInfo.Datasource is DataSetReportDatasource)
                {
                    DataSet data = ((DataSetReportDatasource) state.StartInfo.Datasource).Data;
                    document.SetDataSource(data);

                    for (int i = 0; i < document.Subreports.Count; i++)
                        document.OpenSubreport(document.Subreports[i].Name).SetDataSource(data);
                }
            }
            catch (Exception ex)
            {
                state.Error = new Exception("Failed to set datasource: " + ex.Message, ex);
                return null;
            }

            ((ProgressForm) reportArgs.ProgressForm).OperationStep = "Filling parameters...";
            try
            {
                foreach (ParameterFieldDefinition parameter in document.DataDefinition.ParameterFields)
                {
                    ParameterDiscreteValue dv = new ParameterDiscreteValue();
                    ParameterValues values = parameter.CurrentValues;
                    // Linked parameters get their values from the main report, so only unlinked
                    // ones are matched by name against the start info.
                    if (!parameter.IsLinked())
                    {
                        ReportParameter param = state.StartInfo.Parameters.Find(check => parameter.Name == check.Name);
                        if (param != null)
                        {
                            dv.Value = param.Value;
                            try
                            {
                                // A value is added only when it is not already present. Any
                                // exception while applying it is swallowed, so a value of the
                                // wrong type leaves that parameter without a current value.
                                if (!values.Contains(dv))
                                {
                                    values.Add(dv);
                                    parameter.ApplyCurrentValues(values);
                                }
                            } catch
                            {
                            }
                        }
                    }
                }

                // In async mode this code runs on a worker thread. The preview form must be
                // created on the UI thread, so ShowReport is marshalled through the host form's
                // Invoke.
                if (((Form)m_host).InvokeRequired)
                {
                    ((Form)m_host).Invoke(new ShowReportDelegate(ShowReport), reportArgs, document, state.StartInfo, true);
                }
                else
                {
                    ShowReport(reportArgs, document, state.StartInfo, true);
                }
            }
            catch (Exception exception)
            {
                state.Error = new Exception("Failed to open report: " + exception.Message, exception);
                return null;
            }

            // A new empty handle signals success; the window has already been shown by this point.
            return new ReportHandle();
        }

        private delegate void ShowReportDelegate(OpenReportCommandArgument reportArgs, ReportDocument document,
                                                 ReportStartInfo startInfo, bool setParamFields);

        private void ShowReport(OpenReportCommandArgument reportArgs, ReportDocument document, ReportStartInfo startInfo, bool setParamFields)
        {
            PreviewForm frm = new PreviewForm(document, reportArgs);
            frm.crystalReportViewer1.Error +=
                new CrystalDecisions.Windows.Forms.ExceptionEventHandler(crystalReportViewer1_Error);

            // Local reports pass true so the viewer shows the values filled in above; online
            // reports pass false because their parameters were set through SetParameters.
            if (setParamFields)
                frm.crystalReportViewer1.ParameterFieldInfo = document.ParameterFields;

            frm.crystalReportViewer1.ReportSource = document;
            frm.ItemID = reportArgs.CurrentItem;
            frm.WindowState = FormWindowState.Maximized;
            // The preview becomes an MDI child of the host window and opens maximized; ItemID
            // links it to the item the report was opened for.
            frm.MdiParent = (Form)m_host;
            ServiceManager.Current.GetService<IRuntimeService>().ShowAsMdiChild(frm);
        }

        private void crystalReportViewer1_Error(object source, CrystalDecisions.Windows.Forms.ExceptionEventArgs e)
        {
            // Viewer errors show only a message box with the message and stack trace, and are not
            // rethrown.
            MessageBox.Show(e.Exception.Message + Environment.NewLine + e.Exception.StackTrace);
        }
    }
}
