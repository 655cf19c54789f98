namespace ValnoVio.eCInterfaces.Validation
{
	using System.Runtime.Serialization;

	/// <summary>
	/// Describes the caller of validation.
	/// </summary>
	[DataContract( Name = "ObjectType", Namespace = "ValnoVio.eCInterfaces.Validation" )]
	public enum ValidatorObjectType
	{
		/// <summary>
		/// The caller is a person subform of the claim file.
		/// </summary>
		[EnumMember]
		PersonSubForm = 1,

		/// <summary>
		/// The caller is a wizard page.
		/// </summary>
		[EnumMember]
		WizardPage,

		/// <summary>
		/// The caller is a certification.
		/// </summary>
		[EnumMember]
		Zertifizierung,

		/// <summary>
		/// The name eCLib's certification uses for Zertifizierung.
		/// </summary>
		eCZertifizierung = Zertifizierung,

		/// <summary>
		/// The caller is a work time entry.
		/// </summary>
		[EnumMember]
		Arbeitszeit,

		/// <summary>
		/// The caller is a quotation
		/// </summary>
		[EnumMember]
		Quotation
	}
}
