using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
  public class HashcodePrequisit : IPrequisit
  {
    /// <summary>
    /// Any exception, including a failed server connection, counts as a failed check.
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
        return false;
      }
    }
  }
}
