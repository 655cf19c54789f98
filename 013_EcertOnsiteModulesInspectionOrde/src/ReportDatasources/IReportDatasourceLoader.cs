/*
 * Turns an arbitrary datasource object into an IReportDatasource for reporting.
 */
namespace Ecert.Onsite.Modules.InspectionOrder.ReportDatasources {
	using Ecert.Onsite.Core.Services.Reporting;

	public interface IReportDatasourceLoader {
		IReportDatasource Load(object datasource);
	}
}
