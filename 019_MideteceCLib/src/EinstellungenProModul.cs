/*
 * Reads named system settings from the shared ticket's SysEinstellungen and falls back to a
 * caller-supplied default.
 */
using System.Diagnostics;

using IBusinessLayerBase;
using IBusinessLayerBase.Authentication;
using IDataAccessLayerBase;

namespace Midetec.eCLib
{
	public static class EinstellungenProModul
	{
		public static ISystemEinstellungen SysEinstellungen
		{
			get
			{
				return BusinessLayerBase.BusinessBaseObject.Ticket.SysEinstellungen;
			}
		}

		public static string LoadEinstellung(string name, string defaultValue = null)
		{
			if (!SysEinstellungen.ContainsKey(name))
			{
				// An unknown name raises an assertion only in debug builds and then returns the
				// default.
				Debug.Fail(string.Format("Setting '{0}' does not exist!", name));
				return defaultValue;
			}

			string setting = SysEinstellungen[name];
			// An empty value counts as missing: "" with the default "3" gives "3", and "" with no
			// default gives null.
			if (setting == string.Empty) setting = null;

			if (string.IsNullOrEmpty(setting) && !string.IsNullOrEmpty(defaultValue))
				return defaultValue;

			return setting;
		}
	}
}
