/*
 * Contracts for objects that load and save custom settings and localize themselves.
 */
using System.Windows.Forms;


namespace Ecert.Onsite.UI
{
	public interface IHandleCustomSettings
	{
		void LoadCustomSettings(SettingsHolder setting);
		void SaveCustomSettings(SettingsHolder setting);
	}
	
	public interface ILocalizationHandler
	{
		void Localize();
	}
}
