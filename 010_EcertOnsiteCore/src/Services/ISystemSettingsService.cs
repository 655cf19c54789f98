using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Modules;
using Ecert.Onsite.Core.Hooks;

namespace Ecert.Onsite.Core.Services
{
    /// <summary>
    /// Settings-Service für Systemeinstellungen die durch den Benutzer nicht
    /// veränderbar sind. Diese werden beim Start aus dem Core heraus in die
    /// Datenquelle geladen.
    /// </summary>
    public interface ISystemSettingsService : IDictionary<string, string>, IDisposable
  {
      /// <summary>
      /// Unlike the localisation import, the stream import here takes no name or language.
      /// </summary>
      void ImportFile(FileInfo file);

      void ImportFile(Stream stream);

      void Refresh();

      bool HasSettingFile();

      /// <summary>
      /// Settings are stored as a string-to-string dictionary, so a typed read starts from a string
      /// value.
      /// </summary>
      T GetSetting<T>(string name, T defaultValue);

      T GetDocumentContentType<T>(string ContentType, T defaultValue);
  }
}
