namespace Ecert.Onsite.UI.Controls
{
	# region ControlTypeEnum
	public enum ControlTypeEnum
	{
		Running,
		Filling
	}
	#endregion

	#region HeadingLabelStyle
	public enum HeadingLabelStyle
	{
		H1,
		Normal,
		/// <summary>
		/// The other spelling of Normal, used by the forms.
		/// </summary>
		Standard = Normal,
	}
	#endregion

	#region LetterCasing
	/// <summary>
	/// Casing of caption text.
	/// </summary>

	
	public enum LetterCasing 
	{
		/// <summary>
		/// Normal is 0, so a LetterCasing field left at its default means no casing.
		/// </summary>
		Normal, ///<summary>
		/// No casing.
		/// </summary>
		UpperCase ///<summary>
		/// Upper letter casing.
		/// </summary>
	}
	#endregion

}
