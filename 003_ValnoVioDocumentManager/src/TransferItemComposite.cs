/*
 * Pairs a TransferItem with an optional key item of type T and a HashcodeChanged flag. The result
 * is the argument that transactions receive in Perform and Compensate. All three values are plain
 * settable properties.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public class TransferItemComposite<T> where T : KeyItem
    {
        private TransferItem transferItem_;

        public TransferItem TransferItem_
        {
            get { return transferItem_; }
            set { transferItem_ = value; }
        }

        private T keyItem_;

        public T KeyItem_
        {
            get { return keyItem_; }
            set { keyItem_ = value; }
        }

        /// <summary>
        /// Starts true for every new composite; nothing in this class sets it to false.
        /// </summary>
        private bool hashcodeChanged = true;

        public bool HashcodeChanged
        {
            get { return hashcodeChanged; }
            set { hashcodeChanged = value; }
        }

        public TransferItemComposite(TransferItem transferItem)
        {
            transferItem_ = transferItem;
            // Without a key item, KeyItem_ stays default(T). The two-argument constructor runs
            // this one first and then sets the key item.
            keyItem_ = default(T);
        }

        public TransferItemComposite(TransferItem transferItem, T keyItem) : this(transferItem)
        {
            keyItem_ = keyItem;
        }
    }
}
