namespace ValnoVio.DocumentManager
{
    public class DocumentServiceHashingChecker
    {
        public DocumentServiceHashingChecker()
        {
        }

        ~DocumentServiceHashingChecker()
        {
        }

        public virtual void Dispose()
        {
        }

        // An TransferItem DocumentItem übergeben und berechneten Hashwert von DocumentItem mit Hashwert vergleichen.
        // Wenn gleich, Dokument ist ok, ansonsten defekt
        public bool Check(ValnoVio.DocumentManagerBase.TransferItem transferItem, string hashCode)
        {
            // True means the hashes differ, i.e. the document is defective. The comparison is
            // ordinal and case-sensitive, so hashes differing only in letter case count as
            // defective.
            if (transferItem.Document_.HashCode != hashCode)
            {
                return true; // Masterdokument defekt
            }

            return false;
        }
    }
}
