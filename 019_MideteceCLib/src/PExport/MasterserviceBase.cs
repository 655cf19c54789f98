/*
 * Parameter type for Masterservice keys, with id 10, SQL uniqueidentifier and System.Guid. It
 * checks, converts and quotes values by parsing their ToString text as a Guid, and it treats any
 * parse failure as invalid.
 */
using System;

namespace Midetec.eCLib.PExport
{
    public class MasterserviceBase : ParameterTypeBase, IParameterTypBase
    {
        #region Konstruktor
        public MasterserviceBase()
            : base(10, "Masterservice", "uniqueidentifier", typeof(System.Guid))
        {

        }
        #endregion

        #region Schnittstellen-Implementierung IParameterTypBase

        #region Prüfen auf Richtigkeit
        /// <summary>
        /// False whenever parsing throws, null input included.
        /// </summary>
        public bool CheckValue(object Value)
        {
            try
            {
                Guid PK_Masterservice = new Guid(Value.ToString());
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
        /// A valid value comes back as a boxed Guid; null and unparsable input both give null.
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
        /// SQL null for null input, a C# null for unparsable input, otherwise the hyphenated Guid
        /// text in single quotes.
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
