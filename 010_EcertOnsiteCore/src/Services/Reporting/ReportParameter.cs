/*
 * Describes one report parameter by its type, name, display name, value and visibility.
 */
using System;

namespace Ecert.Onsite.Core.Services.Reporting
{
	public class ReportParameter
	{
		public ReportParameter()
		{
		}

		public ReportParameter(Type type, string name, object value, bool visible)
		{
			this.Type = type;
			this.Name = name;
			this.Value = value;
			this.Visible = visible;
			// The display name starts out equal to the name, while the parameterless constructor
			// leaves it null.
			this.DisplayName = this.Name;
		}

		public Type Type { get; set; }
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public Object Value { get; set; }
		public bool Visible { get; set; }
	}
}
