using System.Collections.Generic;
using System.Linq;

namespace Midetec.DataServices
{
    /// <summary>
    /// One named value of a DataRow, or an additional procedure parameter.
    /// </summary>
    public class Property
    {
        public string Name { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// A row sent to or returned by a service: named values in the order they were set.
    /// </summary>
    public class DataRow
    {
        private readonly List<Property> properties = new List<Property>();

        public IEnumerable<string> PropertyNames
        {
            get { return properties.Select(p => p.Name).ToArray(); }
        }

        /// <summary>
        /// An unknown name reads as null; setting it adds the name at the end.
        /// </summary>
        public object this[string name]
        {
            get
            {
                Property p = properties.FirstOrDefault(x => x.Name == name);
                return p == null ? null : p.Value;
            }
            set
            {
                Property p = properties.FirstOrDefault(x => x.Name == name);
                if (p == null)
                    properties.Add(new Property { Name = name, Value = value });
                else
                    p.Value = value;
            }
        }
    }

    /// <summary>
    /// One result row of a check or import procedure, keyed by column name.
    /// </summary>
    public class DataRowResult : DataRow
    {
        public void Add(string name, object value)
        {
            this[name] = value;
        }
    }
}
