namespace IBusinessLayerBase {
	/// <summary>
	/// FromStandardMethoden is read by LocObjectStoreProvider.TryGetLocAttribute. When it is true,
	/// the edit-mode binding names StandardMethoden instead of the requested object.
	/// </summary>
	public interface ILocAttribute {
		/// <summary>
		/// Attribute name.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Attribute text.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Tooltip.
		/// </summary>
		string ToolTip { get; }

		/// <summary>
		/// Hilfe.
		/// </summary>
		string Hilfe { get; }

		/// <summary>
		/// Attribute visible?
		/// </summary>
		bool Visible { get; set; }

		/// <summary>
		/// Attribute enabled?
		/// </summary>
		bool Enabled { get; set; }

		/// <summary>
		/// Ist dieses Feld zu ausfüllen?
		/// </summary>
		bool Required { get; set; }

		/// <summary>
		/// Am Ende _1 anfügen.
		/// </summary>
		bool AlphaNumSort { get; }

		/// <summary>
		/// Hilfe-Text existiert.
		/// </summary>
		bool HelpExists { get; }

		/// <summary>
		/// Text oder Tooltip vom Localizer geladen.
		/// </summary>
		bool LocEntered { get; set; }

		/// <summary>
		/// Text oder Tooltip vom Localizer geladen.
		/// </summary>
		bool LocEnteredAny { get; }

		/// <summary>
		/// Text oder Tooltip wurde überhaupt beim Localizer abgefragt.
		/// </summary>
		bool TextOrTooltipRead { get; }

		/// <summary>
		/// Text oder Tooltip wurde aber im ReadMode (nicht Modus) abgefragt.
		/// </summary>
		bool TextOrTooltipReadPhantomRead { get; set; }

		/// <summary>
		/// Ist der Attribut ein Fehler?
		/// </summary>
		bool DeriveRights { get; set; }

		/// <summary>
		/// Is the attribute updated from StandardMethoden?
		/// </summary>
		bool FromStandardMethoden { get; set; }

		/// <summary>
		/// Exact copy of this attribute.
		/// </summary>
		/// <returns></returns>
		ILocAttribute Copy();

	    ILocAttribute CopyText(ILocAttribute attr);
	}
}
