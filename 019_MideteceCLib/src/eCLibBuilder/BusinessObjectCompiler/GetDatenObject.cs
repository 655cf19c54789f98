/*
 * Holds the parsed parts of one data-object statement: an object name and a Tablename, both plain
 * settable fields that stay null until assigned, plus the keywords "do" and "dataobject".
 */
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Kapselt das Objekt lazDatenObject z.B. lazDatenObject("VersVertrag").
    /// </summary>
    public class GetDatenObject : Statement
    {
        private string objectName;
        private Tablename tableName;

        #region Properties

        public string ObjectName
        {
            get { return objectName; }
            set { objectName = value; }
        }
      
        public Tablename TableName
        {
            get { return tableName; }
            set { tableName = value; }
        }

        /// <summary>
        /// Static, so it hides Statement.KurzBezeichnung rather than overriding it; the keyword a
        /// caller gets depends on the type named in the access.
        /// </summary>
        public static string KurzBezeichnung
        {
            get
            {
                return "do";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "dataobject";
            }
        }

        
        #endregion

        public override string ToString()
        {
            return base.ToString() + " " + objectName;
        }
    }
}
