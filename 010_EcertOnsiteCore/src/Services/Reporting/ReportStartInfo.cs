/*
 * Carries the inputs for starting one report: its parameters, name, id and file-manager keys, the
 * data source and mode, and flags for asynchronous and online runs with an optional completion
 * callback.
 */
using System;
using System.Collections.Generic;

namespace Ecert.Onsite.Core.Services.Reporting
{
    public class ReportStartInfo
    {
        public ReportStartInfo()
        {
            Parameters = new List<ReportParameter>();
        }

        #region Properties

        /// <summary>
        /// Created empty in the constructor and only filled in place, never replaced.
        /// </summary>
        public List<ReportParameter> Parameters { get; private set; }

        public string Reportname { get; set; }

        public string Subject { get; set; }

        public Guid ReportId { get; set; }

        public int? FilemanagerFormKey { get; set; }

        public int? Systemfileart { get; set; }

        public IReportDatasource Datasource { get; set; }

        public ReportMode Mode { get; set; }

        public bool Async { get; set; }

        public bool IsOnline { get; set; }

        public AsyncCallback AsyncCallback { get; set; }

        #endregion
    }
}
