using System.Collections.Generic;
using System.Collections.Specialized;

namespace Midetec.DataServices
{
    /// <summary>
    /// The columns of the table a service transfers, with free extended properties; a key added
    /// twice keeps both values.
    /// </summary>
    public class TableDefinition
    {
        public TableDefinition()
        {
            Columns = new List<TableColumn>();
            ExtendedProperties = new NameValueCollection();
        }

        public List<TableColumn> Columns { get; private set; }
        public NameValueCollection ExtendedProperties { get; private set; }
    }

    public class TableColumn
    {
        public TableColumn()
        {
            Constraints = new List<Constraint>();
            ExtendedProperties = new NameValueCollection();
        }

        public string Name { get; set; }
        /// <summary>Name of the column's value type, as written in the configuration.</summary>
        public string Type { get; set; }
        public bool AllowNull { get; set; }
        public int MaxLen { get; set; }
        public bool AllowEdit { get; set; }
        public List<Constraint> Constraints { get; private set; }
        public NameValueCollection ExtendedProperties { get; private set; }
    }

    /// <summary>
    /// Base of the column constraints a configuration names by type; each needs a public
    /// parameterless constructor.
    /// </summary>
    public abstract class Constraint
    {
    }
}
