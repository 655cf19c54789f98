/*
 * Pairs one value with an optional suffix, which FilterFactory.GetParameters appends to the item
 * key to form a parameter name.
 */
namespace Midetec.eCLib.Filters
{
    public class FilterParameter
    {
        public FilterParameter(object value)
        {
            Value = value;
        }

        public FilterParameter(string suffix, object value)
        {
            Suffix = suffix;
            Value = value;
        }

        public string Suffix { get; set; }
        public object Value { get; set; }
    }
}
