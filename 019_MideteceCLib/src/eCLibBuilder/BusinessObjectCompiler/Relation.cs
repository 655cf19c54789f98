/*
 * Describes a relation between two data objects as a name plus four Statement-typed parts; because
 * the fields take any Statement, nothing here checks that the objects are data objects or that the
 * keys are Key instances.
 */
using System;
namespace Midetec.eCLib.eCLibBuilder.BusinessObjectCompiler
{
    /// <summary>
    /// Übergabeparameter für die Generierung von Relationen. 
    /// FirstDataObject & SecondDataObject : kann lhelpDataObject , lDataObject, lanDataObject sein
    /// FirstKey & SecondDataObject : kann key oder ein String sein.
    /// </summary>
    public class Relation : Statement
    {
              
        private string relationName;
        /// <summary>
        /// The first object pairs with firstKey and the second with secondKey; all four start null
        /// and change only through the properties.
        /// </summary>
        private Statement firstDataObject;
        private Statement firstKey;
        private Statement secondDataObject;
        private Statement secondKey;

        #region Properties

        public string RelationName
        {
            get { return relationName; }
            set { relationName = value; }
        }

        public Statement FirstDataObject
        {
            get { return firstDataObject; }
            set { firstDataObject = value; }
        }

        public Statement FirstKey
        {
            get { return firstKey; }
            set { firstKey = value; }
        }

        public Statement SecondDataObject
        {
            get { return secondDataObject; }
            set { secondDataObject = value; }
        }

        public Statement SecondKey
        {
            get { return secondKey; }
            set { secondKey = value; }
        }

        /// <summary>
        /// Static members hide Statement's, so "rel" comes back only when accessed through
        /// Relation; with no ToString override, printing a Relation gives just its type name.
        /// </summary>
        public static string KurzBezeichnung
        {
            get
            {
                return "rel";
            }
        }
        public static string LangBezeichnung
        {
            get
            {
                return "relation";
            }
        }

        #endregion

       
    }
}
