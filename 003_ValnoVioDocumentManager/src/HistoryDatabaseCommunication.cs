/*
 * Database step of a history transfer. Perform records the document in history through
 * HistoryDocument, and Compensate revokes that record; both act only when a KeyItem_ is present.
 */
using ValnoVio.DocumentManager.DataLib;
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
  internal class HistoryDatabaseCommunication<T> : DatabaseCommunication<T> where T : KeyItem
  {
    private HistoryDocument historyDocument;

    public HistoryDatabaseCommunication()
    {
      historyDocument = new HistoryDocument();
    }

    ~HistoryDatabaseCommunication()
    {
    }

    public override void Dispose()
    {
    }

    public override Result Perform(TransferItemComposite<T> transferItemComposite)
    {
      // Without a key item nothing is written and Result(false) is returned, as Compensate also
      // does.
      if (transferItemComposite.KeyItem_ != null)
      {
        return historyDocument.History(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
      }

      return new Result(false);
    }

    public override Result Compensate(TransferItemComposite<T> transferItemComposite)
    {
      if (transferItemComposite.KeyItem_ != null)
      {
        return historyDocument.RevokeHistory(transferItemComposite.TransferItem_.Document_, transferItemComposite.KeyItem_);
      }

      return new Result(false);
    }
  }
}
