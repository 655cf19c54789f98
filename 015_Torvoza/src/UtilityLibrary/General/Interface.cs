/*
 * Two enumerations: highlight states Active and Selected, and five canvas 3D styles.
 */
using System;

using Ecert.Onsite.UI;


namespace UtilityLibrary.General
{
	#region Highlighgt
	public enum HightlightStyle
	{
		Active,
		Selected,
	}
	#endregion

	#region Canvase3DStyle
	public enum Canvas3DStyle
	{
		Single,
		Raised,
		Upped,
		Title,
		Flat,
	}
	#endregion
}
