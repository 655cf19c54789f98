/*
 * Carries three flags choosing which kinds of system files an import includes: localization,
 * settings and reports. The constructor sets all three, and each stays settable afterwards.
 */
namespace Ecert.Onsite.Core.Commands
{
    public class ImportSystemFilesCommandArgument : CommandArgument
  {
      public ImportSystemFilesCommandArgument(
      bool includeLocalization, bool includeSettings, bool includeReports)
      {
          IncludeLocalization = includeLocalization;
          IncludeSettings = includeSettings;
          IncludeReports = includeReports;
      }

      public bool IncludeLocalization
      {
          get;
          set;
      }

      public bool IncludeSettings
      {
          get;
          set;
      }

      public bool IncludeReports
      {
          get;
          set;
      }
  }
}
