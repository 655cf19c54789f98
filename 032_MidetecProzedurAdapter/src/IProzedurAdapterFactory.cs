/*
 * Builds one adapter from its DataRow, its condition rows, a namespace and a name, using the given
 * builder.
 */
using Midetec.ProzedurAdapter.Builder;
using System.Data;

namespace Midetec.ProzedurAdapter
{
    public interface IProzedurAdapterFactory
    {
		#region Public Methods

		IDataAccessProzedurAdapter Create(IProzedurAdapterBuilder builder, DataRow drAdapter, DataRow[] drBedingungen, string nameSpace, string name); 

		#endregion Public Methods
	}
}
