using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.DocumentBase;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
	/// <summary>
	/// A <see cref="CommandArgument"/> for the <see cref="DownloadOrderCommand"/>.
	/// </summary>
	public class DownloadOrderCommandArgument : CommandArgument
	{
		/// <summary>
		/// Instatiates a new <see cref="DownloadOrderCommandArgument"/> with default
		/// settings.
		/// </summary>
		public DownloadOrderCommandArgument()
		{
			// With no items given, the user must choose orders in the selection dialog.
			ShowOrderSelection = true;
		}

		/// <summary>
		/// Instatiates a new <see cref="DownloadOrderCommandArgument"/> specifying
		/// the <see cref="OrderItem"/>s to download.
		/// </summary>
		/// <param name="items">
		/// <see cref="OrderItem"/>s that should be downloaded.
		/// </param>
		public DownloadOrderCommandArgument(OrderItem[] items)
		{
			Items = items;
			// Items are given, so the dialog is skipped; an empty array makes the command do
			// nothing.
			ShowOrderSelection = false;
		}

		/// <summary>
		/// Gets and sets the <see cref="OrderItem"/>s to download.
		/// </summary>
		public OrderItem[] Items { get; set; }

		/// <summary>
		/// Gets and sets whether or not to show the selection box for the orders.
		/// </summary>
		public bool ShowOrderSelection { get; set; }
	}
}
