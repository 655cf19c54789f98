/*
 * Contract for user setting strings keyed by control ID plus a page-context Guid, with data check,
 * refresh, save and delete.
 */
using System;

namespace IBusinessLayerBase {
	public interface IBenutzereinstellungenWeb {
		bool hasData();

		bool refresh();
		void Save(string controlID, Guid fk_PageZuContext);
		void Delete(string controlID, Guid fk_PageZuContext);
	    string this[string controlID, Guid fk_PageZuContext] { get; set; }
	}
}
