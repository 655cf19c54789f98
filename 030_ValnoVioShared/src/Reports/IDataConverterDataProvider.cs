/*
 * Loads a table for a named business object and string arguments.
 */
using System.Data;

namespace ValnoVio.Shared.Reports
{
    public interface IDataConverterDataProvider
    {
        DataTable Load(string businessObject, string[] args);
    }
}
