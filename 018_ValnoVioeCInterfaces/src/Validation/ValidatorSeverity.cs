namespace ValnoVio.eCInterfaces.Validation
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Severity of the business rules validation. The values are in ascending order of 
	/// severity.
	/// </summary>
	[DataContract( Name = "Severity", Namespace = "ValnoVio.eCInterfaces.Validation" )]
	public enum ValidatorSeverity : byte
	{

		/// <summary>
		/// Informational validation.
		/// </summary>
		[EnumMember]
		Information = 1,

		/// <summary>
		/// Warning-level validation.
		/// </summary>
		[EnumMember]
		Warning = 2,

		/// <summary>
		/// Error-level validation.
		/// </summary>
		[EnumMember]
		Error = 3,
	}
}
