/*
 * Contract for a yes-or-no check made on a Document.
 */
using ValnoVio.DocumentManagerBase;

namespace ValnoVio.DocumentManager
{
    public interface ICheckDocument
    {
        bool Check(Document document);
    }
}
