using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
  public class HashcodePrequisit : IPrequisit
  {
    /// <summary>
    /// True when the server's hashcode differs from the document's. Any exception, including a
    /// failed server connection, counts as a changed hashcode, so the caller does not take the
    /// document as unchanged and skip its transfer.
    /// </summary>
    public bool Check(TransferItem transferItem)
    {
      try
      {
        DocumentServiceHashingChecker documentHashing = new DocumentServiceHashingChecker();
        DocumentServerProxy documentServer = new DocumentServerProxy(BusinessLayerBase.BusinessBaseObject.Ticket.User.DatabaseMode);
        string hashcode = documentServer.Hashcode(transferItem);
        if (!documentHashing.Check(transferItem, hashcode))
        {
          return false;
        }

        return true;
      }
      catch
      {
        return true;
      }
    }
  }
}
