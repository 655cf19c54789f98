namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Speichert die verschiedenen syntaktischen Strukturen, die beim Parsen von Expression entstehen.
    /// </summary>
    public abstract class Statement
    {
        #region Properties
        
        /// <summary>
        /// Static keyword properties are hidden, not overridden, by subclasses, so they must be
        /// read through the concrete type.
        /// </summary>
        public static string KurzBezeichnung
        {
            get
            {
                return "st";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "statement";
            }
        }        
        #endregion
    }
}
