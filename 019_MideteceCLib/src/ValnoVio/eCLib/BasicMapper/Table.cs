/*
 * Class attribute that marks a type as persistable and names its table and the procedure used for
 * data access. Table(name) uses the name for both. The two-argument form overrides the procedure
 * name, and the parameterless form leaves both null, so the Analyser falls back to the class name.
 */
using System;

namespace ValnoVio.eCLib.BasicMapper
{
    /// <summary>
    /// Attribute for a Table
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class Table : BaseAttributes
    {

        private string tableName;
        private string procedureName;

        public string ProcedureName
        {
            get { return procedureName; }
            set { procedureName = value; }
        }
        public string TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        public Table()
        {
        }

        public Table(string tableName)
        {
            this.tableName = tableName;
            this.procedureName = tableName;
        }

        /// <summary>
        /// The chained constructor first copies the table name into procedureName; the body then
        /// overwrites it.
        /// </summary>
        public Table(string tableName, string procedureName)
            : this(tableName)
        {
            this.procedureName = procedureName;
        }
    }
}
