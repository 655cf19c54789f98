/*
 * Carries the orders to upload and the storage items selected in the list.
 */
using Ecert.Onsite.Core.Commands;
using Ecert.Onsite.Core.Data;
using Ecert.Onsite.Core.Data.Classes;
using Ecert.Onsite.DocumentBase;
using ValnoVio.Shared;

namespace Ecert.Onsite.Modules.InspectionOrder.Commands
{
    public class UploadOrderCommandArgument : CommandArgument
    {
        public UploadOrderCommandArgument(OrderItem[] items, InspectionOrderStorageItem[] selectedItems)
        {
            Items = items;
            SelectedItems = selectedItems;
        }

        public OrderItem[] Items { get; set; }

        /// <summary>
        /// CheckforOpenDocuments searches these by ID to mark an order Modified when its upload is
        /// skipped.
        /// </summary>
        public InspectionOrderStorageItem[] SelectedItems { get; set; }
    }
}
