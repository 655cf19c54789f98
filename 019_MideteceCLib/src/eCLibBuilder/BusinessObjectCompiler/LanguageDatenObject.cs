/*
 * Holds the object name of a language-object statement, with keywords "la" and "languageobject";
 * it carries no further setting, unlike HilfsDatenObject with its HasNull part.
 */
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Kapselt die Anweisung lanDataObject("BusVorg","Language")  
    /// </summary>
    public class LanguageDatenObject : Statement
    {
        private string objectName;
        
        #region Properties
             
        public string ObjectName
        {
            get { return objectName; }
            set { objectName = value; }
        }
       
        public static string KurzBezeichnung
        {
            get
            {
                return "la";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "languageobject";
            }
        }
        
        #endregion

        /// <summary>
        /// Returns the full type name, a space and the object name, so two instances with equal
        /// names print identically.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + " " + objectName;
        }
    }
}
