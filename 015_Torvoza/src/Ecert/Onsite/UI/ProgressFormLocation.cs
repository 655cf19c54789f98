using System.Windows.Forms;

namespace Ecert.Onsite.UI
{
	#region ProgressFormLocation
	/// <summary>
	/// RightBottom is value 0, so it is also the default.
	/// </summary>
	public enum ProgressFormLocation
	{
		RightBottom,
		Center,
		PARENT,
		Manual,
	}
	#endregion
}
