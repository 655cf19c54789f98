/*
 * Holds the lists of data, update, language, lookup and method-call objects that describe a
 * library to generate; ExtendedBuilder passes it whole to StatementBuilder.BuildStatement. Every
 * list starts empty in the constructor, and assigning either update list also sets the Update
 * flag.
 */
using System.Collections.Generic;


namespace Midetec.eCLib.eCLibBuilder
{
    public class BusinessObjectModel
    {
        List<string> getDatenObjects;
        List<DatenObjectObjects> getDatenObjectObjects;
        List<string> updateObjects;
        List<DatenObjectObjects> updateObjectObjects;
        List<string> languageDatenObjects;
        List<HilfsDatenObject> hilfsDatenObjects;
        List<MethodCallObject> methodCallObjects;

        /// <summary>
        /// Becomes true whenever either update list setter runs, even if the list assigned is empty
        /// or null; adding items through the getters does not change it.
        /// </summary>
        bool update = false;

        public BusinessObjectModel()
        {
            this.getDatenObjectObjects = new List<DatenObjectObjects>();
            this.getDatenObjects = new List<string>();
            this.updateObjects = new List<string>();
            this.updateObjectObjects = new List<DatenObjectObjects>();
            this.languageDatenObjects = new List<string>();
            this.hilfsDatenObjects = new List<HilfsDatenObject>();
            this.methodCallObjects = new List<MethodCallObject>();
        }

        public List<string> GetDatenObjects
        {
            get { return getDatenObjects; }
            set { getDatenObjects = value; }
        }

        public List<DatenObjectObjects> GetDatenObjectObjects
        {
            get { return getDatenObjectObjects; }
            set { getDatenObjectObjects = value; }
        }

        public List<string> UpdateObjects
        {
            get { return updateObjects; }
            set
            {
                this.updateObjects = value;
                update = true;
            }
        }

        public List<DatenObjectObjects> UpdateObjectObjects
        {
            get { return updateObjectObjects; }
            set
            {
                this.updateObjectObjects = value;
                update = true;
            }
        }

        /// <summary>
        /// Can be set directly, so a caller may clear the flag after assigning an update list;
        /// whichever setter runs last decides the final value.
        /// </summary>
        public bool Update
        {
            get { return update; }
            set { update = value; }
        }

        public List<string> LanguageDatenObjects
        {
            get { return languageDatenObjects; }
            set { languageDatenObjects = value; }
        }

        public List<HilfsDatenObject> HilfsDatenObjects
        {
            get { return hilfsDatenObjects; }
            set { hilfsDatenObjects = value; }
        }

        public List<MethodCallObject> MethodCallObjects
        {
            get { return this.methodCallObjects; }
            set { this.methodCallObjects = value; }
        }
    }
}
