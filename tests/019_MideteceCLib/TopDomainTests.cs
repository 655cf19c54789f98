using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>
    /// Business objects of the eCLib top level (guides, persons, deadlines, mail, processed
    /// products, certificate printing, licence fees, web lists). No SQL Server runs here
    /// (App.config: 127.0.0.1), so the jobs end at the call they build or the error they report.
    /// </summary>
    public class TopDomainTests
    {
        static readonly Guid PkUser = Guid.NewGuid();

        /// <summary>Logs in and marks the metadata of the given objects as loaded (as after a first use).</summary>
        static void Login(params Type[] objects)
        {
            ApplicationSettings.IsDesignMode = false;
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection);
            BusinessBaseObject.Ticket = new TicketExt(PkUser, "de-DE");
            foreach (Type t in objects)
                MetadatenBroker.CheckMetadaten(t.FullName);
        }

        /// <summary>Runs the job with tracing on and returns the last database call it sent.</summary>
        static DbCallTrace Traced(Action job)
        {
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(job);
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            return RuntimeTracing.GetDbCalls().Last();
        }

        static DataTable Table(string name, params string[] columns)
        {
            var dt = new DataTable(name);
            foreach (string c in columns)
                dt.Columns.Add(c.Split(':')[0], c.EndsWith(":g") ? typeof(Guid) : c.EndsWith(":b") ? typeof(bool) : c.EndsWith(":d") ? typeof(DateTime) : c.EndsWith(":i") ? typeof(int) : typeof(string));
            return dt;
        }

        /// <summary>Answers every load with one row per call, keyed by the first value.</summary>
        class RowPerCallDao : DataAccessBaseObject
        {
            readonly string name;
            public RowPerCallDao(string name) { this.name = name; }
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable(name);
                dt.Columns.Add("PK_Item", typeof(string));
                dt.Columns.Add("FK_CustomFieldSet", typeof(string));
                dt.Rows.Add(Guid.NewGuid().ToString(), param[0]);
                setPK(dt);
                return dt;
            }
        }

        class GroupsWithHistory : PersonCustomFieldGroups
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new RowPerCallDao(name); }
        }

        [Fact]
        public void Custom_field_history_gathers_the_items_of_every_group_in_one_table()
        {
            Login(typeof(GroupsWithHistory));
            var groups = Table("PersonCustomFieldGroups", "Name", "PK_CustomFieldSet:g", "FK_Objekt:g", "FK_ObjektModus:i");
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            groups.Rows.Add("B", b, Guid.NewGuid(), 0);
            groups.Rows.Add("A", a, Guid.NewGuid(), 0);

            var bo = new GroupsWithHistory();
            bo.ReLoadAllHistoryItems(groups);
            bo.ReLoadAllHistoryItems(groups);   // a reload starts again from an empty table

            var items = bo.DtCustomFieldResultHistoryItems.Rows.Cast<DataRow>().Select(r => (string)r["FK_CustomFieldSet"]).ToArray();
            Assert.Equal(new[] { a.ToString(), b.ToString() }.OrderBy(x => x), items.OrderBy(x => x));
        }

        [Fact]
        public void Deadline_due_date_is_the_maximum_date_else_the_span_from_its_start()
        {
            Login(typeof(SanktionUndFristenManagement), typeof(FristenFilter));
            var sf = new SanktionUndFristenManagement(Guid.NewGuid().ToString(), PkUser.ToString(), null, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None);
            var dt = Table("Frist", "MaxDatum:d", "FristVonDatum:d", "Frist:i", "Zeiteinheit", "FaelligAm:d");
            var von = new DateTime(2024, 1, 31);

            DataRow max = dt.Rows.Add(new DateTime(2024, 5, 1), von, 3, "W");
            DataRow weeks = dt.Rows.Add(null, von, 3, "W");
            DataRow months = dt.Rows.Add(null, von, 1, "M");
            DataRow noUnit = dt.Rows.Add(null, von, 3, null, new DateTime(2024, 3, 3));
            foreach (DataRow r in dt.Rows)
                sf.UpdateFaelligkeitsdatum(r);

            Assert.Equal(new DateTime(2024, 5, 1), max["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 2, 21), weeks["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 2, 29), months["FaelligAm"]);
            Assert.Equal(new DateTime(2024, 3, 3), noUnit["FaelligAm"]);
        }

        [Fact]
        public void Deadline_is_loaded_through_the_Fristenmanagement_procedure()
        {
            Login(typeof(SanktionUndFristenManagement), typeof(FristenFilter));
            var sf = new SanktionUndFristenManagement(Guid.NewGuid().ToString(), PkUser.ToString(), null, ValnoVio.eCInterfaces.Checkliste.KontrollModusEnum.None);

            var call = Traced(() => sf.GetDatenFrist(Guid.NewGuid()));

            Assert.Equal("exec eCert_Fristenmanagement@Sel", call.SqlCall);
        }

        [Fact]
        public void Master_checklist_takes_a_child_guide_once_and_a_failed_release_leaves_it_not_current()
        {
            Login(typeof(MasterCL));
            var master = new MasterCL();
            var children = Table("MasterCLZuChildLeitfaden", "PK_MasterCLZuChildLeitfaden:g", "FK_LeitfadenChild:g", "FK_MasterCL:g", "LeitfadenChild");
            children.PrimaryKey = new[] { children.Columns[0] };
            var version = Table("MasterCL", "PK_MasterCL:g", "ID_MasterCL:g", "FK_LeitfadenMaster:g", "FK_SanktionsStufenModell:g", "IsAktuell:b", "FK_FreigabeDurch:g", "FreigabeDurch", "FreigabeAm:d");
            Guid pkMaster = Guid.NewGuid(), child = Guid.NewGuid();
            version.Rows.Add(pkMaster, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), false);
            version.AcceptChanges();
            master.DsDaten.Tables.Add(children);
            master.DsDaten.Tables.Add(version);
            master.ReadIDs();

            master.AddChildLeitfaden(child, "Kapitel");
            master.AddChildLeitfaden(child, "Kapitel");
            Assert.Equal(pkMaster, children.Rows.Cast<DataRow>().Single()["FK_MasterCL"]);

            Assert.Throws<SqlException>(() => master.VersionFreigeben());
            Assert.False(master._IsAktuell);
            Assert.Equal(PkUser, version.Rows[0]["FK_FreigabeDurch"]);
        }

        [Fact]
        public void Batch_mail_row_is_owned_and_numbered_on_save_and_a_template_loads_its_texts_first()
        {
            Login(typeof(Postsammelausgang));
            var batch = new Postsammelausgang();
            var rows = Table("PostSammelausgang", "PK_Postsammelausgang:g", "ST_Prioritaet:i", "LfdNr", "ST_Art:i", "Ausgangsdatum:d", "Betreff", "MemoHtml", "TimeStamp:d", "AccessMode:i", "MailMerge:b", "FK_Vorlage:g");
            batch.DsDaten.Tables.Add(rows);

            batch.CreatePostsammelausgangRow(Guid.NewGuid(), Guid.Empty, null);
            DataRow row = rows.Rows.Cast<DataRow>().Single();
            Assert.Equal((int)PostAccessMode.Owner, row["AccessMode"]);
            Assert.Equal((int)PosteintragTyp.Postsammelausgang, row["ST_Art"]);
            Assert.Equal("", row["LfdNr"]);
            Assert.Equal("", row["Betreff"]);

            var call = Traced(() => batch.CreatePostsammelausgangRow(Guid.NewGuid(), Guid.NewGuid(), "fr"));
            Assert.Equal("exec eCert_VorlagenTexte@Sel", call.SqlCall);
            Assert.Single(rows.Rows);
        }

        [Fact]
        public void Processed_product_brands_load_through_their_procedure_and_missing_notes_block_saving()
        {
            Login(typeof(VerarbeitungsproduktZuBrands));
            var brands = new VerarbeitungsproduktZuBrands();
            Assert.Equal("exec eCert_VerarbeitungsproduktZuBrands@Sel", Traced(() => brands.GetDaten(Guid.NewGuid())).SqlCall);

            var brand = Table("Brand", "PK_Brand:g", "Bezeichnung");
            brand.PrimaryKey = new[] { brand.Columns[0] };
            var links = Table("VerarbeitungsproduktZuBrands", "FK_Brand:g", "AnmerkungErforderlich:b", "Anmerkung");
            Guid bio = Guid.NewGuid(), demeter = Guid.NewGuid(), frei = Guid.NewGuid();
            brand.Rows.Add(bio, "Bio"); brand.Rows.Add(demeter, "Demeter"); brand.Rows.Add(frei, "Frei");
            links.Rows.Add(bio, true, null);
            links.Rows.Add(demeter, true, "");
            links.Rows.Add(frei, false, null);
            brands.DsDaten.Tables.Add(brand);
            brands.DsDaten.Tables.Add(links);

            Assert.Equal("Bio, Demeter", brands.checkCanSave());
            links.Rows[0]["Anmerkung"] = "geprüft";
            Assert.Equal("Demeter", brands.checkCanSave());
        }

        [Fact]
        public void Certificate_print_reads_its_services_in_the_old_joined_and_the_separated_form()
        {
            Login(typeof(ZertifikatDruck));
            var druck = new ZertifikatDruck();
            var dt = Table("ZertifizierungDruck", "FK_KonZertDienstleistungen");
            druck.DsDaten.Tables.Add(dt);
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();

            dt.Rows.Add(a.ToString() + b + a);
            Assert.Equal(new[] { a, b }, druck.ReadKDLsFromDataRow());
            dt.Rows[0][0] = b + "|" + a + "|";
            Assert.Equal(new[] { b, a }, druck.ReadKDLsFromDataRow());
        }

        [Fact]
        public void Turnover_automation_loads_all_rules_and_takes_a_responsibility_once_and_can_take_it_again_after_removal()
        {
            Login(typeof(UmsatzDeklarationAutomation));
            var auto = new UmsatzDeklarationAutomation();
            Assert.Equal("exec eCert_UmsatzDeklarationAutomation@Sel", Traced(() => auto.GetDaten()).SqlCall);
            var recipients = Table(UmsatzDeklarationAutomation.UMSATZDEKLARATIONAUTOMATIONEMPFAENGER, "PK_UmsatzDeklarationAutomationEmpfaenger:g", "FK_UmsatzDeklarationAutomation:g", "FK_Objekt:g", "ObjektTyp:i");
            auto.DsDaten.Tables.Add(recipients);
            Guid rule = Guid.NewGuid(), resp = Guid.NewGuid();

            auto.AddVerantwortlichkeit(rule, resp, "QS");
            auto.AddVerantwortlichkeit(rule, resp, "QS");
            Assert.Equal((int)VerantwortlichkeitObjektTyp.Kategorie, recipients.Rows.Cast<DataRow>().Single()["ObjektTyp"]);

            recipients.AcceptChanges();
            auto.RemoveVerantwortlichkeit(rule, resp, "QS");
            Assert.False(auto.HasVerantwortlichkeit(rule, resp));
            auto.AddVerantwortlichkeit(rule, resp, "QS");
            Assert.True(auto.HasVerantwortlichkeit(rule, resp));
        }
    }
}
