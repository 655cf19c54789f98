using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DocumentManagerBase;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib.ARM;
using Midetec.eCLib.ZertAuftrag;
using Xunit;

namespace Tests.ECLibSub
{
    /// <summary>
    /// Certification orders and the supply-chain analysis: the business object builds its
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
    }
}
