/*
 * Builds one inspection order as a DataSet in memory, saves it into the program's order store, and
 * checks what the store, the validators, the scoring and the report loader make of it. A single
 * HostForm, started once for the class, is the IRuntimeService the store asks. The constructor
 * registers it again and empties the order folder before each test, so each test sees only the
 * order it writes. Each test calls WriteOrder first and then goes through
 * InspectionOrderStorage.Instance to list, load, validate or save that order.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Ecert.Onsite.Core.Configuration;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.Core.Services;
using Ecert.Onsite.Modules.InspectionOrder;
using Ecert.Onsite.Modules.InspectionOrder.ReportDatasources;
using Ecert.Onsite.Core.Services.Reporting;
using Ecert.Onsite.UI;
using ValnoVio.Shared;
using Xunit;

namespace Tests.EcertOnsiteModulesInspectionOrder
{
    /// <summary>
    /// Orders kept in the program's order folder: listed, opened, validated, scored and rated.
    /// The order files are written as the download stores them (an InspectionDataSetStorage as Xml).
    /// </summary>
    public class InspectionOrderStorageTests
    {
        /// <summary>
        /// Its Guid is the key of the WorkflowValidators row added in WriteOrder, which holds the
        /// message template and the required flag this validator reports with.
        /// </summary>
        static readonly Guid Validator = new Guid("8a5c51a4-3474-49a7-9ecc-4d445b3d699d"); // ChecklistValidValidator
        /// <summary>
        /// A static initializer, so the host and its profile are made once, when the class is first
        /// used, and shared by every test in it.
        /// </summary>
        static readonly HostForm Host = StartHost();

        static HostForm StartHost()
        {
            // As the program starts: the host with its profile is the runtime service the store asks.
            var host = new HostForm();
            host.InitializeProfile(new ApplicationProfileElement { Name = "Test013", InspectionOrderUrl = "http://127.0.0.1:5380/InspectionOrderService.asmx" });
            ServiceManager.Current.AddService<IRuntimeService>(host);
            return host;
        }

        /// <summary>
        /// Readonly per-instance ids: xUnit makes a new instance for each test, so each test's
        /// order, inspection and checklist points have ids of their own.
        /// </summary>
        readonly Guid orderId = Guid.NewGuid();
        readonly Guid kontrolle = Guid.NewGuid();
        readonly Guid kdl = Guid.NewGuid();
        readonly Guid leitfaden = Guid.NewGuid();
        readonly Guid module = Guid.NewGuid();
        readonly Guid point1 = Guid.NewGuid(), point2 = Guid.NewGuid();
        /// <summary>
        /// Ids of the answer rows in ChecklisteZuKontrollErgebnis: one "fulfilled" and one "not
        /// fulfilled" answer for each of the two points.
        /// </summary>
        readonly Guid full1 = Guid.NewGuid(), none1 = Guid.NewGuid(), full2 = Guid.NewGuid(), none2 = Guid.NewGuid();

        public InspectionOrderStorageTests()
        {
            // Set here as well as in StartHost, so each test, and not just the first one in the
            // class, begins with this host set as the runtime service.
            ServiceManager.Current.AddService<IRuntimeService>(Host);
            // Every *.xml file in the order folder is deleted, so that the Items.Single() calls in
            // the tests find only the order the test has just written.
            foreach (FileInfo file in InspectionOrderStorage.Instance.Directory.GetFiles("*.xml"))
                file.Delete();
        }

        /// <summary>
        /// Takes the columns as name/type pairs: ("A", typeof(int), "B", typeof(string)) adds
        /// column A as int and column B as string. An odd count throws on columns[i + 1].
        /// </summary>
        static DataTable Table(DataSet ds, string name, params object[] columns)
        {
            DataTable table = ds.Tables.Add(name);
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            // Returned so that a caller can add rows to it in the same statement.
            return table;
        }

        /// <summary>
        /// One order with one inspection (scored by answer points), one module and two checklist
        /// points; the first point is answered "fulfilled" (result 1), the second only if answered.
        /// </summary>
        void WriteOrder(bool secondAnswered)
        {
            // A new storage each time, so each call writes one complete order file from scratch.
            var storage = new InspectionDataSetStorage();
            DataSet ds = storage.Data;
            // The order of these columns matters: the rating test reads positions 4 and 5 of the
            // row, InspectionRiskRating and InspectionRiskRatingCalculated.
            Table(ds, "HeaderData", "PK_KonZertSammelauftrag", typeof(Guid), "Version", typeof(int), "PK_Person", typeof(Guid), "HasLocalChanges", typeof(bool),
                "InspectionRiskRating", typeof(string), "InspectionRiskRatingCalculated", typeof(int))
                .Rows.Add(orderId, 3, Guid.NewGuid(), false, "", 0);
            Table(ds, "Einstiegsseite", "FK_Kunde", typeof(Guid), "KontrolliertePerson", typeof(string), "InspectionNumber", typeof(string))
                .Rows.Add(Guid.NewGuid(), "Hof Muster", "K-17");
            // FK_InspectionRiskRating 2 points at the "high" row of STInspectionRiskRating.
            // ErfGrad and ErfGradZE start empty and are filled when the order is scored and saved.
            Table(ds, "Kontrolle", "PK_Kontrolle", typeof(Guid), "Bezeichnung", typeof(string), "NichtKontrolliert", typeof(bool), "PK_KonzertDienstleistung", typeof(Guid),
                "FK_KonZertDienstleistung", typeof(Guid), "FK_Leitfaden", typeof(Guid), "KontrollorFertig", typeof(bool), "FK_ChecklistenBerechungsart", typeof(int),
                "IsMasterCL", typeof(bool), "ErfGrad", typeof(decimal), "ErfGradZE", typeof(decimal), "FK_InspectionRiskRating", typeof(int))
                .Rows.Add(kontrolle, "Bio", false, kdl, kdl, leitfaden, false, 3108866, false, DBNull.Value, DBNull.Value, 2);
            DataTable points = Table(ds, "KontrolleCheckListe", "PK_KontrolleCheckliste", typeof(Guid), "FK_Kontrolle", typeof(Guid), "FK_Checkliste", typeof(Guid),
                "FK_Vorgaenger", typeof(Guid), "Art", typeof(int), "AktivKo", typeof(bool), "KOFK_StKontrollErgebnis", typeof(int), "KOFK_KontrollErgebnis", typeof(Guid),
                "ZertFK_KontrollErgebnis", typeof(Guid), "FK_KonzertPrioritaeten", typeof(int), "FK_Leitfaden", typeof(Guid), "EintragIndex", typeof(int),
                "ZertErfGrad", typeof(decimal), "ZertErfGradKorrektur", typeof(decimal), "ZertVollstaendigErfuellt", typeof(bool), "ZertnichtRel", typeof(bool));
            // The module row: Art 1, it follows the guide and comes first by EintragIndex. The two
            // point rows below have Art 2 and name the module as their predecessor.
            points.Rows.Add(Guid.NewGuid(), kontrolle, module, leitfaden, 1, true, 1, DBNull.Value, DBNull.Value, DBNull.Value, leitfaden, 1);
            // Point 1 is answered with full1, the "fulfilled" answer worth 10.
            points.Rows.Add(Guid.NewGuid(), kontrolle, point1, module, 2, true, 1, full1, full1, DBNull.Value, leitfaden, 2);
            // When answered, point 2 gets none2, worth 0. Otherwise all three of its result
            // columns stay DBNull, which is the gap the validation test expects to be reported.
            points.Rows.Add(Guid.NewGuid(), kontrolle, point2, module, 2, true,
                secondAnswered ? (object)1 : DBNull.Value, secondAnswered ? (object)none2 : DBNull.Value, secondAnswered ? (object)none2 : DBNull.Value, DBNull.Value, leitfaden, 3);
            // Rows.Add with fewer values than columns leaves the remaining columns empty. Only id,
            // inspection, point, code and text are set. Code and text, "1.2 Lager sauber", fill
            // the validator's "{0}".
            Table(ds, "KontrolleCheckListeLeitfaden", "PK_KontrolleCheckListeLeitfaden", typeof(Guid), "FK_Kontrolle", typeof(Guid), "FK_Checkliste", typeof(Guid), "Code", typeof(string), "Checkliste_Text", typeof(string),
                "CheckListe_Bezeichnung", typeof(string), "CheckListe_Beschreibung", typeof(string), "Kriterienart", typeof(int), "Level", typeof(int), "Prioritaet", typeof(int), "Referenz", typeof(string))
                .Rows.Add(Guid.NewGuid(), kontrolle, point2, "1.2", "Lager sauber");
            ds.Tables["KontrolleCheckListeLeitfaden"].Rows.Add(Guid.NewGuid(), kontrolle, module, "1", "Lager");
            ds.Tables["KontrolleCheckListeLeitfaden"].Rows.Add(Guid.NewGuid(), kontrolle, point1, "1.1", "Lager trocken");
            DataTable answers = Table(ds, "ChecklisteZuKontrollErgebnis", "PK_CheckListeZuKontrollErgebnis", typeof(Guid), "FK_Checkliste", typeof(Guid),
                "FK_KontrollErgebnis", typeof(int), "Value", typeof(decimal));
            // Keyed on the answer id, the value the checklist rows carry in KOFK_KontrollErgebnis
            // and ZertFK_KontrollErgebnis.
            answers.PrimaryKey = new[] { answers.Columns[0] };
            // Each point can earn at most 10, so the two points give 20 at most. Full on point 1
            // and none on point 2 give 10 of 20.
            answers.Rows.Add(full1, point1, 1, 10m);
            answers.Rows.Add(none1, point1, 2, 0m);
            answers.Rows.Add(full2, point2, 1, 10m);
            answers.Rows.Add(none2, point2, 2, 0m);
            DataTable results = Table(ds, "STKontrollergebnisse", "PK_Kontrollergebnis", typeof(int), "Bezeichnung", typeof(string));
            results.Rows.Add(1, "fulfilled");
            results.Rows.Add(2, "not fulfilled");
            // These tables get no rows; only their columns are given.
            Table(ds, "KontrolleChecklisteUeberpruefungsMethode", "PK_Kontrolle", typeof(Guid), "FK_KontrolleCheckliste", typeof(Guid));
            Table(ds, "CheckListeZuUeberpruefungsMethode", "FK_Checkliste", typeof(Guid));
            Table(ds, "KonZertPrioritaeten", "FK_ST", typeof(int), "von", typeof(decimal), "bis", typeof(decimal), "abzug", typeof(decimal));
            Table(ds, "KontrollErgebnisZuKontrolle", "FK_Kontrolle", typeof(Guid), "ErfGradVon", typeof(decimal), "ErfGradBis", typeof(decimal), "ZE", typeof(bool), "KO", typeof(bool), "FK_KontrollErgebnis", typeof(Guid));
            // Reihung orders the ratings: "high" with 3 ranks above "low" with 1.
            DataTable ratings = Table(ds, "STInspectionRiskRating", "PK_ST", typeof(int), "Bezeichnung", typeof(string), "Reihung", typeof(int));
            ratings.Rows.Add(1, "low", 1);
            ratings.Rows.Add(2, "high", 3);
            // Verbindlich true makes a missing answer count as non-optional, which is what
            // CountNonOptional counts in the last test.
            Table(ds, "WorkflowValidators", "PK_KonZertWorkFlowValidation", typeof(Guid), "ValidierungsText", typeof(string), "Verbindlich", typeof(bool))
                .Rows.Add(Validator, "Not answered: {0}", true);
            Table(ds, "KDLWorkflowValidators", "PK_KonZertWorkFlowValidation", typeof(Guid), "FK_KonZertDienstleistung", typeof(Guid), "Verbindlich", typeof(bool));
            Table(ds, "KontrollbegleitungZuEinstiegsseite", "BegleitungName", typeof(string), "FunktionsName", typeof(string), "FK_Kontrollbegleitung", typeof(int));
            Table(ds, "AuditbegleitungZuEinstiegsseite", "BegleitungName", typeof(string), "FunktionsName", typeof(string), "FK_Auditbegleitung", typeof(int));
            Table(ds, "KontrollZeitZuEinstiegsSeite", "PK_KontrollZeitZuEinstiegsSeite", typeof(Guid));
            Table(ds, "KontrolleCheckListeZuAbweichungMassnahme", "PK_KontrolleCheckListeZuAbweichungMassnahme", typeof(Guid), "FK_KontrolleCheckliste", typeof(Guid), "FK_Kontrolle", typeof(Guid), "ID_CheckListeZuAbweichungZuMassnahme", typeof(Guid));
            Table(ds, "STMemoSubject", "PK_ST", typeof(int), "FK_STParent", typeof(int));
            Table(ds, "Notizen", "PK_Notizen", typeof(Guid), "FK_Person", typeof(Guid), "Betreff", typeof(string));

            using (var stream = new MemoryStream())
            {
                storage.Save(stream);
                // Rewound so that Import reads the saved Xml from its start and not from the end
                // of the stream.
                stream.Position = 0;
                // As DownloadOrderCommand hands a downloaded order to the store.
                InspectionOrderStorage.Instance.Import(orderId + ".xml", stream);
            }
        }

        [Fact]
        public void AnOrderInTheOrderFolderIsListedAndOpens()
        {
            WriteOrder(true);

            // Single() works because the constructor emptied the folder. A newly imported order
            // has the status Normal.
            InspectionOrderStorageItem item = InspectionOrderStorage.Instance.Items.Single();
            Assert.Equal(new object[] { orderId, "Hof Muster", "K-17", StorageItemStatus.Normal },
                new object[] { item.ID, item.CustomerName, item.InspectionNo, item.Status });

            // Loading goes back to the stored file, so this checks what was imported and not the
            // in-memory DataSet.
            InspectionOrder order = InspectionOrderStorage.Instance.Load(orderId);
            Assert.Equal(kontrolle, order.Kontrollen.Single().ID);
        }

        [Fact]
        public void ACompleteOrderValidatesAndGetsItsFulfilmentDegreeAndRiskRating()
        {
            WriteOrder(true);
            InspectionOrder order = InspectionOrderStorage.Instance.Load(orderId);

            // With both points answered, the required-answer validator has nothing to report.
            Assert.Equal(0, Validators.ValidateOrder(order).Items.Count);
            order.RefreshRiskRating();
            order.Save();

            // Loaded again from the store, so the values checked below are the ones written by
            // Save.
            DataSet saved = InspectionOrderStorage.Instance.Load(orderId).Storage.Data;
            // 10 of 20 points: 50 %; the inspection's rating "high" (Reihung 3) is the order's.
            Assert.Equal(50m, saved.Tables["Kontrolle"].Rows[0]["ErfGradZE"]);
            // Skip(4).Take(2) picks InspectionRiskRating and InspectionRiskRatingCalculated from
            // the header row laid out in WriteOrder.
            Assert.Equal(new object[] { "high", 3 }, saved.Tables["HeaderData"].Rows[0].ItemArray.Skip(4).Take(2).ToArray());
            InspectionOrderStorage.Instance.Refresh(); // as the order form does after saving
            // After the save the item no longer matches the imported file, and the status shows
            // this as Modified.
            Assert.Equal(StorageItemStatus.Modified, InspectionOrderStorage.Instance.Items.Single().Status);
        }

        [Fact]
        public void TheDefaultReportDataSetHoldsTheOrderAndItsChecklist()
        {
            WriteOrder(true);
            InspectionOrder order = InspectionOrderStorage.Instance.Load(orderId);

            // As PrintInspectionReportCommand creates the configured loader and hands the result to "OpenReport".
            var report = (DataSetReportDatasource)new DefaultReportDatasourceLoader().Load(order);

            var data = (DefaultReportDatasource)report.Data;
            Assert.Equal("Hof Muster", ((DefaultReportDatasource.EntryPageRow)data.EntryPage.Rows[0]).InspectedClient);
            // Three rows: the module and its two points, one for each KontrolleCheckListe row.
            Assert.Equal(3, data.Checklist.Rows.Count);
        }

        [Fact]
        public void AMissingRequiredAnswerIsReportedAndTheOrderIsNotComplete()
        {
            WriteOrder(false);
            InspectionOrder order = InspectionOrderStorage.Instance.Load(orderId);

            ValidationResult result = Validators.ValidateOrder(order);

            // One required gap, point 2, which was left with no answer.
            Assert.Equal(1, result.CountNonOptional);
            Assert.Equal("Not answered: 1.2 Lager sauber", result.Items.Single().Message);
            // An order that fails required validation stays unfinished, both on the order itself
            // and in the store's list.
            Assert.False(order.Finished);
            Assert.NotEqual(StorageItemStatus.Finished, InspectionOrderStorage.Instance.Items.Single().Status);
        }
    }
}
