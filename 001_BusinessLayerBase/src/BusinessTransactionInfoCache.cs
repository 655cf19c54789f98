using System.Threading;

namespace BusinessLayerBase
{
    /// <summary>
    /// Zählt die Transaktionsaufrufe der Business-Objekte (BeginnTran, CommitTran, RollBackTran), damit
    /// ein Test sieht, ob der Code seine Transaktion abgeschlossen oder zurückgerollt hat.
    /// </summary>
    public class BusinessTransactionInfoCache
    {
        private int beginCount;
        private int commitCount;
        private int rollBackCount;

        public int BeginCount { get { return beginCount; } }
        public int CommitCount { get { return commitCount; } }
        public int RollBackCount { get { return rollBackCount; } }

        /// <summary>
        /// Begonnen und weder abgeschlossen noch zurückgerollt.
        /// </summary>
        public int OpenCount { get { return beginCount - commitCount - rollBackCount; } }

        public void Clear()
        {
            Interlocked.Exchange(ref beginCount, 0);
            Interlocked.Exchange(ref commitCount, 0);
            Interlocked.Exchange(ref rollBackCount, 0);
        }

        internal void OnBegin() { Interlocked.Increment(ref beginCount); }
        internal void OnCommit() { Interlocked.Increment(ref commitCount); }
        internal void OnRollBack() { Interlocked.Increment(ref rollBackCount); }
    }
}
