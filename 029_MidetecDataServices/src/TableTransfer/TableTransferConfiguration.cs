/*
 * Builds a DataSet schema of six tables in code, linked by nested relations, so that ReadXml of a
 * configuration fills typed rows. The constructor gives each table its hidden integer key, its
 * data columns and its parent relation; AddKey and AddChild share the job of putting tables into
 * Tables. TypedTable makes the DataSet create the matching row class for every row, and TypedRow
 * gives those rows checked reads and child lookups through the relation names that AddChild
 * builds. A caller starts at Configuration and walks down with the Get...Rows methods.
 */
using System;
using System.Data;

namespace Midetec.DataServices.TableTransfer
{
    /// <summary>
    /// Typed configuration DataSet read by TableTransferServiceBuilder. Each table nests in its
    /// parent's XML element:
    /// Configuration > TableDefinition > (TableProperties, TableColumn > (ColumnConstraints, ColumnProperties)).
    /// The hidden *_Id columns only join a row to its parent.
    /// </summary>
    public class TableTransferConfiguration : DataSet
    {
        public TableTransferConfiguration()
        {
            DataSetName = "TableTransferConfiguration";

            // The lambda is the only place a ConfigurationRow is made;
            // TypedTable.NewRowFromBuilder calls it for every new row, whether the row is added in
            // code or read from XML.
            Configuration = new TypedTable<ConfigurationRow>("Configuration", b => new ConfigurationRow(b));
            // AddKey also adds the table to Tables, and it must run before AddChild uses
            // Configuration_Id as the parent column.
            AddKey(Configuration, "Configuration_Id");
            AddColumns(Configuration, "ConfigurationID", typeof(int), "ConnectionString", typeof(string), "Provider", typeof(string),
                "DestinationTableName", typeof(string), "ProcedureCheckRow", typeof(string), "ProcedureImportRow", typeof(string),
                "DefaultNamespace", typeof(string));

            TableDefinition = new TypedTable<TableDefinitionRow>("TableDefinition", b => new TableDefinitionRow(b));
            AddKey(TableDefinition, "TableDefinition_Id");
            // AddChild gives TableDefinition a Configuration_Id column. For example, the first
            // Configuration row gets key 0 from auto-increment (seed 0, step 1), and its
            // TableDefinition rows then carry Configuration_Id 0.
            AddChild(Configuration, TableDefinition, "Configuration_Id");

            TableProperties = new TypedTable<PropertyRow>("TableProperties", b => new PropertyRow(b));
            AddColumns(TableProperties, "Property", typeof(string), "Value", typeof(string));
            AddChild(TableDefinition, TableProperties, "TableDefinition_Id");

            TableColumn = new TypedTable<TableColumnRow>("TableColumn", b => new TableColumnRow(b));
            AddKey(TableColumn, "TableColumn_Id");
            AddColumns(TableColumn, "Name", typeof(string), "Type", typeof(string), "AllowNull", typeof(bool), "MaxLen", typeof(int),
                "AllowEdit", typeof(bool));
            AddChild(TableDefinition, TableColumn, "TableDefinition_Id");

            ColumnConstraints = new TypedTable<ColumnConstraintsRow>("ColumnConstraints", b => new ColumnConstraintsRow(b));
            AddColumns(ColumnConstraints, "Type", typeof(string));
            AddChild(TableColumn, ColumnConstraints, "TableColumn_Id");

            ColumnProperties = new TypedTable<PropertyRow>("ColumnProperties", b => new PropertyRow(b));
            AddColumns(ColumnProperties, "Property", typeof(string), "Value", typeof(string));
            AddChild(TableColumn, ColumnProperties, "TableColumn_Id");
        }

        public TypedTable<ConfigurationRow> Configuration { get; private set; }
        public TypedTable<TableDefinitionRow> TableDefinition { get; private set; }
        public TypedTable<PropertyRow> TableProperties { get; private set; }
        public TypedTable<TableColumnRow> TableColumn { get; private set; }
        public TypedTable<ColumnConstraintsRow> ColumnConstraints { get; private set; }
        public TypedTable<PropertyRow> ColumnProperties { get; private set; }

        private void AddKey(DataTable table, string name)
        {
            // Auto-increment, uniqueness and non-null give each added row its own number, which
            // child rows copy through the relation; Hidden keeps the column out of the XML element
            // and attribute content.
            DataColumn key = table.Columns.Add(name, typeof(int));
            key.AutoIncrement = true;
            key.AllowDBNull = false;
            key.Unique = true;
            key.ColumnMapping = MappingType.Hidden;
            // Because this adds the table here, AddChild checks Tables.Contains: a keyed table is
            // already in the set when it becomes a child, and adding it twice would throw.
            Tables.Add(table);
        }

        private static void AddColumns(DataTable table, params object[] nameTypePairs)
        {
            // The array must hold name and type pairs; for ("Property", string, "Value", string),
            // i takes 0 and 2, and two columns are added. An odd count fails at i + 1 with
            // IndexOutOfRangeException.
            for (int i = 0; i < nameTypePairs.Length; i += 2)
                table.Columns.Add((string)nameTypePairs[i], (Type)nameTypePairs[i + 1]);
        }

        private void AddChild(DataTable parent, DataTable child, string key)
        {
            // The child's copy of the key is a plain hidden int and is not unique, so many
            // children can point to one parent.
            child.Columns.Add(key, typeof(int)).ColumnMapping = MappingType.Hidden;
            if (!Tables.Contains(child.TableName))
                Tables.Add(child);
            // The relation name is parent_child, e.g. TableColumn_ColumnConstraints, which
            // TypedRow.Children rebuilds to find rows. This Relations.Add overload also creates
            // constraints, so a child's key must match an existing parent key or be null; Nested
            // places child elements inside the parent element in the XML.
            Relations.Add(parent.TableName + "_" + child.TableName, parent.Columns[key], child.Columns[key]).Nested = true;
        }

        /// <summary>
        /// A table whose rows are of the typed row class TRow.
        /// </summary>
        public class TypedTable<TRow> : DataTable where TRow : System.Data.DataRow
        {
            /// <summary>
            /// Row factory that every copy of this table shares through CreateInstance.
            /// </summary>
            private readonly Func<DataRowBuilder, TRow> create;

            internal TypedTable(string name, Func<DataRowBuilder, TRow> create) : base(name)
            {
                this.create = create;
            }

            public TRow this[int index]
            {
                get { return (TRow)Rows[index]; }
            }

            protected override DataTable CreateInstance()
            {
                // Clone and Copy call this, so copies keep the typed rows and the same factory.
                return new TypedTable<TRow>(TableName, create);
            }

            protected override Type GetRowType()
            {
                return typeof(TRow);
            }

            protected override System.Data.DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this for each new row, so every row in this table is a TRow;
                // TypedRow.Children relies on that when it casts.
                return create(builder);
            }
        }

        public abstract class TypedRow : System.Data.DataRow
        {
            protected TypedRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Like a generated typed row, a DBNull value throws StrongTypingException.
            /// </summary>
            protected T Get<T>(string column)
            {
                // Without this check, the cast below would throw InvalidCastException on DBNull,
                // for string columns as well as for value types.
                if (IsNull(column))
                    throw new StrongTypingException("The value for column '" + column + "' in table '" + Table.TableName + "' is DBNull.", null);
                return (T)this[column];
            }

            protected T[] Children<T>(string childTable) where T : System.Data.DataRow
            {
                // The relation name matches the one AddChild builds: a TableColumn row asked for
                // ColumnConstraints looks up TableColumn_ColumnConstraints, and an unknown name
                // makes GetChildRows throw.
                return Array.ConvertAll(GetChildRows(Table.TableName + "_" + childTable), r => (T)r);
            }
        }

        public class ConfigurationRow : TypedRow
        {
            internal ConfigurationRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// ConfigurationID has no IsNull method, so reading a row that lacks it throws here.
            /// </summary>
            public int ConfigurationID { get { return Get<int>("ConfigurationID"); } }
            public string ConnectionString { get { return Get<string>("ConnectionString"); } }
            public string Provider { get { return Get<string>("Provider"); } }
            public string DestinationTableName { get { return Get<string>("DestinationTableName"); } }
            public string ProcedureCheckRow { get { return Get<string>("ProcedureCheckRow"); } }
            public string ProcedureImportRow { get { return Get<string>("ProcedureImportRow"); } }
            public string DefaultNamespace { get { return Get<string>("DefaultNamespace"); } }

            public bool IsConnectionStringNull() { return IsNull("ConnectionString"); }
            public bool IsProviderNull() { return IsNull("Provider"); }
            public bool IsDestinationTableNameNull() { return IsNull("DestinationTableName"); }
            public bool IsProcedureCheckRowNull() { return IsNull("ProcedureCheckRow"); }
            public bool IsProcedureImportRowNull() { return IsNull("ProcedureImportRow"); }
            public bool IsDefaultNamespaceNull() { return IsNull("DefaultNamespace"); }

            public TableDefinitionRow[] GetTableDefinitionRows() { return Children<TableDefinitionRow>("TableDefinition"); }
        }

        public class TableDefinitionRow : TypedRow
        {
            internal TableDefinitionRow(DataRowBuilder builder) : base(builder) { }

            public PropertyRow[] GetTablePropertiesRows() { return Children<PropertyRow>("TableProperties"); }
            public TableColumnRow[] GetTableColumnRows() { return Children<TableColumnRow>("TableColumn"); }
        }

        /// <summary>
        /// A row of TableProperties or ColumnProperties.
        /// </summary>
        public class PropertyRow : TypedRow
        {
            internal PropertyRow(DataRowBuilder builder) : base(builder) { }

            public string Property { get { return Get<string>("Property"); } }
            public string Value { get { return Get<string>("Value"); } }
        }

        public class TableColumnRow : TypedRow
        {
            internal TableColumnRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Only AllowEdit has an IsNull check; Name, Type, AllowNull and MaxLen throw
            /// StrongTypingException when their cell is DBNull.
            /// </summary>
            public string Name { get { return Get<string>("Name"); } }
            public string Type { get { return Get<string>("Type"); } }
            public bool AllowNull { get { return Get<bool>("AllowNull"); } }
            public int MaxLen { get { return Get<int>("MaxLen"); } }
            public bool AllowEdit { get { return Get<bool>("AllowEdit"); } }

            public bool IsAllowEditNull() { return IsNull("AllowEdit"); }

            public ColumnConstraintsRow[] GetColumnConstraintsRows() { return Children<ColumnConstraintsRow>("ColumnConstraints"); }
            public PropertyRow[] GetColumnPropertiesRows() { return Children<PropertyRow>("ColumnProperties"); }
        }

        public class ColumnConstraintsRow : TypedRow
        {
            internal ColumnConstraintsRow(DataRowBuilder builder) : base(builder) { }

            public string Type { get { return Get<string>("Type"); } }
        }
    }
}
