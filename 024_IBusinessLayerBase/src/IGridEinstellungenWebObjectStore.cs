/*
 * Read-only lookup of grid settings by page-context Guid and grid ID.
 */
using System;

namespace IBusinessLayerBase {
	public interface IGridEinstellungenWebObjectStore {

		IGridEinstellungenWebObject this[Guid fkPageZuContext, string gridid] { get; }
	}
}
