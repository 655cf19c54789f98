/*
 * Contract for importers that read a file path into a DataTable.
 */
using System.Data;

namespace Midetec.eCLib.FinanceImport
{
    public interface IFinanceImport
    {
        DataTable Load(string pathToFile);
    }
}
