/*
 * Marks the key field of a mapped class. It inherits the name and SqlDbType handling of Column,
 * and the Analyser records it as the single id column rather than as a plain column.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Attribute for an IdColumn
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IdColumn:Column
    {

        public IdColumn(string columnName)
            : base(columnName)
        {
        }
        public IdColumn(System.Data.SqlDbType sqlDbType)
            : base(sqlDbType)
        {
        }

        public IdColumn(string columnName, System.Data.SqlDbType sqlDbType)
            : base(columnName, sqlDbType)
        {
        }
    }
}
