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
        static string LastCall(Action load)
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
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
            DbCallTrace call = RuntimeTracing.GetDbCalls().Last();
            Assert.NotSame(before, call);
            Assert.Contains("SqlException", call.Log);
            return call.SqlCall;
        }

        [Fact]
        public void Certification_order_loads_through_the_ZertAuftrag_procedure()
        {
            var auftrag = new Zertauftrag();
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
            var dt = new DataTable();
            dt.Columns.Add("PK_ZertObjektType", typeof(int)); dt.Columns.Add("ZertObjektType", typeof(string));
            dt.Columns.Add("FK_SystemFileKategorie", typeof(int)); dt.Columns.Add("FK_FilemanagerForm", typeof(int));
            DataRow trainer = dt.Rows.Add((int)ZertObjektTypen.Trainer, "Trainer", 11, null);
            DataRow infra = dt.Rows.Add((int)ZertObjektTypen.Infrastruktur, "Infrastruktur", null, (int)FilemanagerFormKey.Scope);
            DataRow set = dt.Rows.Add((int)ZertObjektTypen.Courseware, "Courseware", 12, (int)FilemanagerFormKey.Scope);

            Assert.Equal(Tuple.Create(3061368, FilemanagerFormKey.TrainerDokumente), new ZertObjektInfo(trainer).GetSysFileArt());
            Assert.Equal(Tuple.Create(3080795, FilemanagerFormKey.Infrastruktur), new ZertObjektInfo(infra).GetSysFileArt());
            Assert.Equal(Tuple.Create(12, FilemanagerFormKey.Scope), new ZertObjektInfo(set).GetSysFileArt());
        }

        class NoSave : DataAccessBaseObject
        {
            public override void Update(DataTable daten) { daten.AcceptChanges(); }
        }

        class Sop : SOP
        {
            protected override IDataAccessObject getDataAccessObject(string name, bool t1) { return new NoSave(); }
        }

        [Fact]
        public void Editing_the_shown_active_version_makes_no_second_set_of_drafts()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            Midetec.eCLib.MetadatenBroker.CheckMetadaten(typeof(Sop).FullName);
            var sop = new Sop();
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
            DataTable shown = versions.Clone();
            shown.TableName = SOP._SOP + sop.Identifier;
            shown.ImportRow(versions.Rows.Find(active));
            sop.DsDaten.Tables.Add(shown);
            sop.EditVersion(active, "p");

            Assert.Equal(1, versions.Select("RowStateID = -1").Length);
        }
    }
}
