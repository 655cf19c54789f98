/*
 * Creates each adapter as a DataAccessProzedurAdapter bound to the connection string from
 * DBConnectionInfo. The builder, adapter row, condition rows, namespace and name are passed
 * through unchanged.
 */
using Midetec.ProzedurAdapter;
using System.Data;
using Midetec.ProzedurAdapter.Builder;
using IDataAccessLayerBase;

namespace BusinessLayerBase.PA
{
    public class ProzedurAdapterFactory : IProzedurAdapterFactory
    {
        #region IProzedurAdapterService Members

        public IDataAccessProzedurAdapter Create(IProzedurAdapterBuilder builder, DataRow drAdapter, DataRow[] drBedingungen, string nameSpace, string name)
        {
            return new DataAccessProzedurAdapter(builder, drAdapter, drBedingungen, nameSpace, name, DBConnectionInfo.ConnectionString);
        }

        #endregion
    }
}
