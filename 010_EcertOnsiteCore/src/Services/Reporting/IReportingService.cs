using System;
using System.Windows.Forms;
using System.IO;

using Ecert.Onsite.Core.Modules;
using Ecert.Onsite.Core.Hooks;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Configuration;
using Ecert.Onsite.Core.Commands.Reporting;


namespace Ecert.Onsite.Core.Services.Reporting
{
    /// <summary>
    /// Reporting-Service für lokalen und Online-Zugriff auf alle verfügbaren Reports.
    /// </summary>
    public interface IReportingService
  {
      void ImportFile(FileInfo file);

      /// <summary>
      /// A stream carries no file name, so the report name is passed in explicitly.
      /// </summary>
      void ImportFile(Stream stream, string name);

      /// <summary>
      /// A separate call from the individual ImportFile calls.
      /// </summary>
      void ImportFilesFinished();

      void Refresh();

      void Clear();

      void CreateEmptyConfig();

      /// <summary>
      /// Online and Offline verfügbare Reports bereit
      /// </summary>
      ReportConfiguration[] GetAvailableReports(bool onlinePrint, Guid? FK_KZA = null);

      /// <summary>
      /// Prüft, ob der Report existiert.
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      bool HasReport(string name);

      bool HasReportFile();

      /// <summary>
      /// Gibt den Report als Datei zurück.
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      FileInfo GetReport(string name);


      /// <summary>
      /// In einem neuen Thread den angegebenen Report öffenen
      /// </summary>
      /// <param name="reportArgs"> argument für Report-Command {@see OpenReportCommandArgument}</param>
      /// <returns>einen ReportHandle </returns>
      ReportHandle OpenReport(OpenReportCommandArgument reportArgs);

      /// <summary>
      /// Read-only; callers get the report directory but cannot replace it.
      /// </summary>
      DirectoryInfo Directory
      {
          get;
      }
  }
}
