/*
 * Holds an optional whole number as the filter value, together with a maximum input length, and
 * passes the number (or null) on as the single filter parameter.
 */
namespace Midetec.eCLib.Filters.Types
{
	/// <summary>
	/// eCS-Filteritem für txtNum
	/// </summary>
	[Filter("F46FCF11-B475-4C39-A638-C9010E560481")]
	public class NumericFilterItem : FilterItemBase<int?>
	{
		public NumericFilterItem(FilterTemplateItem templateItem) : base(templateItem)
		{
		}

		public int MaxLength { get; set; }

		protected override string[] DerivedProperties
		{
			get
			{
				return new[] { "MaxLength" };
			}
		}

		protected override void LoadDataValues()
		{
			base.LoadDataValues();
            // Zero when nothing is stored.
            MaxLength = GetValue("MaxLength", 0);
		}

		protected override void SaveDataValues()
		{
			base.SaveDataValues();
			SetValue("MaxLength", MaxLength);
		}

		public override FilterParameter[] GetParameters()
		{
			return new[] { new FilterParameter(Value) };
		}
	}
}
