namespace IBusinessLayerBase {
	public interface IGridColumnSettings {
		/// <summary>
		/// Read-only, unlike the UI state below. GetColumn and NewColumn on
		/// IGridEinstellungenWebObject look columns up by this name string.
		/// </summary>
		string Name { get; }
		string TempLocText { get; set; }

		/// <summary>
		/// Spalte in UI vorhanden/sichtbar?
		/// </summary>
		bool Visible { get; set; }

		/// <summary>
		/// Sortier-Position in UI
		/// </summary> 
		int Sort { get; set; }

		/// <summary>
		/// Breite der Spalte in UI
		/// </summary> 
		int Width { get; set; }

		/// <summary>
		/// wurde Spalte seit letztem Datenbank-Synchronisation geändert
		/// </summary> 
		bool IsDirty { get; set; }

		/// <summary>
		/// Spalte wird durch Default-Einstellungen hinzugefügt, nicht durch den Kunden
		/// d.h. kommt nur aus der Datenbank, wenn Kunde einen eigenen Schalter umlegt:
		/// keinen personlichen Usereinstellungen hinterlegen
		/// </summary>
		bool Inherited { get; set; }

		/// <summary>
		/// Spalte wird nur als Oberkriterium benöigt, Name muss mit einem in den Ar-DD-Filterbereichen übereinstimmen
		/// Nicht an Datnenbank speicherbar
		/// </summary>
		bool IsMultiHeaderColumn { get; set; }

		/// <summary>
		/// Nur Breitenänderung in UI und im Server zulassen, alle anderen Veränderungen über den Server löschen
		/// Wird dort verwendet, wo die Columns nicht zuverlässig geöffnet sind
		/// </summary>
		bool AllowOnlyWidthChange { get; set; }
	}
}
