/*
 * Two check contracts on a transfer item; the second also takes any number of document roles.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public interface IPrequisit
    {
        bool Check(TransferItem transferItem);
    }

    public interface IRollenPrequisit
    {
        bool Check(TransferItem transferItem, params DokumentRolle[] dokumentRollen);
    }

}
