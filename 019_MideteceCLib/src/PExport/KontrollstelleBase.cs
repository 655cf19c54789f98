/*
 * Parameter type for Kontrollstelle keys, registered with id 11 as SQL uniqueidentifier mapped to
 * System.Guid. Each method turns the input into text with ToString and parses it with the Guid
 * constructor, and any exception counts as invalid input.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class KontrollstelleBase : ParameterTypeBase, IParameterTypBase
    {
        #region Konstruktor
        public KontrollstelleBase()
            : base(11, "Kontrollstelle", "uniqueidentifier", typeof(System.Guid))
        {

        }
        #endregion

        #region Schnittstellen-Implementierung IParameterTypBase

        #region Prüfen auf Richtigkeit
        /// <summary>
        /// A null Value throws inside the try, so it also yields false.
        /// </summary>
        public bool CheckValue(object Value)
        {
            try
            {
                Guid PK_Kontrollstelle = new Guid(Value.ToString());
            }
            catch
            {
                //kein GUID!
                return false;
            }
            //GUID
            return true;
        }
        #endregion

        #region Wert als Object abfragen
        /// <summary>
        /// Returns the parsed Guid boxed, or null both for null input and for text that does not
        /// parse.
        /// </summary>
        public object GetValue(object Value)
        {
            if (Value == null)
                return null;

            else
            {
                Guid tempvalue;

                //Ist Guid?
                try
                {
                    tempvalue = new Guid(Value.ToString());
                }
                catch
                {
                    //kein Guid!
                    return null;
                }
                return tempvalue;
            }//end else

        }
        #endregion

        #region Wert als SQL-String abfragen
        /// <summary>
        /// Null input gives the unquoted SQL word null, unparsable input returns a C# null, and a
        /// valid value comes back in hyphenated form between single quotes, whatever form it was
        /// given in.
        /// </summary>
        public string GetValueAsSQLString(object Value)
        {
            if (Value == null)
                return "null";

            else
            {
                Guid tempvalue;

                //Ist Guid?

                try
                {
                    tempvalue = new Guid(Value.ToString());
                }
                catch
                {
                    //kein Guid!
                    return null;
                }
                return "'" + tempvalue.ToString() + "'";
            }//end else

        }
        #endregion

        #endregion
    }
}
