using System.Data;

namespace Midetec.eCLib.ProzedurAdapter
{
    /// <summary>
    /// Header für Testparameter von Prozedur Adaptern
    /// </summary>
    class ProzedurAdaperTestParameter
    {
        /// <summary>
        /// Name
        /// </summary>
        public string ParameterName { get; private set; }

        /// <summary>
        /// Überprüfe Nullwerte
        /// </summary>
        public bool NullValues { get; private set; }

        /// <summary>
        /// Parameter auto-generieren lassen
        /// </summary>
        public bool AutoGenerate { get; private set; }

        /// <summary>
        /// Werteliste kommagetrennt
        /// </summary>
        public string ValueList { get; private set; }

        /// <summary>
        /// SQL Statement
        /// </summary>
        public string SQLStatement { get; private set; }

        /// <summary>
        /// Testwert
        /// </summary>
        public string TestVal { get; private set; }

        /// <summary>
        /// Datenbank Typ des Parameters
        /// </summary>
        public SqlDbType DBType { get; private set; }
        
        /// <summary>
        /// All values are set only here; the properties are read-only outside the class.
        /// </summary>
        public ProzedurAdaperTestParameter(string name, string testVal, bool nullValues, bool autoGen, string valList, string statement, SqlDbType dbType)
        {
            this.ParameterName = name;
            this.NullValues = nullValues;
            this.AutoGenerate = autoGen;
            this.ValueList = valList;
            this.SQLStatement = statement;
            this.TestVal = testVal;
            this.DBType = dbType;
        }
    }
}
