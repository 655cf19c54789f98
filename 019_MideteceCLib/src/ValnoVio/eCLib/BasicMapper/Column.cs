/*
 * Marks a field or property as a mapped column, optionally naming the column and its SqlDbType.
 * The SqlDbType is stored but has no accessor, and the Analyser reads only ColumnName.
 */
using System;
using System.Data;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Attribute for a Column
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class Column : BaseAttributes
    {
        protected string columnName;
        protected SqlDbType sqlDbType;

        public string ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public Column(string columnName)
        {
            this.columnName = columnName;
        }

        /// <summary>
        /// Leaves columnName null, so the Analyser uses the field name as the column name.
        /// </summary>
        public Column(SqlDbType sqlDbType)
        {
            this.sqlDbType = sqlDbType;
        }

        public Column(string columnName, SqlDbType sqlDbType) : this(columnName)
        {
            this.sqlDbType = sqlDbType;
        }
    }
}
