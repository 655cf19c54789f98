/*
 * File-server step of a history transfer, carried out through the transfer mode chosen by the
 * item's PackageMode_. Perform succeeds only when the service answers, the history call succeeds
 * and the history file is then found. Compensate deletes the file and succeeds only when the
 * document is afterwards not found.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
  internal class HistoryDocumentServerCommunication<T> : DocumentServiceCommunication<T> where T : KeyItem
  {
    public HistoryDocumentServerCommunication()
    {
    }

    ~HistoryDocumentServerCommunication()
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
        if (packageTransferMode.History(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
        {
          // The history copy is checked under the name CheckDocumentHistory derives, which follows
          // a change of content type.
          if (packageTransferMode.CheckDocumentHistory(transferItemComposite.TransferItem_).Ok_)
          {
            return new Result();
          }
        }
      }

      return new Result(TransferArtErrors.ErrorServiceNotOkay);
    }

    public override Result Compensate(TransferItemComposite<T> transferItemComposite)
    {
      IPackageTransferMode<T> packageTransferMode = PackageTransferModeFactory<T>.CreateInstance(transferItemComposite.TransferItem_.PackageAttitude_.PackageMode_);

      if (packageTransferMode.CheckService().Ok_)
      {
        if (packageTransferMode.Delete(transferItemComposite.TransferItem_, transferItemComposite.KeyItem_).Ok_)
        {
          // Success here means the check no longer finds the document; any failed step yields
          // ErrorServiceNotOkay.
          if (!packageTransferMode.CheckDocument(transferItemComposite.TransferItem_).Ok_)
          {
            return new Result();
          }
        }
      }

      return new Result(TransferArtErrors.ErrorServiceNotOkay);
    }
  }
}
