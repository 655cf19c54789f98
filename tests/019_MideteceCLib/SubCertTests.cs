/*
 * Tests of the certification library's business objects, in two kinds. Some let a load run against
 * the configured connection and read the procedure name from the run-time trace. Others subclass a
 * business object and override getDataAccessObject with small data-access classes defined here,
 * which answer fixed tables or accept changes instead of writing. Those tests then check the
 * tables or keys the object leaves behind. Most set design mode off and a fresh ticket first, and
 * several register metadata under the subclass's name before building it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using DocumentManagerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib.ARM;
using Midetec.eCLib.ZertAuftrag;
using Xunit;

namespace Tests.ECLibSub
{
    /// <summary>
    /// Certification orders, the supply-chain analysis and its SOPs: the business object builds its
    /// data-access object and procedure call; SQL Server is not here, so the call ends in the
    /// connection error, which the run-time trace keeps together with the call.
    /// </summary>
    public class SubCertTests
    {
        /// <summary>
        /// The load must throw SqlException. Tracing is on only for that call and is turned off in
        /// finally even when the assert fails. The trace that follows must be a new one whose log
        /// holds the exception, and its SqlCall text is returned, for example "exec
        /// eCert_ZertAuftrag@Sel".
        /// </summary>
        static string LastCall(Action load)
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            // The last trace is taken before tracing is turned on, so the NotSame check shows the
            // load added one; when there was none, before is null and any new call passes.
            DbCallTrace before = RuntimeTracing.GetDbCalls().LastOrDefault();
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(load);
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            // Last() throws if no call was traced at all.
            DbCallTrace call = RuntimeTracing.GetDbCalls().Last();
            Assert.NotSame(before, call);
            Assert.Contains("SqlException", call.Log);
            return call.SqlCall;
        }

        [Fact]
        public void Certification_order_loads_through_the_ZertAuftrag_procedure()
        {
            var auftrag = new Zertauftrag();
            // The key is random; the procedure name is fixed before the connection fails, so no
            // row needs to exist.
            Assert.Equal("exec eCert_ZertAuftrag@Sel", LastCall(() => auftrag.GetDatenZertAuftrag(Guid.NewGuid())));
        }

        [Fact]
        public void Supply_chain_analysis_searches_through_the_SelSuche_procedure()
        {
            Analysis analysis = SubJobTests.WithLookupCache(() => new Analysis());
            Assert.Equal("exec eCert_ARM_AnalysisFoGStatus@SelSuche",
                LastCall(() => analysis.GetDatenFoG(null, null, Guid.NewGuid(), 25)));
        }

        [Fact]
        public void Certification_object_without_form_takes_the_fixed_category_and_form_of_its_type()
        {
            // There are three type rows: one with a category and no form, one with a form and no
            // category, and one with both.
            var dt = new DataTable();
            dt.Columns.Add("PK_ZertObjektType", typeof(int)); dt.Columns.Add("ZertObjektType", typeof(string));
            dt.Columns.Add("FK_SystemFileKategorie", typeof(int)); dt.Columns.Add("FK_FilemanagerForm", typeof(int));
            DataRow trainer = dt.Rows.Add((int)ZertObjektTypen.Trainer, "Trainer", 11, null);
            DataRow infra = dt.Rows.Add((int)ZertObjektTypen.Infrastruktur, "Infrastruktur", null, (int)FilemanagerFormKey.Scope);
            DataRow set = dt.Rows.Add((int)ZertObjektTypen.Courseware, "Courseware", 12, (int)FilemanagerFormKey.Scope);

            // The trainer row's own category 11 is not returned; its fixed pair is. Only the row
            // with both category and form gets back its own 12 and Scope.
            Assert.Equal(Tuple.Create(3061368, FilemanagerFormKey.TrainerDokumente), new ZertObjektInfo(trainer).GetSysFileArt());
            Assert.Equal(Tuple.Create(3080795, FilemanagerFormKey.Infrastruktur), new ZertObjektInfo(infra).GetSysFileArt());
            Assert.Equal(Tuple.Create(12, FilemanagerFormKey.Scope), new ZertObjektInfo(set).GetSysFileArt());
        }

        /// <summary>
        /// Update accepts the given table's changes instead of writing them. GetChanges() on a
        /// table is therefore null afterwards only if Update reached that table.
        /// </summary>
        class NoSave : DataAccessBaseObject
        {
            public override void Update(DataTable daten) { daten.AcceptChanges(); }
        }

        class Sop : SOP
        {
            /// <summary>
            /// The SOP's data access is replaced by NoSave, so the edit never writes.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new NoSave(); }
        }

        [Fact]
        public void Editing_the_shown_active_version_makes_no_second_set_of_drafts()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            Midetec.eCLib.MetadatenBroker.CheckMetadaten(typeof(Sop).FullName);
            var sop = new Sop();
            // There are two versions of one SOP: the active one with RowStateID 0 and a draft with
            // -1. AcceptChanges leaves both unchanged before the edit.
            DataTable versions = sop.DsDaten.Tables.Add(SOP._SOP);
            foreach (string c in new[] { "SOP_ID", "FK_Person", "FK_KDL", "Name", "VersionName" })
                versions.Columns.Add(c);
            versions.Columns.Add("PK_Sop", typeof(Guid));
            versions.Columns.Add("RowStateID", typeof(int));
            versions.Columns.Add("isNew", typeof(bool));
            versions.PrimaryKey = new[] { versions.Columns["PK_Sop"] };
            Guid active = Guid.NewGuid();
            versions.Rows.Add("1", "p", "k", "SOP", "V1", active, 0, false);
            versions.Rows.Add("1", "p", "k", "SOP", "Neu", Guid.NewGuid(), -1, false);
            versions.AcceptChanges();

            // The view works on its one-row copy of the active version (GetDatenForSpecificVersion).
            sop.Identifier = "Actual";
            // Clone copies the columns without rows, and ImportRow adds the active version, giving
            // the table named SOP._SOP + "Actual".
            DataTable shown = versions.Clone();
            shown.TableName = SOP._SOP + sop.Identifier;
            shown.ImportRow(versions.Rows.Find(active));
            sop.DsDaten.Tables.Add(shown);
            sop.EditVersion(active, "p");

            // Only the existing draft may carry -1 after the edit; a second draft would make this
            // 2.
            Assert.Equal(1, versions.Select("RowStateID = -1").Length);
        }
    

        /// <summary>Answers the first load of a request with a submitted one, later loads with none.</summary>
        class OneRequestDao : DataAccessBaseObject
        {
            /// <summary>
            /// The count lives in the instance. Because `loads++ == 0` compares before it
            /// increments, only the first call answers with the submitted, closed request of type
            /// 2.
            /// </summary>
            int loads;
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(ZertAntrag._ZertAntrag);
                foreach (string c in new[] { "PK_ZertAntrag", "FK_ZertAuftrag", "FK_ZertAuftragVersion", "FK_Kunde", "FK_Person" })
                    dt.Columns.Add(c, typeof(Guid));
                dt.Columns.Add("ZertAntragNummer"); dt.Columns.Add("ZertAntragType"); dt.Columns.Add("FK_ZertAntragType", typeof(int));
                dt.Columns.Add("eingereicht", typeof(bool)); dt.Columns.Add("abgeschlossen", typeof(bool));
                if (loads++ == 0)
                    dt.Rows.Add(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), "A-1", "Erstantrag", 2, true, true);
                return dt;
            }
        }

        class Antrag : ZertAntrag
        {
            /// <summary>
            /// One dao is kept for the whole object, so its count carries across loads; a new one
            /// per call would answer every load with the row.
            /// </summary>
            readonly OneRequestDao dao = new OneRequestDao();
            protected override IDataAccessObject getDataAccessObject(string name) { return dao; }
        }

        [Fact]
        public void Request_key_that_finds_no_row_leaves_nothing_of_the_previous_request_in_the_keys()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var antrag = new Antrag();
            // The first load fills the keys from the request row; the second, with another key,
            // finds no row.
            antrag.GetDaten(Guid.NewGuid());

            ZertAntragKeys keys = antrag.GetDaten(Guid.NewGuid());

            // The expected text keeps nothing of the first request's "A-1" or "Erstantrag".
            Assert.Equal(" - ", antrag.GetFormularText());
            // All three keys must be back at their defaults after the empty load.
            Assert.False(keys.Eingereicht || keys.Abgeschlossen || keys.FK_ZertAntragType != 0);
        }

        /// <summary>Answers every load with an empty table of the asked name.</summary>
        class EmptyTableDao : DataAccessBaseObject
        {
            /// <summary>
            /// Every call gets a new empty table with the asked name and one FK_ZertPerson column,
            /// so each load finds no rows.
            /// </summary>
            public override DataTable GetDaten(string[] param, string tableName)
            {
                var dt = new DataTable(tableName);
                dt.Columns.Add("FK_ZertPerson", typeof(Guid));
                return dt;
            }
        }

        class AntragTrainer : ZertAntragZuZertPerson
        {
            public AntragTrainer(ZertObjektInfo info) : base(info) { }
            protected override IDataAccessObject getDataAccessObject(string name) { return new EmptyTableDao(); }
        }

        [Fact]
        public void Request_modules_of_the_trainers_load_a_second_time_on_the_same_object()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var types = new DataTable();
            types.Columns.Add("PK_ZertObjektType", typeof(int)); types.Columns.Add("ZertObjektType", typeof(string));
            var trainer = new AntragTrainer(new ZertObjektInfo(types.Rows.Add((int)ZertObjektTypen.Trainer, "Trainer")));
            var keys = new ZertAntragKeys(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            // The data is loaded once and the modules twice on the same object; the test passes if
            // the second module load does not throw and the table is still there.
            trainer.GetDaten(keys, Guid.Empty);

            trainer.LoadZertAntragModule(keys, Guid.Empty);
            trainer.LoadZertAntragModule(keys, Guid.Empty);

            Assert.True(trainer.DsDaten.Tables.Contains(ZertAntragZuZertPerson._ZertAuftragZuKDLZuZertObjektType));
        }

        [Fact]
        public void Objects_of_an_order_or_application_are_listed_once_per_type_without_the_master_lines()
        {
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var auftrag = new Zertauftrag();
            var antrag = new ZertAntrag();
            Guid master = Guid.NewGuid();
            // Both objects get the same rows: one master line without a master key, two trainer
            // lines and one courseware line under the master.
            foreach (DataTable dt in new[] { auftrag.DsDaten.Tables.Add(Zertauftrag._ZertAuftragObjekteJeKDL), antrag.DsDaten.Tables.Add(ZertAntrag._ZertAntragObjekteJeKDL) })
            {
                dt.Columns.Add("FK_ZertObjektType", typeof(int)); dt.Columns.Add("ZertObjektType", typeof(string));
                dt.Columns.Add("FK_MasterZertAuftragZuKDL", typeof(Guid));
                dt.Rows.Add((int)ZertObjektTypen.Trainer, "Trainer", null);   // master line, stored without a master key
                dt.Rows.Add((int)ZertObjektTypen.Trainer, "Trainer", master);
                dt.Rows.Add((int)ZertObjektTypen.Trainer, "Trainer", master);
                dt.Rows.Add((int)ZertObjektTypen.Courseware, "Courseware", master);
            }

            var types = new[] { ZertObjektTypen.Trainer, ZertObjektTypen.Courseware };
            // Trainer comes once and before Courseware, the order of their first lines; the master
            // line adds no entry.
            Assert.Equal(types, auftrag.GetZertObjeke(Guid.Empty, Guid.Empty).Select(o => o.FK_ZertObjektType).ToArray());
            Assert.Equal(types, antrag.GetZertObjeke(Guid.Empty, Guid.Empty).Select(o => o.FK_ZertObjektType).ToArray());
        }

        class KdlJeObjekt : ZertAuftragZuKDLJeZertObjekt
        {
            /// <summary>
            /// The object is built with "Trainer", the same name as the table the test adds.
            /// </summary>
            public KdlJeObjekt(ZertObjektInfo info) : base(info, "Trainer") { }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new NoSave(); }
        }

        class AntragKdlJeObjekt : ZertAntragZuKDLJeZertObjekt
        {
            public AntragKdlJeObjekt(ZertObjektInfo info) : base(info, "Trainer") { }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new NoSave(); }
        }

        [Fact]
        public void Saving_the_services_of_an_object_writes_the_changed_sub_lines_too()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var types = new DataTable();
            types.Columns.Add("PK_ZertObjektType", typeof(int)); types.Columns.Add("ZertObjektType", typeof(string));
            var info = new ZertObjektInfo(types.Rows.Add((int)ZertObjektTypen.Trainer, "Trainer"));
            Midetec.eCLib.MetadatenBroker.CheckMetadaten(typeof(KdlJeObjekt).FullName);
            Midetec.eCLib.MetadatenBroker.CheckMetadaten(typeof(AntragKdlJeObjekt).FullName);
            var auftrag = new KdlJeObjekt(info);
            var antrag = new AntragKdlJeObjekt(info);
            // Each data set is paired with its object's Update, so the same steps run for the
            // order and for the request object.
            foreach (var job in new[] { Tuple.Create(auftrag.DsDaten, (Action)auftrag.Update), Tuple.Create(antrag.DsDaten, (Action)antrag.Update) })
            {
                DataTable lines = job.Item1.Tables.Add("Trainer");
                lines.Columns.Add("PK_ZertAuftragZuKDL", typeof(Guid)); lines.Columns.Add("FK_MasterZertAuftragZuKDL", typeof(Guid));
                lines.Columns.Add("JaNein", typeof(bool));
                // The sub-line table is a renamed clone related by master key, and AcceptChanges
                // leaves the later JaNein edit as its only change.
                DataTable subLines = lines.Clone();
                subLines.TableName = "TrainerChild";
                job.Item1.Tables.Add(subLines);
                Guid pk = Guid.NewGuid();
                lines.Rows.Add(pk, null, true);
                subLines.Rows.Add(Guid.NewGuid(), pk, false);
                lines.ChildRelations.Add("TrainerRel", lines.Columns["PK_ZertAuftragZuKDL"], subLines.Columns["FK_MasterZertAuftragZuKDL"]);
                job.Item1.AcceptChanges();

                subLines.Rows[0]["JaNein"] = true;
                job.Item2();

                // Only the sub line was changed, so a null result shows that Update passed the sub
                // table to NoSave.Update.
                Assert.Null(subLines.GetChanges());
            }
        }

        [Fact]
        public void Each_checked_order_of_a_certificate_gets_only_its_own_checked_services()
        {
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var erstellung = new Midetec.eCLib.Zertifikate.ZertifikatErstellung();
            DataTable dt = erstellung.DsDaten.Tables.Add(Midetec.eCLib.Zertifikate.ZertifikatErstellung._ZertifizierungDruckZuZertAuftrag);
            dt.Columns.Add("FK_ZertAuftrag", typeof(Guid)); dt.Columns.Add("FK_KonZertDienstleistung", typeof(Guid));
            dt.Columns.Add("JaNein", typeof(bool)); dt.Columns.Add("Ebene", typeof(int));
            Guid a = Guid.NewGuid(), b = Guid.NewGuid(), kdlA = Guid.NewGuid(), kdlB = Guid.NewGuid();
            // Each order has a level-0 row without a service and a level-1 row with one service,
            // all of them checked.
            dt.Rows.Add(a, null, true, 0);
            dt.Rows.Add(a, kdlA, true, 1);
            dt.Rows.Add(b, null, true, 0);
            dt.Rows.Add(b, kdlB, true, 1);

            var dic = erstellung.ReadZertAuftragZuKDLDic(false);

            // Each order's list must hold only its own service, not the other order's.
            Assert.Equal(new[] { kdlA }, dic[a]);
            Assert.Equal(new[] { kdlB }, dic[b]);
        }

        [Fact]
        public void Certificates_count_as_assigned_only_while_a_print_row_is_not_deleted()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            Midetec.eCLib.MetadatenBroker.CheckMetadaten(typeof(Midetec.eCLib.Zertifikate.CertificationActionManagementSelection).FullName);
            var ds = new DataSet();
            ds.Tables.Add("FisheryZertifizierungDruck").Columns.Add("PK_ZertifizierungDruck", typeof(Guid));
            // The one print row is accepted, so it starts out unchanged and counts as assigned.
            ds.Tables[0].Rows.Add(Guid.NewGuid());
            ds.AcceptChanges();
            var selection = new Midetec.eCLib.Zertifikate.CertificationActionManagementSelection(ds,
                Midetec.eCLib.Zertifikate.CertificationActionManagementSelection.SelectionType.Certification, Guid.Empty, null, Guid.Empty, Guid.Empty);
            Assert.True(selection.CheckCertificatesAreAssigned());

            // Delete marks the accepted row as deleted without removing it, and such a row must no
            // longer count as assigned.
            selection.Daten.Tables["FisheryZertifizierungDruck"].Rows[0].Delete();
            Assert.False(selection.CheckCertificatesAreAssigned());
        }

        /// <summary>Answers a load with an animal tree of one root and one child entry; saves accept the rows.</summary>
        class AnimalTreeDao : NoSave
        {
            /// <summary>
            /// A root at level 0 and one entry at level 1 under it, accepted so that both start
            /// unchanged; saves go through NoSave's Update.
            /// </summary>
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(Midetec.eCLib.CertMonitor.CertMonitorZuTierstamm._CertMonitorZuTierstamm);
                dt.Columns.Add("PK_CertMonitorZuTierstamm", typeof(Guid)); dt.Columns.Add("FK_CertMonitorZuTierstammVorgaenger", typeof(Guid));
                dt.Columns.Add("Ebene", typeof(int)); dt.Columns.Add("Monitoring", typeof(bool));
                Guid root = Guid.NewGuid();
                dt.Rows.Add(root, null, 0, false);
                dt.Rows.Add(Guid.NewGuid(), root, 1, false);
                dt.AcceptChanges();
                return dt;
            }
        }

        class AnimalFilter : Midetec.eCLib.CertMonitor.CertMonitorZuTierstamm
        {
            /// <summary>
            /// Both overloads are overridden, so loads and saves alike get this dao.
            /// </summary>
            protected override IDataAccessObject getDataAccessObject(string name) { return new AnimalTreeDao(); }
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new AnimalTreeDao(); }
        }

        [Fact]
        public void Saving_the_animal_filter_writes_the_changed_entries_below_the_root()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            Midetec.eCLib.MetadatenBroker.CheckMetadaten(typeof(AnimalFilter).FullName);
            var filter = new AnimalFilter();
            filter.DsDaten.Tables.Add(filter.FilterTableName);
            filter.GetDaten(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
            // The entry below the root is read from the table whose name is the base name with "1"
            // appended.
            DataTable children = filter.DsDaten.Tables[Midetec.eCLib.CertMonitor.CertMonitorZuTierstamm._CertMonitorZuTierstamm + "1"];

            children.Rows[0]["Monitoring"] = true;
            filter.Update();

            // Only that entry was changed, so a null result shows that Update reached the table
            // below the root.
            Assert.Null(children.GetChanges());
        }
    }
}
