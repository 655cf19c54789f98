/*
 * Business-rule validator attached to one object through FK_Objekt and ObjectType. It carries
 * severity, timing, texts, arguments and references, and Validate returns an IValidationResults.
 */
using System;
using System.Runtime.InteropServices;
namespace ValnoVio.eCInterfaces.Validation
{
	[ComVisible( false )]
	public interface IValidator : IDisposable
	{
		event EventHandler<ValidatorEventArgs> BeforeValidate;
		event EventHandler<ValidatorEventArgs> AfterValidate;

		Guid FK_Objekt { get; set; }
		ValidatorObjectType ObjectType { get; set; }

		/// <summary>
		/// ValidatorSeverity values rise from Information 1 to Error 3, so a larger value is more
		/// severe.
		/// </summary>
		ValidatorSeverity Severity { get; set; }

		ValidationTime ValidationTime { get; set; }

		string Name { get; set; }

		string Text { get; set; }

		string Description { get; set; }

		string BubbleText { get; set; }

		Guid ID { get; set; }

		bool HasArguments { get; }

		ValidatorArguments Arguments { get; }

		ValidatorRefCollection References { get; }

		bool CanExecute();

		/// <summary>
		/// Performs the business rule validation and return the results.
		/// </summary>
		IValidationResults Validate();
	}
}
