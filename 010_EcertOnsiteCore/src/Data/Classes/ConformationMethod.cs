/*
 * Wraps a conformation-method row, adding nothing to the STObject base.
 */
namespace Ecert.Onsite.Core.Data.Classes
{
	public class ConformationMethod : STObject
	{
		public ConformationMethod(System.Data.DataRow row)
			: base(row)
		{
			
		}
	}
}
