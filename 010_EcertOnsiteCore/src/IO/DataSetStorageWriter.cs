/*
 * Declares an internal class in this namespace with no members.
 */
namespace Ecert.Onsite.Core.IO
{
	class DataSetStorageWriter
	{
	}
}
