namespace ValnoVio.eCInterfaces.Wizard
{
	/// <summary>
	/// Gets the status of a wizard item.
	/// </summary>
	public enum WizardItemStatus
	{
		/// <summary>
		/// No status set yet: the wizard runtime (eCLib WizardRT) selects only such items.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The wizrad item is in active state.
		/// </summary>
		Active,

		/// <summary>
		/// The wizrad item is in inactive state.
		/// </summary>
		Inactive = 2,

		/// <summary>
		/// The wizard item is in hidden state.
		/// </summary>
		Hidden = 3
	}

	/// <summary>
	/// Describes the validation status of a wizard item.
	/// </summary>
	public enum WizardItemValidationStatus
	{
		/// <summary>
		/// The validation status is unknown.
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// The wizard item is valid.
		/// </summary>
		Valid = 1,

		/// <summary>
		/// The wizard item is invalid.
		/// </summary>
		Invalid = 2
	}
}
