/*
 * Lets callers load a finance file into a DataTable, whatever format the file is in.
 */
using System.Data;

namespace Midetec.eCLib.FinanceImport
{
    public interface IFinanceImport
    {
        DataTable Load(string pathToFile);
    }
}
