/*
 * User settings store with typed get and set by name, an explicit Refresh and Save, and a flag for
 * saving on close.
 */
using System;
using System.Windows.Forms;

using Ecert.Onsite.Core.Modules;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Hooks;

namespace Ecert.Onsite.Core.Services
{
    /// <summary>
    /// Settings-Service für Benutzereinstellungen.
    /// </summary>
    public interface IUserSettingsService : IDisposable
  {
      bool SaveSettingsOnClose
      {
          get;
          set;
      }

      void Refresh();

      void Save();

      /// <summary>
      /// Include and exclude name lists are both optional and null by default.
      /// </summary>
      void Clear(string[] includeNames = null, string[] excludeNames = null);

      T GetSetting<T>(string name, T defaultValue);

      void SetSetting<T>(string name, T value);
  }
}
