/*
 * Answers system-setting, module-set and attribute-visibility queries, each keyed by name.
 */
namespace Midetec.ProzedurAdapter.Settings
{
    public interface IProzedurAdapterSettingsProvider
    {
		#region Public Methods

		string GetSysSetting(string key);
		bool HasSysSetting(string key);
		bool GetSysSettingModuleSet(object name);
		bool GetAttributeVisible(string objekt, string attribut);

		#endregion Public Methods
	}
}
