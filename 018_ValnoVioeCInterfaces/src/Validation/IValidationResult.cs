/*
 * One validation finding: the validator that produced it, its texts and its severity.
 */
using System.Runtime.InteropServices;
namespace ValnoVio.eCInterfaces.Validation
{
	[ComVisible( false )]
	public interface IValidationResult
	{
		IValidator Source { get; set; }

		string Message { get; set; }

		string BubbleText { get; set; }

		string Description { get; set; }

		ValidatorSeverity Severity { get; set; }
	}
}
