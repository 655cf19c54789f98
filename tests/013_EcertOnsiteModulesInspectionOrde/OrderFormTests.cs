/*
 * Runs the Onsite program in its own application domain and drives its forms from inside it:
 * RunProgram passes a probe's name to OnsiteProgramDomain.Run, Probe.Install hooks
 * Application.Idle, and on the first idle the named probe is found by reflection and invoked with
 * the host window. Each probe writes a fresh order with WriteOrder, which builds a DataSet, saves
 * it and imports it into InspectionOrderStorage. It then opens the order from the list and works
 * pages and dialogs through Page, Field and WhenShown, reading private members by name. It reports
 * through Answer, which joins values with ";" into the domain's "answer" slot. Each test compares
 * that string with the outcome it expects.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ecert.Onsite.Core.Commands.Reporting;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Host;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.InspectionPages;
using Ecert.Onsite.UI;
using ValnoVio.Shared;
using Xunit;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    /// <summary>
    /// The order list and the order form in the Onsite program: Main runs in its own application
    /// domain (as in the reporting tests) and a probe works the forms once the window is idle.
    /// Needs a display: run under Xvfb.
    /// </summary>
    public partial class OrderFormTests
    {
        /// <summary>
        /// Every test runs under this one profile name.
        /// </summary>
        private const string ProfileName = "TestOrderForm";

        /// <summary>
        /// The probe name must match a private static method of Probe that takes a HostForm. Each
        /// test compares the returned string with the values its probe passes to Answer, or with an
        /// exception's text.
        /// </summary>
        private static string RunProgram(string probe)
        {
            return OnsiteProgramDomain.Run(ProfileName, probe, Probe.Install);
        }

        internal static partial class Probe
        {
            /// <summary>
            /// Nothing else runs here: the probe waits until the message loop first goes idle, so
            /// it starts with the host window and the module's order list already up.
            /// </summary>
            public static void Install()
            {
                Application.Idle += Idle;
            }

            private static void Idle(object sender, EventArgs e)
            {
                // Idle is raised each time the message queue empties, including during the probes'
                // own DoEvents calls, so unhooking first makes the probe run once.
                Application.Idle -= Idle;
                // The runtime service is cast to HostForm, since its MDI children are what
                // OpenFromList and the cleanup below look through.
                HostForm host = (HostForm)ServiceManager.Current.GetService<IRuntimeService>();
                try
                {
                    // GetMethod searches only non-public static methods, so a public or misspelled
                    // probe name gives null, and the Invoke then throws into the catch below.
                    string probe = (string)AppDomain.CurrentDomain.GetData("probe");
                    typeof(Probe).GetMethod(probe, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { host });
                }
                catch (Exception ex)
                {
                    // An exception replaces any answer already given, and the test then fails
                    // showing the whole text. A probe's own exception arrives wrapped in a
                    // TargetInvocationException, whose ToString also includes the inner exception.
                    AppDomain.CurrentDomain.SetData("answer", ex.ToString());
                }
                // The order forms are dropped as they are: closing would ask to save what a probe left.
                foreach (Form child in host.MdiChildren)
                    child.Dispose();
                // Closing the host ends the program's run whether the probe answered or threw, so
                // RunProgram can return.
                host.Close();
            }

            private static void Answer(params object[] values)
            {
                // Each value is written with its ToString and null becomes empty, so Answer(true,
                // true, "Stall gereinigt", 42m) stores "True;True;Stall gereinigt;42". A later
                // call overwrites an earlier one.
                AppDomain.CurrentDomain.SetData("answer", string.Join(";", values));
            }

            internal static T Field<T>(object form, string name)
            {
                // The field must be declared on the object's runtime type itself, because these
                // flags do not return private fields of base classes. An unknown name makes
                // GetField return null, so GetValue throws a NullReferenceException, and a field
                // of another type fails the cast.
                return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            }

            private static DataTable Table(DataSet ds, string name, params object[] columns)
            {
                // The columns arrive as name/type pairs: Table(ds, "X", "A", typeof(int)) adds a
                // table X with a single int column A. Adding a table name the set already has
                // throws.
                DataTable table = ds.Tables.Add(name);
                for (int i = 0; i < columns.Length; i += 2)
                    table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
                return table;
            }

            /// <summary>
            /// An order as the download stores it: header and entrance data, one inspection with
            /// a checklist module and one point, and the tables the pages read.
            /// </summary>
            private static Guid WriteOrder()
            {
                // All keys are new on every call, so each probe works on its own order, imported
                // under the name orderId + ".xml".
                Guid orderId = Guid.NewGuid(), kontrolle = Guid.NewGuid(), kdl = Guid.NewGuid(), leitfaden = Guid.NewGuid(), module = Guid.NewGuid();
                Guid point1 = Guid.NewGuid(), point2 = Guid.NewGuid(), full1 = Guid.NewGuid(), none1 = Guid.NewGuid(), full2 = Guid.NewGuid(), none2 = Guid.NewGuid();
                var storage = new InspectionDataSetStorage();
                // The tables are added to the storage's own set, because Save below writes that
                // set.
                DataSet ds = storage.Data;
                // One header row keyed by the order's id. Its FK_KontrollorPerson is read back
                // further down, so the expense tables name the same person.
                Table(ds, "HeaderData", "PK_KonZertSammelauftrag", typeof(Guid), "Version", typeof(int), "PK_Person", typeof(Guid), "HasLocalChanges", typeof(bool),
                    "InspectionRiskRating", typeof(string), "InspectionRiskRatingCalculated", typeof(int), "InspectionNumber", typeof(string),
                    "FK_KontrollorPerson", typeof(Guid), "NameKunde", typeof(string), "KontrollorPerson", typeof(string))
                    .Rows.Add(orderId, 3, Guid.NewGuid(), false, "", 0, "K-17", Guid.NewGuid(), "Hof Muster", "I. Nspektor");
                Table(ds, "Einstiegsseite", "FK_Kunde", typeof(Guid), "KontrolliertePerson", typeof(string), "InspectionNumber", typeof(string), "Anmerkungen", typeof(string))
                    .Rows.Add(Guid.NewGuid(), "Hof Muster", "K-17", "");
                // One inspection, "Bio", with the same service key in both of its service columns.
                // Its FK_Leitfaden matches the points' predecessor and guide, and its risk rating
                // 2 is the "high" row of STInspectionRiskRating. The Finish probe reads it back
                // from the finish grid.
                Table(ds, "Kontrolle", "PK_Kontrolle", typeof(Guid), "Bezeichnung", typeof(string), "NichtKontrolliert", typeof(bool), "PK_KonzertDienstleistung", typeof(Guid),
                    "FK_KonZertDienstleistung", typeof(Guid), "FK_Leitfaden", typeof(Guid), "KontrollorFertig", typeof(bool), "FK_ChecklistenBerechungsart", typeof(int),
                    "IsMasterCL", typeof(bool), "ErfGrad", typeof(decimal), "ErfGradZE", typeof(decimal), "FK_InspectionRiskRating", typeof(int))
                    .Rows.Add(kontrolle, "Bio", false, kdl, kdl, leitfaden, false, 3108866, false, DBNull.Value, DBNull.Value, 2);
                // Of the 16 columns, rows are added with only 12 values; Rows.Add leaves the
                // remaining four as DBNull.
                DataTable points = Table(ds, "KontrolleCheckListe", "PK_KontrolleCheckliste", typeof(Guid), "FK_Kontrolle", typeof(Guid), "FK_Checkliste", typeof(Guid),
                    "FK_Vorgaenger", typeof(Guid), "Art", typeof(int), "AktivKo", typeof(bool), "KOFK_StKontrollErgebnis", typeof(int), "KOFK_KontrollErgebnis", typeof(Guid),
                    "ZertFK_KontrollErgebnis", typeof(Guid), "FK_KonzertPrioritaeten", typeof(int), "FK_Leitfaden", typeof(Guid), "EintragIndex", typeof(int),
                    "ZertErfGrad", typeof(decimal), "ZertErfGradKorrektur", typeof(decimal), "ZertVollstaendigErfuellt", typeof(bool), "ZertnichtRel", typeof(bool));
                // The module row has Art 1, its predecessor is the guide, and it has no answer.
                points.Rows.Add(Guid.NewGuid(), kontrolle, module, leitfaden, 1, true, 1, DBNull.Value, DBNull.Value, DBNull.Value, leitfaden, 1);
                // First point, Art 2 under the module: answered, with result 1 and both result
                // keys set to the point's "fulfilled" answer full1.
                points.Rows.Add(Guid.NewGuid(), kontrolle, point1, module, 2, true, 1, full1, full1, DBNull.Value, leitfaden, 2);
                // Second point, also under the module, with no answer at all. EintragIndex 1, 2
                // and 3 gives the order of the three rows.
                points.Rows.Add(Guid.NewGuid(), kontrolle, point2, module, 2, true,
                    DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, leitfaden, 3);
                // Texts of the three checklist keys, each with only five values given: codes "1",
                // "1.1" and "1.2" for the module and the two points.
                Table(ds, "KontrolleCheckListeLeitfaden", "PK_KontrolleCheckListeLeitfaden", typeof(Guid), "FK_Kontrolle", typeof(Guid), "FK_Checkliste", typeof(Guid), "Code", typeof(string), "Checkliste_Text", typeof(string),
                    "CheckListe_Bezeichnung", typeof(string), "CheckListe_Beschreibung", typeof(string), "Kriterienart", typeof(int), "Level", typeof(int), "Prioritaet", typeof(int), "Referenz", typeof(string))
                    .Rows.Add(Guid.NewGuid(), kontrolle, point2, "1.2", "Lager sauber");
                ds.Tables["KontrolleCheckListeLeitfaden"].Rows.Add(Guid.NewGuid(), kontrolle, module, "1", "Lager");
                ds.Tables["KontrolleCheckListeLeitfaden"].Rows.Add(Guid.NewGuid(), kontrolle, point1, "1.1", "Lager trocken");
                // Each point has two possible answers: result 1 with value 10 and result 2 with
                // value 0, the keys full and none.
                DataTable answers = Table(ds, "ChecklisteZuKontrollErgebnis", "PK_CheckListeZuKontrollErgebnis", typeof(Guid), "FK_Checkliste", typeof(Guid),
                    "FK_KontrollErgebnis", typeof(int), "Value", typeof(decimal));
                // With a primary key on the answer id, rows can be looked up by key, as the
                // points' result keys require.
                answers.PrimaryKey = new[] { answers.Columns[0] };
                answers.Rows.Add(full1, point1, 1, 10m);
                answers.Rows.Add(none1, point1, 2, 0m);
                answers.Rows.Add(full2, point2, 1, 10m);
                answers.Rows.Add(none2, point2, 2, 0m);
                // Names for the two results the answers use: 1 fulfilled, 2 not fulfilled.
                DataTable results = Table(ds, "STKontrollergebnisse", "PK_Kontrollergebnis", typeof(int), "Bezeichnung", typeof(string));
                results.PrimaryKey = new[] { results.Columns[0] };
                results.Rows.Add(1, "fulfilled");
                results.Rows.Add(2, "not fulfilled");
                // These and several following tables stay empty; only their columns are given, so
                // reading them finds the table with no rows.
                Table(ds, "KontrolleChecklisteUeberpruefungsMethode", "PK_Kontrolle", typeof(Guid), "FK_KontrolleCheckliste", typeof(Guid));
                Table(ds, "CheckListeZuUeberpruefungsMethode", "FK_Checkliste", typeof(Guid));
                Table(ds, "KonZertPrioritaeten", "FK_ST", typeof(int), "von", typeof(decimal), "bis", typeof(decimal), "abzug", typeof(decimal));
                Table(ds, "KontrollErgebnisZuKontrolle", "FK_Kontrolle", typeof(Guid), "ErfGradVon", typeof(decimal), "ErfGradBis", typeof(decimal), "ZE", typeof(bool), "KO", typeof(bool), "FK_KontrollErgebnis", typeof(Guid));
                DataTable ratings = Table(ds, "STInspectionRiskRating", "PK_ST", typeof(int), "Bezeichnung", typeof(string), "Reihung", typeof(int));
                ratings.Rows.Add(1, "low", 1);
                ratings.Rows.Add(2, "high", 3);
                // The validator's key is fixed, unlike the fresh keys elsewhere. Its text holds a
                // {0} placeholder, and the row is mandatory.
                Table(ds, "WorkflowValidators", "PK_KonZertWorkFlowValidation", typeof(Guid), "ValidierungsText", typeof(string), "Verbindlich", typeof(bool))
                    .Rows.Add(new Guid("8a5c51a4-3474-49a7-9ecc-4d445b3d699d"), "Not answered: {0}", true);
                Table(ds, "KDLWorkflowValidators", "PK_KonZertWorkFlowValidation", typeof(Guid), "FK_KonZertDienstleistung", typeof(Guid), "Verbindlich", typeof(bool));
                Table(ds, "KontrollbegleitungZuEinstiegsseite", "BegleitungName", typeof(string), "FunktionsName", typeof(string), "FK_Kontrollbegleitung", typeof(int));
                Table(ds, "AuditbegleitungZuEinstiegsseite", "BegleitungName", typeof(string), "FunktionsName", typeof(string), "FK_Auditbegleitung", typeof(int));
                Table(ds, "KontrollZeitZuEinstiegsSeite", "PK_KontrollZeitZuEinstiegsSeite", typeof(Guid));
                Table(ds, "KontrolleCheckListeZuAbweichungMassnahme", "PK_KontrolleCheckListeZuAbweichungMassnahme", typeof(Guid), "FK_KontrolleCheckliste", typeof(Guid), "FK_Kontrolle", typeof(Guid), "ID_CheckListeZuAbweichungZuMassnahme", typeof(Guid),
                    "JaNein", typeof(int), "Sort", typeof(int), "FK_ChecklisteZuAbweichung", typeof(Guid));
                Table(ds, "STMemoSubject", "PK_ST", typeof(int), "FK_STParent", typeof(int));
                Table(ds, "Notizen", "PK_Notizen", typeof(Guid), "FK_Person", typeof(Guid), "Betreff", typeof(string), "Notizbetreff", typeof(string), "Notiz", typeof(string),
                    "GueltigVon", typeof(DateTime), "GueltigBis", typeof(DateTime), "ReminderAm", typeof(DateTime), "ErstelltAm", typeof(DateTime));
                Table(ds, "NotizenKategorien", "PK_NotizenKategorie", typeof(Guid), "FK_Notizen", typeof(Guid), "FK_Kategorie", typeof(int), "Del", typeof(bool));
                Table(ds, "IsInEditMemoRolle", "IsInEditMemoRolle", typeof(bool)).Rows.Add(true);
                Table(ds, "NotizenKategoienDatenrollen", "ReadOnly", typeof(bool), "Editable", typeof(bool), "Delete", typeof(bool));
                // Each of these four lookups gets a row 0 "Alle", and STStatus also gets an
                // "Aktiv" row.
                foreach (string st in new[] { "STKategorien", "STStatus", "STNotizenWFStatus", "STNotizenWFStatus2" })
                    Table(ds, st, "PK_ST", typeof(int), "Bezeichnung", typeof(string)).Rows.Add(0, "Alle");
                ds.Tables["STStatus"].Rows.Add(3019059, "Aktiv");
                // Working time and expenses of the inspector (the header's FK_KontrollorPerson).
                Guid inspector = (Guid)ds.Tables["HeaderData"].Rows[0]["FK_KontrollorPerson"];
                // The working-time header is keyed by the order's id, with zero totals and
                // expenses kept on the order.
                Table(ds, "AZKontrolle", "PK_Auftrag", typeof(Guid), "AuftragNr", typeof(string), "ZeitGesamt", typeof(decimal), "SpesenGesamt", typeof(decimal),
                    "SpesenAufAuftrag", typeof(bool)).Rows.Add(orderId, "A-17", 0m, 0m, true);
                Table(ds, "AZKontrolleDatum", "PK_Unique", typeof(Guid), "Datum", typeof(DateTime), "FK_PersonMa", typeof(Guid), "ZeitTag", typeof(decimal), "SpesenTag", typeof(decimal), "IsKoDatum", typeof(bool));
                Table(ds, "AZKontrolleAZ", "PK_AZ", typeof(Guid), "FK_PersonMa", typeof(Guid), "Datum", typeof(DateTime), "ZeitVon", typeof(DateTime), "ZeitBis", typeof(DateTime),
                    "Arbeitspaket", typeof(string), "AllowEdit", typeof(bool), "TaetAbgeschlossen", typeof(bool), "SpesenKO", typeof(decimal), "SpesenZE", typeof(decimal));
                Table(ds, "AZKontrolleAZTemplate", "Arbeitspaket", typeof(string));
                // One shared list of 13 name/type pairs defines both the expense template and the
                // expense table. The template row fills all 13: "Kilometer" for the inspector, no
                // units, and a price of 0.5.
                object[] expense = { "FK_Spesenart", typeof(Guid), "FK_Person", typeof(Guid), "Bezeichnung", typeof(string), "Einheiten", typeof(decimal), "EinheitenVer", typeof(decimal),
                    "PreisProEinheit", typeof(decimal), "PreisProEinheitVer", typeof(decimal), "Gesamt", typeof(decimal), "GesamtVer", typeof(decimal), "FK_PaymentMethod", typeof(int),
                    "Anmerkung", typeof(string), "Sort", typeof(int), "PriceEditable", typeof(bool) };
                Table(ds, "AZKontrolleSpesenTemplate", expense).Rows.Add(Guid.NewGuid(), inspector, "Kilometer", DBNull.Value, DBNull.Value, 0.5m, 0.5m, 0m, 0m, 0, "", 1, false);
                // Expense rows also get three Guid keys, and the first of them becomes the primary
                // key.
                DataTable expenses = Table(ds, "AZKontrolleSpesen", expense);
                foreach (string column in new[] { "PK_AZZuSpesenart", "FK_AZ", "FK_Auftrag" })
                    expenses.Columns.Add(column, typeof(Guid));
                expenses.PrimaryKey = new[] { expenses.Columns["PK_AZZuSpesenart"] };
                Table(ds, "STPaymentMethod", "PK_ST", typeof(int), "Bezeichnung", typeof(string));
                Table(ds, "AZSperren", "SperreInWorkflow", typeof(bool));
                DataTable people = Table(ds, "AZPersonen", "PK_Person", typeof(Guid), "NamePerson", typeof(string));
                // The primary key lets the inspector's name be found from the person key.
                people.PrimaryKey = new[] { people.Columns[0] };
                people.Rows.Add(inspector, "I. Nspektor");
                // Only the basic document columns are added here; AddDocumentTables adds the rest,
                // along with the Icon.
                Table(ds, "Dokumente", "PK_Document", typeof(Guid), "FK_Objekt", typeof(Guid), "Filename", typeof(string), "Betreff", typeof(string), "Length", typeof(long));
                Table(ds, "DocumentGruppe", "PK_DocumentGruppe", typeof(Guid), "FK_Document", typeof(Guid), "FK_ObjektKey", typeof(Guid));
                // Key 33 is shared: STSystemfileart's PK_FilemanagerForm, and the
                // FilemanagerFormKey that SaveReport passes to the report.
                Table(ds, "STFilemanagerForm", "PK_ST", typeof(int), "Bezeichnung", typeof(string)).Rows.Add(33, "Inspection");
                // The pages the order's workflow names (the form's navigation), as the server sends them.
                DataTable menu = Table(ds, "KonZertWorkFlowMenu", "PK_MenueEintrag", typeof(Guid), "ItemName", typeof(string), "Ebene", typeof(int));
                foreach (string item in new[] { "Einstiegsseite", "Vorbereitung", "Notizen", "Checkliste", "Sanktions u. Fristenmanagement", "AZKontrolle", "Dokumente", "Validierung", "Status / Journal" })
                    menu.Rows.Add(Guid.NewGuid(), item, item == "Notizen" ? 1 : 0);
                // The columns and tables of the notes, documents, sanctions, checklist and finish
                // pages must be added before Save, which writes the set as it stands.
                AddMemoAndDocumentTables(ds);
                AddSanctionTables(ds);
                AddChecklistTables(ds);
                AddFinishTables(ds);
                using (var stream = new MemoryStream())
                {
                    // The stream is rewound after saving so Import reads the whole order from its
                    // start.
                    storage.Save(stream);
                    stream.Position = 0;
                    InspectionOrderStorage.Instance.Import(orderId + ".xml", stream);
                }
                return orderId;
            }

            /// <summary>
            /// The order list the module opens when it attaches shows the order; its Open button
            /// opens it in the order form.
            /// </summary>
            internal static InspectionOrderForm OpenFromList(HostForm host, Guid orderId)
            {
                // Single requires exactly one open order list, and throws otherwise.
                var list = host.MdiChildren.OfType<InspectionOrderWelcomeForm>().Single();
                var grid = Field<Infragistics.Win.UltraWinGrid.UltraGrid>(list, "grdInspectionOrders");
                // The active row decides which order the Open button opens. Single throws unless
                // the order is listed exactly once.
                grid.ActiveRow = grid.Rows.Single(r => ((InspectionOrderStorageItem)r.ListObject).ID == orderId);
                Field<ToolStripItem>(list, "tsbOpen").PerformClick();
                // DoEvents handles the messages the click left pending before the new form is
                // looked up. A second open form for the same order would make Single throw, so
                // probes close the first before opening it again.
                Application.DoEvents();
                return host.MdiChildren.OfType<InspectionOrderForm>().Single(f => f.OrderID == orderId);
            }

            /// <summary>
            /// The inspection report of the open order, previewed as "PrintInspectionReport" opens it
            /// (the order's id is the report's item), saved with the preview's save button.
            /// </summary>
            private static void SaveReport(HostForm host)
            {
                Guid orderId = WriteOrder();
                OpenFromList(host, orderId);
                IReportingService reporting = ServiceManager.Current.GetService<IReportingService>();
                // A minimal report file is written into the reporting directory; the report name
                // set below is this file's name without its extension.
                File.WriteAllText(Path.Combine(reporting.Directory.FullName, "InspectionReport.rpt"), "<Report Title=\"Inspection report\" />");
                // The progress form is disposed once Execute returns; the preview it opened stays
                // among the MDI children.
                using (ProgressForm progress = new ProgressForm())
                {
                    var args = new OpenReportCommandArgument { ProgressForm = progress, CurrentItem = orderId, CurrentItemText = "Hof Muster" };
                    args.ReportStartInfo.Reportname = "InspectionReport";
                    args.ReportStartInfo.FilemanagerFormKey = 33;
                    // The report gets an empty DataSet as its data source.
                    args.ReportStartInfo.Datasource = new DataSetReportDatasource(new DataSet());
                    ServiceManager.Current.GetService<ICommandProviderService>().Execute("OpenReport", args);
                }
                // The preview is found by its form name, and its save button through the tool
                // strip items it exposes.
                var preview = (IHaveMyOwnToolStripItems)host.MdiChildren.Single(f => f.Name == "PreviewForm");
                preview.FormToolStripItems.Single(i => i.Name == "tsbSaveReport").PerformClick();

                // The saved document is read back from storage, not from the open form. Single
                // requires the order to have exactly one document, and the test expects it to be
                // named "InspectionReport.pdf".
                Document document = InspectionOrderStorage.Instance.Load(orderId).Documents.Single();
                string file = new LocalDocumentInspector().ConvertDocumentToFileName(document);
                // A file whose text starts with "%PDF-" carries the PDF header.
                Answer(document.Name, document.ObjektId == orderId, File.ReadAllText(file).StartsWith("%PDF-"));
            }

            private static TextBox EntranceComment(InspectionOrderForm form)
            {
                // The entrance page sits inside an EntrancePageWithMemoNotification in
                // PageContainer, which after opening holds only that page, as the Open test
                // asserts.
                var page = Field<Control>(form, "PageContainer").Controls.OfType<EntrancePageWithMemoNotification>().Single();
                return Field<TextBox>(Field<EntrancePage>(page, "entrancePage1"), "txtEinstiegsseite_Anmerkungen");
            }

            /// <summary>
            /// The expense grid of the working-time page (expenses kept on the order), opened from
            /// the navigation bar as a click on its group does.
            /// </summary>
            private static C1.Win.C1FlexGrid.C1FlexGrid Expenses(InspectionOrderForm form)
            {
                // The expense grid is reached through the working-time page, then its expense
                // form, then that form's grid.
                return Field<C1.Win.C1FlexGrid.C1FlexGrid>(Field<ExpenseForm>(Page<AZPage>(form, "AZKontrolle"), "expenseForm"), "grdAZKontrolleSpesen");
            }

            /// <summary>
            /// The order's page of a navigation group, opened as a click on the group does.
            /// </summary>
            internal static T Page<T>(InspectionOrderForm form, string group) where T : Control
            {
                // SelectGroup runs as a click on the named group would, and the page is then taken
                // from PageContainer. Single throws unless exactly one control there is of type T.
                typeof(InspectionOrderForm).GetMethod("SelectGroup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { group });
                return Field<Control>(form, "PageContainer").Controls.OfType<T>().Single();
            }

            /// <summary>
            /// A dialog worked by <paramref name="work"/> once it shows (it is modal: a timer of the
            /// window's thread finds it).
            /// </summary>
            internal static void WhenShown<T>(Action<T> work) where T : Form
            {
                // A Windows Forms timer ticks on the window's thread, and its ticks are still
                // delivered while a modal dialog runs its own loop. It must be started before the
                // call that shows the dialog, because that call returns only when the dialog
                // closes.
                var timer = new Timer { Interval = 50 };
                timer.Tick += delegate
                {
                    var dialog = Application.OpenForms.OfType<T>().FirstOrDefault();
                    // A dialog that is created but not yet visible is left for a later tick, every
                    // 50 ms.
                    if (dialog == null || !dialog.Visible)
                        return;
                    // Stopping before the work means the dialog is worked only once, even if the
                    // work outlasts a tick.
                    timer.Stop();
                    work(dialog);
                };
                timer.Start();
            }

            /// <summary>
            /// The order saved and closed; closing with changes left would ask to save them (a
            /// message box no probe answers), so it is closed only when none are left.
            /// </summary>
            private static bool SaveAndClose(InspectionOrderForm form, out bool closed)
            {
                // The save result is returned as it is. Changes are checked only after saving, so
                // a save that leaves changes keeps the form open, and closed comes out false.
                bool saved = form.Save();
                if (!form.InspectionOrder.HasChanges())
                    form.Close();
                // DoEvents lets the close finish before IsDisposed is read. Saved and closed both
                // true give the "True;True" that begins the Edit, Memo and AddDocument answers.
                Application.DoEvents();
                closed = form.IsDisposed;
                return saved;
            }

            /// <summary>
            /// A comment typed on the entrance page and the units of an expense typed into its
            /// grid cell, the order saved and closed, opened again from the list.
            /// </summary>
            private static void Edit(HostForm host)
            {
                Guid orderId = WriteOrder();
                InspectionOrderForm form = OpenFromList(host, orderId);
                // Setting Text directly stands in for typing into the comment box.
                EntranceComment(form).Text = "Stall gereinigt";
                // Leaving a page with changes asks to save them: saved first, as the answer "Yes" does.
                form.Save();
                var grid = Expenses(form);
                // The cell is chosen in data row 0, the Einheiten column. Editing goes through the
                // grid's editor, and EndEdit commits "42" to the expense row as typing would.
                grid.CurrentCell = ((DataGridView)grid)[grid.Columns["Einheiten"].Index, 0];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "42";
                grid.EndEdit();
                bool closed;
                bool saved = SaveAndClose(form, out closed);

                // Reopening reads the order back from storage. The row below the grid's fixed rows
                // is the first expense row, whose Einheiten is expected to read 42.
                form = OpenFromList(host, orderId);
                Answer(saved, closed, EntranceComment(form).Text, Expenses(form)[grid.Rows.Fixed, "Einheiten"]);
            }

            private static void Open(HostForm host)
            {
                Guid orderId = WriteOrder();
                InspectionOrderForm form = OpenFromList(host, orderId);
                // The answer lists the navigation groups' keys in their order, then the type names
                // of the controls in PageContainer right after opening.
                var bar = Field<Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar>(form, "NavigationBar");
                var pages = Field<Control>(form, "PageContainer");
                Answer(string.Join(",", bar.Groups.Select(g => g.Key)), string.Join(",", pages.Controls.Cast<Control>().Select(c => c.GetType().Name)));
            }
        }

        /// <summary>
        /// The report is expected as a PDF document of the order, named after the report.
        /// </summary>
        [Fact]
        public void TheReportOfTheOpenOrderIsSavedAsAPdfDocumentOfTheOrder()
        {
            Assert.Equal("InspectionReport.pdf;True;True", RunProgram("SaveReport"));
        }

        /// <summary>
        /// Both edits are expected back after saving, closing and opening the order again.
        /// </summary>
        [Fact]
        public void AnEditedOrderIsSavedClosedAndOpensWithTheEdits()
        {
            Assert.Equal("True;True;Stall gereinigt;42", RunProgram("Edit"));
        }

        [Fact]
        public void TheListShowsTheLocalOrdersAndOpensOneWithItsPages()
        {
            // The navigation groups the order's workflow names; the entrance page is shown first.
            Assert.Equal("Einstiegsseite,Vorbereitung,Checkliste,Sanktions u. Fristenmanagement,AZKontrolle,Dokumente,Validierung,Status / Journal;EntrancePageWithMemoNotification",
                RunProgram("Open"));
        }
    }
}
