using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.DocumentBase;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.Classes;
using Ecert.Onsite.Modules.InspectionOrder.Commands;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
using Ecert.Onsite.Modules.InspectionOrder.SanctionDeadline;
using Ecert.Onsite.UI;
using Infragistics.Win.UltraWinGrid;
using Tests.InspectionOrderService;
using Microsoft.CSharp;
using ValnoVio.Shared;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    /// <summary>
    /// The inspection-order commands as the Onsite program runs them: Ecert.Onsite.exe's Main in
    /// a process of its own (as in the 012 start tests), its profile pointed at the
    /// InspectionOrderService stand-in; once the window is idle a probe runs a command through the
    /// command service and answers the dialogs (login, selection) as a user would. Under Xvfb.
    /// </summary>
    // The program creates web-service clients, so these run in the web-service test process.
    [Trait("Process", "WebServiceClient")]
    public class OrderCommandsTests
    {
        /// <summary>
        /// Runs Main in a process of its own (a small exe beside the program, so that its config
        /// file is the one the program reads again once it has made a web-service client), the
        /// profile pointed at the stand-in; the probe's answer comes back on its output.
        /// </summary>
        private static string RunProgram(OnsiteServer server, string job)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string profile = "TestOrderCommands" + Guid.NewGuid().ToString("N");
            string exe = Path.Combine(dir, profile + ".exe");
            var options = new CompilerParameters(new[] { typeof(OrderCommandsTests).Assembly.Location }, exe) { GenerateExecutable = true };
            string source = "public static class P { [System.STAThread] public static void Main(string[] a) { Tests.EcertOnsiteModulesInspectionOrder.OrderCommandsTests.ProbeMain(a); } }";
            Assert.Empty(new CSharpCodeProvider().CompileAssemblyFromSource(options, source).Errors);
            File.WriteAllText(exe + ".config", File.ReadAllText(Path.Combine(dir, "Ecert.Onsite.exe.config"))
                .Replace("Name=\"Local\"", "Name=\"" + profile + "\"")
                .Replace("OnStartup\" value=\"true\"", "OnStartup\" value=\"false\"")
                .Replace("http://127.0.0.1:5380/", server.Url.Replace("InspectionOrderService.asmx", "")));
            try
            {
                using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + job) { UseShellExecute = false, RedirectStandardOutput = true }))
                {
                    // A program stuck in a dialog, or at its end, is ended and says so.
                    var answer = process.StandardOutput.ReadToEndAsync();
                    bool ended = process.WaitForExit(120000);
                    if (!ended)
                        process.Kill();
                    return answer.Result.Trim() + (ended ? "" : " (did not end)");
                }
            }
            finally
            {
                File.Delete(exe);
                File.Delete(exe + ".config");
                var data = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Example Vendor", "Ecert.Onsite", "Profiles." + profile));
                if (data.Exists)
                    data.Delete(true);
            }
        }

        public static void ProbeMain(string[] args)
        {
            AppDomain.CurrentDomain.SetData("job", args[0]);
            Probe.Install();
            Ecert.Onsite.Program.Main();
            Console.WriteLine(AppDomain.CurrentDomain.GetData("answer"));
        }

        /// <summary>
        /// Runs inside the program.
        /// </summary>
        private static class Probe
        {
            private static readonly List<string> s_messages = new List<string>();
            private static readonly HashSet<Form> s_answered = new HashSet<Form>();
            private static string s_reportColumns;
            private static string s_documentsCaption;

            public static void Install()
            {
                Application.Idle += Idle;
            }

            private static void Idle(object sender, EventArgs e)
            {
                Application.Idle -= Idle;
                HostForm host = (HostForm)ServiceManager.Current.GetService<IRuntimeService>();
                var dialogs = new Timer { Interval = 200 };
                dialogs.Tick += delegate { AnswerDialogs(); };
                dialogs.Start();
                string answer;
                try
                {
                    RegisterCommands();
                    switch ((string)AppDomain.CurrentDomain.GetData("job"))
                    {
                        case "upload":
                            answer = Upload();
                            break;
                        case "download":
                            answer = Download(host);
                            break;
                        case "print-online":
                            answer = PrintOnline(host);
                            break;
                        case "print":
                            answer = Print(host);
                            break;
                        case "import":
                            answer = Import();
                            break;
                        case "pages":
                            answer = Pages(host);
                            break;
                        default:
                            answer = ShowDocumentManager(host);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    answer = ex.ToString();
                }
                AppDomain.CurrentDomain.SetData("answer", string.Join("|", new[] { answer }.Concat(s_messages)));
                host.Close();
            }

            /// <summary>
            /// The commands the inspection-order module registers when it attaches.
            /// </summary>
            private static void RegisterCommands()
            {
                ICommandProviderService commands = ServiceManager.Current.GetService<ICommandProviderService>();
                foreach (Command command in new Command[] { new PrintInspectionReportCommand(), new PrintOnlineInspectionReport(), new DownloadOrderCommand(), new UploadOrderCommand(), new ShowDocumentManagerCommand() })
                {
                    try
                    {
                        commands.Add(command);
                    }
                    catch (ArgumentException)
                    {
                        // registered by the module
                    }
                }
            }

            /// <summary>
            /// Logs in when the login form asks; message boxes are noted (they become part of the
            /// answer) and closed.
            /// </summary>
            private static void AnswerDialogs()
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (form is LoginForm && form.Visible)
                    {
                        form.Controls.Find("txtUsername", true)[0].Text = "inspector";
                        form.Controls.Find("txtPassword", true)[0].Text = "onsite";
                        ((Button)form.Controls.Find("btnOk", true)[0]).PerformClick();
                    }
                    else if (form is ReportSelectionForm && form.Visible)
                    {
                        // The first report offered is chosen.
                        var grid = (DataGridView)form.Controls.Find("grdReports", true)[0];
                        if (grid.Rows.Count > 0)
                        {
                            s_reportColumns = string.Join(",", grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name));
                            grid.CurrentCell = grid.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
                            ((Button)form.Controls.Find("btnOK", true)[0]).PerformClick();
                        }
                    }
                    else if ((form is SelectOrderForm || form is SelectDocumentForm) && form.Visible && !s_answered.Contains(form))
                    {
                        // The inspector "Muster Anna", then the first order (or document) listed is
                        // ticked and OK pressed; the click is posted, as it opens the next dialog.
                        var grid = (UltraGrid)form.Controls.Find(form is SelectOrderForm ? "grdInspectionOrders" : "grdDocumentsOrder", true)[0];
                        var ok = (Button)form.Controls.Find("btnOK", true)[0];
                        var inspectors = (ComboBox)form.Controls.Find("cbxInspectors", true).SingleOrDefault();
                        if (inspectors != null && inspectors.Enabled && inspectors.SelectedIndex != inspectors.FindStringExact("Muster Anna"))
                            inspectors.SelectedIndex = inspectors.FindStringExact("Muster Anna");
                        else if (grid.Rows.Count > 0 && ok.Enabled && (inspectors == null || inspectors.Enabled))
                        {
                            s_answered.Add(form);
                            if (form is SelectDocumentForm)
                                s_documentsCaption = form.Text;
                            grid.Rows[0].Cells["Selected"].Value = true;
                            form.BeginInvoke(new Action(ok.PerformClick));
                        }
                    }
                    else if (form.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        lock (s_messages)
                            s_messages.Add((text != null ? text.GetValue(form) : null) + " (" + form.Text + ")");
                        form.BeginInvoke(new Action(form.Close));
                    }
                }
            }

            private static void WaitFor(Func<bool> done)
            {
                DateTime end = DateTime.Now.AddSeconds(60);
                while (!done() && DateTime.Now < end)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
            }

            private static string ShowDocumentManager(HostForm host)
            {
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("ShowDocumentManager", null);
                Form manager = host.MdiChildren.Single(f => f.Name == "DocumentManager");

                // A transfer reports its document to the manager.
                var document = new Document { Id = Guid.NewGuid(), OrderId = Guid.NewGuid(), Name = "Stall.jpg" };
                new Ecert.Onsite.Document.StatusUpdaterProxy(DocumentManagerFormObject.CreateInstance()).AddDocument(document);
                document.Ready = true;
                DataGridView grid = (DataGridView)manager.Controls.Find("grdDocuments", true)[0];
                WaitFor(() => grid.Rows.Count == 1 && Equals(grid.Rows[0].Cells["Ready"].Value, true));
                return string.Join(";", manager.Visible, grid.Rows[0].Cells["Name"].Value, grid.Rows[0].Cells["Ready"].Value);
            }

            /// <summary>
            /// The "DownloadOrder" command as the welcome page's download button runs it: the order
            /// and its document are chosen in the selection dialogs (AnswerDialogs); the order goes
            /// into the local store, and its row into the order list, and the document into the
            /// order's folder; the order then opens from the list. With the server's localization
            /// (the start's update) the document dialog's caption names the order once, though the
            /// dialog is localized twice.
            /// </summary>
            private static string Download(HostForm host)
            {
                Guid id = OnsiteServer.Order;
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(true, false, false));
                WaitFor(() => !Application.OpenForms.OfType<ProgressForm>().Any());
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("DownloadOrder", new DownloadOrderCommandArgument());
                var list = (UltraGrid)host.MdiChildren.OfType<InspectionOrderWelcomeForm>().Single().Controls.Find("grdInspectionOrders", true)[0];
                WaitFor(() => InspectionOrderStorage.Instance.Items.Any(i => i.ID == id) && UploadDownloadCounter.DownloadCounter == 0
                    && !Application.OpenForms.OfType<ProgressForm>().Any() && list.Rows.Count == 1);
                string document = Directory.GetFiles(new Ecert.Onsite.Document.LocalPathBuilder().BuildLocalPath(id), "*Betriebsbeschreibung*").Single();
                string row = string.Join(",", new[] { "InspectionNo", "CustomerName", "Inspector" }.Select(c => list.Rows[0].Cells[c].Value));
                // Its finish page lists the inspection with its finish state.
                InspectionOrderForm form = OrderFormTests.Probe.OpenFromList(host, id);
                var finish = (C1.Win.C1FlexGrid.C1FlexGrid)Field(OrderFormTests.Probe.Page<FinishPage>(form, "Status / Journal"), "grdFinish");
                // Its navigation is what its workflow names (no custom fields), its caption ends with the customer.
                var bar = (Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar)Field(form, "NavigationBar");
                string opened = bar.Groups.Exists("CustomFields") + "," + bar.Groups["Vorbereitung"].Items[0].Key + "," + form.Text.EndsWith(" Hof Beispiel");
                return InspectionOrderStorage.Instance.Load(id).Storage.Dt_HeaderData.Rows[0]["AuftragNr"] + ";" + File.ReadAllText(document).Length + ";" + row + ";"
                    + finish.Rows[2]["Fullname"] + "," + finish.Rows[2]["KontrollorFertig"] + ";" + opened + ";" + s_documentsCaption;
            }

            /// <summary>
            /// The downloaded order opened from the list: Sanctions → New, its dialog filled in and
            /// taken, lists the entry; a note added with the notes page's dialog is listed under
            /// its default category; the list's person data and contact forms show the customer.
            /// </summary>
            private static string Pages(HostForm host)
            {
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(true, false, false));
                WaitFor(() => !Application.OpenForms.OfType<ProgressForm>().Any());
                StoreOrder();
                InspectionOrderForm form = OrderFormTests.Probe.OpenFromList(host, OnsiteServer.Order);
                var sanctions = OrderFormTests.Probe.Page<SanctionDeadlinePage>(form, "Sanktions u. Fristenmanagement");
                OrderFormTests.Probe.NewEntry(sanctions, dialog =>
                {
                    ((TextBox)Field(dialog, "txtSanktionUndFristenManagement_Frist")).Text = "2";
                    var deviation = (TextBox)Field(dialog, "txtSanktionUndFristenManagement_AbweichungText");
                    deviation.Focus();
                    deviation.Text = "Zaun defekt";
                    OrderFormTests.Probe.Choose(dialog, "cmbZeitEinheit_Bezeichnung", "W");
                    OrderFormTests.Probe.Choose(dialog, "cmbSanktionsstufe_Stufe", new Guid("d1e2f3a4-b5c6-4d7e-8f90-a1b2c3d4e512"));
                    ((Button)Field(dialog, "btnSanktionUndFristenManagement_OK")).Focus();
                    typeof(SanctionDeadlineDetailPage).GetMethod("btnSanktionUndFristenManagement_OK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
                });
                var entry = (Ecert.Onsite.Core.Data.Classes.SanktionUndFristenManagement)((UltraGrid)Field(sanctions, "grdSanktionen")).Rows.Single().ListObject;
                string answer = string.Join(",", entry.Frist, entry.Zeiteinheit, ((DateTime)entry.FaelligAm - (DateTime)entry.FristVonDatum).Days, entry.AbweichungText);
                // Leaving a page with changes asks to save them: saved first, as the answer "Yes" does.
                form.Save();
                var memos = OrderFormTests.Probe.Page<MemosPage>(form, "Vorbereitung");
                OrderFormTests.Probe.AddMemo(memos, "Stall", "Boden nass");
                // Saved, so that the program's end asks nothing.
                form.Save();
                answer += ";" + string.Join(",", ((UltraGrid)Field(memos, "grdNotizen")).Rows.Select(r => r.Cells["Betreff"].Value));

                // The list's person data, and the contact form a click on the order's HasKontakt cell opens.
                var welcome = host.MdiChildren.OfType<InspectionOrderWelcomeForm>().Single();
                var list = (UltraGrid)welcome.Controls.Find("grdInspectionOrders", true)[0];
                ((ToolStripItem)Field(welcome, "tsbPersonData")).PerformClick();
                answer += ";" + host.MdiChildren.OfType<PersonInfoForm>().Single().Controls.Find("txtPerson_Nachname", true)[0].Text;
                OrderFormTests.Probe.WhenShown<ContactInfoForm>(dialog =>
                {
                    answer += ";" + dialog.Controls.Find("txtKontaktInfo_Name", true)[0].Text + "," + dialog.Controls.Find("txtKontaktPersonInfo_Name", true)[0].Text;
                    dialog.Close();
                });
                int column = list.Columns["HasKontakt"].Index;
                list.FirstDisplayedScrollingColumnIndex = column;
                System.Drawing.Rectangle cell = list.GetCellDisplayRectangle(column, 0, false);
                typeof(InspectionOrderWelcomeForm).GetMethod("grdInspectionOrders_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(welcome, new object[] { list, new MouseEventArgs(MouseButtons.Left, 1, cell.X + 2, cell.Y + 2, 0) });
                return answer;
            }

            private static object Field(object owner, string name)
            {
                return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
            }

            /// <summary>
            /// The Extras menu's "Update all": localization, settings and reports come from the
            /// server into the program's services, which then answer with them.
            /// </summary>
            private static string Import()
            {
                var settings = ServiceManager.Current.GetService<ISystemSettingsService>();
                bool before = settings.GetSetting("checkoutallowedbyseveralusers", true);
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(true, true, true));
                WaitFor(() => !Application.OpenForms.OfType<ProgressForm>().Any());
                return string.Join(";", ServiceManager.Current.GetService<ILocalizationService>().GetObject("OfflineLight.Common").GetText("UpdateError", "-"),
                    before, settings.GetSetting("checkoutallowedbyseveralusers", true), ServiceManager.Current.GetService<IReportingService>().HasReport("Standard/Kontrollbericht"));
            }

            /// <summary>
            /// Logs in and puts the order into the local store as the download stores it, opened
            /// once (its own upgrade adds the local tables).
            /// </summary>
            private static void StoreOrder()
            {
                IRuntimeService runtime = ServiceManager.Current.GetService<IRuntimeService>();
                runtime.RequestLogin(false);
                Guid id = OnsiteServer.Order;
                using (DataSet data = runtime.Loader.DownloadOrder_MKII(id, "en-GB"))
                using (var stream = new MemoryStream())
                {
                    DataSetWriter.WriteXml(data, stream, XmlWriteMode.WriteSchema);
                    stream.Position = 0;
                    runtime.Loader.DownloadOrderEnd(id);
                    InspectionOrderStorage.Instance.Import(id + ".xml", stream);
                }
                InspectionOrderStorage.Instance.Load(id).Save();
            }

            /// <summary>
            /// The order list's "Import reports" (the report files and their configuration come
            /// from the server), then its print button on the selected order: the report chosen
            /// gets its data from the local order (the configured loader) and opens in the preview.
            /// The chooser shows the report names only.
            /// </summary>
            private static string Print(HostForm host)
            {
                StoreOrder();
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("ImportSystemFiles", new ImportSystemFilesCommandArgument(false, false, true));
                WaitFor(() => !Application.OpenForms.OfType<ProgressForm>().Any());
                var list = host.MdiChildren.OfType<InspectionOrderWelcomeForm>().Single();
                var grid = (UltraGrid)list.Controls.Find("grdInspectionOrders", true)[0];
                grid.ActiveRow = grid.Rows.Single(r => ((InspectionOrderStorageItem)r.ListObject).ID == OnsiteServer.Order);
                ((ToolStripItem)Field(list, "tsbPrint")).PerformClick();
                Form preview = host.MdiChildren.Single(f => f.Name == "PreviewForm");
                var report = (CrystalDecisions.CrystalReports.Engine.ReportDocument)preview.Controls.OfType<CrystalDecisions.Windows.Forms.CrystalReportViewer>().Single().ReportSource;
                string pdf = Path.GetTempFileName();
                report.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, pdf);
                string text = System.Text.Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(pdf));
                File.Delete(pdf);
                return preview.Text + ";" + text.Contains("(@Sprache: EN-GB)") + ";" + (text.Contains(" | Hof Beispiel | ") && text.Contains(" | 2026-001 | Muster Anna | ")) + ";" + s_reportColumns;
            }

            /// <summary>
            /// The order list's "print online" button on an edited order: the order goes up as an
            /// intermediate check-in and the server's report opens in the preview.
            /// </summary>
            private static string PrintOnline(HostForm host)
            {
                StoreOrder();
                var order = InspectionOrderStorage.Instance.Load(OnsiteServer.Order);
                order.Storage.Data.Tables["Notizen"].Rows[0]["Betreff"] = "Hof und Lager";
                order.Save();
                InspectionOrderStorageItem item = InspectionOrderStorage.Instance.Items.Single(i => i.ID == OnsiteServer.Order);
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("PrintOnlineInspectionReport", new PrintInspectionReportCommandArgument(new[] { item }));
                return host.MdiChildren.Single(f => f.Name == "PreviewForm").Text;
            }

            /// <summary>
            /// The order is downloaded into the local store, a note is edited and a document added
            /// (as the documents page adds one); the overview's upload button then hands the order
            /// to the "UploadOrder" command.
            /// </summary>
            private static string Upload()
            {
                Guid id = OnsiteServer.Order;
                StoreOrder();
                var order = InspectionOrderStorage.Instance.Load(id);
                order.Storage.Data.Tables["Notizen"].Rows[0]["Betreff"] = "Hof und Lager";
                // As the documents page adds a file.
                string photo = Path.Combine(Path.GetTempPath(), "Stall.jpg");
                File.WriteAllBytes(photo, Enumerable.Range(0, 40000).Select(i => (byte)i).ToArray());
                var newDocument = order.AddObjectToRows<Ecert.Onsite.Core.Data.Classes.Document>(order.m_DataStorage.Dt_Documents, "PK_Document", Guid.NewGuid());
                newDocument.Name = "Stall.jpg";
                newDocument.ContentType = "jpg";
                newDocument.LocalPath = photo;
                newDocument.Subject = "Stall";
                new AddDocumentCommand(order, newDocument, id, Guid.Empty, 1).Execute();
                order.Save();
                File.Delete(photo);

                // As the overview's upload button builds the order item.
                InspectionOrderStorageItem item = InspectionOrderStorage.Instance.Items.Single(i => i.ID == id);
                var inspectionOrder = item.Load();
                var orderItem = new OrderItem
                {
                    ID = item.ID,
                    OrderNo = item.InspectionNo,
                    Address = item.Address,
                    CustomerName = item.CustomerName,
                    FK_KontrollorPerson = (Guid)inspectionOrder.m_DataStorage.Dt_HeaderData.Rows[0]["FK_KontrollorPerson"],
                    Status = Status.Locked,
                    Type = WorkerType.Undefined
                };
                new DocumentUploadPreparer().PrepareDocuments(item, orderItem, inspectionOrder);
                ServiceManager.Current.GetService<ICommandProviderService>().Execute("UploadOrder", new UploadOrderCommandArgument(new[] { orderItem }, new[] { item }));
                WaitFor(() => !UploadDownloadCounter.HasUpload(id) && !Application.OpenForms.OfType<ProgressForm>().Any());
                InspectionOrderStorage.Instance.Refresh();
                return InspectionOrderStorage.Instance.Items.Single(i => i.ID == id).Status.ToString();
            }
        }

        [Fact]
        public void OnTheDownloadedOrderASanctionANoteAndThePersonFormsAreMade()
        {
            using (var server = new OnsiteServer())
                Assert.Equal("2,W,14,Zaun defekt;Hof,Stall;Hof Beispiel;Hof Beispiel,Beispiel Hans", RunProgram(server, "pages"));
        }

        [Fact]
        public void TheDocumentManagerOpensAndListsTheDocumentsTransfersReport()
        {
            using (var server = new OnsiteServer())
                Assert.Equal("True;Stall.jpg;True", RunProgram(server, "documentmanager"));
        }

        [Fact]
        public void AnOrderIsDownloadedWithItsDocumentByTheDownloadCommand()
        {
            using (var server = new OnsiteServer())
            {
                Assert.Equal("2026-001;58;2026-001,Hof Beispiel,Muster Anna;Jahreskontrolle,False;False,Notizen,True;Documents  Hof Beispiel ( No. 2026-001 )", RunProgram(server, "download"));
                Assert.Equal(true, server.Stored("Orders.xml").Tables["Orders"].Rows[0]["Ausgechecked"]);
            }
        }

        [Fact]
        public void TheInspectionReportIsPrintedFromTheLocalOrder()
        {
            using (var server = new OnsiteServer())
                Assert.Equal("Standard/Kontrollbericht - Hof Beispiel;True;True;Reportname", RunProgram(server, "print"));
        }

        [Fact]
        public void SystemFilesImportedFromTheServerAreUsedByTheProgram()
        {
            using (var server = new OnsiteServer())
                Assert.Equal("Error during update;True;False;True", RunProgram(server, "import"));
        }

        [Fact]
        public void TheOnlineReportIsMadeByTheServerAfterAnIntermediateCheckIn()
        {
            using (var server = new OnsiteServer())
            {
                Assert.Contains("Inspektionsbericht", RunProgram(server, "print-online"));
                Assert.Equal("Hof und Lager", server.Stored("Orders/" + OnsiteServer.Order + ".xml").Tables["Notizen"].Rows[0]["Betreff"]);
            }
        }

        [Fact]
        public void AnEditedOrderWithANewDocumentIsUploadedCompleteByTheUploadCommand()
        {
            using (var server = new OnsiteServer())
            {
                Assert.Equal("Uploaded", RunProgram(server, "upload"));

                DataSet stored = server.Stored("Orders/" + OnsiteServer.Order + ".xml");
                Assert.Equal("Hof und Lager", stored.Tables["Notizen"].Rows[0]["Betreff"]);
                DataRow order = server.Stored("Orders.xml").Tables["Orders"].Rows[0];
                Assert.Equal(new object[] { "Complete", false }, new[] { order["Status"], order["Ausgechecked"] });
                string document = stored.Tables["Dokumente"].Select("Filename = 'Stall.jpg'")
                    .Select(r => Path.Combine(server.DataDirectory, "Documents", r["PK_Document"].ToString())).Single(File.Exists);
                Assert.Equal(Enumerable.Range(0, 40000).Select(i => (byte)i), File.ReadAllBytes(document));
            }
        }
    }
}
