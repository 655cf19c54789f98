using System.Windows.Forms;

namespace Ecert.Onsite.UI
{
	#region ProgressFormLocation
	/// <summary>
	/// Only one placement is defined. RightBottom is value 0, so it is also the default.
	/// </summary>
	public enum ProgressFormLocation
	{
		RightBottom,
	}
	#endregion
}
