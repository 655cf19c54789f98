/*
 * Holds a help-object statement: its object name and an optional HasNull setting, which stays null
 * until assigned, with keywords "he" and "helpobject".
 */
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Kapselt die Anweisung lhelpDataObject("BusVorg","Help")  
    /// </summary>
    public class HilfsDatenObject : Statement
    {
        private string objectName;
        private HasNull hasNullObject;
        
        #region Properties
                  
        public string ObjectName
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HasNull HasNullObject
        {
            get { return hasNullObject; }
            set { hasNullObject = value; }
        }

        public static string KurzBezeichnung
        {
            get
            {
                return "he";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "helpobject";
            }
        }

        #endregion

        /// <summary>
        /// Gives the full type name plus the object name; a null ObjectName concatenates as empty,
        /// leaving a trailing space, and the HasNull setting is not included.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + " " + objectName;
        }
    }
}
