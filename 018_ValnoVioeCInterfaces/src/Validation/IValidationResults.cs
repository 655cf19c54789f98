using ValnoVio.eCInterfaces.Validation;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ValnoVio.eCInterfaces.Validation
{
	/// <summary>
	/// Contains a collection of validation result objects.
	/// </summary>
	[ComVisible( false )]
	public interface IValidationResults : IList<IValidationResult>
	{
		/// <summary>
		/// Adds many results at once to the list.
		/// </summary>
		void AddRange( IEnumerable<IValidationResult> results );

		/// <summary>
		/// Whether the list holds no result that blocks the save.
		/// </summary>
		bool IsValid { get; }
	}
}
