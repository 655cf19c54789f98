namespace Ecert.Onsite.Core.Services.Reporting
{
    /// <summary>
    /// Interface für einen Report-Datasource
    /// </summary>
    public interface IReportDatasource
    {
        /// <summary>
        /// Eigenschaft stellt den Namen des Datasources bereit. Dieser wird
        /// im Report aufgelöst.
        /// </summary>
        string Name { get; }
    }
}
