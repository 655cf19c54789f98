/*
 * Opens a report through the reporting service registered in the current service manager and
 * returns a result that carries the opened report's AsyncResult. Execute expects an
 * OpenReportCommandArgument, and any other argument type fails at the cast.
 */
namespace Ecert.Onsite.Modules.Reporting.Commands
{
    using Ecert.Onsite.Core.Commands;
    using Ecert.Onsite.Core.Commands.Reporting;
    using Ecert.Onsite.Core.Services;

    public class OpenReportCommand : Command 
    {
        #region Public Methods

        public override CommandResult Execute(CommandArgument args)
        {
            OpenReportCommandResult cres = new OpenReportCommandResult();

            OpenReportCommandArgument cargs = (OpenReportCommandArgument)args;
            var reportHandle =  ServiceManager.Current.GetService<Core.Services.Reporting.IReportingService>().OpenReport(cargs);            
            if (reportHandle != null)
            {
                cres.AsyncResult = reportHandle.AsyncResult;
            }

            // Success is set even when OpenReport returns no handle; in that case AsyncResult is
            // simply left unset.
            cres.Success = true;
            return cres;
        }

        #endregion

        #region Public Properties

        public override System.Type ArgumentType
        {
            get { return typeof(OpenReportCommandArgument); }
        }



        public override System.Type ResultType
        {
            get { return typeof(OpenReportCommandResult); }
        }



        #endregion
    }
}
