/*
 * Supplies the available validators as an array.
 */
using System.Runtime.InteropServices;
namespace ValnoVio.eCInterfaces.Validation
{
	[ComVisible( false )]
	public interface IValidatorProvider
	{
		IValidator[] GetValidators();
	}
}
