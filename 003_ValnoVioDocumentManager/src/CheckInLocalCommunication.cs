/*
 * Local step for a check-in that does nothing on either side: Perform and Compensate both return a
 * default Result, so this step never fails and never rolls anything back.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    internal class CheckInLocalCommunication<T> : LocalCommunication<T> where T : KeyItem
    {
        public override Result Perform(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }

        public override Result Compensate(TransferItemComposite<T> transferItemComposite)
        {
            return new Result();
        }
    }
}
