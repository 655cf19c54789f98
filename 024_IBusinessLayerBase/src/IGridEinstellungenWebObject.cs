/*
 * Contract for one grid's stored settings, identified by page-context key and grid ID. It holds
 * columns by name, an optional page size, a type number and a dirty flag that SetClean and
 * SetDirty switch.
 */
using System;
using System.Collections.Generic;

namespace IBusinessLayerBase {
	public interface IGridEinstellungenWebObject {

		void AddColumn(IGridColumnSettings column);
		IGridColumnSettings GetColumn(string name);
		IGridColumnSettings NewColumn(string name);
		void RemoveColumn(IGridColumnSettings column);


		Guid ID { get; set; }
		Guid FK_PageZuContext { get; }
		string Gridid { get; }

		Dictionary<string, IGridColumnSettings> Columns { get; }

		int? PageSize { get; set; }

		bool IsDirty { get; set; }

		// 0 MainGrid ,  // 1 ColumnChooser
		int Type { get; set; }

		void SetAllIDsToNew();

		void SetClean();
		void SetDirty();
	}
}
