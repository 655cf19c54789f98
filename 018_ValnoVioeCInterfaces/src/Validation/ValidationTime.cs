namespace ValnoVio.eCInterfaces.Validation
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Enumeration to describe the timing of the validation callback
	/// </summary>
	[DataContract( Name = "Time", Namespace = "ValnoVio.eCInterfaces.Validation" )]
	public enum ValidationTime : byte
	{
		/// <summary>
		/// Callback at every time.
		/// </summary>
		[EnumMember]
		All = 0,

		/// <summary>
		/// Callback after saving.
		/// </summary>
		[EnumMember]
		AfterSave = 1,

		/// <summary>
		/// Callback prior to saving
		/// </summary>
		[EnumMember]
		BeforeSave = 2,

		/// <summary>
		/// Callback on saving; the time of a rule that names none (eCLib ValidationFactory).
		/// </summary>
		Save = BeforeSave
	}
}
