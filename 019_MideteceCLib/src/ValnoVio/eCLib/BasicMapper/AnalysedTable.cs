using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// This is a simple class for the name of a table.
    /// The related class to the table has to be set as a subClass.
    /// </summary>
    public class AnalysedTable
    {
        private String tableName;

        private String procedureName;

        public String ProcedureName
        {
            get { return procedureName; }
            set { procedureName = value; }
        }

        public String TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// The procedure name defaults to the table name: new AnalysedTable("FishStock") gives
        /// ProcedureName "FishStock".
        /// </summary>
        public AnalysedTable(String tableName)
        {
            this.tableName = tableName;
            this.procedureName = tableName;
        }

        /// <summary>
        /// The chained constructor sets that default first, and this body then overwrites it.
        /// </summary>
        public AnalysedTable(String tableName, String procedureName) : 
            this(tableName)
        {
            this.procedureName = procedureName;
        }
    }
}
