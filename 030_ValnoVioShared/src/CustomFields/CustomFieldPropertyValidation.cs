/*
 * Always throws an Exception for a custom field validation failure, localizing its text when a
 * data provider is set.
 */
using System;

namespace ValnoVio.Shared.CustomFields
{
	public static class CustomFieldPropertyValidation
	{
		public static void RaiseValidationError(string attribute, string message, params object[] args)
		{
			// Without a provider the raw message is thrown and args are ignored.
			if (CustomFieldDataProvider.DataProvider == null)
			{
				throw new Exception(message);
			}

			if (args == null)
			{
				throw new Exception(CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", attribute, message));
			}

			throw new Exception(string.Format(CustomFieldDataProvider.DataProvider.GetLocalizedText("CustomFields", attribute, message), args));
		}
	}
}
