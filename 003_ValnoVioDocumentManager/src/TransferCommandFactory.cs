/*
 * Turns a TransferItem's TransferArt flags into an ordered array of transfer commands.
 * CreateCommands picks the online or offline builder from DocumentManagerBaseDataLib.IsOnline, and
 * the chosen builder tests each flag in a fixed sequence, appending one command for each flag
 * found set. The array order therefore follows the test order, not the order in which flags were
 * combined, and the two builders differ both in which flags they recognise and in some of that
 * order.
 */
using System.Collections.Generic;
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public static class TransferCommandFactory<TKeyItem> where TKeyItem :KeyItem
    {
        static TransferCommandFactory()
        {}

        /// <summary>
        /// When none of the tested flags is set the result is an empty array, not null. Example:
        /// Checkin | AddNew gives AddNew then Checkin online, and AddNewOffline then CheckinOffline
        /// offline.
        /// </summary>
        public static ITransferCommand<TKeyItem>[] CreateCommands(TransferItem transferItem)
        {
            List<ITransferCommand<TKeyItem>> transferCommandList = new List<ITransferCommand<TKeyItem>>();
            // IsOnline is read once per call, so every command in one array comes from the same
            // builder.
            if (DocumentManagerBaseDataLib.IsOnline)
            {
                CreateOnlineCommands(transferItem, transferCommandList);
            }
            else
            {
                CreateOfflineCommands(transferItem, transferCommandList);
            }


            // ToArray copies the list into a new array that the caller can keep.
            return transferCommandList.ToArray();
        }

        /// <summary>
        /// The offline builder has no tests for UndoCheckout, DeleteStrict, AddNewHistory,
        /// CopyHistory or Rename, so those flags yield no command when offline, and Checkout gets
        /// no read-only content check here.
        /// </summary>
        private static void CreateOfflineCommands(TransferItem transferItem, List<ITransferCommand<TKeyItem>> transferCommandList)
        {
            // Each test demands all bits of the flag, so a flag made of several bits matches only
            // when every one of them is set in TransferArt_.
            if ((transferItem.TransferArt_ & TransferArt.AddNew) == TransferArt.AddNew)
            {
                transferCommandList.Add(new AddNewOffline<TKeyItem>(transferItem.TransferArt_));
            }
            // ConvertAddNew makes the same AddNewOffline class as AddNew, and both pass the whole
            // TransferArt_ rather than the flag that matched; an item with both flags gets two
            // such commands.
            if ((transferItem.TransferArt_ & TransferArt.ConvertAddNew) ==   TransferArt.ConvertAddNew)
            {
                transferCommandList.Add(new AddNewOffline<TKeyItem>(transferItem.TransferArt_));
            }
            if ((transferItem.TransferArt_ & TransferArt.Checkin) == TransferArt.Checkin)
            {
                transferCommandList.Add(new CheckinOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Checkout) == TransferArt.Checkout)
            {
                transferCommandList.Add(new CheckoutOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.RevokeCheckout) == TransferArt.RevokeCheckout)
            {
                transferCommandList.Add(new RevokeCheckoutOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Copy) == TransferArt.Copy)
            {
                transferCommandList.Add(new CopyOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.GetLatestVersion) == TransferArt.GetLatestVersion)
            {
                transferCommandList.Add(new GetLatestVersionOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.HistoryReset) == TransferArt.HistoryReset)
            {
                transferCommandList.Add(new HistoryResetOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Delete) == TransferArt.Delete)
            {
                // Delete, DeleteLink, DeleteLocal, Undelete and PostAction use the same command
                // classes offline and online; every other offline flag maps to an Offline variant.
                transferCommandList.Add(new Delete<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.DeleteLink) == TransferArt.DeleteLink)
            {
                transferCommandList.Add(new DeleteLink<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.DeleteLocal) == TransferArt.DeleteLocal)
            {
                transferCommandList.Add(new DeleteLocal<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.DeletePhysical) == TransferArt.DeletePhysical)
            {
                transferCommandList.Add(new DeletePhysicalOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.HistoryCheckout) == TransferArt.HistoryCheckout)
            {
                transferCommandList.Add(new HistoryCheckoutOffline<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Undelete) == TransferArt.Undelete)
            {
                transferCommandList.Add(new Undelete<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.PostActionOperation) == TransferArt.PostActionOperation)
            {
                transferCommandList.Add(new PostAction<TKeyItem>());
            }
        }

        /// <summary>
        /// The online builder tests every flag the offline one does, plus UndoCheckout,
        /// DeleteStrict, AddNewHistory, CopyHistory and Rename.
        /// </summary>
        private static void CreateOnlineCommands(TransferItem transferItem, List<ITransferCommand<TKeyItem>> transferCommandList)
        {
            if ((transferItem.TransferArt_ & TransferArt.AddNew) == TransferArt.AddNew)
            {
                transferCommandList.Add(new AddNew<TKeyItem>(transferItem.TransferArt_));
            }
            if ((transferItem.TransferArt_ & TransferArt.ConvertAddNew) == TransferArt.ConvertAddNew)
            {
                transferCommandList.Add(new AddNew<TKeyItem>(transferItem.TransferArt_));
            }
            if ((transferItem.TransferArt_ & TransferArt.Checkin) == TransferArt.Checkin)
            {
                transferCommandList.Add(new Checkin<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Checkout) == TransferArt.Checkout)
            {
                // When CheckReadOnlyContentType accepts the item's document, a Checkout flag
                // yields GetLatestVersion in place of Checkout; if the GetLatestVersion flag is
                // also set, the array then holds two GetLatestVersion commands.
                if(DocumentContentType.CheckReadOnlyContentType(transferItem.Document_))
                    transferCommandList.Add(new GetLatestVersion<TKeyItem>());
                else
                    transferCommandList.Add(new Checkout<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.RevokeCheckout) == TransferArt.RevokeCheckout)
            {
                transferCommandList.Add(new RevokeCheckout<TKeyItem>());
            }
            // UndoCheckout is tested separately from RevokeCheckout, so an item with both flags
            // gets RevokeCheckout first and UndoCheckout second.
            if ((transferItem.TransferArt_ & TransferArt.UndoCheckout) == TransferArt.UndoCheckout)
            {
                transferCommandList.Add(new UndoCheckout<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Copy) == TransferArt.Copy)
            {
                transferCommandList.Add(new Copy<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.GetLatestVersion) == TransferArt.GetLatestVersion)
            {
                transferCommandList.Add(new GetLatestVersion<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.HistoryReset) == TransferArt.HistoryReset)
            {
                transferCommandList.Add(new HistoryReset<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Delete) == TransferArt.Delete)
            {
                transferCommandList.Add(new Delete<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.DeleteLocal) == TransferArt.DeleteLocal)
            {
                transferCommandList.Add(new DeleteLocal<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.DeletePhysical) == TransferArt.DeletePhysical)
            {
                transferCommandList.Add(new DeletePhysical<TKeyItem>());
            }
            // Online, DeleteLink follows DeleteLocal and DeletePhysical, while offline it precedes
            // them, so the same flag set runs in a different order in each mode.
            if ((transferItem.TransferArt_ & TransferArt.DeleteLink) == TransferArt.DeleteLink)
            {
                transferCommandList.Add(new DeleteLink<TKeyItem>());
            }
            // DeleteStrict is added after all other delete commands and exists only online.
            if ((transferItem.TransferArt_ & TransferArt.DeleteStrict) == TransferArt.DeleteStrict)
            {
                transferCommandList.Add(new DeleteStrict<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.HistoryCheckout) == TransferArt.HistoryCheckout)
            {
                transferCommandList.Add(new HistoryCheckout<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Undelete) == TransferArt.Undelete)
            {
                transferCommandList.Add(new Undelete<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.PostActionOperation) == TransferArt.PostActionOperation)
            {
                transferCommandList.Add(new PostAction<TKeyItem>());
            }
            // The history-adding, history-copy and rename commands are tested last, after
            // PostAction, so when present they end the array in that order.
            if ((transferItem.TransferArt_ & TransferArt.AddNewHistory) == TransferArt.AddNewHistory)
            {
                transferCommandList.Add(new AddNewHistory<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.CopyHistory) == TransferArt.CopyHistory)
            {
                transferCommandList.Add(new HistoryCopy<TKeyItem>());
            }
            if ((transferItem.TransferArt_ & TransferArt.Rename) == TransferArt.Rename)
            {
                transferCommandList.Add(new Rename<TKeyItem>());
            }
        }
    }
}
