/*
 * Contract for per-control user data (get, set and save by control ID), Guid page and path keys,
 * and the grid settings store.
 */
using System;

namespace IBusinessLayerBase {
	public interface IUserSettingProvider {
		string getControlUserData(string controlID);

		void setControlUserData(string controlID, string data);

		void saveControlUserData(string controlID);

		IBenutzereinstellungenWeb UserData { get; }

		bool getSettingsPageKey(string settingPage, out Guid pathKey);
		Guid currentPageKey();
		Guid currentPathKey();

		IGridEinstellungenWebObjectStore GetGridEinstellungenWeb();
	}
}
