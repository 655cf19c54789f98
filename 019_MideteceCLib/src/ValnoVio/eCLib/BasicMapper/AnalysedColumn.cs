using System;
using System.Data;
using Midetec.Core;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// This is a simple class for columns of a table.
    /// It holds SQL Type. For primary keys the subClass AnalysedIdColumn is used.
    /// </summary>
    public class AnalysedColumn
    {
        private String columnName;

        private String fieldName;

        /// <summary>
        /// The two-argument constructor leaves this at the enum's zero value, SqlDbType.BigInt.
        /// </summary>
        private SqlDbType sqlDbType;

        public String ColumnName
        {
            get { return columnName; }
            set { columnName = value; }
        }

        public String FieldName
        {
            get { return fieldName;}
            set { fieldName = value; }
        }

        public SqlDbType SqlDbType
        {
            get { return sqlDbType; }
            set { sqlDbType = value; }
        }

        public AnalysedColumn(String columnName, String fieldName)
        {
            this.columnName = columnName;
            this.fieldName = fieldName;
        }

        public AnalysedColumn(String columnName, String fieldName, SqlDbType sqlDbType) : this(columnName, fieldName)
        {
            this.sqlDbType = sqlDbType;
        }
    }
}
