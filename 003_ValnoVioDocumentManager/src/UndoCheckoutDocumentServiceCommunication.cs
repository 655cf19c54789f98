/*
 * Decides, through the document service, how an undo of a checkout proceeds, based on whether
 * HashcodePrequisit reports a changed hash code. That answer is stored on the composite as
 * HashcodeChanged, so it outlives this call. Compensation does nothing and reports success.
 */
namespace ValnoVio.DocumentManager
{
    using ValnoVio.DocumentManagerBase;
    using ValnoVio.DocumentManagerBase.ExtendedFile;

    class UndoCheckoutDocumentServiceCommunication<T> : DocumentServiceCommunication<T>
        where T : KeyItem
    { 
        public UndoCheckoutDocumentServiceCommunication()
        {
        }

        ~UndoCheckoutDocumentServiceCommunication()
        {
        }

        public override void Dispose()
        {
        }

        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            IPackageTransferMode<T> packageTransferMode =
                PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.
                PackageAttitude_.PackageMode_);

            if (packageTransferMode.CheckService().Ok_)
            {
                IPrequisit hashcodePrequisit = new HashcodePrequisit();
                // The flag is written before any branch, so it is set even when the document check
                // later fails.
                transferItemComposite.HashcodeChanged = hashcodePrequisit.Check(transferItemComposite.TransferItem_);

                if (transferItemComposite.HashcodeChanged)
                {
                    if (packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
                    {
                        return new Result();
                    }
                    else
                    {
                        Result result = new Result();
                        // This Result comes from the default constructor and is only flagged with
                        // OkButErrorReturned_ and UploadError, unlike the plain error results
                        // built in the other branches.
                        result.OkButErrorReturned_ = true;
                        result.OkButErrorReturnedTransferArtErrors_ = TransferArtErrors.UploadError;
                        return result;
                    }
                }
                else
                {
                    // Without a hash change nothing is transferred, and setting the position equal
                    // to the size marks the transfer as fully done.
                    transferItemComposite.TransferItem_.PackageAttitude_.TransferPosition =
                    transferItemComposite.TransferItem_.PackageAttitude_.TransferSize;

                    return new Result();
                }
            }
            else
            {
                // An unreachable service fails at once with UploadFileServiceError, before the
                // hash check runs.
                return new Result(TransferArtErrors.UploadFileServiceError);
            }
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
    }
}
