/*
 * Block variant of the package transfer mode, plus the factory that picks a mode from a
 * PackageMode. Block differs from the base only in using the server proxy's block save and load
 * calls. Link documents are never saved and are loaded through the link proxy.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class PackageTransferModeBlock<T> : PackageTransferMode<T> where T : KeyItem
    {
        public override Result Save(TransferItem transferItem)
        {
            if (!transferItem.Document_.Link_.IsLink)
            {
                documentServerProxy.SaveBlock(transferItem);
            }

            return new Result();
        }

        public override Result Load(TransferItem transferItem)
        {
            if (transferItem.Document_.Link_.IsLink)
            {
                linkProxy.Load(transferItem);
            }
            else
            {
                documentServerProxy.LoadBlock(transferItem);
            }

            return new Result();
        }
    }

    public static class PackageTransferModeFactory<T> where T : KeyItem
    {
        public static IPackageTransferMode<T> CreateInstance(PackageMode packageMode)
        {
            // Only Block gets the block mode; None and any other PackageMode value fall back to
            // PackageTransferModeNone.
            switch (packageMode)
            {
                case PackageMode.None: return new PackageTransferModeNone<T>();
                case PackageMode.Block: return new PackageTransferModeBlock<T>();
            }
            return new PackageTransferModeNone<T>();
        }
    }
}
