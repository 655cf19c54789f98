/*
 * Wraps a DataSet as a report data source whose Name is always the fixed class name.
 */
using System.Data;

namespace Ecert.Onsite.Core.Services.Reporting
{
	public class DataSetReportDatasource : IReportDatasource
	{
		public DataSetReportDatasource(DataSet data)
		{
			Data = data;
		}

		public string Name { get { return "DataSetReportDatasource"; } }

		public DataSet Data { get; private set; }
	}
}
