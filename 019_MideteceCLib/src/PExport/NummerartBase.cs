using System;
using Midetec.eCLib.PExport;

namespace Midetec.eCLib.PExport
{
	/// <summary>
	/// Der Nummerart-Parameter.
	/// </summary>
	public class NummerartBase :ParameterTypeBase, IParameterTypBase 
    {
        /// <summary>
        /// Initialisiert einen neuen Nummerart-Parameter.
        /// </summary>
        public NummerartBase() : base(12, "Nummerart", "uniqueidentifier", typeof(Guid)) { }
        #region IParameterTypBase Members

        /// <summary>
        /// Prüft ob der Wert in Ordnung ist.
        /// </summary>
        /// <param name="Value">Der Wert</param>
        /// <returns>ja/nein</returns>
        public bool CheckValue(object Value)
        {
            try
            {
                // Only the parse attempt matters; a null Value throws inside the try and is
                // reported as false, and anything Guid cannot parse also gives false.
                Guid tempGuid = new Guid(Value.ToString());                
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Liefert einen Geprüften Wert zurück oder null wenn der Wert falsch ist.
        /// </summary>
        /// <param name="Value">der Wert</param>
        /// <returns>wert oder null</returns>
        public object GetValue(object Value)
        {
            // Null is passed through as null instead of being treated as a parse failure.
            if (Value == null)
                return null;
            Guid tempGuid;
            try
            {
                tempGuid = new Guid(Value.ToString());
            }
            catch
            {
                return null;
            }
            // Returns a boxed Guid, so callers receive the parsed value rather than the original
            // string.
            return tempGuid;
        }


        /// <summary>
        /// Null becomes the SQL literal null, while an unparseable value returns a C# null
        /// reference, so callers must tell the two apart.
        /// </summary>
        public string GetValueAsSQLString(object Value)
        {
            if (Value == null)
                return "null";
            Guid tempGuid;
            try
            {
                tempGuid = new Guid(Value.ToString());
            }
            catch
            {
                return null;
            }
            // The parsed Guid is re-formatted, so a value given with braces or in upper case is
            // always written in the same quoted form.
            return "'" + tempGuid.ToString() + "'";
        }

        #endregion
    }
}
