using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using IDataAccessLayerBase;
using Midetec.Core.Diagnostics;
using Midetec.eCLib;
using Midetec.eCLib.QMHandbuch;
using Midetec.eCLib.Quotation;
using Midetec.eCLib.SCM;
using Midetec.eCLib.SelfAssessment;
using Midetec.eCLib.SupplierManagement;
using ValnoVio.eCLib.CO2;
using Xunit;

namespace Tests.ECLibSub
{
    /// <summary>
    /// One business object per domain: its load or save builds the data-access object and the
    /// procedure call; SQL Server is not here, so the call ends in the connection error, which the
    /// run-time trace keeps together with the call.
    /// </summary>
    public class SubDomainTests
    {
        static string LastCall(Action work)
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            DBConnectionInfo.SetConnection(DBConnectionInfo.DefaultDBConnection); // 127.0.0.1 in App.config
            RuntimeTracing.IsEnabled = true;
            try
            {
                Assert.Throws<SqlException>(work);
            }
            finally
            {
                RuntimeTracing.IsEnabled = false;
            }
            DbCallTrace call = RuntimeTracing.GetDbCalls().Last();
            Assert.Contains("SqlException", call.Log);
            return call.SqlCall;
        }

        /// <summary>The program loads an object's lookups once per process; here they count as loaded.</summary>
        static void LookupsLoaded<T>() { MetadatenBroker.CheckMetadaten(typeof(T).FullName); }

        [Fact]
        public void Purchase_transaction_loads_its_header_by_key()
        {
            LookupsLoaded<PurchaseTransaction>();
            Assert.Equal("exec eCert_SupplierManagementPurchaseTransaction@Sel", LastCall(() => new PurchaseTransaction(Guid.NewGuid())));
        }

        [Fact]
        public void Quotation_search_loads_through_the_search_procedure()
        {
            LookupsLoaded<QuotationSearch>();
            var search = new QuotationSearch();
            Assert.Equal("exec eCert_QuotationSearch@Sel", LastCall(() => search.Search(Guid.NewGuid(), Guid.Empty, null, QuotationType.Quotation, 1)));
        }

        [Fact]
        public void Supply_chain_customer_search_loads_by_name()
        {
            Assert.Equal("exec eCert_SCMKundenSuche@Sel", LastCall(() => new SCMKundenSuche().GetDaten("Hof")));
        }

        [Fact]
        public void Self_assessment_import_loads_the_rows_of_the_named_business_object()
        {
            var import = new SelfAssessmentDataImport { FK_SelfAssessmentAuftrag = Guid.NewGuid() };
            Assert.Equal("exec eCert_SelfAssessmentBetrieb@Sel", LastCall(() => import.GetDatenCompareRows("Betrieb", "SelfAssessmentBetrieb")));
        }

        [Fact]
        public void Quality_documents_load_through_their_procedure()
        {
            Assert.Equal("exec eCert_QMHandbuchQualitaetsdokumente@Sel", LastCall(() => new QMHandbuchQualitaetsdokumente().GetDaten(new[] { Guid.NewGuid().ToString() })));
        }

        [Fact]
        public void CO2_export_prepares_its_job_rows_in_the_export_process_table()
        {
            Assert.Equal("exec eCert_CO2ExportProcess@Sel", LastCall(() => new CO2ProcessExport(new DataSet()).PrepareExport()));
        }

        [Fact]
        public void Login_starts_with_the_configured_hashing_algorithm()
        {
            Assert.Equal("exec eCert_LoadEinstellungModul@Sel", LastCall(() => Midetec.eCLib.Ticket.TicketFactory.CreateInstance("anna", "geheim", "127.0.0.1")));
        }

        [Fact]
        public void Export_starts_by_loading_the_tables_of_the_users_export_definition()
        {
            var exporter = new Midetec.eCLib.PExport.ExporterBase(new Midetec.eCLib.PExport.ExportPropertiesBase { PK_ExportUser = Guid.NewGuid() });
            Assert.Equal("exec eCert_ExportExportTabellen@Sel", LastCall(() => exporter.StartExport()));
        }

        [Fact]
        public void Data_service_is_loaded_from_its_stored_configuration()
        {
            Assert.Equal("exec eCert_DataServices@Sel", LastCall(() => ValnoVio.eCLib.DataServices.DataService.LoadService(Guid.NewGuid())));
        }
    }
}
