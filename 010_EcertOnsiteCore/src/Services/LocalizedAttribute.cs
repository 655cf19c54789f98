/*
 * Holds the visibility, enabled state, text and tooltip for one named element.
 */
namespace Ecert.Onsite.Core.Services
{
	public class LocalizedAttribute
	{
		public bool Visible { get; set; }
		public bool Enabled { get; set; }
		public string Name { get; set; }

		public string Text { get; set; }
		public string Tooltip { get; set; }
	}
}
