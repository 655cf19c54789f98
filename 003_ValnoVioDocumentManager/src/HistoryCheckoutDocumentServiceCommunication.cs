/*
 * Document-service step of a history checkout: Perform builds a package transfer mode from the
 * item's package mode, checks its service, and then runs HashcodePrequisit against the transfer
 * item. The outcome is stored in HashcodeChanged on the composite, which
 * HistoryCheckoutLocalCommunication reads to decide whether to write content. A changed hash loads
 * and checks the document, while an unchanged hash sets the transfer as complete without loading
 * anything. Compensate removes the client-side file.
 */
using ValnoVio.DocumentManagerBase;
using ValnoVio.DocumentManagerBase.ExtendedFile;

namespace ValnoVio.DocumentManager
{
    class HistoryCheckOutDocumentServiceCommunication<T> : DocumentServiceCommunication<T> where T : KeyItem
    {
        public HistoryCheckOutDocumentServiceCommunication()
        {
        }

        ~HistoryCheckOutDocumentServiceCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            IPackageTransferMode<T> packageTransferMode = PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);

            if (packageTransferMode.CheckService().Ok_)
            {
                IPrequisit hashcodePrequisit = new HashcodePrequisit();
                // Kept on the composite so that later steps can act on the same comparison without
                // running it again.
                transferItemComposite.HashcodeChanged = hashcodePrequisit.Check(transferItemComposite.TransferItem_);

                if (transferItemComposite.HashcodeChanged)
                {
                    if (packageTransferMode.Load(transferItemComposite.TransferItem_).Ok_)
                    {
                        if (packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                        {
                            return new Result();
                        }
                    }
                }
                else
                {
                    // Moving the position to the size, for example 4096 of 4096, makes the package
                    // count as fully transferred without any load.
                    transferItemComposite.TransferItem_.PackageAttitude_.TransferPosition = transferItemComposite.TransferItem_.PackageAttitude_.TransferSize;

                    return new Result();
                }
            }
            else
            {
                // Modus PACKAGE gesetzt, aber kein 2. Service konfiguriert
                return new Result(TransferArtErrors.DOCUMENTMANAGEMENT);
            }

            // Reached when Load or CheckDocument does not return Ok_, so both of those failures
            // surface as the same FILESYSTEM error.
            return new Result(TransferArtErrors.FILESYSTEM);
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            // Works on Clientfilename; if no such file exists, the compensation reports a
            // FILESYSTEM error instead of succeeding.
            IFileInfo localFile = FileInfoFactory.Create(transferItemComposite.TransferItem_.Document_.Clientfilename);
            if (localFile.Exists())
            {
                localFile.Delete();

                return new Result();
            }
            else
            {
                return new Result(TransferArtErrors.FILESYSTEM);
            }
        }
    }
}
