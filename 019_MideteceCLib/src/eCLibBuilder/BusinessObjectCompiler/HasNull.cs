/*
 * Holds one boolean flag parsed from a hasnull statement; unlike the sibling statement classes it
 * has no parameterless constructor, so the value must be given at creation, and both keywords are
 * "hasnull".
 */
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// kapselt das Settings ob in Objekten (z.B. lDsVersVertrag) hasNullWert oder nicht.
    /// </summary>
    public class HasNull : Statement
    {
        private bool hasNullValue;
        
        public HasNull(bool hasNullValue)
        {
            this.hasNullValue = hasNullValue;
        }

        #region Properties

        public bool HasNullValue
        {
            get { return hasNullValue; }
            set { hasNullValue = value; }
        }

        public static string KurzBezeichnung
        {
            get
            {
                return "hasnull";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "hasnull";
            }
        }

        #endregion

        /// <summary>
        /// Object.ToString supplies the full type name, so a true flag yields the
        /// namespace-qualified HasNull name followed by " True".
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + " " + hasNullValue.ToString();
        }
    }
}
