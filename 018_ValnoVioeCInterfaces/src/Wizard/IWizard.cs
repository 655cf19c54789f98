/*
 * Wizard contract: pages are looked up by key, and the current key and the owning object are
 * exposed. Validate, Update and Finish act on the whole wizard and return results or success.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ValnoVio.eCInterfaces.Validation;

namespace ValnoVio.eCInterfaces.Wizard
{
	[ComVisible( false )]
	public interface IWizard
	{
		IWizardForm this [ string pageKey ] { get; }

		string CurrentKey { get; }

		bool isAutoSave { get; }

		Guid PK_Wizard { get; }

		Guid FK_Objekt { get; }

		IValidationResults ValidationResult { get; }

		IEnumerable<IWizardForm> GetWizardForms();

		IValidationResults Finish();

		IValidationResults Validate();

		bool Update();
	}
}
