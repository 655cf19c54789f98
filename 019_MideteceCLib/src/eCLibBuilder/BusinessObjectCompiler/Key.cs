/*
 * Holds the single name given in a key statement, such as FirmaKey, with keywords "key" and
 * "keyname"; being a Statement, it fits a Relation key part.
 */
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Kapselt die Anweisung key("FirmaKey")  
    /// </summary>
    public class Key : Statement
    {
        private string keyName;
        
        #region Properties

        public string KeyName
        {
            get { return keyName; }
            set { keyName = value; }
        }

        public static string KurzBezeichnung
        {
            get
            {
                return "key";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "keyname";
            }
        }
        
        #endregion

        /// <summary>
        /// For key("FirmaKey") this yields the full Key type name, a space, then FirmaKey.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + " " + keyName;
        }
    }
}
